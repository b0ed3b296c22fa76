/*
 * Runs a save point attached to a DoorObj. It restores the point's activation from saved map
 * status and activates the point the first time the door reaches step 1. It shows a prompt effect
 * while any configured drama item has all its conditions met. SetStatusInfo runs from Start and
 * again from Update until it completes, and it builds the drama item list from CheckItemIDs only
 * once.
 */
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.UI;
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 锚点功能
/// 存储已经解锁的状态信息（）
/// 创建锚点光效
/// 有可交互状态
/// </summary>
public class SavePointCtr : MonoBehaviour
{
    //需要激活的东西
    public string CheckItemIDs;


    /// <summary>
    /// Set when the saved tag is 0 or more, or by ActivePoint.
    /// </summary>
    private bool isActivePoint;
    //状态编号
    private int CurrentStatus;
    //门的状态
    private DoorObj doorInfo;

    private GameObject effectObj;

    private bool isCheckedTaskEff;
    private bool isSetInfo;

    private List<EDramaItem> dramaItemList;

	// Use this for initialization
	void Start () {
        SetStatusInfo();
        
	}

    //设置状态信息
    private void SetStatusInfo()
    {
        
        doorInfo = gameObject.GetComponent<DoorObj>();
        // Without a DoorObj, isSetInfo stays false, so Update retries every frame and then returns
        // at 416.
        if (doorInfo == null)
        {
            return;
        }
        //状态初始化
        if (LMapStatus.IsHaveObjectStatus(this.transform.gameObject.name, doorInfo.SaveStatus))
        {
            var objStatus = LMapStatus.FindObjectStatus<IMObjectBase>(this.transform.gameObject.name);
            // A negative saved tag restores the status value but leaves the point inactive.
            if (objStatus.Tag >= 0)
            {
                isActivePoint = true;
            }
            CurrentStatus = objStatus.Tag;
        }
        else
        {
            CurrentStatus = doorInfo.DefaultStep;
        }
        isSetInfo = true;
        if (dramaItemList == null)
        {
            // Example: "12|15" yields two lookups. Split always returns at least one entry, so the
            // list is created on the first pass even if every entry throws; failing entries are
            // skipped.
            string[] items = CheckItemIDs.Split('|');
            for (int i = 0; i < items.Length; i++)
            {
                try
                {
                    if (dramaItemList == null)
                    {
                        dramaItemList = new List<EDramaItem>();
                    }
                    EDramaItem item = LBase.Get<EDramaItem>(items[i].ToInt());
                    dramaItemList.Add(item);
                }
                catch (Exception)
                {
                }
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (LGame.IsStop)
        {
            return;
        }
        if (!isSetInfo)
        {
            SetStatusInfo();
        }
        if (doorInfo == null)
        {
            return;
        }
        //如果是可以被激活的，进行scene是否到达的判断
        if (!isActivePoint && CurrentStatus < 0 && doorInfo.CurrentStep == 1)
        {
            ActivePoint();
        }
        //如果已经解锁了，可以执行某些事件，这个时候，需要考虑是否是所有的可交互条件都已经达成了
        if (dramaItemList != null)
        {
            for (int i = 0; i < dramaItemList.Count; i++)
            {
                try
                {
                    var item = dramaItemList[i];
                    if (item != null)
                    {
                        // Holds the result for the last item checked. The loop stops at the first
                        // item whose conditions all agree; an item that throws leaves the previous
                        // value in place.
                        isCheckedTaskEff = ConditionsManager.AllConditionsAgreedEx(item.Conditions.Select<EGateGameCondition, EGameCondition>(c => c).ToList(), gameObject);
                        if (isCheckedTaskEff)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            
        }

        if (isCheckedTaskEff)
        {
            if (effectObj == null)
            {
                // Created once, parented to this object at half scale; later frames only toggle it
                // on or off.
                effectObj = EffectPoolManager.CreateEffect("Scene_SavePoint_Prompt", this.gameObject.transform, Vector3.zero);
                effectObj.transform.localScale = Vector3.one / 2;
                effectObj.transform.localRotation = Quaternion.identity;
                effectObj.SetActive(true);
            }
            else
            {
                if (!effectObj.activeInHierarchy)
                {
                    effectObj.SetActive(true);
                }
            }
        }
        else
        {
            if (effectObj != null && effectObj.activeInHierarchy)
            {
                effectObj.SetActive(false);
            }
        }
    }

    public void ActivePoint()
    {
        isActivePoint = true;
        CurrentStatus = doorInfo.CurrentStep;
        LGuide.Guide("FirstMeetBalcony", LLanguageInfo.GetValue("FirstMeetBalcony"), 0);
    }

}
