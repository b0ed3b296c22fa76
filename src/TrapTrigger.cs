/*
 * Runs an event group on objects that stay inside a trap volume. OnTriggerStay registers each
 * object with the matching Tag and Layer in a TrigerObj record and refreshes its last-seen frame.
 * Update counts down the start delay, fires, then refires every IntervalTime, and forgets objects
 * not seen for more than 10 frames. Firings are counted across all objects, and the component
 * removes itself after CanTrigerTimes of them.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System;
using Assets.Scripts;

public class TrigerObj
{
    public GameObject GameObject;
    /// <summary>
    /// Accumulates time since the last firing; the interval length itself is
    /// TrapTrigger.IntervalTime.
    /// </summary>
    public float IntervalTime;
    /// <summary>
    /// Remaining start delay for this object, copied from TrapTrigger.StartTime and counted down.
    /// </summary>
    public float StartTime;
    public bool IsStarted; //已经开始触发
    public int LastTriggerFrame; //最后触发的帧数
}

public class TrapTrigger : MonoBehaviour
{
    public int Layer;
    public string Tag = "";
    public float StartTime;//触发开始
    public float IntervalTime;
    public int CanTrigerTimes = 1;
    public int EnvetGroupID;

    int CurrentTrigerTimes;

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
    /// <summary>
    /// Keyed by GetInstanceID of the colliding object.
    /// </summary>
    Dictionary<int, TrigerObj> TriggerObjList = new Dictionary<int, TrigerObj>();
    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;

        if (LMapStatus.InGateChange)
            return;

        if (TriggerObjList.Count == 0)
            return;

        List<int> removedList = new List<int>();
        foreach (int key in TriggerObjList.Keys)
        {
            var item = TriggerObjList[key];

            if (!item.IsStarted)
            {

                item.StartTime -= Time.deltaTime;
                // With StartTime 1 and IntervalTime 0.5, an object that stays fires at about 1 s,
                // then about every 0.5 s.
                if (item.StartTime <= 0)
                {
                    item.IsStarted = true;
                    TriggerEvent(item);
                }
            }
            else
            {

                item.IntervalTime += Time.deltaTime;
                if (item.IntervalTime >= IntervalTime)
                {
                    item.IntervalTime = 0;
                    TriggerEvent(item);
                }
            }
            // An object that left is no longer refreshed, so it is dropped here, and re-entering
            // restarts its delay. Keys are collected first because the dictionary cannot change
            // while it is enumerated.
            if (Time.frameCount - item.LastTriggerFrame > 10)
            {
                removedList.Add(key);
            }

        }
        foreach (var key in removedList)
        {
            TriggerObjList.Remove(key);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (LMapStatus.InGateChange)
            return;
        if (LMapStatus.GetCurrentGateController() != null)
        {
            if (!LMapStatus.GetCurrentGateController().IsAllLoadComplated)
                return;
        }

        if (LGame.IsStop)
            return;
        if (other.gameObject.tag != Tag)
        {
            return;
        }
        // Layer is compared for equality, not as a mask.
        if (other.gameObject.layer != Layer)
        {
            return;
        }
        if (other.gameObject.name.Contains("_Goust"))
        {
            return;
        }
        int id = other.gameObject.GetInstanceID();
        if (!TriggerObjList.ContainsKey(id))
        {
            TriggerObjList.Add(id, new TrigerObj
            {
                GameObject = other.gameObject,
                IntervalTime = 0,
                LastTriggerFrame = Time.frameCount,
                StartTime = StartTime
            });
        }
        else
        {
            TriggerObjList[id].LastTriggerFrame = Time.frameCount;
        }


    }

    void TriggerEvent(TrigerObj trigerObj)
    {
        // The count is shared by all objects, so two objects in the trap use up CanTrigerTimes
        // together.
        CurrentTrigerTimes++;
        //事件
        var events = LBase.ListAll<EOtherGameEvent>().Where(e => { return e.OwnerID == EnvetGroupID; }).ToList();
        EventManager.ExcuteAllEvent(events, gameObject, trigerObj.GameObject);
        if (CurrentTrigerTimes >= CanTrigerTimes)//非常驻触发器，一次过后删除
        {
            Utility.Destroy(this);
            return;
        }
    }


}
