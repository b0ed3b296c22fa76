/*
 * Illustrated entry kinds, with None as the zero value.
 */
namespace Assets.Scripts.Model
{
    public enum IllustratedType
    {
        None = 0,
        Person = 1,
        Monster = 2,
    }
}
