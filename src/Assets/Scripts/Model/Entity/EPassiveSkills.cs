using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 被动技能
    /// </summary>
    public class EPassiveSkills : EBase//被动技能
    {
        /// <summary>
        /// 标签（备用）
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// 名称显示
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 图标显示
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 归类
        /// </summary>
        public string SkillKinds { get; set; }
        /// <summary>
        /// 说明
        /// </summary>
        public string SkillInstruct { get; set; }
        /// <summary>
        /// 能量消耗
        /// </summary>
        public string SkillEnergyNum { get; set; }
        /// <summary>
        /// 冷却时间
        /// </summary>
        public string SkillCoolTime { get; set; }
        /// <summary>
        /// 损毁情况
        /// </summary>
        public string SkillDestoryNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 上级被动技能
        /// </summary>
        public int ParentID { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 状态，'|'分割
        /// </summary>
        public string CharStatusIDs { get; set; }
        /// <summary>
        /// 是否归属于“身体”
        /// </summary>
        public bool IsBodySkill { get; set; }
        /// <summary>
        /// 身体技能按键需求
        /// </summary>
        public string BodySkillKeyDesc { get; set; }
        /// <summary>
        /// 是否有开关按钮
        /// </summary>
        public bool IsNoShowUI { get; set; }
    }
}
