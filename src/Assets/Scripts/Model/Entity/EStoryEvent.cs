/*
 * Game event that additionally records a frame number.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStoryEvent : EGameEvent
    {
        public int Frame { get; set; }
    }
}
