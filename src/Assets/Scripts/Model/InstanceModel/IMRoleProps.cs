/*
 * Describes one inventory item and works out its displayed attribute figures with the same
 * formulas as IMRoleEquipment. Base* methods scale the item's fight-attribute record by 0.15 per
 * quality step above 1 for equipment that does not ignore quality, and return 0 when no record
 * exists. Get*Value methods add achievement- or level-based bonuses for a few hard-coded IDs. The
 * GetBase* and GetStrengthen* methods turn base, bonus and stored Attribute into text. The
 * fight-attribute record is cached after the first successful lookup, and the base-defence text
 * clamps a negative gain to 0.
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
    /// 角色道具信息
    /// </summary>
    [Serializable()]
    public class IMRoleProps
    {
        /// <summary>
        /// The constructor assigns a fresh GUID string, so entries with the same PropID keep
        /// distinct IDs.
        /// </summary>
        public string ID { get; set; }
        public int PropID { get; set; }
        public int Num { get; set; }
        public DateTime GetTime { get; set; }
        /// <summary>
        /// 道具类型，本类型的这里是为了获取到的时候用，方便获取，类型详解见道具中对类型的说明
        /// </summary>
        public PropsType Type { get; set; }
        /// <summary>
        /// 装备的部位
        /// </summary>
        public EquipmentType EquippedPart { get; set; }
        
        /// <summary>
        /// 品质
        /// </summary>
        public QualityType quality { get; set; }

        /// <summary>
        /// 附加的属性，比如Uzi凶腾，升级强化后的攻击 血量等等属性
        /// </summary>
        public IMRoleAttribute Attribute { get; set; }

        /// <summary>
        /// 是否是新获得的 只用于道具背包显示
        /// </summary>
        public bool IsNew { get; set; }
        /// <summary>
        /// 装备等级，只有装备有此项
        /// </summary>
        public Int32 Level { get; set; }
        /// <summary>
        /// 装备属性强化消耗材料
        /// </summary>
        public List<IMIntensifyMaterial> IntensifyMaterialLog { get; set; }

        /// <summary>
        /// 装备等级强化消耗材料
        /// </summary>
        public List<string> IntensifyLevelMaterialLog { get; set; }

        /// <summary>
        /// 物品产出地
        /// </summary>
        public Int32 GateID { get; set; }
        /// <summary>
        /// Only ID and the two logs are set here. Attribute stays null until it is assigned, and
        /// every GetBase*, GetStrengthen* and Get*Value method dereferences it.
        /// </summary>
        public IMRoleProps()
        {
            ID = Guid.NewGuid().ToString();
            // The logs start empty, not null, so entries can be added directly.
            IntensifyMaterialLog = new List<IMIntensifyMaterial>(); ;
            IntensifyLevelMaterialLog = new List<string>();
        }

        /// <summary>
        /// Holds the first matching fight-attribute record after a successful lookup. It is not
        /// reset when PropID changes. It stays null when nothing matches, so in that case every
        /// call rescans the list.
        /// </summary>
        private EPropsFightAttribute _EPropsFightAttribute = null;

        /// <summary>
        /// 获取原道具附加属性
        /// </summary>
        /// <returns></returns>
        public EPropsFightAttribute GetPropBaseAttribute()
        {
            if (_EPropsFightAttribute == null)
            {
                // Linear scan in list order: the first record whose OwnerID equals PropID wins,
                // and the loop stops there.
                foreach (var item in LBase.ListAll<EPropsFightAttribute>())
                {
                    if (item.OwnerID == PropID)
                    {
                        _EPropsFightAttribute = item;
                        break;
                    }
                }
            }
            return _EPropsFightAttribute;
        }

        /// <summary>
        /// 原始攻击力数值
        /// </summary>
        /// <returns></returns>
        public int BaseAttackValue()
        {
            // Stays 0 when no fight-attribute record is found.
            var basevalue = 0;
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();

            if (propsAttribute != null)
            {
                // Only equipment that does not ignore quality is scaled, and the EProps record is
                // read only once a fight-attribute record exists.
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    //计算品质造成的影响
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    // Attack 101 at quality value 3 gives 1 + 0.15*2 = 1.3, and (int)131.3 = 131;
                    // the cast truncates.
                    basevalue = (Int32)(propsAttribute.Attack * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.Attack;
            }
            return basevalue;
        }

        /// <summary>
        /// Yields scaled base plus per-item bonus: GetAttackValue is stored + bonus, minus (stored
        /// - base). With stored 150, base 131 and a level-15 bonus of 7, this gives 157 - 19 = 138.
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
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();

            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    //计算品质造成的影响
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    // Defend 35 at quality value 2 gives (int)40.25 = 40.
                    basevalue = (Int32)(propsAttribute.Defend * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.Defend;
            }
            return basevalue;
        }

        public string GetBaseDefendValue()
        {
            var defvalue = GetDefendValue();
            // Unlike the attack and life versions, a stored Defend at or below the base gives
            // addnum 0, so the result is stored Defend plus bonus. For example, stored 40, base 50
            // and no bonus shows 40, where the attack formula would show 50.
            var addnum = Attribute.Defend > BaseDefendValue() ? Attribute.Defend - BaseDefendValue() : 0;
            var baseDefend = defvalue - addnum;
            return baseDefend.ToString();
        }

        /// <summary>
        /// 原始生命值数值
        /// </summary>
        /// <returns></returns>
        public int BaseLifeLimit()
        {
            int basevalue = 0;
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    // LifeLimit 203 at quality value 5 gives 1.6 * 203 = 324.8, truncated to 324.
                    basevalue = (int)(propsAttribute.LifeLimit * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.LifeLimit;
            }
            return basevalue;
        }

        /// <summary>
        /// Shows BaseLifeLimit() plus the life bonus, which GetLifeLimitValue has already
        /// multiplied by 5 or 30.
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
            float basevalue = 0;
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    // Regeneration speeds stay float with no truncation; the text methods round
                    // them to one decimal.
                    basevalue = propsAttribute.EnergyRevertSpeed * (1 + qualityOfInfluence);
                }
                else
                    basevalue = propsAttribute.EnergyRevertSpeed;
            }
            return basevalue;
        }

        public string GetBaseEnergyRevertSpeed()
        {
            // Stored minus (stored - base) is the scaled base. No item bonus applies to energy, so
            // this is the base shown to one decimal.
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
            float basevalue = 0;
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    basevalue = (float)(propsAttribute.LifeRevertSpeed * (1 + qualityOfInfluence));
                }
                else
                    basevalue = propsAttribute.LifeRevertSpeed;
            }
            return basevalue;
        }

        public string GetBaseLifeRevertSpeed()
        {
            // Same cancellation as the energy version, so the result is BaseLifeRevertSpeed()
            // shown with one decimal.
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
            float basevalue = 0;
            var props = LBase.Get<EProps>(PropID);
            var propsAttribute = GetPropBaseAttribute();
            if (propsAttribute != null)
            {
                if (props.Type == PropsType.Equipment && props.IsIngoreQuailty == false)
                {
                    var qualityOfInfluence = (float)(0.15f * ((int)quality - 1));
                    basevalue = propsAttribute.CriticalStrikeOdds * (1 + qualityOfInfluence);
                }
                else
                    basevalue = propsAttribute.CriticalStrikeOdds;
            }
            return basevalue;
        }

        public string GetBaseCriticalStrikeOdds()
        {
            // Uses total odds including the item-255 bonus, so the text is scaled base plus that
            // bonus as a percentage. Stored 0.07, base 0.05 and 28 finished achievements give
            // 0.08, shown as 8.0%.
            double totalOdds = GetCriticalStrikeOddsValue();
            double addnum = Attribute.CriticalStrikeOdds - BaseCriticalStrikeOdds();
            var baseprob = totalOdds - addnum;
            return (baseprob * 100).ToString("F1")+"%";
        }

        /// <summary>
        /// 强化后增加的攻击力
        /// </summary>
        /// <returns></returns>
        public string GetStrengthenAttackValue()
        {
            string gainText = null;
            // Returns null, not a zero string, when stored Attack is at or below the base;
            // otherwise it returns the difference as text. The Defend and LifeLimit versions
            // follow the same rule.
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
            // Because of the F1 formatting, a positive gain below 0.05 returns "0.0" rather than
            // null.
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
            // Text appears only for gains above 0.01: 0.03 gives "3.0%", and 0.01 or less gives
            // null.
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
            int rtnValue = Attribute.Attack;
            int addValue = 0;
            // For IDs other than 255, 296 and 281, multiple stays 0 and stored Attack is returned
            // unchanged.
            int multiple = 0;
            if (PropID == 255)
            {
                // Counts finished achievements beyond 20, floored at 0, so 27 finished adds 7. The
                // same count drives the crit bonuses below.
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.AchievementList.Where(c => c.IsFinished).ToList().Count - 20;
                if (addValue < 0)
                    addValue = 0;
                multiple = 1;
            }
            else if (PropID == 296)
            {
                // Integer division, so level 15 adds 7.
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
                multiple = 1;
            }
            else if (PropID == 281)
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
            int rtnValue = Attribute.Defend;
            int addValue = 0;
            // The multiple is fixed at 1 and only 296 and 281 change addValue, so item 255 gets no
            // defence bonus.
            int multiple = 1;
            if (PropID == 296)
            {
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
            }
            else if (PropID == 281)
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
            // Every bonus here is scaled by 5, except item 267, which switches to 30 per
            // PickPropsList entry.
            int multiple = 5;
            if (PropID == 296)
            {
                // Level 15 adds 7 * 5 = 35 life.
                addValue = LPlayerStatus.GetCurrentPlayerStatus().Level / 2;
            }
            else if (PropID == 281)
            {
                addValue = SingletonBase<AchievementManager>.Instance.AchievementData.IllustratedList.Count / 4;
            }
            else if (PropID == 267)
            {
                multiple = 30;
                // Four picked entries add 4 * 30 = 120 life.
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
            // Only item 255 gets a bonus: 0.00375 per finished achievement beyond 20, so 28
            // finished adds 0.03.
            float multiple = 0;
            if (PropID == 255)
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
            // This default is paired with addValue 0, so only item 255 gains: 28 finished
            // achievements add 8 * 0.00625 = 0.05.
            float multiple = 0.01f;
            if (PropID == 255)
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
