/// <summary>
/// Codes 1 to 5; 0 names no event class.
/// </summary>
public enum EventClassType
{
    /// <summary>
/// 游戏事件
/// </summary>
    GameEvent = 1,
/// <summary>
/// 剧情事件
/// </summary>
StoryEvent = 2,
/// <summary>
/// 状态事件
/// </summary>
StatusEvent = 3,
/// <summary>
/// 关卡游戏事件
/// </summary>
GateGameEvent = 4,
/// <summary>
/// 关卡提示事件
/// </summary>
GatePromptEvent= 5,
}
