/*
 * Pairs a type string with a GameObject reference.
 */
using UnityEngine;

public class CharMaterialType
{
    public string type = string.Empty;
    public GameObject obj;
}
