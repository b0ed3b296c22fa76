using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// One row per tutorial prompt; the key rows in the prompt key table point back to it through
    /// their PromptID.
    /// </summary>
    public class EPrompt : EBase//教程条目表
    {
        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; }
        /// <summary>
        /// 文字内容
        /// </summary>
        public string Content { get; set; }
    }
}
