namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 强化消耗材料记录
    /// </summary>
    public class IMIntensifyMaterial
    {
        /// <summary>
        /// 材料ID
        /// </summary>
        public int MaterialID { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 强化的属性名称
        /// </summary>
        public string AttributeName { get; set; }
    }
}
