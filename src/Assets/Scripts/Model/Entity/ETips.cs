/*
 * Holds a tip's display settings and lazily loads the gate conditions and events stored for it
 * under the Tips owner type and its ID. Each list is cached after its first read in a player
 * build. In the editor it is queried anew on every read, and anywhere a null result also triggers
 * a fresh query on the next read.
 */
using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    public class ETips : EBase
    {
        /// <summary>
        /// Caches for Conditions and Events; null means the next read queries LObjectIndex.
        /// </summary>
        private List<EGateGameCondition> _Conditions;
        private List<EGateGameEvent> _Events;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 声音?
        /// </summary>
        public string Sound { get; set; }
        /// <summary>
        /// 显示内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 显示类型 0下弹， 1中间弹，2快捷键
        /// </summary>
        public TipsShowType ShowType { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public int Keypress { get; set; }

        /// <summary>
        /// 图片名称  当ShowType为2时该属性无效
        /// </summary>
        public string SpriteName { get; set; }

        /// <summary>
        /// 持续时间 当ShowType为2时改属性无效
        /// </summary>
        public float LastTime { get; set; }

        /// <summary>
        /// 此Tips是否重复
        /// </summary>
        public bool IsRepeat { get; set; }

        /// <summary>
        /// 此Tips的范围限定是否不断重复
        /// </summary>
        public bool ScopeIsRepeat { get; set; }
        /// <summary>
        /// 间隔多长时间出现一次
        /// </summary>

        public float IntervalTime { get; set; }

        [NotDataField]
        public List<EGateGameCondition> Conditions
        {
            get
            {
                // Application.isEditor sends every editor read back to the lookup, so the returned
                // list can be a different instance from the one the previous read gave.
                if (_Conditions == null || UnityEngine.Application.isEditor)
                {
                    _Conditions = LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.Tips, ID);
                }
                return _Conditions;
            }
        }

        [NotDataField]
        public List<EGateGameEvent> Events
        {
            get
            {
                if (_Events == null || UnityEngine.Application.isEditor)
                {
                    _Events = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.Tips, ID);
                }
                return _Events;
            }
        }
    }
}
