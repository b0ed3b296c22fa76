namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Every member has an explicit number, so members can be reordered or renamed in source
    /// without changing their values. A number already in use must never change or be reused,
    /// because any stored integer keeps meaning whichever member now holds it.
    /// </summary>
    public enum StatusFuncType
    {
        /// <summary>
        /// None is 0, the value of an unset StatusFuncType.
        /// </summary>
        None = 0,
        Aura                            = 1,//光环
        AddStatusTime                   = 2,//增加状态剩余时间
        AddHotBarNum                    = 3,//QE热栏可用数加n
        AddIterruptInvincibleTime       = 4,//增加打断无敌时间
        AddUseQECount                   = 5,//增加使用QE次数
        AddMissileNum                   = 6, // 投射物数量加n
        AverageMissileInitAngle         = 7, // 投射物平均初始角度
        AllEnemyTriggerInArea           = 8, // 负相关投射物命中全部敌人
        AchievementTrigger              = 9,//成就触发器
        Bound                           = 10,//束缚
        BoundFloatTrigger               = 11,//浮动束缚触发
        BuyPropPricePercent             = 12,//购买道具价格百分比
        Confuse                         = 13,//混乱
        ContinueJump                    = 14,//持续跳跃
        ComboCount                      = 15,//连击数
        ComboHitTrigger                 = 16, //连击荣耀触发
        ChangeSkillDamage               = 17,// 修改给定QER技能伤害
        CastStatusChangeTime            = 18,// 加速施放状态
        ChangeAttackType                = 19,// 改变攻击类型
        CharIllustrationTrigger         = 20,//角色图鉴增加触发
        Du                              = 21,//毒
        DeadTagger                      = 22,//死亡触发
        Decelerate                      = 23,//减速
        DefendSkill                     = 24,//防御技能
        DropPercent                     = 25,//掉率增加x%
        DropPropNumPercent              = 26,//掉落道具数量倍率
        DeadOffset                      = 27,// 死斗抵消
        DefendQE                        = 28,//抵抗QE控制
        DamageAdd                       = 29,//伤害增加
        DeadDamage                      = 30,//死亡伤害
        DamageAddBaseOnArmorType        = 31,//根据伤害类型改变伤害
        ExpAdd                          = 32,//经验增加
        ExpandSkillRange                = 33,//扩大技能范围
        EnergyLimit                     = 34,//改变能量上限
        EnergyTransformTime             = 35,//能量转化时间
        EnergyTransform                 = 36,//能量转化
        EnergyConservation              = 37,//能量守恒
        ERChangeIntoLR                  = 38,//E/R转化为Left/Right
        EnforeInterruptOnTorlence       = 39,//护甲打断
        EquipmantAdd                    = 40,//装备增加属性
        EquipmentHitEffect              = 41,// 特色武器命中生效
        EnableSkill                     = 42,//激活技能
        Frozen                          = 43,//冰冻
        Fear                            = 44,//恐惧
        GetHitTrigger                   = 45,//受击触发buff
        Hide                            = 46,//隐藏
        HitTagger                       = 47,//攻击触发
        Invincible	                    = 48,//无敌
        InjuredCount                    = 49,// 受伤次数
        InterruptTrigger                = 50,//打断触发buff
        KillEnemy                       = 51,//击杀攻击
        KillEnemyBaseOnTorlance         = 52, // 根据护甲的击杀伤害
        KnockbackTrigger                = 53,//击退触发
        KnockdownTrigger                = 54,//击倒触发
        LifeRebound                     = 55,//生命反弹
        LoseHP                          = 56,//失去生命
        LoseLife                        = 57,// 秒杀攻击
        LoseLifeDefend                  = 58,// 防止秒杀
        LoseLifeValueDefend             = 59, // 减伤特定数值秒杀的伤害
        LevelUpTrigger                  = 60,//升级触发
        MaxDamage                       = 61,// 固定造成大于等于自己当前血量的伤害
        MoveAddStatus                   = 62,//根据移动距离施放状态 
        MaterialTrigger                 = 63, // 拾取材料触发
        MoreEnergyConsumeTrigger        = 64,// 多消耗能量触发buff
        NervePoison                     = 65,//神经毒
        Paralysis                       = 66,//麻痹
        PickProp                        = 67,// 清除水晶
        ReboundKnife                    = 68,//飞刀反弹
        Rebound                         = 69,//反弹
        ReplaceSkill                    = 70,//替代技能一段时间
        ReplaceSkillEffect              = 71,// 技能生效改变为
        ReplisomeState                  = 72,//替身状态
        ReplisomeAddLastTime            = 73,//替身加时间
        ReplisomeTriggerEvent           = 74,//替身触发事件
        ReplisomeDeadTrigger            = 75,// 替身死亡触发buff
        ReplyPropAddPercent             = 76,// 回复道具量增加x%
        Sleep                           = 77,//沉睡
        SwordCharge                     = 78,//剑气
        StealMP                         = 79,//偷能量
        StealHP                         = 80,//偷血
        Shield                          = 81,// 护盾
        Silence                         = 82,//沉默
        SalePropPricePercent            = 83,//出售道具价格百分比   商城售价百分比
        SelfMoreHPTransformDamage       = 84,// 受到大于角色血量上限n%伤害转化为自己伤害
        SelfSkillEmphasis               = 85,//自强化技能   指定技能增加伤害
        SkillEmphasis                   = 86,//技能强化     指定技能增加效果
        SkillSpecialEvent               = 87, // 技能特殊变化
        SkillEnergyDerate               = 88,// 技能消耗减免 
        SkillExtraComboCount            = 89, // 技能连段递增
        SkillExtraDamage                = 90, // 特定技能触发
        SkillCoolingTimePercent         = 91,//技能冷却时间百分比   技能冷却时间减少百分比
        SkillRelatedWeaponAttack        = 92,//技能相关武器攻击     技能使用时对武器相关模型攻击
        SpecialInjureCount              = 93,// 指定伤害次数
        ShadowDanceTrigger              = 94,//暗影之舞(隐藏)触发
        StatisticsKillCharByCamp        = 95,//统计击杀角色阵营      杀死指定阵营
        TargetLowerHPIncreaseDamage     = 96,//对血量低于n%时造成伤害增加   指定血量以下攻击时伤害增加
        Torch                           = 97,//火把
        Taunt                           = 98,//嘲讽
        TimeStop                        = 99,//时停
        /// <summary>
        /// TimeShiftStatus (100) and AddStatusTime (2) are separate values; code matching one does
        /// not match the other.
        /// </summary>
        TimeShiftStatus                 = 100,//增加状态时间
        UnlockAirQE                     = 101,//解锁空中QE
        UseShortcutKey                  = 102,//使用快捷物品
        VisiableEneymeHP                = 103,//查看敌人血量
        VisiableTreasureBoxOnMiniMap    = 104,//小地图显示宝箱
        InvalidAnyDefSkillAndRebKnife   = 105, // 免疫飞刀反弹和防御技能
        InvalidDefendSkill              = 106,//无视防御技能
        InvalidFlicker                  = 107,//使敌人无法施放闪现
        InvalidMirror                   = 108,//无视镜面
        InvalidParaAndDel               = 109,//无视背水一战和底力一击
        InvalidHpChange                 = 110,//无视最大生命值变化
        InvalidInvincible               = 111,//无视无敌
        InvalidInterrupt                = 112,//无视打断
        InvalidKnockback                = 113,//无视击退
        InvalidKnockdown                = 114,//无视击倒
        InvalidOccoecatio               = 115,//无视蒙蔽
        InvalidReboundKnife             = 116,//无视飞刀反弹
        InvalidRebound                  = 117,//无视反弹
        /// <summary>
        /// Total equals the count of values before it: None plus 1 to 117 gives 118. Members 119 to
        /// 147 come after it, so a range or array bounded by Total leaves them out.
        /// </summary>
        Total                           = 118,
        /// <summary>
        /// Numbering continues past Total. Every value from 0 to 147 is taken, so the next free
        /// number is 148.
        /// </summary>
        DropGoldNumAdd                  = 119, // 掉落金币数量
        MainSkillExtraDamage            = 120, // 主动技能伤害
        InherentSkillExtraDamage        = 121, // 本能技能伤害
        OtherWeaponSkillExtraDamage     = 122, // 其它武器技能伤害
        BattleDamageAdd                 = 123, // 战斗伤害
        WeaponSkillExtraDamage          = 124, // 武器技能伤害
        SpeciesCategoryDamageAdd        = 125, // 物种类别伤害
        HPMaxExtraDamage                = 126, // 生命上限伤害
        LowerAlertDistance              = 127, // 降低触发距离
        HunterIsGlory                   = 128, // 猎手荣耀
        /// <summary>
        /// Confusion is 129 and Confuse is 13; a check for one never matches the other.
        /// </summary>
        Confusion                       = 129, // 迷乱
        InvalidConfusion                = 130, // 无视迷乱
        EyeOfGod                        = 131, // 神之眼
        FastNeedle                      = 132, // 速射飞针
        SensitivePhysique               = 133, // 体敏异能
        AutomaticInjection              = 134, // 遗传注射
        AmmunitionDepot                 = 135, // 弹药库
        RevengeMarker                   = 136, // 复仇印记
        BeRevengeMarker                 = 137, // 被复仇印记
        ThrillerInstinct                = 138, // 惊魂直觉
        RigidVirus                      = 139, // 顽固病毒
        UnyieldingWill                  = 140, // 坚强意志
        OverPotentialEnergy             = 141, // 超脑潜能(死亡后)
        LoadingAccelerator              = 142, // 上膛加速器
        Adrenaline                      = 143, // 肾上腺素
        FeatherOfAngel                  = 144, // 天使的羽毛
        BeAttackedAddBuff               = 145, // 受击增加buff
        ImmunePoisoning                 = 146, // 免疫中毒
        Combustion                      = 147, // 燃烧
        StealHPOrHP                     = 148,
        StealHPOrEnengy                 = 149,
    }

    /// <summary>
    /// Values are implicit: None 0, Armor 1, AttackType 2. Inserting a member before AttackType
    /// shifts its number and any stored value.
    /// </summary>
    public enum UniquenessType // BuffImpactType（威力优先级，判断能否生效）判断能否生效
    {
        None,

        Armor,
        AttackType,
    }
}
