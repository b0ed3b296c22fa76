namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// 事件型技能类型
    /// </summary>
    public enum EventFunctionType
    {
        SkillEvent = 1, // 技能
        SkillEventBaseOnArea = 2, // 技能基于范围
        BossEventBaseOnPart = 3, //技能基于部位
        /// <summary>
        /// Codes 4, 5 and 7 are unassigned; AddForce is 7 in ParmaEventType.
        /// </summary>
        AddForce = 6, // 添加冲击力
        GraspTheCast = 8, // 牵引
    }
}
