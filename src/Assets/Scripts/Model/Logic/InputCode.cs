namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Listing order is not numeric order, and values skip 9–12, 15–20, 26, 27 and 29. Place a new
    /// code by its number, not its position.
    /// </summary>
    public enum InputCode
    {
        None = 0,
        Up = 5,             // 上
        Down = 6,           // 下
        Left = 7,           // 左
        Right = 8,          // 右
        Dodge = 28,         // 闪避
        /// <summary>
        /// Attack1 here is 1, while SkillInputCode.Attack1 is 5; the two enums are numbered
        /// separately.
        /// </summary>
        Attack1 = 1,        // 攻击1   //B
        Attack2 = 2,        // 攻击2  //A
        ShortcutUsed = 13,  // 使用快捷物品   //F2
        Jump = 14,          // 跳跃   //Y
        Skill1 = 3,         // 技能1  //X
        Skill2 = 4,         // 技能2  //LB
        UIOpen = 21,        // UI打开
        UIEnter = 22,       // UI确认
        UICancel = 23,      // UI取消
        GameInteraction = 24, // 游戏交互
        MiniMap = 25,       // 开关地图
        TabLeft = 30,       // (try1/2)
        TabRight = 31,      // (try1/2)
        CameraLeft = 32,    // (try1/2)
        CameraRight = 33,   // (try1/2)
        CameraUp = 34,      // (try1/2)
        CameraDown = 35,    // (try1/2)
        MapLeft = 36,       // (try1/2)
        MapRight = 37,      // (try1/2)
        MapUp = 38,         // (try1/2)
        MapDown = 39,       // (try1/2)
        UIDelete = 40,      // (try1/2)
        MapZoomOut = 41,    // (try1/2)
        MapZoomIn = 42,     // (try1/2)
        NONE = None,
    }
}
