/// <summary>
/// 角色技能指令
/// </summary>
public class CharSkillCommand {
    /// <summary>
    /// 指令
    /// </summary>
    public int Command;

    /// <summary>
    /// 已经执行过
    /// </summary>
    public bool IsExcuted;

    /// <summary>
    /// New commands always start as not yet executed.
    /// </summary>
    public CharSkillCommand(int command)
    {
        Command = command;
        IsExcuted = false;
    }
}
