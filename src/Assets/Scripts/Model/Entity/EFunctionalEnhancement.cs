/*
 * One row of the functional upgrade table: a name, description, icon and level cap, plus a fixed
 * trio of properties for each of levels one to ten. Levels are spread over numbered properties
 * rather than a collection, so reading level n means using the LevelN, LevelNValue and LevelNUse
 * trio for that n.
 */
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A functional upgrade (potion count, stamina, double jump...), with up to ten levels:
    /// description key, value and cost per level.
    /// </summary>
    public class EFunctionalEnhancement : EBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 最高等级
        /// </summary>
        public int MaxLevel { get; set; }

        /// <summary>
        /// Level1 starts the first trio. Each LevelNValue is text, so whoever reads it must parse
        /// any number or flag it holds, while LevelNUse is already an integer.
        /// </summary>
        public string Level1 { get; set; }

        public string Level1Value { get; set; }

        public int Level1Use { get; set; }

        public string Level2 { get; set; }

        public string Level2Value { get; set; }

        public int Level2Use { get; set; }

        public string Level3 { get; set; }

        public string Level3Value { get; set; }

        public int Level3Use { get; set; }

        public string Level4 { get; set; }

        public string Level4Value { get; set; }

        public int Level4Use { get; set; }

        public string Level5 { get; set; }

        public string Level5Value { get; set; }

        public int Level5Use { get; set; }

        public string Level6 { get; set; }

        public string Level6Value { get; set; }

        public int Level6Use { get; set; }

        public string Level7 { get; set; }

        public string Level7Value { get; set; }

        public int Level7Use { get; set; }

        public string Level8 { get; set; }

        public string Level8Value { get; set; }

        public int Level8Use { get; set; }

        public string Level9 { get; set; }

        public string Level9Value { get; set; }

        public int Level9Use { get; set; }

        /// <summary>
        /// Level10 is the last slot, so a MaxLevel above 10 has no matching properties here.
        /// </summary>
        public string Level10 { get; set; }

        public string Level10Value { get; set; }

        public int Level10Use { get; set; }
    }
}
