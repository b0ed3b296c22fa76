/*
 * Achievement kinds with fixed numeric values.
 */
namespace Assets.Scripts.Model
{
    public enum AchievementType
    {
        None = 0,
        NoviceTest = 1, // 新手试炼
        ObtainALicense = 2, // 获得一张证
        Strengthen = 3, // 强化
        KillTheMonster = 4, // 狩猎魔物
        /// <summary>
        /// Implicitly 5, one past the highest kind.
        /// </summary>
        AchievementNum
    }
}
