/*
 * Recomputes NeedFrameCount every frame, also in the editor, from the world X scale and MovePower;
 * e.g. scale 10 with power 2400 running gives 10 / (2400 / 461) * 60 ≈ 115.3.
 */
using UnityEngine;
using Assets.Scripts.Model;

[ExecuteInEditMode]
public class CarculateFrameCount : MonoBehaviour {
    public MoveType MoveType = MoveType.Run;
    public float MovePower = 2400;
    public float NeedFrameCount;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        float length = this.transform.lossyScale.x;
        float speed = MovePower / 461;
        if (MoveType == MoveType.Walk)
        {
            speed = speed * 0.3f;
        }
        float count = length / speed;
        NeedFrameCount = count *60;
	}
}
