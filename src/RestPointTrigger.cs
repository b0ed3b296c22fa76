/*
 * Marks a rest area. Start ensures a trigger BoxCollider on the event layer, and the player's
 * PlayerController.InRestPoint stays set while the current player object is inside.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class RestPointTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }
    void OnTriggerEnter(Collider other)
    {
        var player = LPlayerStatus.GetCurrentPlayer();
        // Compares the colliding object itself, so a collider on a child of the player does not
        // count.
        if (other.gameObject == player)
        {
            player.GetComponent<PlayerController>().InRestPoint = true;
        }

    }

    void OnTriggerExit(Collider other)
    {
        var player = LPlayerStatus.GetCurrentPlayer();
        if (other.gameObject == player)
        {
            player.GetComponent<PlayerController>().InRestPoint = false;
        }
    }


}
