using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// Runs a skill's frame events: the EModelEvents rows listed in ESkills.EventID for the role and
/// clip (changed by the skill emphasis' AddEventIDs and RemoveEventIDs) whose EventTimingLine is the
/// frame (-1 when the state ends, -2 when a held skill is released), each sent by its FunctionName.
/// </summary>
public class LCharSkillExecutor
{
    /// <summary>
    /// Sends the events of the role's clip at frame to the character of callBacks.
    /// </summary>
    public static void Executor(CharActionCallBacks callBacks, string roleName, string clipName, int emphasisID, int frame, int otherWeaponID = 0)
    {
        if (callBacks == null || string.IsNullOrEmpty(roleName) || string.IsNullOrEmpty(clipName))
        {
            return;
        }
        KeyValuePair<int, List<EModelEvents>> skillEvents = GetModelEvents(roleName, clipName, emphasisID);
        if (skillEvents.Value.Count == 0)
        {
            return;
        }
        foreach (EModelEvents modelEvent in skillEvents.Value.Where(c => c.EventTimingLine == frame).OrderBy(c => c.IndexID).ToList())
        {
            SkillEventAnalysisInfo info = new SkillEventAnalysisInfo(skillEvents.Key, modelEvent);
            info.OtherWeaponID = otherWeaponID;
            SendEvent(callBacks, modelEvent.FunctionName, info);
        }
    }

    /// <summary>
    /// Every event of the role's clip, all frames, as new SkillEventAnalysisInfo objects; empty
    /// when the role has no such skill.
    /// </summary>
    public static List<SkillEventAnalysisInfo> GetEvent(string roleName, string clipName, int emphasisID = 0)
    {
        KeyValuePair<int, List<EModelEvents>> skillEvents = GetModelEvents(roleName, clipName, emphasisID);
        return skillEvents.Value.Select(c => new SkillEventAnalysisInfo(skillEvents.Key, c)).ToList();
    }

    /// <summary>
    /// Runs one parsed event for actChar: an area event puts the skill area under areaParent (or
    /// the child named by the area's parent node) owned by caster; any other event goes straight to
    /// SkillEventsAct.ExecuteEvent.
    /// </summary>
    internal static void ExecuteEventInfo(SkillEventAnalysisInfo info, GameObject actChar, GameObject caster, MonoBehaviour behaviour, Transform areaParent, GameObject collider = null)
    {
        if (actChar == null)
        {
            return;
        }
        if (info.BaseOnArea && info.AreaParams != null)
        {
            CreateArea(info, caster, areaParent);
            return;
        }
        // Events not based on an area have no receivers (null, as the other direct callers pass).
        SkillEventsAct.ExecuteEvent(info, null, actChar, behaviour, caster, collider);
    }

    private static void SendEvent(CharActionCallBacks callBacks, EventFunctionType functionName, SkillEventAnalysisInfo info)
    {
        GameObject actChar = callBacks.gameObject;
        switch (functionName)
        {
            case EventFunctionType.AddForce:
                {
                    List<string> values = new List<string>();
                    foreach (object item in info.EventParams)
                    {
                        values.Add(item == null ? "" : item.ToString());
                    }
                    callBacks.AddForce(string.Join(",", values));
                    break;
                }
            case EventFunctionType.SkillEventBaseOnArea:
            case EventFunctionType.BossEventBaseOnPart:
                {
                    // Objects on layer 10 never spawn area skills.
                    if (actChar.layer == 10)
                    {
                        break;
                    }
                    ExecuteEventInfo(info, actChar, actChar, callBacks, actChar.transform);
                    break;
                }
            default:
                {
                    ExecuteEventInfo(info, actChar, actChar, callBacks, actChar.transform);
                    break;
                }
        }
    }

