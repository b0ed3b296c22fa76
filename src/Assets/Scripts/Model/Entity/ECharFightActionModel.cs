namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Fight behaviour for a model. Detection uses WarnDistance, with a separate vertical range in
    /// WarnDistanceY, and ChaseDistanceLimit caps pursuit.
    /// </summary>
    public class ECharFightActionModel : EBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 警戒范围
        /// </summary>
        public float WarnDistance { get; set; }

        /// <summary>
        /// 警戒范围Y轴
        /// </summary>
        public float WarnDistanceY { get; set; }

        /// <summary>
        /// 是否忽略障碍
        /// </summary>
        public bool IgnoreObstacles { get; set; }

        /// <summary>
        /// 追击距离上限
        /// </summary>
        public float ChaseDistanceLimit { get; set; }
    }
}
