public enum RenderBillBoardType
{
    /// <summary>
    /// Zero, so an unset field renders as Normal.
    /// </summary>
    Normal = 0, //正常
    Horizontal = 1,//水平公告板
    Vertical = 2,  //垂直公告板
}
