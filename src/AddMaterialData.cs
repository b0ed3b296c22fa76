/*
 * Groups a GameObject, a name, a Material and a float time.
 */
using UnityEngine;

public class AddMaterialData
{
    public GameObject objects;
    public string name = string.Empty;
    public Material material;
    public float time;
}
