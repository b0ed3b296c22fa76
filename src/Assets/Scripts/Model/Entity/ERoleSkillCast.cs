using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Holds a skill ID list as text, while the init table below holds a single SkillID per row.
    /// </summary>
    public class ERoleSkillCast : EBase //技能共鸣表
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 攻击范围
        /// </summary>
        public SpaceRange CastRange { get; set; }
        /// <summary>
        /// 执行类型
        /// </summary>
        public string ComboType { get; set; }
        /// <summary>
        /// 顺序编号
        /// </summary>
        public int IndexID { get; set; }
        /// <summary>
        /// 指令编号
        /// </summary>
        public int CommandID { get; set; }
        /// <summary>
        /// 技能共鸣 
        /// </summary>
        public string SkillIDs { get; set; }
    }
}
