/*
 * Ladder material kinds; None (0) and Null (5) are distinct values.
 */
namespace Assets.Scripts.Model
{
    public enum LadderType
    {
        None = 0,
        Rock = 1,
        Grass = 2,
        Metal = 3,
        Wood = 4,
        Null = 5,
    }
}
