/*
 * NPC action kinds numbered implicitly from 0 with None first, so inserting a member in the middle
 * renumbers every member after it.
 */
namespace Assets.Scripts.Model.Logic
{
    public enum NPCActionType
    {
        None,
        Stand,
        Work,
        WalkGuard,
        LayDown,
        SitDown,
        Follow,
        Fight,
        WalkTo,
        Talk,
        CustomAction1,
        CustomAction2,
        CustomAction3,
        CustomAction4,
        CustomAction5,
        Custom3Action1,
        Custom3Action2,
        Custom3Action3,
        Custom3Action4,
        Custom3Action5,
    }
}
