/*
 * Pairs a GameObject and mesh object name with a material array.
 */
using UnityEngine;

public class CharDefaultMaterialData
{
    public GameObject Object;
    public string MeshObjName = string.Empty;
    public Material[] mts = new Material[0];
}
