using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One choice of a dialogue line (DramaID). Its conditions and events load lazily, reloaded
    /// on every read in the editor.
    /// </summary>
    public class EDramaItem : EBase
    {
        private List<EGateGameCondition> _Conditions;
        private List<EGateGameEvent> _Events;

        /// <summary>
        /// 所属剧情
        /// </summary>
        public int DramaID { get; set; }

        /// <summary>
        /// 选项文本
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 选项图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 显示条件
        /// </summary>
        [NotDataField]
        public List<EGateGameCondition> Conditions
        {
            get
            {
                if (_Conditions == null || UnityEngine.Application.isEditor)
                {
                    _Conditions = LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.DramaItem, ID);
                }
                return _Conditions;
            }
        }

        /// <summary>
        /// 选中后事件
        /// </summary>
        [NotDataField]
        public List<EGateGameEvent> Events
        {
            get
            {
                if (_Events == null || UnityEngine.Application.isEditor)
                {
                    _Events = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.DramaItem, ID);
                }
                return _Events;
            }
        }
    }
}
