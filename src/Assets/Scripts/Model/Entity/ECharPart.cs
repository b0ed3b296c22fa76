namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A hittable body part of a character (its own life, damage scale and hit reactions),
    /// matched to the part's collider object by PartBox.
    /// </summary>
    public class ECharPart : EBase
    {
        /// <summary>
        /// 所属角色ID
        /// </summary>
        public int CharID { get; set; }

        /// <summary>
        /// 部位名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 碰撞体物体名称
        /// </summary>
        public string PartBox { get; set; }

        /// <summary>
        /// 绑定骨骼节点
        /// </summary>
        public string BoneNode { get; set; }

        /// <summary>
        /// 部位生命上限
        /// </summary>
        public float MaxLife { get; set; }

        /// <summary>
        /// 存在时间，0为永久
        /// </summary>
        public float LifeTime { get; set; }

        /// <summary>
        /// 伤害倍率
        /// </summary>
        public float DamageScale { get; set; }

        /// <summary>
        /// 是否阻挡敌人
        /// </summary>
        public bool BlockEnemy { get; set; }

        /// <summary>
        /// 材质类型(受击音效)
        /// </summary>
        public string MaterialType { get; set; }

        /// <summary>
        /// 受击特效
        /// </summary>
        public string BehitEffect { get; set; }

        /// <summary>
        /// 不触发落地
        /// </summary>
        public bool IsNotTriggerLanding { get; set; }

        /// <summary>
        /// 被击中时自身释放的技能
        /// </summary>
        public string HitSelfSkillID { get; set; }

        /// <summary>
        /// 被击中时攻击者释放的技能
        /// </summary>
        public string HitTargetSkillID { get; set; }

        /// <summary>
        /// 被击中后销毁
        /// </summary>
        public bool HitDestroy { get; set; }
    }
}
