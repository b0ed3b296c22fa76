namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 装备类型
    /// </summary>
    public enum ArmorType
    {
        /// <summary>
        /// 身体
        /// </summary>
        Body = 1,
        /// <summary>
        /// 装甲
        /// </summary>
        Armor = 2,
        /// <summary>
        /// 盾牌
        /// </summary>
        Shield = 3,
    }
}
