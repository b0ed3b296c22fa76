namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One row per pairing of armor and attack type, with the bonus Value for that pairing.
    /// </summary>
    public class EAttackTypeBonus : EBase
    {
        /// <summary>
        /// 护甲类型
        /// </summary>
        public ArmorType ArmorType { get; set; }
        /// <summary>
        /// 攻击类型
        /// </summary>
        public AttackType AttackType { get; set; }
        /// <summary>
        /// 附加值
        /// </summary>
        public float Value { get; set; }
    }
}
