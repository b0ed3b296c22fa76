/// <summary>
/// Physics layer numbers of scene objects (GameObject.layer).
/// </summary>
public enum LayerType
{
    /// <summary>
    /// Static ground and walls.
    /// </summary>
    Default = 0,
    Player = 8,
    /// <summary>
    /// Skill obstacles placed by characters (the skill area layer).
    /// </summary>
    SkillObstacle = 9,
    Ladder = 11,
    /// <summary>
    /// Breakable objects.
    /// </summary>
    Bump = 13,
    /// <summary>
    /// One-way platforms.
    /// </summary>
    Platform = 16,
    /// <summary>
    /// Wall trigger of the player.
    /// </summary>
    PlayerTouchWall = 18,
}
