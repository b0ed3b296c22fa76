/*
 * Serializable NPC animation states numbered implicitly from 0, with Unknown as the default, so
 * reordering changes the number of each later member.
 */
namespace Assets.Scripts.Model.Logic
{
    [System.Serializable]
    public enum NPCAnimatorState
    {
        Unknown,
        NPCStandBy,
        NPCRun,
        NPCWalk,
        NPCXiuXian1,
        NPCXiuXian2,
        NPCWorkBegin,
        NPCWorkEnd,
        NPCSitDownBegin,
        NPCSitDownEnd,
        NPCLayDownBegin,
        NPCLayDownEnd,
        NPCTalk,
    }
}
