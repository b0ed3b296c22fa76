namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Defines one random attribute type through the text in AttrDefind.
    /// </summary>
    public class EAttributeDefind : EBase
    {
        /// <summary>
        /// 属性类型
        /// </summary>
        public RandomAttributeType AttrType { get; set; }
        /// <summary>
        /// 属性定义
        /// </summary>
        public string AttrDefind { get; set; }
    }
}
