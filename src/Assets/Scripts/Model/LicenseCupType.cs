/*
 * License cup grades; Unknown is an alias of None, 0.
 */
using UnityEngine;
namespace Assets.Scripts.Model
{
    public enum LicenseCupType
    {
        None = 0,
        Copper = 1,// 铜牌
        Silver = 2,// 银牌
        Gold = 3, // 金牌
        Unknown = None,
    }
}
