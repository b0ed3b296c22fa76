namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 许可证
    /// </summary>
    public class ELicense : EBase
    {
        /// <summary>
        /// 标记
        /// </summary>
        public string Tag { set; get; }

        /// <summary>
        /// 名字
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public LicenseType Type { set; get; }

        /// <summary>
        /// 头像
        /// </summary>
        public string Face { set; get; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Introduction { set; get; }
        
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { set; get; }

        /// <summary>
        /// 青铜
        /// </summary>
        public string CopperDescription { set; get; }

        /// <summary>
        /// 白银
        /// </summary>
        public string SilverDescription { set; get; }

        /// <summary>
        /// 白银任务杀怪数
        /// </summary>
        public int SilverSlayTime { set; get; }

        /// <summary>
        /// 黄金
        /// </summary>
        public string GoldDescription { set; get; }

        /// <summary>
        /// 黄金任务杀怪数
        /// </summary>
        public int GoldSlayTime { set; get; }
    }
}
