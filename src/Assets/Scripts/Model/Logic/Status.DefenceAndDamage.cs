/*
 * Applies the defensive and damage-changing effects of a character's active statuses during
 * combat: blocking, knife rebound, reflected damage, HP and MP steal, stealth, energy-cost
 * reduction, damage bonus and reduction, HP-based triggers and skill area scaling. Each method
 * reads the status function events of one type from a character through
 * GetCurrentStatusFuncEventList or GetCharStatusInfo, mostly filters them with IsExecuteEvent, and
 * reads its settings from the string fields Paramet1 to Paramet4. Several methods write default
 * values back into those fields when they are empty, so the shared event data changes for later
 * calls and for other methods reading the same event. Where a cooldown is used, it lives on
 * CharStatusRes.m_CountCoolingTime and is reset to the model's CountCoolingTime when the effect
 * fires.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public partial class Status
    {
        /// <summary>
        /// Decides whether the receiver's defend status blocks an attack from the launcher, using
        /// only the first DefendSkill event. Paramet1 names a skill the receiver casts, Paramet2 is
        /// a skill id used to break the receiver's current combo, Paramet3 turns the facing check
        /// on or off (defaulting to true, which is stored back), and Paramet4 filters attack types.
        /// Returns true only when the defence fired and the break succeeded; a defence that fires
        /// without a successful break still resets the cooldown but returns false.
        /// </summary>
        public static bool DefendSkill(GameObject Recevier, GameObject Launcher, string attackType)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.DefendSkill, Recevier);
            if (list.Count == 0)
            {
                return false;
            }
           
            EStatusFuncEvent eventInfo = list[0];

            string skillBreak = eventInfo.Paramet1;
            int Paramet2 = 0;
            Utility.TryToInt(eventInfo.Paramet2, out Paramet2);

            bool trigger = false; ;
            if (!IsExecuteEvent(eventInfo, Recevier))
            {
                return trigger;
            }

            if (string.IsNullOrEmpty(eventInfo.Paramet3))
            {
                eventInfo.Paramet3 = "TRUE";
            }
           
            bool byBack = Utility.ToBool(eventInfo.Paramet3);

            // A Boss launcher is always defended against, whatever the facing; for any other
            // launcher with the facing check on, JudgeFoward must report the forward relation
            // between launcher and receiver.
            if (Launcher.GetComponent<CharCtr>() != null && Launcher.GetComponent<CharCtr>().roleEntity != null
                && Launcher.GetComponent<CharCtr>().roleEntity.Type == CharType.Boss)
            {
                trigger = true;
            }
            else
            {
                if (byBack)
                {
                    if (JudgeFoward(Launcher, Recevier, DirectionType.Forward))
                    {
                        trigger = true;
                    }
                }
                else
                {
                    trigger = true;
                }
            }

            if (trigger)
            {
                // An empty Paramet4 accepts every attack type; otherwise the match is a substring
                // test, so any Paramet4 that contains the attackType text passes.
                if ((!string.IsNullOrEmpty(eventInfo.Paramet4) && eventInfo.Paramet4.Contains(attackType)) || string.IsNullOrEmpty(eventInfo.Paramet4))
                {
                    CharStatusRes statusRes = GetCurrentCharStatusInfo(eventInfo, Recevier);
                    if (statusRes != null)
                    {
                        // The defence fires only when both the trigger delay and the cooldown have
                        // run out; while either is still running, the status is only flagged
                        // through m_isTrigger and false is returned.
                        if (statusRes.TriggerDelayTime <= 0f && statusRes.m_CountCoolingTime <= 0f)
                        {
                            // 冷却完成后更改这个状态的冷却时间
                            if (Launcher.GetComponent<CharCtr>().GetCharStateParams().MoveState.HaveMoveXState())
                            {
                                Launcher.GetComponent<CharCtr>().CancelForceMove(true, true);
                            }

                            // Only a non-boss launcher has its combo ended and is forced into the
                            // StandBy state on layer 0; a boss launcher's skill and animation are
                            // left as they are.
                            if (Launcher.GetComponent<CharCtr>() != null && Launcher.GetComponent<CharCtr>().roleEntity != null
                                && Launcher.GetComponent<CharCtr>().roleEntity.Type != CharType.Boss)
                            {
                                Launcher.GetComponent<CharSkillCtr>().OnSkillEnds(null,true);//防御之前先重置自己的连击状态
                                Launcher.GetComponent<Animator>().Play("StandBy", 0);
                            }

                            // The Paramet1 skill runs on the receiver through its
                            // CharActionCallBacks, with the receiver's role name and
                            // OtherWeaponID, before any combo break.
                            if (!string.IsNullOrEmpty(skillBreak))
                            {
                                LCharSkillExecutor.Executor(Recevier.GetComponent<CharActionCallBacks>(),
                                    Recevier.GetComponent<CharCtr>().m_RoleName, skillBreak, 0, 1,
                                    Recevier.GetComponent<CharCtr>().OtherWeaponID);
                            }

                            bool isSkillBreak = false;
                            // Skill ids 1 and 2 and non-positive values never break the receiver's
                            // combo, and a silenced skill is skipped; when SkillBreak succeeds,
                            // that skill's clip name is kept as the current defend skill.
                            if (Paramet2 != 1 && Paramet2 != 2
                                && Paramet2 > 0 && !IsSilenceSkill(Recevier, Paramet2, false))
                            {
                                // 打断连击
                                isSkillBreak = Recevier.GetComponent<CharSkillCtr>().SkillBreak(Paramet2,
                                    Recevier.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0f, false, false,
                                    true);
                                if (isSkillBreak)
                                {
                                    ESkills curSkill = LBase.Get<ESkills>(Paramet2);
                                    Recevier.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill =
                                        curSkill.ClipName;
                                }
                            }

                            // The cooldown reset and the trigger event happen whenever the defence
                            // fires, whether or not the break succeeded.
                            statusRes.m_CountCoolingTime = statusRes.GetModel().CountCoolingTime;

                            ExcuteStatusTriggerEvent(StatusFuncType.DefendSkill, Recevier);
                            return isSkillBreak;
                        }
                        else
                        {
                            statusRes.m_isTrigger = true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles the launcher's ReboundKnife status, reading only the first event: Paramet1 names
        /// the animation the receiver is forced into, and Paramet2 turns the facing check on or
        /// off, defaulting to true and stored back. The return value reflects only the execute and
        /// facing checks, so it can be true for an attack that is not near even though nothing was
        /// played.
        /// </summary>
        public static bool TriggerReboundKnife(GameObject Launcher,  GameObject Recevier, string type)
        {
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, Launcher);
            if (list.Count == 0)
            {
                return false;
            }

            bool isTrigger = false;
            if (!IsExecuteEvent(list[0], Launcher))
            {
                return isTrigger;
            }

            string skillBreak = list[0].Paramet1;

            if (string.IsNullOrEmpty(list[0].Paramet2))
            {
                list[0].Paramet2 = "TRUE";
            }

            bool byBack = Utility.ToBool(list[0].Paramet2);
            if (byBack)
            {
                if (JudgeFoward(Launcher, Recevier, DirectionType.Forward))
                {
                    isTrigger = true;
                }
            }
            else
            {
                isTrigger = true;
            }

            if (isTrigger)
            {
                // Only near attacks have an effect, and only a receiver tagged Player is
                // interrupted: its skill is ended, its forced movement cancelled and the chosen
                // animation played on layer 0, with Ukemi used when Paramet1 is empty. The trigger
                // event fires for any near attack.
                if (type == AttackDistanceType.Near.ToString())
                {
                    if (Recevier.tag == "Player")
                    {
                        JudgeFoward(Launcher, Recevier, DirectionType.Forward);

                        Recevier.GetComponent<CharSkillCtr>().OnSkillEnds(null);

                        Recevier.GetComponent<CharCtr>().CancelForceMove(true, true);

                        if (string.IsNullOrEmpty(skillBreak))
                        {
                            // 头晕
                            skillBreak = "Ukemi";
                        }

                        Recevier.GetComponent<Animator>().Play(skillBreak, 0);
                    }

                    ExcuteStatusTriggerEvent(StatusFuncType.ReboundKnife, Launcher);
                }
            }
            return isTrigger;
        }

        /// <summary>
        /// Returns the fraction by which the energy cost of currentSkillID is reduced for the
        /// receiver, capped at 0.95. Events are filtered first, then combined: values flagged as
        /// additive in Paramet2 are summed into one total, the other values stay separate, and the
        /// largest entry wins.
        /// </summary>
        public static float GetSkillEnergyDeratePerent(GameObject Recevier, int currentSkillID)
        {

            float TotalPer = 0f;

            // 能量消耗减免时，需先区分该状态事件是否拥有技能检查参数
            List<EStatusFuncEvent> list = new List<EStatusFuncEvent>();
            List<EStatusFuncEvent> fooList = GetCurrentStatusFuncEventList(StatusFuncType.SkillEnergyDerate, Recevier.gameObject);
            foreach (var fooStatusFunc in fooList)
            {
              
                // Paramet1 holds the skill id the reduction applies to; an empty value is stored
                // as 0, which matches every skill in the non-table branch.
                if (string.IsNullOrEmpty(fooStatusFunc.Paramet1))
                {
                    fooStatusFunc.Paramet1 = "0";
                }
                int SkillID = Utility.ToInt(fooStatusFunc.Paramet1);
                bool isTable = false;
                Utility.TryToBool(fooStatusFunc.Paramet3, out isTable);
                
                // 判断一下这个事件是不是装备触发出来的攻击技能消耗减免，如果是则需要判断此时攻击技能索引
                if (isTable)
                {
                    // When Paramet3 is true, the event ignores its own skill id and applies only
                    // if the current skill is in the receiver's cast list with command id 3, 4, 9
                    // or 12; a skill missing from that list gets no reduction from this event.
                    IMRoleSkillCast foo = Recevier.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == currentSkillID);
                    if (foo != null)
                    {
                        int cmdType = foo.CommandID;
                        
                        if ((cmdType == 3 || cmdType == 4 || cmdType == 9 || cmdType == 12) && !list.Contains(fooStatusFunc))
                        {
                            list.Add(fooStatusFunc);
                        }
                    }
                }
                else
                {
                    // Otherwise the event applies when its skill id equals the current skill or is
                    // 0.
                    if (SkillID == currentSkillID || SkillID == 0)
                    {
                        list.Add(fooStatusFunc);
                    }
                }
            }
            // 技能能量消耗
            List<float> listPer = new List<float>(); ;
            foreach (var item in list)
            {
                CharStatusRes statusRes = GetCurrentCharStatusInfo(item, Recevier);
                // This IsExecuteEvent overload takes the status record rather than the event, so
                // the check is made per status.
                if (statusRes != null && IsExecuteEvent(statusRes))
                {
                    bool isTotal = false;
                    if (!string.IsNullOrEmpty(item.Paramet2))
                    {
                        isTotal = Utility.ToBool(item.Paramet2);
                    }
                    
                    if (isTotal)
                    {
                        TotalPer += statusRes.StatusScale.EnergyConsumeDeratePerent;
                    }
                    else
                    {
                        listPer.Add(statusRes.StatusScale.EnergyConsumeDeratePerent);
                    }   
                }
            }
            // Worked example: additive values 0.2 and 0.3 give a total of 0.5, a separate value of
            // 0.4 sits beside it, and the result is max(0.4, 0.5) = 0.5; a total of 1.2 would be
            // cut to 0.95. The total joins the list only when positive, and with no matching
            // events the method returns 0.
            if (TotalPer > 0)
            {
                listPer.Add(TotalPer);
            }
            if (listPer.Count > 0)
            {
                TotalPer = listPer.Max();
            }

            if (TotalPer > 0.95f)
            {
                TotalPer = 0.95f;
            }
            return TotalPer;
        }

        /// <summary>
        /// Returns the stealth damage multiplier from the launcher's Hide status, or 1 when the
        /// facing check fails or no Hide event exists. A first pass looks for an event whose
        /// Paramet1 skill id matches currentSkillID and takes its Paramet3 value; failing that, the
        /// result is the largest Paramet2 among executable events.
        /// </summary>
        public static float GetHideEffectPerent(GameObject launcher, GameObject Recevier, int currentSkillID, string attackType, float currentDamage)
        {
            if (!IsJudgeForward(StatusFuncType.Hide, launcher, Recevier))
            {
                return 1f;
            }
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.Hide, launcher);

            if (list.Count == 0)
            {
                return 1f;
            }
            float currentPerent = 0f;
            float maxDerate = 0f;
            bool findHideDamage = false;

            foreach (EStatusFuncEvent item in list)
            {

                if (IsExecuteEvent(item, launcher))
                {
                    // 检查是否是技能隐身比例  
                    if (string.IsNullOrEmpty(item.Paramet1))
                    {
                        item.Paramet1 = "0";
                    }

                    // 技能序列寻找
                    if (!string.IsNullOrEmpty(item.Paramet2) && item.Paramet2 != "0" && !string.IsNullOrEmpty(item.Paramet3) && item.Paramet3 != "0")
                    {
                        if (string.IsNullOrEmpty(item.Paramet4))
                        {
                            item.Paramet4 = "0";
                        }

                        int skillID = Utility.ToInt(item.Paramet1);
                        float noHitHide = Utility.ToFloat(item.Paramet2);
                        float hitHide = Utility.ToFloat(item.Paramet3);

                        if (maxDerate < Utility.ToFloat(item.Paramet4))
                        {
                            maxDerate = Utility.ToFloat(item.Paramet4);
                        }

                        currentPerent = noHitHide;
                       
                        // The first matching event ends the search, so when several events name
                        // the same skill the earliest in the list decides.
                        if (skillID > 0 && currentSkillID == skillID)
                        {
                            currentPerent = hitHide;
                            findHideDamage = true;
                            break;
                        }  
                    }
                }
            }

            

            // 常规技能度差值遍历
            if (!findHideDamage)
            {
               
                // The fallback pass starts again from 0, so the value left by the first pass is
                // discarded, and if no event passes IsExecuteEvent the method returns 0 rather
                // than 1. Worked example: event A with Paramet1 101, Paramet2 0.5 and Paramet3 2,
                // plus event B with an empty Paramet2, gives 2 for skill 101 and max(0.5, 1) = 1
                // for any other skill.
                currentPerent = 0;
                foreach (EStatusFuncEvent item in list)
                {
                    if (IsExecuteEvent(item, launcher))
                    {
                        // An empty or "0" Paramet2 is stored back as "1"; on later calls this also
                        // lets such an event enter the skill match when its Paramet3 is set.
                        if (string.IsNullOrEmpty(item.Paramet2) || item.Paramet2 == "0")
                        {
                            item.Paramet2 = "1";
                        }
                       
                        float deratePerent = Utility.ToFloat(item.Paramet2);

                        if (currentPerent < deratePerent)
                        {
                            currentPerent = deratePerent;
                        }
                    }       
                }
            }
          
          
            return currentPerent;
        }

        /// <summary>
        /// Decides whether the launcher's Hide status is cleared after a hit of currentDamage.
        /// maxDerate is the largest Paramet4 among the executable Hide events, with empty values
        /// stored back as 0, and it serves as the damage threshold below.
        /// </summary>
        public static void ClearHideStatus(GameObject launcher, GameObject Recevier, string attackType, float currentDamage)
        {
            if (!IsJudgeForward(StatusFuncType.Hide, launcher, Recevier))
            {
                return;
            }

            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.Hide, launcher);
            if (list.Count == 0)
            {
                return;
            }

            bool bHaveHide = false;
            float maxDerate = 0;
            foreach (EStatusFuncEvent item in list)
            {
                if (IsExecuteEvent(item, launcher))
                {
                    bHaveHide = true;
                   
                    if (string.IsNullOrEmpty(item.Paramet4))
                    {
                        item.Paramet4 = "0";
                    }

                    if (maxDerate < Utility.ToFloat(item.Paramet4))
                    {
                        maxDerate = Utility.ToFloat(item.Paramet4);
                    }
                }
            }

            if (bHaveHide)
            {
                // 计算加伤比例，扣除后
                float fooDamagePart = 0f;
                // fooDamagePart sums the negative Paramet2 values of Hide events held by the
                // launcher's DamageAdd statuses whose Paramet1 matches attackType or is empty;
                // positive values are ignored. An empty Paramet1 is treated as None only locally,
                // while an empty Paramet2 is stored back as 0.
                List<CharStatusRes> curDamageStatusList = GetCharStatusInfo(StatusFuncType.DamageAdd, launcher);
                for (int i = 0; i < curDamageStatusList.Count; i++)
                {
                    // Only DamageAdd statuses that did not come from a passive skill
                    // (PassiveSkillID 0) and hold Hide events count here.
                    if (curDamageStatusList[i].PassiveSkillID == 0 && curDamageStatusList[i].statusFuncEventList.ContainsKey(StatusFuncType.Hide))
                    {
                        foreach (EStatusFuncEvent fooEvent in curDamageStatusList[i].statusFuncEventList[StatusFuncType.Hide])
                        {
                            if (IsExecuteEvent(fooEvent, launcher))
                            {
                                string Paramet1 = fooEvent.Paramet1;
                                if (string.IsNullOrEmpty(Paramet1))
                                {
                                    Paramet1 = "None";
                                }
                                if (string.IsNullOrEmpty(fooEvent.Paramet2))
                                {
                                    fooEvent.Paramet2 = "0";
                                }

                                float fooParamet2 = Utility.ToFloat(fooEvent.Paramet2);

                                if (attackType == Paramet1 || Paramet1 == "None")
                                {
                                    if (fooParamet2 < 0)
                                    {
                                        fooDamagePart += fooParamet2;
                                    }
                                }
                            }
                        }
                    }
                }
            
                // 根据条件检查消除
                if (Mathf.Abs(fooDamagePart) > 0)
                {

                    // With such a negative part present, Hide is cleared only by a hit larger in
                    // magnitude than maxDerate: with maxDerate 100, a hit of 80 keeps it and a hit
                    // of 150 clears it. Without one, any executable Hide event leads to clearing
                    // on every call.
                    if (Mathf.Abs(currentDamage) > maxDerate)
                    {
                        ClearCurrentStatusFuncEventList(StatusFuncType.Hide, launcher);
                    }         
                }
                else
                {
                    ClearCurrentStatusFuncEventList(StatusFuncType.Hide, launcher);
                }
            }

           

        }


        /// <summary>
        /// Moves MP or HP from the receiver to the launcher for a steal status type. Paramet1 of
        /// every executable event is summed into one percentage, with empty values stored back as
        /// 0, and a sum of exactly 0 ends the call. The amount moved is the floor of the absolute
        /// product, so an attack of 250 with events of 0.1 and 0.05 moves floor(37.5) = 37 points.
        /// </summary>
        public static void TriggerStealEffect(StatusFuncType type, GameObject Launcher, GameObject Recevier, float attackValue)
        {
            if (!IsJudgeForward(type, Launcher, Recevier))
            {
                return;
            }
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(type, Launcher);

            if (list.Count == 0)
            {
                return;
            }

            float currentPerent = 0f;

            foreach (EStatusFuncEvent item in list)
            {
                if (IsExecuteEvent(item, Launcher))
                {
                    if (string.IsNullOrEmpty(item.Paramet1))
                    {
                        item.Paramet1 = "0";
                    }
                    currentPerent += Utility.ToFloat(item.Paramet1);
                }
            }

            if (currentPerent == 0)
            {
                return;
            }

            CharInstanceModel recevierModel = Recevier.GetComponent<CharInstanceModel>();
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();

            attackValue = attackValue * currentPerent;
            attackValue = Mathf.Abs(attackValue);
            int changeValue = (int)Mathf.Floor(attackValue);

            // MP is clamped at 0 on the receiver and at EnergyLimit on the launcher, so the amount
            // the receiver loses and the amount the launcher gains can differ.
            if (type == StatusFuncType.StealMP)
            {
                recevierModel.RoleStatus.CurMP -= changeValue;
                recevierModel.RoleStatus.CurMP = Mathf.Max(0, (float)recevierModel.RoleStatus.CurMP);

                launcherModel.RoleStatus.CurMP += changeValue;
                launcherModel.RoleStatus.CurMP = Mathf.Min(launcherModel.RoleStatus.FightAttribute.EnergyLimit, (float)launcherModel.RoleStatus.CurMP);
            }
            else if (type == StatusFuncType.StealHP)
            {
                // HP goes through AddCurHP on both sides with no clamping in this method, and an
                // HpFace popup is shown at each character, negative for the receiver and positive
                // for the launcher.
                recevierModel.RoleStatus.AddCurHP(-changeValue);

                launcherModel.RoleStatus.AddCurHP(changeValue);

                SkillEventsAct.HpFace(1, recevierModel.transform.position, -changeValue, false, recevierModel.gameObject);
    
                SkillEventsAct.HpFace(3, Launcher.transform.position, changeValue, false, launcherModel.gameObject);
            }


            // The effect always comes from the first event's Paramet2 and its status record, even
            // when that event did not pass IsExecuteEvent, and it plays for any type, including
            // ones that moved nothing.
            CharStatusRes statusRes = GetCurrentCharStatusInfo(list[0], Launcher);
            PlayStatusEffect(Launcher, list[0].Paramet2, statusRes.MoldeID, statusRes.effPositionType, statusRes.m_AddBufferCount);



        }

         /// <summary>
         /// Reflects damage onto the launcher from the receiver's Rebound status; the facing check
         /// takes receiver and launcher in swapped order because the events are read from the
         /// receiver. Each executable event adds the receiver's weapon attack value when Paramet3
         /// is true; otherwise it adds a flat Paramet1 plus Paramet4 times attackDamage when
         /// Paramet2 is empty or contains the attack type.
         /// </summary>
         public static void TriggerRebound(GameObject Launcher, GameObject Recevier, string type, int attackDamage)
        {
            if (!IsJudgeForward(StatusFuncType.Rebound, Recevier, Launcher))
            {
                return;
            }
            List<EStatusFuncEvent> list = GetCurrentStatusFuncEventList(StatusFuncType.Rebound, Recevier);

            if (list.Count == 0)
            {
                return;
            }

            float currentPerent = 0f;
           
            foreach (EStatusFuncEvent item in list)
            {
                if (IsExecuteEvent(item, Recevier))
                {
                    if (string.IsNullOrEmpty(item.Paramet1))
                    {
                        item.Paramet1 = "0";
                    }
                    bool TempRebound = false;
                    Utility.TryToBool(item.Paramet3, out TempRebound);
                    if (TempRebound)
                    {
                        // With Paramet3 set, Paramet2 and the attack type are not checked, and the
                        // first equipment in the Weapon slot supplies the value.
                        IMRoleEquipment TempEquip = Recevier.GetComponent<CharInstanceModel>().RoleStatus.EquipmentList.FirstOrDefault(e => e.Slot == EquipmentSlot.Weapon);
                        currentPerent += TempEquip.GetAttackValue();
                    }
                    else
                    {

                        if (string.IsNullOrEmpty(item.Paramet2) || item.Paramet2.Contains(type))
                        {
                            currentPerent += Utility.ToFloat(item.Paramet1);
                            // Worked example: Paramet1 20 and Paramet4 0.1 against a 300-damage
                            // hit add 20 + 30 = 50 to the reflected amount, and several events
                            // stack.
                            currentPerent += Utility.ToFloat(item.Paramet4) * attackDamage;
                        }
                    }
                }
            }

            if (currentPerent == 0)
            {
                return;
            }

           
            
            // An invincible launcher takes no reflected damage; this is checked only after the
            // amount is known to be non-zero.
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();

            // 检测当前无敌状态
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.Invincible))
            {
                return;
            }

            // The reflected amount is truncated to an int before AddCurHP. The popup appears on
            // the first child part with a positive CurrentScale; otherwise it appears at the
            // launcher's position, raised by half its BoxCollider height when it has one. The
            // popup flag is set only for launchers tagged Player.
            CharPartCtr[] charParts = Launcher.GetComponentsInChildren<CharPartCtr>();

            if (charParts != null)
            {
                if (charParts.Length > 0 && charParts.Any(p => p.CurrentScale > 0))
                {
                    CharPartCtr charPart = charParts.First(p => p.CurrentScale > 0);
                    launcherModel.RoleStatus.AddCurHP((int)-currentPerent);
                    SkillEventsAct.HpFace(1, charPart.gameObject.transform.position, (int)-currentPerent, Launcher.tag == "Player" ? true : false, charPart.gameObject);
                }
                else
                {
                    launcherModel.RoleStatus.AddCurHP((int)-currentPerent);
                    Vector3 emmitPoint = Launcher.transform.position;
                    if (Launcher.GetComponent<BoxCollider>())
                    {
                        emmitPoint += new Vector3(0, Launcher.GetComponent<BoxCollider>().size.y * 0.5f, 0);
                    }
                    SkillEventsAct.HpFace(1, emmitPoint, (int)-currentPerent, Launcher.tag == "Player" ? true : false, launcherModel.gameObject);
                }
            }
            else
            {
                launcherModel.RoleStatus.AddCurHP((int)-currentPerent);
                Vector3 emmitPoint = Launcher.transform.position;
                if (Launcher.GetComponent<BoxCollider>())
                {
                    emmitPoint += new Vector3(0, Launcher.GetComponent<BoxCollider>().size.y * 0.5f, 0);
                }
                SkillEventsAct.HpFace(1, emmitPoint, (int)-currentPerent, Launcher.tag == "Player" ? true : false, launcherModel.gameObject);
            }
        }

        /// <summary>
        /// Raises outgoing damage from the launcher's bonus statuses and returns the new value. The
        /// input is returned unchanged only when both the DamageAdd and the
        /// DamageAddBaseOnArmorType facing checks fail; once either passes, both bonus types are
        /// summed into one factor that is applied once.
        /// </summary>
        public static int TriggerDamageAdd(GameObject Launcher, GameObject Recevier, int damage, int skillID)
        {
            if (!IsJudgeForward(StatusFuncType.DamageAdd, Launcher, Recevier) && !IsJudgeForward(StatusFuncType.DamageAddBaseOnArmorType, Launcher, Recevier))
            {
                return damage;
            }
            float foo = 0f;
            int currentDamage = damage;
            float fooDamageBaseOnArmor = 0f;
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel != null)
            {
                // 伤害加成 list, 伤害加值，可以叠加效果
                if (launcherModel.IsHaveCurrentStatus(StatusFuncType.DamageAdd))
                {
                    foreach (EStatusFuncEvent item in GetCurrentStatusFuncEventList(StatusFuncType.DamageAdd, Launcher))
                    {
                        if (IsExecuteEvent(item, Launcher))
                        {
                            CharStatusRes statusRes = GetCurrentCharStatusInfo(item, Launcher);

                            
                            string Paramet1 = item.Paramet1;
                            if (string.IsNullOrEmpty(Paramet1))
                            {
                                Paramet1 = "0";
                            }
                            if (string.IsNullOrEmpty(item.Paramet2))
                            {
                                item.Paramet2 = "0";
                            }
                            float Paramet2 = Utility.ToFloat(item.Paramet2);
                            int Paramet1Int = Utility.ToInt(Paramet1);
                            // Paramet1 is a skill id filter where 0 or empty matches every skill.
                            // Only positive Paramet2 values count here, multiplied by
                            // m_AddBufferCount, while negative ones are used by TriggerDamageDrate
                            // on the receiver side.
                            if (Paramet1Int == 0 || skillID == Paramet1Int)
                            {
                                if(Paramet2>0){

                                    foo += Paramet2*statusRes.m_AddBufferCount;
                                }
                        
                            }   
                        }
                    }

                }

                if (launcherModel.IsHaveCurrentStatus(StatusFuncType.DamageAddBaseOnArmorType))
                {
                    List<EStatusFuncEvent> bufferList = GetCurrentStatusFuncEventList(StatusFuncType.DamageAddBaseOnArmorType, Launcher);
                    // Armor bonuses skip IsExecuteEvent and m_AddBufferCount: a Paramet1 that is
                    // empty, "0" or equal to the receiver's ArmorType name adds Paramet2 once per
                    // event.
                    for (int k = 0; k < bufferList.Count; k++)
                    {
                        EStatusFuncEvent fooStatusFunc = bufferList[k];
                        string Paramet1 = fooStatusFunc.Paramet1;
                        float Paramet2 = Utility.ToFloat(fooStatusFunc.Paramet2);
                        string fooArmorType = Recevier.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.ArmorType.ToString();
                        if (string.IsNullOrEmpty(Paramet1) || Paramet1 == "0" || Paramet1 == fooArmorType)
                        {
                            fooDamageBaseOnArmor += Paramet2;
                        }
                    }
                }
            }

          


            foo += fooDamageBaseOnArmor;

            // Worked example: damage 200 with Paramet2 0.1 at an m_AddBufferCount of 3 gives 0.3,
            // plus 0.2 from armor makes 0.5, so the result is 200 + 100 = 300; the cast truncates
            // toward zero.
            currentDamage += (int)(currentDamage * foo);

            return currentDamage;
        }

        /// <summary>
        /// Lowers incoming damage from the receiver's DamageAdd statuses, using only negative
        /// Paramet2 values multiplied by m_AddBufferCount; the facing check takes receiver and
        /// launcher in swapped order. A Paramet1 of "None", empty or 0 matches every skill.
        /// </summary>
        public static int TriggerDamageDrate(GameObject Launcher, GameObject Recevier, int damage, int skillID)
        {
            if (!IsJudgeForward(StatusFuncType.DamageAdd, Recevier, Launcher))
            {
                return damage;
            }

            float foo = 0f;
            int currentDamage = damage;

            // 伤害加成 list, 伤害加值，可以叠加效果
            CharInstanceModel Recevierl = Recevier.GetComponent<CharInstanceModel>();
            if (Recevierl != null && Recevierl.IsHaveCurrentStatus(StatusFuncType.DamageAdd))
            {
                foreach (EStatusFuncEvent item in GetCurrentStatusFuncEventList(StatusFuncType.DamageAdd, Recevier))
                {
                    if (IsExecuteEvent(item, Recevier))
                    {
                        CharStatusRes statusRes = GetCurrentCharStatusInfo(item, Recevier);

                        string Paramet1 = item.Paramet1;
                        if (string.IsNullOrEmpty(Paramet1) || Paramet1 == "None")
                        {
                            Paramet1 = "0";
                        }
                        if (string.IsNullOrEmpty(item.Paramet2))
                        {
                            item.Paramet2 = "0";
                        }
                        float Paramet2 = Utility.ToFloat(item.Paramet2);
                        int Paramet1Int = Utility.ToInt(Paramet1);
                        if (Paramet1Int == 0 || skillID == Paramet1Int)
                        {
                            if (Paramet2 < 0)
                            {
                                foo += Paramet2 * statusRes.m_AddBufferCount;
                            }
                        }
                    }
                }
            }

            // 伤害削减最大实际仅99%
            if (Mathf.Abs(foo) > 0.99f)
            {
                foo = -0.99f;
            }

            // Any factor beyond 0.99 in magnitude is set to -0.99. Worked example: damage 500 with
            // two entries of -0.3 gives -0.6 and 500 - 300 = 200. Truncation toward zero means 7
            // damage at -0.5 becomes 7 - 3 = 4.
            currentDamage += (int)(currentDamage * foo);

            return currentDamage;
        }

        /// <summary>
        /// Returns the largest Paramet1 among the executable events of the given type; because it
        /// starts at 0, an empty list or only negative values give 0.
        /// </summary>
        public static float GetMaxPercent(GameObject Launcher, StatusFuncType type)
        {
            float foo = 0f;
            foreach (EStatusFuncEvent item in GetCurrentStatusFuncEventList(type, Launcher))
            {
                if (IsExecuteEvent(item, Launcher))
                {
                    float fooParamet = 0;
                    Utility.TryToFloat(item.Paramet1, out fooParamet);
                    foo = System.Math.Max(foo, fooParamet);
                }
            }

            return foo;
        }


        /// <summary>
        /// Returns the smallest Paramet1 among executable MaxDamage events, with empty values
        /// stored back as 0. Zero doubles as the unset marker, so it is returned when no event
        /// applies, and a 0 entry is overwritten by the next event: for values 500, 0 and 300 the
        /// running value goes 500, then 0, then 300.
        /// </summary>
        public static int GetMaxDamage(GameObject Launcher, GameObject Recevier)
        {
            int maxDamage = 0;
            foreach (EStatusFuncEvent item in GetCurrentStatusFuncEventList(StatusFuncType.MaxDamage, Launcher))
            {
                if (IsExecuteEvent(item, Launcher))
                {
                    // 默认数据强制修复
                    if (string.IsNullOrEmpty(item.Paramet1))
                    {
                        item.Paramet1 = "0";
                    }
                    int fooLevel = Utility.ToInt(item.Paramet1);

                    if (maxDamage > fooLevel || maxDamage == 0)
                    {
                        maxDamage = fooLevel;
                    }
                }
            }

            return maxDamage;
        }


        /// <summary>
        /// HP小于比例触发技能
        /// </summary>
        public static void TriggerLifeRebound(GameObject recevier)
        {
            // Uses only the first LifeRebound status and its first executable event: Paramet1 is a
            // fraction of LifeLimit and Paramet2 the status to add, both stored back as 0 when
            // empty. With LifeLimit 1000 and Paramet1 0.3, HP below 300 adds the status to the
            // character itself once the cooldown allows, and HP at or above 300 clears that status
            // on every call.
            CharInstanceModel model = recevier.GetComponent<CharInstanceModel>();
            if (model == null)
            {
                return;
            }

            var charStatusRes = GetCharStatusInfo(StatusFuncType.LifeRebound, recevier);
            if (charStatusRes.Count > 0)
            {
                CharStatusRes res = charStatusRes[0];
              

                EStatusFuncEvent evFunc = null;
                foreach (EStatusFuncEvent item in res.statusFuncEventList[StatusFuncType.LifeRebound])
                {
                    if (IsExecuteEvent(item, recevier))
                    {
                        evFunc = item;
                        break;
                    }
                }
                if (evFunc == null)
                {
                    return;
                }

                if (!IsExecuteEvent(evFunc, recevier))
                {
                    return;
                }

                if (string.IsNullOrEmpty(evFunc.Paramet1))
                {
                    evFunc.Paramet1 = "0";
                }
                if (string.IsNullOrEmpty(evFunc.Paramet2))
                {
                    evFunc.Paramet2 = "0";
                }

                var cond = Utility.ToFloat(evFunc.Paramet1);
                int statusID = Utility.ToInt(evFunc.Paramet2);

              
                
                if (model.RoleStatus.CurHP < model.RoleStatus.FightAttribute.LifeLimit * cond)
                {
                 

                    // While HP stays below the threshold and the cooldown is still running,
                    // nothing is added or cleared.
                    if (res.m_CountCoolingTime <= 0)
                    {
                        // 技能触发

                        AddStatusToChar(recevier, recevier, statusID);
                        res.m_CountCoolingTime = res.GetModel().CountCoolingTime;
                    }
                }
                else
                {
                    ClearCurrentStatus(statusID, recevier);
                }
            }
        }




                //触发生命减值事件
                public static void TriggerLoseLife(GameObject launcher, int changeHP)
        {
            // Reacts to a single HP change of changeHP on the launcher. Across all LoseLife
            // statuses it picks the executable event with the smallest Paramet1, with 0 acting as
            // unset. If the change's magnitude reaches that fraction of LifeLimit, it adds the
            // event's Paramet2 status to the launcher itself, subject to the owning status's
            // cooldown.
            CharInstanceModel model = launcher.GetComponent<CharInstanceModel>();
            if(model == null)
            {
                return;
            }
            int triggerStatus = 0;
            float misValue = 0f;
            CharStatusRes misStatus = null;

            var resList = GetCharStatusInfo(StatusFuncType.LoseLife, launcher);
            if (resList.Count>0)
            {
                foreach (var item in resList)
                {
                    foreach (EStatusFuncEvent evFunc in item.statusFuncEventList[StatusFuncType.LoseLife]) 
                    {
                        if (IsExecuteEvent(evFunc, launcher))
                        {
                            var cond = Utility.ToFloat(evFunc.Paramet1);
                            int statusID = Utility.ToInt(evFunc.Paramet2);
                            if (misValue == 0f)
                            {
                                misValue = cond;
                                misStatus = item;
                                triggerStatus = statusID;
                            }
                            else if (misValue > cond)
                            {
                                misValue = cond;
                                misStatus = item;
                                triggerStatus = statusID;
                            }
                        }              
                    }
                }
            }
            
            if(misStatus ==null || misValue == 0f)
            {
                return;
            }
            float cpValue = model.RoleStatus.FightAttribute.LifeLimit * misValue;
            // Worked example: LifeLimit 2000 with events of 0.1 and 0.05 picks 0.05, so any change
            // of 100 or more, of either sign, triggers; a chosen value of 0, or no executable
            // event, ends the call earlier.
            if (Mathf.Abs(changeHP) >= cpValue)
            {
                


                if (misStatus.m_CountCoolingTime <= 0)
                {
                    misStatus.m_CountCoolingTime = misStatus.GetModel().CountCoolingTime;
                 
                    // m_ExtrasStatusID keeps the first status id recorded on this status; later
                    // triggers leave it unchanged.
                    if (misStatus.m_ExtrasStatusID == 0)
                    {
                        misStatus.m_ExtrasStatusID = triggerStatus;
                    }
                    AddStatusToChar(launcher, launcher, triggerStatus);
                }
            }
             


        }





        /// <summary>
        /// Widens a skill area object for the character's ExpandSkillRange events whose Paramet1
        /// equals the object's name, or that name with the "(Clone)" suffix Unity gives to
        /// instantiated copies. The largest Paramet2 is added to the local X scale of the same
        /// object, which is changed in place and returned: a scale x of 1 with a multiple of 2
        /// becomes 3, and each further call adds again.
        /// </summary>
        public static GameObject GetNewAreaObj(GameObject areaObj, CharInstanceModel charModel)
        {
            GameObject newAreaObj = areaObj;
            int multiple = 0;

            List<EStatusFuncEvent> fooList = GetCurrentStatusFuncEventList(StatusFuncType.ExpandSkillRange, charModel.gameObject);

            if (fooList.Count > 0)
            {
                foreach (var item in fooList)
                {
                    if (IsExecuteEvent(item, charModel.gameObject))
                    {
                       
                        if (areaObj.name == item.Paramet1|| areaObj.name == item.Paramet1+"(Clone)")
                        {
                            multiple = Mathf.Max(multiple, Utility.ToInt(item.Paramet2));
                        }   
                    }
                }
              
            }

            if (multiple > 0)
            {
                newAreaObj.transform.localScale = new Vector3(newAreaObj.transform.localScale.x + multiple, newAreaObj.transform.localScale.y, newAreaObj.transform.localScale.z);
            }

            return newAreaObj;
        }
    }
}
