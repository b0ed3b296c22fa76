/// <summary>
/// Skill commands of the single attack keys (SkillKeyInputSystem command numbers).
/// </summary>
public enum SKILL_KEY_ID
{
    Attack1 = 1,
    Attack2 = 2,
}
