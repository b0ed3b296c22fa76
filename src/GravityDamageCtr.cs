/*
 * Turns hits from chosen skills into follow-up damage events. Init parses a table mapping skill
 * IDs to event names. OnTriggerEnter finds the skill behind whatever touched the object and passes
 * it to TriggerEvent. A listed ID runs that event list for Caster through Event, which either
 * spawns a SkillArea with an AreaDetectionCtr or executes the event directly. Spawned areas are
 * kept in list so OnDestroy can end them together with this object.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using UnityEngine;

/// <summary>
/// 引力伤害控制
/// K 触发伤害的技能ID
/// V 伤害码
/// </summary>
public class GravityDamageCtr : MonoBehaviour
{
    /// <summary>
    /// The owner of spawned areas and the role whose events are looked up; while it is null,
    /// TriggerEvent does nothing.
    /// </summary>
    public GameObject Caster;

    public List<GameObject> list = new List<GameObject>();

    /// <summary>
    /// Maps a triggering skill ID to the event name run for it.
    /// </summary>
    private Dictionary<int, string> skillDamageInfoList = new Dictionary<int, string>();

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Args
    /// </summary>
    /// <param name="skillInfo"></param>
    /// <param name="launcher"></param>
    /// 0 触发伤害的技能ID
    /// 1 伤害码
    public void Init(string skillInfo, GameObject launcher )
    {
        // skillInfo holds entries split by '|', each written as id#name; e.g. "5#A|7#B" yields 5→A
        // and 7→B. A repeated ID makes Dictionary.Add throw, and so does an entry without '#' at
        // infos[1]. A null or empty string leaves the table empty.
        if (!string.IsNullOrEmpty(skillInfo))
        {
            var strs = skillInfo.Split('|');
            foreach (var str in strs)
            {
                var infos = str.Split('#');
                skillDamageInfoList.Add(infos[0].ToInt(), infos[1]);
            }
        }
        Caster = launcher;
    }

    void OnTriggerEnter(Collider coll)
    {
        // The skill comes either from an object that carries GameObjectBase itself or from a
        // CollisionDestroyTrigger child, whose parent must exist and carry GameObjectBase, since
        // CastedSkillID is read without a check.
        if (coll.gameObject.GetComponent<GameObjectBase>() != null ||
            coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
        {
            GameObject launcher = null;
            if (coll.gameObject.GetComponent<GameObjectBase>() != null)
            {
                launcher = coll.gameObject;
            }
            else if (coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
            {
                launcher = coll.transform.parent.gameObject;
            }
            TriggerEvent(launcher.GetComponent<GameObjectBase>().CastedSkillID);
        }
        // A separate test: a layer 9 collider with an AreaDetectionCtr reports the SkillID of its
        // first event, so a collider meeting both tests triggers twice.
        if (coll.gameObject.layer == 9)
        {
            var ctr = coll.gameObject.GetComponent<AreaDetectionCtr>();
            if (ctr != null && ctr.m_FullEventInfoList.Count > 0)
            {
                TriggerEvent(coll.gameObject.GetComponent<AreaDetectionCtr>().m_FullEventInfoList[0].SkillID);
            }
        }
    }

    /// <summary>
    /// Only IDs present in the Init table do anything, and nothing runs until Caster is set.
    /// </summary>
    public void TriggerEvent(int skillID)
    {
        if (skillDamageInfoList.ContainsKey(skillID))
        {
            if (Caster == null)
            {
                return;
            }
            TriggerDamageEvent(skillDamageInfoList[skillID]);
        }
    }
    private void TriggerDamageEvent(string eventName)
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            // Events are looked up under Caster's m_RoleName and run in the order returned, with
            // no sorting by Index.
            var skillevents = LCharSkillExecutor.GetEvent(Caster.GetComponent<CharCtr>().m_RoleName, eventName, 0);
            if (skillevents == null || skillevents.Count == 0)
                return;

            foreach (var eventInfo in skillevents)
            {
                Event(eventInfo, eventInfo.BaseOnArea, null, false);
            }
        }
    }
    /// <summary>
    /// Unlike GravityCtr.Event, a non-following area sits exactly at this position and ignores the
    /// prefab's own offset; each spawned area is also recorded in list.
    /// </summary>
    private void Event(SkillEventAnalysisInfo paramsinfo, bool isRange, List<SkillEventAnalysisInfo> paramsInfos = null, bool isfollow = true)
    {
        GameObject Area = null;
        if (isRange)
        {
            Area = Instantiate(RENNETIXResource.Load("Prefabs/SkillArea/" + paramsinfo.AreaParams.m_AreaName)) as GameObject;
            if (Area == null)
            {
                Debug.Log("Can not find SkillArea Object named: " + paramsinfo.AreaParams.m_AreaName);
                return;
            }
        }

        if (isRange)
        {
            Vector3 pos = Area.transform.position;
            if (isfollow)
            {
                Area.transform.SetParent(transform);
                Area.transform.localPosition = pos;
            }
            else
            {
                Area.transform.position = transform.position;
            }
            AreaDetectionCtr areactr = Area.AddComponent<AreaDetectionCtr>();
            areactr.Init(Caster);
            areactr.m_LifeTime = paramsinfo.AreaParams.m_LifeTime;
            areactr.m_EffCountLimit = paramsinfo.AreaParams.m_LimitEffCount;
            areactr.m_EffInterval = paramsinfo.AreaParams.m_EffInterval;
            areactr.m_SceneBreakID = paramsinfo.AreaParams.m_SceneBreakParam;
            areactr.m_IsDestroyParent = paramsinfo.AreaParams.m_IsDestroyParent;
            areactr.m_TriggerCountLimit = paramsinfo.AreaParams.m_TriggerCountLimit;
            areactr.m_NeedRayJudge = false;
            areactr.m_IsFriendlyEvent = paramsinfo.AreaParams.m_IsFriendlyEvent;
            areactr.m_IsKnockDownEvent = paramsinfo.AreaParams.m_IsKnockDownEvent;
            areactr.m_IsContainsSelfByFriendly = paramsinfo.AreaParams.m_IsContainsSelfByFriendly;
            if (paramsInfos != null)
            {
                areactr.m_FullEventInfoList = paramsInfos;
            }
            else
                areactr.m_FullEventInfoList.Add(paramsinfo);
            areactr.m_IsOneObjTriggerOnce = paramsinfo.AreaParams.m_IsOneObjTriggerOnce;
            areactr.m_UnscaledTime = paramsinfo.AreaParams.m_UnscaledTime;
            // Recorded so OnDestroy can end the area when this object goes away.
            list.Add(Area);
        }
        else
        {
            SkillEventsAct.ExecuteEvent(paramsinfo, null, gameObject, Caster.GetComponent<CharCtr>(), Caster);
        }
    }

    /// <summary>
    /// AreaDetectionCtr entries end through DestoryArea. Entries with only an EffectCtr get
    /// lasttime 0 unless IsDestory reports them done. Destroyed entries compare null and are
    /// skipped.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null) continue;
            if (list[i].GetComponent<AreaDetectionCtr>() != null)
            {
                list[i].GetComponent<AreaDetectionCtr>().DestoryArea();
            }
            else if (list[i].GetComponent<EffectCtr>() != null)
            {
                if (!list[i].GetComponent<EffectCtr>().IsDestory()){
                    list[i].GetComponent<EffectCtr>().lasttime = 0f;
                }
            }
        }
    }

}
