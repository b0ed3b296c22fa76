/// <summary>
/// Up is 1 and the rest are implicit, 2 to 4; inserting a member renumbers those after it.
/// </summary>
public enum AttachmentType
{
    Up = 1,   // 上方
    Down,     //下方

    Left,     // 左方
    Right,    //右方
}
