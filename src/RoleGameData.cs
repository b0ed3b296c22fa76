/*
 * Plain data holders: a per-skill cooldown record, and per-role status resources with cooldown
 * values keyed by int.
 */
using System.Collections.Generic;
using UnityEngine;

//技能冷却时间信息
public class SkillCoolTimeInfo
{
    public string skillName;
    public double currentCoolingTime;
}
/// <summary>
/// 角色相关的游戏数据
/// </summary>
public class RoleGameData
{
    public List<CharStatusRes> m_CharStatusResList;//scene角色管理类
    public Dictionary<int, float> skillInfoList;//技能冷却信息
    //记录所有无动作技能的冷却时间
    public List<SkillCoolTimeInfo> allNoMotionSkillCoolingTimeList;
}
