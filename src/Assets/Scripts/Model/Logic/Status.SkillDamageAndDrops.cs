/*
 * Reads the status-function events attached to a character and turns them into combat modifiers,
 * triggered skills, visual effects and rewards. Most methods fetch the event list for one
 * StatusFuncType from a GameObject and often keep only events whose Paramet1 equals a skill ID
 * compared as text. Some also filter through IsExecuteEvent. They then either sum numeric
 * parameters into a result, pick a string, or act by playing effects, running skills, firing
 * status triggers or adding gold. State that persists between calls lives outside these methods:
 * injury stack counters and timers in CharStatesParams, passive-stack counters on IMRole, each
 * status's TriggerDelayTime and the current player's Gold. TriggerSpecialInjuredCount drives
 * UpdateSpecialInjuredCountEffect, and RoleStatusAdd seeds the counters that RoleStatusTrigger
 * later advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using Assets.Scripts.Model.DAL;
using UnityEngine;
using Newtonsoft.Json;

namespace Assets.Scripts.Model.Logic
{
	public partial class Status
	{
        /// <summary>
        /// 是否能释放技能
        /// </summary>
        /// <returns></returns>
        public static bool IsSilenceSkill(GameObject Recevier, int skillID, bool IsJudgeCurrentMotion = false)
        {
            // The result comes from one of three paths. Skills flagged IsCheckSilence defer
            // entirely to the rebound-knife check. Otherwise, when judging the current motion, the
            // defend-skill check runs only if the character is actually in a defend motion for
            // this skill. Without motion judging, the defend-skill check always runs.
            var Skill = LBase.Get<ESkills>(skillID);
            bool State = false;
            //需要检测反弹飞刀
            //有反弹飞刀状态时，会截断防御技能，无法释放
            //没有反弹飞刀情况下，会检测当前攻击状态是否是防御技能
            if (Skill.IsCheckSilence)
            {
                return IsSilenceReboundKnife(Recevier, IsJudgeCurrentMotion);
            } else if(IsJudgeCurrentMotion) //判断当前动作是否是防御技能
            {
                // m_CurrentDefendSkill holds the clip of the defend action currently playing; an
                // empty value means no defend action is active.
                string defendSkill = Recevier.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill;

                // This is a substring test, so a current defend clip "Guard_Long" matches a skill
                // whose ClipName is "Guard". An empty or null current clip skips the check and
                // falls through to false.
                if (!string.IsNullOrEmpty(defendSkill) && defendSkill.Contains(Skill.ClipName))  //当前的攻击是防御技能
                {
                    return IsSilenceDefendSkill(Recevier, IsJudgeCurrentMotion);
                }
            } else //判断当前技能是否是防御技能
            {
                return IsSilenceDefendSkill(Recevier, IsJudgeCurrentMotion);
            }
            // Reached only on the motion-judging path when the current motion is not this skill's
            // defend clip, so such a skill is reported as not silenced.
            return State;
        }

        #region 装备被击表现
        //装备被击表现
        public static void TriggerEquipmentEffect(GameObject Launcher, GameObject Recevier, Vector3 hitPosition, bool forword)
        {
            // Events are read from the attacker, but each effect is placed at the hit position and
            // attached to the receiver. Entries with an empty Paramet1 play nothing.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.EquipmentHitEffect, Launcher);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    if (!string.IsNullOrEmpty(model.Paramet1))
                    {
                        Effect.PlayEffectByWorldPos(model.Paramet1, hitPosition, Recevier, true, forword);
                    }
                }
            }
        }
        #endregion

        #region 受击叠加触发
        /// <summary>
        /// Counts hits taken in stacks, with only the first SpecialInjureCount event read. Paramet1
        /// is the stack limit, Paramet2 the total cooling time and Paramet3 the time divided across
        /// stacks. Paramet4 is the effect name, and Paramet5 maps stack numbers to skills as
        /// "stack#skill|stack#skill". Each call adds one stack, refreshes both cooling timers, runs
        /// the skill mapped to the new stack and resets to zero when the limit is reached.
        /// </summary>
        public static void TriggerSpecialInjuredCount(GameObject Recevier)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SpecialInjureCount, Recevier);
            if (list.Count == 0)
            {
                return;
            }
            // The character needs both CharInstanceModel and CharCtr; without either, no stack is
            // counted.
            if(Recevier.GetComponent<CharInstanceModel>() == null)
            {
                return;
            }
            CharCtr CharCtr = Recevier.GetComponent<CharCtr>();
            if(CharCtr == null)
            {
                return;
            }
            var model = list[0];
            //党数
            int count = 0;
            //冷却总时间
            float deltaTime = 0;
            //每层冷却时间
            float time = 0;
            // TryTo* parses leave the defaults of zero when a parameter is missing or not numeric.
            Utility.TryToInt(model.Paramet1, out count);
            Utility.TryToFloat(model.Paramet2, out deltaTime);
            Utility.TryToFloat(model.Paramet3, out time);
            //表现Effect
            string effect = model.Paramet4;
            //释放技能
            string[] skillsArr = null;
            if (!string.IsNullOrEmpty(model.Paramet5))
            {
                skillsArr = model.Paramet5.Split('|');
            }

            Dictionary<int, string> skillDic = null;
            if(skillsArr != null && skillsArr.Length > 0)
            {
                skillDic = new Dictionary<int, string>();
                for (int i = 0; i < skillsArr.Length; i++)
                {
                    string[] stackAndSkill = skillsArr[i].Split('#');
                    // Each entry must contain a '#'. A repeated stack number makes Dictionary.Add
                    // throw, so each stack can map to only one skill.
                    skillDic.Add(Utility.ToInt(stackAndSkill[0]), stackAndSkill[1]);
                }
            }
            
            CharStatesParams param = CharCtr.GetCharStateParams();
            // Timing values are copied into the state only while the stored delta time is still
            // zero, so later changes to the event parameters do not reach a character that already
            // has them. For example, Paramet3 of 6 with a limit of 3 gives 2 per stack. Because
            // time is a float, a limit of 0 gives an infinite or NaN value rather than an
            // exception.
            if (param.m_SpecialCountCoolingDeltaTime == 0)
            {
                param.m_SpecialCountCoolingDeltaTime = deltaTime;
                param.m_SpecialCountCoolingTime = time / count;
            }

            //触发一次
            param.m_CurrentSpecialCount++;
            // Every hit restarts both timers at their full values, so stacks only decay once hits
            // stop arriving.
            param.m_CurrentSpecialCountCoolingTime = param.m_SpecialCountCoolingTime;
            param.m_CurrentSpecialCountCoolingDeltaTime = param.m_SpecialCountCoolingDeltaTime;
            //触发技能表现
            if (skillDic != null && skillDic.Count > 0 && skillDic.ContainsKey(param.m_CurrentSpecialCount))
            {
                // The skill mapped to the new stack number fires before the limit check. With a
                // limit of 3 and a mapping "3#X", the third hit runs X and then resets the count.
                LCharSkillExecutor.Executor(Recevier.GetComponent<CharActionCallBacks>(), CharCtr.GetRealRoleName(), skillDic[param.m_CurrentSpecialCount], 0, 1, CharCtr.OtherWeaponID);
            }
            //计数结束
            if (param.m_CurrentSpecialCount >= count)
            {
                // At the limit the count returns to zero, so the effect branch below removes the
                // stack effect on that same hit.
                param.m_CurrentSpecialCount = 0;
            }
            if (!string.IsNullOrEmpty(effect))
            {
                // The effect is created only on the first stack. Later stacks update its displayed
                // count, and a count of zero, after a reset, removes it. With a limit of 3, hits
                // give play, update to 2, then removal.
                if(param.m_CurrentSpecialCount == 1)
                {
                    //表现Effect
                    PlayStatusEffect(Recevier, effect, GetCurrentCharStatusInfo(model, Recevier).MoldeID, EffectPlayPositionType.Middle, param.m_CurrentSpecialCount, true);
                }else
                {
                    UpdateSpecialInjuredCountEffect(Recevier, param.m_CurrentSpecialCount);
                }
            }
        }

        /// <summary>
        /// Shows the injury stack count through the status effect named in Paramet4 of the first
        /// SpecialInjureCount event. A count of zero removes the effect, and any other count
        /// updates it to that value. Nothing happens when the character has no such event or the
        /// effect name is empty.
        /// </summary>
        public static void UpdateSpecialInjuredCountEffect(GameObject Recevier, int count)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SpecialInjureCount, Recevier);
            if (list.Count == 0)
            {
                return;
            }
            var model = list[0];
            //表现Effect
            string effect = model.Paramet4;
            if (!string.IsNullOrEmpty(effect))
            {
                if (count == 0)
                {
                    Recevier.GetComponent<CharCtr>().RemoveStatusEffect(GetCurrentCharStatusInfo(model, Recevier).MoldeID, effect);
                }
                else
                {
                    UpdateStatusEffect(Recevier, GetCurrentCharStatusInfo(model, Recevier), count);
                }
            }
        }

        #endregion

        /// <summary>
        /// 技能额外攻击次数
        /// </summary>
        public static int GetSkillExtraComboCount(GameObject Recevier, int skillID)
        {
            // Adds the Paramet2 values of every SkillExtraComboCount event whose Paramet1 equals
            // the skill ID. For example, two events for skill 12 with values 1 and 2 give 3 extra
            // combo hits.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SkillExtraComboCount, Recevier);
            if (list.Count == 0)
            {
                return 0;
            }
            int extraComboCount = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var model = list[i];
                // The match is on exact text, so a Paramet1 of "012" does not match skill 12.
                if (model.Paramet1 == skillID.ToString())
                {
                    int value = 0;
                    Utility.TryToInt(model.Paramet2, out value);
                    extraComboCount += value;
                }
            }
            return extraComboCount;
        }

        #region 技能额外连击攻击力与攻击力百分比加成
        /// <summary>
        /// 技能额外连击攻击力比值：攻击力#攻击力百分比
        /// </summary>
        public static string GetSkillExtraComboAttack(GameObject Recevier, int skillID, int count)
        {
            // Reads the same SkillExtraComboCount events as GetSkillExtraComboCount. Paramet3
            // holds one "attack#percent" entry per extra combo hit, separated by '|', and count
            // selects the entry by zero-based position.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SkillExtraComboCount, Recevier);
            if (list.Count == 0)
            {
                return "0#0";
            }
            string comboAttack = "0#0";
            for (int i = 0; i < list.Count; i++)
            {
                var model = list[i];
                if (model.Paramet1 == skillID.ToString() && !string.IsNullOrEmpty(model.Paramet3))
                {
                    string[] comboAttackEntries = model.Paramet3.Split('|');
                    // An index beyond the entries keeps the previous value. For example, with
                    // "10#0.1|20#0.2", a count of 1 gives "20#0.2" and a count of 2 stays "0#0".
                    // When several events match, the last one with enough entries wins.
                    if(comboAttackEntries.Length > count)
                    {
                        comboAttack = comboAttackEntries[count];
                    }
                }
            }
            return comboAttack;
        }
        #endregion

        #region 技能伤害加成表现
        /// <summary>
        /// Sums Paramet1 of every event of the given type as a float percentage, with no skill
        /// filter and no IsExecuteEvent check. Values that do not parse count as zero.
        /// </summary>
        private static float GetAddPercent(GameObject Recevier, StatusFuncType type)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(type, Recevier);
            if (list.Count == 0)
            {
                return 0;
            }
            //伤害加成
            float extraPercent = 0;
            for (int i = 0; i < list.Count; i++)
            {
                var model = list[i];
                float paramet1 = 0;
                Utility.TryToFloat(model.Paramet1, out paramet1);
                extraPercent += paramet1;
            }

            return extraPercent;

        }

        /// <summary>
        /// Sums attack and percentage over the ChangeSkillDamage events matching the skill. Unlike
        /// GetSkillExtraDamage, the result replaces the caller's values instead of adding to them.
        /// </summary>
        public static void GetSkillDamage(GameObject Recevier, int skillID, ref int attack, ref float attackPer)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.ChangeSkillDamage, Recevier);
            if (list.Count > 0)
            {
                int _attack = 0;
                float _attackPer = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    
                    if (model.Paramet1 == skillID.ToString())
                    {
                        int paramet2 = 0;
                        Utility.TryToInt(model.Paramet2, out paramet2);
                        _attack += paramet2;

                        float paramet3 = 0;
                        Utility.TryToFloat(model.Paramet3, out paramet3);
                        _attackPer += paramet3;
                    }
                }
                // Replacement happens only when at least one sum is positive. For example,
                // incoming attack 100 with matching events of 20 and 30 becomes 50, while sums of
                // zero or below leave both values as the caller passed them.
                if (_attack > 0 || _attackPer > 0)
                {
                    attack = _attack;
                    attackPer = _attackPer;
                }
            }
        }
        #endregion

        #region 影舞暴击必然触发的状态
        /// <summary>
        /// 影舞暴击触发相应的状态
        /// </summary>
        public static void TriggerShadowDanceEvent(GameObject launcher, GameObject ShadowObj)
        {
            //策划说:对于影舞，只执行其攻击带有的触发的状态即可
            List<CharStatusRes> list = GetCharStatusInfo(StatusFuncType.ShadowDanceTrigger, launcher);
            // Each ShadowDanceTrigger status on the launcher fires its own trigger event, with the
            // shadow object as the target.
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    CharStatusRes res = list[i];
                    ExcuteStatusEvent(ModelType.StatusTrigger,res.MoldeID, ShadowObj);
                }
            }
        }
        #endregion

        #region 长时间未受委托触发
        /// <summary>
        /// 长时间未受委托触发
        /// </summary>
        public static void TriggerDeadDamageEvent(GameObject launcher, int damage)
        {
            // Fires at most one DeadDamage event per call, when a small hit lands. Paramet1 is a
            // threshold on the absolute damage and Paramet2 a skill ID. The owning status's
            // TriggerDelayTime serves as a cooldown that skips the event while it is above zero.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.DeadDamage, launcher);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent temp_event = list[i];
                    CharStatusRes res = GetCurrentCharStatusInfo(temp_event, launcher);
                    //在触发冷却时间内，则不执行
                    if(res.TriggerDelayTime > 0)
                    {
                        continue;
                    }
                    //判断是否在触发类型范围内
                    if (IsExecuteEvent(temp_event, launcher))
                    {
                        //判断伤害百分比
                        int percent = Utility.ToInt(temp_event.Paramet1);
                        // The threshold is compared with the raw damage value. For example, a
                        // threshold of 50 fires on damage -30, because 30 < 50, but not on damage
                        // 60.
                        if (Math.Abs(damage) < percent)
                        {
                            //执行技能
                            string skillID = temp_event.Paramet2;
                            // Only the skill is gated by the no-motion cooling check. The status
                            // trigger and the new delay below are applied even when the skill is
                            // cooling.
                            if (!launcher.GetComponent<CharInstanceModel>().IsCoolingTimeOfNoMotionTime(skillID))
                              LCharSkillExecutor.Executor(launcher.GetComponent<CharActionCallBacks>(), launcher.GetComponent<CharCtr>().GetRealRoleName(), skillID, 0, 1, launcher.GetComponent<CharCtr>().OtherWeaponID);

                            //执行BUFF
                            ExcuteStatusEvent(ModelType.StatusTrigger,res.MoldeID, launcher);

                            //设置每次触发后有一定持续时间
                            res.TriggerDelayTime = res.GetModel().TriggerDelayTime;

                            // Returning here stops the loop after the first event that fires, so
                            // other qualifying DeadDamage events wait for a later call.
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        #region 攻击类型转换
        /// <summary>
        /// 攻击类型转换
        /// </summary>
        public static string GetAttackType(GameObject launcher)
        {
            string attackType = null;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.ChangeAttackType, launcher);
            // A single ChangeAttackType event is used directly. With several, the weapon decides
            // which one applies, and with none the result stays null.
            if (list.Count == 1)
            {
                attackType = list[0].Paramet1;
            } else if(list.Count > 1)
            {
                IMRole role = launcher.GetComponent<CharInstanceModel>().RoleStatus;
                if (role.EquipmentList.Count > 0)
                {
                    // Only the first equipment in the Weapon slot is considered, and an empty
                    // equipment list leaves the result null.
                    var weapon = role.EquipmentList.FirstOrDefault(e => e.Slot == EquipmentSlot.Weapon);
                    EProps prop = null;
                    if (weapon != null)
                    {
                        prop = LBase.Get<EProps>(weapon.PropsID);
                    }
                    // The weapon must be a prop whose UniqueType is AttackType; any other weapon
                    // yields null even though several events exist.
                    if (prop != null && prop.UniqueType == UniquenessType.AttackType)
                    {
                        attackType = GetChangAttackType(weapon, list);
                    }
                }
            }
            return attackType;
        }

        /// <summary>
        /// Walks the equipment's '|'-separated passive skill IDs. Only the first passive skill that
        /// exists and has CharStatusIDs is examined. Its answer is final, whether or not an event
        /// matches.
        /// </summary>
        public static string GetChangAttackType(IMRoleEquipment Equipment, List<EStatusFuncEvent> sList)
        {
            if (!string.IsNullOrEmpty(Equipment.PropsPassiveSkillIDs))
            {
                string[] passiveSkillIDs = Equipment.PropsPassiveSkillIDs.Split('|');
                foreach (var passiveSkillID in passiveSkillIDs)
                {
                    EPassiveSkills skill = LBase.Get<EPassiveSkills>(Utility.ToInt(passiveSkillID));
                    if (skill != null && !string.IsNullOrEmpty(skill.CharStatusIDs))
                    {
                        string[] statusIDs = skill.CharStatusIDs.Split('|');
                        // An event matches when its OwnerID, as text, is one of the passive
                        // skill's status IDs. For example, CharStatusIDs "101|102" with an event
                        // owned by 102 returns that event's Paramet1.
                        var match = sList.FirstOrDefault(s => statusIDs.Contains(s.OwnerID.ToString()));
                        return match != null ? match.Paramet1 : null;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 触发掉落额外概率
        public static float TriggerDropPropNumPercent(GameObject launcher, bool isGold)
        {
            //下层柱额外掉落概率 + 局外额外掉落概率
            float percent = 0f;
            // Sums Paramet2 over the DropPropNumPercent events that pass IsExecuteEvent and whose
            // Paramet1 flag equals isGold. Gold drops and item drops therefore accumulate
            // separately.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.DropPropNumPercent, launcher);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent temp_event = list[i];
                    //判断是否在触发类型范围内
                    if (IsExecuteEvent(temp_event, launcher))
                    {
                        //是否金币
                        bool IsGold = Utility.ToBool(temp_event.Paramet1);
                        //概率
                        float tempPercent = Utility.ToFloat(temp_event.Paramet2);
                        // Example with isGold true and events (true, 0.1), (false, 0.2) and (true,
                        // 0.05): the result is 0.15.
                        if (IsGold && isGold)
                        {
                            percent += tempPercent;
                        }
                        else if (!IsGold && !isGold)
                        {
                            percent += tempPercent;
                        }
                    }
                }
            }
            return percent;
        }
        #endregion

        #region 金币数量的增加触发
        public static void TriggerDropGoldNumAdd(GameObject launcher)
        {
            // Every qualifying DropGoldNumAdd event adds its Paramet1 to the current player's gold
            // on each call, so a call per drop adds once per drop.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.DropGoldNumAdd, launcher);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent temp_event = list[i];
                    //判断是否在触发类型范围内
                    if (IsExecuteEvent(temp_event, launcher))
                    {
                        //增加金币数量
                        int Num = Utility.ToInt(temp_event.Paramet1);
                        LPlayerStatus.GetCurrentPlayerStatus().Gold += Num;
                    }
                }
            }
        }
        #endregion

        #region AOE技能的触发审判
        public static bool IsInvalidForAllEnemyInArea(GameObject launcher, int skillID)
        {
            // Returns true when any DropPropNumPercent-style check passes: an
            // AllEnemyTriggerInArea event that passes IsExecuteEvent lists the skill ID in its
            // '|'-separated Paramet1. A null launcher gives false.
            if (launcher == null)
                return false;
            bool IsExsitSkill = false;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.AllEnemyTriggerInArea, launcher);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent temp_event = list[i];
                    //判断是否在触发类型范围内
                    if (IsExecuteEvent(temp_event, launcher))
                    {
                        if (!string.IsNullOrEmpty(temp_event.Paramet1))
                        {
                            string[] skills = temp_event.Paramet1.Split('|');
                            if (skills.Contains(skillID.ToString()))
                            {
                                IsExsitSkill = true;
                                break;
                            }
                        }
                    }
                }
            }
            return IsExsitSkill;
        }
        #endregion

        #region 技能伤害倍率
        /// <summary>
        /// 技能伤害倍率
        /// </summary>
        public static void GetSkillExtraDamage(GameObject Recevier, int skillID, ref int attack, ref float attackPer)
        {
            // Skill ID 0 leaves both values untouched.
            if(skillID == 0)
            {
                return;
            }
            // Starts from the caller's values and adds every SkillExtraDamage event matching the
            // skill. For example, attack 100 and percentage 0.5 with an event giving 20 and 0.1
            // become 120 and 0.6.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SkillExtraDamage, Recevier);
            if (list.Count > 0)
            {
                //攻击力加成
                int _attack = attack;
                //伤害加成百分比
                float _attackPer = attackPer;
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    if (model.Paramet1 == skillID.ToString())
                    {
                        int paramet2 = 0;
                        Utility.TryToInt(model.Paramet2, out paramet2);
                        _attack += paramet2;

                        float paramet3 = 0;
                        Utility.TryToFloat(model.Paramet3, out paramet3);
                        _attackPer += paramet3;
                    }
                }
                attack = _attack;
                attackPer = _attackPer;
            }
        }
        #endregion

        #region 主武器技能伤害加成
        public static void MainSkillExtraDamage(GameObject recevier, EFightRoleAttribute fightAttrResult)
        {
            // Adds Paramet1 to Attack and Paramet2 to AttackScale of the passed attribute object
            // for every MainSkillExtraDamage event, with no skill or IsExecuteEvent filter. Each
            // call adds again, so applying it twice to one object doubles the bonus.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.MainSkillExtraDamage, recevier);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    int addAttackVal = 0;
                    Utility.TryToInt(model.Paramet1, out addAttackVal);
                    fightAttrResult.Attack += addAttackVal;

                    float addAttackScale = 0;
                    Utility.TryToFloat(model.Paramet2, out addAttackScale);
                    fightAttrResult.AttackScale += addAttackScale;
                }
            }
        }
        #endregion

        #region 天赋技能伤害倍率
        public static void InherentSkillExtraDamage(GameObject Recevier, int skillID, ref int attack, ref float attackPer)
        {
            if (skillID == 0)
            {
                return;
            }
            // The skill must appear in the current player's SkillCastList as an inherent skill.
            // The list comes from the player status, not from Recevier. Every
            // InherentSkillExtraDamage event is then added on top of the caller's values, without
            // a per-skill filter.
            if (!LPlayerStatus.GetCurrentPlayerStatus().SkillCastList.Any(c => c.IsInherentSkills && c.SkillID == skillID))
            {
                return;
            }
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.InherentSkillExtraDamage, Recevier);
            if (list.Count > 0)
            {
                //攻击力加成
                int _attack = attack;
                //伤害加成百分比
                float _attackPer = attackPer;
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    int paramet1 = 0;
                    Utility.TryToInt(model.Paramet1, out paramet1);
                    _attack += paramet1;
                    float paramet2 = 0;
                    Utility.TryToFloat(model.Paramet2, out paramet2);
                    _attackPer += paramet2;
                }
                attack = _attack;
                attackPer = _attackPer;
            }
        }
        #endregion

        #region 副武器技能伤害倍率
        public static int OtherWeaponSkillExtraDamage(GameObject Recevier)
        {
            int percent = 0;
            // Sums Paramet1 of every OtherWeaponSkillExtraDamage event as an integer percentage;
            // unparsable values count as zero.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.OtherWeaponSkillExtraDamage, Recevier);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    int paramet1 = 0;
                    Utility.TryToInt(model.Paramet1, out paramet1);
                    percent += paramet1;
                }
            }
            return percent;
        }
        #endregion

        #region 血量最大伤害加成
        /// <summary>
        /// 血量最大哦伤害倍率
        /// </summary>
        public static void HPMaxExtraDamage(GameObject recevier, EFightRoleAttribute fightAttrResult)
        {
            // Both the full-health test and the player data come from the current player status,
            // whatever object is passed as recevier.
            IMRole userData = LPlayerStatus.GetCurrentPlayerStatus();
            if (userData == null)
            {
                return;
            }
            //生命值是否满血
            if (userData.CurHP != userData.FightAttribute.LifeLimit)
            {
                return;
            }
            // The bonus applies only when CurHP equals LifeLimit exactly. Each event then adds
            // Paramet1 to Attack and Paramet2 to AttackScale of the passed object.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.HPMaxExtraDamage, recevier);
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var model = list[i];
                    int addAttackVal = 0;
                    Utility.TryToInt(model.Paramet1, out addAttackVal);
                    fightAttrResult.Attack += addAttackVal;

                    float addAttackScale = 0;
                    Utility.TryToFloat(model.Paramet2, out addAttackScale);
                    fightAttrResult.AttackScale += addAttackScale;
                }
            }
        }

        #endregion

        #region 技能cd百分比
        public static float GetSkillCoolingTimePercent(GameObject Launcher, int skillID)
        {
            // Adds Paramet2 of the SkillCoolingTimePercent events that pass IsExecuteEvent and
            // name this skill in Paramet1. The result is a summed percentage, and zero means no
            // reduction.
            float coldPercent = 0;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.SkillCoolingTimePercent, Launcher);
            foreach (var item in list)
            {
                //判断是否在触发类型范围内
                if (IsExecuteEvent(item, Launcher))
                {
                    float percent = 0;
                    Utility.TryToFloat(item.Paramet2, out percent);
                    if (item.Paramet1 == skillID.ToString())
                    {
                        coldPercent += percent;
                    }
                }
            }
            return coldPercent;
        }
        #endregion

        #region 角色被动状态个数
        /// <summary>
        /// 角色被动状态个数
        /// <para>1.成就系统添加状态</para>
        /// <para>2.收藏绘卷添加状态</para>
        /// <para>3.角色等级添加状态</para>
        /// <para>4.获得素材添加状态</para>
        /// </summary>
        public static void RoleStatusAdd(GameObject Launcher, StatusFuncType type, CharStatusRes CurrentRes)
        {
            // Brings the stack count of a passive status up to a value derived from progress,
            // using the events of CurrentRes. Paramet1 of the first event is the status to stack,
            // and its OwnerID is the owning status. It both stores the derived count on the role
            // and adds missing stacks.
            if (Launcher == null)
            {
                return;
            }
            int count = 0;
            int statusID = 0;
            int extraStatusID = 0;
            IMRole char_status_Data = Launcher.GetComponent<CharInstanceModel>().RoleStatus;

            // The role data is fetched before this check, so the launcher must carry
            // CharInstanceModel even when the type is absent.
            if (!CurrentRes.statusFuncEventList.ContainsKey(type))
            {
                return;
            }

            List<EStatusFuncEvent> list = CurrentRes.statusFuncEventList[type];
            if (list.Count > 0)
            {
                extraStatusID = list[0].OwnerID;
                statusID = Utility.ToInt(list[0].Paramet1);
                if (type == StatusFuncType.AchievementTrigger)
                {
                    // Only finished achievements beyond the first 20 count, so 27 finished gives 7
                    // stacks and 15 gives 0.
                    count = AchievementManager.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count - 20;
                    if (count < 0)
                    {
                        count = 0;
                    }
                    char_status_Data.AchievementCount = count;
                }
                else if (type == StatusFuncType.CharIllustrationTrigger)
                {
                    // One stack per four illustrations, with the remainder kept for
                    // RoleStatusTrigger. For example, 10 illustrations give 2 stacks and a
                    // remainder of 2.
                    count = AchievementManager.Instance.AchievementData.IllustratedList.Count / 4;
                    char_status_Data.CharIllustrationAddCount = count;
                    char_status_Data.CharIllustrationCount = AchievementManager.Instance.AchievementData.IllustratedList.Count % 4;
                }
                else if (type == StatusFuncType.LevelUpTrigger)
                {
                    // One stack per two levels, so level 7 gives 3.
                    count = char_status_Data.Level / 2;
                    char_status_Data.LevelUpCount = count;
                }
                else if (type == StatusFuncType.MaterialTrigger)
                {
                    count = AchievementManager.Instance.AchievementData.PickPropsList.Count;
                    char_status_Data.MaterialAddCount = count;
                }
            }

            // Types not handled above leave count at zero, so nothing is added.
            if (statusID > 0 && count > 0)
            {
                // With no existing status, all stacks are added one call at a time. The owning
                // status then records which status it stacked.
                CharStatusRes status_Res = GetStatus(Launcher, statusID);
                if (status_Res == null)
                {
                    for (; count > 0; count--)
                    {
                        AddStatusToChar(Launcher, Launcher, statusID, 0);
                    }
                    if (extraStatusID > 0)
                    {
                        status_Res = GetStatus(Launcher, extraStatusID);
                        status_Res.m_ExtrasStatusID = statusID;
                    }
                    return;
                }
                else
                {
                    // Only missing stacks are added. For example, with 3 present and a count of 5,
                    // two are added. A lower count never removes stacks.
                    int missingCount = count - status_Res.m_AddBufferCount;
                    if (missingCount > 0)
                    {
                        for (; missingCount > 0; missingCount--)
                        {
                            AddStatusToChar(Launcher, Launcher, statusID, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 角色被动状态个数
        /// <para>1.成就系统添加状态</para>
        /// <para>2.收藏绘卷添加状态</para>
        /// <para>3.角色等级添加状态</para>
        /// <para>4.获得素材添加状态</para>
        /// </summary>
        public static void RoleStatusTrigger(GameObject Launcher, StatusFuncType type, bool isTrigger = true)
        {
            // The incremental counterpart of RoleStatusAdd, reading the character's current
            // events. When isTrigger is true, the counter for the type advances by one progress
            // event or is recomputed. When it is false, the stored counter is used as it is.
            // Stacks are then topped up the same way.
            if (Launcher == null)
            {
                return;
            }
            int count = 0;
            int statusID = 0;
            int extraStatusID = 0;
            IMRole char_status_Data = Launcher.GetComponent<CharInstanceModel>().RoleStatus;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(type, Launcher);
            if (list.Count > 0)
            {
                extraStatusID = list[0].OwnerID;
                statusID = Utility.ToInt(list[0].Paramet1);
                if (type == StatusFuncType.AchievementTrigger)
                {
                    if (isTrigger)
                    {
                        // Each triggered call adds one stack only once more than 20 achievements
                        // are finished, so the counter tracks RoleStatusAdd's "beyond 20" rule one
                        // call at a time.
                        if (AchievementManager.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count > 20)
                        {
                            char_status_Data.AchievementCount += 1;
                        }
                    }
                    count = char_status_Data.AchievementCount;
                }
                else if (type == StatusFuncType.CharIllustrationTrigger)
                {
                    if (isTrigger)
                    {
                        // The remainder counts up to 4 and rolls over. For example, a remainder of
                        // 3 plus one gives 4, which resets it to 0 and adds one stack.
                        char_status_Data.CharIllustrationCount += 1;
                        if (char_status_Data.CharIllustrationCount == 4)
                        {
                            char_status_Data.CharIllustrationCount = 0;
                            char_status_Data.CharIllustrationAddCount += 1;
                        }
                    }
                    count = char_status_Data.CharIllustrationAddCount;
                }
                else if (type == StatusFuncType.LevelUpTrigger)
                {
                    if (isTrigger)
                    {
                        // Level and material counts are recomputed from current data rather than
                        // incremented.
                        char_status_Data.LevelUpCount = char_status_Data.Level / 2;
                    }
                    count = char_status_Data.LevelUpCount;
                }
                else if (type == StatusFuncType.MaterialTrigger)
                {
                    if (isTrigger)
                    {
                        count = AchievementManager.Instance.AchievementData.PickPropsList.Count;
                        char_status_Data.MaterialAddCount = count;
                    }
                    count = char_status_Data.MaterialAddCount;
                }
            }

            // Reuses RoleStatusAdd's rule: create all stacks when the status is absent, otherwise
            // add only the difference from m_AddBufferCount.
            if (statusID > 0 && count > 0)
            {
                CharStatusRes status_Res = GetStatus(Launcher, statusID);
                if (status_Res == null)
                {
                    for (; count > 0; count--)
                    {
                        AddStatusToChar(Launcher, Launcher, statusID, 0);
                    }
                    if (extraStatusID > 0)
                    {
                        status_Res = GetStatus(Launcher, extraStatusID);
                        status_Res.m_ExtrasStatusID = statusID;
                    }
                    return;
                }
                else
                {
                    int missingCount = count - status_Res.m_AddBufferCount;
                    if (missingCount > 0)
                    {
                        for (; missingCount > 0; missingCount--)
                        {
                            AddStatusToChar(Launcher, Launcher, statusID, 0);
                        }
                    }
                }
            }
        }
        #endregion

        #region 超过一定的Energy值消耗触发
        public static void TriggerMoreEnergyConsume(GameObject Launcher, int energyCost, bool isTransform, int cost)
        {
            // Each qualifying event fires its own owner's status trigger, so several events can
            // fire in one call.
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.MoreEnergyConsumeTrigger, Launcher);
            foreach (var item in list)
            {
                //判断是否在触发类型范围内
                if (IsExecuteEvent(item, Launcher))
                {
                    int paramet1 = 0;
                    Utility.TryToInt(item.Paramet1, out paramet1);
                    // Paramet1 is the threshold. Outside a transform, only energyCost >= threshold
                    // is required. During a transform, cost must also be at most the threshold.
                    // For example, with a threshold of 30 and energyCost 40, a transform with cost
                    // 35 does not fire but one with cost 20 does.
                    if (!isTransform || cost <= paramet1)
                    {
                        if (energyCost >= paramet1)
                        {
                            //执行BUFF
                            ExcuteStatusEvent(ModelType.StatusTrigger, item.OwnerID, Launcher);
                        }
                    }
                }
            }
        }
        #endregion
	}
}
