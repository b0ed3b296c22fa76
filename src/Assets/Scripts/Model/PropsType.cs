using UnityEngine;
namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes 1 to 9; 0 names no item type.
    /// </summary>
    public enum PropsType
    {
        Props = 1,//道具
        Equipment = 2,//装备
        Book = 3, // 书籍
        Gold = 4, //金币
        Mastery = 5, // 技能熟练度
        HPRecover = 6, // HP回复道具
        OtherWeapon = 7, // 其他武器
        Key = 8, // 钥匙
        MagicCore =9, // 魔晶
    }
}
