/*
 * Five fight phases numbered 1 to 5; the default 0 names none of them.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum NPCFightActionState
    {
        Chase = 1,
        InThink,
        Skill,
        KeepAway,
        BackToSky,
    }
}
