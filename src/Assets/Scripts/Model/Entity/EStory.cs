/*
 * Story record holding a name and a MaxLiftFrame count.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EStory : EBase
    {
        public string Name { get; set; }

        public int MaxLiftFrame { get; set; }
    }
}
