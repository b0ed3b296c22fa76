namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Numbers are sparse; 0 and gaps such as 3, 5 and 9 name no member.
    /// </summary>
    public enum ModelType
    {
        Props = 2, // 道具
        GetProps = 4, // 拾取道具
        PassiveSkills = 6,  // 被动技能
        Role = 7,  // 角色
        Status = 8,  // 状态 - Status结束
        StatusEnd = 11,  // 状态结束
        DropModel = 12,  // 掉落
        StatusLoopEvent = 13,  // 状态循环计
        SkillMastery = 14,  // 技能熟练度
        StatusTrigger = 16,  // 状态触发
        CharPartDeath = 17,  // 角色模块死亡
        Gate = 19,  // 闯关模式状态 - 关卡状态
    }
}
