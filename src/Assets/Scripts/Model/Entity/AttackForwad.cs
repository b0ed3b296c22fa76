namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 攻击方向
    /// </summary>
    public enum AttackForwad
    {
        /// <summary>
        /// Zero, the unset value; Left is 1 and Right 2.
        /// </summary>
        None = 0,
        /// <summary>
        /// 左
        /// </summary>
        Left = 1,
        /// <summary>
        /// 右
        /// </summary>
        Right = 2,
    }
}
