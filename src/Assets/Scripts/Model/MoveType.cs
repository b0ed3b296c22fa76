using UnityEngine;
namespace Assets.Scripts.Model
{
    // 移动类型
    public enum MoveType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 奔跑
        /// </summary>
        Run = 1,

        /// <summary>
        /// 行走
        /// </summary>
        Walk,
    }

}
