/*
 * Teleports the player to the world position playerTransformVect3 when a Player-tagged object not
 * named with "_Goust" enters. The player is looked up by tag once in Start.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;

public class TransformTrigger : MonoBehaviour
{

    GameObject player;
    public Vector3 playerTransformVect3;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            Debug.Log("Transform can not find player");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
    }
    void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop)
            return;

        if (collider.tag == "Player" && !collider.gameObject.name.Contains("_Goust"))
        {
            // Moves the object cached in Start, not necessarily the collider that entered.
            player.transform.position = playerTransformVect3;
        }

    }
}
