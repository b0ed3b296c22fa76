namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// NPC说话内容
    /// </summary>
    public class ENPCSayContent : EBase
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public int GroupID { set; get; }

        /// <summary>
        /// 权重
        /// </summary>
        public int Weight { set; get; }

        /// <summary>
        /// 文本
        /// </summary>
        public string Context { set; get; }

        /// <summary>
        /// 配音
        /// </summary>
        public string Sound { set; get; }
    }
}
