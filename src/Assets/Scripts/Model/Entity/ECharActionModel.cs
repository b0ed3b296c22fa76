namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 角色模式的定义
    /// </summary>
    public class ECharActionModel : EBase
    {
        /// <summary>
        /// 模式名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 是否进入指引模式(线性动作)
        /// </summary>
        public bool IsGuideMode { get; set; }

        /// <summary>
        /// 指引模式是否循环
        /// </summary>
        public bool IsGuideModeLoop { get; set; }

        /// <summary>
        /// 引导模式的所有动作(key,value|key,value.......)
        /// </summary>
        public string GuidModelActions { get; set; }
    }

}
