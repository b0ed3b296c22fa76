using System;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 游戏物体事件
    /// </summary>    
    [Serializable]
    public class EGameObjectEvent : EBase
    {
        /// <summary>
        /// 物体ID
        /// </summary>
        public int ObjectID { set; get; }

        /// <summary>
        /// 触发帧
        /// </summary>
        public int Frame { set; get; }

        /// <summary>
        /// 对象序号
        /// </summary>
        public int Index { set; get; }

        /// <summary>
        /// 事件半径的名字
        /// </summary>
        public string RangeName { set; get; }

        /// <summary>
        /// 区域对象的生命帧数
        /// </summary>
        public double RangeLifeTime { set; get; }

        /// <summary>
        /// 区域对象的可触发次数
        /// </summary>
        public int RangeRetriggerTimes { set; get; }

        /// <summary>
        /// 区域对象：可触发次数等于1时的间隔
        /// </summary>
        public double RangeRetriggerInterval { set; get; }

        /// <summary>
        /// 区域对象：场景销毁时动画播放到指定帧
        /// </summary>
        public double RangeSceneBreakID { set; get; }

        /// <summary>
        /// 是否销毁自己
        /// </summary>
        public bool RangeDestroyParent { set; get; }

        /// <summary>
        /// 区域对象 总触发次数
        /// </summary>
        public int RangeTriggerCountLimit { set; get; }

        /// <summary>
        /// 如果触发器有判断阵营的话，将阵营反转区分是敌方对象还是友方对象
        /// </summary>
        public bool RangeFriendlyEvent { set; get; }

        /// <summary>
        /// 如果是击飞状态的话，将不触发该事件
        /// </summary>
        public bool RangeKnockdownEvent { set; get; }

        /// <summary>
        /// 射线检测触发对象
        /// </summary>
        public bool RangeRayJudge { set; get; }

        /// <summary>
        /// 挂载父节点
        /// </summary>
        public string RangeParent { set; get; }

        /// <summary>
        /// 友方的情况下：是否包含自己
        /// </summary>
        public bool RangeContainsSelfByFriendly { set; get; }

        /// <summary>
        /// 一个物体对应一个球形触发器只能碰撞一次
        /// </summary>
        public bool RangeIsOneObjTriggerOnce { set; get; }

        /// <summary>
        /// 是否忽略游戏中的动画时间
        /// </summary>
        public bool UnscaledTime { set; get; }

        /// <summary>
        /// 事件名
        /// </summary>
        public ParmaEventType EventName { set; get; }

        /// <summary>
        /// 参数1
        /// </summary>
        public string EventParam1 { set; get; }

        /// <summary>
        /// 参数2
        /// </summary>
        public string EventParam2 { set; get; }

        /// <summary>
        /// 参数3
        /// </summary>
        public string EventParam3 { set; get; }

        /// <summary>
        /// 参数4
        /// </summary>
        public string EventParam4 { set; get; }

        /// <summary>
        /// 参数5
        /// </summary>
        public string EventParam5 { set; get; }

        /// <summary>
        /// 参数6
        /// </summary>
        public string EventParam6 { set; get; }

        /// <summary>
        /// 参数7
        /// </summary>
        public string EventParam7 { set; get; }

        /// <summary>
        /// 参数8
        /// </summary>
        public string EventParam8 { set; get; }

        /// <summary>
        /// 参数9
        /// </summary>
        public string EventParam9 { set; get; }

        /// <summary>
        /// 参数10
        /// </summary>
        public string EventParam10 { set; get; }


        /// <summary>
        /// 参数11
        /// </summary>
        public string EventParam11 { set; get; }

        /// <summary>
        /// 参数12
        /// </summary>
        public string EventParam12 { set; get; }

        /// <summary>
        /// 参数13
        /// </summary>
        public string EventParam13 { set; get; }

        /// <summary>
        /// 参数14
        /// </summary>
        public string EventParam14 { set; get; }

        /// <summary>
        /// 参数15
        /// </summary>
        public string EventParam15 { set; get; }

        /// <summary>
        /// 参数16
        /// </summary>
        public string EventParam16 { set; get; }

        /// <summary>
        /// 参数17
        /// </summary>
        public string EventParam17 { set; get; }

        /// <summary>
        /// 参数18
        /// </summary>
        public string EventParam18 { set; get; }

        /// <summary>
        /// 参数19
        /// </summary>
        public string EventParam19 { set; get; }

        /// <summary>
        /// 参数20
        /// </summary>
        public string EventParam20 { set; get; }

        /// <summary>
        /// 构造，赋缺省值
        /// </summary>
        public EGameObjectEvent()
        {
            // With no configured limit the total trigger count is effectively unbounded.
            RangeTriggerCountLimit = int.MaxValue;
            // Ray checking is on unless a row turns it off. The knockdown and friendly flags start
            // off.
            RangeRayJudge = true;
            RangeKnockdownEvent = false;
            RangeFriendlyEvent = false;
        }

        /// <summary>
        /// 复制一个EGameObjectEvent对象 大数据尽量不要用这个方法 手动复制吧
        /// </summary>
        /// <returns></returns>
        public EGameObjectEvent Copy()
        {
            // The new event's constructor runs before these assignments, so any field not listed
            // here keeps its constructor default rather than this instance's value.
            return new EGameObjectEvent()
            {
                ID = this.ID,
                ObjectID = ObjectID,
                Frame = Frame,
                RangeName = RangeName,
                RangeLifeTime = RangeLifeTime,
                RangeRetriggerTimes = RangeRetriggerTimes,
                RangeRetriggerInterval = RangeRetriggerInterval,
                RangeSceneBreakID = RangeSceneBreakID,
                RangeDestroyParent = RangeDestroyParent,
                RangeTriggerCountLimit = RangeTriggerCountLimit,
                Index = Index,
                RangeFriendlyEvent = RangeFriendlyEvent,
                RangeKnockdownEvent = RangeKnockdownEvent,
                RangeRayJudge = RangeRayJudge,
                RangeParent = RangeParent,
                UnscaledTime = UnscaledTime,
                RangeContainsSelfByFriendly = RangeContainsSelfByFriendly,
                RangeIsOneObjTriggerOnce = RangeIsOneObjTriggerOnce,
                EventName = EventName,
                EventParam1 = EventParam1,
                EventParam2 = EventParam2,
                EventParam3 = EventParam3,
                EventParam4 = EventParam4,
                EventParam5 = EventParam5,
                EventParam6 = EventParam6,
                EventParam7 = EventParam7,
                EventParam8 = EventParam8,
                EventParam9 = EventParam9,
                EventParam10 = EventParam10,
                EventParam11 = EventParam11,
                EventParam12 = EventParam12,
                EventParam13 = EventParam13,
                EventParam14 = EventParam14,
                EventParam15 = EventParam15,
                EventParam16 = EventParam16,
                EventParam17 = EventParam17,
                EventParam18 = EventParam18,
                EventParam19 = EventParam19,
                EventParam20 = EventParam20,
            };
        }
    }
}
