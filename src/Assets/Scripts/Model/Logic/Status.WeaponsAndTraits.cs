/*
 * Applies a character's active status-function events to combat: kill statistics per camp, skill
 * enabling, missile counts, effect names, damage and defense changes, HP-loss stacks and revenge
 * marks. Most methods follow one pattern: fetch the events of one StatusFuncType for a GameObject
 * with GetCurrentStatusFuncEventList, keep those that pass IsExecuteEvent, read the string
 * parameters Paramet1 to Paramet3 through ToInt, ToFloat or ToBool, and fold them into a returned
 * value or into a passed-in attribute object. Shared state sits on CharInstanceModel.RoleStatus,
 * on CharStatusRes instances (stack count m_AddBufferCount, trigger delay, remaining count, linked
 * status id) and on the current player status from LPlayerStatus.
 */
using System;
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
        /// Counts the launcher's kills per side number of the victim, but only while the launcher
        /// has at least one StatisticsKillCharByCamp event. Each camp keeps a single
        /// KillCharCampInfo holding its kill count and a '|'-joined list of distinct drop models.
        /// </summary>
        public static void TriggerStatisticsKillCharByCamp(GameObject Launcher, GameObject killedObj)
        {
            if (Launcher == null)
            {
                return;
            }
            if (GetCurrentStatusFuncEventList(StatusFuncType.StatisticsKillCharByCamp, Launcher).Count > 0)
            {
                CharInstanceModel instanceModel = Launcher.GetComponent<CharInstanceModel>();
                CharInstanceModel killedModel = killedObj.GetComponent<CharInstanceModel>();
                // Objects without a CharInstanceModel are not counted at all.
                if (killedModel != null)
                {
                    instanceModel.RoleStatus.KilledCharByCampStateCount++;
                    // The victim's level row is found from its role's level mode and its current
                    // level, and gives the drop model recorded below.
                    ERoleLevel killedRoleLevel =
                        LObjectIndex.ListRoleLevelByModelName(LBase.Get<ERole>(killedModel.RoleStatus.RoleID).LevelMode)
                            .FirstOrDefault(c => c.Level == killedModel.RoleStatus.Level);
                    // An existing entry for the camp is updated. Otherwise a new one starts at
                    // KillNum 1 with the victim's drop model.
                    if (
                        instanceModel.RoleStatus.KilledCharCampList.Any(
                            c => c.Camp == killedModel.RoleStatus.SideNum))
                    {
                        KillCharCampInfo info =
                            instanceModel.RoleStatus.KilledCharCampList.FirstOrDefault(
                                c => c.Camp == killedModel.RoleStatus.SideNum);
                        info.KillNum++;
                        string dropList = info.DropInfo;
                        if (string.IsNullOrEmpty(dropList))
                        {
                            dropList = killedRoleLevel.DropModel;
                        }
                        else
                        {
                            // Drop models are kept once each. For example, DropInfo "A|B" stays
                            // "A|B" after a kill dropping "B" and becomes "A|B|C" after one
                            // dropping "C".
                            if (!dropList.Split('|').Contains(killedRoleLevel.DropModel))
                            {
                                dropList = dropList + "|" + killedRoleLevel.DropModel;
                            }
                        }
                        info.DropInfo = dropList;
                    }
                    else
                    {
                        KillCharCampInfo info = new KillCharCampInfo();
                        info.Camp = killedModel.RoleStatus.SideNum;
                        info.KillNum = 1;
                        info.DropInfo = killedRoleLevel.DropModel;
                        instanceModel.RoleStatus.KilledCharCampList.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any event of the given type lists the skill id in Paramet1 as
        /// '|'-separated ids. For example, Paramet1 "101|205" matches skill 205 but not 20, because
        /// whole tokens are compared. Events with an empty Paramet1 are skipped.
        /// </summary>
        public static bool IsTriggerStatusBySkillID(GameObject Launcher, StatusFuncType type, int skillID)
        {
            bool result = false;
            List<EStatusFuncEvent> listFuncEvent = GetCurrentStatusFuncEventList(type, Launcher);
            foreach (EStatusFuncEvent funcEvent in listFuncEvent)
            {
                if (!string.IsNullOrEmpty(funcEvent.Paramet1) &&
                    funcEvent.Paramet1.Split('|').Contains(skillID.ToString()))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns Paramet2 of the first AddMissileNum event whose Paramet1 equals the skill id.
        /// Any later matching events are ignored. When nothing matches it returns 0, so the caller
        /// adds no missiles.
        /// </summary>
        public static int TriggerAddMissileNum(GameObject Launcher, int skillID)
        {
            List<EStatusFuncEvent> listFuncEvent = GetCurrentStatusFuncEventList(StatusFuncType.AddMissileNum, Launcher);
            foreach (EStatusFuncEvent funcEvent in listFuncEvent)
            {
                if (funcEvent.Paramet1.ToInt() == skillID)
                {
                    return funcEvent.Paramet2.ToInt();
                }
            }
            return 0;
        }

        /// <summary>
        /// The first ReplaceSkillEffect event whose Paramet1 equals the old name exactly supplies
        /// the replacement name. Without a match the name comes back unchanged.
        /// </summary>
        public static string GetNewEffectName(GameObject Launcher, string oldName)
        {
            List<EStatusFuncEvent> listFuncEvent = GetCurrentStatusFuncEventList(StatusFuncType.ReplaceSkillEffect, Launcher);
            foreach (EStatusFuncEvent funcEvent in listFuncEvent)
            {
                if (funcEvent.Paramet1 == oldName)
                {
                    return funcEvent.Paramet2;
                }
            }
            return oldName;
        }

        /// <summary>
        /// Sums Paramet2 over the SkillRelatedWeaponAttack events whose Paramet1 is 0, which
        /// applies to any skill, or equals the skill id. With events (0, 0.1) and (301, 0.2), skill
        /// 301 gets 0.3 and skill 302 gets 0.1. With no events the result is 0.
        /// </summary>
        public static float GetWeaponAttackScale(GameObject Launcher, int skillID)
        {
            float scale = 0;
            List<EStatusFuncEvent> listFuncEvent = GetCurrentStatusFuncEventList(StatusFuncType.SkillRelatedWeaponAttack, Launcher);
            foreach (EStatusFuncEvent funcEvent in listFuncEvent)
            {
                int paramet1 = funcEvent.Paramet1.ToInt();
                float paramet2 = funcEvent.Paramet2.ToFloat();
                if (paramet1 == 0 || skillID == paramet1)
                {
                    scale = scale + paramet2;
                }
            }
            return scale;
        }

        /// <summary>
        /// Reads the EnableSkill events straight from the given status resource rather than from
        /// the launcher's current list. For each nonzero skill id in Paramet1 it switches the
        /// launcher's matching skill cast on. RemoveEnableSkill below mirrors this and switches it
        /// off.
        /// </summary>
        public static void TriggerEnableSkill(GameObject Launcher, CharStatusRes cRes)
        {
            if (IsHaveCurStatusFunc(StatusFuncType.EnableSkill, cRes))
            {
                foreach (EStatusFuncEvent funcEvent in cRes.statusFuncEventList[StatusFuncType.EnableSkill])
                {
                    int skillID = funcEvent.Paramet1.ToInt();
                    if (skillID != 0)
                    {
                        ESkills skill = LBase.Get<ESkills>(skillID);
                        // The cast is matched by skill code, not by id, and List.Find changes only
                        // the first entry with that code.
                        IMRoleSkillCast aim = Launcher.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.Find(s => s.SkillCode == skill.GetSkillCode());
                        if (aim != null && !aim.IsEnable)
                        {
                            aim.IsEnable = true;
                        }
                    }
                }
            }
        }

        public static void RemoveEnableSkill(GameObject Launcher, CharStatusRes cRes)
        {
            // Gated by the end-of-status check, so it pairs with TriggerEnableSkill when the
            // status ends.
            if (IsHaveCurStatusFuncInEnd(StatusFuncType.EnableSkill, cRes))
            {
                foreach (EStatusFuncEvent funcEvent in cRes.statusFuncEventList[StatusFuncType.EnableSkill])
                {
                    int skillID = funcEvent.Paramet1.ToInt();
                    if (skillID != 0)
                    {
                        ESkills skill = LBase.Get<ESkills>(skillID);
                        IMRoleSkillCast aim = Launcher.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.Find(s => s.SkillCode == skill.GetSkillCode());
                        if (aim != null && aim.IsEnable)
                        {
                            aim.IsEnable = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the receiver's bone effects for this status. It extends their lifetime and
        /// passes the stack ratio, current stacks over MaxTriggerLayer. For example, 3 stacks of a
        /// 5-layer maximum gives 0.6.
        /// </summary>
        private static void UpdateBoneEffect(GameObject Receiver, CharStatusRes cRes)
        {
            if (Receiver.GetComponent<CharCtr>() != null)
            {
                foreach (GameObject go in Receiver.GetComponent<CharCtr>().GetStatusEffect(cRes.MoldeID))
                {
                    // Effects named in HitEffect are left alone. A null HitEffect excludes none.
                    if (cRes.HitEffect == null || !cRes.HitEffect.Contains(go.name))
                    {
                        go.GetComponent<EffectCtr>().lasttime = 1000f;
                        // The float cast keeps the division from truncating, which would give 0
                        // for any count below the maximum.
                        go.GetComponent<EffectCtr>().UpdateLayerRateCountOnBone((float)cRes.m_AddBufferCount / cRes.GetModel().MaxTriggerLayer);
                    }
                }
            }
        }

        /// <summary>
        /// Fires the owning status of each UseShortcutKey event onto the launcher itself.
        /// </summary>
        public static void TriggerUseShortcutKey(GameObject Launcher)
        {
            // Unity's implicit bool check on Launcher also rejects destroyed objects, and inactive
            // objects are skipped as well.
            if (Launcher && Launcher.activeInHierarchy&&Launcher.GetComponent<CharInstanceModel>()!=null&&Launcher.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.UseShortcutKey))
            {
                List<EStatusFuncEvent> currentStatusFuncEventList = GetCurrentStatusFuncEventList(StatusFuncType.UseShortcutKey, Launcher);
                for (int i = 0; i < currentStatusFuncEventList.Count; i++)
                    {
                        ExcuteStatusEvent(ModelType.StatusTrigger, currentStatusFuncEventList[i].OwnerID, Launcher, 0);
                    }
            }
        }

        /// <summary>
        /// On each hit, fires the owning status of each executable ComboHitTrigger event onto the
        /// receiver. Launchers that carry a ReplisomeObj component never trigger.
        /// </summary>
        public static void ComboHitTrigger(GameObject Launcher, GameObject Recevier, int curSkillID)
        {
            if (Launcher.GetComponent<ReplisomeObj>() != null)
                return;
            List<EStatusFuncEvent> funEventList = GetCurrentStatusFuncEventList(StatusFuncType.ComboHitTrigger, Launcher);
            if (funEventList.Count == 0)
                return;
            for(int i=0;i<funEventList.Count;i++)
            {
                if (IsExecuteEvent(funEventList[i], Launcher))
                {
                    CharStatusRes cRes = GetCurrentCharStatusInfo(funEventList[i], Launcher);
                    bool isChecked = false;
                    // isChecked ends false when Paramet3 does not parse to a bool.
                    funEventList[i].Paramet3.TryToBool(out isChecked);
                    // A normal trigger needs the delay to have run out and the caster skill to be
                    // 0 (any skill) or equal to the current skill. For example, CasterSkillID 12
                    // fires on skill 12 but not on skill 13. A true Paramet3 skips every one of
                    // these checks.
                    if ((cRes != null && cRes.TriggerDelayTime <= 0f && ((cRes.CasterSkillID > 0&& cRes.CasterSkillID == curSkillID) || cRes.CasterSkillID == 0))||isChecked)
                    {                     
                        ExcuteStatusEvent(ModelType.StatusTrigger, cRes.MoldeID, Recevier, 0);
                        // Restarting the delay from the model throttles the trigger, so later hits
                        // within that time fire only through the Paramet3 path. The remaining
                        // count then drops by one and never goes below 0.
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
        /// Clears, by model id, each status that GetStatusForType returns for the launcher with its
        /// flag set to true.
        /// </summary>
        public static void ClearAllDebuffer(GameObject Launcher)
        {
            List<CharStatusRes> debufferList = GetStatusForType(Launcher, true);
            foreach (CharStatusRes debuffer in debufferList)
            {                
                ClearCurrentStatus(debuffer.MoldeID, Launcher);                
            }                 
        }

        /// <summary>
        /// Keeps the stacks of a linked status in step with the fraction of HP the launcher has
        /// lost. The step size per stack is Paramet1 and the linked status id is Paramet2 of the
        /// chosen LoseHP event. The owner status remembers the link in m_ExtrasStatusID.
        /// </summary>
        public static void CheckHPChange(GameObject launcher)
        {
            CharInstanceModel launcherModel = launcher.GetComponent<CharInstanceModel>();
            if (launcherModel == null)
            {
                return;
            }
            if (launcherModel.IsHaveCurrentStatus(StatusFuncType.LoseHP))
            {
                float maxAffactValue = 0;
                int ownerID = 0;
                int statusID = 0;
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.LoseHP, launcher);
                for (int i = 0; i < funcMapList.Count; i++)
                {
                    float paramet1 = funcMapList[i].Paramet1.ToFloat();
                    int paramet2 = funcMapList[i].Paramet2.ToInt();
                    // The first event seeds the minimum. After that each event whose Paramet1 is
                    // at most the current minimum takes over, so on a tie the later event wins its
                    // owner and status id.
                    if (maxAffactValue == 0)
                    {
                        maxAffactValue = paramet1;
                    }
                    float tempValue = Mathf.Min(paramet1, maxAffactValue);
                    if (tempValue == paramet1)
                    {
                        maxAffactValue = tempValue;
                        ownerID = funcMapList[i].OwnerID;
                        statusID = paramet2;
                    }
                }
                // Stacks equal the lost HP fraction divided by the step, truncated. For example,
                // 500 of 1000 HP with step 0.25 gives 0.5 / 0.25 = 2 stacks.
                int addNum = (int)((1 - (float)launcherModel.RoleStatus.CurHP / launcherModel.RoleStatus.FightAttribute.LifeLimit) / maxAffactValue);
                CharStatusRes aim = GetStatus(launcher, ownerID);
                // A link id of 0 means no linked status has been applied yet. Each AddStatusToChar
                // call adds one stack, and the id is then recorded.
                if (aim.m_ExtrasStatusID == 0)
                {
                    while (addNum > 0)
                    {
                        addNum--;
                        AddStatusToChar(launcher, launcher, statusID);
                    }
                    aim.m_ExtrasStatusID = statusID;
                }
                else
                {
                    CharStatusRes newRes = GetStatus(launcher, statusID);
                    if (newRes != null)
                    {
                        // Missing stacks are topped up one call at a time. A surplus is cut by
                        // writing the count directly, so drops take effect at once.
                        if (newRes.m_AddBufferCount < addNum)
                        {
                            int needAddNum = addNum - newRes.m_AddBufferCount;
                            while (needAddNum > 0)
                            {
                                needAddNum--;
                                AddStatusToChar(launcher, launcher, statusID);
                            }
                        }
                        else
                        {
                            newRes.m_AddBufferCount = addNum;
                        }
                        // At zero stacks the link is cleared and the status is expired by zeroing
                        // its remaining time.
                        if (newRes.m_AddBufferCount == 0)
                        {
                            aim.m_ExtrasStatusID = 0;
                            newRes.m_CurLastTime = 0;
                        }
                    }
                    else
                    {
                        // The link was recorded but the status is gone, so it is rebuilt from
                        // scratch and relinked.
                        while (addNum > 0)
                        {
                            addNum--;
                            AddStatusToChar(launcher, launcher, statusID);
                        }
                        aim.m_ExtrasStatusID = statusID;
                    }
                }
            }
        }

        /// <summary>
        /// Each AddUseQECount event grants one extra use, whatever its parameters.
        /// </summary>
        public static int GetUseExtraQENum(GameObject launcher)
        {
            int addNum = 0;
            if (launcher.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.AddUseQECount))
            {
                addNum = GetCurrentStatusFuncEventList(StatusFuncType.AddUseQECount, launcher).Count;
            }
            return addNum;
        }

        /// <summary>
        /// Lowers incoming damage for each executable BattleDamageAdd event. Paramet1 is a flat
        /// amount; Paramet2 is a fraction per stack, multiplied by the status's stack count.
        /// Paramet3 chooses whether the event applies to Boss receivers or to others.
        /// </summary>
        public static int BattleDamageAdd(GameObject Launcher, GameObject Recevier, int damage, int skillID)
        {
            CharCtr recevierCtr = Recevier.GetComponent<CharCtr>();
            float _scaleDam = 0;
            int _constantDam = 0;
            int resultAffactValue = damage;
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel!=null && launcherCharModel.IsHaveCurrentStatus(StatusFuncType.BattleDamageAdd))
            {
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.BattleDamageAdd, Launcher);                
                foreach(EStatusFuncEvent funcEvent in funcMapList)
                {
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        CharStatusRes cRes = GetCurrentCharStatusInfo(funcEvent, Launcher);
                        int damAdd = funcEvent.Paramet1.ToInt();
                        float scaleDamAdd = funcEvent.Paramet2.ToFloat();                     
                        bool isCheckedForArt = funcEvent.Paramet3.ToBool();
                        // Together the two conditions pass only when the Paramet3 flag matches
                        // whether the receiver is a Boss: true applies only to Bosses, false only
                        // to non-Bosses.
                        if (!isCheckedForArt || recevierCtr.roleEntity.Type == CharType.Boss)
                        {
                            if (isCheckedForArt || recevierCtr.roleEntity.Type != CharType.Boss)
                            {
                                // A scale of zero or below is ignored, but the flat part still
                                // applies.
                                if (scaleDamAdd > 0)
                                {
                                    _scaleDam += scaleDamAdd * cRes.m_AddBufferCount;
                                }
                                _constantDam += damAdd;
                            }
                        }
                    }
                }
            }
            resultAffactValue = resultAffactValue - _constantDam;
            // The fraction applies to what is left after the flat cut and is truncated. For
            // example, 1000 damage, flat 100 and 0.1 times 2 stacks gives 900 - 180 = 720.
            resultAffactValue = resultAffactValue - (int)(resultAffactValue * _scaleDam);
            return resultAffactValue;
        }

        /// <summary>
        /// For each WeaponSkillExtraDamage event whose Paramet1 names a WeaponType held by the
        /// current player, adds Paramet2 to Attack and Paramet3 to AttackScale. The weapon check
        /// looks at the current player's equipment, not the receiver's.
        /// </summary>
        public static void WeaponSkillExtraDamage(GameObject recevier, EFightRoleAttribute fightAttrResult)
        {
            List<EStatusFuncEvent> funcList = GetCurrentStatusFuncEventList(StatusFuncType.WeaponSkillExtraDamage, recevier);
            if (funcList.Count > 0)
            {
                for (int i = 0; i < funcList.Count; i++)
                {
                    EStatusFuncEvent statusFunc = funcList[i];
                    // Enum.Parse throws when Paramet1 is not a WeaponType name.
                    if (HaveWeaponType((WeaponType)Enum.Parse(typeof(WeaponType), statusFunc.Paramet1)))
                    {
                        int tempAttack = 0;
                        statusFunc.Paramet2.TryToInt(out tempAttack);
                        fightAttrResult.Attack += tempAttack;
                        float attackScale = 0;
                        statusFunc.Paramet3.TryToFloat(out attackScale);
                        fightAttrResult.AttackScale += attackScale;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the current player's weapon-type equipment and returns true at the first item
        /// whose props entry has the requested weapon type. Items without a props entry are
        /// skipped.
        /// </summary>
        private static bool HaveWeaponType(WeaponType weaponType)
        {
            List<IMRoleEquipment> list_IMRoleEquipment = LPlayerStatus.GetCurrentPlayerStatus().EquipmentList.Where(c => c.Type == EquipmentType.Weapon).ToList<IMRoleEquipment>();
            for (int i = 0; i < list_IMRoleEquipment.Count; i++)
            {
                IMRoleEquipment instanceModel = list_IMRoleEquipment[i];
                EProps eProps = LBase.Get<EProps>(instanceModel.PropsID);
                if (eProps != null && eProps.WeaponType == weaponType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the lost HP fraction to AttackScale once, however many UnyieldingWill events exist.
        /// For example, 250 of 1000 HP gives +0.75, and full HP adds nothing.
        /// </summary>
        public static void UnyieldingWill(GameObject recevier, EFightRoleAttribute fightAttrResult)
        {
            CharInstanceModel recevierModel = recevier.GetComponent<CharInstanceModel>();
            List<EStatusFuncEvent> funcList = GetCurrentStatusFuncEventList(StatusFuncType.UnyieldingWill, recevier);
            if (funcList.Count > 0)
            {
                int lostPoint = recevierModel.RoleStatus.FightAttribute.LifeLimit - recevierModel.RoleStatus.CurHP;
                // The 1.0f factor forces float division.
                fightAttrResult.AttackScale += (lostPoint * 1.0f / recevierModel.RoleStatus.FightAttribute.LifeLimit);
            }
        }

        /// <summary>
        /// Works like BattleDamageAdd, except that Paramet3 names a SpeciesCategory. Only events
        /// whose category equals the receiver's contribute.
        /// </summary>
        public static int SpeciesCategoryDamageAdd(GameObject Launcher, GameObject Recevier, int damage, int skillID)
        {
            CharCtr recevierCtr = Recevier.GetComponent<CharCtr>();
            float _scaleDam = 0;
            int _constantDam = 0;
            int resultAffactValue = damage;
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel != null && launcherCharModel.IsHaveCurrentStatus(StatusFuncType.SpeciesCategoryDamageAdd))
            {
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.SpeciesCategoryDamageAdd, Launcher);
                
                foreach (EStatusFuncEvent funcEvent in funcMapList)
                {
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        CharStatusRes cRes = GetCurrentCharStatusInfo(funcEvent, Launcher);
                        int damAdd = funcEvent.Paramet1.ToInt();
                        float scaleDamAdd = funcEvent.Paramet2.ToFloat();
                        // Enum.Parse throws when Paramet3 is not a SpeciesCategory name.
                        SpeciesCategory category = (SpeciesCategory)Enum.Parse(typeof(SpeciesCategory), funcEvent.Paramet3);
                        if (recevierCtr.roleEntity.SpeciesCategory == category)
                        {
                            if (scaleDamAdd > 0)
                            {
                                _scaleDam += scaleDamAdd * cRes.m_AddBufferCount;
                            }
                            _constantDam += damAdd;
                        }                        
                    }
                }
            }
            resultAffactValue = resultAffactValue - _constantDam;
            resultAffactValue = resultAffactValue - (int)(resultAffactValue * _scaleDam);
            return resultAffactValue;
        }

        /// <summary>
        /// Returns a multiplier that starts at 1 and applies only to launchers on side 0. Each
        /// executable event multiplies it by (1 - Paramet1). For example, 0.2 and 0.5 give 0.8 *
        /// 0.5 = 0.4. Any other side always gets 1.
        /// </summary>
        public static float LowerAlertDistance(GameObject Launcher, GameObject Recevier)
        {
            float result = 1f;
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel != null&&launcherCharModel.RoleStatus.SideNum==0 && launcherCharModel.IsHaveCurrentStatus(StatusFuncType.LowerAlertDistance))
            {
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.LowerAlertDistance, Launcher);
               
                foreach (EStatusFuncEvent funcEvent in funcMapList)
                {
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        CharStatusRes cRes = GetCurrentCharStatusInfo(funcEvent, Launcher);                        
                        float coe = funcEvent.Paramet1.ToFloat();
                        result =result* (1 - coe);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Attack bonus from the current player's licenses: 3 per gold, 2 per silver and 1 per
        /// copper. For example, 2 gold, 1 silver and 4 copper give 12. Only the first HunterIsGlory
        /// event is tested with IsExecuteEvent, and any failed check returns 0.
        /// </summary>
        public static int HunterIsGloryAttackAdd(GameObject Launcher)
        {
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel == null)
            {
                return 0;
            }
            if (!launcherCharModel.IsHaveCurrentStatus(StatusFuncType.HunterIsGlory))
            {
                return 0;
            }
            EStatusFuncEvent funcMap = GetCurrentStatusFuncEventList(StatusFuncType.HunterIsGlory, Launcher).FirstOrDefault();
            if (funcMap == null || !IsExecuteEvent(funcMap, Launcher))
            {
                return 0;
            }
            int goldNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Gold);
            int silverNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Silver);
            int copperNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Copper);
            return goldNum * 3 + silverNum * 2 + copperNum;
        }

        /// <summary>
        /// Adds the same license total as HunterIsGloryAttackAdd to the given defense. Each early
        /// return gives the defense back unchanged.
        /// </summary>
        public static int HunterIsGloryDefenseAdd(GameObject Launcher, int defense)
        {
            int resultDefense = defense;
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel == null)
            {
                return resultDefense;
            }
            if (!launcherCharModel.IsHaveCurrentStatus(StatusFuncType.HunterIsGlory))
            {
                return resultDefense;
            }
            EStatusFuncEvent funcMap = GetCurrentStatusFuncEventList(StatusFuncType.HunterIsGlory, Launcher).FirstOrDefault();
            if (funcMap == null || !IsExecuteEvent(funcMap, Launcher))
            {
                return resultDefense;
            }
            int goldNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Gold);
            int silverNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Silver);
            int copperNum = LPlayerStatus.GetCurrentPlayerStatus().LicenseList.Count(c => c.CupType == LicenseCupType.Copper);
            resultDefense += goldNum * 3 + silverNum*2 + copperNum;
            return resultDefense;
        }

        /// <summary>
        /// True only when the first Confusion event can execute and InvalidConfusion cannot, so an
        /// active InvalidConfusion cancels the confusion.
        /// </summary>
        public static bool Confusion(GameObject Launcher)
        {
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel == null)
            {
                return false;
            }
            if (!launcherCharModel.IsHaveCurrentStatus(StatusFuncType.Confusion))
            {
                return false;
            }
            EStatusFuncEvent funcMap = GetCurrentStatusFuncEventList(StatusFuncType.Confusion, Launcher).FirstOrDefault();
            if (funcMap == null||!IsExecuteEvent(funcMap,Launcher))
            {
                return false;
            }
            if (IsFuncTypeCanExecute(Launcher, StatusFuncType.InvalidConfusion))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared gate: false for a null launcher, a missing model, no status of the type, or a
        /// first event that fails IsExecuteEvent. Events after the first are not consulted.
        /// </summary>
        public static bool IsFuncTypeCanExecute(GameObject Launcher,StatusFuncType funcType)
        {
            if (Launcher == null)
            {
                return false;
            }
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel == null)
            {
                return false;
            }
            if (!launcherCharModel.IsHaveCurrentStatus(funcType))
            {
                return false;
            }
            EStatusFuncEvent funcMap = GetCurrentStatusFuncEventList(funcType, Launcher).FirstOrDefault();
            if (funcMap == null || !IsExecuteEvent(funcMap, Launcher))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when someone other than the current player hits the current player while
        /// RevengeMarker can execute. It strips statuses 169 and 171 from the scanned objects, then
        /// marks the attacker with one of them.
        /// </summary>
        public static void RevengeMarker(GameObject Launcher,GameObject Recevier)
        {
            if (Recevier != LPlayerStatus.GetCurrentPlayer())
            {
                return;
            }
            if (Launcher == LPlayerStatus.GetCurrentPlayer())
            {
                return;
            }
            if (!IsFuncTypeCanExecute(Recevier, StatusFuncType.RevengeMarker))
            {
                return;
            }
            foreach (KeyValuePair<string,GameObject> enermyGoItem in LMapStatus.GetCurrentGateController().allObjList)
            {
                // Through the double negation, only live objects on layer 8 other than the player
                // pass.
                if (!(!enermyGoItem.Value || enermyGoItem.Value.layer != 8))
                {
                    if (!(LPlayerStatus.GetCurrentPlayer() == enermyGoItem.Value))
                    {
                        ClearCurrentStatus(169, enermyGoItem.Value);
                        ClearCurrentStatus(171, enermyGoItem.Value);                        
                    }
                }
            }
            // The created-object list is scanned the same way, so both collections lose the old
            // marks.
            foreach (GameObject enermyGo in LMapStatus.CreatedObjList)
            {
                if (!(!enermyGo || enermyGo.layer != 8))
                {
                    if (!(LPlayerStatus.GetCurrentPlayer() == enermyGo))
                    {
                        ClearCurrentStatus(169, enermyGo);
                        ClearCurrentStatus(171, enermyGo);
                    }
                }
            }
            // Clearing first means that, among the scanned objects, only the latest attacker
            // carries a mark. A Boss attacker gets 171 and any other gets 169, each applied from
            // the receiver onto the launcher.
            if (Launcher.GetComponent<CharCtr>().roleEntity.Type == CharType.Boss)
            {
                AddStatusToChar(Recevier, Launcher, 171);
            }
            else
            {
                AddStatusToChar(Recevier, Launcher, 169);
            }
        }

        /// <summary>
        /// Shortens a time by multiplying it by (1 - Paramet1) for each executable event. For
        /// example, 2.0 with 0.25 and then 0.5 becomes 1.5 and then 0.75. A null launcher returns 0
        /// rather than the old time.
        /// </summary>
        public static float LoadingAccelerator(GameObject Launcher, float oldTime)
        {
            if (Launcher == null)
            {
                return 0;
            }
            float result = oldTime;
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel != null && launcherCharModel.IsHaveCurrentStatus(StatusFuncType.LoadingAccelerator))
            {
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.LoadingAccelerator, Launcher);

                foreach (EStatusFuncEvent funcEvent in funcMapList)
                {
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        CharStatusRes cRes = GetCurrentCharStatusInfo(funcEvent, Launcher);
                        float p = funcEvent.Paramet1.ToFloat();
                        result =result- result * p ;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// For each executable BeAttackedAddBuff event, tries to apply status Paramet1 with
        /// probability Paramet2, passing Launcher and Recevier in that order to AddStatusToChar.
        /// </summary>
        public static void BeAttackedAddBuff(GameObject Launcher,GameObject Recevier,int skillID)
        {
            CharInstanceModel launcherCharModel = Launcher.GetComponent<CharInstanceModel>();
            if (launcherCharModel != null && launcherCharModel.IsHaveCurrentStatus(StatusFuncType.BeAttackedAddBuff))
            {
                List<EStatusFuncEvent> funcMapList = GetCurrentStatusFuncEventList(StatusFuncType.BeAttackedAddBuff, Launcher);
                foreach (EStatusFuncEvent funcEvent in funcMapList)
                {
                    if (IsExecuteEvent(funcEvent, Launcher))
                    {
                        CharStatusRes cRes = GetCurrentCharStatusInfo(funcEvent, Launcher);
                        int statusID = funcEvent.Paramet1.ToInt();
                       float probability= funcEvent.Paramet2.ToFloat();
                        AddStatusToChar(Launcher,Recevier,statusID,0,0,probability);
                    }
                }
            }
        }
    }
}
