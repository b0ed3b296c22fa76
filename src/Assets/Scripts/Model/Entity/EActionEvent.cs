/*
 * Frame-tagged event: inherits its event fields from EGameEvent.
 */
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 动作帧事件
    /// </summary>
    public class EActionEvent : EGameEvent
    {
        public int Frame { get; set; }
    }
}
