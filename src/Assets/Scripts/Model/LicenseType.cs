using UnityEngine;
namespace Assets.Scripts.Model
{
    public enum LicenseType
    {
        /// <summary>
        /// Zero, so an unset field reads as the trainee licence.
        /// </summary>
        TraineeHunterLicense = 0, // 见习猎句证
        JuniorHunter = 1, // 初级猎人
        ProfessionalHunter = 2, // 专业猎人
        SuperHunter = 3, // 超级猎人
        HunterKing = 4, // 猎王
        HuntingGod = 5, // 猎神
    }
}
