using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Level and UpgradeUse describe the upgrade steps of a skill; the event fields hold ID lists
    /// as text.
    /// </summary>
    public class ESkillEmphasis : EBase
    {
        /// <summary>
        /// 技能编号
        /// </summary>

        public int SkillID { get; set; }

        /// <summary>
        /// 角色编号
        /// </summary>
        public string Role { get; set; }
        /// <summary>
        ///     名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///     描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        ///     添加事件
        /// </summary>
        public string AddEventIDs { get; set; }
        /// <summary>
        ///     移除事件
        /// </summary>
        public string RemoveEventIDs { get; set; }
        /// <summary>
        /// 新技能冷却时间
        /// </summary>
        public double NewSkillCoolingTime { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 升级消耗
        /// </summary>
        public int UpgradeUse { get; set; }
    }
}
