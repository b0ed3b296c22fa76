namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// IDs of EFunctionalEnhancement rows that code treats specially.
    /// </summary>
    public enum FunctionalEnhancementType
    {
        /// <summary>
        /// 二段跳
        /// </summary>
        DoubleJump = 6,
        /// <summary>
        /// 蓄力
        /// </summary>
        Recharge = 10,
    }
}
