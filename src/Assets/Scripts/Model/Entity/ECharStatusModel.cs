using Assets.Scripts.Model.Logic;
using Lemon;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One status (buff/debuff) definition: duration, use count, stacking, effects. Its stat
    /// bonuses load lazily from the status fight attribute row owned by this ID.
    /// </summary>
    public class ECharStatusModel : EBase
    {
        private EStatusFightAttribute _FightAttribute = null;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// 是否增益
        /// </summary>
        public bool isBuff { get; set; }

        /// <summary>
        /// 持续时间
        /// </summary>
        public float LastTime { get; set; }

        /// <summary>
        /// 可用次数，0为不限
        /// </summary>
        public int LastCount { get; set; }

        /// <summary>
        /// 有次数时是否仍计时
        /// </summary>
        public bool IsCountDown { get; set; }

        /// <summary>
        /// 次数冷却时间
        /// </summary>
        public float CountCoolingTime { get; set; }

        /// <summary>
        /// 周期触发间隔
        /// </summary>
        public float deltTime { get; set; }

        /// <summary>
        /// 延迟触发时间
        /// </summary>
        public float TriggerDelayTime { get; set; }

        /// <summary>
        /// 最大叠加层数
        /// </summary>
        public int MaxTriggerLayer { get; set; }

        /// <summary>
        /// 是否可叠加
        /// </summary>
        public bool IsOverlying { get; set; }

        /// <summary>
        /// 重复添加的冷却时间
        /// </summary>
        public float AddStatusCoolingTime { get; set; }

        /// <summary>
        /// 添加成功率(1-100)
        /// </summary>
        public int AddSuccessScale { get; set; }

        /// <summary>
        /// 触发成功率
        /// </summary>
        public int SuccessScale { get; set; }

        /// <summary>
        /// 层数同步的相关状态
        /// </summary>
        public int RelatedStatusID { get; set; }

        /// <summary>
        /// 时间同步的相关状态
        /// </summary>
        public int RelatedTimeStatusID { get; set; }

        /// <summary>
        /// 时间跟随隐身状态
        /// </summary>
        public bool isRelatedHideStaus { get; set; }

        /// <summary>
        /// 叠加时的方位判定
        /// </summary>
        public DirectionType isJudgeFoward { get; set; }

        /// <summary>
        /// 是否减益
        /// </summary>
        public bool IsDerateStatus { get; set; }

        /// <summary>
        /// 特效优先级
        /// </summary>
        public int EffectPriority { get; set; }

        /// <summary>
        /// 特效
        /// </summary>
        public string Effects { get; set; }

        /// <summary>
        /// 特效播放位置
        /// </summary>
        public EffectPlayPositionType EffectPlayPosition { get; set; }

        /// <summary>
        /// 骨骼节点，'#'分隔
        /// </summary>
        public string BoneName { get; set; }

        /// <summary>
        /// Not a table column: the status fight attribute row owned by this ID, cached once
        /// found.
        /// </summary>
        [NotDataField]
        public EStatusFightAttribute FightAttribute
        {
            get
            {
                if (_FightAttribute == null)
                {
                    _FightAttribute = LObjectIndex.GetStatusFightAttributeByTypeAndOwnerID(ModelType.Status, ID);
                }
                return _FightAttribute;
            }
        }

        /// <summary>
        /// Copies the table fields (not ID, not the cached attribute) to targetObj.
        /// </summary>
        public void Copy(ECharStatusModel targetObj)
        {
            targetObj.Name = Name;
            targetObj.Icon = Icon;
            targetObj.isBuff = isBuff;
            targetObj.LastTime = LastTime;
            targetObj.LastCount = LastCount;
            targetObj.IsCountDown = IsCountDown;
            targetObj.CountCoolingTime = CountCoolingTime;
            targetObj.deltTime = deltTime;
            targetObj.TriggerDelayTime = TriggerDelayTime;
            targetObj.MaxTriggerLayer = MaxTriggerLayer;
            targetObj.IsOverlying = IsOverlying;
            targetObj.AddStatusCoolingTime = AddStatusCoolingTime;
            targetObj.AddSuccessScale = AddSuccessScale;
            targetObj.SuccessScale = SuccessScale;
            targetObj.RelatedStatusID = RelatedStatusID;
            targetObj.RelatedTimeStatusID = RelatedTimeStatusID;
            targetObj.isRelatedHideStaus = isRelatedHideStaus;
            targetObj.isJudgeFoward = isJudgeFoward;
            targetObj.IsDerateStatus = IsDerateStatus;
            targetObj.EffectPriority = EffectPriority;
            targetObj.Effects = Effects;
            targetObj.EffectPlayPosition = EffectPlayPosition;
            targetObj.BoneName = BoneName;
        }
    }
}
