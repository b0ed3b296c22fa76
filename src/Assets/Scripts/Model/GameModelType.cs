/*
 * Game mode values numbered 0 to 6 without gaps; Story, value 0, is what an unset field holds.
 */
using UnityEngine;
namespace Assets.Scripts.Model
{
    public enum GameModelType
    {
        /// <summary>
        /// 剧情模式
        /// </summary>
        Story = 0,
        /// <summary>
        /// 肉鸽模式
        /// </summary>
        Roguelike = 1,
        Normal = 2,
        MultiPlayers = 3,
        Elevator = 4,
        Town = 5,
        LevelChallenge = 6,


    }

}
