namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 角色部位事件: game events run when the body part (OwnerID) dies.
    /// </summary>
    public class ECharPartEvent : EGameEvent
    {
    }
}
