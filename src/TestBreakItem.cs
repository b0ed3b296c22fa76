using UnityEngine;

public class TestBreakItem : MonoBehaviour {
    
	// Use this for initialization
	void Start () 
    {
        // Needs a FracturedObject on the same object; passes the world origin and -1000.
        FracturedObject fo = gameObject.GetComponent<FracturedObject>();
        fo.Explode(new Vector3(0, 0, 0), -1000);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
