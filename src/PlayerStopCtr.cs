/*
 * Each frame, turns off collisions between this collider and every NPC-tagged object whose name
 * lacks "_Caster". When isCharPart is set, it also does so for Player-tagged objects while their
 * IgnoreCharColliderLastTime is positive and turns it back on otherwise. charList records handled
 * objects so each is set only once, and inactive ones are pruned so they are handled again when
 * reactivated.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

public class PlayerStopCtr : MonoBehaviour
{
    /// <summary>
    /// Objects already set to ignore collision with this one.
    /// </summary>
    List<GameObject> charList = new List<GameObject>();

    Collider myCollider;

    public bool isCharPart=false;

    // Use this for initialization
    void Start ()
    {
        myCollider =GetComponent<Collider>();
        // Forced to layer 24, which ObstacleBaseOnSideCtr handles as a part collider in
        // OnTriggerEnter.
        gameObject.layer = 24;
    }
	
	// Update is called once per frame
	void Update () {
        if (Assets.Scripts.Model.Logic.LGame.IsStop)
        {
            return;
        }
        if (myCollider == null)
        {
            return;
        }
        // Scans all NPCs every frame, so newly spawned ones are picked up.
        GameObject[] charaarry= GameObject.FindGameObjectsWithTag("NPC");

        for (int i = 0; i < charaarry.Length; i++)
		{
            if (!charaarry[i].name.Contains("_Caster"))
            {
                GameObject newChar = charaarry[i];
                if (!charList.Contains(newChar))
                {
                    charList.Add(newChar);
                    Collider col = newChar.GetComponent<Collider>();
                    if (col != null)
                    {
                        Utility.PhysicsIgnoreCollosion(myCollider.gameObject, col.gameObject, true);
                    }
                }
            }
			
		}

        if (isCharPart)
        {
            GameObject[] player=GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject obj in player)
            {
                // Each Player-tagged object must carry a CharCtr.
                if (obj.GetComponent <CharCtr>().IgnoreCharColliderLastTime <= 0)
                {
                    // Turning collision back on and removing the entry lets a later positive timer
                    // ignore the player again.
                    Utility.PhysicsIgnoreCollosion(myCollider.gameObject, obj.gameObject, false);
                    if (charList.Contains(obj))
                    {
                        charList.Remove(obj);
                    }
                }
                else if (!charList.Contains(obj))
                {
                    charList.Add(obj);
                    Collider col = obj.GetComponent<Collider>();
                    if (col != null)
                    {
                        Utility.PhysicsIgnoreCollosion(myCollider.gameObject, col.gameObject, true);
                    }
                }
            }

           
        }



        // Entries that went inactive are removed, so they are set again if they return; entries
        // equal to null are kept by this filter.
        List<GameObject> RemoveList = charList.Where(c => c != null && c.activeSelf == false).ToList();
        for (int i = 0; i < RemoveList.Count; i++)
        {
            charList.Remove(RemoveList[i]);
        }



    }
}
