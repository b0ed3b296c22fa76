/*
 * Key press phases, with None set to -1 so that Press takes the default value 0.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum KeyPressType
    {
        None = -1,
        Press,
        Down,
        Up,
    }
}
