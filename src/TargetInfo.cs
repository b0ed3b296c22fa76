/*
 * Holds one candidate target: its object, distance, hate rate and name.
 */
using UnityEngine;

public class TargetInfo
{
    public GameObject TargetObj;
    public float TargetDistance;
    public int HateRate;
    public string TargetName = string.Empty;
}
