/*
 * Runs the status system's visual effects and its event triggers for characters. PlayStatusEffect
 * attaches effect objects to a character, and an effect name passed with isHitEffect is recorded
 * on the status record so the two UpdateStatusEffect overloads can refresh hit effects and
 * ordinary effects apart. TriggerStatus and TriggerStatusByReturnValue are the dispatch points.
 * They route a StatusFuncType and a loosely typed parameter list to handlers. Each handler reads
 * the matching events from the character's active statuses and rolls a success chance for each
 * one. Trigger handlers then reset the status's TriggerDelayTime and decrement its m_CurLastCount.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public partial class Status
    {
        /// <summary>
        /// Plays one status effect on Recevier, choosing where it attaches from the position type.
        /// An empty name or the literal "name" plays nothing, and in that case the hit-effect list
        /// is also left unchanged. The "JS_3" branch is tested before the type, so that name is
        /// always played at the receiver's world position, whatever type is passed. When
        /// isHitEffect is set, EffectName is appended to the status's HitEffect list even if no
        /// object was spawned, for example a BoneNode status with an empty BoneName. The
        /// UpdateStatusEffect overloads later split the spawned objects by this list.
        /// </summary>
        public static void PlayStatusEffect(GameObject Recevier, string EffectName, int statusID,
            EffectPlayPositionType type, int layerCount = 1,bool isHitEffect = false)
        {
            if (string.IsNullOrEmpty(EffectName) || EffectName == "name")
            {
                return;
            }

            #region JS_3  天童Boss幽魂拉扯特效
            if (EffectName == "JS_3")
            {
                Effect.PlayEffectByWorldPos(EffectName, Recevier.transform.position, null, true, true, statusID, 0f, true);
            }
            #endregion
            else if (type == EffectPlayPositionType.Top)
            {
                // Top differs from the NoPriority and Default cases below only in the trailing
                // true argument passed to the bind call.
                Effect.PlayEffectByBindObj(EffectName, Recevier, true, true, null, 2, statusID, 0, true);
            }
            else if(type==EffectPlayPositionType.NoPriority || type ==EffectPlayPositionType.Default)
            {
                Effect.PlayEffectByBindObj(EffectName, Recevier, true, true, null, 2, statusID, 0);
            }
            else if (type == EffectPlayPositionType.Middle)
            {
                Effect.PlayEffectbyCharPart(EffectName, Recevier, true, layerCount, statusID);
            }
            else if(type == EffectPlayPositionType.BoneNode)
            {
                // BoneNode reads the '#'-separated bone list from the status model. This throws if
                // the receiver has no status with this statusID, so the status must already be on
                // the character.
                string boneNames = GetStatus(Recevier, statusID).GetModel().BoneName;
                if(!string.IsNullOrEmpty(boneNames))
                {
                    string[] effNames = EffectName.Split('#');
                    string[] boneNodes = boneNames.Split('#');

                    // With several effect names, bones are paired with names by index, and any
                    // extra bones reuse the last name. For example, "A#B" on bones "x#y#z" plays A
                    // on x, B on y and B on z. Surplus names beyond the bone count are ignored.
                    if(effNames.Length>1)
                    {
                        for(int i=0;i<boneNodes.Length;i++)
                        {
                            string boneNode = boneNodes[i];

                            if(i>=effNames.Length)
                            {
                                Effect.PlayEffectByBindObj(effNames[effNames.Length - 1], Recevier, true, true, boneNode, 2, statusID, 0);
                            }
                            else
                            {
                                Effect.PlayEffectByBindObj(effNames[i], Recevier, true, true, boneNode, 2, statusID, 0);
                            }
                        }
                    }
                    else
                    {
                        // A single effect name with no '#' is played on every listed bone.
                        foreach (string boneNode in boneNodes)
                        {
                            Effect.PlayEffectByBindObj(EffectName, Recevier, true, true, boneNode, 2, statusID, 0);
                        }
                    }
                }
            }

            if(isHitEffect)
            {
                CharStatusRes charStatusRes = GetStatus(Recevier, statusID);
                if (charStatusRes.HitEffect == null)
                {
                    charStatusRes.HitEffect = new List<string>();
                }

                charStatusRes.HitEffect.Add(EffectName);
            }
        }

        //比较高低级特效去判定显示高级特效
        private static void ComparePositionEffectPriority(GameObject recevier)
        {
            CharCtr charCtr = recevier.GetComponent<CharCtr>();
            if(charCtr==null)
            {
                return;
            }

            CharInstanceModel charInsModle = recevier.GetComponent<CharInstanceModel>();
            if (charInsModle == null)
            {
                return;
            }

            List<CharStatusRes> _statusResList = charInsModle.m_CharStatusResList;
            resGroup.Clear();
            for (int i = 0; i < _statusResList.Count; i++)
            {
                CharStatusRes charStatusRes = _statusResList[i];
                if (resGroup.ContainsKey(charStatusRes.effPositionType))
                {
                    resGroup[charStatusRes.effPositionType].Add(charStatusRes);
                }
                else
                {
                    resGroup.Add(charStatusRes.effPositionType, new List<CharStatusRes>() { charStatusRes });
                }
            }

            foreach (var keyvalue in resGroup)
            {
                // The search starts at 0, so if every status in the group has a priority of 0 or
                // below, the statuses with priority 0 are treated as the top ones.
                int curStatusPriority = 0;
                for (int i = 0; i < keyvalue.Value.Count; i++)
                {
                    CharStatusRes cRes = keyvalue.Value[i];
                    if (cRes.m_effectPriority > curStatusPriority)
                    {
                        curStatusPriority = cRes.m_effectPriority;
                    }
                }

                List<CharStatusRes> charSourList = keyvalue.Value;
                // BoneNode and NoPriority groups are skipped after the maximum is computed, so
                // their effects are never hidden here and may stack.
                if (charSourList[0].effPositionType == EffectPlayPositionType.BoneNode ||
                   charSourList[0].effPositionType == EffectPlayPositionType.NoPriority)
                {
                    continue;
                }

                List<CharStatusRes> historyList = new List<CharStatusRes>();
                for (int i = 0; i < keyvalue.Value.Count; i++)
                {
                    CharStatusRes cRes = keyvalue.Value[i];
                    if (cRes.m_effectPriority == curStatusPriority)
                    {
                        historyList.Add(cRes);
                    }
                }

                for (int i = 0; i < charSourList.Count; i++)
                {
                    if (!historyList.Contains(charSourList[i]))
                    {
                        List<GameObject>  gos = charCtr.GetStatusEffect(charSourList[i].MoldeID);
                        for(int g=0;g<gos.Count;g++)
                        {
                            gos[g].SetActive(false);
                        }
                    }
                }

                // index counts only statuses that have spawned objects. A top-priority status with
                // no objects yet is passed over, and the next one becomes the visible one. Later
                // tied statuses are not touched after the break, so they keep whatever active
                // state they already had.
                int index = 0;
                for (int i = 0; i < historyList.Count; i++)
                {
                    List<GameObject> gos = charCtr.GetStatusEffect(historyList[i].MoldeID);
                    if (gos.Count > 0)
                    {
                        bool isActive = index == 0 ? true : false;
                        for(int g=0;g<gos.Count;g++)
                        {
                            gos[g].SetActive(isActive);
                        }

                        index++;
                    }

                    //只保留一个特效
                    if(index==1)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every spawned effect of the status that is not recorded in HitEffect. It sets
        /// lasttime to 1000 and sets the layer to the status's stacked buffer count. Matching
        /// compares each GameObject's name with the stored effect names, and a null list means all
        /// effects count as non-hit. Every effect object must carry an EffectCtr.
        /// </summary>
        private static void UpdateStatusEffect(GameObject Receiver, CharStatusRes cRes)
        {
            if (Receiver.GetComponent<CharCtr>() != null)
            {
                List<GameObject> EffectArray = Receiver.GetComponent<CharCtr>().GetStatusEffect(cRes.MoldeID);
                for (int index = 0; index < EffectArray.Count; index++)
                {
                    if (cRes.HitEffect == null || !cRes.HitEffect.Contains(EffectArray[index].name))
                    {
                        EffectArray[index].GetComponent<EffectCtr>().lasttime = 1000;
                        EffectArray[index].GetComponent<EffectCtr>().SetLayer(cRes.m_AddBufferCount);
                    }
                }
            }
        }

        /// <summary>
        /// This overload is the complement of the one above. It only touches effects whose
        /// GameObject name is in HitEffect, and it uses the caller's layerCount instead of
        /// m_AddBufferCount. A null HitEffect list means nothing is updated.
        /// </summary>
        private static void UpdateStatusEffect(GameObject Receiver, CharStatusRes cRes,int layerCount)
        {
            if (Receiver.GetComponent<CharCtr>() != null)
            {
                List<GameObject> EffectArray = Receiver.GetComponent<CharCtr>().GetStatusEffect(cRes.MoldeID);
                for (int index = 0; index < EffectArray.Count; index++)
                {
                    if (cRes.HitEffect != null && cRes.HitEffect.Contains(EffectArray[index].name))
                    {
                        EffectArray[index].GetComponent<EffectCtr>().lasttime = 1000;
                        EffectArray[index].GetComponent<EffectCtr>().SetLayer(layerCount);
                    }
                }
            }
        }

        #region  触发状态事件
        /// <summary>
        /// 触发某一个状态类型的事件
        /// </summary>
        public static void ExcuteStatusTriggerEvent (StatusFuncType type, GameObject lanuncher)
        {
            // Fires the StatusTrigger event of every status of this type on the launcher, each
            // applied to the launcher itself.
            List<CharStatusRes> charList = GetCharStatusInfo(type, lanuncher);
            for (int i = 0; i <charList.Count; i++ )
            {
                CharStatusRes cRes = charList[i];
                ExcuteStatusEvent (ModelType.StatusTrigger, cRes.MoldeID, lanuncher);
            }
        }


        //Excutor  执行人
        public static void ExcuteStatusTriggerEvent(StatusFuncType type, GameObject lanuncher,GameObject Excutetor)
        {
            List<CharStatusRes> charList = GetCharStatusInfo(type, lanuncher);
            if(charList.Count>0)
            {
                CharStatusRes cRes = charList[0];
                ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Excutetor);
            }      
        }

        /// <summary>
        /// 判断是否触发事件
        /// </summary>
        private static bool IsExecuteEvent(EStatusFuncEvent sEvent, GameObject Launcher)
        {
            // Looks up the status that owns the event on Launcher. A missing owner counts as a
            // failed roll, so callers skip the event.
            CharStatusRes charInfo = GetCurrentCharStatusInfo(sEvent, Launcher);

            if (charInfo == null)
            {
                return false;
            }

            // Unity's integer Random.Range excludes the upper bound, so the roll is 1 to 99. A
            // SuccessScale of 30 passes on 30 of the 99 values, 99 or more always passes, and 0 or
            // less never passes.
            if (UnityEngine.Random.Range(1, 100) <= charInfo.SuccessScale)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否触发事件
        /// </summary>
        private static bool IsExecuteEvent(CharStatusRes cRes)
        {
            if (cRes == null)
            {
                return false;
            }

            if (UnityEngine.Random.Range(1, 100) <= cRes.SuccessScale)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches a trigger type to its handler. For the types that cast paramets, the list
        /// must be present and carry the expected boxed types. An int skill ID comes first for
        /// HitTagger, and an optional string follows. DeadTagger, ComboHitTrigger, DeadDamage and
        /// LoseLife each take an int, and Hide takes a string and a float. InjuredCount takes the
        /// name of an AttackDistanceType member, and the two Steal types take a float. A wrong type
        /// throws an InvalidCastException.
        /// </summary>
        public static void TriggerStatus(StatusFuncType type, GameObject Launcher, GameObject Recevier, List<object> paramets = null)
        {
            switch (type)
            {
                case StatusFuncType.Aura:
                    Aura(Launcher, Recevier);
                    break;
                case StatusFuncType.HitTagger:
                    if (paramets.Count > 1)
                    {
                        HitTrigger(Launcher, Recevier, (int)paramets[0], (string)paramets[1]);
                    }
                    else
                    {
                        HitTrigger(Launcher, Recevier, (int)paramets[0], null);
                    }
                    break;
                case StatusFuncType.DeadTagger:
                    DeadTrigger(Launcher, (int)paramets[0]);
                    break;
                case StatusFuncType.AddStatusTime:
                    GetStatusAddTime(Launcher);
                    break;
                case StatusFuncType.KnockdownTrigger:
                case StatusFuncType.BoundFloatTrigger:
                case StatusFuncType.KnockbackTrigger:
                case StatusFuncType.InterruptTrigger:
                    TriggerInterrupt(type, Launcher, Recevier);
                    break;
                case StatusFuncType.GetHitTrigger:
                    GetHitTrigger(Launcher, Recevier);
                    break;
                case StatusFuncType.ComboHitTrigger:
                    ComboHitTrigger(Launcher, Recevier, (int)paramets[0]);
                    break;
                case StatusFuncType.DeadDamage:
                    TriggerDeadDamageEvent(Launcher, (int)paramets[0]);
                    break;
                case StatusFuncType.Hide:
                    ClearHideStatus(Launcher, Recevier, (string)paramets[0], (float)paramets[1]);
                    break;
                case StatusFuncType.LoseLife:
                    TriggerLoseLife(Launcher, (int)paramets[0]);
                    break;
                case StatusFuncType.LifeRebound:
                    TriggerLifeRebound(Launcher);
                    break;
                case StatusFuncType.InjuredCount:
                    TriggerInjuredCountToDefend(Launcher, (AttackDistanceType)Enum.Parse(typeof(AttackDistanceType), (string)paramets[0]));
                    break;
                case StatusFuncType.StealHPOrHP:
                case StatusFuncType.StealHPOrEnengy:
                    TriggerStealEffect(type, Launcher, Recevier, (float)paramets[0]);
                    break;
                case StatusFuncType.PickProp:
                    TriggerPickProp();
                    break;
                // These types are accepted but do nothing here. Types not listed at all fall
                // through the switch in the same way.
                case StatusFuncType.Invincible:
                case StatusFuncType.LoseHP:
                case StatusFuncType.KillEnemy:
                case StatusFuncType.KillEnemyBaseOnTorlance:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch idea as TriggerStatus, but it returns the handler's result boxed as
        /// object. The result is null for any type not listed, so callers must null-check before
        /// unboxing.
        /// </summary>
        public static object TriggerStatusByReturnValue(StatusFuncType type, GameObject Launcher, GameObject Recevier = null, List<object> paramets = null)
        {
            object obj = null;
            switch (type)
            {
                case StatusFuncType.SelfSkillEmphasis:
                    obj = GetSkillEmphasisID(Launcher, (int)paramets[0]);
                    break;
                case StatusFuncType.DefendSkill:
                    obj = DefendSkill(Launcher, Recevier, (string)paramets[0]);
                    break;
                case StatusFuncType.ReboundKnife:
                    obj = TriggerReboundKnife(Launcher, Recevier, (string)paramets[0]);
                    break;
                case StatusFuncType.SkillEnergyDerate:
                    obj = GetSkillEnergyDeratePerent(Launcher, (int)paramets[0]);
                    break;
                case StatusFuncType.Hide:
                    obj = GetHideEffectPerent(Launcher, Recevier, (int)paramets[0], (string)paramets[1], (float)paramets[2]);
                    break;
                case StatusFuncType.DamageAdd:
                    // For DamageAdd, paramets[0] equal to 1 selects the additive handler and any
                    // other value selects the derate handler. Both receive paramets[1] and
                    // paramets[2] as ints.
                    if ((int)paramets[0] == 1)
                    {
                        obj = TriggerDamageAdd(Launcher, Recevier, (int)paramets[1], (int)paramets[2]);
                    }
                    else
                    {
                        obj = TriggerDamageDrate(Launcher, Recevier, (int)paramets[1], (int)paramets[2]);
                    }
                    break;
                case StatusFuncType.DropPercent:
                case StatusFuncType.ExpAdd:
                case StatusFuncType.ERChangeIntoLR:
                    obj = GetMaxPercent(Launcher, type);
                    break;
                case StatusFuncType.MaxDamage:
                    obj = GetMaxDamage(Launcher, Recevier);
                    break;
                case StatusFuncType.ExpandSkillRange:
                    // Here paramets[0] is expected to be a GameObject. If it is anything else, the
                    // as-cast passes null to GetNewAreaObj.
                    obj = GetNewAreaObj(paramets[0] as GameObject, Launcher.GetComponent<CharInstanceModel>());
                    break;
                case StatusFuncType.BuyPropPricePercent:
                case StatusFuncType.ReplyPropAddPercent:
                case StatusFuncType.SalePropPricePercent:
                    obj = GetAddPercent(Launcher, type);
                    break;
                case StatusFuncType.ChangeAttackType:
                    obj = GetAttackType(Launcher);
                    break;
            }

            return obj;
        }


        /// <summary>
        /// 光环事件
        /// </summary>
        public static void Aura(GameObject Launcher, GameObject Recevier)
        {
            List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(StatusFuncType.Aura, Launcher);
            if (gEvents.Count == 0)
            {
                return;
            }

            for (int i = 0; i < gEvents.Count; i++)
            {
                if (IsExecuteEvent(gEvents[i],Launcher))
                {
                    int statusID = Utility.ToInt(gEvents[i].Paramet1);
                    
                    AddStatusToChar(Launcher, Recevier, statusID);
                }
            }
        }

        /// <summary>
        /// 命中触发
        /// </summary>
        public static void HitTrigger(GameObject Launcher, GameObject Recevier, int curSkillID, string triggerType)
        {
            List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(StatusFuncType.HitTagger, Launcher);
            if (gEvents.Count == 0)
            {
                return;
            }

            // A hit on a body-part object is redirected to the character that owns the part.
            // isPartObj remembers this for the status 418 check below.
            bool isPartObj = false;
            if (Recevier.GetComponent<CharPartCtr>() != null)
            {
                isPartObj = true;
                Recevier = Recevier.GetComponent<CharPartCtr>().CharObj;
            }
            for (int i = 0; i < gEvents.Count; i++)
            {
                if (IsExecuteEvent(gEvents[i],Launcher))
                {
                    CharStatusRes cRes = GetCurrentCharStatusInfo(gEvents[i], Launcher);
                    bool isBackStab = false;
                    Utility.TryToBool(gEvents[i].Paramet3, out isBackStab);

                    // Example: a status with CasterSkillID 0 fires on any skill. One with
                    // CasterSkillID 12 fires only when curSkillID is 12. Either way,
                    // TriggerDelayTime must be 0 or less.
                    if ((cRes != null && cRes.TriggerDelayTime <= 0 && (cRes.CasterSkillID > 0 && cRes.CasterSkillID == curSkillID || cRes.CasterSkillID == 0)) || isBackStab)
                    {
                        bool isSelf = Utility.ToBool(gEvents[i].Paramet1);
                        int statusID = Utility.ToInt(gEvents[i].Paramet2);
                        //目标为自己
                        if (isSelf)
                        {
                            if (statusID > 0)
                            {
                                AddStatusToChar(Launcher, Launcher, statusID);
                            }

                            //未造成伤害不执行事件
                            if (cRes.MoldeID == 418)
                            {
                                if (!isPartObj)
                                {
                                    ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Launcher);
                                }
                            }
                            else
                            {
                                ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Launcher);
                            }

                        }
                        else
                        {
                            if (statusID > 0)
                            {
                                AddStatusToChar(Launcher, Recevier, statusID);
                            }
                            ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Recevier);
                        }
                        // The cooldown is reset from the model's value after firing, so the same
                        // status cannot fire again until TriggerDelayTime counts down.
                        // m_CurLastCount is decremented but never pushed below 0.
                        cRes.TriggerDelayTime = cRes.GetModel().TriggerDelayTime;
                        if (cRes.m_CurLastCount > 0)
                        {
                            cRes.m_CurLastCount--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 受伤触发
        /// </summary>
        public static void GetHitTrigger(GameObject Launcher, GameObject Recevier)
        {
            List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(StatusFuncType.GetHitTrigger, Recevier);
            if (gEvents.Count == 0)
            {
                return;
            }
            for (int i = 0; i < gEvents.Count; i++)
            {
                if (IsExecuteEvent(gEvents[i], Recevier))
                {
                    CharStatusRes cRes = GetCurrentCharStatusInfo(gEvents[i],Recevier);
                    if (cRes.TriggerDelayTime <= 0)
                    {
                        bool isSelf = Utility.ToBool(gEvents[i].Paramet1);
                        if (isSelf)
                        {
                            ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Recevier);
                        }
                        else
                        {
                            ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Launcher);
                        }
                        cRes.TriggerDelayTime = cRes.GetModel().TriggerDelayTime;
                        if (cRes.m_CurLastCount > 0)
                        {
                            cRes.m_CurLastCount--;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Shared by the knockdown, bound-float, knockback and interrupt trigger types, so the type
        /// argument decides which event list is read. Unlike the hit triggers, it neither checks
        /// nor resets TriggerDelayTime. Only the chance roll limits how often it fires, and each
        /// firing still uses up one of m_CurLastCount.
        /// </summary>
        public static void TriggerInterrupt(StatusFuncType type, GameObject Launcher, GameObject Recevier)
        {
            List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(type,Launcher);
            if (gEvents.Count == 0)
            {
                return;
            }

            for (int i = 0; i < gEvents.Count; i++)
            {
                if (IsExecuteEvent(gEvents[i], Launcher))
                {
                    bool isSelf = false;
                    // Paramet1 decides the target: true applies the event to the launcher,
                    // otherwise to the receiver.
                    Utility.TryToBool(gEvents[i].Paramet1, out isSelf);
                    CharStatusRes cRes = GetCurrentCharStatusInfo(gEvents[i], Launcher);

                    if (!isSelf)
                    {
                        ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Recevier);
                    }
                    else
                    {
                        ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Launcher);
                    }

                    if (cRes.m_CurLastCount > 0)
                    {
                        cRes.m_CurLastCount--;
                    }
                }
            }
        }


        /// <summary>
        /// 死亡效果触发
        /// </summary>
        public static void DeadTrigger(GameObject Launcher, int curDamage)
        {
            List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(StatusFuncType.DeadTagger, Launcher);
            if (gEvents.Count == 0)
            {
                return;
            }

            #region 判断可以触发

            CharCtr charCtr = Launcher.GetComponent<CharCtr>();
            // A land-range character that is airborne, meaning m_FloatPara is above 0 or the
            // animator is in the "BoundFloat" state, may only trigger when at least one event has
            // Paramet2 true. Otherwise the whole method returns before any event is rolled.
            // Characters of other ranges skip this check.
            if (charCtr.roleEntity.ActivityRange == Entity.ActivityRange.LandRange)
            {
                if (charCtr.GetCharStateParams().m_FloatPara > 0 ||
                    charCtr.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BoundFloat"))
                {
                    bool  canDeadTrigger = false;
                    for (int i = 0; i < gEvents.Count; i++)
                    {
                        bool select = Utility.ToBool(gEvents[i].Paramet2);
                        if (select)
                        {
                            canDeadTrigger = select;
                            break;
                        }
                    }

                    if (!canDeadTrigger)
                    {
                        return;
                    }
                }
            }

            #endregion

            for (int i = 0; i < gEvents.Count; i++)
            {
                EStatusFuncEvent sEvent = gEvents[i];
                if (IsExecuteEvent(sEvent, Launcher))
                {
                    CharStatusRes cRes = GetCurrentCharStatusInfo(sEvent,Launcher);
                    // The test is strictly below 0, unlike the "<= 0" checks in the hit triggers,
                    // so a delay of exactly 0 does not fire here. The delay is reset before the
                    // event runs.
                    if (cRes.TriggerDelayTime < 0)
                    {
                        cRes.TriggerDelayTime = cRes.GetModel().TriggerDelayTime;
                        ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Launcher);
                        #region 受到致命伤害

                        // Example: CurHP -30 with curDamage 20 sums to -10, so the dead skill
                        // proceeds. CurHP -10 with curDamage 20 sums to 10, so the loop stops
                        // after the status event has already fired.
                        if (Launcher.GetComponent<CharInstanceModel>().RoleStatus.CurHP + curDamage > 0)
                        {
                            break;
                        }
                        int skillID = 0;
                        Utility.TryToInt(sEvent.Paramet1, out skillID);
                        //血量为负数
                        //死亡技能中，是否用剩余的血量造成伤害
                        bool isHave = false;
                        if (!string.IsNullOrEmpty(sEvent.Paramet3))
                        {
                            isHave = Utility.ToBool(sEvent.Paramet3);
                        }

                        bool isInvincible = false;
                        Utility.TryToBool(sEvent.Paramet4, out isInvincible);
                        //影子状态存在不执行某些技能
                        bool isHaveShadowState=true;
                        // isHaveShadowState stays true for every launcher whose name lacks
                        // "BossOracleS". For that launcher, it is true only while an object tagged
                        // "NPC" with role name "BossShadowS" or "BossWarriorS" exists. Every
                        // NPC-tagged object must have a CharCtr, or the lambda throws.
                        if(Launcher.name.Contains("BossOracleS"))
                        {
                            isHaveShadowState= GameObject.FindGameObjectsWithTag("NPC").Where((c) => c.GetComponent<CharCtr>().m_RoleName == "BossShadowS" || c.GetComponent<CharCtr>().m_RoleName == "BossWarriorS").ToList().Count > 0 ? true : false;
                        }

                        // No dead skill starts if the skill ID is 0 or below, or if the character
                        // is sling-caught or already in its dead skill. The m_IsInDeadSkill flag
                        // set below therefore stops a second dead skill from starting on a later
                        // call.
                        if (skillID <= 0 || Launcher.GetComponent<CharCtr>().GetCharStateParams().m_IsSlingCatch || Launcher.GetComponent<CharCtr>().GetCharStateParams()
                            .m_IsInDeadSkill)
                        {
                            break;
                        }

                        ESkills skillData = LBase.Get<ESkills>(skillID);
                        CharSkillCtr sc = Launcher.GetComponent<CharSkillCtr>();
                        // The running skill is ended before the dead-skill clip is played, so the
                        // new clip replaces it on layer 0.
                        sc.OnSkillEnds(null, false, false, true);

                        //天童Boss
                        if(Launcher.name.Contains("BossOracleS") && !isHaveShadowState)
                        {
                            Launcher.GetComponent<Animator>().Play("CS_BossOracleS_5", 0);
                            Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadSkill = "CS_BossOracleS_5";
                            Launcher.GetComponent<CharCtr>().GetCharStateParams().m_IsExcuteSpecialDeadSkill = true;
                        }
                        else
                        {
                            Launcher.GetComponent<Animator>().Play(skillData.ClipName, 0);
                            Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadSkill = skillData.ClipName;

                        }

                        sc.SetInSkill(true);
                        Launcher.GetComponent<CharCtr>().CancelForceMove(true, true);
                        Launcher.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        // The current HP is stored as m_DeadHP, and m_IsValidHPInDeadSkill carries
                        // the Paramet3 choice made above. Movement and velocity are zeroed so the
                        // character stays in place during the clip.
                        Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadHP = Launcher.GetComponent<CharInstanceModel>().RoleStatus.CurHP;
                        Launcher.GetComponent<CharCtr>().GetCharStateParams().m_IsInDeadSkill = true;
                        Launcher.GetComponent<CharCtr>().GetCharStateParams().m_IsValidHPInDeadSkill = isHave;
                        // m_DeadStatus holds the ID of the protective status once it has been
                        // created. A later death trigger only resets its remaining time to 30
                        // instead of adding a second copy.
                        if (Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadStatus > 0)
                        {
                            CharStatusRes deadStatus = Status.GetStatus(Launcher, Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadStatus);
                            if (deadStatus != null)
                            {
                                deadStatus.m_CurLastTime = 30;
                            }
                        }
                        else
                        {
                            // The new status is built in code rather than loaded. It gets a fresh
                            // ID, one stack, a 30 second duration, a 100 success scale, a
                            // DamageAdd event with Paramet1 "0" and Paramet2 "-0.99", and a
                            // Tolerance of 10000. Its ID is stored in m_DeadStatus before it is
                            // added to the character's status list.
                            CharStatusRes st = new CharStatusRes();
                            st.MoldeID = GetNewStatusID(Launcher);
                            st.m_AddBufferCount = 1;
                            st.m_CurLastTime = 30f;
                            st.SuccessScale = 100;
                            st.MaxTriggerLayer = 1;
                            st.statusFuncEventList = new Dictionary<StatusFuncType, List<EStatusFuncEvent>>();
                            EStatusFuncEvent e2 = new EStatusFuncEvent()
                            {
                                OwnerID = st.MoldeID,
                                EventName = StatusFuncType.DamageAdd,
                                Paramet1 = "0",
                                Paramet2 = "-0.99",
                            };
                            List<EStatusFuncEvent> gEvent = new List<EStatusFuncEvent>();
                            gEvent.Add(e2);
                            st.statusFuncEventList.Add(StatusFuncType.DamageAdd, gEvent);

                            // The Invincible key gets its own list, so the DamageAdd key keeps
                            // its DamageAdd event.
                            if (isInvincible)
                            {
                                gEvent = new List<EStatusFuncEvent>();
                                EStatusFuncEvent e1 = new EStatusFuncEvent
                                {
                                    OwnerID = st.MoldeID,
                                    EventName = StatusFuncType.Invincible,
                                };
                                gEvent.Add(e1);
                                st.statusFuncEventList.Add(StatusFuncType.Invincible, gEvent);
                            }

                            
                            st.FightAttribute = new EStatusFightAttribute();
                            st.FightAttribute.Tolerance = 10000;
                            st.FightAttribute.OwnerID = st.MoldeID;
                            Launcher.GetComponent<CharCtr>().GetCharStateParams().m_DeadStatus = st.MoldeID;
                            Launcher.GetComponent<CharInstanceModel>().m_CharStatusResList.Add(st);
                        }

                        //清除边Buffer
                        ClearAllDebuffer(Launcher);
                        break;
                        #endregion
                    }
                }
            }
        }


        /// <summary>
        /// 自身强调技能
        /// </summary>
        public static void SelfSkillEmphasis(EStatusFuncEvent gEvent, GameObject Recevier)
        {
            if (!IsExecuteEvent(gEvent, Recevier))
            {
                return;
            }
            int skillEmImpID = Utility.ToInt(gEvent.Paramet1);

            ESkillEmphasis skillEmp = LBase.Get<ESkillEmphasis>(skillEmImpID);

            IMRoleSkillCast  castSkill = Recevier.GetComponent<CharSkillCtr>().SkillCastList.FirstOrDefault((s)=>s.SkillID == skillEmp.SkillID);

            if (castSkill != null && castSkill.SkillID == skillEmp.SkillID)
            {
                if (castSkill.EmphasisID > 0)
                {
                    ESkillEmphasis seped = LBase.Get<ESkillEmphasis>(castSkill.EmphasisID);
                    if (seped.Level < skillEmp.Level)
                    {
                        castSkill.EmphasisID = skillEmImpID;
                        castSkill.LastEmphasisStatusID = gEvent.OwnerID;
                    }
                }
                else
                {
                    castSkill.EmphasisID = skillEmImpID;
                    castSkill.LastEmphasisStatusID = gEvent.OwnerID;
                }
            }
        }

        /// <summary>
        /// 获取已有技能增幅
        /// </summary>
        public static int GetSkillEmphasisID(GameObject Recevier, int skillID)
        {
            CharInstanceModel charIns = Recevier.GetComponent<CharInstanceModel>();
            if(charIns==null)
            {
                return 0;
            }

            int maxEmphasisID = 0;
            if (charIns.IsHaveCurrentStatus(StatusFuncType.SelfSkillEmphasis))
            {
                List<EStatusFuncEvent> gEvents = GetCurrentStatusFuncEventList(StatusFuncType.SelfSkillEmphasis, Recevier);
              
                for (int i = 0; i < gEvents.Count; i++)
                {
                    int skillEmImpID = Utility.ToInt(gEvents[i].Paramet1);

                    ESkillEmphasis skillEmp = LBase.Get<ESkillEmphasis>(skillEmImpID);
                    if (skillID == skillEmp.SkillID)
                    {
                        // maxEmphasisID of 0 means nothing has been chosen yet, so the first match
                        // is taken outright and later matches must beat its Level.
                        if(maxEmphasisID>0)
                        {
                            ESkillEmphasis seped = LBase.Get<ESkillEmphasis>(maxEmphasisID);
                            if (seped.Level < skillEmp.Level)
                            {
                                maxEmphasisID = skillEmImpID;
                            }
                        }
                        else
                        {
                            maxEmphasisID = skillEmImpID;
                        }
                    }
                }
            }

            return maxEmphasisID;
        }
        #endregion
    }
}
