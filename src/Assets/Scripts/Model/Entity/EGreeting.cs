namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 问候语
    /// </summary>
    public class EGreeting : EBase
    {
        /// <summary>
        /// 对象ID
        /// </summary>
        public int OwnerID { set; get; }

        /// <summary>
        /// 人物名字
        /// </summary>
        public string CharName { set; get; }

        /// <summary>
        /// 问候时间
        /// </summary>
        public float GreetTime { set; get; }

        /// <summary>
        /// 问候内容
        /// </summary>
        public string Context { set; get; }

        /// <summary>
        /// 声音
        /// </summary>
        public string Sound { set; get; }
    }
}
