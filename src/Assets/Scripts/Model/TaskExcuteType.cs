namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes 1 to 19 are explicit and contiguous; renumbering breaks data that stores them.
    /// </summary>
    public enum TaskExcuteType
    {
        KillMonster = 1, //杀死怪物
        /// <summary>
        /// 2 here, 37 in GameEventType.FinishTask.
        /// </summary>
        FinishTask = 2, // 完成某个任务	
        GetProps = 3, //获得道具
        DramaHappened = 4, // 剧情发生
        ArriveAtAPlace = 5, // 到达某个地点
        DoorIsOpen = 6, //门被打开
        TipsHappened = 7, // 触发提示
        UseProps = 8, // 玩家使用道具
        PlayerUseSkill = 9, // 玩家使用技能一次
        PlayerUseSkillWithState = 10, // 玩家在某个状态下使用某个技能
        PlayerUseSkillHit = 11, // 玩家使用技能命中
        PlayerUseSkillHitWithTargetState = 12, // 玩家某状态下的某大招命中对象
        PlayerUseSkillHitWithTargetDown = 13, // 玩家使用击倒某个怪物
        PlayerKillWithTargetState = 14, // 玩家杀死处于某个状态的怪物
        PlayerKillWithTimeAndNum = 15 ,// 玩家在固定时间内杀死指定数量的怪物
        PlayerNotHurtWithTime =16,      // 玩家不在固定时间内被击中,即不加载固定时间等待，即刻调用
        PickedUpWeapon = 17,            // 捡起枪
        PickedUpOtherWeapon = 18,       // 捡起其他武器
        /// <summary>
        /// Highest code; the next free value is 20.
        /// </summary>
        SpendMoney = 19                 // 花钱
    }
}
