namespace Assets.Scripts.Model.InstanceModel
{
    using Assets.Scripts.Model.Logic;
    using System;

    /// <summary>
    /// 人物成就属性类
    /// </summary>
    [Serializable]
    public class IMAchievement
    {
        /// <summary>
        /// 成就ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 获取或设置成就值
        /// </summary>
        /// <value>成就值</value>
        public string Value { get; set; }
        /// <summary>
        ///完成成就
        /// </summary>
        /// <value>是否完成成就</value>
        public bool IsFinished { get; set; }
        /// <summary>
        /// IsNew
        /// </summary>
        public bool IsNew { get; set; }
        /// <summary>
        /// 文本值
        /// </summary>
        public string StringValue { get; set; }
    }
}
