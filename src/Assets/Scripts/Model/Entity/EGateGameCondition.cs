namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 地图游戏条件
    /// </summary>
    public class EGateGameCondition : EGameCondition
    {

    }
}
