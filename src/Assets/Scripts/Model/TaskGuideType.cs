using UnityEngine;
namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes 1 and 2; 0 names no guide type.
    /// </summary>
    public enum TaskGuideType
    {
        /// <summary>
        /// NPC指向
        /// </summary>
        NPC = 1,
        /// <summary>
        /// 坐标指向
        /// </summary>
        Coordinate = 2,
    }

}
