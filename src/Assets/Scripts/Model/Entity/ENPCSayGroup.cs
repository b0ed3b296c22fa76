namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// NPC说话分组
    /// </summary>
    public class ENPCSayGroup : EBase    
    {
        /// <summary>
        /// 标记
        /// </summary>
        public string Tag { set; get; }
    }
}
