/*
 * Describes one owned piece of equipment and works out the attribute figures shown for it. Each
 * Base* method finds the item's static fight-attribute record by PropsID. When the item is
 * equipment that does not ignore quality, it scales that record by 0.15 per quality step above 1.
 * It returns 0 when no record exists. The Get*Value methods add bonuses for a few hard-coded item
 * IDs, taken from achievement data or player level, to the stored Attribute. The GetBase* text
 * methods combine these into scaled base plus bonus, and the GetStrengthen* methods return the
 * stored-over-base gain as text, or null when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Lemon;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色装备信息
    /// </summary>
    [Serializable()]
    public class IMRoleEquipment
    {
        /// <summary>
        /// Unique per instance: the constructor assigns a fresh GUID string, so two entries for the
        /// same PropsID still have distinct IDs.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 装备实体ID
        /// </summary>
        public int PropsID { get; set; }

        /// <summary>
        /// 数量，如果存在多名一样的装备
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 附带的被动技能ID列表
        /// </summary>
        public string PropsPassiveSkillIDs { get; set; }

        public EquipmentSlot Slot { get; set; }
        public EquipmentType Type { get; set; }

        /// <summary>
        /// 附加的属性，比如Uzi凶腾，升级强化后的攻击 血量等等属性
        /// </summary>
        public IMRoleAttribute Attribute { get; set; }

        /// <summary>
        /// 装备品质
        /// </summary>
        public QualityType Quality { get; set; }

        /// <summary>
        /// 装备等级
        /// </summary>
        public int Level { get; set; }

        public int CurrentUse { get; set; }
        /// <summary>
        /// 装备属性（物理攻击，魔法攻击）
        /// </summary>
        public int Pow { get; set; }
        /// <summary>
        /// 装备属性强化消耗材料
        /// </summary>
        public List<IMIntensifyMaterial> IntensifyMaterialLog { get; set; }
        /// <summary>
        /// 装备等级强化消耗材料
        /// </summary>
        public List<string> IntensifyLevelMaterialLog { get; set; }

        /// <summary>
        /// Attribute is left unset here, but the GetBase*, GetStrengthen* and Get*Value methods all
        /// dereference it, so it must be assigned before any of them run.
        /// </summary>
        public IMRoleEquipment()
        {
            ID = Guid.NewGuid().ToString();
            // Both logs start empty rather than null, so entries can be added without a null
            // check.
            IntensifyMaterialLog = new List<IMIntensifyMaterial>();
            IntensifyLevelMaterialLog = new List<string>();
        }

        /// <summary>
        /// 获取原道具附加属性
        /// </summary>
        /// <returns></returns>
        public EPropsFightAttribute GetPropBaseAttribute()
        {
            // Scans every fight-attribute record on each call and keeps the first whose OwnerID
            // matches. It returns null when none matches, which the Base* methods treat as a zero
            // base.
            return LBase.ListAll<EPropsFightAttribute>().FirstOrDefault(c=>c.OwnerID==PropsID);
        }

        /// <summary>
        /// 原始攻击力数值
        /// </summary>
        /// <returns></returns>
        public int BaseAttackValue()
        {
            // Stays 0 when the item has no fight-attribute record.
            var basevalue = 0;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();

            if (propsAttribute != null)
            {
                // Quality scaling applies only to items typed as equipment that do not opt out of
                // quality; every other item returns the raw Attack. The EProps record is read only
                // inside this branch, after a fight-attribute record was found.
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    //计算品质造成的影响
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    // Worked example: Attack 101 with (int)Quality 3 gives 1 + 0.15*2 = 1.3, and
                    // (int)131.3 = 131. A quality value of 1 leaves the value unscaled, and the
                    // int cast drops the fraction.
                    basevalue = (int)(propsAttribute.Attack * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.Attack;
            }
            return basevalue;
        }

        /// <summary>
        /// Returns the scaled base plus any per-item bonus, leaving out the strengthening gain.
        /// GetAttackValue is stored Attack + bonus, and subtracting (stored - base) leaves base +
        /// bonus. With stored 150, base 131 and a bonus of 7, this gives 157 - 19 = 138.
        /// </summary>
        public string GetBaseAttackValue()
        {
            var attvalue = GetAttackValue();
            var addnum = Attribute.Attack - BaseAttackValue();
            var baseAttack = attvalue - addnum;
            return baseAttack.ToString();
        }

        /// <summary>
        /// 原始防御力数值
        /// </summary>
        /// <returns></returns>
        public int BaseDefendValue()
        {
            var basevalue = 0;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();

            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    //计算品质造成的影响
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    // Same scaling as attack: Defend 35 at quality value 2 gives (int)(35*1.15) =
                    // (int)40.25 = 40.
                    basevalue = (int)(propsAttribute.Defend * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.Defend;
            }
            return basevalue;
        }

        /// <summary>
        /// Same cancellation as GetBaseAttackValue, so the result is BaseDefendValue() plus the
        /// defence bonus from GetDefendValue. If stored Defend is below the base, addnum is
        /// negative and the base is still what gets shown.
        /// </summary>
        public string GetBaseDefendValue()
        {
            var defvalue = GetDefendValue();
            var addnum = Attribute.Defend - BaseDefendValue();
            var baseDefend = defvalue - addnum;
            return baseDefend.ToString();
        }

        /// <summary>
        /// 原始生命值数值
        /// </summary>
        /// <returns></returns>
        public int BaseLifeLimit()
        {
            var basevalue = 0;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    // LifeLimit 203 at quality value 5 gives 1 + 0.15*4 = 1.6, and (int)324.8 =
                    // 324.
                    basevalue = (int)(propsAttribute.LifeLimit * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.LifeLimit;
            }
            return basevalue;
        }

        /// <summary>
        /// Shows BaseLifeLimit() plus the life bonus from GetLifeLimitValue, which for the special
        /// IDs is already multiplied by 5 or 30.
        /// </summary>
        public string GetBaseLifeLimit()
        {
            var lifevalue = GetLifeLimitValue();
            var addnum = Attribute.LifeLimit - BaseLifeLimit();
            var baseLifeLimit = lifevalue - addnum;
            return baseLifeLimit.ToString();
        }

        /// <summary>
        /// 原始精力回复速度
        /// </summary>
        /// <returns></returns>
        public float BaseEnergyRevertSpeed()
        {
            var basevalue = 0f;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    // Kept as a float with no truncation, unlike the integer stats; the text
                    // methods format it to one decimal.
                    basevalue = propsAttribute.EnergyRevertSpeed * (1 + qualityOfInfluence);
                }
                else
                    basevalue = propsAttribute.EnergyRevertSpeed;
            }
            return basevalue;
        }

        public string GetBaseEnergyRevertSpeed()
        {
            // storedSpeed minus (storedSpeed minus base) reduces to the quality-scaled base, shown to one decimal
            // place.
            double storedSpeed = Attribute.EnergyRevertSpeed;
            double addnum = Attribute.EnergyRevertSpeed - BaseEnergyRevertSpeed();
            var baseEnergyRevertSpeed = storedSpeed - addnum;
            return baseEnergyRevertSpeed.ToString("F1") ?? "";
        }

        /// <summary>
        /// 原始血量回复速度
        /// </summary>
        /// <returns></returns>
        public float BaseLifeRevertSpeed()
        {
            var basevalue = 0f;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    basevalue = propsAttribute.LifeRevertSpeed * (1 + qualityOfInfluence);
                }
                else
                    basevalue = propsAttribute.LifeRevertSpeed;
            }
            return basevalue;
        }

        public string GetBaseLifeRevertSpeed()
        {
            // No item bonus exists for life regeneration, so this yields BaseLifeRevertSpeed()
            // formatted with one decimal, like the energy version.
            double storedSpeed = Attribute.LifeRevertSpeed;
            double addnum = Attribute.LifeRevertSpeed - BaseLifeRevertSpeed();
            var baseLifeRevertSpeed = storedSpeed - addnum;
            return baseLifeRevertSpeed.ToString("F1") ?? "";
        }

        /// <summary>
        /// 原始暴击概率数值
        /// </summary>
        /// <returns></returns>
        public float BaseCriticalStrikeOdds()
        {
            var basevalue = 0f;
            var props = LBase.Get<EProps>(PropsID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (0.15f * ((int)Quality - 1));
                    basevalue = propsAttribute.CriticalStrikeOdds * (1 + qualityOfInfluence);
                }
                else
                    basevalue = propsAttribute.CriticalStrikeOdds;
            }
            return basevalue;
        }

        public string GetBaseCriticalStrikeOdds()
        {
            // Starts from the total odds, which include the item-255 achievement bonus, so the
            // result is scaled base plus that bonus, shown as a percentage. Stored 0.07, base 0.05
            // and 28 finished achievements give 0.10 - 0.02 = 0.08, shown as 8.0%.
            double totalOdds = GetCriticalStrikeOddsValue();
            double addnum = Attribute.CriticalStrikeOdds - BaseCriticalStrikeOdds();
            var baseprob = totalOdds - addnum;
            return (baseprob * 100).ToString("F1") + "%";
        }

        /// <summary>
        /// 强化后增加的攻击力
        /// </summary>
        /// <returns></returns>
        public string GetStrengthenAttackValue()
        {
            // Returns null, not a zero string, when stored Attack is at or below the base;
            // otherwise it returns the difference, so stored 150 over base 131 gives "19". The
            // Defend, LifeLimit and regeneration versions below follow the same rule.
            string gainText = null;
            if (Attribute.Attack > BaseAttackValue())
                gainText = (Attribute.Attack - BaseAttackValue()).ToString();
            return gainText;
        }

        /// <summary>
        /// 强化后增加的防御力
        /// </summary>
        /// <returns></returns>
        public string GetStrengthenDefendValue()
        {
            string gainText = null;
            if (Attribute.Defend > BaseDefendValue())
                gainText = (Attribute.Defend - BaseDefendValue()).ToString();
            return gainText;
        }

        /// <summary>
        /// 强化后增加的生命值
        /// </summary>
        /// <returns></returns>
        public string GetStrengthenifeLimit()
        {
            string gainText = null;
            if (Attribute.LifeLimit > BaseLifeLimit())
                gainText = (Attribute.LifeLimit - BaseLifeLimit()).ToString();
            return gainText;
        }

        /// <summary>
        /// 强化后增加的精力回复速度
        /// </summary>
        /// <returns></returns>
        public string GetStrengthenEnergyRevertSpeed()
        {
            string gainText = null;
            // The gain is formatted to one decimal, so a positive gain under 0.05 still returns
            // the text "0.0" rather than null.
            if (Attribute.EnergyRevertSpeed > BaseEnergyRevertSpeed())
                gainText = ((Attribute.EnergyRevertSpeed - BaseEnergyRevertSpeed()).ToString("F1")) ?? "";
            return gainText;
        }

        public string GetStrengthenLifeRevertSpeed()
        {
            string gainText = null;
            if (Attribute.LifeRevertSpeed > BaseLifeRevertSpeed())
                gainText = ((Attribute.LifeRevertSpeed - BaseLifeRevertSpeed()).ToString("F1")) ?? "";
            return gainText;
        }

        public string GetStrengthenCriticalStrikeOdds()
        {
            string gainText = null;
            // Produces text only for a gain above 0.01, one percentage point. A gain of 0.03 gives
            // "3.0%", while 0.01 or less gives null.
            if (Attribute.CriticalStrikeOdds - BaseCriticalStrikeOdds() > 0.01f)
                gainText = ((Attribute.CriticalStrikeOdds - BaseCriticalStrikeOdds()) * 100).ToString("F1") + "%";
            return gainText;
        }

        /// <summary>
        /// 获取攻击力
        /// </summary>
        /// <returns></returns>
        public int GetAttackValue()
        {
            // Returns stored Attack plus a bonus for three hard-coded item IDs. The multiple stays
            // 0 for every other ID, so those items get no bonus.
            int rtnValue = Attribute.Attack;
            int addValue = 0;
            int multiple = 0;
            if (PropsID == 255)
            {
                // Counts finished achievements beyond the first 20, clamped at 0: 27 finished adds
                // 7, and 15 finished adds 0. The same count drives the crit-odds and crit-damage
                // bonuses below.
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count - 20;
                if (addValue < 0)
                    addValue = 0;
                multiple = 1;
            }
            else if (PropsID == 296)
            {
                // Integer division, so player level 15 adds 7.
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
                multiple = 1;
            }
            else if (PropsID == 281)
            {
                // Adds one point per four illustrated entries, rounded down, so 10 entries add 2.
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.IllustratedList.Count / 4;
                multiple = 1;
            }

            rtnValue += addValue * multiple;
            return rtnValue;
        }

        /// <summary>
        /// 获取防御力
        /// </summary>
        /// <returns></returns>
        public int GetDefendValue()
        {
            // Only IDs 296 and 281 add a defence bonus, using the same level and illustrated-list
            // formulas as attack; item 255 gets none here.
            int rtnValue = Attribute.Defend;
            int addValue = 0;
            int multiple = 1;
            if (PropsID == 296)
            {
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
            }
            else if (PropsID == 281)
            {
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.IllustratedList.Count / 4;
            }
            rtnValue += addValue * multiple;
            return rtnValue;
        }

        /// <summary>
        /// 获取生命上限
        /// </summary>
        /// <returns></returns>
        public int GetLifeLimitValue()
        {
            int rtnValue = Attribute.LifeLimit;
            int addValue = 0;
            // Every bonus here is multiplied by 5 unless item 267 overrides the multiple.
            int multiple = 5;
            if (PropsID == 296)
            {
                // Player level 15 adds 7 * 5 = 35 life.
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
            }
            else if (PropsID == 281)
            {
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.IllustratedList.Count / 4;
            }
            else if (PropsID == 267)
            {
                // Each entry in PickPropsList adds 30 life, so 4 entries add 120.
                multiple = 30;
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.PickPropsList.Count;
            }
            rtnValue += addValue * multiple;
            return rtnValue;
        }

        /// <summary>
        /// 获取暴击概率
        /// </summary>
        /// <returns></returns>
        public double GetCriticalStrikeOddsValue()
        {
            double rtnValue = Attribute.CriticalStrikeOdds;
            int addValue = 0;
            // Only item 255 gets a bonus: 0.00375 per finished achievement beyond 20. For example,
            // 28 finished adds 8 * 0.00375 = 0.03 odds.
            float multiple = 0;
            if (PropsID == 255)
            {
                multiple = 0.00375f;
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count - 20;
                if (addValue < 0)
                    addValue = 0;
            }
            rtnValue += addValue * multiple;
            return rtnValue;
        }

        /// <summary>
        /// 获取暴击伤害
        /// </summary>
        /// <returns></returns>
        public double GetCriticalValue()
        {
            double rtnValue = Attribute.Critical;
            int addValue = 0;
            // This default is paired with addValue 0, so items other than 255 get no bonus. For
            // item 255, 28 finished achievements add 8 * 0.00625 = 0.05.
            float multiple = 0.01f;
            if (PropsID == 255)
            {
                multiple = 0.00625f;
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count - 20;
                if (addValue < 0)
                    addValue = 0;
            }
            rtnValue += addValue * multiple;
            return rtnValue;
        }
    }
}
