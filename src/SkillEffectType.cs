/// <summary>
/// Lifetime kind of an effect registered on a character (EffectInfo.type).
/// </summary>
public enum SkillEffectType
{
    /// <summary>
    /// Skill effect, removed when the skill ends.
    /// </summary>
    EFFECT_TYPE_ONCE = 1,
    /// <summary>
    /// Status effect, removed with the status.
    /// </summary>
    EFFECT_TYPE_NEVER = 2,
    /// <summary>
    /// Kept until the character's real skill end.
    /// </summary>
    EFFECT_TYPE_UNTIL_CHARACTOR_REALEND = 3,
}
