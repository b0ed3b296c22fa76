/*
 * Input device kinds numbered from 1; HandleAxis and HandleKey are aliases holding the same values
 * as Axis and Button.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum InputType
    {
        Key = 1,    // 键盘
        Button,     // 手柄按键
        Axis,       // 手柄
        HandleAxis = Axis,
        HandleKey = Button,
    }
}
