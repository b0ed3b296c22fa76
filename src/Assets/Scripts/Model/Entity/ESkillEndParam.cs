using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 技能结束参数
    /// </summary>
    public class ESkillEndParam : EBase
    {
        /// <summary>
        /// 技动作名称
        /// </summary>
        public string ClipName { get; set; }
        /// <summary>
        /// 角色实例名称
        /// </summary>
        public string CharName { get; set; }
        /// <summary>
        /// 技能结束参数
        /// </summary>
        public float EndParam { get; set; }
    }
}
