using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// Holds what a character says, with sound and length; it has no behaviour of its own.
/// </summary>
public class NpcSayCtr : MonoBehaviour
{
    public string SayContent;
    public string SaySound;
    public string SayObjName;
    public float SaySoundLength;
    public GameObject SayObj;
    public string OneEventID;
    private float CurrentPlayTime;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
