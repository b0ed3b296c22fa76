/*
 * Turns a character's active status effects into combat results. Each method reads the status
 * function events of one StatusFuncType from a GameObject and then does one of three things: it
 * folds their string parameters (Paramet1..Paramet7, converted with ToInt/ToFloat/ToBool) into a
 * number or flag, it filters a list of targets, or it fires the status-trigger events linked to
 * them through LObjectIndex and EventManager.ExcuteAllEvent. Most methods first fetch
 * CharInstanceModel and return a neutral result (0, false, or the input list) when it is missing.
 * Several methods also change per-status state kept on CharStatusRes (the cooldown
 * m_CountCoolingTime, the damage counters loseLifeValCount and loseLifeCount, and the remaining
 * time m_CurLastTime), so calling them is not a pure query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lemon;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.Logic
{
    public partial class Status
    {
        /// <summary>
        /// 敌人被强制打断时效果
        /// </summary>
        /// <returns>返回响应技能的对象</returns>
        public static List<GameObject> GetEnforeInterruptObjsOnTorlence(GameObject Launcher, List<GameObject> Receviers)
        {
            // Keeps only the receivers whose Tolerance is below the launcher's combined
            // EnforeInterruptOnTorlence strength. Without the component, or when that strength is
            // not positive, the same Receviers list instance is returned unchanged.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return Receviers;
            }
            // The strength is Paramet1 times the stack count (m_AddBufferCount), summed over every
            // event of every matching status. For example, a status stacked twice with Paramet1
            // 30, plus another stacked once with Paramet1 50, gives 30*2 + 50 = 110.
            int tolrence = 0;
            CharStatusRes maxCharStatus = null;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.EnforeInterruptOnTorlence))
            {
                List<CharStatusRes> cResList = Status.GetCharStatusInfo(StatusFuncType.EnforeInterruptOnTorlence, Launcher);
                // cResList[0] is read without a count check, so this branch expects
                // GetCharStatusInfo to return at least one entry whenever IsHaveCurrentStatus
                // reports the type.
                maxCharStatus = cResList[0];
                for (int c = 0; c < cResList.Count; c++)
                {
                    CharStatusRes cRes = cResList[c];
                    List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventListForStatusID(StatusFuncType.EnforeInterruptOnTorlence, Launcher, cRes.MoldeID);
                    for (int i = 0; i < list.Count; i++)
                    {
                        tolrence += list[i].Paramet1.ToInt() * cRes.m_AddBufferCount;
                    }
                    // Despite the name maxCharStatus, this keeps the status with the smallest
                    // configured CountCoolingTime. On a tie the earlier entry stays.
                    // IsEnforeInterruptOnTorlence uses the same selection, so both methods point
                    // at the same status.
                    if (maxCharStatus.GetModel().CountCoolingTime > cRes.GetModel().CountCoolingTime)
                    {
                        maxCharStatus = cRes;
                    }
                }
            }
            if (tolrence > 0)
            {
                List<GameObject> list2 = new List<GameObject>();
                for (int k = 0; k < Receviers.Count; k++)
                {
                    CharInstanceModel charModel = Receviers[k].GetComponent<CharInstanceModel>();
                    if (charModel != null)
                    {
                        // The comparison is strict. With strength 110, a receiver with Tolerance
                        // 110 is left out and one with 100 is kept. Receivers without
                        // CharInstanceModel are always left out.
                        if (charModel.RoleStatus.FightAttribute.Tolerance < tolrence)
                        {
                            list2.Add(Receviers[k]);
                        }
                    }
                }
                // The cooldown on the chosen status restarts only when at least one receiver
                // qualified. This method never reads the running cooldown;
                // IsEnforeInterruptOnTorlence is what reports whether it has run out.
                if (list2.Count > 0 && maxCharStatus != null)
                {
                    maxCharStatus.m_CountCoolingTime = maxCharStatus.GetModel().CountCoolingTime;
                }
                // When the strength is positive but no receiver qualifies, a new empty list is
                // returned, not the original one.
                return list2;
            }
            return Receviers;
        }

        /// <summary>
        /// Reports whether the EnforeInterruptOnTorlence status with the shortest configured
        /// CountCoolingTime has its running m_CountCoolingTime at or below zero. Returns false when
        /// the component or the status is missing.
        /// </summary>
        public static bool IsEnforeInterruptOnTorlence(GameObject Launcher)
        {
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return false;
            }
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.EnforeInterruptOnTorlence))
            {
                List<CharStatusRes> cResList = Status.GetCharStatusInfo(StatusFuncType.EnforeInterruptOnTorlence, Launcher);
                CharStatusRes maxCharStatus = null;
                if (cResList.Count > 0)
                {
                    maxCharStatus = cResList[0];
                    for (int c = 0; c < cResList.Count; c++)
                    {
                        CharStatusRes cRes = cResList[c];
                        if (maxCharStatus.GetModel().CountCoolingTime > cRes.GetModel().CountCoolingTime)
                        {
                            maxCharStatus = cRes;
                        }
                    }
                }
                if (maxCharStatus != null && maxCharStatus.m_CountCoolingTime <= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 装备增加属性
        /// </summary>
        public static EFightRoleAttribute TriggerEquipmentAdd(GameObject Launcher, EFightRoleAttribute fightAttrResult)
        {
            // Adds percentage bonuses from EquipmantAdd statuses to fightAttrResult and returns
            // it. Each stat's factor is the sum of parameter times stack count. For example,
            // Attack 200 with Paramet3 0.1 stacked twice gives a factor of 0.2, so Attack becomes
            // 200 + 40 = 240.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return fightAttrResult;
            }
            float lifeRevertSpeed = 0f;
            float energyRevertSpeed = 0f;
            float attack = 0f;
            float critical = 0f;
            float criticalStrikeOdds = 0f;
            float lifeLimit = 0f;
            float defend = 0f;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.EquipmantAdd))
            {
                List<CharStatusRes> cResList = Status.GetCharStatusInfo(StatusFuncType.EquipmantAdd, Launcher);
                for (int c = 0; c < cResList.Count; c++)
                {
                    CharStatusRes cRes = cResList[c];
                    List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventListForStatusID(StatusFuncType.EquipmantAdd, Launcher, cRes.MoldeID);
                    // Only the first event of each status is read. Paramet1 and Paramet2 are
                    // always converted, while Paramet3 to Paramet7 default to 0 when empty. The
                    // mapping is: 1 life regen, 2 energy regen, 3 attack, 4 critical-strike odds,
                    // 5 critical, 6 life limit, 7 defend.
                    float par1 = list[0].Paramet1.ToFloat();
                    float par2 = list[0].Paramet2.ToFloat();
                    float par3 = 0f;
                    if (!string.IsNullOrEmpty(list[0].Paramet3))
                    {
                        par3 = list[0].Paramet3.ToFloat();
                    }
                    float par4 = 0f;
                    if (!string.IsNullOrEmpty(list[0].Paramet4))
                    {
                        par4 = list[0].Paramet4.ToFloat();
                    }
                    float par5 = 0f;
                    if (!string.IsNullOrEmpty(list[0].Paramet5))
                    {
                        par5 = list[0].Paramet5.ToFloat();
                    }
                    float par6 = 0f;
                    if (!string.IsNullOrEmpty(list[0].Paramet6))
                    {
                        par6 = list[0].Paramet6.ToFloat();
                    }
                    float par7 = 0f;
                    if (!string.IsNullOrEmpty(list[0].Paramet7))
                    {
                        par7 = list[0].Paramet7.ToFloat();
                    }
                    lifeRevertSpeed += par1 * (float)cRes.m_AddBufferCount;
                    energyRevertSpeed += par2 * (float)cRes.m_AddBufferCount;
                    attack += par3 * (float)cRes.m_AddBufferCount;
                    criticalStrikeOdds += par4 * (float)cRes.m_AddBufferCount;
                    critical += par5 * (float)cRes.m_AddBufferCount;
                    lifeLimit += par6 * (float)cRes.m_AddBufferCount;
                    defend += par7 * (float)cRes.m_AddBufferCount;
                }
            }
            // A factor is applied only when its sum is positive, so negative totals leave the stat
            // unchanged.
            if (lifeRevertSpeed > 0f)
            {
                fightAttrResult.LifeRevertSpeed += fightAttrResult.LifeRevertSpeed * lifeRevertSpeed;
            }
            if (energyRevertSpeed > 0f)
            {
                fightAttrResult.EnergyRevertSpeed += fightAttrResult.EnergyRevertSpeed * energyRevertSpeed;
            }
            if (attack > 0f)
            {
                // The integer stats (Attack, LifeLimit, Defend) truncate the bonus through the int
                // cast. For example, Attack 15 with factor 0.1 gains 1, not 1.5.
                fightAttrResult.Attack += (int)((float)fightAttrResult.Attack * attack);
            }
            if (criticalStrikeOdds > 0f)
            {
                fightAttrResult.CriticalStrikeOdds += fightAttrResult.CriticalStrikeOdds * criticalStrikeOdds;
            }
            if (critical > 0f)
            {
                fightAttrResult.Critical += fightAttrResult.Critical * critical;
            }
            if (lifeLimit > 0f)
            {
                fightAttrResult.LifeLimit += (int)((float)fightAttrResult.LifeLimit * lifeLimit);
            }
            if (defend > 0f)
            {
                fightAttrResult.Defend += (int)((float)fightAttrResult.Defend * defend);
            }
            return fightAttrResult;
        }

        /// <summary>
        /// 施放技能判定触发技能特殊事件
        /// </summary>
        public static void TriggerSkillSpecialEvent(GameObject Launcher, int skillID)
        {
            // Looks up the cast entry for skillID to get its CommandID. If the skill is not in
            // SkillCastList, nothing fires.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return;
            }
            IMRoleSkillCast skillCast = charInstanceModel.RoleStatus.SkillCastList.FirstOrDefault((IMRoleSkillCast s) => s.SkillID == skillID);
            if (skillCast == null)
            {
                return;
            }
            int commandID = skillCast.CommandID;
            List<EStatusFuncEvent> canTriggerEvents = new List<EStatusFuncEvent>();
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.SkillSpecialEvent))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.SkillSpecialEvent, Launcher);
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent ef = list[i];
                    // The two flags pick a skill group. Paramet1 true matches any skill. Otherwise
                    // Paramet2 true matches only CommandID 3, 4, 9 or 12. With both false, the
                    // event matches only CommandIDs outside that set.
                    bool jx = ef.Paramet1.ToBool();
                    bool dx = ef.Paramet2.ToBool();
                    if (jx)
                    {
                        // Duplicates are removed per event object, so two distinct events that
                        // share an OwnerID each run that owner's trigger list.
                        if (!canTriggerEvents.Contains(ef))
                        {
                            canTriggerEvents.Add(ef);
                        }
                    }
                    else if (dx)
                    {
                        if ((commandID == 3 || commandID == 4 || commandID == 9 || commandID == 12) && !canTriggerEvents.Contains(ef))
                        {
                            canTriggerEvents.Add(ef);
                        }
                    }
                    else if (commandID != 3 && commandID != 4 && commandID != 9 && commandID != 12 && !canTriggerEvents.Contains(ef))
                    {
                        canTriggerEvents.Add(ef);
                    }
                }
            }
            for (int j = 0; j < canTriggerEvents.Count; j++)
            {
                // For each chosen event, the layer-0 StatusTrigger events owned by its OwnerID run
                // with the launcher and no extra arguments.
                List<EStatusEvent> statuslist = LObjectIndex.ListStatusEventByEventTypeAndOwnerIdAndLayer(ModelType.StatusTrigger.ToString(), canTriggerEvents[j].OwnerID, 0);
                if (statuslist.Count > 0)
                {
                    EventManager.ExcuteAllEvent(statuslist, Launcher, new object[0]);
                }
            }
        }

        /// <summary>
        /// Runs SkillEmphasis triggers whose Paramet1 parses to the cast skillID and that pass
        /// IsExecuteEvent. frameID defaults to 1.
        /// </summary>
        public static void TriggerSkillEmphasis(GameObject Launcher, int skillID, int frameID = 1)
        {
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return;
            }
            List<EStatusFuncEvent> canTriggerEvents = new List<EStatusFuncEvent>();
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.SkillEmphasis))
            {
                List<EStatusFuncEvent> flist = Status.GetCurrentStatusFuncEventList(StatusFuncType.SkillEmphasis, Launcher);
                for (int i = 0; i < flist.Count; i++)
                {
                    EStatusFuncEvent efx = flist[i];
                    int par = efx.Paramet1.ToInt();
                    if (skillID == par && Status.IsExecuteEvent(efx, Launcher) && !canTriggerEvents.Contains(efx))
                    {
                        canTriggerEvents.Add(efx);
                    }
                }
            }
            for (int j = 0; j < canTriggerEvents.Count; j++)
            {
                List<EStatusEvent> statuslist = LObjectIndex.ListStatusEventByEventTypeAndOwnerIdAndLayer(ModelType.StatusTrigger.ToString(), canTriggerEvents[j].OwnerID, 0);
                if (statuslist.Count > 0)
                {
                    // The handlers receive frameID first and the raw Paramet1 string second, so
                    // they depend on this argument order.
                    EventManager.ExcuteAllEvent(statuslist, Launcher, new object[]
                    {
                        frameID,
                        canTriggerEvents[j].Paramet1
                    });
                }
            }
        }

        /// <summary>
        /// 当杀死敌方单位时触发召唤队友战车
        /// </summary>
        public static void TriggerKillEnemyBaseOnTorlence(GameObject Launcher, GameObject deadObj, List<GameObject> FriendlyObjs)
        {
            // On a kill, this may spawn a replica of one random friendly unit. Candidates are
            // friendlies that have CharInstanceModel, have no CharPartCtr, and have Tolerance
            // below 500 (499 qualifies, 500 does not).
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null || FriendlyObjs == null)
            {
                return;
            }
            List<GameObject> canCallObjs = new List<GameObject>();
            GameObject callObj = null;
            for (int i = 0; i < FriendlyObjs.Count; i++)
            {
                if (FriendlyObjs[i].GetComponent<CharPartCtr>() == null && FriendlyObjs[i].GetComponent<CharInstanceModel>() != null && FriendlyObjs[i].GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Tolerance < 500)
                {
                    canCallObjs.Add(FriendlyObjs[i]);
                }
            }
            // The status lookup happens only when there is at least one candidate.
            if (canCallObjs.Count > 0 && charInstanceModel.IsHaveCurrentStatus(StatusFuncType.KillEnemyBaseOnTorlance))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.KillEnemyBaseOnTorlance, Launcher);
                for (int j = 0; j < list.Count; j++)
                {
                    EStatusFuncEvent ef = list[j];
                    if (Status.IsExecuteEvent(ef, Launcher))
                    {
                        int paramet = ef.Paramet1.ToInt();
                        // deadObj's CharInstanceModel is used without a null check, so the dead
                        // object must carry that component.
                        CharInstanceModel currentModel = deadObj.GetComponent<CharInstanceModel>();
                        // The first executable event whose Paramet1 is at least the dead unit's
                        // Tolerance wins. The int overload of Random.Range excludes its upper
                        // bound, so the index always falls within canCallObjs.
                        if (currentModel.RoleStatus.FightAttribute.Tolerance <= paramet)
                        {
                            int index = UnityEngine.Random.Range(0, canCallObjs.Count);
                            callObj = canCallObjs[index];
                            break;
                        }
                    }
                }
            }
            if (callObj != null)
            {
                // Passes the launcher, its position and the chosen friendly to
                // ReplisomeObj.GenerateReplisome; every other argument is a fixed literal.
                ReplisomeObj.GenerateReplisome(Launcher, Launcher.transform.position, callObj, new Vector3(1f, 0f, 0f), 10f, "", "", "", true, 3, "", 100, 0.1f, false, 3f, "", false);
            }
        }


        /// <summary>
        /// 触发Q接E
        /// </summary>
        public static bool TriggerDefendQE(GameObject Launcher, GameObject Recevier)
        {
            // Breaks the current action into a QE follow-up skill chosen by which side the
            // receiver is on and by m_FloatPara. Only the first DefendQE event is checked with
            // IsExecuteEvent.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return false;
            }
            List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.DefendQE, Launcher);
            if (list.Count == 0)
            {
                return false;
            }
            if (!Status.IsExecuteEvent(list[0], Launcher))
            {
                return false;
            }
            int skillID = 0;
            bool isForward = false;
            CharCtr CC = Launcher.GetComponent<CharCtr>();
            // The facing, the current clip and the layer-0 normalized time are saved as
            // BreakSkill* state before any skill is chosen. They stay saved even when the method
            // later returns false.
            CC.GetCharStateParams().BreakSkillForward = CC.GetCharStateParams().IsCharForword;
            CC.GetCharStateParams().BreakSkillName = CC.GetCurrentPlayingAnimationClip();
            CC.GetCharStateParams().BreakSkillFrame = Launcher.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
            // If the launcher's x is greater than the receiver's, isForward starts false and the
            // IDs are 2951, or 2957 when m_FloatPara is nonzero. Otherwise isForward starts true
            // and the IDs are 2949 or 2955.
            if (Launcher.transform.position.x - Recevier.transform.position.x > 0f)
            {
                isForward = false;
                if (CC.GetCharStateParams().m_FloatPara == 0)
                {
                    skillID = 2951;
                }
                else
                {
                    skillID = 2957;
                }
            }
            else
            {
                isForward = true;
                if (CC.GetCharStateParams().m_FloatPara == 0)
                {
                    skillID = 2949;
                }
                else
                {
                    skillID = 2955;
                }
            }
            // A positive m_FloatPara flips the direction and drops the skill unless UnlockAirQE is
            // active. A negative m_FloatPara still picks 2957 or 2955 but skips this block.
            if (CC.GetCharStateParams().m_FloatPara > 0)
            {
                isForward = !isForward;
                if (!charInstanceModel.IsHaveCurrentStatus(StatusFuncType.UnlockAirQE))
                {
                    skillID = 0;
                }
            }
            if (skillID > 0)
            {
                // The chosen ID must be in the launcher's SkillCastList. true is returned once
                // SkillBreak is called; its return value is not consulted here.
                IMRoleSkillCast skillCast = charInstanceModel.RoleStatus.SkillCastList.FirstOrDefault((IMRoleSkillCast c) => c.SkillID == skillID);
                if (skillCast != null)
                {
                    Launcher.GetComponent<CharSkillCtr>().SkillBreak(skillCast.SkillID, isForward, 10000f, true, true, false, 0, false, false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 打断后无敌持续时间
        /// </summary>
        /// <returns>增加无敌时间</returns>
        public static float TriggerAddIterruptInvincibleTime(GameObject Launcher)
        {
            // Sums Paramet1 over the executable AddIterruptInvincibleTime events. For example,
            // events of 0.5 and 0.3 give 0.8. Returns 0 when there are none.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return 0f;
            }
            float invincibleTime = 0f;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.AddIterruptInvincibleTime))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.AddIterruptInvincibleTime, Launcher);
                for (int c = 0; c < list.Count; c++)
                {
                    EStatusFuncEvent ef = list[c];
                    if (Status.IsExecuteEvent(ef, Launcher))
                    {
                        float par1 = ef.Paramet1.ToFloat();
                        invincibleTime += par1;
                    }
                }
            }
            return invincibleTime;
        }

        /// <summary>
        /// 触发一定血量时获得防御技能
        /// </summary>
        public static void TriggerLoseLifeValueDefend(GameObject launcher, ref int changeHP, string attackType)
        {
            // Adds the absolute damage to a counter on the chosen LoseLifeValueDefend status. When
            // the counter reaches its threshold, the method casts the configured defend skill and
            // gives the excess back through changeHP.
            if (launcher.GetComponent<CharInstanceModel>() == null)
            {
                return;
            }
            int releaseSkillId = 0;
            int specifyValue = 0;
            CharStatusRes cRes = null;
            List<CharStatusRes> cResList = Status.GetCharStatusInfo(StatusFuncType.LoseLifeValueDefend, launcher);
            if (cResList.Count > 0)
            {
                // Statuses whose m_CurLastTime has run out are skipped. An event qualifies if it
                // passes IsExecuteEvent and its Paramet3 is empty or equals attackType. Among
                // qualifying events, the lowest Paramet1 threshold wins; for example, thresholds
                // 300 and 200 give 200 and that event's skill.
                foreach (CharStatusRes crse in cResList)
                {
                    if (crse.m_CurLastTime <= 0f)
                    {
                        continue;
                    }
                    foreach (EStatusFuncEvent item2 in crse.statusFuncEventList[StatusFuncType.LoseLifeValueDefend])
                    {
                        if (Status.IsExecuteEvent(item2, launcher))
                        {
                            int par1 = item2.Paramet1.ToInt();
                            int par2 = item2.Paramet2.ToInt();
                            string par3 = item2.Paramet3;
                            // A later event must be strictly lower to replace the current pick, so
                            // on ties the first one stays. specifyValue 0 means "nothing picked
                            // yet", so a Paramet1 of 0 is replaced by the next event or causes an
                            // early return.
                            if ((!string.IsNullOrEmpty(par3) && par3 != attackType) || (specifyValue != 0 && specifyValue <= par1))
                            {
                                continue;
                            }
                            if (specifyValue == 0)
                            {
                                specifyValue = par1;
                                cRes = crse;
                                releaseSkillId = par2;
                            }
                            else if (specifyValue > par1)
                            {
                                specifyValue = par1;
                                cRes = crse;
                                releaseSkillId = par2;
                            }
                        }
                    }
                }
            }
            if (cRes == null || specifyValue == 0 || releaseSkillId == 0)
            {
                return;
            }
            // Math.Abs makes the counter independent of the sign of changeHP. The counter persists
            // on cRes across calls until the threshold is reached.
            cRes.loseLifeValCount += Mathf.Abs(changeHP);
            // Firing needs three things: the threshold reached, the cooldown expired, and the
            // skill not silenced. The counter is cleared before SkillBreak, so the accumulated
            // damage is lost even if SkillBreak fails.
            if (cRes.loseLifeValCount >= specifyValue && cRes.m_CountCoolingTime <= 0f && !IsSilenceSkill(launcher, releaseSkillId, false))
            {
                // For example, with threshold 200, counter 150 and changeHP -80, the counter
                // reaches 230, the overflow is 30, and changeHP becomes -50.
                int overflowVal = cRes.loseLifeValCount - specifyValue;
                cRes.loseLifeValCount = 0;
                if (launcher.GetComponent<CharSkillCtr>().SkillBreak(releaseSkillId, launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0f, false, false, true, 0, false, false))
                {
                    ESkills skill = LBase.Get<ESkills>(releaseSkillId);
                    launcher.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill = skill.ClipName;
                    // The overshoot past the threshold, taken before the counter was cleared, is
                    // carried back into changeHP.
                    if (overflowVal > 0)
                    {
                        changeHP += overflowVal;
                    }
                    // The cooldown restarts and the LoseLifeValueDefend trigger events run only
                    // when SkillBreak succeeded.
                    cRes.m_CountCoolingTime = cRes.GetModel().CountCoolingTime;
                    ExcuteStatusTriggerEvent(StatusFuncType.LoseLifeValueDefend, launcher);
                }
            }
        }

        /// <summary>
        /// 触发一定血量比释放技能防卫
        /// </summary>
        public static void TriggerLoseLifeDefend(GameObject launcher, ref int changeHP, string attackType)
        {
            // Same selection as TriggerLoseLifeValueDefend, but the threshold Paramet1 is a
            // fraction of LifeLimit and the lowest fraction wins.
            CharInstanceModel curModel = launcher.GetComponent<CharInstanceModel>();
            if (curModel == null)
            {
                return;
            }
            int releaseSkillId = 0;
            float specifyRate = 0f;
            CharStatusRes cRes = null;
            List<CharStatusRes> cResList = Status.GetCharStatusInfo(StatusFuncType.LoseLifeDefend, launcher);
            float curVal;
            if (cResList.Count > 0)
            {
                foreach (CharStatusRes crse in cResList)
                {
                    if (crse.m_CurLastTime <= 0f)
                    {
                        continue;
                    }

                    foreach (EStatusFuncEvent item in crse.statusFuncEventList[StatusFuncType.LoseLifeDefend])
                    {
                        if (Status.IsExecuteEvent(item, launcher))
                        {
                            float par1 = item.Paramet1.ToFloat();
                            int par2 = 0;
                            // releaseSkillId may end up 0 here. That is checked in the firing
                            // condition, not in the early return.
                            Utility.TryToInt(item.Paramet2, out par2);
                            string par3 = item.Paramet3;
                            if ((!string.IsNullOrEmpty(par3) && par3 != attackType) || (specifyRate != 0f && specifyRate <= par1))
                            {
                                continue;
                            }
                            if (specifyRate == 0f)
                            {
                                specifyRate = par1;
                                cRes = crse;
                                releaseSkillId = par2;
                            }
                            else if (specifyRate > par1)
                            {
                                specifyRate = par1;
                                cRes = crse;
                                releaseSkillId = par2;
                            }
                        }
                    }
                }
            }
            // Unlike the value-based version, a zero releaseSkillId does not return here. Damage
            // still accumulates in loseLifeCount, but the skill never fires.
            if (cRes == null || specifyRate == 0f)
            {
                return;
            }
            cRes.loseLifeCount += Mathf.Abs(changeHP);
            // For example, with LifeLimit 800, counter 150 and changeHP -75, the counter reaches
            // 225 and curVal is 0.28125, which meets a rate of 0.25.
            curVal = (float)cRes.loseLifeCount / (float)curModel.RoleStatus.FightAttribute.LifeLimit;
            if (curVal >= specifyRate && cRes.m_CountCoolingTime <= 0f && (releaseSkillId > 0 && !IsSilenceSkill(launcher, releaseSkillId, false)))
            {
                cRes.loseLifeCount = 0;
                if (launcher.GetComponent<CharSkillCtr>().SkillBreak(releaseSkillId, launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0f, false, false, true, 0, false, false))
                {
                    ESkills skill = LBase.Get<ESkills>(releaseSkillId);
                    launcher.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill = skill.ClipName;
                    // The overshoot fraction is converted back to HP and truncated. In the
                    // example, (0.28125 - 0.25) * 800 = 25, so changeHP -75 becomes -50.
                    int preVal = curModel.RoleStatus.FightAttribute.LifeLimit;
                    int changeChgV = (int)((curVal - specifyRate) * (float)preVal);
                    changeHP += changeChgV;
                    cRes.m_CountCoolingTime = cRes.GetModel().CountCoolingTime;
                    ExcuteStatusTriggerEvent(StatusFuncType.LoseLifeDefend, launcher);
                }
            }
        }

        /// <summary>
        /// 触发能量上限
        /// </summary>
        public static int GetEnergyLimit(GameObject Launcher)
        {
            // Returns the largest Paramet1 among the EnergyLimit events, with no IsExecuteEvent
            // filter. Because the result starts at 0, it is never negative.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return 0;
            }
            int energyLimit = 0;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.EnergyLimit))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.EnergyLimit, Launcher);
                for (int c = 0; c < list.Count; c++)
                {
                    EStatusFuncEvent ef = list[c];
                    int par1 = ef.Paramet1.ToInt();
                    if (energyLimit < par1)
                    {
                        energyLimit = par1;
                    }
                }
            }
            return energyLimit;
        }

        /// <summary>
        /// 消耗所有剩余能量提高释放技能时间
        /// </summary>
        public static bool TriggerEnergyTransformTime(GameObject Launcher, CharStatusRes cRes, int skillID)
        {
            // For the given cRes, converts all current MP, plus any skillInfoList entry for
            // skillID, into duration at 28 units per second. For example, 42 + 14 = 56 gives 2
            // seconds.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return false;
            }
            if (Status.IsHaveCurStatusFunc(StatusFuncType.EnergyTransformTime, cRes))
            {
                if (!Status.IsExecuteEvent(cRes))
                {
                    return false;
                }
                ESkills sconfig = LBase.Get<ESkills>(skillID);
                float iValue = 0f;
                if (charInstanceModel.skillInfoList.ContainsKey(skillID))
                {
                    iValue = (float)(charInstanceModel.RoleStatus.CurMP + charInstanceModel.skillInfoList[skillID]) / 28f;
                }
                else
                {
                    iValue = (float)charInstanceModel.RoleStatus.CurMP / 28f;
                }
                // MP is emptied in full even when the 3.5-second cap cuts the duration. For
                // example, 140 MP would give 5 seconds but is capped at 3.5. m_CurLastTime is
                // overwritten, not extended.
                charInstanceModel.RoleStatus.CurMP = 0.0;
                cRes.m_CurLastTime = iValue;
                cRes.m_CurLastTime = Mathf.Min(cRes.m_CurLastTime, 3.5f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 车类技能参数(接近车辆攻击过之后提高释放速度,接近车辆攻击过之后能量增益)
        /// </summary>
        public static float GetReplisomeState(GameObject Launcher, int type)
        {
            // Sums three values over the executable ReplisomeState events: Paramet1 as speed,
            // Paramet2 as energy, and Paramet3 (read with TryToFloat) as attack. All three are
            // computed on every call, and type picks one to return.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return 0f;
            }
            float speed = 0f, energyAdd = 0f, attackAdd = 0f;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.ReplisomeState))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.ReplisomeState, Launcher);
                for (int c = 0; c < list.Count; c++)
                {
                    if (Status.IsExecuteEvent(list[c], Launcher))
                    {
                        float par1 = list[c].Paramet1.ToFloat();
                        float par2 = list[c].Paramet2.ToFloat();
                        float par3 = 0;
                        Utility.TryToFloat(list[c].Paramet3, out par3);
                        attackAdd += par3;
                        speed += par1;
                        energyAdd += par2;
                    }
                }
            }
            // type 1 returns speed and 2 returns energy; every other value, including 0, returns
            // attackAdd.
            if (type == 1)
            {
                return speed;
            }
            else if (type == 2)
            {
                return energyAdd;
            }
            else
            {
                return attackAdd;
            }
        }

        /// <summary>
        /// 车类技能持续时间加长（接近车辆攻击过之后持续时间增加）
        /// </summary>
        public static float GetReplisomeAddTime(GameObject Launcher, GameObject replisomeObj)
        {
            // Sums Paramet1 over the executable ReplisomeAddLastTime events.
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return 0f;
            }
            float addTime = 0f;
            if (charInstanceModel.IsHaveCurrentStatus(StatusFuncType.ReplisomeAddLastTime))
            {
                List<EStatusFuncEvent> list = Status.GetCurrentStatusFuncEventList(StatusFuncType.ReplisomeAddLastTime, Launcher);
                for (int c = 0; c < list.Count; c++)
                {
                    if (Status.IsExecuteEvent(list[c], Launcher))
                    {
                        float par1 = list[c].Paramet1.ToFloat();
                        addTime += par1;
                    }
                }
            }
            // A positive total also runs the ReplisomeAddLastTime trigger events with replisomeObj
            // as an argument, so this getter has side effects.
            if (addTime > 0f)
            {
                Status.ExcuteStatusTriggerEvent(StatusFuncType.ReplisomeAddLastTime, Launcher, replisomeObj);
            }
            return addTime;
        }

        /// <summary>
        /// 释放车类技能触发效果
        /// </summary>
        public static List<GameObject> GetTriggerReplisomeEventObjs(GameObject Launcher, CharStatusRes cRes)
        {
            // Chooses which of the launcher's special replisomes the ReplisomeTriggerEvent
            // functions on cRes apply to.
            List<GameObject> list = new List<GameObject>();
            CharInstanceModel charInstanceModel = Launcher.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                return list;
            }
            List<GameObject> replisomeList = charInstanceModel.GetSpecialReplisomeList();
            if (replisomeList.Count > 0)
            {
                List<EStatusFuncEvent> flist = cRes.statusFuncEventList[StatusFuncType.ReplisomeTriggerEvent];
                bool isContinue = false;
                // Any event with Paramet1 true selects every replisome. In that case the list
                // returned by GetSpecialReplisomeList is itself returned instead of a new one.
                for (int m = 0; m < flist.Count; m++)
                {
                    bool jx = flist[m].Paramet1.ToBool();
                    if (jx)
                    {
                        isContinue = true;
                        break;
                    }
                }
                if (!isContinue)
                {
                    // Otherwise each event's Paramet2 selects either the near-attack replisomes
                    // (true) or the rest (false). The results are merged without duplicates, so
                    // events with both values together select every replisome.
                    for (int i = 0; i < flist.Count; i++)
                    {
                        bool jx = flist[i].Paramet2.ToBool();
                        for (int k = 0; k < replisomeList.Count; k++)
                        {
                            if (jx && replisomeList[k].GetComponent<ReplisomeObj>().isNearAttackReplisome && !list.Contains(replisomeList[k]))
                            {
                                list.Add(replisomeList[k]);
                            }
                            else if (!jx && !replisomeList[k].GetComponent<ReplisomeObj>().isNearAttackReplisome && !list.Contains(replisomeList[k]))
                            {
                                list.Add(replisomeList[k]);
                            }
                        }
                    }
                }
                else
                {
                    list = replisomeList;
                }
            }
            return list;
        }

        /// <summary>
        /// 获取当前连击数
        /// </summary>
        public static int GetCharComboCount(GameObject Recevier)
        {
            // Picks the ComboCount status with the longest configured LastTime (the first wins
            // ties). Returns its stack count while its remaining time is positive, and 0
            // otherwise.
            List<CharStatusRes> list = Status.GetCharStatusInfo(StatusFuncType.ComboCount, Recevier);
            if (list.Count > 0)
            {
                CharStatusRes charStatusRes = list[0];
                for (int i = 1; i < list.Count; i++)
                {
                    if (charStatusRes.GetModel().LastTime < list[i].GetModel().LastTime)
                    {
                        charStatusRes = list[i];
                    }
                }
                if (charStatusRes != null && charStatusRes.m_CurLastTime > 0f)
                {
                    return charStatusRes.m_AddBufferCount;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取连击计数有效时间
        /// </summary>
        public static float GetCharComboValidTime(GameObject Recevier)
        {
            // Uses the same selection as GetCharComboCount, but returns the remaining
            // m_CurLastTime, or 0 when that time has expired.
            List<CharStatusRes> list = Status.GetCharStatusInfo(StatusFuncType.ComboCount, Recevier);
            if (list.Count > 0)
            {
                CharStatusRes charStatusRes = list[0];
                for (int i = 1; i < list.Count; i++)
                {
                    if (charStatusRes.GetModel().LastTime < list[i].GetModel().LastTime)
                    {
                        charStatusRes = list[i];
                    }
                }
                if (charStatusRes != null && charStatusRes.m_CurLastTime > 0f)
                {
                    return charStatusRes.m_CurLastTime;
                }
            }
            return 0f;
        }

        public static void ShowComboPoint(GameObject Launcher, int id)
        {
        }

        /// <summary>
        /// 是否反震被沉默了
        /// </summary>
        public static bool IsSilenceReboundKnife(GameObject Recevier, bool IsJudgeCurrentMotion)
        {
            // If the receiver's name equals LPlayerStatus.CurrentPlayer, any Silence event returns
            // true at once, without checking flags or applying a status.
            bool isJx = false;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.Silence, Recevier);
            if (list.Count > 0)
            {
                if (Recevier.name == LPlayerStatus.CurrentPlayer)
                {
                    return true;
                }
                // Otherwise the first Silence event with Paramet1 true makes the result true. When
                // IsJudgeCurrentMotion is set and Paramet3 parses to a positive ID, that status is
                // applied by the receiver to itself. Later events are not examined.
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent ef = list[i];
                    bool jx = Utility.ToBool(ef.Paramet1);
                    if (jx)
                    {
                        isJx = true;
                        if (IsJudgeCurrentMotion)
                        {
                            int triggerSkillId = 0;
                            Utility.TryToInt(ef.Paramet3, out triggerSkillId);
                            if (triggerSkillId > 0)
                            {
                                AddStatusToChar(Recevier, Recevier, triggerSkillId);
                            }
                        }
                        break;
                    }
                }
            }
            return isJx;
        }

        /// <summary>
        /// 是否防御技能被沉默了
        /// </summary>
        private static bool IsSilenceDefendSkill(GameObject Recevier, bool IsJudgeCurrentMotion)
        {
            // Mirrors IsSilenceReboundKnife, but keys on Paramet2 instead of Paramet1. Paramet3
            // likewise names the status that is applied to the receiver itself when
            // IsJudgeCurrentMotion is set.
            bool isDx = false;
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.Silence, Recevier);
            if (list.Count > 0)
            {
                if (Recevier.name == LPlayerStatus.CurrentPlayer)
                {
                    return true;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    EStatusFuncEvent ef = list[i];
                    bool dx = Utility.ToBool(ef.Paramet2);
                    if (dx)
                    {
                        isDx = true;
                        if (IsJudgeCurrentMotion)
                        {
                            int triggerSkillId = 0;
                            Utility.TryToInt(ef.Paramet3, out triggerSkillId);
                            if (triggerSkillId > 0)
                            {
                                AddStatusToChar(Recevier, Recevier, triggerSkillId);
                            }
                        }
                        break;
                    }
                }
            }
            return isDx;
        }
    }
}
