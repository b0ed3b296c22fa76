namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// This enum is numbered apart from InputCode: Up is 1 here but 5 there.
    /// </summary>
    public enum SkillInputCode
    {
        None = 0,
        Up = 1,           // 上    //Up
        Down = 2,         // 下   //Down
        LeftOrRight = 3,  // 左右  // Left/Right
        RDOrLD = 4,       // 右下左下 // RightDouble/LeftDouble
        Attack1 = 5,      // 攻击1  //X
        Attack2 = 6,      // 攻击2 //B
    }
}
