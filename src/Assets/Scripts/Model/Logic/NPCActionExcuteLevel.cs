/*
 * Ordered action levels numbered 0 to 5, with None as the default zero.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum NPCActionExcuteLevel
    {
        None,
        Basis,
        Normal,
        Enforce1,
        Enforce2,
        Enforce3,
    }
}
