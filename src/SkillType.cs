/// <summary>
/// Codes 1 to 3; 0 names no skill type.
/// </summary>
public enum SkillType
{
    Skill = 1,
    SkillEmph = 2,  // 强化技能
    AreaEvent = 3   // 范围性事件
}
