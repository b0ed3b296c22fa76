/*
 * Holds one NPC skill entry's command, attack ranges, delay and timeout values, and finds the
 * matching skill-cast record on a character to report its cooldown.
 */
using System;
using System.Linq;

using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;


/// <summary>
/// 根据XML表格数据，
/// </summary>
public class NPCSkillCommands
{
    public int Index;
    public string SkillCommand = string.Empty;
    public bool IsNormal = true;
    public float NextSkillDelayTime;
    public float MinAttackX;
    public float MaxAttackX;
    public float MinAttackY;
    public float MaxAttackY;
    public float AttackHeight;
    public bool IsPrior;

    public float TimeOutTime;
    public float CurrentTimeOutTime;

    /// <summary>
    /// 当前技能的匹配数据
    /// </summary>
    private Assets.Scripts.Model.InstanceModel.IMRoleSkillCast _skillCast;
    /// <summary>
    /// A found cast is cached and then returned for every later call, even with another model; a
    /// null result is not cached, so the search repeats.
    /// </summary>
    public Assets.Scripts.Model.InstanceModel.IMRoleSkillCast GetSkillCast(CharInstanceModel instanceModel)
    {
        if (_skillCast == null)
        {
            _skillCast = instanceModel.RoleStatus.SkillCastList.FirstOrDefault(c => c.CommandID == SkillCommand.ToInt());
        }
        return _skillCast;
    }

    /// <summary>
    /// 是否正在冷却时间中
    /// </summary>
    public bool IsCoolingTime(CharInstanceModel instanceModel)
    {
        var cast = GetSkillCast(instanceModel);
        if (cast == null)
        {
            return false;
        }

        // A skill with no matching cast counts as not cooling, so it is treated as ready.
        return cast.CurrentCoolingTime > 0;
    }
}
