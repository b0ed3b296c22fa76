namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// IDs of EFunctionalEnhancement rows read as on/off abilities (level above 0 = on).
    /// </summary>
    public enum EFunctionalType
    {
        /// <summary>
        /// 镜面墙吸附
        /// </summary>
        IsOpenMirror = 5,
    }
}
