namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 角色魔芯信息
    /// </summary>
    public class IMRoleMagicChip
    {
        /// <summary>
        /// 魔芯实体ID
        /// </summary>
        public int PropsID { get; set; }
        /// <summary>
        /// 装备属性（物理攻击，魔法攻击）
        /// </summary>
        public int Pow { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        ///   穿戴的角色道具ID
        /// </summary>
        public string RolePropsID { get; set; }
    }
}
