namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 方位类型
    /// </summary>
    public enum DirectionType
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 前方
        /// </summary>
        Forward = 1,
        /// <summary>
        /// 后方
        /// </summary>
        Backward = 2,
    }
}
