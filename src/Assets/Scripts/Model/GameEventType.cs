namespace Assets.Scripts.Model
{
    /// <summary>
    /// Codes are explicit and shared with data tables, so renumbering breaks stored events. C#
    /// accepts duplicate values silently; keep each number unique.
    /// </summary>
    public enum GameEventType
    {
        ReceiveTasks = 1, //接取任务
        TipsEventSay = 2, // 出现提示
        PickProps = 3, // 拾取道具
        OpenTheSwitch = 4, // 打开开关事件
        CameraFocus = 5, // 镜头聚焦
        StoryAction = 6, // 剧情动作
        StorySay = 7, // 剧情说话
        /// <summary>
        /// 8 here, 3 in TaskExcuteType.GetProps.
        /// </summary>
        GetProps = 8, // 获得道具
        GetGold = 9, //获得角色金币
        ChoosableRewards = 10, // 可任选奖励
        DeductionProps = 11,//剥夺道具
        EscPlot = 12,  //脱出剧情
        PlayAnimator = 13, // 播放动画
        OpenTheDoor = 14, //打开门
        HandoverTask = 15, //交付任务
        /// <summary>
        /// 16 here, 101 in ParmaEventType.
        /// </summary>
        BeginStory = 16, // 开始剧情
        ChangeSide = 17, // 改变阵营
        ChangeHP = 18, // 改变血量
        /// <summary>
        /// 19 here, but 9 in StatusEventType and ParmaEventType; the same name never implies the
        /// same number.
        /// </summary>
        PlayEffectBindObj = 19, // 播放特效并绑定到目标物体上
        PlaySoundEffect = 20, // 播放音效
        CameraFocusObj = 21, // 镜头跟随物体
        TasksFailed = 22, //任务失败
        /// <summary>
        /// Codes 23 to 34 are unassigned; reuse one only if no table still holds it.
        /// </summary>
        ObjectExplode = 35, // 物体爆炸
        ObjectMove = 36, // 物体移动
        /// <summary>
        /// 37 here, 2 in TaskExcuteType; map between these enums by name, not by cast.
        /// </summary>
        FinishTask = 37, //完成任务
        SetWeather = 38, // 设置天气
        ForcePlayMotion = 39, // 强制播放动作
        OpenStore = 40, // 打开商店
        ObjectPosition = 41, //物体位置
        PlayerBack = 42, // 玩家后退
        OpenLock = 43, // 锁孔转动
        /// <summary>
        /// SelfChangeHP, SelfChangeMP, AddStatus, ChangeHP and SkillEventTrigger reappear in
        /// StatusEventType as 1 to 5, in another order.
        /// </summary>
        SelfChangeHP = 44, // 对自己血量改变
        AddStatus = 45, // 增加状态
        LaunchMissile = 46, // 发射导弹
        SelfChangeMP = 47, //  对自己增加能量
        ChangePlayerMoveType = 48, // 改变玩家移动方式
        CancelAllHandControl = 49, // 取消所有手控
        /// <summary>
        /// ScreenShake is 1 in ParmaEventType; RadialBlur, BlackScreen and Knockback also differ
        /// there.
        /// </summary>
        ScreenShake = 50, // 屏幕震动
        RadialBlur = 51, // 径向模糊
        /// <summary>
        /// GateObjectType.ObstacleTrigger is 7, not 52.
        /// </summary>
        ObstacleTrigger = 52, // 障碍处发生剧情
        SkillEventTrigger = 53, // 技能事件触发
        BeginStoryAfterMove = 54, // 移动之后开始剧情
        CameraPlay = 55, // 摄像机动画播放
        TreasureBox = 56, // 宝箱开启
        QESwitch = 57, // 切换开关
        BuyBuffer = 58, // 购买buffer
        PlayRobotBallAnimation = 59, // 播放机器人播报动画
        OpenSaveGame = 60, // 打开存档面板
        WarpGate = 61, // 传送阵
        PlayBackGroundMusic = 62, // 播放背景音乐
        CameraMiddleOffset = 63, // 镜头中部移动
        BlackScreen = 64, // 黑色屏幕
        PlayerTeachData = 65, // 玩家教学数据
        PlayerBeforeTeachData = 66, // 玩家前置教学数据
        TurnOnLight = 67, // 开启灯光
        TurnOffLight = 68, // 关闭灯光
        ShowRobot = 69, // 展示机器人
        CloseRobot = 70, // 隐藏机器人
        OpenFormulaStore = 71, // 开启矿石炼制商店
        /// <summary>
        /// 72 here, 41 in ParmaEventType.
        /// </summary>
        ClearStatus =72, // 清除状态
        PlayEffectOnPosition = 73, // 在某个物体处播放特效
        ChangeMastery = 74, //技能熟练度发生改变
        SetInteractionCooling = 75, // 交互冷却
        BuyItem = 76, // 购买一个物品
        ErrorTips = 77, // 错误提示
        PlayerAddStatus = 78, // 玩家自身添加状态
        ClearSkillCoolingTime = 79, // 清空冷却时间
        EnterChallengeGate = 80, // 进入挑战关卡  
        ExitChallengeGate = 81,  // 离开挑战关卡
        ShowChallengeGateResult = 82, // 显示挑战关卡结果
        LookAtSomeOneTalk = 83, // 看着某物体说话
        ThanksTrial = 84,       //  感谢试炼
        OpenSkill = 85, // 开启技能
        StatusHpChange = 86, // 状态血量发生变化
        LockCharHP = 87, // 某角色锁血
        AutoSaveGame = 88, // 自动存档
        TriggerCharDead = 89, // 某个角色触发了死亡
        /// <summary>
        /// 90 here, 8 in StatusEventType, 56 in ParmaEventType.
        /// </summary>
        ClearDebufferStatus = 90, // 清除所有debuffer状态
        OpenTheSwitchTo = 91, // 打开开关到某个状态
        GamePassAllGate = 92, //通关所有关卡
        CreateChar = 93, // 创建某个角色
        DestroyObject = 94, // 销毁某个物体
        NpcSay = 95, // 某npc说话
        OpenBook = 96, // 打开书本
        CloseBook = 97, // 关闭书本
        ChangeMoveBoxParent = 98, // 改变movebox的父节点
        ShowPrompt = 99, //展示提示
        CancelForcePlayMotion = 100,   //  取消播放动作     
        ChangeNPCActionModel = 101, // 改变npc位置
        ShowBoss = 102, // 展示boss
        ShowImageBox = 103, // 展示图片
        ShowGifBox = 104, // 展示gif
        HideImageBox = 105, // 关闭图片
        HideGifBox = 106, // 关闭gif
        OpenCodeLock = 107, // 开启密码锁
        HideUI = 108,// 隐藏UI
        StopHideUI = 109, // 停止隐藏UI
        OpenStrengthenUI = 110,// 开启强化UI
        AddPicture = 111, // 添加图片
        CharDead = 112, // 角色死亡
        KillCharStatusTrigger =113,// 杀死角色即可发生剧情
        ShowCharAttribute = 114, // 显示角色属性
        ShowCharDropInfo = 115,// 显示角色掉落信息
        TimeChange = 116,// 时间改变
        OpenBlackMiniMap = 117,// 开启黑地图
        CloseBlackMiniMap = 118,// 关闭黑地图
        GameEndScene = 119,// 游戏结束场景
        CharStop = 120,// 角色停止活动
        ColorCorrectionEff = 121,// 控制颜色修正的值
        ShowCommunication =122,// 显示通讯
        AddPassiveSkill = 123,// 增加被动技能
        BeginEvents = 124,//游戏开始的事件
        GamePause =125,// 游戏暂停
        GameResume = 126,//游戏恢复
        DLCGameEnd = 127, // dlc 游戏结束事件
        SetDLCTime = 128, // 设置dlc 游戏时间
        AddPlayerExp = 129, // 给玩家添加经验
        OpenDismantleUI = 130, // 打开拆解ui
        EnablePlayerController =131,// 禁用玩家控件
        ReclaimAllMastery = 132, // 回收所有技能熟练度
        ReclaimOneMastery = 133, // 回收某个技能熟练度
        Knockback = 134, // 击飞
        ObjectRotating = 135,// 物体旋转
        WeatherTrigger = 136,// 天气触发
        ShowUI = 137,// 展示UI
        ChangePlayerForword = 138,// 改变玩家朝向
        FilledWithBloodBottles = 139,// 填充血瓶
        OpenPage = 140, // 打开页面
        OpenMchipSelect = 141,// 打开芯片界面
        BeginRandomStory = 142,// 开启随机剧情
        UseKey =143,//使用某个钥匙
        DropProps = 144,// 丢造具，依据id 丢物品
        /// <summary>
        /// 145 here, but AchievementType.ObtainALicense is 2.
        /// </summary>
        ObtainALicense = 145,// 获得一张证
        FinishAchievement =146,// 完成成就
        RandomTipsEventSay = 147,// 随机提示
        CameraNotPlayerYSpeed = 148,// 镜头 非玩家的y 坐标快速移动
        ExcuteOneOtherSkill = 149,// 执行其他技能
        OpenStrengthenPage = 150,// 强化页面打开
        ResetPlayerStatus = 151, // 重置玩家状态
        EnableAutoSave = 152,  //开启自动存档
        ResetAllNPCBorn = 153, // 重设所有的NPC 的位置
        OpenRestMenu = 154,    //  打开休息菜单
        SaveStoryGame = 155,  // 剧情游戏存档
        CancelCameraFocus = 156,//取消镜头聚焦
        BossBattleStart = 157,// BOSS 战开始
        BossBattleEnd = 158,  // BOSS战斗结束
        CancelCameraPlay = 159,// 取消镜头播放
        GameOver = 160,//游戏结束
        OpenTeachUI = 161,//打开教学界面
        /// <summary>
        /// Highest code; the next free value is 163.
        /// </summary>
        CloseTeachUI = 162 //关闭教学界面

    }

}
