namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 地图游戏事件
    /// </summary>
    public class EGateGameEvent : EGameEvent
    {
    }
}
