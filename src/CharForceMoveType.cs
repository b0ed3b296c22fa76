/// <summary>
/// Values are 1 and 2; 0 matches no member.
/// </summary>
public enum CharForceMoveType
{
    X = 1,  //与当前角色方向一致
    Y,  // 与当前角色方向相反
}
