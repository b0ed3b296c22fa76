namespace Assets.Scripts.Model
{
    public enum MoveWay
    {
        None = 0,
        Follow = 1,// 跟随
        /// <summary>
        /// Implicit from here: Line is 2 through RandomInitAngleLine 9.
        /// </summary>
        Line,  // 直线移动
        Custom, // 自定义移动
        Parabola, // 抛物线移动	
        FreeFall, // 自由落体
        Rotation, // 旋转
        GroundRoll, // 地滚
        BrokenLine, // 折线移动
        RandomInitAngleLine, // 依据当前角度，进行随机直线运动
    }
}
