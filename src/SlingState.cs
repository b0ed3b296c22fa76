public enum SlingState
{
    /// <summary>
    /// Zero, so an unset field reads as Unknown.
    /// </summary>
    Unknown = 0,    // 未知状态
    Out = 1,        // 投射弹射物
    Catch = 2,      // 捕捉弹射物
    Back = 3        // 弹射物返回
}
