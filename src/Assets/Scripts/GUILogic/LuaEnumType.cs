using Assets.Scripts.Model;

namespace Assets.Scripts.GUILogic
{
    /// <summary>
    /// Enum values grouped by category, as the logic scripts name them.
    /// </summary>
    public static class LuaEnumType
    {
        /// <summary>
        /// Creature logic types, as role activity ranges.
        /// </summary>
        public static class CreatureLogicType
        {
            /// <summary>
            /// 数值成长型: an ordinary ground creature.
            /// </summary>
            public const SpaceRange 数值成长型 = SpaceRange.Ground;
        }
    }
}
