/*
 * Camp values: None is -1, then Monster 0 up to NonStandPoint 10.
 */
namespace Assets.Scripts.Model
{
    public enum CampType
    {
        None = -1,
        Monster = 0,
        Player,
        ZYZX,
        ZEJY,
        QHZR,
        LWTWSZWD,
        HTXGS,
        BBLZT,
        LWTWS,
        CCZ,
        NonStandPoint
    }
}
