namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 游戏条件: one condition owned by Type (owner type name) and OwnerID. The system variable
    /// is compared with TargetValue by CompareType (a CompareType name).
    /// </summary>
    public class EGameCondition : EBase
    {
        /// <summary>
        /// 对象类型
        /// </summary>
        public string Type { set; get; }

        /// <summary>
        /// 拥有者ID
        /// </summary>
        public int OwnerID { set; get; }

        /// <summary>
        /// 系统变量
        /// </summary>
        public SystemParams SystemVariable { set; get; }

        /// <summary>
        /// 比较方式
        /// </summary>
        public string CompareType { set; get; }

        /// <summary>
        /// 目标值
        /// </summary>
        public string TargetValue { set; get; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Parameters { set; get; }
    }
}
