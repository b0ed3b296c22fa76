using UnityEngine;

/// <summary>
/// Holds the direction a child CarculateDir writes each frame.
/// </summary>
public class CarculateDirResult : MonoBehaviour {
    public Vector3 Result = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
