/*
 * Makes this object a trigger volume on the event layer and calls EnterBridge or ExitBridge on the
 * current player's PlayerController as that player enters or leaves. Start adds a BoxCollider if
 * there is none.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class BridgeTrigger : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
            collider = gameObject.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the object returned by GetCurrentPlayer counts; every other collider is ignored.
        if (other.gameObject == LPlayerStatus.GetCurrentPlayer())
        {
            LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().EnterBridge();
        }
    }



    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == LPlayerStatus.GetCurrentPlayer())
        {
            LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().ExitBridge();
        }
    }
}
