using UnityEngine;

/// <summary>
/// Freezes world rotation at its value at Start, whatever the parent does.
/// </summary>
public class KeepTheAngleUnchanged : MonoBehaviour
{

    private Vector3 rawAngle;

    // Use this for initialization
    void Start()
    {
        rawAngle = transform.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        transform.eulerAngles = rawAngle;
    }
}
