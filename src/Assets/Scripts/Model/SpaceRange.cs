/*
 * Movement space values; None is 255, so the zero default means Ground.
 */
namespace Assets.Scripts.Model
{
    public enum SpaceRange
    {
        None = 255,
        Ground = 0,
        Air,
        Sea,
        S_Ground = 3,
    }
}
