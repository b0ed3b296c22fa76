namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes skip 1, 6 and 8; keep existing numbers, as data tables store them.
    /// </summary>
    public enum SystemParams
    {
        PlayerLevel = 2, // 玩家等级
        UnreceivedTask = 3, // 未领取的任务
        ReceivedTask = 4, // 已领取的
        FinishTasks = 5, // 已完成的任务
        HandoverTasks = 7, // 已交付的任务
        PlayerProps = 9, // 玩家道具
        SceneObjs = 10, // 场景物体
        StatusEnd = 11, // 状态结束
        FailedTask = 12, // 失败的任务
        OpenDoors = 13, // 打开门的状态
        OpenSwitchs = 14, // 打开开关状态
        PlayerDramaCamp = 15, // 玩家剧情阵营
        PlayerGold = 16, // 玩家金币数量
        IsEffectLoadComplated = 17, // 是否指定的特效加载完成
        IsInteractionCooling = 18, // 是否交互冷却
        IsTriggerKillChar = 19, // 是否触发杀死角色
        StoryID = 20, // 剧情ID
        Functional = 21, // 特殊功能
        GameModel = 22, // 游戏玩法模式
        /// <summary>
        /// Highest code; the next free value is 24.
        /// </summary>
        IsPickedUpWeapon = 23, // 是否已经捡到武器
    }
}
