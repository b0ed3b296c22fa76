/*
 * Plain data holder for one status applied to a character. It holds duration and loop timers,
 * trigger and layer settings, the caster and its skill, damage counters and effect resources.
 * CharInstanceModel keeps these in m_CharStatusResList.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.Entity;
using UnityEngine;

public class CharStatusRes
{
    public int MoldeID;
    public int PropID;

    public float m_CurLastTime;

    public float m_loopDeltTime;

    public float m_CountCoolingTime;

    public EStatusFightAttribute FightAttribute;

    public string PeriodicitySkillEventInfo;

    public int PassiveSkillID;

    public int SuccessScale;

    public int m_CurLastCount;

    ///持续时间是否累加的属性
    public int m_AddBufferCount;

    public int m_ExtrasStatusID;

    public EStatusAttributeScale StatusScale;

    ///持续状态效果
    public Dictionary<StatusFuncType, List<EStatusFuncEvent>> statusFuncEventList;

    public bool m_isTrigger;
    public float TriggerDelayTime;
    public bool m_IsGetAddTime;
    public int LastTriggerLayer;
    ///延迟触发的encode
    public string m_TransformID;

    public int MaxTriggerLayer;

    /// <summary>
    /// Starts at 0 until a value is assigned.
    /// </summary>
    public float TriggerValidTime = 0;

    /// <summary>
    /// 是否是减益效果
    /// </summary>
    public bool m_IsDerateStatus = false;

    /// <summary>
    /// 状态优先级
    /// </summary>
    public int m_effectPriority = 0;

    public EffectPlayPositionType effPositionType;

    /// <summary>
    /// 状态效果资源
    /// </summary>
    public ECharStatusModel resModel = null;
    /// <summary>
    /// Null until assigned; a status built without a caster keeps null here.
    /// </summary>
    public GameObject StatusCaster = null;

    public float InitDamage = 0f;

    public int CasterSkillID = 0;

    public int loseLifeCount = 0;
    public int loseLifeValCount = 0;
    
    public float m_CurrentAddStatusCoolingTime;

    /// <summary>
    /// Not initialised here, so it is null until something assigns a list.
    /// </summary>
    public List<string> HitEffect;
    /// <summary>
    /// 获取状态model信息
    /// </summary>
    /// <returns></returns>
    public ECharStatusModel GetModel()
    {
        // Returns the stored resModel, which is null unless it was assigned.
        return resModel;
    }

}