    private static void CreateArea(SkillEventAnalysisInfo info, GameObject caster, Transform areaParent)
    {
        AreaParamsInfo areaParams = info.AreaParams;
        GameObject prefab = RENNETIXResource.Load("Prefabs/SkillArea/" + areaParams.m_AreaName) as GameObject;
        if (prefab == null)
        {
            Debug.Log("Can not Load Area Obj: " + areaParams.m_AreaName);
            return;
        }
        GameObject area = Object.Instantiate(prefab);
        area.name = prefab.name;
        // The prefab's position is its offset from the parent.
        Vector3 localPosition = area.transform.position;
        Transform parent = areaParent;
        if (parent != null && !string.IsNullOrEmpty(areaParams.m_ParentNode))
        {
            Transform node = Utility.FindChild(parent, areaParams.m_ParentNode);
            if (node != null)
            {
                parent = node;
            }
        }
        if (parent != null)
        {
            area.transform.SetParent(parent);
            area.transform.localPosition = localPosition;
        }
        AreaDetectionCtr ctr = area.GetComponent<AreaDetectionCtr>();
        if (ctr == null)
        {
            ctr = area.AddComponent<AreaDetectionCtr>();
        }
        ctr.enabled = true;
        ctr.Init(caster, false);
        ctr.m_LifeTime = areaParams.m_LifeTime;
        ctr.m_EffCountLimit = areaParams.m_LimitEffCount;
        ctr.m_EffInterval = areaParams.m_EffInterval;
        ctr.m_SceneBreakID = areaParams.m_SceneBreakParam;
        ctr.m_IsDestroyParent = areaParams.m_IsDestroyParent;
        ctr.m_TriggerCountLimit = areaParams.m_TriggerCountLimit;
        ctr.m_NeedRayJudge = areaParams.m_IsNeedRayJudge;
        ctr.m_IsFriendlyEvent = areaParams.m_IsFriendlyEvent;
        ctr.m_IsKnockDownEvent = areaParams.m_IsKnockDownEvent;
        ctr.m_IsContainsSelfByFriendly = areaParams.m_IsContainsSelfByFriendly;
        ctr.m_IsOneObjTriggerOnce = areaParams.m_IsOneObjTriggerOnce;
        ctr.m_UnscaledTime = areaParams.m_UnscaledTime;
        ctr.m_FullEventInfoList.Add(info);
    }

    private static KeyValuePair<int, List<EModelEvents>> GetModelEvents(string roleName, string clipName, int emphasisID)
    {
        List<EModelEvents> events = new List<EModelEvents>();
        int skillID = 0;
        ESkills skill = LObjectIndex.ListSkillByCharName(roleName).FirstOrDefault(c => c.ClipName == clipName);
        if (skill != null)
        {
            skillID = skill.ID;
            List<int> eventIDs = SplitIDs(skill.EventID);
            if (emphasisID > 0)
            {
                ESkillEmphasis emphasis = LBase.Get<ESkillEmphasis>(emphasisID);
                if (emphasis != null)
                {
                    List<int> removeIDs = SplitIDs(emphasis.RemoveEventIDs);
                    eventIDs = eventIDs.Where(c => !removeIDs.Contains(c)).ToList();
                    eventIDs.AddRange(SplitIDs(emphasis.AddEventIDs).Where(c => !eventIDs.Contains(c)));
                }
            }
            foreach (int id in eventIDs)
            {
                EModelEvents modelEvent = LBase.Get<EModelEvents>(id);
                if (modelEvent != null)
                {
                    events.Add(modelEvent);
                }
            }
        }
        return new KeyValuePair<int, List<EModelEvents>>(skillID, events);
    }

    private static List<int> SplitIDs(string ids)
    {
        List<int> result = new List<int>();
        if (string.IsNullOrEmpty(ids))
        {
            return result;
        }
        foreach (string item in ids.Split(','))
        {
            int id;
            if (int.TryParse(item.Trim(), out id))
            {
                result.Add(id);
            }
        }
        return result;
    }
}
