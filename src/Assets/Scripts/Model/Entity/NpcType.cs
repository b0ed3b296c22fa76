namespace Assets.Scripts.Model.Entity
{
    public enum NpcType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 商店
        /// </summary>
        Store = 1,
        /// <summary>
        /// 制造
        /// </summary>
        Make  = 2,
        /// <summary>
        /// Explicitly 3; None at 0 is the unset default.
        /// </summary>
        Collector = 3,//收集员
    }
}
