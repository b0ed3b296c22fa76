namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A fight step applies while health lies between MinHP and MaxHP. SkillList entries follow the
    /// "num,cold,dist,count" layout from the comment on it.
    /// </summary>
    public class ECharFightActionStep : EBase
    {
        /// <summary>
        /// 模型ID
        /// </summary>
        public int ModelID { get; set; }

        /// <summary>
        /// 最低血量
        /// </summary>
        public float MinHP { get; set; }

        /// <summary>
        /// 最高血量
        /// </summary>
        public float MaxHP { get; set; }

        /// <summary>
        /// 战斗起始动作
        /// </summary>
        public string BeforeFightMotion { get; set; }

        /// <summary>
        /// 技能列表 num,cold,dist,count               |
        /// </summary>
        public string SkillList { get; set; }

        /// <summary>
        /// 过渡时间
        /// </summary>
        public float TransitionTime { get; set; }

        /// <summary>
        /// 是否根据距离来选择技能
        /// </summary>
        public bool IsSelectedSkillByDistance { get; set; }
    }
}
