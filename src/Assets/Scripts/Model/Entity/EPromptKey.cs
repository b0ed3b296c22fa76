using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Up to three input codes can be bound to one prompt key row, each shown under the same Name
    /// text.
    /// </summary>
    public class EPromptKey : EBase // 教程按键表
    { 
        /// <summary>
        /// 提示编号
        /// </summary>
        public int PromptID { get; set; }
        /// <summary>
        /// 按键文字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 按键编码1
        /// </summary>
        public InputCode InputCode1 { get; set; }
        /// <summary>
        /// 按键编码2
        /// </summary>
        public InputCode InputCode2 { get; set; }
        /// <summary>
        /// 按键编码3
        /// </summary>
        public InputCode InputCode3 { get; set; }
    }
}
