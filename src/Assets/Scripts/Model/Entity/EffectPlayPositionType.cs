/*
 * Effect play positions counting up from 0; Default aliases Bottom.
 */
namespace Assets.Scripts.Model.Entity
{
    public enum EffectPlayPositionType
    {
        Bottom = 0,
        Middle,
        Top,
        BoneNode,
        NoPriority, // 无优先级
        Default = Bottom,
    }
}
