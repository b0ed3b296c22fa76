/*
 * Status-function handlers that a character's active statuses drive when energy, kills, movement,
 * item pickup, hits taken and skill casts happen. Each handler reads the CharInstanceModel on the
 * given GameObject and checks IsHaveCurrentStatus for one StatusFuncType. It then walks the
 * matching EStatusFuncEvent list from GetCurrentStatusFuncEventList and reads its text parameters,
 * Paramet1 onward, through the Utility converters. Results come back in three ways: as changed
 * fields on CharStatusRes records (remaining time, remaining count, trigger flags), as an adjusted
 * damage or skill ID returned to the caller, or as calls to skill execution and status trigger
 * events. ReplaceSkill relies on TriggerReplaceSkillWaitingTime having opened a trigger window,
 * and TriggerMoveAddStatus relies on CheckMoveAddStatus having recorded an extra status ID.
 */
namespace Assets.Scripts.Model.Logic
{
    using Assets.Scripts.Model.Entity;
    using Assets.Scripts.Model.InstanceModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public partial class Status
    {
        /// <summary>
        /// Extends the remaining time of statuses on the launcher that carry a given function type.
        /// It runs in two passes: first it merges all executable AddStatusTime events into one best
        /// entry per target, then it applies those entries. m_IsGetAddTime marks a status as
        /// already extended, so a status gains at most one extension however often this is called.
        /// </summary>
        public static void GetStatusAddTime(GameObject Launcher, int skillId = 0)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.AddStatusTime))
            {
                // The key is "<function type>_<status ID>" and the value is "<percent>_<flat
                // seconds>", so events aimed at the same function and status collapse into a
                // single entry.
                Dictionary<string, string> addTimeList = new Dictionary<string, string>();
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.AddStatusTime, Launcher);
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[i];
                    // Events with no target function type in Paramet1 are skipped, since
                    // Enum.Parse below needs a name.
                    if (IsExecuteEvent(funcEvent, Launcher) && !string.IsNullOrEmpty(funcEvent.Paramet1))
                    {
                        // Paramet1 names the function type a status must carry, Paramet2 is a flat
                        // time bonus, Paramet3 an optional fractional bonus and Paramet4 an
                        // optional status ID. The Try parsers leave 0 when the text is missing or
                        // not a number.
                        StatusFuncType funcType = (StatusFuncType)Enum.Parse(typeof(StatusFuncType), funcEvent.Paramet1);
                        float addValue = Utility.ToFloat(funcEvent.Paramet2);
                        float addPercent = 0f;
                        Utility.TryToFloat(funcEvent.Paramet3, out addPercent);
                        int statusID = 0;
                        Utility.TryToInt(funcEvent.Paramet4, out statusID);
                        string key = funcType + "_" + statusID;
                        if (addTimeList.ContainsKey(key))
                        {
                            string[] values = addTimeList[key].Split(new char[] { '_' });
                            float oldPercent = Utility.ToFloat(values[0]);
                            float oldValue = Utility.ToFloat(values[1]);
                            // Keeps the stronger event per key: a higher percent wins, and on an
                            // equal percent the higher flat value wins. Example: (0.2, 1) followed
                            // by (0.2, 3) keeps 0.2_3; a later (0.1, 10) is ignored.
                            if ((addPercent > oldPercent) || ((addPercent == oldPercent) && (addValue > oldValue)))
                            {
                                addTimeList[key] = addPercent + "_" + addValue;
                            }
                        }
                        else
                        {
                            addTimeList.Add(key, addPercent + "_" + addValue);
                        }
                    }
                }
                foreach (KeyValuePair<string, string> pair in addTimeList)
                {
                    // Unpacks the key written in the first pass; the status ID part is 0 when the
                    // event named no status.
                    string[] keys = pair.Key.Split(new char[] { '_' });
                    int statusID = Utility.ToInt(keys[1]);
                    StatusFuncType funcType = (StatusFuncType)Enum.Parse(typeof(StatusFuncType), keys[0]);
                    // A positive status ID targets that one status directly; 0 falls through to a
                    // search over all of the launcher's statuses.
                    if (statusID > 0)
                    {
                        CharStatusRes res = GetStatus(launcherModel.gameObject, statusID);
                        // The status must still carry the function type and must not have been
                        // extended before.
                        if ((res != null) && !res.m_IsGetAddTime && IsHaveCurStatusFunc(funcType, res))
                        {
                            string[] values = pair.Value.Split(new char[] { '_' });
                            float percent = Utility.ToFloat(values[0]);
                            float value = Utility.ToFloat(values[1]);
                            // New time = old * (1 + percent) + value; for example, 10 s with
                            // percent 0.2 and value 3 becomes 10 * 1.2 + 3 = 15 s.
                            res.m_CurLastTime = (res.m_CurLastTime * (1f + percent)) + value;
                            res.m_IsGetAddTime = true;
                            // Returns from the whole method, so entries after the first applied
                            // status-specific one are not processed in this call.
                            return;
                        }
                    }
                    else
                    {
                        // Without a status ID, only the first matching, not yet extended status in
                        // list order is changed.
                        for (int i = 0; i < launcherModel.m_CharStatusResList.Count; i++)
                        {
                            CharStatusRes res = launcherModel.m_CharStatusResList[i];
                            if (!res.m_IsGetAddTime && IsHaveCurStatusFunc(funcType, res))
                            {
                                string[] values = pair.Value.Split(new char[] { '_' });
                                float percent = Utility.ToFloat(values[0]);
                                float value = Utility.ToFloat(values[1]);
                                res.m_CurLastTime = (res.m_CurLastTime * (1f + percent)) + value;
                                res.m_IsGetAddTime = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refills the current player's hotbar slots from the bag, moving at most two items per
        /// slot per call. Any other character is ignored.
        /// </summary>
        public static void TriggerAddHotBarNum(GameObject Launcher)
        {
            if (Launcher == LPlayerStatus.GetCurrentPlayer())
            {
                IMRole roleStatus = Launcher.GetComponent<CharInstanceModel>().RoleStatus;
                for (int i = 0; i < roleStatus.ShortcutKeyList.Count; i++)
                {
                    // Finds the bag entry for the item assigned to this slot; a slot whose item is
                    // no longer in the bag is left alone.
                    IMRoleProps props = roleStatus.PropsList.FirstOrDefault<IMRoleProps>(c => c.PropID == roleStatus.ShortcutKeyList[i].PropsID);
                    if (props != null)
                    {
                        // The slot cap is the item's ShortcutMaxNum plus two; for example,
                        // ShortcutMaxNum 3 gives a cap of 5.
                        int shortcutMaxNum = LBase.Get<EProps>(roleStatus.ShortcutKeyList[i].PropsID).ShortcutMaxNum + 2;
                        if (roleStatus.ShortcutKeyList[i].Num < shortcutMaxNum)
                        {
                            if (props.Num > 1)
                            {
                                // Moves two items when that stays within the cap, otherwise one.
                                // With cap 5, slot 4 and bag 5 become slot 5 and bag 4, while slot
                                // 2 and bag 3 become slot 4 and bag 1.
                                if ((roleStatus.ShortcutKeyList[i].Num + 2) > shortcutMaxNum)
                                {
                                    roleStatus.ShortcutKeyList[i].Num += 1;
                                    props.Num--;
                                }
                                else
                                {
                                    roleStatus.ShortcutKeyList[i].Num += 2;
                                    props.Num -= 2;
                                }
                            }
                            else if (props.Num == 1)
                            {
                                // A single remaining bag item moves alone.
                                roleStatus.ShortcutKeyList[i].Num++;
                                props.Num--;
                            }
                        }
                        // Drops the bag entry once its count reaches zero or below, including when
                        // it was already there before this slot was refilled.
                        if (props.Num <= 0)
                        {
                            roleStatus.PropsList.Remove(props);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends the status with template ID statusID on the receiver by a flat time, when the
        /// current player carries a CastStatusChangeTime status. Paramet1 is the number of added
        /// seconds; events with zero or negative time are skipped, and the first extension applied
        /// ends the call.
        /// </summary>
        public static void TriggerCastStatusChangeTime(int statusID, GameObject Recevier)
        {
            GameObject currentPlayer = LPlayerStatus.GetCurrentPlayer();
            CharInstanceModel playerModel = currentPlayer.GetComponent<CharInstanceModel>();
            if (playerModel == null)
            {
                return;
            }
            // The events are read from the current player's statuses, while the status that is
            // changed lives on Recevier.
            if (playerModel.IsHaveCurrentStatus(StatusFuncType.CastStatusChangeTime))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.CastStatusChangeTime, currentPlayer);
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[i];
                    if (IsExecuteEvent(funcEvent, currentPlayer))
                    {
                        float addTime = Utility.ToFloat(funcEvent.Paramet1);
                        if (addTime > 0f)
                        {
                            // Matches by MoldeID, the status template ID, so the first status
                            // instance of that template on the receiver is the one extended.
                            CharStatusRes targetStatus = Recevier.GetComponent<CharInstanceModel>().m_CharStatusResList.FirstOrDefault<CharStatusRes>(s => s.MoldeID == statusID);
                            if (targetStatus != null)
                            {
                                targetStatus.m_CurLastTime += addTime;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts energy into temporary stat bonuses for a skill and stores them on one
        /// CharStatusEventTransformRes record per skill. Returns true once the first event whose
        /// status passes IsExecuteEvent has been handled, whether or not the bonuses were
        /// recomputed. Returns false when no such event exists.
        /// </summary>
        public static bool TriggerEnergyTransform(GameObject Launcher)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return false;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.EnergyTransform))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.EnergyTransform, Launcher);
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent func = funcEventList[i];
                    // Paramet1 is the skill ID and Paramet2 a base duration. Paramet3 to Paramet15
                    // are per-stat factors scaled by the energy value, Paramet16 is a skill string
                    // stored on a new record, and Paramet17 chooses between current MP and the
                    // skill's fixed energy.
                    int skillID = Utility.ToInt(func.Paramet1);
                    // Gets the status record behind this event; IsExecuteEvent(res) decides
                    // whether the event may run.
                    CharStatusRes res = GetCurrentCharStatusInfo(func, Launcher);
                    if (IsExecuteEvent(res))
                    {
                        float time = Utility.ToFloat(func.Paramet2);
                        float attackFactor = Utility.ToFloat(func.Paramet3);
                        float defendFactor = Utility.ToFloat(func.Paramet4);
                        float criticalStrikeFactor = Utility.ToFloat(func.Paramet5);
                        float criticalFactor = Utility.ToFloat(func.Paramet6);
                        float toleranceFactor = Utility.ToFloat(func.Paramet7);
                        float sunderFactor = Utility.ToFloat(func.Paramet8);
                        float penetrateFactor = Utility.ToFloat(func.Paramet9);
                        float swordDamageAddFactor = Utility.ToFloat(func.Paramet10);
                        float blowDamageAddFactor = Utility.ToFloat(func.Paramet11);
                        float energyDamageAddFactor = Utility.ToFloat(func.Paramet12);
                        float swordDamageDerateFactor = Utility.ToFloat(func.Paramet13);
                        float blowDamageDerateFactor = Utility.ToFloat(func.Paramet14);
                        float energyDamageDerateFactor = Utility.ToFloat(func.Paramet15);
                        bool useCurrentMP = false;
                        // An empty Paramet17 keeps the skill's fixed EnergyValue as the energy
                        // source.
                        if (!string.IsNullOrEmpty(func.Paramet17))
                        {
                            useCurrentMP = Utility.ToBool(func.Paramet17);
                        }
                        ESkills entity = LBase.Get<ESkills>(skillID);
                        float energyValue = 0f;
                        // energyValue is the energy divided by 100. Example: CurMP 40 plus 60
                        // stored for this skill in skillInfoList gives (40 + 60) / 100 = 1.0; a
                        // skill EnergyValue of 50 gives 0.5.
                        if (useCurrentMP)
                        {
                            if (launcherModel.skillInfoList.ContainsKey(skillID))
                            {
                                energyValue = ((float)(launcherModel.RoleStatus.CurMP + launcherModel.skillInfoList[skillID])) / 100f;
                            }
                            else
                            {
                                energyValue = ((float)launcherModel.RoleStatus.CurMP) / 100f;
                            }
                        }
                        else
                        {
                            energyValue = entity.EnergyValue / 100f;
                        }
                        // The record is reused when GetEnergyTransformInfo returns one. Otherwise
                        // a new record is created with a new GUID, the skill ID and Paramet16, and
                        // is added to m_CharEnergyTransformList.
                        CharStatusEventTransformRes energyTransformInfo = launcherModel.GetEnergyTransformInfo(skillID);
                        if (energyTransformInfo == null)
                        {
                            energyTransformInfo = new CharStatusEventTransformRes();
                            launcherModel.m_CharEnergyTransformList.Add(energyTransformInfo);
                            energyTransformInfo.ID = Guid.NewGuid().ToString();
                            energyTransformInfo.m_SkillID = skillID;
                            energyTransformInfo.m_AddBufferSkill = func.Paramet16;
                        }
                        // Recomputes only when no MP has been recorded yet, or when the launcher
                        // has MP left and the recorded amount exceeds it. Example: recorded 100
                        // with CurMP 30 recomputes, while recorded 20 with CurMP 30 keeps the old
                        // bonuses and leaves the status time untouched.
                        if ((energyTransformInfo.m_transformMP == 0f) || ((launcherModel.RoleStatus.CurMP > 0.0) && (energyTransformInfo.m_transformMP > ((float)launcherModel.RoleStatus.CurMP))))
                        {
                            if (useCurrentMP)
                            {
                                if (launcherModel.skillInfoList.ContainsKey(skillID))
                                {
                                    // Records current MP plus the energy stored for this skill as
                                    // the transformed amount.
                                    energyTransformInfo.m_transformMP = (float)(launcherModel.RoleStatus.CurMP + launcherModel.skillInfoList[skillID]);
                                    // Current MP is emptied only when the skill has a fixed energy
                                    // value and some energy was stored for it.
                                    if ((entity.EnergyValue > 0) && (launcherModel.skillInfoList[skillID] > 0f))
                                    {
                                        launcherModel.RoleStatus.CurMP = 0.0;
                                    }
                                }
                                else
                                {
                                    energyTransformInfo.m_transformMP = (float)launcherModel.RoleStatus.CurMP;
                                }
                                if (launcherModel.skillInfoList.ContainsKey(skillID))
                                {
                                    // Passes the recorded amount and the stored skill energy, both
                                    // truncated to int, on to TriggerMoreEnergyConsume.
                                    TriggerMoreEnergyConsume(launcherModel.gameObject, (int)energyTransformInfo.m_transformMP, true, (int)launcherModel.skillInfoList[skillID]);
                                }
                            }
                            // Each bonus is factor * energyValue; for example, an attack factor of
                            // 0.2 with energyValue 1.0 stores 0.2. m_HpChangePer keeps the raw
                            // energyValue.
                            energyTransformInfo.m_AttackTransformAdd = attackFactor * energyValue;
                            energyTransformInfo.m_DefendTransformAdd = defendFactor * energyValue;
                            energyTransformInfo.m_CriticalStrikeTransformAdd = criticalStrikeFactor * energyValue;
                            energyTransformInfo.m_CriticalTransformAdd = criticalFactor * energyValue;
                            energyTransformInfo.m_ToleranceTransformAdd = toleranceFactor * energyValue;
                            energyTransformInfo.m_SunderTransformAdd = sunderFactor * energyValue;
                            energyTransformInfo.m_PenetrateTransformAdd = penetrateFactor * energyValue;
                            energyTransformInfo.m_SwordDamageAddTransformAdd = swordDamageAddFactor * energyValue;
                            energyTransformInfo.m_BlowDamageAddTransformAdd = blowDamageAddFactor * energyValue;
                            energyTransformInfo.m_EnergyDamageAddTransformAdd = energyDamageAddFactor * energyValue;
                            energyTransformInfo.m_SwordDamageDerateTransformAdd = swordDamageDerateFactor * energyValue;
                            energyTransformInfo.m_BlowDamageDerateTransformAdd = blowDamageDerateFactor * energyValue;
                            energyTransformInfo.m_EnergyDamageDerateTransformAdd = energyDamageDerateFactor * energyValue;
                            energyTransformInfo.m_HpChangePer = energyValue;
                            // The status gains base duration * energyValue seconds and records,
                            // through m_TransformID, which transform record it belongs to.
                            res.m_CurLastTime += time * energyValue;
                            res.m_TransformID = energyTransformInfo.ID;
                        }
                        // The trigger event fires for every handled event, even when the bonuses
                        // were not recomputed.
                        ExcuteStatusTriggerEvent(StatusFuncType.EnergyTransform, Launcher);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether an EnergyConservation status applies to skillID. When isCheck is false it
        /// also spends one use by decrementing the status's m_CurLastCount; isCheck true is a pure
        /// query that changes nothing.
        /// </summary>
        public static bool TriggerEnergyConservation(GameObject Launcher, int skillID, bool isCheck)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return false;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.EnergyConservation))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.EnergyConservation, Launcher);
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[i];
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        // An empty Paramet1 covers every skill.
                        string coveredSkillIDs = funcEvent.Paramet1;
                        if (string.IsNullOrEmpty(coveredSkillIDs))
                        {
                            if (!isCheck)
                            {
                                CharStatusRes res = GetCurrentCharStatusInfo(funcEvent, Launcher);
                                if (res != null)
                                {
                                    res.m_CurLastCount--;
                                }
                            }
                            return true;
                        }
                        // The test is a substring search in the Paramet1 text, not a comparison
                        // against separated IDs.
                        if (coveredSkillIDs.Contains(skillID.ToString()))
                        {
                            if (!isCheck)
                            {
                                CharStatusRes res = GetCurrentCharStatusInfo(funcEvent, Launcher);
                                if (res != null)
                                {
                                    res.m_CurLastCount--;
                                }
                            }
                            return true;
                        }
                        // Only the first executable event is consulted; if it does not cover the
                        // skill, the answer is false even when later events would cover it.
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Raises outgoing damage in proportion to how far the launcher's HP fraction is above a
        /// threshold. It uses the lowest positive threshold among executable events, together with
        /// that event's own scale.
        /// </summary>
        public static int TriggerHPTransformDamage(GameObject Launcher, int currentDamage)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return currentDamage;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.SelfMoreHPTransformDamage))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.SelfMoreHPTransformDamage, Launcher);
                float hpThreshold = 0f;
                float damageScale = 0f;
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[i];
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        float eventThreshold = Utility.ToFloat(funcEvent.Paramet1);
                        float eventScale = Utility.ToFloat(funcEvent.Paramet2);
                        // hpThreshold == 0 only means "nothing picked yet". An event whose threshold is 0
                        // never takes the place of a chosen one, and it cannot start the choice
                        // either, because 0 also fails the > 0 check below.
                        if ((hpThreshold == 0f) || (hpThreshold > eventThreshold))
                        {
                            hpThreshold = eventThreshold;
                            damageScale = eventScale;
                        }
                    }
                }
                if (hpThreshold > 0f)
                {
                    // Example: CurHP 80 of LifeLimit 100 gives 0.8; with threshold 0.5 and scale 2
                    // this gives (0.8 - 0.5) * 2 = 0.6, so 100 damage becomes 100 + 60 = 160.
                    float hpFraction = ((float)launcherModel.RoleStatus.CurHP) / ((float)launcherModel.RoleStatus.FightAttribute.LifeLimit);
                    if (hpFraction > hpThreshold)
                    {
                        float bonusFactor = (hpFraction - hpThreshold) * damageScale;
                        // The bonus is truncated to int before it is added; at or below the
                        // threshold, damage is unchanged.
                        currentDamage += (int)(currentDamage * bonusFactor);
                    }
                }
            }
            return currentDamage;
        }

        /// <summary>
        /// Raises damage against a receiver whose HP fraction is below an event threshold. The
        /// bonus scales with the size of the hit relative to the receiver's maximum HP and is
        /// capped at threshold * factor.
        /// </summary>
        public static int TriggerTargetLowerHPIncreaseDamage(GameObject Launcher, GameObject Recevier, int currentDamage)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return currentDamage;
            }
            CharInstanceModel receiverModel = Recevier.GetComponent<CharInstanceModel>();
            if (receiverModel == null)
            {
                return currentDamage;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.TargetLowerHPIncreaseDamage))
            {
                // The receiver's HP fraction is computed once, before any event is read, and
                // reused for every event.
                float targetHPFraction = ((float)receiverModel.RoleStatus.CurHP) / ((float)receiverModel.RoleStatus.FightAttribute.LifeLimit);
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.TargetLowerHPIncreaseDamage, Launcher);
                if (funcEventList.Count > 0)
                {
                    for (int i = 0; i < funcEventList.Count; i++)
                    {
                        EStatusFuncEvent funcEvent = funcEventList[i];
                        if (IsExecuteEvent(funcEvent, Launcher))
                        {
                            float hpThreshold = Utility.ToFloat(funcEvent.Paramet1);
                            float damageFactor = Utility.ToFloat(funcEvent.Paramet2);
                            damageFactor *= 100f;
                            if (targetHPFraction < hpThreshold)
                            {
                                // Example: LifeLimit 100, target HP fraction 0.2, Paramet1 0.3 and
                                // Paramet2 0.5 (50 after scaling). A 10-damage hit gives 10 / 100
                                // * 50 = 5, which is under the cap of 0.3 * 50 = 15, so damage
                                // becomes 10 + 50 = 60. Mathf.Abs keeps the factor non-negative
                                // when damage is negative.
                                float bonusFactor = Mathf.Abs(currentDamage) / ((float)receiverModel.RoleStatus.FightAttribute.LifeLimit);
                                bonusFactor *= damageFactor;
                                float maxBonusFactor = hpThreshold * damageFactor;
                                if (bonusFactor > maxBonusFactor)
                                {
                                    bonusFactor = maxBonusFactor;
                                }
                                currentDamage += (int)(currentDamage * bonusFactor);
                                // ClearCurrentStatusFuncEventList is called for this function type
                                // after each bonus that is applied.
                                ClearCurrentStatusFuncEventList(StatusFuncType.TargetLowerHPIncreaseDamage, Launcher);
                            }
                        }
                    }
                }
            }
            return currentDamage;
        }

        /// <summary>
        /// Counts hits the launcher has taken, either in total or for one attack distance. Once an
        /// InjuredCount event's required count is reached, it resets those counters, runs an
        /// optional skill string and may start a defend skill. The counters live on the
        /// CharStatesParams returned by CharCtr.GetCharStateParams.
        /// </summary>
        public static void TriggerInjuredCountToDefend(GameObject Launcher, AttackDistanceType type)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.InjuredCount))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.InjuredCount, Launcher);
                for (int index = 0; index < funcEventList.Count; index++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[index];
                    // Paramet1 is the number of hits needed, Paramet2 a skill string to execute,
                    // Paramet3 a defend skill ID and Paramet4 an optional distance type name.
                    int requiredCount = Utility.ToInt(funcEvent.Paramet1);
                    string distanceTypeName = funcEvent.Paramet4;
                    int injuredCount = 0;
                    CharStatesParams charStateParams = Launcher.GetComponent<CharCtr>().GetCharStateParams();
                    // With no distance type, hits from all four distances are summed. With one,
                    // only the counter for the current hit's distance counts, and an event naming
                    // another distance keeps injuredCount at 0 and is skipped.
                    if (string.IsNullOrEmpty(distanceTypeName))
                    {
                        injuredCount = (((charStateParams.m_NormalDisInjuredCount + charStateParams.m_NearDisInjuredCount) + charStateParams.m_FarDisInjuredCount) + charStateParams.m_SpecialDisInjuredCount);
                    }
                    else if (distanceTypeName == type.ToString())
                    {
                        switch (type)
                        {
                            case AttackDistanceType.Normal:
                                injuredCount = charStateParams.m_NormalDisInjuredCount;
                                break;

                            case AttackDistanceType.Far:
                                injuredCount = charStateParams.m_FarDisInjuredCount;
                                break;

                            case AttackDistanceType.Near:
                                injuredCount = charStateParams.m_NearDisInjuredCount;
                                break;

                            case AttackDistanceType.Special:
                                injuredCount = charStateParams.m_SpecialDisInjuredCount;
                                break;
                        }
                    }
                    // Because of short-circuit evaluation, IsExecuteEvent is reached only after
                    // the count checks pass. A required count of 0 or less still needs at least
                    // one hit.
                    if ((injuredCount > 0) && (injuredCount >= requiredCount) && IsExecuteEvent(funcEvent, Launcher))
                    {
                        // Resets exactly the counters that were read, so the next trigger needs a
                        // fresh run of hits.
                        if (string.IsNullOrEmpty(distanceTypeName))
                        {
                            charStateParams.m_NormalDisInjuredCount = 0;
                            charStateParams.m_FarDisInjuredCount = 0;
                            charStateParams.m_NearDisInjuredCount = 0;
                            charStateParams.m_SpecialDisInjuredCount = 0;
                        }
                        else
                        {
                            switch (type)
                            {
                                case AttackDistanceType.Normal:
                                    charStateParams.m_NormalDisInjuredCount = 0;
                                    break;

                                case AttackDistanceType.Far:
                                    charStateParams.m_FarDisInjuredCount = 0;
                                    break;

                                case AttackDistanceType.Near:
                                    charStateParams.m_NearDisInjuredCount = 0;
                                    break;

                                case AttackDistanceType.Special:
                                    charStateParams.m_SpecialDisInjuredCount = 0;
                                    break;
                            }
                        }
                        if (!string.IsNullOrEmpty(funcEvent.Paramet2))
                        {
                            // Runs the Paramet2 skill string through LCharSkillExecutor for this
                            // character and its other weapon.
                            LCharSkillExecutor.Executor(Launcher.GetComponent<CharActionCallBacks>(), Launcher.GetComponent<CharCtr>().m_RoleName, funcEvent.Paramet2, 0, 1, Launcher.GetComponent<CharCtr>().OtherWeaponID);
                        }
                        // Without a defend skill, the loop ends here and no further events are
                        // checked.
                        if (string.IsNullOrEmpty(funcEvent.Paramet3))
                        {
                            break;
                        }
                        int skillId = Utility.ToInt(funcEvent.Paramet3);
                        // The defend skill starts only when its ID is positive, no defend skill is
                        // already recorded, it is not silenced and SkillBreak accepts it. Its clip
                        // name is then stored as m_CurrentDefendSkill.
                        if (((skillId > 0) && string.IsNullOrEmpty(Launcher.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill)) && (!IsSilenceSkill(Launcher, skillId, false) && Launcher.GetComponent<CharSkillCtr>().SkillBreak(skillId, Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0f, false, false, false, 0, false, false)))
                        {
                            ESkills defendSkill = LBase.Get<ESkills>(skillId);
                            Launcher.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill = defendSkill.ClipName;
                        }
                        // Returns after the first event that fired, whether or not a defend skill
                        // started.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the skill ID the launcher should actually cast for skillID: the replacement from
        /// a matching ReplaceSkill event, or skillID itself. Returns 0 when the launcher has no
        /// CharInstanceModel. A replacement needs the trigger window opened by
        /// TriggerReplaceSkillWaitingTime, meaning m_isTrigger is set and TriggerValidTime is
        /// positive.
        /// </summary>
        public static int ReplaceSkill(GameObject Launcher, int skillID, bool isCombo, bool IsTrigger)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return 0;
            }
            bool isReplaced = false;
            int resultSkillID = skillID;
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.ReplaceSkill))
            {
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.ReplaceSkill, Launcher);
                for (int index = 0; index < funcEventList.Count; index++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[index];
                    // Paramet1 is an optional '#'-separated list of prerequisite skill IDs,
                    // Paramet2 the skill to replace and Paramet3 the replacement.
                    string[] preSkillIDs = new string[0];
                    if (!string.IsNullOrEmpty(funcEvent.Paramet1))
                    {
                        preSkillIDs = funcEvent.Paramet1.Split(new char[] { '#' });
                    }
                    int curSkill = Utility.ToInt(funcEvent.Paramet2);
                    int replaceSkillID = Utility.ToInt(funcEvent.Paramet3);
                    // Events with a non-positive skill or replacement, or with a different skill,
                    // are skipped.
                    if (((replaceSkillID > 0) && (curSkill > 0)) && (curSkill == skillID))
                    {
                        IMRoleSkillCast skillCast = launcherModel.RoleStatus.SkillCastList.FirstOrDefault<IMRoleSkillCast>(s => s.SkillID == curSkill);
                        CharStatusRes res = GetCurrentCharStatusInfo(funcEvent, Launcher);
                        // If the replacement is already the skill in progress, it is kept without
                        // consuming the trigger.
                        if (Launcher.GetComponent<CharSkillCtr>().GetCurrentSkillID(null, false) == replaceSkillID)
                        {
                            isReplaced = true;
                            resultSkillID = replaceSkillID;
                            break;
                        }
                        // Outside an open trigger window, isReplaced stays false and this event
                        // does not change the result.
                        if (res.m_isTrigger && (res.TriggerValidTime > 0f))
                        {
                            if (preSkillIDs.Length != 0)
                            {
                                for (int i = 0; i < preSkillIDs.Length; i++)
                                {
                                    int preSkill = Utility.ToInt(preSkillIDs[i]);
                                    IMRoleSkillCast preSkillCast = launcherModel.RoleStatus.SkillCastList.FirstOrDefault<IMRoleSkillCast>(s => s.SkillID == preSkill);
                                    // A prerequisite passes when it has been cast at least once,
                                    // or when it has no cast record at all.
                                    if (((preSkillCast != null) && (preSkillCast.CastCount > 0)) || (preSkillCast == null))
                                    {
                                        // SkillBreak is attempted when the launcher is idle, or
                                        // when it is mid-skill and the call has IsTrigger set.
                                        // Mid-skill without IsTrigger only reports the replacement
                                        // ID.
                                        if ((Launcher.GetComponent<CharCtr>().GetCharStateParams().m_InSkill && IsTrigger) || !Launcher.GetComponent<CharCtr>().GetCharStateParams().m_InSkill)
                                        {
                                            if (Launcher.GetComponent<CharSkillCtr>().SkillBreak(replaceSkillID, Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, res.TriggerValidTime, false, false, true, skillCast.CommandID, isCombo, true))
                                            {
                                                isReplaced = true;
                                                if (preSkillCast != null)
                                                {
                                                    // Resets the prerequisite's cast count so it must be
                                                    // cast again before the next replacement.
                                                    preSkillCast.CastCount = 0;
                                                }
                                                // After a successful break, fires the status trigger
                                                // event, spends one use from m_CurLastCount when any
                                                // remain, and then zeroes TriggerValidTime, which
                                                // closes the window checked above.
                                                ExcuteStatusEvent(ModelType.StatusTrigger, res.MoldeID, Launcher, 0);
                                                if (res.m_CurLastCount > 0)
                                                {
                                                    res.m_CurLastCount--;
                                                }
                                                if ((res.m_CurLastCount > 0) || (res.PassiveSkillID > 0))
                                                {
                                                    // m_isTrigger is cleared only while uses remain or
                                                    // when the status belongs to a passive skill.
                                                    // Otherwise it stays set, but the zero
                                                    // TriggerValidTime still keeps the window closed.
                                                    res.m_isTrigger = false;
                                                }
                                                res.TriggerValidTime = 0f;
                                            }
                                        }
                                        else
                                        {
                                            isReplaced = true;
                                        }
                                    }
                                }
                            }
                            else if (IsTrigger)
                            {
                                // With no prerequisites, only a call with IsTrigger set can start
                                // the replacement, using the same bookkeeping as above; without
                                // IsTrigger, the replacement ID is only reported.
                                if (Launcher.GetComponent<CharSkillCtr>().SkillBreak(replaceSkillID, Launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, res.TriggerValidTime, false, false, true, skillCast.CommandID, isCombo, false))
                                {
                                    isReplaced = true;
                                    ExcuteStatusEvent(ModelType.StatusTrigger, res.MoldeID, Launcher, 0);
                                    if (res.m_CurLastCount > 0)
                                    {
                                        res.m_CurLastCount--;
                                    }
                                    if ((res.m_CurLastCount > 0) || (res.PassiveSkillID > 0))
                                    {
                                        res.m_isTrigger = false;
                                    }
                                    res.TriggerValidTime = 0f;
                                }
                            }
                            else
                            {
                                isReplaced = true;
                            }
                        }
                        if (isReplaced)
                        {
                            resultSkillID = replaceSkillID;
                            break;
                        }
                    }
                }
            }
            return resultSkillID;
        }

        /// <summary>
        /// Opens the trigger window that ReplaceSkill checks, when the launcher plays a skill. The
        /// played skill is looked up by the motion key "&lt;skillName&gt;_&lt;real role name&gt;"
        /// in LSkills.AllMotionList, and an unknown motion ends the call.
        /// </summary>
        public static void TriggerReplaceSkillWaitingTime(GameObject Launcher, string skillName)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.ReplaceSkill))
            {
                int playedSkillID = 0;
                string realRoleName = Launcher.GetComponent<CharCtr>().GetRealRoleName();
                if (LSkills.AllMotionList(false).ContainsKey(skillName + "_" + realRoleName))
                {
                    ESkills motionSkill = LSkills.AllMotionList(false)[skillName + "_" + realRoleName];
                    if (motionSkill != null)
                    {
                        playedSkillID = motionSkill.ID;
                    }
                }
                if (playedSkillID == 0)
                {
                    return;
                }
                List<EStatusFuncEvent> funcEventList = GetCurrentStatusFuncEventList(StatusFuncType.ReplaceSkill, Launcher);
                for (int i = 0; i < funcEventList.Count; i++)
                {
                    EStatusFuncEvent funcEvent = funcEventList[i];
                    // Paramet4 is the window length that is stored in TriggerValidTime.
                    float time = Utility.ToFloat(funcEvent.Paramet4);
                    CharStatusRes res = GetCurrentCharStatusInfo(funcEvent, Launcher);
                    // Statuses whose window is already open are left as they are.
                    if ((res != null) && !res.m_isTrigger)
                    {
                        if (!string.IsNullOrEmpty(funcEvent.Paramet1))
                        {
                            string[] preSkillIDs = funcEvent.Paramet1.Split(new char[] { '#' });
                            // With prerequisites, the window opens only after one of the listed
                            // skills, and the call ends at the first such event.
                            if (preSkillIDs.Contains<string>(playedSkillID.ToString()))
                            {
                                res.m_isTrigger = true;
                                res.TriggerValidTime = time;
                                return;
                            }
                        }
                        else if (funcEvent.Paramet3 != playedSkillID.ToString())
                        {
                            // Without prerequisites, any played skill other than the replacement
                            // itself (Paramet3, compared as text) opens the window, and later
                            // events are still examined.
                            res.m_isTrigger = true;
                            res.TriggerValidTime = time;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires the KillEnemy status trigger event for the launcher when it carries such a status.
        /// </summary>
        public static void TriggerKillEnemy(GameObject Launcher)
        {
            CharInstanceModel launcherModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.KillEnemy))
            {
                ExcuteStatusTriggerEvent(StatusFuncType.KillEnemy, Launcher);
            }
        }

        /// <summary>
        /// Applies the status named in Paramet1 of the first MoveAddStatus event to the receiver
        /// itself. It records that status's ID on the owning status so TriggerMoveAddStatus can
        /// zero its time later.
        /// </summary>
        public static void CheckMoveAddStatus(GameObject Recevier)
        {
            CharInstanceModel receiverModel = Recevier.GetComponent<CharInstanceModel>();
            if ((receiverModel != null) && receiverModel.IsHaveCurrentStatus(StatusFuncType.MoveAddStatus))
            {
                List<EStatusFuncEvent> eventList = GetCurrentStatusFuncEventList(StatusFuncType.MoveAddStatus, Recevier);
                // Only the first event in the list is consulted.
                if (IsExecuteEvent(eventList[0], Recevier))
                {
                    CharStatusRes charStatusInfo = GetCurrentCharStatusInfo(eventList[0], Recevier);
                    int statusID = Utility.ToInt(eventList[0].Paramet1);
                    AddStatusToChar(Recevier, Recevier, statusID, 0, 0, null, 0);
                    // Only the first added status ID is recorded; later calls do not overwrite it.
                    if (charStatusInfo.m_ExtrasStatusID == 0)
                    {
                        charStatusInfo.m_ExtrasStatusID = statusID;
                    }
                }
            }
        }

        /// <summary>
        /// For each MoveAddStatus status on the receiver that recorded an extra status, sets that
        /// extra status's remaining time to 0. The IDs come from CheckMoveAddStatus.
        /// </summary>
        public static void TriggerMoveAddStatus(GameObject Recevier)
        {
            CharInstanceModel receiverModel = Recevier.GetComponent<CharInstanceModel>();
            if ((receiverModel != null) && receiverModel.IsHaveCurrentStatus(StatusFuncType.MoveAddStatus))
            {
                List<CharStatusRes> charStatusInfo = GetCharStatusInfo(StatusFuncType.MoveAddStatus, Recevier);
                foreach (CharStatusRes moveStatus in charStatusInfo)
                {
                    if (moveStatus.m_ExtrasStatusID > 0)
                    {
                        CharStatusRes extraStatus = GetStatus(Recevier, moveStatus.m_ExtrasStatusID);
                        if (extraStatus != null)
                        {
                            extraStatus.m_CurLastTime = 0f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires the PickProp status trigger event for the current player, if there is one and it
        /// carries such a status.
        /// </summary>
        public static void TriggerPickProp()
        {
            GameObject currentPlayer = LPlayerStatus.GetCurrentPlayer();
            if (currentPlayer != null)
            {
                CharInstanceModel playerModel = currentPlayer.GetComponent<CharInstanceModel>();
                if ((playerModel != null) && playerModel.IsHaveCurrentStatus(StatusFuncType.PickProp))
                {
                    ExcuteStatusTriggerEvent(StatusFuncType.PickProp, currentPlayer);
                }
            }
        }
    }
}
