/// <summary>
/// Value 2 is skipped, and 0 matches no member, so an unset field is unnamed.
/// </summary>
public enum CameraPositionChangeState
{
    Follow = 1, // 跟随模式
    FocusObj = 3, //聚焦模式

}
