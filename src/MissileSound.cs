/*
 * Plain data pairing a sound object with its destruction delay.
 */
using UnityEngine;

public class MissileSound
{
    public GameObject soundObj;
    public float delayDestoryTime;
}
