/*
 * Zeroes the current player's velocity and moves them just below this trigger box when they enter
 * it.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class PlayerStopTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        var collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == LPlayerStatus.GetCurrentPlayer())
        {
            GameObject pl = LPlayerStatus.GetCurrentPlayer();
            pl.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // Example: a box centred at y 10 with localScale y 2 and a player BoxCollider 1 high
            // gives 10 - 1 - 1 - 0.1 = 7.9; localScale is taken as the box height.
            double py = transform.position.y - transform.localScale.y / 2.0 - pl.GetComponent<BoxCollider>().size.y - 0.1f;
            pl.transform.position = new Vector3(pl.transform.position.x, (float)py, pl.transform.position.z);
        }
    }
}
