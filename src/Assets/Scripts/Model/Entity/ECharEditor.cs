namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Editor record for a character. What OtherInfo holds depends on CharType.
    /// </summary>
    public class ECharEditor : EBase
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string CharName { get; set; }

        /// <summary>
        /// 角色类型
        /// </summary>
        public int CharType { get; set; }

        /// <summary>
        /// 角色其他信息
        /// </summary>
        public string OtherInfo { get; set; }
    }

}
