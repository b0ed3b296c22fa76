/*
 * Unlocks and refunds skill masteries for a role. OpenMastery checks a mastery's prerequisite,
 * duplication, mission and point conditions, then applies its effects: enabling or adding
 * skill-cast entries, adding a fight attribute and recomputing stats, granting chosen and attached
 * passive skills, enabling double jump, spending points, recording it as open and updating stat
 * counters. ReclaimMastery undoes those effects for every open mastery of one tier on the current
 * player's role and returns their points. Deriving from LBase lets ListAllSkillNum call Query
 * unqualified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 逻辑类 - 角色专精
    /// </summary>
    public class LSkillMastery : LBase
    {
        /// <summary>
        /// 获得当前角色拥有的专精
        /// </summary>
        public static List<ESkillMastery> ListAllSkillNum(string name)
        {
            // Returns all mastery definitions for the named role, whether opened or not.
            return Query<ESkillMastery>(c => c.RoleName == name);
        }

        /// <summary>
        /// 开通专精
        /// </summary>
        /// <param name="role">开通专精的角色</param>
        /// <param name="masteryID">专精ID</param>
        /// <param name="passiveSkillID">选择的被动技能ID</param>
        /// <returns>是否成功开通</returns>
        public static bool OpenMastery(IMRole role, int masteryID, int passiveSkillID = 0)
        {
            var mastery = LBase.Get<ESkillMastery>(masteryID);    //获取当前选中的专精
            if (mastery == null) { return false; }  //为空返回失败
            // A PrepositionID of 0 means no prerequisite; any other value must already be in the
            // role's open list.
            if (!role.OpenMasteryList.Contains(mastery.PrepositionID) && mastery.PrepositionID != 0) { return false; }
            if (role.OpenMasteryList.Contains(mastery.ID)) { return false; } //如果是已解锁专精

            // When a mission is required, some task with that template ID must be in the
            // GetRewards state; tasks in any other state do not qualify.
            if (mastery.MissionID != 0 && !role.TaskList.Any(c => c.TaskTemplateID == mastery.MissionID && c.State == IMRoleTaskState.GetRewards)) { return false; }

            //如果没达到解锁条件
            if (role.MasteryNum  < mastery.ConsumeValue) { return false; }
            
            //判断是否有技能存在
            if (!string.IsNullOrEmpty(mastery.SkillID))
            {

                // SkillID holds '#'-separated groups of '*'-separated numbers; the first number of
                // a group is its DisplayGroup and is also looped over as a skill ID, e.g.
                // "3*101*102" gives group 3 and IDs 3, 101 and 102.
                foreach (var item in mastery.SkillID.Split('#'))
                {

                    var group = Utility.ToInt(item.Split('*')[0]);
                    var airs = item.Split('*');
                    for (int i = 0; i < airs.Length; i++)
                    {
                        var subid = airs[i];
                        var rskList = role.SkillCastList.Where(c => c.SkillID == Utility.ToInt(subid)).ToList();
                        // Entries that already exist, such as ones disabled by ReclaimMastery, are
                        // only re-enabled with their other fields left as they are, which keeps
                        // reopening from adding duplicates.
                        if (rskList.Count > 0)
                        {
                            foreach (var e in rskList)
                            {
                                e.IsEnable = true;
                            }
                        }
                        else
                        {

                            //添加一条技能扩展
                            var skill = LBase.Get<ESkills>(Utility.ToInt(subid));
                            if (skill != null)
                            {
                                // A new entry gets ComboType "range:id", e.g. range 2 and skill
                                // 101 give "2:101", and is configurable only when the mastery
                                // binds no command (CommandID 0).
                                var rsk = new IMRoleSkillCast()
                                {
                                    EmphasisID = 0,
                                    Index = 0,
                                    ComboType = skill.CastingRange + ":" + skill.ID,
                                    CommandID = mastery.CommandID,
                                    SkillID = skill.ID,
                                    SkillCode = skill.GetSkillCode(),
                                    CastRange = skill.CastingRange,
                                    CurrentCoolingTime = 0,
                                    IsEnable = true,
                                    DisplayGroup = group,
                                    IsCheckJumpState = CheckJumpState.None,
                                    CanConfigure = mastery.CommandID == 0,
                                    IsNew = true,
                                    InherentSkillsOrder = skill.InherentSkillOrder
                                };
                                role.SkillCastList.Add(rsk);
                            }
                            else
                            {
                                // A missing skill is only logged; the loop goes on and the mastery
                                // can still open.
                                UnityEngine.Debug.Log(mastery.ID + "专精配置的技能不存在" + mastery.SkillID);
                            }
                        }
                    }
                    
                }
            }

            //判断专精是否添加角色属性
            if (mastery.AddRoleAttribute)
            {
                // The attribute row is looked up by mastery type and this mastery's ID; if it is
                // missing the method returns false, while the skill-cast changes made above stay
                // on the role.
                var fa = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.SkillMastery, mastery.ID);
                if (fa == null)
                {
                    return false;
                }
                role.FightAttributeList.Add(fa.ID); //添加角色战斗属性列表
                // The attribute ID is added before recalculating so the recomputed FightAttribute
                // includes it.
                role.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(role, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>(), 0);
            }

            //判断是否有被动技能
            if (!string.IsNullOrEmpty(mastery.ChoosablePassivity))
            {
                //判断当前选择的被动技能在被动技能集合里面？
                if (!mastery.ChoosablePassivity.Split('|').Contains(passiveSkillID.ToString()))
                {
                    // ChoosablePassivity is '|'-separated and passiveSkillID must match one entry
                    // as text, so the default 0 fails unless "0" is listed.
                    return false;
                }
                //如果当前角色开启，则会移除之前添加的被动技能
                if (role.OpenMasteryList.Contains(masteryID))
                {
                    foreach (var item in mastery.ChoosablePassivity.Split('|'))
                    {
                        role.PassiveSkillsList.Remove(Utility.ToInt(item));
                    }
                }
                //添加当前选中的被动技能到角色被动技能列表
                var passiveSkill = LBase.Get<EPassiveSkills>(passiveSkillID);
                if (passiveSkill == null)
                {
                    return false;
                }
                role.PassiveSkillsList.Add(passiveSkill.ID);
                // Besides recording the ID in PassiveSkillsList, the passive's status is applied
                // to the current player object.
                Status.AddStatusForPassiveSkill(LPlayerStatus.GetCurrentPlayer(), passiveSkillID, 0);
            }

            //判断是否打开双倍跳
            if (mastery.DoubleJump == true)
            {
                role.CanTwiceJump = true;
                IPlayer currentPlayer = LPlayerStatus.GetCurrentPlayer();
                // The controller's extra-jump limit is set to 1 alongside the role flag;
                // ReclaimMastery sets it back to 0.
                currentPlayer.GetComponent<CharCtr>().m_ExtraJumpingLimit = 1;
            }
            #region 自动添加被动技能
            if (!string.IsNullOrEmpty(mastery.AttachPassivity))
            {
                foreach (var item in mastery.AttachPassivity.Split('#'))
                {
                    //获取被动技能
                    var prs = LBase.Get<EPassiveSkills>(Utility.ToInt(item));
                    if (prs == null)
                    {
                        // AttachPassivity is '#'-separated; one unknown ID makes the method return
                        // false at that point, after passives earlier in the list have already
                        // been added.
                        return false;
                    }
                    role.PassiveSkillsList.Add(prs.ID);//添加被动
                    Status.AddStatusForPassiveSkill(LPlayerStatus.GetCurrentPlayer(), prs.ID, 0);
                }
            }
            #endregion

            //扣除记忆点数
            LPlayerStatus.ChangeMastery(-mastery.ConsumeValue);

            //添加到已开通的专精列表
            role.OpenMasteryList.Add(mastery.ID);
            //修改统计信息
            var currTupos = LBase.ListAll<ESkillMastery>();
            // Points are spent and the ID recorded only after every check has passed. The counts
            // below cover every mastery row the role has opened, by tier: with open tiers 1, 1 and
            // 3 the stats become OneMasteryNum 2, TwoMasteryNum 0, ThreeMasteryNum 1. Tiers other
            // than 1 to 3 are not counted.
            var oneTuposNum = 0;
            var twoTuposNum = 0;
            var threeTuposNum = 0;
            foreach (var t in currTupos)
            {
                if (role.OpenMasteryList.Contains(t.ID))
                {
                    if (t.MasteryNum == 1)
                    {
                        oneTuposNum++;
                    }
                    else if (t.MasteryNum == 2)
                    {
                        twoTuposNum++;
                    }
                    else if (t.MasteryNum == 3)
                    {
                        threeTuposNum++;
                    }
                }
            }
            StatManager.SetIntStat("OneMasteryNum", oneTuposNum, "");
            StatManager.SetIntStat("TwoMasteryNum", twoTuposNum, "");
            StatManager.SetIntStat("ThreeMasteryNum", threeTuposNum, "");

            return true;
        }

        /// <summary>
        /// 回收专精
        /// </summary>
        /// <param name="masteryTypeID"></param>
        public static void ReclaimMastery(int masteryTypeID)
        {
            // Selects the current player's role masteries of one tier, ordered by Location; the
            // player is fetched again for each row the filter tests.
            var masteries = LBase.ListAll<ESkillMastery>()
                .Where(c => c.RoleName == LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().roleEntity.RoleName)
                .Where(c => c.MasteryNum == masteryTypeID)
                .OrderBy(c => c.Location)
                .ToList();

            var role = LPlayerStatus.GetCurrentPlayerStatus();//当前角色


            var returnPoint = 0;
            foreach (var m in masteries)
            {
                // Only masteries the role has opened are undone and refunded; e.g. open masteries
                // costing 2 and 3 give returnPoint 5.
                if (role.OpenMasteryList.Contains(m.ID))
                {
                    returnPoint += m.ConsumeValue;


                    #region 信物处理 如果专精配置了技能，先移除
                    if (!string.IsNullOrEmpty(m.SkillID))
                    {
                        foreach (var item in m.SkillID.Split('#'))
                        {
                            var group = Utility.ToInt(item.Split('*')[0]);
                            var airs = item.Split('*');
                            // Same parsing as in OpenMastery, the group's first number included;
                            // matching cast entries are disabled rather than removed, so a later
                            // OpenMastery re-enables them.
                            for (int i = 0; i < airs.Length; i++)
                            {
                                var subid = airs[i];

                                var rskList = role.SkillCastList.Where(c => c.SkillID == Utility.ToInt(subid)).ToList();
                                if (rskList.Count > 0)
                                {
                                    foreach (var e in rskList)
                                    {
                                        e.IsEnable = false;
                                        // A command bound to a configurable entry is cleared only
                                        // when this mastery binds none itself, i.e. its CommandID
                                        // is 0.
                                        if (m.CommandID == 0 && e.CommandID > 0 && e.CanConfigure)
                                        {
                                            e.CommandID = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region 如果专精增加属性，先移除属性
                    if (m.AddRoleAttribute)
                    {
                        var fa = LObjectIndex.GetFightRoleAttributeByTypeAndOwnerID(ModelType.SkillMastery, m.ID);
                        if (fa != null)
                        {
                            role.FightAttributeList.Remove(fa.ID); //移除角色战斗属性列表
                            // Removing the attribute ID before recalculating drops its effect from
                            // FightAttribute.
                            role.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(role, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>(), 0);
                        }
                    }
                    #endregion


                    #region 移除选择的被动技能
                    if (!string.IsNullOrEmpty(m.ChoosablePassivity))
                    {
                        foreach (var item in m.ChoosablePassivity.Split('|'))
                        {
                            // Every listed choosable passive is removed, whichever one was picked
                            // when the mastery opened.
                            LPlayerStatus.RemovePassiveSkills(Utility.ToInt(item), false);
                        }
                    }
                    #endregion

                    #region 取消双倍跳
                    if (m.DoubleJump == true)
                    {
                        role.CanTwiceJump = false;
                        IPlayer currentPlayer = LPlayerStatus.GetCurrentPlayer();
                        currentPlayer.GetComponent<CharCtr>().m_ExtraJumpingLimit = 0;
                    }
                    #endregion

                    #region 移除专精自动赠送的被动技能
                    if (!string.IsNullOrEmpty(m.AttachPassivity))
                    {
                        foreach (var item in m.AttachPassivity.Split('#'))
                        {
                            //获取被动技能
                            var prs = LBase.Get<EPassiveSkills>(Utility.ToInt(item));
                            if (prs != null)
                            {
                                // Unknown attached IDs are skipped here, unlike OpenMastery, which
                                // stops on them.
                                LPlayerStatus.RemovePassiveSkills(prs.ID, false);
                            }
                        }
                    }
                    #endregion


                    role.OpenMasteryList.Remove(m.ID);
                }
            }
            // The refund goes straight onto role.MasteryNum, while OpenMastery spends through
            // LPlayerStatus.ChangeMastery.
            role.MasteryNum += returnPoint; //回还记忆点数

        }
    }
}
