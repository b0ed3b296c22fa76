namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 时间伤害对象
    /// </summary>
    public class PlayerTimeHurt
    {
        /// <summary>
        /// 减少的生命时间
        /// </summary>
        public float Time { get; set; }

        /// <summary>
        /// 伤害值
        /// </summary>
        public int Hurt { get; set; }
    }
}
