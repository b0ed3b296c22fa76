/*
 * Faction values 0 to 10, with the same names and numbers as CampType but without None.
 */
namespace Assets.Scripts.Model
{
    public enum FactionType
    {
        Monster = 0,
        Player = 1,
        ZYZX = 2,
        ZEJY = 3,
        QHZR = 4,
        LWTWSZWD = 5,
        HTXGS = 6,
        BBLZT = 7,
        LWTWS = 8,
        CCZ = 9,
        NonStandPoint = 10,
    }
}
