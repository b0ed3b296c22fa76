namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 配置表: one named setting per row, read through LConfig.
    /// </summary>
    public class EConfig : EBase
    {
        /// <summary>
        /// 配置名称
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 配置值
        /// </summary>
        public string Value { set; get; }
    }
}
