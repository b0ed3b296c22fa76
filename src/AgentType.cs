/// <summary>
/// Tag names of characters and climbable walls, and the wall material names derived from them.
/// </summary>
public static class AgentType
{
    /// <summary>
    /// Character tags.
    /// </summary>
    public static class CharTag
    {
        public const string Player = "Player";
    }

    /// <summary>
    /// Tags of wall/ladder objects by material.
    /// </summary>
    public static class MirrorWall
    {
        public const string RockLadder = "RockLadder";
        public const string MetalLadder = "MetalLadder";
        public const string WoodLadder = "WoodLadder";
    }

    /// <summary>
    /// Wall material of the player's wall contact (sound names "Landing_" + material).
    /// </summary>
    public static class PlayerMirrorWall
    {
        public const string Rock = "Rock";
        public const string Metal = "Metal";
        public const string Wood = "Wood";
    }
}
