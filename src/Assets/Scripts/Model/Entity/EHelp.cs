namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 帮助
    /// </summary>
    public class EHelp : EBase
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public HelpType Type { set; get; }

        /// <summary>
        /// 图集名称
        /// </summary>
        public string AtlasName { set; get; }

        /// <summary>
        /// 精灵名
        /// </summary>
        public string SpriteName { set; get; }

        /// <summary>
        /// 帧数
        /// </summary>
        public int FrameCount { set; get; }

        /// <summary>
        /// Help pages default to Image when the table gives no type.
        /// </summary>
        public EHelp()
        {
            Type = HelpType.Image;
        }
    }
}
