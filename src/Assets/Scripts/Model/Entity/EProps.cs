/*
 * Describes one prop (item) row: plain configured fields plus a few helpers that combine them with
 * live game state. GetMaxCastCount and GetMaxCastCoolTime read the current player from
 * LPlayerStatus and adjust CastCount and CastCoolTime through Status. GetName localizes Name
 * through LLanguageInfo and may append a Roman-numeral level. The three list properties fetch
 * conditions and events from LObjectIndex by this row's ID and cache them in the private fields.
 * GetRandomAttribute resolves the per-part intensify IDs through LBase, and GetIcon picks a fixed
 * icon key from Type, EquippedPart and UseType.
 */
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    [Serializable]
    public class EProps : EBase // 道具表
    {
        /// <summary>
        /// Caches behind the three NotDataField list properties below. Each stays null until its
        /// first read, and in the editor each read fills it again.
        /// </summary>
        private List<EGameCondition> _ConditionList;
        private List<EGameEvent> _EventList;
        private List<EGameEvent> _GetEventList;
        /// <summary>
        /// 图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 模型
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string SignName { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 道具上限
        /// </summary>
        public int PropsMaxNum { get; set; }
        /// <summary>
        /// 道具快捷栏上限
        /// </summary>
        public int ShortcutMaxNum { get; set; }
        /// <summary>
        /// 适用范围
        /// </summary>
        public string UseRange { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 消毁情况
        /// </summary>
        public bool AllowDiscard { get; set; }
        /// <summary>
        /// 允许出售
        /// </summary>
        public bool AllowSell { get; set; }
        /// <summary>
        /// 道具使用
        /// </summary>
        public bool CanUse { get; set; }
        /// <summary>
        /// 是否可叠加
        /// </summary>
        public bool AllowMultiple { get; set; }
        /// <summary>
        /// 卖出价格
        /// </summary>
        public double SellPrice { get; set; }
        /// <summary>
        /// 道具自带品质
        /// </summary>
        public QualityType Quality { get; set; }
        /// <summary>
        /// 道具装备部位
        /// </summary>
        public EquipmentType EquippedPart { get; set; }
        /// <summary>
        /// 技能编号集合
        /// </summary>
        public string SkillIDs { get; set; }
        /// <summary>
        /// 道具类别
        /// </summary>
        public PropsType Type { get; set; }
        /// <summary>
        /// 道具使用类别
        /// </summary>
        public PropUseType UseType { get; set; }
        /// <summary>
        /// 随机属性类别
        /// </summary>
        public RandomAttributeType SpeacialRanAttr { get; set; }
        /// <summary>
        /// 随机属性数值
        /// </summary>
        public float SpeacialRanAttrValue { get; set; }
        /// <summary>
        /// 预留
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// 状态效果ID
        /// </summary>
        public int StatusIDs { get; set; }
        /// <summary>
        /// 装备名称（通用）
        /// </summary>
        public string EquipmentName { get; set; }
        /// <summary>
        /// 出生最低金币
        /// </summary>
        public int BornMinGold { get; set; }
        /// <summary>
        /// 出生最高金币
        /// </summary>
        public int BornMaxGold { get; set; }
        /// <summary>
        /// 出生最低掌握度
        /// </summary>
        public int BornMinMastery { get; set; }
        /// <summary>
        /// 出生最高掌握度
        /// </summary>
        public int BornMaxMastery { get; set; }
        /// <summary>
        /// 血瓶（药瓶）
        /// </summary>
        public float HPRecover { get; set; }
        /// <summary>
        /// 忽略品质显示
        /// </summary>
        public bool IsIngoreQuailty { get; set; }
        /// <summary>
        /// 是否并不起作用
        /// </summary>
        public bool IsUseless { get; set; }
        /// <summary>
        /// 武器强化
        /// </summary>
        public int WeaponIntensify { get; set; }
        /// <summary>
        /// 服装强化
        /// </summary>
        public int ClothesIntensify { get; set; }
        /// <summary>
        /// 鞋子强化
        /// </summary>
        public int BootsIntensify { get; set; }
        /// <summary>
        /// 唯一性检查
        /// </summary>
        public UniquenessType UniqueType { get; set; }
        /// <summary>
        /// 自动拾取
        /// </summary>
        public bool IsAutoPickup { get; set; }
        /// <summary>
        /// 获得后的提示
        /// </summary>
        public bool IsTipsAtTop { get; set; }
        /// <summary>
        /// 技能代码
        /// </summary>
        public int SkillCode { get; set; }
        /// <summary>
        /// 杀伤力
        /// </summary>
        public int Pow { get; set; }
        /// <summary>
        /// 升级消耗
        /// </summary>
        public int UpgradeUse { get; set; }
        /// <summary>
        /// 携带次数
        /// </summary>
        public int CastCount { get; set; }
        /// <summary>
        /// 冷却时间
        /// </summary>
        public float CastCoolTime { get; set; }
        /// <summary>
        /// 武器类型
        /// </summary>
        public WeaponType WeaponType { get; set; }
        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool IsDisable { get; set; }

        /// <summary>
        /// 获取最大携带量
        /// </summary>
        /// <returns></returns>
        public int GetMaxCastCount()
        {
            // The result depends on the current player's status, so it can change between calls;
            // it is not fixed by this row alone.
            var player = LPlayerStatus.GetCurrentPlayer();
            // When the AmmunitionDepot status function can execute for the player, capacity gets
            // one extra slot: CastCount 3 yields 4.
            if (Status.IsFuncTypeCanExecute(player, StatusFuncType.AmmunitionDepot))
            {
                return CastCount + 1;
            }
            return CastCount;
        }
        /// <summary>
        /// 获取冷却时间
        /// </summary>
        /// <returns></returns>
        public float GetMaxCastCoolTime()
        {
            var player = LPlayerStatus.GetCurrentPlayer();
            // The configured cool time goes through Status.LoadingAccelerator for the current
            // player. Any change to the value comes from that call, not from this row.
            return Status.LoadingAccelerator(player, CastCoolTime);
        }
        /// <summary>
        /// 获得道具名子，会带强化等级
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // Only MChip or Weapon parts, or OtherWeapon props, get a level suffix. For example,
            // Level 3 gives the localized name followed by "III".
            if (EquippedPart == EquipmentType.MChip || EquippedPart == EquipmentType.Weapon || Type == PropsType.OtherWeapon)
            {
                return LLanguageInfo.GetValue(Name) + GetLevelStr(Level);
            }
            return LLanguageInfo.GetValue(Name);
        }
        /// <summary>
        /// Maps levels 1 through 10 to Roman numerals. Any other level, including 0 and negatives,
        /// yields an empty string, so the name is shown without a suffix.
        /// </summary>
        private string GetLevelStr(int level)
        {
            var str = "";
            switch (level)
            {
                case 1:
                    str = "I";
                    break;
                case 2:
                    str = "II";
                    break;
                case 3:
                    str = "III";
                    break;
                case 4:
                    str = "IV";
                    break;
                case 5:
                    str = "V";
                    break;
                case 6:
                    str = "VI";
                    break;
                case 7:
                    str = "Ⅶ";
                    break;
                case 8:
                    str = "Ⅷ";
                    break;
                case 9:
                    str = "Ⅸ";
                    break;
                case 10:
                    str = "Ⅹ";
                    break;
            }
            return str;
        }
        /// <summary>
        /// 获取道具条件
        /// </summary>
        [NotDataField]
        public List<EGameCondition> ConditionList
        {
            get
            {
                // In the editor the cache is bypassed and the list is fetched again on every read.
                // In a build it is fetched once; if the lookup returned null, it is tried again on
                // the next read.
                if (_ConditionList == null || Application.isEditor)
                {
                    // Conditions are keyed by ModelType.Props and this prop's ID.
                    _ConditionList = LObjectIndex.ListGameConditionByTypeAndOwnerID(ModelType.Props, ID);
                }
                return _ConditionList;
            }
        }
        /// <summary>
        /// 道具触发事件
        /// </summary>
        [NotDataField]
        public List<EGameEvent> EventList
        {
            get
            {
                if (_EventList == null || Application.isEditor)
                {
                    // Uses the same owner key as ConditionList (ModelType.Props and ID), but for
                    // events.
                    _EventList = LObjectIndex.ListGameEventByTypeAndOwnerID(ModelType.Props, ID);
                }
                return _EventList;
            }
        }
        /// <summary>
        /// 道具获得后触发事件
        /// </summary>
        [NotDataField]
        public List<EGameEvent> GetEventList
        {
            get
            {
                if (_GetEventList == null || Application.isEditor)
                {
                    // Owned under ModelType.GetProps rather than Props, so this is a separate
                    // event set from EventList for the same ID.
                    _GetEventList = LObjectIndex.ListGameEventByTypeAndOwnerID(ModelType.GetProps, ID);
                }
                return _GetEventList;
            }
        }
        /// <summary>
        /// 通过武器类型获取随机属性
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        public ERandomAttribute GetRandomAttribute(EquipmentType eType)
        {
            // Weapon reads WeaponIntensify, Body reads ClothesIntensify and Boots reads
            // BootsIntensify as the ERandomAttribute ID. Any other part leaves the result null, so
            // callers must handle null.
            ERandomAttribute randomAttribute = null;
            if (eType == EquipmentType.Weapon)
            {
                randomAttribute = LBase.Get<ERandomAttribute>(WeaponIntensify);
            }
            else if (eType == EquipmentType.Body)
            {
                randomAttribute = LBase.Get<ERandomAttribute>(ClothesIntensify);
            }
            if (eType == EquipmentType.Boots)
            {
                randomAttribute = LBase.Get<ERandomAttribute>(BootsIntensify);
            }
            return randomAttribute;
        }
        /// <summary>
        /// 获取道具图标
        /// </summary>
        /// <returns></returns>
        public string GetIcon()
        {
            // Falls back to an empty string when no rule below matches.
            string icon = "";
            // Type is checked first, so an Equipment or Book prop gets its icon from Type whatever
            // its UseType. Only other types fall through to the UseType checks.
            if (Type == PropsType.Equipment)
            {
                if (EquippedPart == EquipmentType.Weapon)
                {
                    icon = "Icon_WQ";
                }
                else if (EquippedPart == EquipmentType.Boots)
                {
                    icon = "Icon_XZ";
                }
                else if (EquippedPart == EquipmentType.MChip)
                {
                    icon = "Icon_ZJ";
                }
                else
                {

                    // Covers any equipment part other than Weapon, Boots or MChip, Body included.
                    icon = "Icon_YF";
                }
            }
            else if (Type == PropsType.Book)
            {
                icon = "Icon_SJ";
            }
            else if (UseType == PropUseType.Materials)
            {
                icon = "Icon_CL";
            }
            else if (UseType == PropUseType.Medicine)
            {
                icon = "Icon_YP";
            }
            else if (UseType == PropUseType.Others)
            {
                icon = "Icon_RW";
            }
            return icon;
        }
    }
}
