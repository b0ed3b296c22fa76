/*
 * Destroys its parent once the NPCs seen in its trigger have matched the corpses seen. NPC-tagged
 * colliders are collected while they stay, and DeadBody-tagged ones when they enter. After an NPC
 * has been seen, time builds up on each frame where the two counts are equal, and at 2 s the
 * parent is removed.
 */
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ObstacleNpcSeach : MonoBehaviour {

    /// <summary>
    /// The two lists hold distinct colliders, and only their counts are compared.
    /// </summary>
    ArrayList npc=new ArrayList ();
    ArrayList npcbody=new ArrayList ();
    float time = 0;
    bool star = false;
	// Use this for initialization
	void Start () {

        time = 0;

    }
	
	// Update is called once per frame
	void Update () {
        if (LGame.IsStop)
        {
            return;
        }

        // The timer pauses while the counts differ and is never reset, so separate equal stretches
        // add up.
        if (star && npc.Count == npcbody.Count)
        {
            time += Time.deltaTime;
            if (time >= 2)
            {
                Utility.Destroy(transform.parent.gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop)
        {
            return;
        }

        // A corpse is counted once, when it enters.
        if (collider.gameObject.tag == "DeadBody"&&!npcbody.Contains(collider))
        {
            npcbody.Add(collider);
        }
    }
    private void OnTriggerStay(Collider collider)
    {
        if (LGame.IsStop)
        {
            return;
        }
        if (collider.gameObject.tag == "NPC")
        {
            star = true;
            // NPCs are gathered while they stay, so one already inside when the trigger appears is
            // still counted.
            if (!npc.Contains(collider))
            {
                npc.Add(collider);
            }
        }

    }
}
