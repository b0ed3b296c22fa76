using UnityEngine;

public class Allow : MonoBehaviour {
    public GameObject gualObj;
    public GameObject palyer;

    private bool isRendering;
    private float lastTime;
    private float curtTime;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Unity calls this for each camera about to render the object; curtTime keeps the latest such
    /// time.
    /// </summary>
    void OnWillRenderObject() 
    {
        curtTime = Time.time;
    }
}
