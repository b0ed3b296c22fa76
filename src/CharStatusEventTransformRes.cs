/*
 * Data record for one energy transform: an ID used for removal, a skill ID and add-buffer string
 * used for lookup, and additive attribute values that CharInstanceModel.SetRoleTransformAttribute
 * adds to a role's attributes.
 */
using System;

public class CharStatusEventTransformRes
{
    public String ID;

    /// <summary>
    /// 变化技能ID
    /// </summary>
    public int m_SkillID;

    /**
     * 攻击力比例
     */
    public float m_AttackTransformAdd;
    /**
     * 防御力比例
     */
    public float m_DefendTransformAdd;
    /**
     * 暴击率
     */
    public float m_CriticalTransformAdd;
    /**
     * 暴击伤害
     */
    public float m_CriticalStrikeTransformAdd;
    /**
     * 伤害容差
     */
    public float m_ToleranceTransformAdd;
    /**
     * 破甲
     */
    public float m_SunderTransformAdd;
    /**
     * 穿透
     */
    public float m_PenetrateTransformAdd;
    /**
     * 桃木剑
     */
    public float m_SwordDamageAddTransformAdd;
    /**
     * 断金拳
     */
    public float m_BlowDamageAddTransformAdd;
    /**
     * 引魂铃
     */
    public float m_EnergyDamageAddTransformAdd;
    /**
     * 桃木剑
     */
    public float m_SwordDamageDerateTransformAdd;
    /**
     * 断金拳
     */
    public float m_BlowDamageDerateTransformAdd;
    /**
     * 引魂铃
     */
    public float m_EnergyDamageDerateTransformAdd;

    /// <summary>
    /// Matched by substring against a skill ID's string form in GetEnergyTransformAddInfo.
    /// </summary>
    public string m_AddBufferSkill;

    public float m_transformMP;

    public float m_HpChangePer;
}
