/// <summary>
/// Codes 1 to 5; 0 names no robot state.
/// </summary>
public enum RobotState
{
    TalkState = 1,          // 对话状态
    LightState = 2,          //  照射状态
    RunState = 3,           // 奔跑状态
    AttackState = 4,        // 攻击状态
    SkillState = 5,         // 技能状态
}
