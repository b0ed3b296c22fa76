using Assets.Scripts.Model.InstanceModel;
using UnityEngine;
namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Describes one event method: its parameter names in the Paramet columns and allowed enum
    /// ranges in the RangeParame columns.
    /// </summary>
    public class ESkillEventParmat //技能表
    {
        /// <summary>
        /// 技能编码
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 方法名称
        /// </summary>
        public string FuntionName { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet1 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet2 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet3 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet4 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet5 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet6 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet7 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet8 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet9 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet10 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet11 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet12 { get; set; }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Paramet13 { get; set; }
        /// <summary>
        /// 参数范围（"参数：『枚举名』"）
        /// </summary>
        public string RangeParame1 { get; set; }
        /// <summary>
        /// 参数范围（"参数：『枚举名』"）
        /// </summary>
        public string RangeParame2 { get; set; }
        /// <summary>
        /// 参数范围（"参数：『枚举名』"）
        /// </summary>
        public string RangeParame3 { get; set; }
        /// <summary>
        /// 参数范围（"参数：『枚举名』"）
        /// </summary>
        public string RangeParame4 { get; set; }
        /// <summary>
        /// 参数范围（"参数：『枚举名』"）
        /// </summary>
        public string RangeParame5 { get; set; }
    }
}
