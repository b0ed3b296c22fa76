using UnityEngine;
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 随机属性类型
    /// </summary>
    public enum RandomAttributeType
    {
        /// <summary>
        /// Separate codes from flat LifeLimit 19, Attack 9 and Defend 10.
        /// </summary>
        LifeLimitScale = 1,//生命上限缩放
        AttackScale = 2,//攻击力缩放
        DefendScale = 3,//防御力缩放
        Tolerance = 4,//公差
        Sunder = 5,//粉碎
        Critical = 6,//暴击
        CriticalStrikeOdds = 7,//暴击概率
        Penetrate = 8,//穿透
        Attack = 9,//攻击
        Defend = 10,//防御
        SwordDamageAdd = 11,//剑伤害增加
        BlowDamageAdd = 12,//钝器伤害增加
        EnergyDamageAdd = 13,//能量伤害增加
        SwordDamageDerate = 14,//剑伤害减少
        BlowDamageDerate = 15,//钝器伤害减少
        EnergyDamageDerate = 16,//能量伤害减少
        MoveSpeed = 17,//移动速度
        EnergyRevertSpeed = 18,//能量回复速度
        LifeLimit = 19,//生命上限
        /// <summary>
        /// The chaos entries take 20 and 21, apart from the other damage codes 11 to 16.
        /// </summary>
        ChaosDamageAdd = 20, //混沌伤害增加
        ChaosDamageDerate = 21, //混沌伤害减少
        LifeRevertSpeed = 22,//生命上回复速度
    }
}
