/*
 * Runs the per-frame bookkeeping for character statuses (buffs and debuffs), and answers queries
 * about them. Each character's CharInstanceModel holds a list of CharStatusRes entries.
 * UpdateStatusTime ticks their timers, fires periodic damage and loop events, collects the entries
 * whose time has run out, removes them and recalculates fight attributes once. A status counts as
 * active only while m_CurLastTime is above zero, so the clear helpers only zero that value and
 * leave the actual removal to the next UpdateStatusTime pass. Statuses granted by passive skills
 * (PassiveSkillID > 0) do not count down here; UpdateCharStatusForEquipment keeps them matched to
 * the role's PassiveSkillsList. The remaining helpers absorb damage with count-based shields and
 * build random-chance attribute bonuses from the active statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Model.Logic
{
    public partial class Status
    {
        public static void ExecutePeriodicityStatus(GameObject Receiver)
        {
        }

        //---------------------------------------------------------------------------------------------------   
        // 设置当前状态持续时间
        //---------------------------------------------------------------------------------------------------
        public static void UpdateStatusTime(GameObject Receiver, CharInstanceModel cmodel, bool IsCheckStop = true)
        {
            // Callers pass IsCheckStop = false to keep timers running while LGame.IsStop is set;
            // otherwise nothing ticks during a stop.
            if (IsCheckStop && LGame.IsStop)
            {
                return;
            }
			
            // With no statuses at all, the only work left is rebuilding passive-skill statuses,
            // and only for characters that have passive skills and no ReplisomeObj component.
            if (cmodel.m_CharStatusResList.Count == 0)
            {
                if (cmodel.RoleStatus.PassiveSkillsList.Count > 0 && Receiver.GetComponent<ReplisomeObj>() == null)
                {
                    UpdateCharStatusForEquipment(Receiver, cmodel);
                }
                return;
            }
            // Starts as the scaled frame time. Once a TimeStop status is met, delay switches to
            // unscaled time for that status and stays unscaled for every later entry in this pass.
            float delay = Time.deltaTime;
            List<CharStatusRes> statusList = null;
            for (int i = 0; i < cmodel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[i];
                //　如果时停状态生效，所有人的状态倒计时都不受影响，无论时间是物理时间还是游戏时间
                if (IsHaveCurStatusFunc(StatusFuncType.TimeStop, cRes))
                {
                    delay = Time.unscaledDeltaTime;
                }
                ECharStatusModel model = cRes.GetModel();
                // Only statuses not granted by a passive skill lose time here, so passive statuses
                // keep their remaining time until something sets it to zero.
                if (cRes.PassiveSkillID == 0)
                {
                    // Time runs down when there is no model, when the model has no use count, or
                    // when it has a positive count and IsCountDown is set. A positive count
                    // without IsCountDown keeps the timer frozen, so such a status ends through
                    // its count instead.
                    if (model == null || (model != null && (model.LastCount == 0 || (model.LastCount > 0 && model.IsCountDown))))
                    {
                        // Sleep statuses stop counting down while the character's state params
                        // have m_StopSleepTime set.
                        if (!(Receiver.GetComponent<CharCtr>().GetCharStateParams().m_StopSleepTime
                              && IsHaveCurStatusFunc(StatusFuncType.Sleep, cRes)))
                        {
                            cRes.m_CurLastTime -= delay;
                            // Each timer is clamped at -1 so it cannot sink without limit, while
                            // the checks against zero still fire. Example: 0.02 s left and a 0.033
                            // s frame gives -0.013; after later frames the value stays at -1.
                            cRes.m_CurLastTime = Mathf.Max(-1, cRes.m_CurLastTime);
                            cRes.m_CurrentAddStatusCoolingTime -= delay;
                            cRes.m_CurrentAddStatusCoolingTime = Mathf.Max(-1, cRes.m_CurrentAddStatusCoolingTime);
                        }
                    }
                }
                if (model != null)
                {
                    // Hide-linked statuses take their remaining time from the Hide statuses. The
                    // value is that of the last Hide entry in list order with positive time, not
                    // the largest. Example: Hide entries with 3.0 and 1.5 give 1.5. If none is
                    // active the time becomes 0 and the status expires this pass.
                    if (model.isRelatedHideStaus)
                    {
                        float curLastTime = 0;
                        CharStatusRes charHide;
                        int j = 0;
                        List<CharStatusRes> tempList = GetCharStatusInfo(StatusFuncType.Hide, Receiver);
                        for(; j < tempList.Count; j++)
                        {
                            charHide = tempList[j];
                            if (charHide.m_CurLastTime > 0)
                            {
                                curLastTime = charHide.m_CurLastTime;
                            }
                        }
                        cRes.m_CurLastTime = curLastTime;
                    }
                    // A time-linked status copies the remaining time of the related status,
                    // overriding the countdown above. If the related status is gone, it is set to
                    // 0 so both end together.
                    if (model.RelatedTimeStatusID > 0)
                    {
                        CharStatusRes RelatedStatus = GetStatus(Receiver, model.RelatedTimeStatusID);
                        if (RelatedStatus != null)
                        {
                            cRes.m_CurLastTime = RelatedStatus.m_CurLastTime;
                        }
                        else
                        {
                            cRes.m_CurLastTime = 0;
                        }
                    }
                    // Refills use counts after a cooldown. TriggerCurrentStatusFunc starts
                    // m_CountCoolingTime when the count reaches 0. Example: LastCount 3 and
                    // CountCoolingTime 5 give 3 charges back about 5 s after they are spent.
                    if (model.CountCoolingTime > 0)
                    {
                        cRes.m_CountCoolingTime -= delay;
                        cRes.m_CountCoolingTime = Mathf.Max(-1, cRes.m_CountCoolingTime);
                        if (cRes.m_CountCoolingTime <= 0 && cRes.m_CurLastCount <= 0)
                        {
                            cRes.m_CurLastCount = model.LastCount;
                        }
                    }
                    // A count-limited status with no refill cooldown ends as soon as its uses run
                    // out.
                    if (model.LastCount > 0 && cRes.m_CurLastCount == 0 && model.CountCoolingTime == 0)
                    {
                        cRes.m_CurLastTime = 0;
                    }
                    // While a trigger window is open, an expired status is held at 0.1 s so it is
                    // not removed yet, except when its time comes from Hide or from a related
                    // status. When TriggerValidTime drops below zero the flag clears and normal
                    // expiry applies on a later pass.
                    if (cRes.m_isTrigger)
                    {
                        //　自己加自己自己消失的调整,解决 从状态A又触发状态A的问题
                        if (cRes.m_CurLastTime <= 0 && !model.isRelatedHideStaus && model.RelatedTimeStatusID == 0)
                        {
                            cRes.m_CurLastTime = 0.1f;
                        }
                        cRes.TriggerValidTime -= delay;
                        cRes.TriggerValidTime = Mathf.Max(-1, cRes.TriggerValidTime);
                        if (cRes.TriggerValidTime < 0)
                        {
                            cRes.m_isTrigger = false;
                        }
                    }
                    cRes.TriggerDelayTime -= delay;
                    cRes.TriggerDelayTime = Mathf.Max(-1, cRes.TriggerDelayTime);
                    cRes.m_loopDeltTime -= delay;
                    cRes.m_loopDeltTime = Mathf.Max(-1, cRes.m_loopDeltTime);
                    // Periodic tick: when the loop timer runs out and the model has an interval,
                    // the timer restarts at deltTime and one tick fires. Example: deltTime 1.0
                    // gives roughly one tick per second. In story mode the timer still restarts
                    // but the tick does nothing.
                    if (cRes.m_loopDeltTime <= 0 && model.deltTime > 0)
                    {
                        cRes.m_loopDeltTime = model.deltTime;
                        if (!LGame.InStory)
                        {
                            // Nerve poison is skipped if any active status grants ImmunePoisoning.
                            if (IsHaveCurStatusFunc(StatusFuncType.NervePoison, cRes) && !IsHaveCurrentStatusFunc(StatusFuncType.ImmunePoisoning, cmodel))
                            {
                                // Damage per tick is the sum of every NervePoison event's
                                // Paramet1, multiplied by the stack count. Example: params 5 and 3
                                // with 2 stacks give 16.
                                int sumDamage = cRes.statusFuncEventList[StatusFuncType.NervePoison].Sum(c => Utility.ToInt(c.Paramet1));
                                sumDamage *= cRes.m_AddBufferCount;
                                // For the current player the damage is capped at CurHP - 1, so
                                // poison leaves at least 1 HP. Example: CurHP 10 and damage 16
                                // give 9 damage.
                                if (sumDamage >= cmodel.RoleStatus.CurHP && cmodel.gameObject == LPlayerStatus.GetCurrentPlayer())
                                {
                                    sumDamage = cmodel.RoleStatus.CurHP - 1;
                                }
                                cmodel.RoleStatus.AddCurHP(-sumDamage);
                                // The damage number appears at the receiver's position, raised by
                                // half the BoxCollider height when there is one, so it shows at
                                // mid-body.
                                Vector3 v3 = Receiver.transform.position;
                                if (Receiver.GetComponent<BoxCollider>())
                                {
                                    v3 += new Vector3(0f, Receiver.GetComponent<BoxCollider>().size.y * 0.5f, 0f);
                                }
                                SkillEventsAct.HpFace(4, v3, -sumDamage, (Receiver.tag == "Player"), cmodel.gameObject);
                            }
                            // Combustion works the same way as poison but has no immunity check
                            // and uses display type 5. The replisome and generic loop branches
                            // below run only for statuses without Combustion; the poison check
                            // above does not affect them.
                            if (IsHaveCurStatusFunc(StatusFuncType.Combustion, cRes))
                            {
                                int sumDamage = cRes.statusFuncEventList[StatusFuncType.Combustion].Sum(c => Utility.ToInt(c.Paramet1));
                                sumDamage *= cRes.m_AddBufferCount;
                                if (sumDamage >= cmodel.RoleStatus.CurHP && cmodel.gameObject == LPlayerStatus.GetCurrentPlayer())
                                {
                                    sumDamage = cmodel.RoleStatus.CurHP - 1;
                                }
                                cmodel.RoleStatus.AddCurHP(-sumDamage);
                                Vector3 v3 = Receiver.transform.position;
                                if (Receiver.GetComponent<BoxCollider>())
                                {
                                    v3 += new Vector3(0f, Receiver.GetComponent<BoxCollider>().size.y * 0.5f, 0f);
                                }
                                SkillEventsAct.HpFace(5, v3, -sumDamage, Receiver.tag == "Player", Receiver.gameObject);
                            }
                            else if (IsHaveCurStatusFunc(StatusFuncType.ReplisomeTriggerEvent, cRes))
                            {
                                // Replisome-triggered statuses fire their loop event at layer 1 on
                                // each object that GetTriggerReplisomeEventObjs returns, instead
                                // of on the receiver.
                                List<GameObject> list = GetTriggerReplisomeEventObjs(Receiver, cRes);
                                for (int j = 0; j < list.Count; j++)
                                {
                                    ExcuteStatusEvent(ModelType.StatusLoopEvent, model.ID, list[j], 1);
                                }
                            }
                            else
                            {
                                // Tries layers from min(stack count, MaxTriggerLayer) down to 1
                                // and stops at the first layer whose event runs. Example: 5 stacks
                                // with a maximum of 3 try layers 3, 2, 1.
                                for (int j = cRes.m_AddBufferCount >= cRes.MaxTriggerLayer ? cRes.MaxTriggerLayer : cRes.m_AddBufferCount; j > 0; j--)
                                {
                                    if (ExcuteStatusEvent(ModelType.StatusLoopEvent, model.ID, Receiver, j))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Expiry is decided after all the adjustments above, so a linked, count-ended or
                // trigger-held time is already final here.
                if (cRes.m_CurLastTime <= 0)
                {
                    // A decaying status sheds one stack and restarts its full LastTime instead of
                    // being removed. Attributes are recalculated at once because the stack count
                    // feeds them. Example: 3 stacks go 3, 2, 1, and only then is the status
                    // removed.
                    if (cRes.m_IsDerateStatus && cRes.m_AddBufferCount > 1)
                    {
                        cRes.m_AddBufferCount--;
                        cRes.m_CurLastTime = cRes.GetModel().LastTime;
                        UpdateStatusEffect(Receiver, cRes);
                        cmodel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(cmodel.RoleStatus, cmodel);
                    }
                    else
                    {
                        // Expired entries are collected rather than removed here because the loop
                        // is still indexing m_CharStatusResList.
                        if (statusList == null)
                        {
                            statusList = new List<CharStatusRes>();
                        }
                        // A linked extra status is queued for removal together with this one,
                        // whatever its own remaining time.
                        if (cRes.m_ExtrasStatusID > 0)
                        {
                            CharStatusRes cResExtras = GetStatus(Receiver, cRes.m_ExtrasStatusID);
                            if (cResExtras != null)
                            {
                                statusList.Add(cResExtras);
                            }
                        }
                        // These checks use the InEnd variant because this status's time is already
                        // at or below zero, and IsHaveCurStatusFunc would return false. Each
                        // counter tied to the ending trigger function is reset.
                        if (IsHaveCurStatusFuncInEnd(StatusFuncType.LevelUpTrigger, cRes)) cmodel.RoleStatus.LevelUpCount = 0;
                        if (IsHaveCurStatusFuncInEnd(StatusFuncType.AchievementTrigger, cRes)) cmodel.RoleStatus.AchievementCount = 0;
                        if (IsHaveCurStatusFuncInEnd(StatusFuncType.CharIllustrationTrigger, cRes))
                        {
                            cmodel.RoleStatus.CharIllustrationAddCount = 0;
                            cmodel.RoleStatus.CharIllustrationCount = 0;
                        }
                        if (IsHaveCurStatusFuncInEnd(StatusFuncType.StatisticsKillCharByCamp, cRes))
                        {
                            cmodel.RoleStatus.KilledCharByCampStateCount = 0;
                            cmodel.RoleStatus.KilledCharCampList.Clear();
                        }
                        if (IsHaveCurStatusFuncInEnd(StatusFuncType.MaterialTrigger, cRes)) cmodel.RoleStatus.MaterialAddCount = 0;
                        statusList.Add(cRes);
                    }
                }
            }
            bool isUpdateFightAttribute = false;
            if (statusList != null)
            {
                for (int i = 0; i < statusList.Count; i++)
                {
                    // The Contains check skips entries already removed. An entry can be queued
                    // twice, once as an extra and once for its own expiry.
                    if (cmodel.m_CharStatusResList.Contains(statusList[i]))
                    {
                        CharStatusRes removeRes = statusList[i];
                        cmodel.m_CharStatusResList.Remove(removeRes);
                        int modelID = removeRes.MoldeID;
                        // Transform info is removed only when the status carried a transform ID.
                        if (!string.IsNullOrEmpty(removeRes.m_TransformID))
                        {
                            cmodel.RemoveTransformInfo(removeRes.m_TransformID);
                        }

                        RemoveEnableSkill(Receiver, removeRes);
                        Receiver.GetComponent<CharCtr>().RemoveStatusEffect(modelID);

                        isUpdateFightAttribute = true;

                        //状态被移除时判断是否有技能强调
                        var skillCtr = Receiver.GetComponent<CharSkillCtr>();
                        if (skillCtr != null)
                        {
                            // Clears the emphasis on any cast skill that this status had set, so
                            // the skill does not stay emphasized after the status ends.
                            var skillRes = skillCtr.SkillCastList.FirstOrDefault(s => s.LastEmphasisStatusID == removeRes.MoldeID);
                            if (skillRes != null)
                            {
                                skillRes.EmphasisID = 0;
                                skillRes.LastEmphasisStatusID = 0;
                            }
                        }
                        //状态被移除时触发事件
                        ExcuteStatusEvent(ModelType.StatusEnd, removeRes.MoldeID, Receiver);
                    }
                }
            }
            // After all removals there is one priority comparison and one attribute recalculation,
            // rather than one per removed status.
            if (isUpdateFightAttribute)
            {
                ComparePositionEffectPriority(Receiver);
                cmodel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(cmodel.RoleStatus, cmodel);
            }

            // Self-emphasis is reapplied on every call while any active status carries it.
            if (IsHaveCurrentStatusFunc(StatusFuncType.SelfSkillEmphasis, cmodel))
            {
                var emphasis = GetCurrentStatusFuncEventList(StatusFuncType.SelfSkillEmphasis, Receiver);
                for (int i = 0; i < emphasis.Count; i++)
                {
                    SelfSkillEmphasis(emphasis[i], Receiver);
                }
            }
        }

        /// <summary>
        /// 按照装备被动技能链接状态
        /// </summary>
        public static void UpdateCharStatusForEquipment(GameObject Receiver, CharInstanceModel cmodel)
        {
            // Each occurrence of an ID in PassiveSkillsList stands for one status instance that
            // the skill should grant.
            List<int> passiveSkillIds = cmodel.RoleStatus.PassiveSkillsList;
            List<int> statusList = null;
            List<CharStatusRes> curStatusList = null;
            for (int i = 0; i < cmodel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[i];
                // Checks each passive status against the skill list. If a status model from a
                // given skill appears more often than the skill is listed, the first such entry is
                // recorded with the wanted count. Example: skill 7 listed once and two instances
                // of model 12 from skill 7 record a count of 1.
                if (cRes.PassiveSkillID > 0)
                {
                    int passiveSkillCount = passiveSkillIds.Count(c => c == cRes.PassiveSkillID);
                    int statusCount = cmodel.m_CharStatusResList.Count(s => s.MoldeID == cRes.MoldeID && s.PassiveSkillID == cRes.PassiveSkillID);
                    if (passiveSkillCount < statusCount)
                    {
                        if (curStatusList == null) curStatusList = new List<CharStatusRes>();
                        if (curStatusList.FirstOrDefault(s => s.MoldeID == cRes.MoldeID && s.PassiveSkillID == cRes.PassiveSkillID) == null)
                        {
                            if (statusList == null) statusList = new List<int>();

                            statusList.Add(passiveSkillCount);
                            curStatusList.Add(cRes);
                        }
                    }
                }
            }
            if (statusList != null)
            {
                if (statusList.Count > 0)
                {
                    List<int> passiveSkills = curStatusList.Select(s => s.PassiveSkillID).ToList();
                    // All statuses of the affected passive skills are cleared first. Each recorded
                    // skill is then granted its wanted number of times with the stored PropID, so
                    // a skill no longer listed gets none back.
                    ClearCharStatusAboutPassiveSkill(Receiver, passiveSkills);
                }
                
                for (int i = 0; i < statusList.Count; i++)
                {
                    int addCount = statusList[i];
                    for (int j = 0; j < addCount; j++)
                    {
                        AddStatusForPassiveSkill(Receiver, curStatusList[i].PassiveSkillID, curStatusList[i].PropID);
                    }
                }
            }

            // If no passive status has time left, every listed passive skill is granted again.
            // Each ID is linked to the first equipment whose '|'-separated PropsPassiveSkillIDs
            // contains it, or to 0 when none does. An ID listed twice is granted twice.
            if (cmodel.m_CharStatusResList.Where(s => s.PassiveSkillID > 0 && s.m_CurLastTime > 0).ToList().Count == 0)
            {
                for (int i = 0; i < passiveSkillIds.Count; i++)
                {
                    int curPassiveSkillId = passiveSkillIds[i];
                    //获取状态是被哪个被动技能添加的
                    int propID = 0;
                    foreach (IMRoleEquipment equipment in cmodel.RoleStatus.EquipmentList)
                    {
                        if (!string.IsNullOrEmpty(equipment.PropsPassiveSkillIDs) && equipment.PropsPassiveSkillIDs.Split('|').Contains(curPassiveSkillId.ToString()))
                        {
                            propID = equipment.PropsID;
                            break;
                        }
                    }
                    AddStatusForPassiveSkill(Receiver, curPassiveSkillId, propID);
                }
            }
        }

        /// <summary>
        /// 状态事件层数触发
        /// </summary>
        public static void TriggerLayerEvent(GameObject Recevier, CharStatusRes cRes)
        {
            // After the loop, LastTriggerLayer holds the layer whose event ran, or 0 if none ran.
            // Example: 4 stacks with a maximum of 2 try layers 2, then 1.
            cRes.LastTriggerLayer = cRes.m_AddBufferCount >= cRes.MaxTriggerLayer ? cRes.MaxTriggerLayer : cRes.m_AddBufferCount;
            for (; cRes.LastTriggerLayer > 0; cRes.LastTriggerLayer--)
            {
                if (ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Recevier, cRes.LastTriggerLayer))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 查看当前状态里是否存在当前功能的状态
        /// </summary>
        public static bool IsHaveCurrentStatusFunc(StatusFuncType type, CharInstanceModel cmodel)
        {
            // Returns true as soon as any status on the character is active and carries the
            // function.
            bool isHave = false;
            for (int i = 0; i < cmodel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[i];

                isHave = IsHaveCurStatusFunc(type, cRes);

                if (isHave)
                {
                    break;
                }
            }
            return isHave;
        }

        /// <summary>
        /// 过去状态的计算后资源
        /// </summary>
        public static int TriggerCurrentStatusFunc(StatusFuncType type, GameObject Launcher, GameObject Receiver, int damage)
        {
            // If IsJudgeForward fails, or the receiver has no CharInstanceModel, the damage comes
            // back unchanged.
            if (!IsJudgeForward(type, Receiver, Launcher)) return damage;
            CharInstanceModel cmodel = Receiver.GetComponent<CharInstanceModel>();
            if (cmodel == null)
            {
                Debug.Log("Find CharInstanceModel faild in gameobject: " + Receiver.name);
                return damage;
            }
            for (int j = 0; j < cmodel.m_CharStatusResList.Count; j++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[j];
                if (cRes.statusFuncEventList == null || !cRes.statusFuncEventList.ContainsKey(type)) continue;
                List<EStatusFuncEvent> statusFuncEventList = cRes.statusFuncEventList[type];
                for (int i = 0; i < statusFuncEventList.Count; i++)
                {
                    EStatusFuncEvent eStatusFunc = statusFuncEventList[i];
                    if (eStatusFunc.EventName == type)
                    {
                        // Treats m_CurLastCount as an absorb pool, usable only when it is off
                        // cooldown and not empty. Damage is handled as a negative amount. Example:
                        // a pool of 30 against -50 gives damage -20 and an empty pool. A pool of
                        // 80 against -50 gives 0 damage and a pool of 30.
                        if (cRes.m_CountCoolingTime <= 0 && cRes.m_CurLastCount > 0)
                        {
                            if (cRes.m_CurLastCount >= Mathf.Abs(damage))
                            {
                                cRes.m_CurLastCount += damage;
                                damage = 0;
                            }
                            else
                            {
                                damage += cRes.m_CurLastCount;
                                cRes.m_CurLastCount = 0;
                            }
                            if (cRes.m_CurLastCount == 0)
                            {
                                // An emptied pool starts its refill cooldown, which
                                // UpdateStatusTime counts down. If the event names a skill in
                                // Paramet1, the launcher's current skill ends and the receiver
                                // casts that skill.
                                cRes.m_CountCoolingTime = cRes.GetModel().CountCoolingTime;
                                if (!string.IsNullOrEmpty(eStatusFunc.Paramet1))
                                {
                                    Launcher.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                                    LCharSkillExecutor.Executor(Receiver.GetComponent<CharActionCallBacks>(), Receiver.GetComponent<CharCtr>().m_RoleName, eStatusFunc.Paramet1, 0, 1, Receiver.GetComponent<CharCtr>().OtherWeaponID);
                                }
                            }
                            // Only the first matching event of each status absorbs, but the outer
                            // loop goes on. Several shield statuses therefore absorb one after
                            // another until the damage reaches 0.
                            break;
                        }
                    }
                }
            }
            return damage;
        }

        /// <summary>
        /// Counts a status only while m_CurLastTime is above zero, so expired entries still waiting
        /// in the list do not count.
        /// </summary>
        public static bool IsHaveCurStatusFunc(StatusFuncType type, CharStatusRes cRes)
        {
            bool isHave = false;

            if (cRes.statusFuncEventList != null)
            {
                if (cRes.m_CurLastTime > 0)
                {
                    if (cRes.statusFuncEventList.Count > 0 && cRes.statusFuncEventList.ContainsKey(type))
                    {
                        isHave = true;
                    }
                }
            }

            return isHave;
        }

        /// <summary>
        /// 状态一直有效的。
        /// </summary>
        public static bool IsHaveCurStatusFuncInEnd(StatusFuncType type, CharStatusRes cRes)
        {
            // Same test as IsHaveCurStatusFunc but without the time check, so it still matches
            // statuses that have just expired.
            bool isHave = false;

            if (cRes.statusFuncEventList != null)
            {
                if (cRes.statusFuncEventList.Count > 0 && cRes.statusFuncEventList.ContainsKey(type))
                {
                    isHave = true;
                }
            }

            return isHave;
        }

        /// <summary>
        /// 获得被动状态技能信息
        /// </summary>
        public static EStatusAttributeScale GetBufferScale(IMRole attackerIMRole, CharInstanceModel charInstanceModel, int skillID = 0)
        {
            // Returns an empty scale when no scene object has the attacker's name.
            EStatusAttributeScale attrScaleResult = new EStatusAttributeScale();
            GameObject playerObj = GameObject.Find(attackerIMRole.Name);
            if (playerObj == null)
            {
                return attrScaleResult;
            }
            for (int i = 0; i < charInstanceModel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = charInstanceModel.m_CharStatusResList[i];
                if (cRes.StatusScale == null)
                {
                    continue;
                }
                // A scale tied to a skill applies only after that skill has been cast
                // SkillCastCount times and the current skill is in the '#'-separated NextSkillID
                // list. It then resets CastCount to 0. Example: a count of 3 and "101#102" apply
                // on casting 102 after the third cast.
                if (cRes.StatusScale.SkillID > 0)
                {
                    IMRoleSkillCast roleSkill = charInstanceModel.RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == cRes.StatusScale.SkillID);
                    if (roleSkill != null && roleSkill.CastCount >= cRes.StatusScale.SkillCastCount && cRes.StatusScale.NextSkillID.Split('#').Contains("" + skillID))
                    {
                        roleSkill.CastCount = 0;
                        attrScaleResult = AddBufferScale(cRes.PassiveSkillID, cRes.SuccessScale, cRes.m_AddBufferCount, attrScaleResult, cRes.StatusScale);
                    }
                }
                else if(!string.IsNullOrEmpty(cRes.StatusScale.NextSkillID) && cRes.StatusScale.NextSkillID.Contains("" + skillID))
                {
                    attrScaleResult = AddBufferScale(cRes.PassiveSkillID, cRes.SuccessScale, cRes.m_AddBufferCount, attrScaleResult, cRes.StatusScale);
                }
                else if (string.IsNullOrEmpty(cRes.StatusScale.NextSkillID))
                {
                    attrScaleResult = AddBufferScale(cRes.PassiveSkillID, cRes.SuccessScale, cRes.m_AddBufferCount, attrScaleResult, cRes.StatusScale);
                }

            }

            return attrScaleResult;
        }

        private static EStatusAttributeScale AddBufferScale(int passiveSkill, int percent, int addCount, EStatusAttributeScale AttrScaleResult, EStatusAttributeScale addScale)
        {
            // Random.Range(0, 100) returns an integer from 0 to 99, so the check passes for
            // percent + 1 of the 100 values. Example: percent 30 passes about 31% of the time; 99
            // or more always passes.
            if (UnityEngine.Random.Range(0, 100) <= percent)
            {
                // Statuses not from passive skills add their scale multiplied by the stack count.
                // Passive-skill scales are merged with EStatusAttributeScale.Max instead of being
                // summed.
                if (passiveSkill == 0)
                {
                    AttrScaleResult += addScale.Add(addCount);
                }
                else
                {
                    AttrScaleResult = EStatusAttributeScale.Max(addScale, AttrScaleResult);
                }
            }
            return AttrScaleResult;
        }

        /// <summary>
        /// 获得被动状态技能信息
        /// </summary>
        public static EFightRoleAttribute GetBufferAdd(IMRole attackerIMRole, CharInstanceModel charInstanceModel, int skillID = 0)
        {
            // The result starts from the extra-damage helpers, then each status's fight attribute
            // is added after its own chance roll.
            EFightRoleAttribute fightAttrResult = new EFightRoleAttribute();
            MainSkillExtraDamage(charInstanceModel.gameObject, fightAttrResult);
            WeaponSkillExtraDamage(charInstanceModel.gameObject, fightAttrResult);
            HPMaxExtraDamage(charInstanceModel.gameObject, fightAttrResult);
            UnyieldingWill(charInstanceModel.gameObject, fightAttrResult);
            for (int i = 0; i < charInstanceModel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = charInstanceModel.m_CharStatusResList[i];
                if (cRes.FightAttribute == null)
                {
                    continue;
                }
                // Sword charge contributes only when a skill ID is given. If that skill's
                // CommandID is 1, one charge is used before the bonus is added; otherwise the
                // bonus is added below without using a charge.
                if (IsHaveCurStatusFunc(StatusFuncType.SwordCharge, cRes))
                {
                    if (skillID == 0)
                    {
                        continue;//处理待释放的技能
                    }
                    int maxLayer = 1;
                    var skill = charInstanceModel.RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == skillID);
                    if (skill.CommandID == maxLayer)//命令帧命中时，消耗
                    {
                        cRes.m_CurLastCount -= 1;
                        fightAttrResult = AddBufferFightAttribute(charInstanceModel, cRes.SuccessScale, cRes.m_AddBufferCount, fightAttrResult, cRes.FightAttribute);
                        continue;//继续寻找状态
                    }
                }
                fightAttrResult = AddBufferFightAttribute(charInstanceModel, cRes.SuccessScale, cRes.m_AddBufferCount, fightAttrResult, cRes.FightAttribute);
            }
            return fightAttrResult;
        }

        private static EFightRoleAttribute AddBufferFightAttribute(CharInstanceModel charInstanceModel, int percent, int account, EFightRoleAttribute fightAttrResult, EStatusFightAttribute addFight)
        {

            if (UnityEngine.Random.Range(0, 100) <= percent)
            {
                // A bonus with a prerequisite status applies only while the character has that
                // status. The stack count scales the converted attribute.
                if (addFight.PreStatus == EPreStatus.None || (addFight.PreStatus != EPreStatus.None && charInstanceModel.IsHaveCurrentStatus(addFight.PreStatus)))
                {
                    fightAttrResult += addFight.ConvertToEntity(account);
                }
            }
            return fightAttrResult;
        }

        /// <summary>
        /// 获得当前功能的事件列表
        /// </summary>
        public static List<EStatusFuncEvent> GetCurrentStatusFuncEventList(StatusFuncType type, GameObject Receiver)
        {
            // Resolves the model through CharPartCtr.CharObj when the receiver is a body part, and
            // returns an empty list if none is found.
            List<EStatusFuncEvent> list = new List<EStatusFuncEvent>();
            CharInstanceModel cmodel = Receiver.GetComponent<CharInstanceModel>();
            if (cmodel == null)
            {
                if (Receiver.GetComponent<CharPartCtr>() != null)
                {
                    cmodel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
                if (cmodel == null)
                {
                    return list;
                }
            }
            // Gathers the events of every status in the list, expired or not, since no
            // remaining-time check is made.
            for (int j = 0; j < cmodel.m_CharStatusResList.Count; j++)
            {
                //获得所有的
                CharStatusRes cRes = cmodel.m_CharStatusResList[j];
                List<EStatusFuncEvent> curlist = null;
                if (cRes.statusFuncEventList.ContainsKey(type))
                {
                    curlist = cRes.statusFuncEventList[type];
                    if (curlist.Count > 0)
                    {
                        list.AddRange(curlist);
                    }
                }
            }
            return list;
        }

        public static List<EStatusFuncEvent> GetOneStatusFuncEventList(StatusFuncType type, CharStatusRes statusRes)
        {
            // Returns the status's own list, not a copy, so changes by the caller affect the
            // status. A missing type gives a new empty list.
            if (statusRes.statusFuncEventList.ContainsKey(type))
            {
                return statusRes.statusFuncEventList[type];
            }
            return new List<EStatusFuncEvent>();
        }

        /// <summary>
        /// 清除当前功能的状态
        /// </summary>
        public static void ClearCurrentStatusFuncEventList(StatusFuncType type, GameObject Receiver)
        {
            CharInstanceModel cmodel = Receiver.GetComponent<CharInstanceModel>();
            if (cmodel == null)
            {
                if (Receiver.GetComponent<CharPartCtr>() != null)
                {
                    cmodel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
                if (cmodel == null)
                {
                    Debug.Log("Find CharInstanceModel faild in gameobject: " + Receiver.name);
                    return;
                }
            }
            // Matching statuses are marked expired by zeroing their time. Passive ones also have
            // their skill taken out through LPlayerStatus.RemovePassiveSkills. The entries
            // themselves leave the list on the next UpdateStatusTime pass.
            if (cmodel.IsHaveCurrentStatus(type))
            {
                List<CharStatusRes> resList = GetCharStatusInfo(type, Receiver);
                for (int i = 0; i < resList.Count; i++)
                {
                    CharStatusRes cRes = resList[i];
                    if (cRes.PassiveSkillID>0)
                    {
                        LPlayerStatus.RemovePassiveSkills(cRes.PassiveSkillID, false);
                    }
                    cRes.m_CurLastTime = 0;
                }
                // Clearing Hide on an NPC turns off the fade recovery flag in its state params.
                if (type == StatusFuncType.Hide && Receiver.tag == "NPC")
                {
                    Receiver.GetComponent<CharCtr>().GetCharStateParams().m_needFadeRecover = false;
                }
                Receiver.GetComponent<CharCtr>().UpdateStatus();
            }
        }

        public static void ClearCharAllStatusExceptPassiveSkill(GameObject Receiver)
        {
            CharInstanceModel cmodel = Receiver.GetComponent<CharInstanceModel>();
            if (cmodel == null)
            {
                if (Receiver.GetComponent<CharPartCtr>() != null)
                {
                    cmodel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
                if (cmodel == null)
                {
                    Debug.Log("Find CharInstanceModel faild in gameobject: " + Receiver.name);
                    return;
                }
            }
            // Only statuses not granted by passive skills are zeroed; passive ones keep running.
            for (int i = 0; i < cmodel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[i];
                if (cRes.PassiveSkillID == 0)
                {
                    cRes.m_CurLastTime = 0;
                }
            }
            Receiver.GetComponent<CharCtr>().UpdateStatus();
        }

        public static void ClearCharAllStatusAboutPassiveSkill(GameObject Receiver)
        {
            CharInstanceModel cmodel = Receiver.GetComponent<CharInstanceModel>();
            if (cmodel == null)
            {
                if (Receiver.GetComponent<CharPartCtr>() != null)
                {
                    cmodel = Receiver.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
                if (cmodel == null)
                {
                    Debug.Log("Find CharInstanceModel faild in gameobject: " + Receiver.name);
                    return;
                }
            }
            // Zeroes only passive-skill statuses and does not call UpdateStatus. Once
            // UpdateStatusTime removes them and the list is empty, UpdateCharStatusForEquipment
            // can grant them again from PassiveSkillsList.
            for (int i = 0; i < cmodel.m_CharStatusResList.Count; i++)
            {
                CharStatusRes cRes = cmodel.m_CharStatusResList[i];
                if (cRes.PassiveSkillID > 0)
                {
                    cRes.m_CurLastTime = 0;
                }
            }
        }
    }
}
