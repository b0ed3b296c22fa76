/*
 * Three action states numbered 1 to 3; the default 0 matches none of them.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum NPCActionState
    {
        Run = 1,
        Break,
        End,
    }
}
