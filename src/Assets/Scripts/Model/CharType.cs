namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes 1 to 4; 0 names no character type.
    /// </summary>
    public enum CharType
    {
        Player = 1, //玩家
        NPC = 2, //NPC
        StandNPC = 3, //站立npc
        Boss = 4, //boss
    }
}
