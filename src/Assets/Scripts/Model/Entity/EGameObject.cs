using Lemon;
using System.Collections.Generic;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 游戏物体
    /// </summary>
    public class EGameObject : EBase
    {
        /// <summary>
        /// 物体名称
        /// </summary>
        public string ObjectName { set; get; }

        /// <summary>
        /// 特效名称
        /// </summary>
        public string EffectsName { set; get; }

        /// <summary>
        /// 生命周期
        /// </summary>
        public int LifeFrame { set; get; }

        /// <summary>
        /// 移动途径
        /// </summary>
        public MoveWay MoveWay { set; get; }

        /// <summary>
        /// 移动速度
        /// </summary>
        public double MoveSpeed { set; get; }

        /// <summary>
        /// 重力
        /// </summary>
        public float Gravity { set; get; }

        /// <summary>
        /// 是否回旋
        /// </summary>
        public bool IsBoomerang { set; get; }

        /// <summary>
        /// 碰撞后是否回旋
        /// </summary>
        public bool IsCollisionBoomerang { set; get; }

        /// <summary>
        /// 延迟开始回退的时间
        /// </summary>
        public float MoveBackDelayTime { set; get; }

        /// <summary>
        /// 目标--子弹数量
        /// </summary>
        public string Target { set; get; }

        /// <summary>
        /// 是否自动旋转
        /// </summary>
        public bool IsAutoRatation { set; get; }

        /// <summary>
        ///  方向-在敌人左右等待是否忽略怪物镜像
        /// </summary>
        public bool IsIgnoreMirror { set; get; }

        /// <summary>
        /// 方向-在敌人左右等待的时间
        /// </summary>
        public float NearPlayerXTime { set; get; }

        /// <summary>
        /// 起始点是否基于Player坐标
        /// </summary>
        public bool IsSetStartPosBaseOnMissileCaster { set; get; }

        /// <summary>
        /// 随机移动速度
        /// </summary>
        public string RandomMoveSpeed { set; get; }

        #region 子数据
        /// <summary>
        /// Kept out of the data columns because the events live in their own table and are looked
        /// up by this object's ID.
        /// </summary>
        [NotDataField]
        public List<EGameObjectEvent> Events
        {
            get
            {
                // In the editor the cache is skipped and the list is reloaded on every read, so
                // table edits show up at once. In a player build it loads once per instance and is
                // then reused.
                if (_Events == null || Application.isEditor)
                {
                    // The lookup is keyed by ID, so it sees the rows whose ObjectID equals this
                    // object's ID.
                    _Events = LObjectIndex.ListGameObjectEventByObjectID(ID);
                }
                return _Events;
            }
        }
        /// <summary>
        /// Null means the list has not been loaded yet. It is filled lazily by the Events getter.
        /// </summary>
        private List<EGameObjectEvent> _Events = null;
        #endregion
    }
}
