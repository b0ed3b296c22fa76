using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Rows sharing a ModelName form one level curve, which a role selects through its LevelMode.
    /// </summary>
    public class ERoleLevel : EBase//角色等级表
    {
        /// <summary>
        /// 等级模型名称
        /// </summary>
        public string ModelName { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// 获得的经验
        /// </summary>
        public int Exp { get; set; }
        /// <summary>
        /// 生命上限
        /// </summary>
        public int HPMax { get; set; }
        /// <summary>
        /// 基础攻击
        /// </summary>
        public int BaseAttack { get; set; }
        /// <summary>
        /// 基础防御
        /// </summary>
        public int BaseDefend { get; set; }
        /// <summary>
        /// 被动技能技点
        /// </summary>
        public int PassiveSkillCapPoint { get; set; }
        /// <summary>
        /// 生命恢复速率
        /// </summary>
        public float HPRevertSpeed { get; set; }
        /// <summary>
        /// 蓝量恢复
        /// </summary>
        public float MPRevertSpeed { get; set; }
        /// <summary>
        /// 韧性
        /// </summary>
        public int Tolerance { get; set; }
        /// <summary>
        /// 破甲
        /// </summary>
        public int Sunder { get; set; }
        /// <summary>
        /// 死亡掉落模型名称
        /// </summary>
        public string DropModel { get; set; }
    }
}
