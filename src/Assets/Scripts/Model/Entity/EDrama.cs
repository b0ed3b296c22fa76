using Assets.Scripts.Model.Logic;
using Lemon;
using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One line of a dialogue (剧情): speaker, text, the next line, and its choices
    /// (DramaItems). Choices, conditions and events load lazily, reloaded on every read in the
    /// editor.
    /// </summary>
    public class EDrama : EBase
    {
        private List<EDramaItem> _DramaItems;
        private List<EGateGameCondition> _Conditions;
        private List<EGateGameEvent> _Events;

        /// <summary>
        /// 说话人头像
        /// </summary>
        public string TalkMan { get; set; }

        /// <summary>
        /// 说话人昵称(语言键 say_xxx)
        /// </summary>
        public string TalkNickName { get; set; }

        /// <summary>
        /// 说话人场景物体名称
        /// </summary>
        public string TalkName { get; set; }

        /// <summary>
        /// 对话内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 下一句，0为结束
        /// </summary>
        public int NextID { get; set; }

        /// <summary>
        /// 结束时不结束剧情
        /// </summary>
        public bool NotEndDrama { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        [NotDataField]
        public List<EDramaItem> DramaItems
        {
            get
            {
                if (_DramaItems == null || UnityEngine.Application.isEditor)
                {
                    _DramaItems = LObjectIndex.ListDramaItemByDramaID(ID);
                }
                return _DramaItems;
            }
        }

        /// <summary>
        /// 触发条件
        /// </summary>
        [NotDataField]
        public List<EGateGameCondition> Conditions
        {
            get
            {
                if (_Conditions == null || UnityEngine.Application.isEditor)
                {
                    _Conditions = LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.Drama, ID);
                }
                return _Conditions;
            }
        }

        /// <summary>
        /// 结束事件
        /// </summary>
        [NotDataField]
        public List<EGateGameEvent> Events
        {
            get
            {
                if (_Events == null || UnityEngine.Application.isEditor)
                {
                    _Events = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.Drama, ID);
                }
                return _Events;
            }
        }
    }
}
