namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Serializable, so Unity can save upgrade rows in assets and in the inspector.
    /// </summary>
    [System.Serializable]
    public class EWeaponUpgrade : EBase
    {
        /// <summary>
        /// 武器道具型号
        /// </summary>
        public string PropsSignal { get; set; }


        /// <summary>
        /// 升级等级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 伤害附加数值
        /// </summary>
        public float AttackAddition { get; set; }

        /// <summary>
        /// 进阶消耗(进阶后的武器可以通过当前武器升级消耗的进阶)
        /// </summary>
        public int UpgradeUse { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
