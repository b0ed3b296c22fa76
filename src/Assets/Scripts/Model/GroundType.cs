/*
 * Ground surface kinds; Default is 0 and Normal is a separate value, 7.
 */
namespace Assets.Scripts.Model
{
    public enum GroundType
    {
        Default = 0,
        GrainsOfSand = 1,
        Rock = 2,
        Wood = 3,
        Metal = 4,
        ShallowWater = 5,
        Grass = 6,
        Normal = 7,
    }
}
