namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 地图锁
    /// </summary>
    public class ELock : EBase
    {
        /// <summary>
        /// 锁的类型
        /// </summary>
        public LockType Type { set; get; }

        /// <summary>
        /// 解锁失败停霸
        /// </summary>
        public float FailTime { set; get; }

        /// <summary>
        /// 需要灵字的个数
        /// </summary>
        public string field { set; get; }

        /// <summary>
        /// 名字
        /// </summary>
        public string DoorName { set; get; }

        /// <summary>
        /// 步骤
        /// </summary>
        public int Step { set; get; }

        /// <summary>
        /// 道具
        /// </summary>
        public int PropID { set; get; }

        /// <summary>
        /// 道具数量
        /// </summary>
        public int DropPropNum { set; get; }

        /// <summary>
        /// 道具信息
        /// </summary>
        public string DropInfo { set; get; }

        /// <summary>
        /// 事件
        /// </summary>
        public int EventID { set; get; }
    }
}
