namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One quest step. TargetValue and TargetNum are read according to ExcuteType.
    /// </summary>
    public class ETaskExcute : EBase
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskID { get; set; }

        /// <summary>
        /// 类型： 0.杀怪， 1.收集东西， 2.NPC对话， 3.关卡对话， 5.杀死玩家等待第几帧过后站成功
        /// </summary>
        public TaskExcuteType ExcuteType { get; set; }

        /// <summary>
        /// 目标值
        /// </summary>
        public string TargetValue { get; set; }

        /// <summary>
        /// 目标数量
        /// </summary>
        public int TargetNum { get; set; }

        /// <summary>
        /// 其他信息
        /// </summary>
        public string OtherInfo { get; set; }

        /// <summary>
        /// 指引类型 0不指引，1NPC指引，2关卡指引
        /// </summary>
        public TaskGuideType GuideType { get; set; }

        /// <summary>
        /// 指引关卡ID
        /// </summary>
        public int GateID { get; set; }

        /// <summary>
        /// 指引信息
        /// </summary>
        public string GuideInfo { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
    }
}
