/*
 * Attack kinds numbered 1 to 4; zero matches no member.
 */
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 攻击方式
    /// </summary>
    public enum AttackType
    {
        Blade = 1,
        Special = 2,
        Energy = 3,
        Chaos = 4,
    }
}
