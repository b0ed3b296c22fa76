/*
 * Store record carrying only a display name.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStore : EBase
    {
        public string StoreName { get; set; }
    }
}
