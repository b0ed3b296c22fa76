using System.Collections.Generic;

namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 动作配置
    /// </summary>
    public class ActionConfig
    {
        /// <summary>
        /// 白天或黑夜
        /// </summary>
        public DayAndNight DayAndNight { get; set; }
        /// <summary>
        /// 角色部件列表
        /// </summary>
        public List<string> LifeCharParts { get; set; }
        /// <summary>
        /// 模型名称
        /// </summary>
        public string ModelName { get; set; }
    }
}
