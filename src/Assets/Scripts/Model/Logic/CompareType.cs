namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Only Equal is numbered; inserting a member shifts every later value by one.
    /// </summary>
    public enum CompareType
    {
        Equal = 1,          // 相等
        NotEqual,           // 不等于
        Less,               // 小于
        Greater,            // 大于
        Contains,           // 包含
        NotContains,        // 不包含
        GreaterAndEqual,    // 大于或等于
        LessAndEqual,       // 小于或等于
        BeContained,        // 被包含
        NotBeContained      // 不被包含
    }
}
