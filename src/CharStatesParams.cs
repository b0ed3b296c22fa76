/*
 * Holds per-character runtime state as plain fields. CharForceMoveState keeps remaining times,
 * distances and accelerations for forced movement on each axis, and CharStatesParams gathers the
 * flags, timers and counters that other components read and set. CharActionCallBacks reads
 * IsCharForword to orient forces, and CharColliderTriggerCtr reads m_IsHoldingEdge,
 * m_LastIgloreLandingTime and m_FloatPara to decide whether contact counts. The only logic is
 * movement and jump bookkeeping: SetJumping and UpdateJumping use preJumppingFrame so that
 * m_InJumpping, once set, is not cleared for a few frames.
 */
using UnityEngine;


/// <summary>
/// 角色状态控制加速度
/// </summary>
public class CharForceMoveState
{
    //MoveX*MoveXTime
    public float MoveXRawTime = 0;
    /// <summary>
    /// Remaining X movement time; the axis counts as active only while it is above zero.
    /// </summary>
    public float MoveXTime = 0;
    public float MoveXDistance = 0;
    public float MoveXA = 0;
    public bool AddG = false;

    //MoveY*MoveYTime
    public float MoveYTime = 0;
    public float MoveYRawTime = 0;
    public float MoveYDistance = 0;
    public float MoveYA = 0;

    public bool HaveMoveXState()
    {
        return MoveXTime > 0;
    }
    public bool HaveMoveYState()
    {
        return MoveYTime > 0;
    }
    /// <summary>
    /// True while either axis still has time left.
    /// </summary>
    public bool HaveMoveState()
    {
        return MoveYTime > 0 || MoveXTime > 0;
    }
}

/// <summary>
/// 角色控制器
/// </summary>
public class CharStatesParams
{

    // 对于有手持物的角色，控制其使用单手来保持角色的平衡
    // 1 2 对应左右手，0表示未拿任何物体
    public int m_HandController = 1;

    // 角色防御受击事件
    public string m_CurrentDefendSkill = "";

    // 控制角色的状态（true -> 向右朝向，false -> 向左朝向）
    public bool IsCharForword = true;


    // 用于控制角色的跳跃推力曲线和跳跃控制函数
    public bool m_InJumpping = false;

    // 控制角色进度保留状态
    public bool m_IsHoldingEdge = false;
    public float m_IgnoreHoldingEdgeTime = 0;

    // 保证角色进入mCLimb动作保证角色处于悬挂状态
    // 角色悬挂状态碰撞触发器回调控制
    public bool[] m_ClimbTriggerState = new bool[2];

    // 默认角色是否受到到重力的影响
    public bool m_IsGravity = false;
    public float m_GravityLastTime = 0;

    public bool m_EndSkillStatus = false;
    public bool m_bSleepStatus = false;
    public bool m_needFadeRecover = false;


    // 技能受力条件
    public int m_NormalDisInjuredCount = 0;
    public int m_FarDisInjuredCount = 0;
    public int m_NearDisInjuredCount = 0;
    public int m_SpecialDisInjuredCount = 0;

    // 角色死亡设置
    public int m_DeadHP = 0;
    public bool m_IsDead = false;
    public bool m_IsInDeadSkill = false;
    public string m_DeadSkill;
    public int m_DeadStatus = 0;
    public bool m_IsDeadInvincible = false;
    public bool m_IsValidHPInDeadSkill = false;
    public bool m_IsEnterTimeStop = false;

    public bool m_IsSlingCatch = false;  // 角色被勾住
    public bool m_IsSlingCatchDead = false;  // 角色被勾住死亡

    // 角色键控制
    public bool m_IsContinueJump;
    public bool m_IsMoving = false;
    public bool m_IsWalk = false;
    public Vector3 MoveDir = Vector3.zero;

    // 角色触发
    public int m_ClimbingPara;

    public int m_ClimbMovingPara;

    public int m_JumpTimes;
    public bool m_JumpFloatMoveTrun;

    public bool m_LastClimbCharForword = true;

    public bool m_LastFreamCharForword = true;

    public float m_LastLeaveHoldingDelay = 0;
    public bool m_WallJumpTriggerState = false;
    public int m_ClimbEnd = 0;
    /// <summary>
    /// CharColliderTriggerCtr ignores all character contact while this is zero.
    /// </summary>
    public int m_FloatPara;
    public int m_RunTurn = 0;
    public int m_JumpCrushWall = 0;
    public bool m_IsJumpCrushWallTriggered = false;

    public int m_JumpFromWall = 0;

    // 角色行走设置
    public float m_MoveSpeedAbs;
    public float m_ClimbingSpeed = 5;

    //角色攻击设置
    public bool m_InSkill = false;
    public bool m_InSkillBreak = false;
    public string m_SkillBreakName;
    public float m_LastLifeAddInterval = 0.1f;

    public bool m_IsDisable;
    public float m_DisableLastTime = 0;

    public int m_LockPosLastFream = 0;


    //  角色的出场状态（主要是解决时间暂停不会导致分身的出现）
    public float m_LaunchIllusionLastTime = 0;

