using UnityEngine;
namespace Assets.Scripts.Model
{
    public enum WeaponType
    {
        /// <summary>
        /// Zero for an unset weapon; the kinds run 1 to 7.
        /// </summary>
        Unknow = 0,
        Fencing = 1,// 击剑型
        DoubleKnife = 2,// 双刃型
        LongShot = 3,// 长远距
        PullingKnife = 4, // 拉线刀
        Boxing = 5, // 拳击
        Whiplash = 6, //产鞭
        SwordAndShield = 7 // 刀盾
    }
}
