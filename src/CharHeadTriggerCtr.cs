/*
 * Keeps a thin trigger just above the parent character's box collider, matching its width each
 * frame. When that trigger enters an object on layer 0 while the game runs, the parent loses its
 * vertical velocity and is pushed down.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class CharHeadTriggerCtr : MonoBehaviour
{
    private GameObject charObj;
    void Start()
    {
        charObj = gameObject.transform.parent.gameObject;
    }

    void Update()
    {
        BoxCollider col = charObj.GetComponent<BoxCollider>();
        // Top of the box in local space, e.g. size.y 2 and center.y 1 give 2, so the trigger sits
        // at 2.1.
        float top = col.size.y + (col.center.y - col.size.y*0.5f);
        transform.localPosition = new Vector3(0f, top+0.1f, 0f);
        transform.localScale = new Vector3(col.size.x - 0.02f, 0.2f, 1f);
    }
    
    void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop)
            return;
        if (other.gameObject.layer != 0)
            return;
        Rigidbody rigObj = charObj.GetComponent<Rigidbody>();
        if (rigObj == null)
            return;
        // Upward speed is cancelled before a small downward force is added.
        rigObj.velocity = new Vector3(rigObj.velocity.x, 0f, 0f);
        rigObj.AddForce(new Vector3(0f, -5f, 0f));
        Debug.Log("头顶上碰到了东西，向下移动下");
    }

    void OnTriggerStay(Collider collider)
    {
    }

    void OnTriggerExit(Collider collider)
    {

    }
}
