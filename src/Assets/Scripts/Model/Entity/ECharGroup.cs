namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A named group with a frame limit in MaxLiftFrame.
    /// </summary>
    public class ECharGroup : EBase
    {
        /// <summary>
        /// 组名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 最大帧
        /// </summary>
        public int MaxLiftFrame { get; set; }
    }
}
