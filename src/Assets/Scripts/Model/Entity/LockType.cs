namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Easy is 0, so an unset lock reads as Easy.
    /// </summary>
    public enum LockType
    {
        /// <summary>
        /// 简单的
        /// </summary>
        Easy = 0,
        /// <summary>
        /// 中等的
        /// </summary>
        Middle = 1,
        /// <summary>
        /// 困难的
        /// </summary>
        Hard = 2
    }
}
