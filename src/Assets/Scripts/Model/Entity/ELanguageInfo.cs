using Lemon;

namespace Assets.Scripts.Model.Entity 
{
    /// <summary>
    /// 多语言文本
    /// </summary>
    public class ELanguageInfo : EBase
    {
        /// <summary>
        /// 标签（ID）
        /// </summary>
        public string Tag { set; get; }

        /// <summary>
        /// 英语
        /// </summary>
        public string en { set; get; }

        /// <summary>
        /// 简体中文
        /// </summary>
        public string zh_CN { set; get; }

        /// <summary>
        /// 西班牙
        /// </summary>
        public string es { set; get; }

        /// <summary>
        /// 俄罗斯
        /// </summary>
        public string ru { set; get; }

        /// <summary>
        /// 繁体中文
        /// </summary>
        public string zh_TW { set; get; }

        /// <summary>
        /// 芬兰
        /// </summary>
        public string fi { set; get; }

        /// <summary>
        /// 法国
        /// </summary>
        public string fr { set; get; }

        /// <summary>
        /// 德国
        /// </summary>
        public string de { set; get; }

        /// <summary>
        /// 日本
        /// </summary>
        public string ja { set; get; }

        /// <summary>
        /// 葡萄牙
        /// </summary>
        public string pt { set; get; }

        /// <summary>
        /// 巴西葡萄牙
        /// </summary>
        public string pt_BR { set; get; }

        /// <summary>
        /// 韩国
        /// </summary>
        public string ko { set; get; }
    }
}
