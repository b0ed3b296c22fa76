using System;
using Assets.Scripts.Model.Entity;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色装备升级信息
    /// </summary>
    public class IMRoleEquipmentUpgrade
    {
        public EquipmentType Type { get; set; }

        /// <summary>
        /// 装备实体ID
        /// </summary>
        public int PropsID { get; set; }

        /// <summary>
        /// 装备实技能前缀签名ID
        /// </summary>
        public string PropsSignal { get; set; }

        /// <summary>
        /// 物理攻击力额外值
        /// </summary>
        public float AttackAddition { get; set; }

        /// <summary>
        /// 装备等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// This is a float here, while CurrentUse is an int in the other role models.
        /// </summary>
        public float CurrentUse { get; set; }

        public int SubType { get; set; }
    }
}
