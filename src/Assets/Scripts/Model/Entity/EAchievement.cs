/*
 * Plain data record for one achievement: display text, an AchievementType, a string Value, a stat
 * ID and an award prop ID.
 */
namespace Assets.Scripts.Model.Entity
{
    public class EAchievement : EBase
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public AchievementType Type { get; set; }
        public string Value { get; set; }
        public string StatID { get; set; }
        public int AwardPropsID { get; set; }
    }
}
