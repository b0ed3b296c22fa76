/*
 * Arms the NPCBorn spawners under this object when a collider tagged Player, whose name does not
 * contain "_Goust", touches its trigger box. Each firing sets canCreate on spawners that hold no
 * NPCs, starts a CoolingTime cooldown that Update counts down, and counts toward LimitEffCount. On
 * reaching that limit the trigger disables itself until ResetStatus or EnableTrigger(true) is
 * called.
 */
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Linq;
using UnityEngine;
public class NPCBornTrigger : MonoBehaviour
{
    public int LimitEffCount = 1;
    public bool InAreaRandomPos;
    public float CoolingTime;
    /// <summary>
    /// Seconds left before the next firing. It starts at 0, so the first entry fires at once, and
    /// only values above 0 block.
    /// </summary>
    private float CurrentCoolingTime;
    private int CurrentTriggerCount = 0;
    public bool InRangeTrigger;
    private bool IsEnable = true;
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

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop) return;
        if (!IsEnable) return;
        CurrentCoolingTime -= Time.deltaTime;
    }
    private void OnTriggerEnter(Collider collider)
    {
        if (LGame.IsStop) return;
        if (!IsEnable || CurrentCoolingTime > 0)
        {
            return;
        }

        if (collider.tag == "Player" && !collider.gameObject.name.Contains("_Goust"))
        {//当碰撞器2进入触发器，并且碰撞器2的tag是player
            Born();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (LGame.IsStop) return;
        if (!IsEnable || CurrentCoolingTime > 0)
        {
            return;
        }
        // Without InRangeTrigger, a player standing inside never fires again; with it, they fire
        // again each time the cooldown runs out.
        if (!InRangeTrigger) return;
        if (other.tag == "Player" && !other.gameObject.name.Contains("_Goust"))
        {
            Born();
        }
    }

    void OnDisable()
    {
        // Clearing the cooldown lets a re-enabled component fire on its next contact.
        CurrentCoolingTime = 0;
    }
    private void Born()
    {
        NPCBorn[] npcBorns = gameObject.GetComponentsInChildren<NPCBorn>();
        for (int iIndex = 0; iIndex < npcBorns.Length; iIndex++)
        {
            if (npcBorns[iIndex].npc == null || npcBorns[iIndex].npc.Count == 0)
            {
                npcBorns[iIndex].canCreate = true;
            }
        }
        CurrentCoolingTime = CoolingTime;
        CurrentTriggerCount++;
        // Example: LimitEffCount 3 and CoolingTime 2 give firings at about 0 s, 2 s and 4 s, and
        // the third sets IsEnable false. A limit of 0 or less still allows one firing.
        if(CurrentTriggerCount >= LimitEffCount)
        {
            EnableTrigger(false);
        }
    }
    public void EnableTrigger(bool enable)
    {
        IsEnable = enable;
    }
    public void ResetStatus()
    {
        CurrentTriggerCount = 0;
        // After a reset the first firing waits a full CoolingTime, unlike the immediate first
        // firing after Start.
        CurrentCoolingTime = CoolingTime;
        EnableTrigger(true);
    }
}
