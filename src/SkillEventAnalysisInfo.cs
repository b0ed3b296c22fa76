/*
 * Builds a flat runtime description of one skill event from an EModelEvents record: composite IDs,
 * the timing frame, area-trigger settings and a trimmed list of raw parameters. Callers then read
 * parameters back by index, converted through Utility.ConvertType. The constructor first fills
 * area settings for area-based event types. It then collects Paramet values, cuts them to the
 * count given by the matching "SkillEvent" EParametModel (13 when there is none) and drops
 * trailing empty entries.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using UnityEngine;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;

public class SkillEventAnalysisInfo
{
    public int OtherWeaponID = 0;
    public int Index = 0;
    public int SkillID = 0;
    public int EventID = 0;
    public int EventModelID = 0;
    public string EventType = null;
    public string EventName = String.Empty;
    public ArrayList EventParams = new ArrayList();
    public bool BaseOnArea = false;
    public bool IsGraspTheCast = false;
    public int EventFrameID = 0;
    public AreaParamsInfo AreaParams = null;

    public SkillEventAnalysisInfo() { }

    public SkillEventAnalysisInfo(int skillid, EModelEvents modelEvents)
    {
        Index = modelEvents.IndexID;
        // Combines the skill and model event IDs, so skill 12 with event 345 gives 1200345. This
        // stays distinct per skill only while the model event ID is below 100000.
        EventID = skillid * 100000 + modelEvents.ID;
        SkillID = skillid;
        EventModelID = modelEvents.ID;
        EventType = modelEvents.FunctionName.ToString();
        EventName = modelEvents.Paramet1;
        EventFrameID = modelEvents.EventTimingLine;

        // Part-based boss events and area events share one layout: AreaParams is filled from
        // RangeParam1 to RangeParam13, with m_IsDestroyParent always false.
        if (modelEvents.FunctionName == EventFunctionType.BossEventBaseOnPart || modelEvents.FunctionName == EventFunctionType.SkillEventBaseOnArea)
        {
            BaseOnArea = true;
            AreaParams = new AreaParamsInfo();
            AreaParams.m_AreaName = modelEvents.RangeParam1;
            AreaParams.m_LifeTime = modelEvents.RangeParam2;
            AreaParams.m_LimitEffCount = modelEvents.RangeParam3;
            AreaParams.m_EffInterval = modelEvents.RangeParam4;
            AreaParams.m_SceneBreakParam = modelEvents.RangeParam5;
            AreaParams.m_TriggerCountLimit = modelEvents.RangeParam6;
            AreaParams.m_IsFriendlyEvent = modelEvents.RangeParam7;
            AreaParams.m_IsKnockDownEvent = modelEvents.RangeParam8;
            AreaParams.m_IsNeedRayJudge = modelEvents.RangeParam9;
            AreaParams.m_ParentNode = modelEvents.RangeParam10;
            AreaParams.m_IsContainsSelfByFriendly = modelEvents.RangeParam11;
            AreaParams.m_IsDestroyParent = false;
            AreaParams.m_IsOneObjTriggerOnce = modelEvents.RangeParam12;
            AreaParams.m_UnscaledTime = modelEvents.RangeParam13;
        }
        else if (modelEvents.FunctionName == EventFunctionType.GraspTheCast)
        {
            // GraspTheCast is flagged as area-based, but AreaParams stays null, so GetAreaInfo
            // returns null for it.
            IsGraspTheCast = true;
            BaseOnArea = true;
        }

        EParametModel paramet = null;
        // AddForce looks up its parameter model by function name. Every other type looks it up by
        // Paramet1, which is also what EventName holds.
        if (modelEvents.FunctionName == EventFunctionType.AddForce)
        {
            paramet = LBase.ListAll<EParametModel>().FirstOrDefault(c => c.Group == "SkillEvent" && c.ModelName == modelEvents.FunctionName.ToString());
        }
        else
        {
            paramet = LBase.ListAll<EParametModel>().FirstOrDefault(c => c.Group == "SkillEvent" && c.ModelName == ((object)modelEvents.Paramet1).ToString());
        }
        // Falls back to 13 when no model matches. Otherwise the count is GetRealParametCount()
        // minus one.
        int paramCount = 13;
        if (null != paramet)
        {
            paramCount = paramet.GetRealParametCount() - 1;
        }

        // AddForce keeps Paramet1 to Paramet20, 20 entries. Other types start at Paramet2, giving
        // 19 entries, because Paramet1 is their EventName.
        if (modelEvents.FunctionName == EventFunctionType.AddForce)
        {
            EventParams.Add(modelEvents.Paramet1);
            EventParams.Add(modelEvents.Paramet2);
            EventParams.Add(modelEvents.Paramet3);
            EventParams.Add(modelEvents.Paramet4);
            EventParams.Add(modelEvents.Paramet5);
            EventParams.Add(modelEvents.Paramet6);
            EventParams.Add(modelEvents.Paramet7);
            EventParams.Add(modelEvents.Paramet8);
            EventParams.Add(modelEvents.Paramet9);
            EventParams.Add(modelEvents.Paramet10);
            EventParams.Add(modelEvents.Paramet11);
            EventParams.Add(modelEvents.Paramet12);
            EventParams.Add(modelEvents.Paramet13);
            EventParams.Add(modelEvents.Paramet14);
            EventParams.Add(modelEvents.Paramet15);
            EventParams.Add(modelEvents.Paramet16);
            EventParams.Add(modelEvents.Paramet17);
            EventParams.Add(modelEvents.Paramet18);
            EventParams.Add(modelEvents.Paramet19);
            EventParams.Add(modelEvents.Paramet20);
        }
        else
        {
            EventParams.Add(modelEvents.Paramet2);
            EventParams.Add(modelEvents.Paramet3);
            EventParams.Add(modelEvents.Paramet4);
            EventParams.Add(modelEvents.Paramet5);
            EventParams.Add(modelEvents.Paramet6);
            EventParams.Add(modelEvents.Paramet7);
            EventParams.Add(modelEvents.Paramet8);
            EventParams.Add(modelEvents.Paramet9);
            EventParams.Add(modelEvents.Paramet10);
            EventParams.Add(modelEvents.Paramet11);
            EventParams.Add(modelEvents.Paramet12);
            EventParams.Add(modelEvents.Paramet13);
            EventParams.Add(modelEvents.Paramet14);
            EventParams.Add(modelEvents.Paramet15);
            EventParams.Add(modelEvents.Paramet16);
            EventParams.Add(modelEvents.Paramet17);
            EventParams.Add(modelEvents.Paramet18);
            EventParams.Add(modelEvents.Paramet19);
            EventParams.Add(modelEvents.Paramet20);
        }
        // Cuts the list down from the end. With 19 entries and paramCount 5, 14 are removed and 5
        // remain. When paramCount is at least the count, rmvCount is zero or negative and nothing
        // is removed.
        int rmvCount = EventParams.Count - paramCount;
        for (int i = 0; i < rmvCount; ++i)
        {
            EventParams.RemoveAt(EventParams.Count - 1);
        }
        // Then strips trailing entries whose text is empty, so ["3", "", ""] becomes ["3"]. Empty
        // entries in the middle stay, which keeps later indexes in place.
        while (EventParams.Count != 0)
        {
            if (!string.IsNullOrEmpty(EventParams[EventParams.Count - 1].ToString()))
                break;
            EventParams.RemoveAt(EventParams.Count - 1);
        }
    }

    /// <summary>
    /// An index past the end is logged and yields default(T), which is 0 for int and null for
    /// string. Trimmed trailing empties also land here.
    /// </summary>
    public T GetEventParams<T>(int idx)
    {
        if (EventParams.Count <= idx)
        {
            Debug.Log("Invalid Event Params in Event:" + EventName + " index:" + idx);
            return default(T);
        }

        return (T)Utility.ConvertType(EventParams[idx], typeof(T));
    }

    /// <summary>
    /// Same lookup, but an index past the end silently returns the caller's default.
    /// </summary>
    public T GetEventParams<T>(int idx, T defaultVal)
    {
        if (EventParams.Count <= idx)
        {
            return defaultVal;
        }
        return (T)Utility.ConvertType(EventParams[idx], typeof(T));
    }

    /// <summary>
    /// Null unless the event was built with an area-based function type.
    /// </summary>
    public AreaParamsInfo GetAreaInfo()
    {
        return AreaParams;
    }
}
