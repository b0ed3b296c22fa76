using System;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 关卡宝箱信息
    /// </summary>
    [Serializable]
    public class IMStageTreasureBox : IMObjectBase
    {
        /// <summary>
        /// Three indicator min/max pairs follow. The reading of IndicatorNum against them is not
        /// defined in this class.
        /// </summary>
        public int IndicatorNum { get; set; }

        /// <summary>
        /// 区域覆盖最小查询条件
        /// </summary>
        public double m_Indicator1_MinField { get; set; }

        /// <summary>
        /// 区域覆盖最大查询条件
        /// </summary>
        public double m_Indicator1_MaxField { get; set; }

        /// <summary>
        /// 区域覆盖最小查询条件
        /// </summary>
        public double m_Indicator2_MinField { get; set; }

        /// <summary>
        /// 区域覆盖最大查询条件
        /// </summary>
        public double m_Indicator2_MaxField { get; set; }

        /// <summary>
        /// 区域覆盖最小查询条件
        /// </summary>
        public double m_Indicator3_MinField { get; set; }

        /// <summary>
        /// 区域覆盖最大查询条件
        /// </summary>
        public double m_Indicator3_MaxField { get; set; }
    }
}
