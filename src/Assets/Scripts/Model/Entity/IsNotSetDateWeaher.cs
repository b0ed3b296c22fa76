namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Codes 1 to 3; 0 names no weather source.
    /// </summary>
    public enum IsNotSetDateWeaher
    {
        /// <summary>
        /// 通过文本设置
        /// </summary>
        WordDateWeather = 1,
        /// <summary>
        /// 通过c#配置
        /// </summary>
        ConfigDateWeather = 2,
        /// <summary>
        /// 不设置
        /// </summary>
        NotSet = 3,
    }
}
