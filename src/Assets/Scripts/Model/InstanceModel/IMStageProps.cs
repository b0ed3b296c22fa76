using Assets.Scripts.Model.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 道具掉落物
    /// </summary>
    [Serializable]
    public class IMStageProps : IMObjectBase
    {
        /// <summary>
        /// 掉落物ID
        /// </summary>
        public int PropsID { get; set; }

        /// <summary>
        /// 品质
        /// </summary>
        public QualityType Quality { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 检测范围
        /// </summary>
        public float CheckRange { get; set; }

        /// <summary>
        /// 随机掉落
        /// </summary>
        public List<int> RandomPropsList { get; set; }

        /// <summary>
        /// 是否为摄魂价格
        /// </summary>
        public bool IsItForSale { get; set; }

        /// <summary>
        /// 位置X
        /// </summary>
        public float PositionX { get; set; }

        /// <summary>
        /// 位置Y
        /// </summary>
        public float PositionY { get; set; }

    }
}
