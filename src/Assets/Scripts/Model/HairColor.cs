/*
 * Hair colors numbered 0 to 5; Default aliases Yellow.
 */
namespace Assets.Scripts.Model
{
    public enum HairColor
    {
        Yellow = 0,
        Purple = 1,
        Black = 2,
        Blue =3,
        Brown = 4,
        Red = 5,
        Default = Yellow,
    }
}
