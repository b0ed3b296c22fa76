namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One entry of a drop model (ModelName): the item, how many, and its weight in the
    /// weighted pick, or a must-drop.
    /// </summary>
    public class EDropModel : EBase
    {
        /// <summary>
        /// 掉落模型名称
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 道具ID
        /// </summary>
        public int PropsID { get; set; }

        /// <summary>
        /// 最小数量
        /// </summary>
        public int MinNum { get; set; }

        /// <summary>
        /// 最大数量
        /// </summary>
        public int MaxNum { get; set; }

        /// <summary>
        /// 权重
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// 必定掉落
        /// </summary>
        public bool IsMustDrop { get; set; }

        /// <summary>
        /// 最高品质(QualityType值)
        /// </summary>
        public int MaxQuality { get; set; }
    }
}
