using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One bonus row per attribute and slot, with a separate value for each quality tier. Items
    /// refer to it through WeaponIntensify, ClothesIntensify and BootsIntensify.
    /// </summary>
    public class ERandomAttribute : EBase //随机属性
    {
        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 属性类别
        /// </summary>
        public RandomAttributeType AttributeName { get; set; }

        /// <summary>
        /// 部位
        /// </summary>
        public EquipmentType Part { get; set; }

        /// <summary>
        /// 普通
        /// </summary>
        public float OrdinaryValue { get; set; }

        /// <summary>
        /// 稀有
        /// </summary>
        public float RareValue { get; set; }

        /// <summary>
        /// 传奇
        /// </summary>
        public float LegendValue { get; set; }
    }
}
