using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One AI action record. What Paramet1 to Paramet8 mean depends on Type.
    /// </summary>
    public class ECharActionList : EBase
    {
        /// <summary>
        /// 动作设计时的ID
        /// </summary>
        public int ConfigID { get; set; }

        /// <summary>
        /// 行为类型
        /// </summary>
        public NPCActionType Type { get; set; }

        /// <summary>
        /// 执行等级
        /// </summary>
        public int ExcuteLevel { get; set; }

        /// <summary>
        /// 执行权重
        /// </summary>
        public int ExcuteWeight { get; set; }

        /// <summary>
        /// 是否自动执行
        /// </summary>
        public bool IsAuto { get; set; }

        /// <summary>
        /// 动作参数1
        /// </summary>
        public string Paramet1 { get; set; }

        /// <summary>
        /// 动作参数2
        /// </summary>
        public string Paramet2 { get; set; }

        /// <summary>
        /// 动作参数3
        /// </summary>
        public string Paramet3 { get; set; }

        /// <summary>
        /// 动作参数4
        /// </summary>
        public string Paramet4 { get; set; }

        /// <summary>
        /// 动作参数5
        /// </summary>
        public string Paramet5 { get; set; }
        /// <summary>
        /// 动作参数6
        /// </summary>
        public string Paramet6 { get; set; }
        /// <summary>
        /// 动作参数7
        /// </summary>
        public string Paramet7 { get; set; }

        /// <summary>
        /// 动作参数8
        /// </summary>
        public string Paramet8 { get; set; }

        /// <summary>
        /// New actions run automatically unless IsAuto is set to false.
        /// </summary>
        public ECharActionList()
        {
            IsAuto = true;
        }
    }
}
