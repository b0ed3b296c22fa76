namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Ordinary to Legend ascend 1 to 3; 0 names no quality.
    /// </summary>
    public enum QualityType
    {
        /// <summary>
        /// 普通
        /// </summary>
        Ordinary = 1,
        /// <summary>
        /// 稀有
        /// </summary>
        Rare = 2,
        /// <summary>
        /// 传说
        /// </summary>
        Legend = 3,
    }
}
