/*
 * Manages the current player's items as static logic over the role record that LPlayerStatus
 * returns. It grants items (stackable props, per-unit equipment records with rolled attributes,
 * gold and mastery credits), equips default outfits and tints hair, strengthens equipment up to
 * level 7 with gold and materials, decomposes it again, and uses or discards props. Static
 * definitions come from LBase.Get<EProps> and related tables, while per-player state lives in the
 * role's PropsList and EquipmentList. The public GetProps wraps a private per-unit overload and
 * adds drop bonuses, pickup tags, guide prompts and a task sweep. IntensifyEquipment must first
 * pass ValidateIntensifyParameter, which uses the same gold formula and material count as the
 * payment step, and successful grants, intensifies and decomposes end by recomputing the player's
 * FightAttribute.
 */
#region


using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using UnityEngine;

#endregion

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Holds no fields and every member is static; public methods that touch inventory fetch the
    /// current player's role on each call instead of caching it, so they act on whichever player
    /// LPlayerStatus.CurrentPlayer names at that moment.
    /// </summary>
    public class LPlayerPropsStatus
    {
        /// <summary>
        /// 获得道具
        /// </summary>
        /// <param name="propsID"></param>
        /// <param name="propNum"></param>
        /// <returns></returns>
        public static IMRoleProps GetProps(int propsID, int propNum = 1, bool isNotInit = true, QualityType quality = QualityType.Ordinary, IMRoleAttribute attribute = null, int level = 0, bool isDrop = false)
        {
            //加成："拾起道具数量、拾取掉落金钱"
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            // Grants propNum units of one definition to the current player and returns the record
            // touched by the last unit. That result is null when the final count is zero, for gold
            // and mastery, and for a fashion or hair piece already owned, because the private
            // overload returns null in those cases. isNotInit false skips pickup tags, guide
            // prompts and the HP-recovery heal, but the useless-material trigger, task sweep and
            // attribute recalculation still run.
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);

            // Snapshot taken before any unit is granted, so the gold tag below can show the amount
            // added across all units together.
            double gold = roleStatus.Gold;//拾取道具前的金钱数量
            int mastery = roleStatus.MasteryNum;
            IMRoleProps itemStatusInfo = null;
            EProps prop = LBase.Get<EProps>(propsID);
            float pickPropNumScale = 0f;
            // Drop bonuses apply only to world drops; gold drops ask for the count percentage with
            // the gold flag and also fire the extra gold-amount trigger, while other drops use the
            // non-gold percentage.
            if (isDrop)
            {
                if (prop.Type == PropsType.Gold)
                {
                    pickPropNumScale = Status.TriggerDropPropNumPercent(player, true);
                    Status.TriggerDropGoldNumAdd(player);
                }
                else
                {
                    pickPropNumScale = Status.TriggerDropPropNumPercent(player, false);
                }
            }
            // The bonus is truncated to whole units: 3 units at a 0.5 scale give 3 + (int)1.5 = 4,
            // while 1 unit at 0.5 stays at 1 because (int)0.5 is 0.
            propNum = propNum + (int) (propNum*pickPropNumScale);
            // Units are granted one at a time, so equipment becomes one record per unit, stackable
            // props fill stacks one by one, and each gold or mastery unit rolls its own random
            // amount.
            for (int i = 0; i < propNum; i++)
            {
                itemStatusInfo = GetProps(roleStatus, propsID, quality, isNotInit, attribute, level);
            }
            if (isNotInit)
            {
                if (prop.Type == PropsType.Gold)
                {
                    // The tag shows the gold difference measured on this role across the whole
                    // grant, rounded up: 100 before and 137.2 after shows "+38".
                    string goldStr = Math.Ceiling(roleStatus.Gold - gold).ToString();
                    EventProcessor.ShowPickPropTag(prop.GetName() + " +" + goldStr, prop, QualityType.Ordinary);
                }
                else if (prop.Type == PropsType.Mastery)
                {
                }
                else if (prop.Type == PropsType.HPRecover)
                {
                    // HP items also get a stack record through the generic branch of the private
                    // overload; the heal itself is a fraction of the life limit and happens only
                    // when isNotInit is true.
                    CharInstanceModel instanceModel = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>();
                    int curHP = instanceModel.RoleStatus.CurHP;
                    // Truncated to int: LifeLimit 450 with HPRecover 0.25 gives (int)112.5 = 112
                    // HP.
                    int recoveryHP =(int)(instanceModel.RoleStatus.FightAttribute.LifeLimit * prop.HPRecover);
                    instanceModel.RoleStatus.AddCurHP(recoveryHP);
                    // The number shown is the measured change in CurHP, not recoveryHP, so it
                    // reports whatever AddCurHP actually applied.
                    SkillEventsAct.HpFace(3, instanceModel.transform.position, instanceModel.RoleStatus.CurHP - curHP, false, instanceModel.gameObject);
                }
                else
                {
                    // Equipment and book guide prompts are skipped during drama, while the
                    // consumable-props prompt below fires regardless of LGame.InDrama.
                    if (prop.Type == PropsType.Equipment && LGame.InDrama == false)
                    {
                        LGuide.Guide("FirstGetEquipment", LLanguageInfo.GetValue("FirstGetEquipment"), 1);
                    }
                    
                    if (prop.Type == PropsType.Book && LGame.InDrama == false)
                    {
                        LGuide.Guide("FirstGetBook", LLanguageInfo.GetValue("FirstGetBook"), 1);
                    }
                    
                    if (prop.Type == PropsType.Props && prop.CanUse)
                    {
                        LGuide.Guide("FirstGetBurnsProps", LLanguageInfo.GetValue("FirstGetBurnsProps"), 1);
                    }
                    
                    // The count shown is propNum after the drop bonus, so bonus units are
                    // included; the quality passed is the caller's, which the private overload may
                    // have replaced with a fixed definition quality for the record itself.
                    EventProcessor.ShowPickPropTag(prop.GetName() + "  +" + propNum, prop, quality);
                }
            }
            // Fires once per call, not once per unit.
            if (prop.IsUseless)
            {
                Status.RoleStatusTrigger(player, StatusFuncType.MaterialTrigger, true);
            }
            // The context carries no parameters here, unlike UseProps, which sets the used prop ID
            // before sweeping.
            TaskContext context = new TaskContext();
            LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.GetProps);
            // Recomputed after every grant so an equipment or attribute change shows in the
            // fighting stats straight away.
            CharInstanceModel playerModel = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>();
            playerModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(playerModel.RoleStatus,
                playerModel);
            return itemStatusInfo;
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and throws ArgumentException for a name that is not a
        /// QualityType member; a numeric string is accepted as the underlying value.
        /// </summary>
        public static void PickEquipment(int propsID, string type, int num = 1)
        {
            GetProps(propsID, num, true, (QualityType) Enum.Parse(typeof (QualityType), type));
        }

        public static void PickWeapon(int propsID)
        {
            // Replaces the current weapon: the equipped one is unmounted and a world drop model is
            // created for its definition ID with count 1, so the instance's level, quality and
            // rolled attributes are not passed to the drop call.
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            IMRoleEquipment roleEquipment =
                LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer)
                    .EquipmentList.FirstOrDefault(c => c.Slot == EquipmentSlot.Weapon);
            if (roleEquipment != null)
            {
                LPlayerStatus.DemountEquipment(roleEquipment, true);
                EProps eProps = LBase.Get<EProps>(roleEquipment.PropsID);
                LPlayerStatus.CreateDropPropsModel(player, eProps.ID, 1, "");
                Sound.PlayUISoundClip("UI_itemdrop");
            }

            // The new weapon is granted as Ordinary (unless its definition fixes quality), with
            // tags and recalculation, then equipped by the new record's ID.
            LPlayerStatus.ChangeEquipment(
                GetProps(propsID, 1, true, QualityType.Ordinary).ID, EquipmentSlot.Weapon);
        }

        /// <summary>
        /// 初始化时装
        /// </summary>
        public static void InitFashion()
        {
            // Makes sure every default outfit item is owned, equips the default hair and fashion
            // pieces only into empty slots, then re-applies hair colour; calling it again grants
            // nothing already owned and leaves occupied slots alone.
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            List<int> defaultOutfitIDs = new List<int>();
            defaultOutfitIDs.Add(400); //拉链衣服
            defaultOutfitIDs.Add(399); //时尚西服
            defaultOutfitIDs.Add(396); //牛角
            defaultOutfitIDs.Add(394); //头发
            defaultOutfitIDs.Add(397); //遮眼
            defaultOutfitIDs.Add(395); //企鹅
            defaultOutfitIDs.Add(393); //格子衣服
            foreach (int pid in defaultOutfitIDs)
            {
                // An item counts as owned if it is either in the bag or equipped, so items already
                // worn are not granted a second copy.
                if (!roleStatus.PropsList.Any(c => c.PropID == pid) && !roleStatus.EquipmentList.Any(c => c.PropsID == pid))
                {
                    GetProps(pid, 1, true, QualityType.Ordinary);
                }
            }
            // Checked after the grants, which add only to PropsList, so these flags reflect only
            // the slots that were filled before this call.
            bool hasHair = roleStatus.EquipmentList.Any(c => c.Slot == EquipmentSlot.Hair);
            bool hasFashion = roleStatus.EquipmentList.Any(c => c.Slot == EquipmentSlot.Fashion);
            if (!hasHair)
            {
                DressUp(394);
            }
            if (!hasFashion)
            {
                DressUp(393);
            }
            // Runs even when no slot changed, so the colour is re-applied on every call.
            DressUpForHairColor();
        }

        /// <summary>
        /// 穿上装备
        /// </summary>
        /// <param name="propsID"></param>
        public static void DressUp(int propsID)
        {
            // Equips a bag record of the given definition into the Hair or Fashion slot; if no bag
            // record exists the call returns without changes, and an already equipped copy does
            // not count.
            EProps eProps = LBase.Get<EProps>(propsID);
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            IMRoleProps roleProps = roleStatus.PropsList.FirstOrDefault(c => c.PropID == propsID);
            if (roleProps == null)
            {
                return;
            }
            // Any part other than Hair falls back to the Fashion slot, so the Fashion branch below
            // only restates the default.
            EquipmentSlot slot = EquipmentSlot.Fashion;
            if (eProps.EquippedPart == EquipmentType.Hair)
            {
                slot = EquipmentSlot.Hair;
            }
            else if (eProps.EquippedPart == EquipmentType.Fashion)
            {
                slot = EquipmentSlot.Fashion;
            }
            IMRoleEquipment roleEquipment =
                roleStatus.EquipmentList.FirstOrDefault(c => c.Slot == slot);
            // The slot's current occupant is unmounted before the new record is equipped, so the
            // slot ends up holding only the new piece.
            if (roleEquipment != null)
            {
                LPlayerStatus.DemountEquipment(roleEquipment, true);
            }
            LPlayerStatus.ChangeEquipment(roleProps.ID, slot);
        }

        /// <summary>
        /// 给头发上色
        /// </summary>
        public static void DressUpForHairColor()
        {
            // Tints hair meshes by name: only direct children of the player whose lower-cased name
            // contains "_hair_" are checked, so deeper descendants are not reached, and only the
            // first material of each renderer is changed.
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            for (int i = 0; i < player.transform.childCount; i++)
            {
                Transform child = player.transform.GetChild(i);
                if (child.name.ToLower().Contains("_hair_"))
                {
                    SkinnedMeshRenderer renderer = child.GetComponent<SkinnedMeshRenderer>();
                    // Renderers without materials are skipped, since indexing [0] would throw.
                    if (renderer.materials.Length == 0)
                    {
                        continue;
                    }
                    // Reading renderer.materials gives this renderer its own material instances in
                    // Unity, so the tint does not change other objects sharing the asset.
                    // HairColor values not handled below leave the material as it is, and colours
                    // are written as 0–255 channels divided by 255.
                    if (roleStatus.HairColor == HairColor.Default)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(1, 1, 1, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(197 / 255f, 182 / 255f, 142 / 255f, 1));
                    }
                    else if (roleStatus.HairColor == HairColor.Purple)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(161 / 255f, 4 / 255f, 153 / 255f, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(163 / 255f, 20 / 255f, 153 / 255f, 1));
                    }
                    else if (roleStatus.HairColor == HairColor.Black)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(20 / 255f, 20 / 255f, 20 / 255f, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(50 / 255f, 50 / 255f, 50 / 255f, 1));
                    }
                    else if (roleStatus.HairColor == HairColor.Blue)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(75 / 255f, 136 / 255f, 236 / 255f, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(36 / 255f, 146 / 255f, 1, 1));
                    }
                    else if (roleStatus.HairColor == HairColor.Brown)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(154 / 255f, 116 / 255f, 72 / 255f, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(161 / 255f, 158 / 255f, 72 / 255f, 1));
                    }
                    else if (roleStatus.HairColor == HairColor.Red)
                    {
                        renderer.materials[0].SetColor("_Color", new Color(139 / 255f, 17 / 255f, 35 / 255f, 1));
                        renderer.materials[0].SetColor("_SelfLitColor", new Color(210 / 255f, 22 / 255f, 22 / 255f, 1));
                    }
                }
            }
        }

        /// <summary>
        /// 强化装备
        /// </summary>
        /// <param name="isInBody"></param>
        /// <param name="roleProps"></param>
        /// <param name="roleEquipment"></param>
        /// <param name="materialID"></param>
        public static void IntensifyEquipment(bool isInBody, IMRoleProps roleProps, IMRoleEquipment roleEquipment, int materialID)
        {
            // Strengthens one equipment record by one level; when validation fails it only plays
            // the invalid sound and returns, leaving gold, materials and the record untouched. On
            // success it applies fixed growth by part, rolls one extra attribute from a weighted
            // material pool on random levels, then pays gold, consumes materials, raises the
            // level, logs the material and recomputes the player's stats.
            if (!ValidateIntensifyParameter(isInBody, roleProps, roleEquipment, materialID))
            {
                Sound.PlaySoundEffect("UI_Click-invalid", LWeather.GetGateCamera().transform.position + new Vector3(0, 0, 9));
                return;
            }
            int propsID = 0;
            int level = 0;
            IMRoleAttribute attibute;
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            // Only the record selected by isInBody is read or changed; the other argument is not
            // used on that path.
            if (isInBody)
            {
                propsID = roleEquipment.PropsID;
                level = roleEquipment.Level;
                attibute = roleEquipment.Attribute;
            }
            else
            {
                propsID = roleProps.PropID;
                level = roleProps.Level;
                attibute = roleProps.Attribute;
            }
            EProps equipment = LBase.Get<EProps>(propsID);
            // The first base-attribute row owned by this definition; its values drive the fixed
            // growth below.
            EPropsFightAttribute equipmentFightAttr = LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c => c.OwnerID == equipment.ID && c.Type == ModelType.Props);
            EProps material = LBase.Get<EProps>(materialID);
            int nextLevel = level + 1;
            // Validation already rejects level 7, so this guard repeats the cap of seven levels.
            if (nextLevel > 7)
            {
                Sound.PlaySoundEffect("UI_Click-invalid", LWeather.GetGateCamera().transform.position + new Vector3(0, 0, 9));
                return;
            }
            //计算金币
            float baseParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldBase"));

            float levelParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldLevel"));
            float qualityParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldQuality"));
            // Cost grows geometrically with the target level: SellPrice 100, base 0.5, level
            // factor 1.5, quality factor 0.2, a Quality enum value of 2 and nextLevel 2 give 100 ×
            // 0.5 × 2.25 × 1.2 = 135 gold.
            double gold = equipment.SellPrice*baseParmar*Mathf.Pow(levelParmar, nextLevel)* Mathf.Pow((1 + qualityParmar), (int) equipment.Quality - 1);

            // Materials needed are twice the target level: 2 for level 1, 8 for level 4, 14 for
            // level 7, and 56 in total across all seven levels.
            int needMaterialNum = 2 * nextLevel;
            int num = roleStatus.PropsList.Where(c => c.PropID == materialID).Sum(c => c.Num);

            // Fixed growth applied at every level: weapons gain a seventh of the base Attack,
            // rounded (base 50 gives 7 per level), plus 0.01 crit odds; body armour gains 30% of
            // base LifeLimit and 30% of base Defend plus 2, truncated; boots gain 4 Defend; other
            // parts gain nothing.
            if (equipment.EquippedPart == EquipmentType.Weapon)
            {
                attibute.Attack += Mathf.RoundToInt(equipmentFightAttr.Attack*1f/7);
                attibute.CriticalStrikeOdds += 0.01f;
            }
            else if (equipment.EquippedPart == EquipmentType.Body)
            {
                attibute.LifeLimit += (int) (equipmentFightAttr.LifeLimit*0.3f);
                attibute.Defend += (int) (equipmentFightAttr.Defend*0.3f) + 2;
            }
            else if (equipment.EquippedPart == EquipmentType.Boots)
            {
                attibute.Defend += 4;
            }
            ERandomAttribute randomAttributeInfo = null;
 
            //1级，4级，7级才有随机属性，如果更改等级限制，此处需要做修改
            if (nextLevel == 1 || nextLevel == 4 || nextLevel == 7)
	        {
		        // Earlier logged materials stay in the pool only while the attribute their
		        // material maps to has not yet been granted to this record, as listed in
		        // IntensifyLevelMaterialLog.
		        List<IMIntensifyMaterial> materialList = new List<IMIntensifyMaterial>();
                if (isInBody)
                {
                    for (int iI = 0; iI < roleEquipment.IntensifyMaterialLog.Count; iI++)
                    {
                        ERandomAttribute loggedAttributeInfo = GetPropsRandomAttribute(equipment,
                            roleEquipment.IntensifyMaterialLog[iI].MaterialID);
                        if (!roleEquipment.IntensifyLevelMaterialLog.Contains(loggedAttributeInfo.AttributeName.ToString()))
                        {
                            materialList.Add(roleEquipment.IntensifyMaterialLog[iI]);
                        }
                    }
                }
                else
                {
                    for (int iI = 0; iI < roleProps.IntensifyMaterialLog.Count; iI++)
                    {
                        ERandomAttribute loggedAttributeInfo = GetPropsRandomAttribute(equipment,
                           roleProps.IntensifyMaterialLog[iI].MaterialID);
                        if (!roleProps.IntensifyLevelMaterialLog.Contains(loggedAttributeInfo.AttributeName.ToString()))
                        {
                            materialList.Add(roleProps.IntensifyMaterialLog[iI]);
                        }
                    }
                }
		        // Each material ID is repeated by its logged count, so chances follow how many
		        // units were spent: logged 4 of B and 6 of C plus 8 of the current material D give
		        // odds of 4/18, 6/18 and 8/18.
		        List<int> materialPool = new List<int>();
		        foreach (var materialInfo in materialList)
		        {
			         for (int i = 0; i < materialInfo.Num; i++)
			        {
				         materialPool.Add(materialInfo.MaterialID);
			        }
		        }
		        if (isInBody)
                {
	                // The material being spent now joins the pool with needMaterialNum copies, but
	                // only if its attribute has not already been granted.
	                ERandomAttribute currentAttributeInfo = GetPropsRandomAttribute(equipment, material.ID);
                    if (!roleEquipment.IntensifyLevelMaterialLog.Contains(currentAttributeInfo.AttributeName.ToString()))
                    {
                        for (int i = 0; i < needMaterialNum; i++)
                        {
                            materialPool.Add(material.ID);
                        }
                    }
		        }
		        else
		        {
		            ERandomAttribute currentAttributeInfo = GetPropsRandomAttribute(equipment, material.ID);
                    if (!roleProps.IntensifyLevelMaterialLog.Contains(currentAttributeInfo.AttributeName.ToString()))
                    {
                        for (int i = 0; i < needMaterialNum; i++)
                        {
                            materialPool.Add(material.ID);
                        }
                    }
		        }
		        
                // The pool is shuffled and then indexed at random. An empty pool (every attribute
                // already taken) makes shuffledPool[randNum] throw.
                List<int> shuffledPool = GetRandomList(materialPool);
                #region Toggle   
                // Random.Range with int bounds excludes the maximum, so the index covers the whole
                // list; picking one entry uniformly keeps the count-based weighting.
                int randNum = UnityEngine.Random.Range(0, shuffledPool.Count);
                EProps randomMaterial = LBase.Get<EProps>(shuffledPool[randNum]);
                EFightRoleAttribute attAddition = new EFightRoleAttribute();
                // The chosen material's part-specific column selects the attribute row, the same
                // mapping GetPropsRandomAttribute uses.
                if (equipment.EquippedPart == EquipmentType.Weapon)
                {
                    randomAttributeInfo = LBase.Get<ERandomAttribute>(randomMaterial.WeaponIntensify);
                }
                else if (equipment.EquippedPart == EquipmentType.Body)
                {
                    randomAttributeInfo = LBase.Get<ERandomAttribute>(randomMaterial.ClothesIntensify);
                }
                else if (equipment.EquippedPart == EquipmentType.Boots)
                {
                    randomAttributeInfo = LBase.Get<ERandomAttribute>(randomMaterial.BootsIntensify);
                }
                // The granted attribute name is recorded so that later random levels leave
                // materials mapping to it out of the pool.
                if (isInBody)
                {
                    roleEquipment.IntensifyLevelMaterialLog.Add(randomAttributeInfo.AttributeName.ToString());
                }
                else
                {
                    roleProps.IntensifyLevelMaterialLog.Add(randomAttributeInfo.AttributeName.ToString());
                }
                // attAddition starts empty, so after this call it holds only the rolled
                // attribute's value.
                SetAttachAttribute(equipment, randomAttributeInfo, ref attAddition);

                //说明：attAddition该属性是随机属性基础属性，attibute该属性是装备最终的属性
                float labelValue = 0;
                if (randomAttributeInfo != null)
                {
                    // labelValue only labels the attrList entry. The amount actually added comes from
                    // SetAttachAttribute, which uses the quality of the definition
                    // (equipment.Quality), not of this instance.
                    if (isInBody)
                    {
                        if (roleEquipment.Quality == QualityType.Legend)
                        {
                            labelValue = randomAttributeInfo.LegendValue;
                        }
                        else if (roleEquipment.Quality == QualityType.Ordinary)
                        {
                            labelValue = randomAttributeInfo.OrdinaryValue;
                        }
                        else
                        {
                            labelValue = randomAttributeInfo.RareValue;
                        }
                    }
                    else
                    {
                        if (roleProps.quality == QualityType.Legend)
                        {
                            labelValue = randomAttributeInfo.LegendValue;
                        }
                        else if (roleProps.quality == QualityType.Ordinary)
                        {
                            labelValue = randomAttributeInfo.OrdinaryValue;
                        }
                        else
                        {
                            labelValue = randomAttributeInfo.RareValue;
                        }
                    }
                }
                //装备强化添加属性描述(【前提】装备表符合逻辑规范)
                AddAttrList(attibute, equipment.EquippedPart, randomAttributeInfo.AttributeName.ToString(), labelValue);

                // The list is saved before the round trip and set on the result afterwards, so the
                // label entries added just above are carried onto the new object.
                List<string> savedAttrList = attibute.attrList;
                // Merges the roll into the record's attributes by converting to entity form,
                // adding attAddition with the entity's + operator and converting back; the
                // resulting object is stored on the record below.
                attibute = (attibute.ConvertToEntity(0) + attAddition).ConvertToStatus();
                attibute.attrList = savedAttrList;

                //更新装备信息中的属性值
                if (isInBody)
                {
                    roleEquipment.Attribute = attibute;
                }
                else
                {
                    roleProps.Attribute = attibute;
                }
                #endregion
	        }
            // Paid without a further check because ValidateIntensifyParameter already required
            // Gold to cover this same cost.
            roleStatus.Gold = roleStatus.Gold - gold;
            // Consumes needMaterialNum units across stacks of the material, taking the first
            // matching stack each pass: needing 6 with stacks of 4 and 5 removes the first (2
            // still needed) and leaves the second at 3. A stack holding exactly the remaining
            // amount is removed, and the loop stops early if no stack is left.
            for (int i = needMaterialNum; i > 0;)
            {
                IMRoleProps materialRoleProps =
                    roleStatus.PropsList.FirstOrDefault(c => c.PropID == materialID);
                if (materialRoleProps == null)
                {
                    break;
                }
                if (materialRoleProps.Num > i)
                {
                    materialRoleProps.Num = materialRoleProps.Num - i;
                    i = 0;
                }
                else
                {
                    i = i - materialRoleProps.Num;
                    roleStatus.PropsList.Remove(materialRoleProps);
                }
            }
            
            if (isInBody)
            {
                roleEquipment.Level = nextLevel;
            }
            else
            {
                roleProps.Level = nextLevel;
            }
            if (isInBody)
            {
                // Every level adds one log entry with the material and the count spent;
                // DecomposeEquipment gives back exactly these materials, and validation compares
                // new materials against the AttributeName stored here, which is empty on
                // non-random levels.
                roleEquipment.IntensifyMaterialLog.Add(new IMIntensifyMaterial()
                 {
                     MaterialID = material.ID,
                     Num = needMaterialNum,
                     AttributeName = randomAttributeInfo == null ? "" : randomAttributeInfo.AttributeName.ToString()
                 });
            }
            else
            {
                roleProps.IntensifyMaterialLog.Add(new IMIntensifyMaterial()
                 {
                     MaterialID = material.ID,
                     Num = needMaterialNum,
                     AttributeName = randomAttributeInfo == null ? "" : randomAttributeInfo.AttributeName.ToString()
                 });
            }
            
            // Whether the item is equipped or in the bag, the player's stats are recomputed and
            // the confirm sound is played.
            CharInstanceModel playerModel = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>();
            playerModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(playerModel.RoleStatus,
                playerModel);
            Sound.PlaySoundEffect("confirm-window-yes", LWeather.GetGateCamera().transform.position + new Vector3(0, 0, 9));
        }

        /// <summary>
        /// 获取随机属性值
        /// </summary>
        /// <returns></returns>
        private static ERandomAttribute GetPropsRandomAttribute(EProps equipment, int materialID)
        {
            // Maps a material to the random attribute it grants for this equipment's part through
            // the matching intensify column; parts other than weapon, body and boots get null.
            EProps material = LBase.Get<EProps>(materialID);
            ERandomAttribute randomAttributeInfo = null;
            if (equipment.EquippedPart == EquipmentType.Weapon)
            {
                randomAttributeInfo = LBase.Get<ERandomAttribute>(material.WeaponIntensify);
            }
            else if (equipment.EquippedPart == EquipmentType.Body)
            {
                randomAttributeInfo = LBase.Get<ERandomAttribute>(material.ClothesIntensify);
            }
            else if (equipment.EquippedPart == EquipmentType.Boots)
            {
                randomAttributeInfo = LBase.Get<ERandomAttribute>(material.BootsIntensify);
            }
            return randomAttributeInfo;
        }

        /// <summary>
        /// 获得随机序列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="inputList"></param>
        /// <returns></returns>
        public static List<T> GetRandomList<T>(List<T> inputList)
        {
            // Returns a new list holding the input's elements in random order and leaves the input
            // unchanged, by copying it and repeatedly moving a random remaining element into the
            // result. The seed is the current millisecond, so it only takes values from 0 to 999.
            T[] inputArray = new T[inputList.Count];
            inputList.CopyTo(inputArray);
            List<T> copyList = new List<T>();
            copyList.AddRange(inputArray);
            List<T> randomList = new List<T>();
            System.Random random = new System.Random(DateTime.Now.Millisecond);

            while (copyList.Count > 0)
            {
                int randomIndex = random.Next(0, copyList.Count);
                T pickedItem = copyList[randomIndex];
                // Remove deletes the first equal element rather than the one at randomIndex, but
                // equal values are interchangeable, so a pool with repeated IDs still ends up as a
                // random order of the same values.
                copyList.Remove(pickedItem);
                randomList.Add(pickedItem);
            }
            return randomList;
        }
    
        /// <summary>
        /// Adds a "Name_value" label such as "Attack_5" unless that exact text is already present,
        /// so the same attribute with a different value gets a second entry.
        /// </summary>
        private static void AddAttrList(IMRoleAttribute fightAttribute, EquipmentType type, string name, float randomNum)
        {
            if (!fightAttribute.attrList.Contains(name + "_" + randomNum))
                fightAttribute.attrList.Add(name + "_" + randomNum);
        }

        /// <summary>
        /// Returns false for attributes that get no label on a part: Attack, Sunder and
        /// CriticalStrikeOdds on weapons; LifeLimit, Defend and LifeRevertSpeed on body armour;
        /// Defend and EnergyRevertSpeed on boots. Such attributes are still applied, and only their
        /// attrList entry is skipped.
        /// </summary>
        private static bool IsAddAttrList(EquipmentType type, string name)
        {
            if (type == EquipmentType.Weapon)
                {
                    if (name == RandomAttributeType.Attack.ToString() || 
                        name == RandomAttributeType.Sunder.ToString() ||
                        name == RandomAttributeType.CriticalStrikeOdds.ToString())
                    {
                        return false;
                    }
                }
                else if (type == EquipmentType.Body)
                {
                    if (name == RandomAttributeType.LifeLimit.ToString() || 
                        name == RandomAttributeType.Defend.ToString() ||
                        name == RandomAttributeType.LifeRevertSpeed.ToString())
                    {
                        return false;
                    }
                }
                else if (type == EquipmentType.Boots)
                {
                    if (name == RandomAttributeType.Defend.ToString() ||
                        name == RandomAttributeType.EnergyRevertSpeed.ToString())
                    {
                        return false;
                    }
                }
            return true;
        }

        /// <summary>
        /// 分解装备
        /// </summary>
        /// <param name="isInBody">装备是否在人物身上</param>
        /// <param name="roleProps">装备信息中的装备索引</param>
        /// <param name="roleEquipment">人物身上的装备索引</param>
        /// <returns>是否分解成功</returns>
        public static bool DecomposeEquipment(bool isInBody, IMRoleProps roleProps, IMRoleEquipment roleEquipment)
        {
            // Reverses strengthening: it charges gold by the current level, returns every logged
            // material, removes the record and grants a fresh copy of its definition. Bag items
            // must be a single record with Num 1 and a level above zero, while equipped items skip
            // both checks. Returns false with nothing changed when a check fails or gold is short.
            int propsID = 0;
            int level = 0;
            List<IMIntensifyMaterial> materialLog;
            if (isInBody)
            {
                propsID = roleEquipment.PropsID;
                level = roleEquipment.Level;
                materialLog = roleEquipment.IntensifyMaterialLog;
            }
            else
            {
                propsID = roleProps.PropID;
                level = roleProps.Level;
                materialLog = roleProps.IntensifyMaterialLog;
                if (roleProps.Num != 1)
                {
                    return false;
                }
                if (level == 0)
                {
                    return false;
                }
            }
            EProps equipment = LBase.Get<EProps>(propsID);
            if (equipment == null || equipment.Type != PropsType.Equipment)
            {
                return false;
            }
            //计算金币
            float baseParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldBase"));
            float levelParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldLevel"));
            float qualityParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldQuality"));
            // Same formula as intensifying but with the current level, so taking apart a level 3
            // item costs what the step to level 3 did.
            double gold = equipment.SellPrice * baseParmar * Mathf.Pow(levelParmar, level) * Mathf.Pow((1 + qualityParmar), (int)equipment.Quality - 1);

            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            if (roleStatus.Gold < gold)
            {
                return false;
            }
            // Gold is paid before any material is returned.
            roleStatus.Gold = roleStatus.Gold - gold;

            if (materialLog != null)
            {
                foreach (IMIntensifyMaterial loggedMaterial in materialLog)
                {
                    // Each entry goes through the public GetProps, so returning materials shows
                    // pickup tags and runs the task sweep and recalculation once per entry.
                    GetProps(loggedMaterial.MaterialID, loggedMaterial.Num);
                }
            }
            // The record is removed before the fresh copy is granted.
            if(isInBody)
            {
                roleStatus.EquipmentList.Remove(roleEquipment);
            }
            else
            {
                roleStatus.PropsList.Remove(roleProps);
            }
            if (isInBody)
            {
                // The fresh copy uses the default arguments: level 0, Ordinary quality unless the
                // definition fixes it, and newly rolled attributes, so the old quality and rolls
                // are not kept.
                GetProps(roleEquipment.PropsID);
            }
            else
            {
                GetProps(roleProps.PropID);
            }
            
            CharInstanceModel playerModel = LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>();
            playerModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(playerModel.RoleStatus,
                playerModel);
            return true;
        }

        /// <summary>
        /// 罗列可以强化装备的材料
        /// </summary>
        /// <param name="isInBody"></param>
        /// <param name="roleProps"></param>
        /// <param name="roleEquipment"></param>
        /// <returns></returns>
        public static List<KeyValuePair<IMRoleProps, bool>> ListMaterial(bool isInBody, IMRoleProps roleProps, IMRoleEquipment roleEquipment)
        {
            // Lists every bag stack that is a material matching this equipment's part, each paired
            // with whether strengthening with it would pass validation now. Equipped items use the
            // record's Type and bag items the definition's EquippedPart; other parts list nothing,
            // and each stack of one material appears as its own entry.
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            List<KeyValuePair<IMRoleProps, bool>> propsList = new List<KeyValuePair<IMRoleProps, bool>>();
            for (int i = 0; i < roleStatus.PropsList.Count; i++)
            {
                IMRoleProps materialRoleProps = roleStatus.PropsList[i];
                EProps materialProps = LBase.Get<EProps>(materialRoleProps.PropID);
                if (materialProps.Type == PropsType.Props && materialProps.UseType == PropUseType.Materials)
                {
                    // Validation counts all stacks of this material together, so every stack of it
                    // gets the same flag.
                    bool isValidMaterial = ValidateIntensifyParameter(isInBody, roleProps, roleEquipment, materialRoleProps.PropID);
                    if (isInBody)
                    {
                        if (roleEquipment.Type == EquipmentType.Weapon && materialProps.WeaponIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        }
                        else if (roleEquipment.Type == EquipmentType.Body && materialProps.ClothesIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        }
                        else if (roleEquipment.Type == EquipmentType.Boots && materialProps.BootsIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        }
                    }
                    else
                    {
                        EProps equipment = LBase.Get<EProps>(roleProps.PropID);
                        if (equipment.EquippedPart == EquipmentType.Weapon && materialProps.WeaponIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        }
                        else if (equipment.EquippedPart == EquipmentType.Body && materialProps.ClothesIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        }
                        else if (equipment.EquippedPart == EquipmentType.Boots && materialProps.BootsIntensify != 0)
                        {
                            propsList.Add(new KeyValuePair<IMRoleProps, bool>(materialRoleProps, isValidMaterial));
                        } 
                    }
                }
            }
            return propsList;
        }

        /// <summary>
        /// 验证强化材料：1.槽位验证(在人物身上的装备) 2.强化等级上限校验 3.强化等级是否为1、4、7级(即，有随机属性) 4.区分随机属性
        /// </summary>
        /// <param name="isInBody">点击强化时装备是否在人物身上,支付金币时会用到装备信息</param>
        /// <param name="roleProps">背包中的装备；当装备不在人物身上时使用</param>
        /// <param name="roleEquipment">装备信息中的装备索引对象；当且仅当在人物身上强化时，该参数才有实际意义</param>
        /// <param name="materialID">材料ID</param>
        /// <returns></returns>
        private static bool ValidateIntensifyParameter(bool isInBody, IMRoleProps roleProps, IMRoleEquipment roleEquipment, int materialID)
        {
            // Checks in order: a bag item must have Num 1; the definition must be equipment; the
            // material must exist and map to an attribute for the part; the level must be below 7;
            // gold must cover the cost and enough units must be owned; and on random levels the
            // material's attribute must not already appear in the material log. Returns false at
            // the first failed check.
            int propsID = 0;
            int level = 0;
            List<IMIntensifyMaterial> materialLog;
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            if (isInBody)
            {
                propsID = roleEquipment.PropsID;
                level = roleEquipment.Level;
                materialLog = roleEquipment.IntensifyMaterialLog;
            }
            else
            {
                propsID = roleProps.PropID;
                level = roleProps.Level;
                materialLog = roleProps.IntensifyMaterialLog;
                if (roleProps.Num != 1)
                {
                    return false;
                }
            }
            EProps equipment = LBase.Get<EProps>(propsID);
            if (equipment == null || equipment.Type != PropsType.Equipment)
            {
                return false;
            }
            EProps material = LBase.Get<EProps>(materialID);
            if (material == null)
            {
                return false;
            }
            // Parts other than weapon, body and boots pass this check whatever the material's
            // columns hold.
            if ((equipment.EquippedPart == EquipmentType.Weapon && material.WeaponIntensify == 0) ||
                (equipment.EquippedPart == EquipmentType.Body && material.ClothesIntensify == 0) ||
                (equipment.EquippedPart == EquipmentType.Boots && material.BootsIntensify == 0))
            {
                return false;
            }
            int nextLevel = level + 1;
            // Only the exact value 7 is rejected here; IntensifyEquipment separately rejects a
            // target above 7.
            if (level == 7)
            {
                return false;
            }
            float baseParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldBase"));
            float levelParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldLevel"));
            float qualityParmar = Utility.ToFloat(LConfig.GetValue("IntensifyGoldQuality"));
            double gold = equipment.SellPrice * baseParmar * Mathf.Pow(levelParmar, nextLevel) * Mathf.Pow((1 + qualityParmar), (int)equipment.Quality - 1);
            if (roleStatus.Gold < gold)
            {
                return false;
            }
            int num = roleStatus.PropsList.Where(c => c.PropID == materialID).Sum(c => c.Num);
            int needMaterialNum = 2 * nextLevel;
            if (num < needMaterialNum)
            {
                return false;
            }
            switch (nextLevel)
            {
                //1级，4级，7级才有随机属性
                case 1:
                case 4:
                case 7:
                    ERandomAttribute randomAttributeInfo = null;
                    EFightRoleAttribute attAddition = new EFightRoleAttribute();
                    if (equipment.EquippedPart == EquipmentType.Weapon)
                    {
                        randomAttributeInfo = LBase.Get<ERandomAttribute>(material.WeaponIntensify);
                    }
                    else if (equipment.EquippedPart == EquipmentType.Body)
                    {
                        randomAttributeInfo = LBase.Get<ERandomAttribute>(material.ClothesIntensify);
                    }
                    else if (equipment.EquippedPart == EquipmentType.Boots)
                    {
                        randomAttributeInfo = LBase.Get<ERandomAttribute>(material.BootsIntensify);
                    }
                    // Rejects a material whose attribute name already appears in any logged entry:
                    // if level 1 granted an attribute through material A, any material mapping to
                    // that attribute fails at level 4.
                    if (materialLog.Count(c => c.AttributeName == randomAttributeInfo.AttributeName.ToString()) >= 1)
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 从背包中获取道具
        /// </summary>
        /// <param name="role"></param>
        /// <param name="propsID"></param>
        /// <returns></returns>
        private static IMRoleProps GetProps(IMRole role, int propsID, QualityType quality, bool isNotInit, IMRoleAttribute attribute, int level)
        {
            // Grants one unit. Equipment becomes a new record at the front of PropsList with Num 1
            // and rolled or given attributes, except fashion and hair that are already owned. Gold
            // and mastery credit a random amount and return null. Everything else joins the first
            // stack below PropsMaxNum or starts a new front stack: with a maximum of 99 and stacks
            // of 99 and 40, the unit makes the 40 stack 41.
            EProps props = LBase.Get<EProps>(propsID);
            IMRoleProps itemStatusInfo = null;
            if (props.Type == PropsType.Equipment)
            {
                // A definition that ignores quality overrides the requested one, so the record and
                // its rolled bonus use the definition's quality.
                if (props.IsIngoreQuailty)
                {
                    quality = props.Quality;
                }

                //fashion
                if (props.EquippedPart == EquipmentType.Fashion || props.EquippedPart == EquipmentType.Hair)
                {
                    IMRoleEquipment roleEquipment =
                        role.EquipmentList.FirstOrDefault(c => c.PropsID == propsID);
                    // Fashion and hair already equipped are not granted again, and the caller gets
                    // null.
                    if (roleEquipment != null)
                    {
                        return null;
                    }
                }
                IMRoleProps existingRoleProps = role.PropsList.FirstOrDefault(c => c.PropID == propsID);
                if (existingRoleProps != null && (props.EquippedPart == EquipmentType.Fashion || props.EquippedPart == EquipmentType.Hair))
                {
                    // A fashion or hair piece already in the bag is kept at one unit instead of
                    // duplicated, and null is returned.
                    existingRoleProps.Num = 1;
                }
                else
                {
                    // GateID records the current gate, or 0 when no gate is current.
                    EGate gate = LMapStatus.GetCurrentGate();
                    itemStatusInfo = new IMRoleProps()
                    {
                        PropID = propsID,
                        Type = props.Type,
                        EquippedPart = props.EquippedPart,
                        IsNew = true,
                        Num = 1,
                        GetTime = System.DateTime.Now,
                        quality = quality,
                        Level = level,
                        GateID = gate == null ? 0 : gate.ID
                    };
                    itemStatusInfo.Attribute = attribute;
                    //生成属性
                    if (itemStatusInfo.Attribute == null)
                    {
                        // The record is built first because EquipmentRandomAttribute reads its
                        // quality; a non-null attribute from the caller is used as given and no
                        // roll happens.
                        itemStatusInfo.Attribute = EquipmentRandomAttribute(role, itemStatusInfo).ConvertToStatus();
                    }

                    // Inserting at index 0 keeps the newest records at the front of the bag.
                    role.PropsList.Insert(0, itemStatusInfo);
                }
            }
            //金钱道具
            else if (props.Type == PropsType.Gold)
            {
                // The upper bound is +1 because Random.Range with int arguments excludes the
                // maximum, so BornMaxGold itself can be rolled; mastery below uses the same rule.
                LPlayerStatus.ChangeGold(UnityEngine.Random.Range(props.BornMinGold, props.BornMaxGold + 1));
            }
            else if (props.Type == PropsType.Mastery)
            {
                LPlayerStatus.ChangeMastery(UnityEngine.Random.Range(props.BornMinMastery, props.BornMaxMastery + 1));
            }
            else
            {
                // Only a stack below PropsMaxNum is filled, so a full stack leads to a new one.
                itemStatusInfo =
                    role.PropsList.FirstOrDefault(c => c.PropID == propsID && c.Num < props.PropsMaxNum);
                if (itemStatusInfo == null)
                {
                    EGate gate = LMapStatus.GetCurrentGate();
                    itemStatusInfo = new IMRoleProps()
                    {
                        PropID = propsID,
                        Type = props.Type,
                        EquippedPart = props.EquippedPart,
                        IsNew = true,
                        Num = 1,
                        GetTime = System.DateTime.Now,
                        GateID = gate == null ? 0 : gate.ID
                    };
                    role.PropsList.Insert(0, itemStatusInfo);
                }
                else
                {
                    itemStatusInfo.Num += 1;
                    itemStatusInfo.GetTime = System.DateTime.Now;
                }
            }
            return itemStatusInfo;
        }

        /// <summary>
        /// 丢弃道具
        /// </summary>
        /// <param name="propsStatusID"></param>
        /// <returns></returns>
        public static IMRoleProps DiscardProps(string propsStatusID)
        {
            // Removes the whole record, however many units it holds, when its definition allows
            // discarding; returns the removed record, or null when discarding is not allowed.
            IMRole roleInfo = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            IMRoleProps itemStatusInfo =
                roleInfo.PropsList.FirstOrDefault(c => c.ID == propsStatusID);
            EProps itemInfo = LBase.Get<EProps>(itemStatusInfo.PropID);
            if (!itemInfo.AllowDiscard)
            {
                return null;
            }
            roleInfo.PropsList.Remove(itemStatusInfo);
            return itemStatusInfo;
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        /// <param name="propsStatusID"></param>
        /// <param name="slot"></param>
        public static bool UseProps(string propsStatusID, EquipmentSlot slot, bool isUseCYD = false)
        {
            // Uses one unit of a bag record found by record ID: it checks the definition's
            // conditions, runs its events, notifies tasks, then consumes the unit by type.
            // isUseCYD true applies the conditions and events without consuming anything. Returns
            // false when the record is missing or empty or a condition fails.
            IMRole roleInfo = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            EProps itemInfo = null;
            IMRoleProps itemStatusInfo = null;
            // For the string "297" the definition with that ID is loaded directly and no bag
            // record is looked up, so itemStatusInfo stays null on this path.
            if (propsStatusID == "297")
            {
                itemInfo = LBase.Get<EProps>(297);
            }
            else
            {
                itemStatusInfo =
                roleInfo.PropsList.FirstOrDefault(c => c.ID == propsStatusID);
                if (itemStatusInfo == null)
                {
                    return false;
                }
                itemInfo = LBase.Get<EProps>(itemStatusInfo.PropID);

            }

            // 当前道具使用的限制条件
            if (itemInfo == null)
            {
                return false;
            }

            if (itemInfo.ID == 297)
            {
                if (isUseCYD)
                {
                    // Each definition condition becomes a OneConditions with CompareType parsed
                    // ignoring case, and all must agree before any event runs.
                    List<OneConditions> conditionList = new List<OneConditions>();
                    foreach (var condition in itemInfo.ConditionList)
                    {
                        conditionList.Add(new OneConditions()
                        {
                            Name = condition.SystemVariable,
                            CompareType =
                                (CompareType)Enum.Parse(typeof(CompareType), condition.CompareType, true),
                            TargetValue = condition.TargetValue,
                            Parameters = condition.Parameters
                        });
                    }
                    if (!ConditionsManager.AllConditionsAgreed(conditionList))
                    {
                        return false;
                    }
                    // These events are sent without isPropEvent or MasterID, unlike the general
                    // path below.
                    foreach (var itemEvent in itemInfo.EventList)
                    {
                        EventManager.ExcuteEvent(new OneEvent()
                        {
                            Name = itemEvent.EventName,
                            Params = itemEvent.GetAllParamet(),
                            Sender = LPlayerStatus.GetCurrentPlayer()
                        });
                    }
                    TaskContext context = new TaskContext();
                    context.SetParamsValue(TaskExcuteType.UseProps.ToString(), itemInfo.ID);
                    LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.UseProps);
                }
                else if (itemStatusInfo == null || itemStatusInfo.Num <= 0)
                {
                    // For ID 297 with isUseCYD false, only a positive count is required; no
                    // conditions or events run, and the block below consumes one unit.
                    return false;
                }
            }
            else
            {
                // 道具数量不足
                if (itemStatusInfo == null || itemStatusInfo.Num <= 0)
                {
                    return false;
                }
                // The general path checks conditions, runs events tagged as prop events with this
                // definition's ID, then notifies tasks with the used ID.
                List<OneConditions> conditionList = new List<OneConditions>();
                foreach (var condition in itemInfo.ConditionList)
                {
                    conditionList.Add(new OneConditions()
                    {
                        Name = condition.SystemVariable,
                        CompareType =
                            (CompareType)Enum.Parse(typeof(CompareType), condition.CompareType, true),
                        TargetValue = condition.TargetValue,
                        Parameters = condition.Parameters
                    });
                }
                if (!ConditionsManager.AllConditionsAgreed(conditionList))
                {
                    return false;
                }
                foreach (var itemEvent in itemInfo.EventList)
                {
                    EventManager.ExcuteEvent(new OneEvent()
                    {
                        Name = itemEvent.EventName,
                        Params = itemEvent.GetAllParamet(),
                        Sender = LPlayerStatus.GetCurrentPlayer(),
                        isPropEvent = true,
                        MasterID = itemInfo.ID
                    });
                }
                TaskContext context = new TaskContext();
                context.SetParamsValue(TaskExcuteType.UseProps.ToString(), itemInfo.ID);
                LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.UseProps);
            }

            // Consumption happens only without isUseCYD: equipment is equipped by record ID, books
            // are read and return at once without being consumed or tallied below, and other
            // weapons are equipped by definition ID; then one unit is taken and an emptied record
            // is removed.
            if (!isUseCYD)
            {
                if (itemInfo.Type == PropsType.Equipment)
                {
                    LPlayerStatus.ChangeEquipment(propsStatusID, slot);
                }
                // 阅读图鉴
                else if (itemInfo.Type == PropsType.Book)
                {
                    LPlayerStatus.ReadBook(itemInfo.ID);
                    return true;
                }
                else if (itemInfo.Type == PropsType.OtherWeapon)
                {
                    LPlayerStatus.EquipmentOtherWeapon(roleInfo, itemInfo.ID);
                }

                itemStatusInfo.Num--;
                if (itemStatusInfo.Num <= 0)
                {
                    roleInfo.PropsList.Remove(itemStatusInfo);
                }
            }
            
            // Use of these definition IDs is tallied per game status ID in achievement data,
            // starting at 1 for a new key; the tally runs even when isUseCYD is true.
            if (itemInfo.ID == 207||itemInfo.ID == 208||itemInfo.ID == 209||itemInfo.ID == 210
                ||itemInfo.ID == 203||itemInfo.ID == 204||itemInfo.ID == 205||itemInfo.ID == 206)
            {
                if (!AchievementManager.Instance.AchievementData.GameUsedProps.ContainsKey(StatusManager.Instance.GStatus.ID) )
                {
                    AchievementManager.Instance.AchievementData.GameUsedProps.Add(StatusManager.Instance.GStatus.ID,1);
                }
                else
                {
                
                    AchievementManager.Instance.AchievementData.GameUsedProps[StatusManager.Instance.GStatus.ID] += 1;
                }
            }

            return true;
        }

        /// <summary>
        /// 随机属性值
        /// </summary>
        /// <param name="imRole"></param>
        /// <param name="propsStatus"></param>
        /// <returns></returns>
        public static EFightRoleAttribute EquipmentRandomAttribute(IMRole imRole, IMRoleProps propsStatus)
        {
            // Builds the attributes for a new equipment record from the definition's base row or
            // an empty one. It adds a quality bonus for regular gear, an optional special
            // attribute, labels for candidate attributes the base already has, and, for
            // non-Ordinary gear without any such attribute, one random extra attribute from the
            // part's candidate list. Labels are stored in attrList as "Name_value".
            List<string> attrEntries = new List<string>();
            List<string> attrName = new List<string>();
            List<string> names = new List<string>();
            int attributeNum = 0;
            
            EProps props = LBase.ListAll<EProps>().FirstOrDefault(C => C.ID == propsStatus.PropID);
            EFightRoleAttribute tFightAttributeInfo = null;
            // The base row is matched by owner ID and the Props model type; a definition without
            // one starts from an empty attribute set, so every candidate check below sees zero.
            EPropsFightAttribute tPFightAttributeInfo = LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c => c.Type == ModelType.Props && c.OwnerID == props.ID);
            if (tPFightAttributeInfo != null)
            {
                tFightAttributeInfo = tPFightAttributeInfo.ConvertToEntity();
            }
            else
            {
                tFightAttributeInfo = new EFightRoleAttribute();
            }

            //随机品质
            if ((props.IsIngoreQuailty == false) && (props.EquippedPart != EquipmentType.MChip) && (props.EquippedPart != EquipmentType.Fashion) && (props.EquippedPart != EquipmentType.Hair))
            {
                // Each quality step adds 15%: an instance quality with enum value 3 gives 0.30,
                // turning Attack 100 into 130, and int fields are truncated. MChip, fashion, hair
                // and quality-fixed items skip this.
                float qualityBonus = 0.15f * ((int)propsStatus.quality - 1);
                tFightAttributeInfo.Attack = (int)(tFightAttributeInfo.Attack * (1 + qualityBonus));
                tFightAttributeInfo.Defend = (int)(tFightAttributeInfo.Defend * (1 + qualityBonus));
                tFightAttributeInfo.LifeRevertSpeed = tFightAttributeInfo.LifeRevertSpeed * (1 + qualityBonus);
                tFightAttributeInfo.EnergyRevertSpeed = tFightAttributeInfo.EnergyRevertSpeed * (1 + qualityBonus);
                tFightAttributeInfo.LifeLimit = (int)(tFightAttributeInfo.LifeLimit * (1 + qualityBonus));
                tFightAttributeInfo.CriticalStrikeOdds = tFightAttributeInfo.CriticalStrikeOdds * (1 + qualityBonus);
            }

            //随机属性范围
            if (props.EquippedPart == EquipmentType.Body)
            {
                // Part-specific candidates come first, then the shared list; parts other than
                // these four get only the shared ones.
                names.Add(RandomAttributeType.EnergyRevertSpeed.ToString());
            }
            else if (props.EquippedPart == EquipmentType.Weapon)
            {
                names.Add(RandomAttributeType.EnergyRevertSpeed.ToString());
            }
            else if (props.EquippedPart == EquipmentType.Boots)
            {
                names.Add(RandomAttributeType.MoveSpeed.ToString());
            }
			else if (props.EquippedPart == EquipmentType.MChip)
            {
                names.Add(RandomAttributeType.Attack.ToString());
                names.Add(RandomAttributeType.Defend.ToString());
                names.Add(RandomAttributeType.Sunder.ToString());
                names.Add(RandomAttributeType.MoveSpeed.ToString());
                names.Add(RandomAttributeType.EnergyRevertSpeed.ToString());
            }

            names.Add(RandomAttributeType.DefendScale.ToString()); //防御加成
            names.Add(RandomAttributeType.AttackScale.ToString());//攻击加成
            names.Add(RandomAttributeType.LifeLimitScale.ToString()); //生命上限加成
            names.Add(RandomAttributeType.Tolerance.ToString()); //格挡率
            names.Add(RandomAttributeType.Critical.ToString()); //暴击伤害 
            names.Add(RandomAttributeType.CriticalStrikeOdds.ToString()); //暴击概率
            names.Add(RandomAttributeType.Penetrate.ToString()); //穿透

            names.Add(RandomAttributeType.SwordDamageAdd.ToString());//伤害值加成  斩击  
            names.Add(RandomAttributeType.BlowDamageAdd.ToString()); //伤害值加成    重击  
            names.Add(RandomAttributeType.EnergyDamageAdd.ToString()); //伤害值加成    气功 
            names.Add(RandomAttributeType.SwordDamageDerate.ToString()); //伤害值减免  斩击  
            names.Add(RandomAttributeType.BlowDamageDerate.ToString()); //伤害值减免   重击 
            names.Add(RandomAttributeType.EnergyDamageDerate.ToString()); // 伤害值减免   气功
            names.Add(RandomAttributeType.ChaosDamageDerate.ToString()); //伤害值减免  浑元
            names.Add(RandomAttributeType.ChaosDamageAdd.ToString()); //伤害值加成   浑元 
            names.Add(RandomAttributeType.LifeRevertSpeed.ToString()); //生命回复速度  
            names.Add(RandomAttributeType.LifeLimit.ToString()); //生命上限

            //根据品质随机属性
            if (props.EquippedPart != EquipmentType.Fashion && props.EquippedPart != EquipmentType.Hair)
            {
                // One random roll is allowed for non-Ordinary items other than fashion and hair;
                // the loop below can use it up.
                if (propsStatus.quality != QualityType.Ordinary)
                {
                    attributeNum = 1;
                }
            }

            //特殊属性
            string specialAttrName = props.SpeacialRanAttr.ToString();
            // A special attribute is applied only when its name is among the candidates, and it is
            // labelled with the definition's value.
            if (!string.IsNullOrEmpty(specialAttrName) && names.Contains(specialAttrName))
            {
                attrName.Add(specialAttrName);
                attrEntries.Add(specialAttrName + "_" + props.SpeacialRanAttrValue);
                SetRandomAttributeValue(specialAttrName, props.SpeacialRanAttrValue, ref tFightAttributeInfo);
            }
            
            //添加预设属性

            for (int i = 0; i < names.Count; i++)
            {
                // Every candidate the item already has counts against the roll: a Rare weapon
                // whose base row has CriticalStrikeOdds above zero drops attributeNum from 1 to 0
                // and gets no random attribute. A special attribute applied above counts the same
                // way.
                if (IsHaveRandomAttributeValue(names[i], tFightAttributeInfo))
                {
                    if (IsAddAttrList(props.EquippedPart, names[i]) && !attrName.Contains(names[i]))
                    {
                        attrName.Add(names[i]);
                        // The label takes its value from GetAttrValue on the item's current
                        // attributes.
                        attrEntries.Add(names[i] + "_" + tFightAttributeInfo.GetAttrValue(names[i]));
                    }
                    
                    attributeNum--;
                }
            }

            // Picks random candidates until the allowed count is used; a name already labelled is
            // retried without using up the count.
            while (attributeNum > 0)
            {
                ERandomAttribute tThresholdInfo = null;
                bool isContain = false;
                int randomIndex = UnityEngine.Random.Range(0, names.Count);
                string name = names[randomIndex];
                foreach (string attrNameInfo in attrName)
                {
                    if (attrNameInfo == name)
                    {
                        isContain = true;
                        break;
                    }
                }
                if (isContain)
                {
                    continue;
                }
                attributeNum--;
                // The value row must match both the name and the part; with no row the roll is
                // still used up, but nothing is added.
                tThresholdInfo = LBase.ListAll<ERandomAttribute>().FirstOrDefault(c => c.AttributeName.ToString() == name && c.Part == props.EquippedPart);
                if (tThresholdInfo != null)
                {
                    if (IsAddAttrList(props.EquippedPart, name))
                    {
                        float attrValue = 0;
                        // The value is chosen by the definition's quality, not the instance's, and
                        // any other quality labels 0.
                        if (props.Quality == QualityType.Ordinary)
                        {
                            attrValue = tThresholdInfo.OrdinaryValue;
                        }
                        else if (props.Quality == QualityType.Rare)
                        {
                            attrValue = tThresholdInfo.RareValue;
                        }
                        else if (props.Quality == QualityType.Legend)
                        {
                            attrValue = tThresholdInfo.LegendValue;
                        }
                        attrEntries.Add(name + "_" + attrValue);
                    }

                    SetAttachAttribute(props, tThresholdInfo, ref tFightAttributeInfo);
                }
            }
            // Replaces any attrList the base row had with the entries built here.
            tFightAttributeInfo.attrList = attrEntries;
            return tFightAttributeInfo;
        }

        /// <summary>
        /// Adds a random attribute row's value for the definition's quality to the given
        /// attributes; other qualities add 0, and a null row adds nothing.
        /// </summary>
        private static void SetAttachAttribute(EProps props, ERandomAttribute thresholdInfo, ref EFightRoleAttribute propsAttribute)
        {
            float value = 0;
            if (thresholdInfo != null)
            {
                if (props.Quality == QualityType.Ordinary)
                {
                    value = thresholdInfo.OrdinaryValue;
                }
                else if (props.Quality == QualityType.Rare)
                {
                    value = thresholdInfo.RareValue;
                }
                else if (props.Quality == QualityType.Legend)
                {
                    value = thresholdInfo.LegendValue;
                }
                SetRandomAttributeValue(thresholdInfo.AttributeName.ToString(), value, ref propsAttribute);
            }
        }

        /// <summary>
        /// Adds randValue to the field the attribute name selects; integer fields truncate, so 2.7
        /// adds 2 Attack. "Penetrate" writes PenetrateScale, and ArmorType or an unknown name
        /// changes nothing.
        /// </summary>
        private static void SetRandomAttributeValue(string item, float randValue, ref EFightRoleAttribute propsAttribute)
        {
            #region
            switch (item)
            {
                case "LifeLimitScale":
                    propsAttribute.LifeLimitScale += randValue;
                    break;
                case "AttackScale":
                    propsAttribute.AttackScale += randValue;
                    break;
                case "DefendScale":
                    propsAttribute.DefendScale += randValue;
                    break;
                case "Tolerance":
                    propsAttribute.Tolerance += (int)randValue;
                    break;
                case "Sunder":
                    propsAttribute.Sunder += (int)randValue;
                    break;
                case "Critical":
                    propsAttribute.Critical += randValue;
                    break;
                case "CriticalStrikeOdds":
                    propsAttribute.CriticalStrikeOdds += randValue;
                    break;
                case "Penetrate":
                    propsAttribute.PenetrateScale += randValue;
                    break;
                case "Attack":
                    propsAttribute.Attack += (int)randValue;
                    break;
                case "Defend":
                    propsAttribute.Defend += (int)randValue;
                    break;
                case "SwordDamageAdd":
                    propsAttribute.SwordDamageAdd += randValue;
                    break;
                case "BlowDamageAdd":
                    propsAttribute.BlowDamageAdd += randValue;
                    break;
                case "EnergyDamageAdd":
                    propsAttribute.EnergyDamageAdd += randValue;
                    break;
                case "SwordDamageDerate":
                    propsAttribute.SwordDamageDerate += randValue;
                    break;
                case "BlowDamageDerate":
                    propsAttribute.BlowDamageDerate += randValue;
                    break;
                case "EnergyDamageDerate":
                    propsAttribute.EnergyDamageDerate += randValue;
                    break;
                case "EnergyRevertSpeed":
                    propsAttribute.EnergyRevertSpeed += randValue;
                    break;
                case "MoveSpeed":
                    propsAttribute.MoveSpeed += randValue;
                    break;
                case "ChaosDamageAdd":
                    propsAttribute.ChaosDamageAdd += randValue;
                    break;
                case "ChaosDamageDerate":
                    propsAttribute.ChaosDamageDerate += randValue;
                    break;
                case "LifeLimit":
                    propsAttribute.LifeLimit += (int)randValue;
                    break;
                case "LifeRevertSpeed":
                    propsAttribute.LifeRevertSpeed += randValue;
                    break;
                case "ArmorType":
                    break;
            }
   #endregion
        }

        /// <summary>
        /// Reports whether the named field is strictly positive, for the same names
        /// SetRandomAttributeValue handles; zero, negative, ArmorType and unknown names return
        /// false.
        /// </summary>
        private static bool IsHaveRandomAttributeValue(string item, EFightRoleAttribute propsAttribute)
        {
            #region
            switch (item)
            {
                case "LifeLimitScale":
                    if (propsAttribute.LifeLimitScale > 0)
                    {
                        return true;
                    }
                    break;
                case "AttackScale":
                    if (propsAttribute.AttackScale > 0)
                    {
                        return true;
                    }
                    break;
                case "DefendScale":
                    if (propsAttribute.DefendScale > 0)
                    {
                        return true;
                    }
                    break;
                case "Tolerance":
                    if (propsAttribute.Tolerance > 0)
                    {
                        return true;
                    }
                    break;
                case "Sunder":
                    if (propsAttribute.Sunder > 0)
                    {
                        return true;
                    }
                    break;
                case "Critical":
                    if (propsAttribute.Critical > 0)
                    {
                        return true;
                    }
                    break;
                case "CriticalStrikeOdds":
                    if (propsAttribute.CriticalStrikeOdds > 0)
                    {
                        return true;
                    }
                    break;
                case "Penetrate":
                    if (propsAttribute.PenetrateScale > 0)
                    {
                        return true;
                    }
                    break;
                case "Attack":
                    if (propsAttribute.Attack > 0)
                    {
                        return true;
                    }
                    break;
                case "Defend":
                    if (propsAttribute.Defend > 0)
                    {
                        return true;
                    }
                    break;
                case "SwordDamageAdd":
                    if (propsAttribute.SwordDamageAdd > 0)
                    {
                        return true;
                    }
                    break;
                case "BlowDamageAdd":
                    if (propsAttribute.BlowDamageAdd > 0)
                    {
                        return true;
                    }
                    break;
                case "EnergyDamageAdd":
                    if (propsAttribute.EnergyDamageAdd > 0)
                    {
                        return true;
                    }
                    break;
                case "SwordDamageDerate":
                    if (propsAttribute.SwordDamageDerate > 0)
                    {
                        return true;
                    }
                    break;
                case "BlowDamageDerate":
                    if (propsAttribute.BlowDamageDerate > 0)
                    {
                        return true;
                    }
                    break;
                case "EnergyDamageDerate":
                    if (propsAttribute.EnergyDamageDerate > 0)
                    {
                        return true;
                    }
                    break;
                case "EnergyRevertSpeed":
                    if (propsAttribute.EnergyRevertSpeed > 0)
                    {
                        return true;
                    }
                    break;
                case "MoveSpeed":
                    if (propsAttribute.MoveSpeed > 0)
                    {
                        return true;
                    }
                    break;
                case "ChaosDamageAdd":
                    if (propsAttribute.ChaosDamageAdd > 0)
                    {
                        return true;
                    }
                    break;
                case "ChaosDamageDerate":
                    if (propsAttribute.ChaosDamageDerate > 0)
                    {
                        return true;
                    }
                    break;
                case "LifeLimit":
                    if (propsAttribute.LifeLimit > 0)
                    {
                        return true;
                    }
                    break;
                case "LifeRevertSpeed":
                    if (propsAttribute.LifeRevertSpeed > 0)
                    {
                        return true;
                    }
                    break;
                case "ArmorType":
                    break;
            }
            #endregion
            return false;
        }

        /// <summary>
        /// Maps a definition to an icon category name: equipment by part (fashion shares "clothes"
        /// with body armour), books to "book", and other props by use type with "PropCL" as the
        /// fallback. A missing definition or an unlisted equipment part gives an empty string.
        /// </summary>
        public static string GetPropIconName(int propID)
        {
            string iconName = "";
            EProps tProps = LBase.Get<EProps>(propID);
            if (tProps == null)
            {
                return iconName;
            }

            if (tProps.Type == PropsType.Equipment)
            {
                if (tProps.EquippedPart == EquipmentType.Body)
                {
                    iconName = "clothes";
                }
                else if (tProps.EquippedPart == EquipmentType.Boots)
                {
                    iconName = "boots";
                }
                else if (tProps.EquippedPart == EquipmentType.Weapon)
                {
                    iconName = "weapon";
                }
                else if (tProps.EquippedPart == EquipmentType.MChip)
                {
                    iconName = "chip";
                }
                else if (tProps.EquippedPart == EquipmentType.Fashion)
                {
                    iconName = "clothes";
                }
                else if (tProps.EquippedPart == EquipmentType.Hair)
                {
                    iconName = "hair";
                }
            }
            else if (tProps.Type == PropsType.Book)
            {
                iconName = "book";
            }
            else
            {
                iconName = "PropCL";
                // Usable materials map to "food" and unusable ones to "others".
                if (tProps.UseType == PropUseType.Materials && tProps.CanUse == false)
                {
                    iconName = "others";
                }
                else if (tProps.UseType == PropUseType.Materials && tProps.CanUse == true)
                {
                    iconName = "food";
                }
                else if (tProps.UseType == PropUseType.Medicine)
                {
                    iconName = "medicine";
                }
            }

            return iconName;
        }

        /// <summary>
        /// 道具名称
        /// </summary>
        /// <param name="propID"></param>
        public static string GetPropName(int propID)
        {
            // Returns the definition's name, or null when the ID has no definition.
            EProps props = LBase.Get<EProps>(propID);
            if (props != null)
            {
                return props.GetName();
            }
            return null;
        }

        /// <summary>
        /// 道具数量
        /// </summary>
        /// <param name="propID"></param>
        public static int GetPropNum(int propID)
        {
            // Sums Num across every stack of the definition, so split stacks count together;
            // returns 0 when there are none.
            int propsNum = 0;
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            for (int j = 0; j < roleStatus.PropsList.Count; j++)
            {
                if (roleStatus.PropsList[j].PropID == propID)
                {
                    propsNum += roleStatus.PropsList[j].Num;
                }
            }
            return propsNum;
        }

        /// <summary>
        /// 获取物品颜色
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static Color GetPropColor(object prop)
        {
            // Returns white unless the object is an equipment record or a store entry: bag records
            // use the instance's quality, store entries the definition's. The exact-type checks
            // mean subclasses and other types stay white, as do non-equipment items.
            Color propColor = new Color(1, 1, 1);
            if (prop.GetType() == typeof(IMRoleProps))
            {
                IMRoleProps roleProps = ((IMRoleProps)prop);
                EProps itemInfo = LBase.Get<EProps>(roleProps.PropID);
                if (itemInfo == null)
                {
                    return propColor;
                }
                if (itemInfo.Type == PropsType.Equipment)
                {
                    if (roleProps.quality == QualityType.Legend)
                    {
                        // Legend and Rare map to fixed orange and light blue tints.
                        propColor = new Color(1f, 0.588f, 0.023f, 1.0f);
                    }
                    else if (roleProps.quality == QualityType.Ordinary)
                    {
                        propColor = new Color(1, 1, 1, 1.0f);
                    }
                    else if (roleProps.quality == QualityType.Rare)
                    {
                        propColor = new Color(0.537f, 0.812f, 1f, 1.0f);
                    }
                }
            }
            else if (prop.GetType() == typeof(EStoreProps))
            {
                // Store entries only carry a definition ID, so the definition's quality decides
                // the colour, and anything other than Legend or Rare is white.
                EProps itemInfo = LBase.Get<EProps>(((EStoreProps)prop).PropID);
                if (itemInfo == null)
                {
                    return propColor;
                }
                if (itemInfo.Type == PropsType.Equipment)
                {
                    if (itemInfo.Quality == QualityType.Legend)
                    {
                        propColor = new Color(1f, 0.588f, 0.023f, 1.0f);
                    }
                    else if (itemInfo.Quality == QualityType.Rare)
                    {
                        propColor = new Color(0.537f, 0.812f, 1f, 1.0f);
                    }
                    else
                    {
                        propColor = new Color(1, 1, 1, 1.0f);
                    }
                }
            }
            return propColor;
        }

        /// <summary>
        /// 升级装备（用于进化装备）
        /// </summary>
        /// <param name="source"></param>
        /// <param name="next"></param>
        public static void UpgradeEquipment(IMRoleEquipmentUpgrade source, EProps next)
        {
            // Iterates over a copy so the equipment list can change during the loop without
            // breaking enumeration.
            List<IMRoleEquipment> equipmentListCopy =
                new List<IMRoleEquipment>(LPlayerStatus.GetCurrentPlayerStatus().EquipmentList);
            foreach (IMRoleEquipment roleEquipment in equipmentListCopy)
            {
                // Each equipped item whose definition shares next's SignName is replaced: it is
                // unmounted, a new unit of next is granted with tags and recalculation, and that
                // record is equipped.
                if (LBase.Get<EProps>(roleEquipment.PropsID).SignName != next.SignName)
                {
                    continue;
                }
                LPlayerStatus.DemountEquipment(roleEquipment, false);
                IMRoleProps roleProps = GetProps(next.ID, 1);
                EquipmentSlot slot = EquipmentSlot.Weapon;
                // Items other than MChip always go to the Weapon slot.
                if (next.EquippedPart == EquipmentType.MChip)
                {
                    slot = EquipmentSlot.MChip;
                }
                LPlayerStatus.ChangeEquipment(roleProps.ID, slot);
            }
            // The upgrade entry is pointed at the new definition even when nothing equipped
            // matched.
            source.PropsID = next.ID;
        }
    }
}
