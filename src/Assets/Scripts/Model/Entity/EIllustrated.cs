namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 图鉴
    /// </summary>
    public class EIllustrated : EBase
    {
        /// <summary>
        /// 图鉴对象类型
        /// </summary>
        public IllustratedType Type { set; get; }

        /// <summary>
        /// 图鉴对象名字
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 图鉴对象头像
        /// </summary>
        public string Face { set; get; }

        /// <summary>
        /// 图鉴对象模型
        /// </summary>
        public string Figure { set; get; }

        /// <summary>
        /// 图鉴对象描述
        /// </summary>
        public string Description { set; get; }
    }
}
