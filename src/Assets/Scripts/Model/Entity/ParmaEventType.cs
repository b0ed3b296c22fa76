namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Codes run 1 to 106 without gaps, all explicit; data tables store them, so never renumber. C#
    /// allows duplicate values without error, so keep each unique.
    /// </summary>
    public enum ParmaEventType
    {
        /// <summary>
        /// 1 here, 50 in GameEventType.ScreenShake; same-named codes in other enums differ.
        /// </summary>
        ScreenShake =1, // 屏幕震动
        TimeScaleChange = 2, // 时间缩放
        HPChange = 3, // hp改变
        EnergyChange = 4, // energy 改变
        HitAddEnergy = 5, // 击中增加能量
        Interupt = 6, // 打断
        /// <summary>
        /// 7 here, 6 in EventFunctionType.AddForce.
        /// </summary>
        AddForce = 7, // 施加力
        PlayEffectByPos = 8, // 通过位置播放特效
        /// <summary>
        /// 9, matching StatusEventType.PlayEffectBindObj but not GameEventType's 19.
        /// </summary>
        PlayEffectBindObj = 9, // 通过绑定对象播放特效
        PlayEffectSelfWhenHit = 10, // 击中时播放自己身上的特效（如HitEffect为空则不播放）
        WeaponTrail = 11, // 武器轨迹
        LockPos = 12, // 锁定位置
        /// <summary>
        /// 13 here, 134 in GameEventType.
        /// </summary>
        Knockback = 13, // 击退
        Knockdown = 14, // 击倒
        BoundFloat = 15, // 漂浮
        /// <summary>
        /// 16 here, 45 in GameEventType and 3 in StatusEventType.
        /// </summary>
        AddStatus = 16, // 增加状态
        CameraFocus = 17, // 镜头聚焦
        LaunchStraightMissile = 18, // 笔直式发射导弹
        LaunchMultipleMissiles = 19, // 多种导弹发射
        Illusion = 20, // 幻术
        ColorCorrection = 21, // 颜色修正
        PlaySoundEffect = 22, // 播放音效
        SkillSling = 23, // 技能弹砍
        LaunchMissile = 24, // 发射导弹 含导弹轨迹设置
        RadialBlur = 25, // 径向模糊
        AddCollisionDestroy = 26, //添加碰撞摧毁
        ForceMoveX = 27, // 强力行动X
        ForceMoveY = 28, // 强力行动Y
        GenerateReplisome = 29, // 生成替身
        SetForward = 30, // 设置朝向
        TaggerCoolingTime = 31,
        ClearDisableTime = 32,
        ForbidChangeForward = 33, //禁止转向
        NetherImp = 34, //虚空之渊
        /// <summary>
        /// 35 here, 112 in GameEventType.
        /// </summary>
        CharDead = 35, // 对方死亡!
        InvisiableShader = 36, // 部分消失
        BeHead = 37, // 命中爆头
        Obstacle = 38, // 打中障碍时
        CreatGravity = 39, // 创造引力
        ChangeMaterials = 40, // 更改材质
        /// <summary>
        /// 41 here, 72 in GameEventType.
        /// </summary>
        ClearStatus = 41, // 清除状态
        IgnoreCharCollision = 42, // 无视物体碰撞
        RandomStatus = 43, // 受到对方随机状态
        ClearAllSkillCoolingTime = 44, // 清除技能冷却时间
        DamageHigherHpObjects = 45, // 伤害高于hp物体时
        GraspTheCastBegin = 46, // 牵引开始
        GraspTheCastEnd = 47, // 牵引结束
        BoundingBoxChange = 48, //碰撞体改变
        ChangePosition = 49, //立即变换位置
        BlackScreen = 50, // 黑屏
        FindNearestTargetToMove = 51, //找到距离当前角色最近的角色并向其移动
        ObstacleOnBossPart = 52, //基于boss部位产生障碍
        ExchangeHPAndMP = 53, //交换hp-mp
        ClearOtherSkillCoolingTime = 54, //清空其他技能冷却时间
        BeHeadOnTolerance = 55, // 公差爆头
        /// <summary>
        /// 56 here, 90 in GameEventType, 8 in StatusEventType.
        /// </summary>
        ClearDebufferStatus = 56, //清除debuffer状态
        PauseMissleMove = 57, // 暂停导弹移动
        Occoecatio = 58,
        Flicker = 59, // 某个物体闪烁
        PlayerVisable = 60, // 玩家可见
        WarpGatePlayerGo = 61, // 传送阵传送玩家
        AddStatusBaseOnHP = 62, // 依据hp上限增加状态
        ExcuteOtherSkill = 63, // 执行其他技能
        CheckMoveAddBuffer = 64, // 检查移动并添加buffer
        ChangeCharMass = 65, // 修改角色Mass
        TurnOffRobotBall  = 66,// 关掉机器人
        TurnOnRobotBall = 67,// 打开机器人
        ObstacleBaseOnSide = 68,// 基于方位障碍
        CopyAllDebufferOnArea = 69,// 复制场上某个角色下所有debuffer
        ShadowDance = 70,// 残影舞动
        CancelForceMove = 71,// 取消强制行动
        VisiableShader = 72,// 变得可见
        ClearMissile = 73,// 清空导弹
        AbsorbReplisome = 74,// 吸收替身
        TimeShift = 75,// 时间移动
        MoveAroundBack = 76,// 移动到目标后方
        AddHP = 77,// 添加血量
        PlayObstacleEffect = 78, // 播放障碍特效
        NPCGravity = 79, // NPC引力
        LifeEquality = 80,// 生命平等
        ExcuteAINextCommand = 81, //  执行AI的下个命令
        NetherImp2 = 82, // 虚空之渊2.0
        DialogTrigger = 83, // 对话框触发器
        BeHeadOnToleranceAndLife = 84,// 在触发爆头公差且在当前剩余生命之百分之一以上
        BreakObject = 85, // 打破物体
        MoveToTargetPosition = 86, //移动到目标物体
        ChangeMass = 87, // 改变mass
        ChangEffectToStay = 88, // 使得物体上的特效永久存在
        ControllCutoff = 89, // 控制截断
        ChangeCharPartScale = 90, // 改变角色部位大小
        SetMissileForward = 91, // 设置导弹朝向
        /// <summary>
        /// 92 here, 6 in PropsType.HPRecover.
        /// </summary>
        HPRecover = 92, // hp回复
        BindBallisticLauncher = 93, // 绑定弹道发射器
        DestroySelf = 94,// 摧毁自身
        /// <summary>
        /// 95 here, 148 in GameEventType.
        /// </summary>
        CameraNotPlayerYSpeed =95, // 镜头y轴并不随着玩家y轴慢慢移动
        CreateCharPart = 96, // 生成部件
        DestroyObject =97, //销毁物体
        HPRecoverAll =98, //回复全部hp
        SelfVisable = 99, //自己可见
        AreaEventTrigger = 100, //范围事件触发
        /// <summary>
        /// 101 here, 16 in GameEventType.
        /// </summary>
        BeginStory = 101, // 开始剧情
        BossBattleEnd = 102, // 结束battle
        SetSkillCast = 103, // 设置技能释放即刻生效
        ExcutePowerStorageSkill = 104, // 执行蓄力技能
        RemoveSelfAllEffect = 105, // 删除自己的所有特效
        /// <summary>
        /// Highest code; the next free value is 107.
        /// </summary>
        RemoveSelfEffectByType = 106, // 删除自身的特效
    }
}
