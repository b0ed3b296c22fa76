using UnityEngine;

public class CarculateDir : MonoBehaviour {
    public Vector3 m_DirResult = Vector3.zero;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Needs a parent with CarculateDirResult. Writes the unit vector from parent to this
        // object there each frame; a zero offset gives Vector3.zero.
        Vector3 dir = gameObject.transform.position - gameObject.transform.parent.position;
        m_DirResult = Vector3.Normalize(dir);
        gameObject.transform.parent.gameObject.GetComponent<CarculateDirResult>().Result = m_DirResult;
	}
}
