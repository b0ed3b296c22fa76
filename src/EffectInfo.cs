/*
 * Describes an effect object with its type, caster ID, destroy delay and two flags.
 */
using UnityEngine;

public class EffectInfo
{
    public GameObject effObj;
    public int type;
    public float DestoryDelayTime;
    public int CasterID;
    public bool isHitEffect = false;
    public bool skillEndDestroy = false;
}
