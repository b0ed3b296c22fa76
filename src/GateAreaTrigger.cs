/*
 * Tells LMapStatus to change gate when a Player-tagged collider enters while the game is not
 * stopped.
 */
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class GateAreaTrigger : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
    }



    void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop)
            return;

        if (other.gameObject.tag == "Player")
        {
            // Needs a parent transform, because the gate is named by the parent, not by this
            // object.
            LMapStatus.ChangeGate(gameObject.transform.parent.name);
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (LGame.IsStop)
            return;
    }

}
