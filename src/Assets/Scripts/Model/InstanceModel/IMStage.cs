/*
 * Serializable per-stage state: a name plus lists of object states, movable boxes, map grids,
 * treasure boxes, map blocks and dropped props. The constructor starts every list empty, so
 * callers can add to them without null checks. ClearRoundStatus resets the round-scoped lists and
 * keeps only the object states flagged to persist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model.InstanceModel
{
    /// <summary>
    /// 关卡信息存储
    /// </summary>
    [Serializable]
    public class IMStage
    {
        /// <summary>
        /// 进入场景时刷新出来的只读数据
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 场景物件状态队列
        /// </summary>
        public List<IMObjectBase> ObjectStatusList { get; set; }

        /// <summary>
        /// 场景移动箱子状态列表
        /// </summary>
        public List<IMStageMoveBox> MoveBoxStatusList { get; set; }
        /// <summary>
        /// 场景地图路径状态队列
        /// </summary>
        public List<IMMapGrid> MapGridList { get; set; }

       /// <summary>
       /// 场景宝箱
       /// </summary>
        public List<IMStageTreasureBox> TreasureBoxInfoList { get; set; }

        /// <summary>
        /// 地图模块积木队列
        /// </summary>
        public List<IMStageMapBlock> BlockList { get; set; }

        /// <summary>
        /// 地图掉落物队列
        /// </summary>
        public List<IMStageProps> DropPropsList { get; set; }

        public IMStage()
        {
            ObjectStatusList = new List<IMObjectBase>();
            MoveBoxStatusList = new List<IMStageMoveBox>();
            MapGridList = new List<IMMapGrid>();
            TreasureBoxInfoList = new List<IMStageTreasureBox>();
            BlockList=new List<IMStageMapBlock>();
            DropPropsList=new List<IMStageProps>();
        }

        /// <summary>
        /// 清除回合的状态
        /// </summary>
        public void ClearRoundStatus()
        {
            // Assigns new lists instead of calling Clear, so any code still holding the old list
            // objects keeps their old contents.
            MoveBoxStatusList = new List<IMStageMoveBox>();
            MapGridList = new List<IMMapGrid>();
            TreasureBoxInfoList = new List<IMStageTreasureBox>();
            BlockList = new List<IMStageMapBlock>();
            DropPropsList = new List<IMStageProps>();

            // Iterates a copy because removing from ObjectStatusList while enumerating it directly
            // would throw InvalidOperationException.
            foreach (var magControlInfo in new List<IMObjectBase>(ObjectStatusList))
            {
                // Entries with SaveGlobalStatus true survive the reset; every other entry is
                // removed from ObjectStatusList.
                if (!magControlInfo.SaveGlobalStatus)//本作用域状态删除
                    ObjectStatusList.Remove(magControlInfo);
            }
        }
    }
}