    #region 角色分身
    public float m_IllusionLifeTime = 0;  // 小于等于0 分身的生命不会结束
    public int m_LaunchIllusionFreamInterval = 0;

    #endregion


    // 角色不受碰撞的最大计时器
    public float m_LastIgloreLandingTime = 0;

    // 角色浮力状态例子
    public float m_BoundFloatLastTime = -1;
    public float m_BoundFloatTargetHeight = 0;
  
    // 用于控制技能延迟切换时的动作状态
    public string BreakSkillName;
    public float BreakSkillFrame = 0;
    public bool BreakSkillForward = false;

    // 控制技能保存时间，超过最大保留时间将
    public float m_SkillNameSaveTime = 0;
    public string m_PreSkillName;
    public string m_CurSkillName;

    public int MoveBoxPrepare = 0;
    public bool PushBox = false;
    public bool PullBox = false;

    // 动态场景控制
    public float m_HoldEdgeLastTime;

    // 活动对象控制
    public GameObject m_ClimbTrigger1TouchObj;

    public bool m_StartInterupt;
    
    // 游戏角色符号
    public bool m_IsTouchWall;
    public bool m_IsTouchChar;
    public int m_TouchWallType;
    public bool m_LandingTriggerState;
    public bool m_LandingCharPart;

    public bool TimeOut = false;
    public bool JumpOneSkill = false;

    public float StopTime = 0;

    public bool bLastFreamStop = false;
    public bool bLastFreamFrozen = false;
    // 角色受击物理
    public bool m_bLastFreamBound = false;

    // 输入防卡顿
    public bool m_StopSleepTime = false;


    // 黑化处理
    public float m_BlackTime = 0;
    public float m_BlackStopTime = 0;
    public bool m_CanBlack = true;
    public string m_BlackStopAction = "StandBy";
    public float m_BlackRecoverTime = 1.0f;

    public bool m_bLastFreamFear = false;

    // 强制移动相关参数
    public CharForceMoveState MoveState = new CharForceMoveState();

    // 禁止滞转移
    public float m_ForbidChangeForwardTime = 0;

    //隐身模式 全身忽明暗暗明暗
    public float m_InvisiableShaderTime;


    //特殊死亡条件的加载
    public float m_SpecialCountCoolingTime = 0;
    public float m_SpecialCountCoolingDeltaTime = 0;
    public float m_CurrentSpecialCountCoolingTime = 0;
    public float m_CurrentSpecialCountCoolingDeltaTime = 0;
    public int m_CurrentSpecialCount = 0;


    // 角色添加物理
    public float GroundTiltAngle = 0;


    public bool PassRunStop = false;
    public string StopAction = "StandBy";


    public float StandbyState;
    // 角色特殊死亡技能只使用一次
    public bool m_IsExcuteSpecialDeadSkill = false;

    //3D的数值
    public bool m_InClimbing = false;
    public bool m_CancelInClimbing = false;

    public bool m_HpRestore = false;
    public bool TimeOutPlayStandBy = true;
    public float m_FloatLastTime = 0;
    public bool JumpOneSkillChr = true;
    public float InRunLastTime = 0;
    public float m_ForwardTurnTime = 0;
    /// <summary>
    /// Any move type other than None marks the character as moving, and None clears m_IsMoving.
    /// </summary>
    public void SetMoving(Assets.Scripts.Model.MoveType ismoving)
    {

        if (ismoving != Assets.Scripts.Model.MoveType.None)
        {
            m_IsMoving = true;
        }
        else
        {
            m_IsMoving = false;
        }

        // m_IsWalk is only set here and never cleared, so it stays true after a later None or
        // non-walk move.
        if (ismoving == Assets.Scripts.Model.MoveType.Walk)
            m_IsWalk = true;

    }

    /// <summary>
    /// Time.frameCount of the last SetJumping(true), stored as a float; it starts at 0.
    /// </summary>
    private float preJumppingFrame;

    public void SetJumping(bool inJumpping)
    {
        // A request to stop jumping within 6 frames of the last start is dropped. Example: if
        // jumping started on frame 100, a false on frame 104 is ignored and one on frame 106 takes
        // effect.
        if (!inJumpping && Time.frameCount - preJumppingFrame < 3 * 2)
        {
            return;
        }

       
        m_InJumpping = inJumpping;
        // Only a true call restarts the window, so a repeated true moves it forward.
        if (m_InJumpping)
        {
            preJumppingFrame = Time.frameCount;
        }
    }

    /// <summary>
    /// Meant to be called repeatedly; when not jumping, it just keeps m_InJumpping false.
    /// </summary>
    public void UpdateJumping()
    {
        // Jumping is kept for 10 frames after it started, as SetJumping protects it; after that
        // window, this call clears it.
        if (m_InJumpping && Time.frameCount - preJumppingFrame < 5 * 2)
        {
            // Example: if jumping started on frame 100, calls up to frame 109 return here, and the
            // call on frame 110 clears the flag.
            return;
        }

        m_InJumpping = false;
    }

}
