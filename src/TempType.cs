//关于GiveRecord的Resource字段
public enum RewardResourceType
{
    //经验
    EXP,
    //货币
    Money,
    //知识点
    KnowledgePoint,
    //材料
    Material,

    //限时任务道具
    TimeLimitTaskItem,
    
    //伊甸 使用限时任务道具（时间增加）
    EdenUseTimeLimitTaskItemChangeTime,
    //伊甸 使用限时任务道具（清除时间）
    EdenUseTimeLimitTaskItemCleanTime,

    //看见 获得物品的奖励
    InScapeGetItems,
    //看见 获得称号的奖励
    InScapeGetTitles,

    //Post死之书获得物品的奖励
    PostDeathGetItems,
    //Post死之书获得称号的奖励
    PostDeathGetTitles,

    //PostR 处理FindItem Level = Root节点
    IdentificationLevel,
    IdentificationSnsLevel,
    IdentificationIntelligenceLevel,
    
    //对色域获得物品的奖励
    ToneGetItems,
}

/// <summary>
/// Null is the first member and so the zero value; a field of this type left unset reads as Null.
/// </summary>
public enum AreaTriggerMark
{
    Null,
    TalkToNPC1
}

/// <summary>
/// All is the zero value, so an unset BalanceBufType field means All.
/// </summary>
public enum BalanceBufType
{
    All,
    DifficultyTimes,
    DifficultyLevel
}

public enum BossPartType
{
    Head,
    LeftShoulder,
    RightShoulder,
    LeftArm,
    RightArm,
    LeftShin,
    RightShin,
    Body
}
/// <summary>
/// TempType holds no state; the enums above are what this file provides.
/// </summary>
public class TempType
{
    public TempType()
    {
    }
}
