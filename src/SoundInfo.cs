/*
 * Holds a sound's GameObject with its destroy delay and caster ID.
 */
using UnityEngine;


public class SoundInfo {
	public GameObject effObj;
	public float DestoryDelayTime;
	public int CasterID;
}
