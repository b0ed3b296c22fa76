/*
 * Holds a task definition row and lazily loads three related lists through LObjectIndex using its
 * ID: execution steps, and the gate conditions and events stored under the Task owner type.
 * Outside the editor, each list is fetched on first read and then cached in its private field.
 * Inside the editor, every read queries again and replaces the cached list.
 */
using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    public class ETask : EBase
    {
        /// <summary>
        /// Backing caches for the lists below; null means not yet loaded.
        /// </summary>
        private List<ETaskExcute> _ExcuteList;
        private List<EGateGameCondition> _ConditionList;
        private List<EGateGameEvent> _EventList;

        /// <summary>
        /// 任务名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 任务标记
        /// </summary>
        public string Tag { get; set; }


        /// <summary>
        /// 自动交付，任务目标完成后触发
        /// </summary>
        public bool AutoHandover { get; set; }

        /// <summary>
        /// 主线任务？
        /// </summary>
        public bool IsMain { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 星星
        /// </summary>
        public int Stars { get; set; }


        /// <summary>
        /// 失败时间长度
        /// </summary>
        public float FailureTimeLength { get; set; }


        /// <summary>
        /// 失败时必须存活的NPC
        /// </summary>
        public string FailureLiveNpc { get; set; }

        /// <summary>
        /// 手动交任务关卡ID
        /// </summary>
        public int HandOverGateID { get; set; }

        /// <summary>
        /// 手动交任务NPC
        /// </summary>
        public string HandOverNpc { get; set; }

        /// <summary>
        /// 玩家死亡任务失败
        /// </summary>
        public bool PlayerDeadFailure { get; set; }

        [NotDataField]
        public List<ETaskExcute> ExcuteList
        {
            get
            {
                // If the lookup returns null, the cache stays null, so the next read queries
                // again.
                if (_ExcuteList == null || UnityEngine.Application.isEditor)
                {
                    _ExcuteList = LObjectIndex.ListTaskExcuteByTaskID(ID);
                }
                return _ExcuteList;
            }
        }

        [NotDataField]
        public List<EGateGameCondition> ConditionList
        {
            get
            {
                if (_ConditionList == null || UnityEngine.Application.isEditor)
                {
                    // Looked up by the Task owner type together with ID, unlike the execution
                    // steps, which use the ID alone.
                    _ConditionList = LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.Task, ID);
                }
                return _ConditionList;
            }
        }

        [NotDataField]
        public List<EGateGameEvent> EventList
        {
            get
            {
                if (_EventList == null || UnityEngine.Application.isEditor)
                {
                    _EventList = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.Task, ID);
                }
                return _EventList;
            }
        }
        /// <summary>
        /// 自动接收
        /// </summary>
        public bool AutoReceive { get; set; }
    }
}
