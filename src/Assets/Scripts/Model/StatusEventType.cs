namespace Assets.Scripts.Model
{
    /// <summary>
    /// Names shared with GameEventType carry other numbers there, such as SelfChangeMP at 47.
    /// </summary>
    public enum StatusEventType
    {
        SelfChangeMP = 1, // 自己的MP发生改变
        SelfChangeHP = 2, // 自己的HP发生改变
        AddStatus = 3, // 增加状态
        ChangeHP =4, // 改变对象的hp
        SkillEventTrigger = 5, // 技能事件触发
        ClearSkillCoolingTime = 6, // 清楚冷却
        StatusHpChange = 7, // 状态血量变化值大于某个数触发
        ClearDebufferStatus = 8, // 清除debuffer状态
        PlayEffectBindObj = 9, // 播放特效并绑定到角色身上
    }
}
