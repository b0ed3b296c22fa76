/*
 * Character sex values, with Unknow as the zero default.
 */
namespace Assets.Scripts.Model
{
    public enum CharSex
    {
        Unknow = 0,
        Male = 1,
        Woman = 2,
    }
}
