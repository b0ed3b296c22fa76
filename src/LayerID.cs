/// <summary>
/// Physics layer numbers given to skill-made objects.
/// </summary>
public enum LayerID
{
    /// <summary>
    /// Skill areas and obstacles.
    /// </summary>
    AttackSkillPoint = 9,
    /// <summary>
    /// Solid sphere of an obstacle skill.
    /// </summary>
    SkillSpherePoint = 14,
    /// <summary>
    /// Barrier placed by the player: stops missiles of others.
    /// </summary>
    PlayerStopPoint = 25,
    /// <summary>
    /// Barrier placed by an NPC: stops missiles of others.
    /// </summary>
    NPCStopPoint = 26,
}
