/*
 * Finds the "SceneCtr" object at Start and logs when it is missing. Update and OnTriggerEnter only
 * check the pause flag and do nothing further. MapName, StageName and TargetPosition are public
 * fields set from outside.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class PlayerSenceTransform : MonoBehaviour {

    private GameObject sencectr;
    public string MapName;
    public string StageName;

    public Vector3 TargetPosition;

    // Use this for initialization
    void Start () {
        sencectr = GameObject.Find("SceneCtr");
        if (sencectr == null)
        {
            Debug.Log("Can not find SceneCtr");
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (LGame.IsStop)
        {
            return;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop)
        {
            return;
        }
    }
}
