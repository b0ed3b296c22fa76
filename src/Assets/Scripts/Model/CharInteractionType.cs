/*
 * Character interaction kinds, numbered from 1 with no zero member.
 */
namespace Assets.Scripts.Model
{
    public enum CharInteractionType
    {
        Harvest = 1,
        BornMonster = 2,
        ReceiveTask = 3,
    }
}
