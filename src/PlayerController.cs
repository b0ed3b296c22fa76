/*
 * Turns player input into character actions every frame. Update reads keys through InputManager
 * and turns them into crouching, jumps, wall jumps, facing changes, running, box pushing and
 * pulling, dodges, side-weapon skills, healing and skill commands. It writes the results into the
 * CharStatesParams it shares with CharCtr, and calls CharCtr and CharSkillCtr to carry them out.
 * FixedUpdate handles ledge climbing on its own: two raycasts find a ledge, then climbing runs
 * until the character rises past a target height. Start must run before any Update, because most
 * paths use the CharCtr, CharInstanceModel, CharSkillCtr and Animator it caches without null
 * checks. Within one Update, AttackBreak runs before the queued skill command is handed on, and
 * its attackBreakExcuted flag decides how that command is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;


/// <summary>
/// 玩家信息
/// </summary>
public class PlayerController : MonoBehaviour
{
    private bool useadd;
    /// <summary>
    /// Result of the layer-16 downward ray in DealDownJump; its collider's parent is compared with
    /// the ground hit there.
    /// </summary>
    private RaycastHit hit;
    private bool boxIsForwrd = false;
    /// <summary>
    /// Starts as a private instance. Update replaces it with whatever CharCtr.GetCharStateParams
    /// returns on each frame where JumpOneSkill is false and the character is neither disabled nor
    /// in the fear state.
    /// </summary>
    private CharStatesParams m_CharStatesParams = new CharStatesParams();
    private Vector3 boxRayDic = new Vector3(1, 0, 0);
    /// <summary>
    /// Cleared by EnterBridge and set again by ExitBridge. While it is false, left and right input
    /// can still start running but never turns the character.
    /// </summary>
    private bool changForwad = true;
    public float m_SecondForce = 12000;
    Animator animator;
    Color CurrentClothesColor;
    List<Color> ClothesColorList = new List<Color>();
    int CurrentClothesColorIndex;

    /// <summary>
    /// Names of the direct children whose names start with "weapon_", collected once in Start.
    /// </summary>
    List<string> WeaponList = new List<string>();
    int CurrentWeaponIndex;

    /// <summary>
    /// Stored and toggled by ActiveRobotBall, returned by GetRobotBall.
    /// </summary>
    GameObject robatBall;

    /// <summary>
    /// Init runs in Awake and Update runs at the top of every Update. Commands arrive through
    /// SetCurrentKeyCode, and the last current item of each frame is passed to AttackBreak and then
    /// to CharSkillCtr.
    /// </summary>
    SkillKeyInputSystem skillKeyInputSystem = new SkillKeyInputSystem();

    /// <summary>
    /// Runs before Start and before any Update, so the input system is ready for the first frame.
    /// </summary>
    void Awake()
    {
        skillKeyInputSystem.Init();
    }

    CharCtr TheCharCtr;
    CharInstanceModel charModel;
    CharSkillCtr TheSkillCtr;

    /// <summary>
    /// Frame number stored by OnEnable. Update calls ChangeToSelfController(false) once more than
    /// two frames have passed since then: if enabled on frame 100, the call starts on frame 103 and
    /// repeats every frame after.
    /// </summary>
    float EnableFrame = 0;

    /// <summary>
    /// Caches the sibling components that Update, AttackBreak, ExcuteQE and JumpFromLanding use
    /// without checking for null.
    /// </summary>
    void Start()
    {
        TheCharCtr = gameObject.GetComponent<CharCtr>();
        charModel = gameObject.GetComponent<CharInstanceModel>();
        TheSkillCtr = gameObject.GetComponent<CharSkillCtr>();

        animator = gameObject.GetComponent<Animator>();

        ClothesColorList.Add(Utility.ConvertToColor(5f, 68f, 145f, 1f));
        ClothesColorList.Add(Utility.ConvertToColor(142f, 235f, 250f, 1f));
        ClothesColorList.Add(Utility.ConvertToColor(247f, 90f, 45f, 1f));
        ClothesColorList.Add(Utility.ConvertToColor(83f, 149f, 41f, 1f));

        // Enumerating a Transform yields only its immediate children, so weapons nested deeper are
        // not collected.
        foreach (Transform childTransform in this.gameObject.transform)
        {
            var curObj = childTransform.gameObject;

            if (curObj.name.StartsWith("weapon_"))
            {
                WeaponList.Add(curObj.name);
            }
        }
    }


    public string ForceMoveXTest = "ForceMoveX,2,-98,1,true";
    public string ForceMoveYTest = "ForceMoveY,2,-98,1,false";




    /// <summary>
    /// Last frame spent in drama or story. Update keeps the z position as it is until 120 frames
    /// after this.
    /// </summary>
    int LastStoryFrame = 0;
    /// <summary>
    /// Set to 3 by UpdateCheckUseMainWeapon.
    /// </summary>
    public int OtherCritNumber = 0;
    public bool InRestPoint;
    /// <summary>
    /// Frame of the last update in which Attack1 or Attack2 was held; read by
    /// UpdateCheckUseMainWeapon.
    /// </summary>
    int LastUseMainWeaponFramesNum;
    /// <summary>
    /// Filled lazily by CheckMirrorWallGuide with the objects tagged "MirrorWall".
    /// </summary>
    List<GameObject> MirrorWallObjList = new List<GameObject>();



    /// <summary>
    /// HP seen on the previous call. It starts at 0, so the first call recalculates unless the
    /// current HP is also 0.
    /// </summary>
    int preHP;
    /// <summary>
    /// 角色数据变更 引起 属性改变
    /// </summary>
    private void HPChangeFightAttr()
    {
        var roleModel = gameObject.GetComponent<CharInstanceModel>();
        // Recalculates only on the frame HP changes. For example, when HP goes from 100 to 90 the
        // attributes are rebuilt once, and then preHP is 90, so later frames at 90 skip the
        // rebuild.
        if (roleModel.RoleStatus.CurHP != preHP)
        {
            roleModel.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(roleModel.RoleStatus, roleModel);
        }

        preHP = roleModel.RoleStatus.CurHP;
    }




    /// <summary>
    /// Clears an in-skill flag that outlives its animation. While the Animator sits in StandBy and
    /// CharCtr still reports m_InSkill, time accumulates; once it passes 0.1 s (about seven frames
    /// at 60 fps), SetInSkill(false) is called. The timer resets as soon as either condition stops
    /// holding.
    /// </summary>
    private void InStandbyAndInSkillCheck()
    {
        var animator = gameObject.GetComponent<Animator>();
        var charCtr = gameObject.GetComponent<CharCtr>();
        var charSkillCtr = gameObject.GetComponent<CharSkillCtr>();

        if (animator == null || charCtr == null || charSkillCtr == null)
        {
            return;
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("StandBy") && charCtr.GetCharStateParams().m_InSkill)
        {
            inStandbyAndInSkillLastTime += Time.deltaTime;
            if (inStandbyAndInSkillLastTime > 0.1f)
            {
                charSkillCtr.SetInSkill(false);
            }
        }
        else
        {
            inStandbyAndInSkillLastTime = 0;
        }
    }







    bool UseKeyUp = true;
    float TipLastTime = 0;

    /// <summary>
    /// Per-frame input handling. The order matters: fall recovery and story bookkeeping run before
    /// the stop and UI guards, control hand-back before the pause guards, and the skill command is
    /// queued last so that AttackBreak's result can route it.
    /// </summary>
    void Update()
    {
        // Cleared every frame before AttackBreak can set it, so the routing at the end of Update
        // only reflects this frame.
        attackBreakExcuted = false;
        skillKeyInputSystem.Update();

        // Fall recovery runs before every pause guard. The player is placed at the origin, and a
        // warp event is sent to the current gate's ID. If the player is in block "2" and
        // area2_start_signal exists, a second parameter in the form "x*y*0" carries that object's
        // position.
        if (gameObject.transform.position.y < -250)
        {
            Debug.LogError("主角的位置y轴低于250，可能主角正在下落，出现了无限下落");

            var warpEvent = new OneEvent();
            warpEvent.Params = new List<string>() { LMapStatus.GetCurrentGateController().MyGate.ID.ToString() };
            var evt = warpEvent;
            var blockCtr = LMapStatus.GetCurrentGateController().GetPlayerInAreaX();
            if (blockCtr != null)
            {
                if (blockCtr.BlockName == "2")
                {
                    var startSignal = GameObject.Find("area2_start_signal");
                    if (startSignal != null)
                    {
                        evt.Params.Add(startSignal.transform.position.x + "*" + startSignal.transform.position.y + "*" + "0");
                    }
                }
            }
            gameObject.transform.position = Vector3.zero;
            EventProcessor.WarpGate(evt);
        }



        // Recorded before the stop and UI returns, so story frames count even while the game is
        // stopped or a UI is open.
        if (LGame.InDrama || LGame.InStory)
        {
            LastStoryFrame = Time.frameCount;
        }

        // A stopped game or an open UI ends the frame before control is handed back or any input
        // is read.
        if (LGame.IsStop)
        {
            return;
        }

        if (LGame.IsUIOpen)
        {
            return;
        }

        if (Time.frameCount - EnableFrame > 2)
        {
            TheCharCtr.ChangeToSelfController(false);
        }

        // These returns come after ChangeToSelfController, so that call still happens while
        // paused, paused in CharCtr, or dying.
        if (LGame.IsPaused) return;
        if (this.GetComponent<CharCtr>().IsPause) return;
        if (this.GetComponent<CharCtr>().IsInDeading) return;


        HPChangeFightAttr();

        CheckRecentProps();

        InStandbyAndInSkillCheck();



        UpdateOtherWeaponCastTime();

        UpdateCheckUseMainWeapon();


        // 120 frames after the last drama or story frame (two seconds at 60 fps), a nonzero z is
        // snapped back to 0 and the gameplay camera's animator angles are cancelled.
        if (Time.frameCount - LastStoryFrame > 120)
        {
            if (transform.position.z != 0)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().CancelAnimatorAngles();
            }
        }

        var currentAnimatorState = animator.GetCurrentAnimatorStateInfo(0);

        // Outside JumpOneSkill, a disabled or feared character gets only dodge, landing jump and
        // attack-break handling, and then the frame ends. Otherwise the cached state reference is
        // refreshed from CharCtr.
        if (!m_CharStatesParams.JumpOneSkill)
        {
            if (TheCharCtr.GetCharStateParams().m_IsDisable || TheCharCtr.GetCharStateParams().m_bLastFreamFear)
            {
                if (!TheCharCtr.IsPause)
                {
                    ExcuteQE();
                    JumpFromLanding();
                    AttackBreak(null);
                }
                return;
            }
            else
            {
                m_CharStatesParams = gameObject.GetComponent<CharCtr>().GetCharStateParams();
            }
        }


        // With false, DealDownJump only casts its rays and draws its debug line. The drop-through
        // itself is handled by the Jump-and-Down press check further down.
        if (InputManager.HaveInput(InputCode.Down, KeyPressType.Press) && InputManager.HaveInput(InputCode.Jump, KeyPressType.Down))
        {
            DealDownJump(false);
        }

        // Holding Down crouches (standby state 1) and stops movement unless a Sleep status is on.
        // When Down is released, the role's own StandByType is restored, but only if the state is
        // still exactly 1.
        if (InputManager.HaveInput(InputCode.Down, KeyPressType.Press))
        {
            if (!Status.IsHaveCurrentStatusFunc(StatusFuncType.Sleep, GetComponent<CharInstanceModel>()))
            {
                TheCharCtr.SetStandbyState(1f, null);

                m_CharStatesParams.SetMoving(MoveType.None);
            }
        }
        else
        {
            if (m_CharStatesParams.StandbyState == 1f)
            {
                TheCharCtr.SetStandbyState((int)TheCharCtr.roleEntity.StandByType);
            }
        }


        // Jump is accepted only on the press frame, without Down held, and when not disabled,
        // walking, climbing, bound, or in a get-up, knockdown or ukemi animation.
        if (InputManager.HaveInput(InputCode.Jump, KeyPressType.Down) && !InputManager.HaveInput(InputCode.Down, KeyPressType.Press) && !m_CharStatesParams.m_IsDisable && !m_CharStatesParams.m_IsWalk
            && !m_CharStatesParams.m_InClimbing && !currentAnimatorState.IsName("Getup") && !currentAnimatorState.IsName("Knockdown") && !currentAnimatorState.IsName("Ukemi") && !m_CharStatesParams.m_bLastFreamBound)
        {
            // Extra jumps allowed after the first: 2 with triple jump, 1 with double jump,
            // otherwise 0.
            TheCharCtr.m_ExtraJumpingLimit = charModel.RoleStatus.CanTripleJump ? 2 : charModel.RoleStatus.CanTwiceJump ? 1 : 0;

            // A continued jump increments the count with a cap of 3, so 2 becomes 3 and 3 stays 3.
            // It also ends a skill that was running in the air.
            if (m_CharStatesParams.m_IsContinueJump && m_CharStatesParams.m_JumpTimes > 0)
            {
                m_CharStatesParams.m_JumpTimes++;
                m_CharStatesParams.m_JumpTimes = Mathf.Min(3, m_CharStatesParams.m_JumpTimes);

                TheCharCtr.InitJumpState();
                m_CharStatesParams.m_IsContinueJump = false;

                if (m_CharStatesParams.m_InSkill && m_CharStatesParams.m_FloatPara != 0)
                {
                    TheSkillCtr.OnSkillEnds(null, isDestory: true);
                    m_CharStatesParams.JumpOneSkillChr = false;
                }
            }
            else
            {
                // Ground jump: no jumps yet, FloatPara 0 and no jump animation playing. The count
                // goes from 0 to 1, force moves are cancelled, and the ignore-landing time is
                // copied from CharCtr. Jump2 plays when moving, and Jump1 plays when still unless
                // Float is the current state.
                if (m_CharStatesParams.m_JumpTimes == 0 && m_CharStatesParams.m_FloatPara == 0 &&
                    !currentAnimatorState.IsName("Jump1") && !currentAnimatorState.IsName("Jump2") &&
                    !currentAnimatorState.IsName("Jump3") && !currentAnimatorState.IsName("Jump4") &&
                    !currentAnimatorState.IsName("JumpFromWall")
                    )
                {
                    if (m_CharStatesParams.m_InSkill)
                    {
                        TheSkillCtr.OnSkillEnds(null, isDestory: true);
                    }

                    m_CharStatesParams.SetJumping(true);
                    m_CharStatesParams.m_JumpTimes++;

                    TheCharCtr.InitJumpState();

                    TheCharCtr.CancelForceMove();

                    m_CharStatesParams.m_LastIgloreLandingTime = TheCharCtr.m_IgloreLandingTime;

                    if (m_CharStatesParams.m_IsMoving)
                    {
                        gameObject.GetComponent<Animator>().Play("Jump2", 0, 0f);
                    }
                    else
                    {
                        if (!currentAnimatorState.IsName("Float"))
                        {
                            gameObject.GetComponent<Animator>().Play("Jump1", 0, 0f);
                        }
                    }

                }
                else
                {

                    // Airborne without having jumped, for example after walking off an edge, with
                    // only double jump available: the count is set straight to 3, so this jump is
                    // the last one. InitJumpState is not called in this branch.
                    if (m_CharStatesParams.m_JumpTimes == 0 && m_CharStatesParams.m_FloatPara != 0 
                        && TheCharCtr.m_ExtraJumpingLimit == 1 && !TheCharCtr.GetCharStateParams().m_IsJumpCrushWallTriggered)
                    {
                        m_CharStatesParams.m_JumpTimes = 3;
                        m_CharStatesParams.SetJumping(true);

                        if (m_CharStatesParams.m_InSkill && m_CharStatesParams.m_FloatPara != 0)
                        {
                            TheSkillCtr.OnSkillEnds(null, isDestory: true);
                            m_CharStatesParams.JumpOneSkillChr = false;
                        }
                    }
                    else
                    {
                        // Air jump while the count is at most the extra limit and FloatPara is
                        // positive. With limit 1, a first air press finds count 1 and raises it to
                        // 2; the next press finds 2 > 1 and falls through. With limit 2, the count
                        // runs 1, 2, 3.
                        if (m_CharStatesParams.m_JumpTimes <= TheCharCtr.m_ExtraJumpingLimit && m_CharStatesParams.m_FloatPara > 0 && !TheCharCtr.GetCharStateParams().m_IsJumpCrushWallTriggered)
                        {
                            m_CharStatesParams.m_JumpTimes++;
                            m_CharStatesParams.SetJumping(true);

                            TheCharCtr.InitJumpState();

                            if (m_CharStatesParams.m_InSkill)
                            {
                                TheSkillCtr.OnSkillEnds(null, isDestory: true);
                                m_CharStatesParams.JumpOneSkillChr = false;
                            }
                        }
                        else
                        {
                            // Wall jump: the character touches a wall, is not in a skill, and
                            // faces the same way as when the climb was recorded. It turns around,
                            // resets the count to 1, and sets m_MirrorJumpLastTime to 0.2 s, which
                            // the facing checks below wait on. Velocity is zeroed before
                            // JumpFromWall plays.
                            if (m_CharStatesParams.m_JumpCrushWall > 0 && !m_CharStatesParams.m_InSkill && m_CharStatesParams.IsCharForword == m_CharStatesParams.m_LastClimbCharForword)
                            {
                                if (m_CharStatesParams.m_InSkill)
                                {
                                    TheSkillCtr.OnSkillEnds(null, isDestory: true);
                                }

                                TheCharCtr.SetJumpFromWallState(1);

                                TheCharCtr.SetCharForword(!m_CharStatesParams.IsCharForword);

                                m_CharStatesParams.m_JumpTimes = 1;

                                m_CharStatesParams.m_LandingTriggerState = false;

                                TheCharCtr.m_MirrorJumpLastTime = 0.2f;
                                m_CharStatesParams.m_BoundFloatLastTime = TheCharCtr.m_MirrorJumpLastTime;
                                m_CharStatesParams.m_JumpFloatMoveTrun = false;
                                gameObject.GetComponent<Animator>().SetInteger("JumpFromWall", m_CharStatesParams.m_JumpFromWall);
                                gameObject.GetComponent<Animator>().Play("JumpFromWall", 0);
                                TheCharCtr.GetComponent<Rigidbody>().velocity = Vector3.zero;
                            }
                        }
                    }
                }
            }

            // Runs on every accepted jump press, whichever branch was taken.
            CheckMirrorWallGuide();

            TheCharCtr.UpdateJump();
        }

        // Releasing Jump clears the jumping flag on CharCtr's own state object.
        if (InputManager.HaveInput(InputCode.Jump, KeyPressType.Up))
        {
            TheCharCtr.GetCharStateParams().SetJumping(false);
        }


        // Box mode. Right pushes when facing right (IsCharForword true, as the Right key sets it
        // below) and pulls when facing left. Left is the mirror case. A pull is refused, with
        // neither flag set, when CharCtr reports a cliff behind. With no key held, movement stops.
        if (TheCharCtr.GetCharStateParams().MoveBoxPrepare == 1)
        {
            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Press))
            {
                m_CharStatesParams.SetMoving(MoveType.Run);

                if (m_CharStatesParams.IsCharForword)
                {
                    m_CharStatesParams.PushBox = true;
                    m_CharStatesParams.PullBox = false;
                }
                else
                {
                    if (!TheCharCtr.BackHaveCliff)
                    {
                        m_CharStatesParams.PushBox = false;
                        m_CharStatesParams.PullBox = true;
                    }
                    else
                    {
                        m_CharStatesParams.PushBox = false;
                        m_CharStatesParams.PullBox = false;
                    }
                }
            }
            else if (InputManager.HaveInput(InputCode.Left, KeyPressType.Press))
            {
                m_CharStatesParams.SetMoving(MoveType.Run);

                if (m_CharStatesParams.IsCharForword)
                {
                    if (!TheCharCtr.BackHaveCliff)
                    {
                        m_CharStatesParams.PushBox = false;
                        m_CharStatesParams.PullBox = true;
                    }
                    else
                    {
                        m_CharStatesParams.PushBox = false;
                        m_CharStatesParams.PullBox = false;
                    }
                }
                else
                {
                    m_CharStatesParams.PushBox = true;
                    m_CharStatesParams.PullBox = false;
                }
            }
            else
            {
                m_CharStatesParams.SetMoving(MoveType.None);
            }
        }



        var animCurState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        // A climb end, shown either by the animation or by m_ClimbEnd being 1, blocks horizontal
        // input below.
        var isClimbEnd = animCurState.IsName("ClimbEnd") || m_CharStatesParams.m_ClimbEnd == 1;


        var keyRight = false;
        var keyLeft = false;
        // Sleep leaves both directions false. Confusion swaps them, so pressing Left acts as
        // Right.
        if (!Status.IsHaveCurrentStatusFunc(StatusFuncType.Sleep, GetComponent<CharInstanceModel>()))
        {
            if (Status.Confusion(gameObject))
            {
                keyRight = InputManager.HaveInput(InputCode.Left, KeyPressType.Press);
                keyLeft = InputManager.HaveInput(InputCode.Right, KeyPressType.Press);
            }
            else
            {
                keyRight = InputManager.HaveInput(InputCode.Right, KeyPressType.Press);
                keyLeft = InputManager.HaveInput(InputCode.Left, KeyPressType.Press);
            }
        }

        // Turning and running need no running skill, or a skill that still allows turning. They
        // also need: not disabled, not in box mode, no facing lock, no mirror-jump time left, no
        // knockdown, climb-end or hold-edge animation, not holding an edge, and no HP restore in
        // progress.
        if (keyRight && !isClimbEnd)
        {
            if (!TheCharCtr.GetCharStateParams().m_InSkill || TheCharCtr.GetCanCanChangeForwordInSkillTime() > 0f)
            {
                if (!m_CharStatesParams.m_IsDisable && m_CharStatesParams.MoveBoxPrepare != 1 && m_CharStatesParams.m_ForbidChangeForwardTime <= 0
                    && TheCharCtr.m_MirrorJumpLastTime <= 0 && !animCurState.IsName("Knockdown")
                    && !animCurState.IsName("ClimbEnd") && !animCurState.IsName("HoldEdge") && !TheCharCtr.GetCharStateParams().m_IsHoldingEdge
                    && !TheCharCtr.GetCharStateParams().m_HpRestore)
                {
                    if (!TheCharCtr.m_IsForbidChangeForward)
                    {
                        // When holding an edge while facing left, pressing Right lets go: holding
                        // is cleared, re-grabbing is ignored for 0.5 s, and the landing trigger is
                        // enabled again before the turn.
                        if (changForwad && !TheCharCtr.GetCharStateParams().m_IsHoldingEdge)
                        {
                            TheCharCtr.SetCharForword(true);
                        }
                        else if (changForwad && TheCharCtr.GetCharStateParams().m_IsHoldingEdge)
                        {
                            if (!m_CharStatesParams.IsCharForword)
                            {
                                m_CharStatesParams.m_IsHoldingEdge = false;
                                m_CharStatesParams.m_IgnoreHoldingEdgeTime = 0.5f;
                                GetComponentInChildren<LandingTriggerCtr>().enabled = true;
                            }

                            TheCharCtr.SetCharForword(true);
                        }
                    }
                    // Touching a wall or crouching (standby state 1) turns the key into a facing
                    // change only, with no running.
                    if (!m_CharStatesParams.m_IsTouchWall)
                    {
                        if (m_CharStatesParams.StandbyState == 1f)
                        {
                            m_CharStatesParams.SetMoving(MoveType.None);
                        }
                        else
                        {
                            m_CharStatesParams.SetMoving(MoveType.Run);
                        }
                    }
                    else
                    {
                        m_CharStatesParams.SetMoving(MoveType.None);
                    }
                }
            }
        }
        else if (keyLeft && !isClimbEnd)
        {
            if (!TheCharCtr.GetCharStateParams().m_InSkill || TheCharCtr.GetCanCanChangeForwordInSkillTime() > 0f)
            {
                if (!m_CharStatesParams.m_IsDisable && m_CharStatesParams.MoveBoxPrepare != 1 && m_CharStatesParams.m_ForbidChangeForwardTime <= 0
                    && TheCharCtr.m_MirrorJumpLastTime <= 0 && !animCurState.IsName("Knockdown")
                    && !animCurState.IsName("ClimbEnd") && !animCurState.IsName("HoldEdge") && !TheCharCtr.GetCharStateParams().m_IsHoldingEdge
                    && !TheCharCtr.GetCharStateParams().m_HpRestore)
                {
                    if (!TheCharCtr.m_IsForbidChangeForward)
                    {
                        if (changForwad && !TheCharCtr.GetCharStateParams().m_IsHoldingEdge)
                        {
                            TheCharCtr.SetCharForword(false);
                        }
                        else if (changForwad && TheCharCtr.GetCharStateParams().m_IsHoldingEdge)
                        {
                            if (m_CharStatesParams.IsCharForword)
                            {
                                m_CharStatesParams.m_IsHoldingEdge = false;
                                m_CharStatesParams.m_IgnoreHoldingEdgeTime = 0.5f;
                                GetComponentInChildren<LandingTriggerCtr>().enabled = true;
                            }

                            TheCharCtr.SetCharForword(false);
                        }
                    }
                    if (!m_CharStatesParams.m_IsTouchWall)
                    {
                        if (m_CharStatesParams.StandbyState == 1f)
                        {
                            m_CharStatesParams.SetMoving(MoveType.None);
                        }
                        else
                        {
                            m_CharStatesParams.SetMoving(MoveType.Run);
                        }
                    }
                    else
                    {
                        m_CharStatesParams.SetMoving(MoveType.None);
                    }
                }
            }
        }

        // Uses the raw keys, so under Confusion the result is the same. The fear flag keeps the
        // current movement.
        if (!InputManager.HaveInput(InputCode.Right, KeyPressType.Press) && !InputManager.HaveInput(InputCode.Left, KeyPressType.Press)
            && !m_CharStatesParams.m_bLastFreamFear)
        {
            m_CharStatesParams.SetMoving(MoveType.None);
        }

        // While climbing, Up and Down set the climb direction to 1 or -1, and neither sets it to
        // 0.
        if (m_CharStatesParams.m_ClimbingPara > 0)
        {
            if (InputManager.HaveInput(InputCode.Up, KeyPressType.Press))
            {
                TheCharCtr.GetCharStateParams().m_ClimbMovingPara = 1;
            }
            else if (InputManager.HaveInput(InputCode.Down, KeyPressType.Press))
            {
                TheCharCtr.GetCharStateParams().m_ClimbMovingPara = -1;
            }
            else
            {
                TheCharCtr.GetCharStateParams().m_ClimbMovingPara = 0;
            }
        }

        // Null when the input system holds no current commands. Only the last item is used this
        // frame.
        var item = skillKeyInputSystem.GetCurrentCommandItems().LastOrDefault();


        // Dodge and attack-break run before the side weapons, so a break can set
        // attackBreakExcuted before the command is routed.
        ExcuteQE();


        AttackBreak(item);

        // Uses the first side weapon bound to Skill1. It needs a charge and enough MP. With MP 30
        // and EnergyValue 40, only the hint is shown and nothing is spent. With MP 50, MP drops to
        // 10, the charges go for example from 2 to 1, and the recharge timer restarts at 0.
        if (InputManager.HaveInput(InputCode.Skill1, KeyPressType.Down))
        {
            var weapon = charModel.RoleStatus.OtherWeaponList.FirstOrDefault(c => c.KeyCode == InputCode.Skill1);
            if (weapon != null)
            {
                if (weapon.CastCount > 0)
                {
                    var characterCallBacks = GetComponent<CharActionCallBacks>();

                    var skillModel = LObjectIndex.GetSkillByCode(weapon.SkillCode);

                    var roleModel = LPlayerStatus.GetCurrentPlayerStatus();

                    if (roleModel.CurMP < skillModel.EnergyValue)
                    {
                        AppUI.GetWindow<HintBoxWindow>("").Show(LLanguageInfo.GetValue("ui_1170"), true);
                    }
                    else
                    {
                        roleModel.CurMP -= skillModel.EnergyValue;

                        weapon.CastCount--;
                        weapon.CurrentCastTime = 0;

                        LCharSkillExecutor.Executor(characterCallBacks, GetComponent<CharCtr>().m_RoleName, skillModel.ClipName, 0, 1, weapon.PropsID);


                    }
                }
            }
        }

        // Same flow as Skill1, for the weapon bound to Skill2.
        if (InputManager.HaveInput(InputCode.Skill2, KeyPressType.Down))
        {
            var weapon = charModel.RoleStatus.OtherWeaponList.FirstOrDefault(c => c.KeyCode == InputCode.Skill2);
            if (weapon != null)
            {
                if (weapon.CastCount > 0)
                {
                    var characterCallBacks = GetComponent<CharActionCallBacks>();

                    var skillModel = LObjectIndex.GetSkillByCode(weapon.SkillCode);

                    var roleModel = LPlayerStatus.GetCurrentPlayerStatus();

                    if (roleModel.CurMP < skillModel.EnergyValue)
                    {
                        AppUI.GetWindow<HintBoxWindow>("").Show(LLanguageInfo.GetValue("ui_1170"), true);
                    }
                    else
                    {
                        roleModel.CurMP -= skillModel.EnergyValue;

                        weapon.CastCount--;
                        weapon.CurrentCastTime = 0;
                       
                        LCharSkillExecutor.Executor(characterCallBacks, GetComponent<CharCtr>().m_RoleName, skillModel.ClipName, 0, 1, weapon.PropsID);
                    }

                }
            }
        }

        // Checked on every frame both keys are held, not only on the press, unless the character
        // is bound.
        if (InputManager.HaveInput(InputCode.Jump, KeyPressType.Press) &&
            InputManager.HaveInput(InputCode.Down, KeyPressType.Press) && !m_CharStatesParams.m_bLastFreamBound)
        {
            DealDownJump(true);
        }





        // Runs after movement, so it can stop a run that started this frame.
        HPRecoverUpdate();



        // The command becomes a combo command when AttackBreak already broke into a skill this
        // frame, and a plain skill command otherwise.
        if (item != null)
        {
            if (!attackBreakExcuted)
            {
                TheSkillCtr.AddSkillCommand(item.Command);
            }
            else
            {
                TheSkillCtr.AddComboCommand(item.Command);
            }
        }
    }

    bool attackBreakExcuted;




    /// <summary>
    /// Lets an attack press cancel certain states straight into a skill through SkillBreak2. It
    /// returns within two frames of the last break: a break on frame 500 blocks frames 500 and 501.
    /// Called with null from the disabled-or-feared path.
    /// </summary>
    void AttackBreak(SkillCommandItem item)
    {
        if (TheCharCtr.IsPause) return;
        var skillCtr = GetComponent<CharSkillCtr>();
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        if (Time.frameCount - skillCtr.BreakSkillFrame < 2) return;

        var roleModel = LPlayerStatus.GetCurrentPlayerStatus();





        if (InputManager.HaveInput(InputCode.Attack1, KeyPressType.Down))
        {
            var skills = LObjectIndex.ListSkillByCharName(GetComponent<CharCtr>().m_RoleName);

            // Attack1 breaks only from the second landing, from Sprint, or from the clip or "_End"
            // clip of this character's stop-last or power-storage skills. Its condition list holds
            // Attack1 alone.
            if (TheCharCtr.InLanding2 || stateInfo.IsName("Sprint") || skills.Any(c => (c.IsStopLast || c.IsPowerStorage) && (stateInfo.IsName(c.ClipName) || stateInfo.IsName(c.ClipName + "_End"))))
            {
                var conditions = new List<CharSkillCommand> { new CharSkillCommand((int)SKILL_KEY_ID.Attack1) };

                bool isAdd;
                var skillCast = skillCtr.GetValidCommand(conditions, out isAdd);

                if (skillCast != null)
                {
                    skillCtr.SkillBreak2(skillCast.SkillID, TheCharCtr.GetCharStateParams().IsCharForword, 0, true, false, false, 0, false, false);

                    attackBreakExcuted = true;
                }
            }
        }

        if (InputManager.HaveInput(InputCode.Attack2, KeyPressType.Down))
        {
            // Attack2 is matched against the current combo commands followed by Attack2.
            var conditions = new List<CharSkillCommand>(skillCtr.GetComboCommand());
            conditions.Add(new CharSkillCommand((int)SKILL_KEY_ID.Attack2));

            bool isAdd;
            var skillCast = skillCtr.GetValidCommand(conditions, out isAdd);

            if (skillCast != null)
            {
                // Skill code 60021 breaks from any state when there is no queued item or when the
                // item is Attack2. It returns at once so the landing or sprint check is skipped.
                if (skillCast.SkillCode == 60021)
                {
                    if (item == null || item.Command == (int)SKILL_KEY_ID.Attack2)
                    {
                        skillCtr.SkillBreak2(skillCast.SkillID, TheCharCtr.GetCharStateParams().IsCharForword, 0, true, false, false, 0, false, false);
                        attackBreakExcuted = true;
                        return;
                    }
                }

                if (TheCharCtr.InLanding2 || stateInfo.IsName("Sprint"))
                {
                    skillCtr.SkillBreak2(skillCast.SkillID, TheCharCtr.GetCharStateParams().IsCharForword, 0, true, false, false, 0, false, false);

                    attackBreakExcuted = true;
                }
            }
        }


    }

    /// <summary>
    /// Dodge into Sprint on the press frame. It is refused while QEPreIntervalTime is below 0.4,
    /// while the Sprint bool is already set, or in the air with no air sprints left.
    /// </summary>
    private void ExcuteQE()
    {
        if (InputManager.HaveInput(InputCode.Dodge, KeyPressType.Down))
        {
            if (TheCharCtr.QEPreIntervalTime < 0.4f)
            {
                return;
            }

            var animCurrent = GetComponent<Animator>();

            if (animCurrent.GetBool("Sprint"))
            {
                return;
            }


            CharStatesParams charStatesParams = TheCharCtr.GetCharStateParams();

            var state = animator.GetCurrentAnimatorStateInfo(0);

            if ((state.IsName("Float") || charStatesParams.m_FloatPara > 0) && TheSkillCtr.AirCanSprintTimes < 1)
            {
                return;
            }


            // Right is checked last, so holding both keys faces right. The false argument is
            // passed through to SetCharForword.
            if (InputManager.HaveInput(InputCode.Left, KeyPressType.Press))
            {
                TheCharCtr.SetCharForword(false, false);
            }

            if (InputManager.HaveInput(InputCode.Right, KeyPressType.Press))
            {
                TheCharCtr.SetCharForword(true, false);
            }

            TheCharCtr.GetComponent<Rigidbody>().velocity = Vector3.zero;
            TheCharCtr.CancelForceMove();

            TheCharCtr.GetComponent<CharSkillCtr>().OnSkillEnds(null, true);

            TheCharCtr.GetCharStateParams().m_ForbidChangeForwardTime = 0.1f;

            // Decremented on the ground as well. Only the airborne check above reads it, so an air
            // dodge at 1 goes to 0 and the next one is refused.
            TheSkillCtr.AirCanSprintTimes--;

            animCurrent.SetBool("Sprint", true);
            animCurrent.Play("Sprint");
        }
    }




    /// <summary>
    /// Time spent in StandBy with the in-skill flag still set; read and reset by
    /// InStandbyAndInSkillCheck.
    /// </summary>
    float inStandbyAndInSkillLastTime;

    /// <summary>
    /// Handles the heal shortcut. A one-second tip timer counts down each frame, and on the frame
    /// it crosses from positive to zero or below, the tip is hidden and restore is cleared if HP is
    /// full or the first shortcut slot is empty. Holding the key in StandBy, Run or a grounded
    /// skill acts once per press, because UseKeyUp is reset only on release.
    /// </summary>
    private void HPRecoverUpdate()
    {
        var roleModel = LPlayerStatus.GetCurrentPlayerStatus();
        var shortCutKey = roleModel.ShortcutKeyList.FirstOrDefault();
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        var lastTipTime = TipLastTime;
        TipLastTime -= Time.deltaTime;
        // Comparing with the value before the decrement fires this block on one frame only. A
        // timer that is already at zero or below stays untouched.
        if (lastTipTime > 0 && TipLastTime <= 0)
        {
            AppUI.GetWindow<TipsBoxWindow>("").Hide();

            if (roleModel.CurHP == roleModel.FightAttribute.LifeLimit || (shortCutKey != null && shortCutKey.Num == 0))
            {
                TheCharCtr.GetCharStateParams().m_HpRestore = false;
            }
        }

        // True only for a skill used on the ground, with FloatPara 0.
        bool InSkillState = TheCharCtr.GetCharStateParams().m_FloatPara == 0 && TheCharCtr.GetCharStateParams().m_InSkill;


        if (InputManager.HaveInput(InputCode.ShortcutUsed, KeyPressType.Up))
        {
            UseKeyUp = true;
        }

        if (InputManager.HaveInput(InputCode.ShortcutUsed, KeyPressType.Press))
        {
            if (UseKeyUp && ((stateInfo.IsName("StandBy") || stateInfo.IsName("Run")) || InSkillState))
            {
                UseKeyUp = false;

                TipLastTime = 1f;

                if (stateInfo.IsName("Run"))
                {
                    m_CharStatesParams.SetMoving(MoveType.None);
                }

                // Full HP and an empty first slot only show their tips. Otherwise the restore tip
                // shows and m_HpRestore is set, and a grounded skill also switches to
                // Hprestore_start.
                if (roleModel.CurHP == roleModel.FightAttribute.LifeLimit)
                {
                    AppUI.GetWindow<TipsBoxWindow>("").Show(InputCode.None, LLanguageInfo.GetValue("ui_118"), Color.white);
                }
                else if (shortCutKey != null && shortCutKey.Num == 0)
                {
                    AppUI.GetWindow<TipsBoxWindow>("").Show(InputCode.None, LLanguageInfo.GetValue("ui_119"), Color.white);
                }
                else
                {
                    AppUI.GetWindow<TipsBoxWindow>("").Show(InputCode.None, LLanguageInfo.GetValue("ui_120"), Color.white);

                    TheCharCtr.GetCharStateParams().m_HpRestore = true;

                    if (InSkillState == true)
                    {
                        TheCharCtr.PlayAnimator("Hprestore_start");
                    }
                }

            }
        }
        else
        {
            // Any frame without the key held clears the restore, so it lasts only while the key
            // stays down.
            TheCharCtr.GetCharStateParams().m_HpRestore = false;
        }
    }

    /// <summary>
    /// Fixed steps left in the push that follows the end of a climb. Set to 13 when the target
    /// height is passed and to 0 on cancel.
    /// </summary>
    float climbingEndMoveFrameCount;
    /// <summary>
    /// The ledge check runs before the climb step, so a climb that starts in this fixed step is
    /// also advanced in it.
    /// </summary>
    void FixedUpdate()
    {
        if (LGame.IsStop) return;
        if (!LPlayerStatus.GetCurrentPlayer()) return;

        ClimbingStartUpdate();
        ClimbingDoingUpdate();
    }

    float ClimbingLastTime;
    float ClimbingTargetY;
    /// <summary>
    /// Starts a climb when the character touches a wall, is airborne, is not in a skill or climb,
    /// and is past the first six standard frames of Jump1 or Jump2. A 0.3 ray at head height
    /// (1.628) must find nothing on layers 0 and 15. A 1.5 ray cast down from 0.3 ahead must then
    /// hit.
    /// </summary>
    public void ClimbingStartUpdate()
    {
        CharCtr charCtr = GetComponent<CharCtr>();




        if (!charCtr.IsTouchMriiorWall && !GetComponent<CharCtr>().GetCharStateParams().m_IsTouchWall)
        {
            return;
        }

        var animState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        if (animState.IsName("Jump1") || animState.IsName("Jump2"))
        {
            if (animState.length * animState.normalizedTime <= 6 * Utility.GetStandardFrameTime())
            {
                return;
            }
        }



        if (charCtr.GetCharStateParams().m_InSkill) return;
        if (charCtr.GetCharStateParams().m_FloatPara == 0) return;
        if (charCtr.GetCharStateParams().m_InClimbing) return;

        var heightOffset = 1.628f;

        var rayStartPoint = new Vector3(transform.position.x, transform.position.y + heightOffset, transform.position.z);
        var rayDownPoint = new Vector3(charCtr.GetCharStateParams().IsCharForword ? rayStartPoint.x + 0.3f : rayStartPoint.x - 0.3f, rayStartPoint.y, rayStartPoint.z);

        Ray rayForward = new Ray();
        rayForward.origin = rayStartPoint;
        rayForward.direction = charCtr.GetCharStateParams().IsCharForword ? Vector3.right : -Vector3.right;

        if (!Physics.Raycast(rayForward, 0.3f, 1 << 15 | 1 << 0))
        {
            Ray rayDown = new Ray();
            rayDown.origin = rayDownPoint;
            rayDown.direction = Vector3.down;
            RaycastHit hitDown;
            if (Physics.Raycast(rayDown, out hitDown, 1.5f, 1 << 15 | 1 << 0))
            {
                charCtr.GetCharStateParams().m_InClimbing = true;
                charCtr.GetCharStateParams().m_CancelInClimbing = false;

                GetComponent<Rigidbody>().velocity = Vector3.zero;

                var anim = GetComponent<Animator>();
                anim.SetBool("InClimbing", charCtr.GetCharStateParams().m_InClimbing);
                anim.SetBool("CancelInClimbing", charCtr.GetCharStateParams().m_CancelInClimbing);
                // Rising from y to the hit point plus 0.1. With y = 10 and a hit distance of 0.5,
                // ClimbingTargetY is 10 + 1.728 − 0.5 = 11.228 and ClimbingLastTime is 1.228
                // divided by m_ClimbingSpeed.
                ClimbingLastTime = ((heightOffset + 0.1f) - hitDown.distance) / charCtr.GetCharStateParams().m_ClimbingSpeed;
                ClimbingTargetY = transform.position.y + heightOffset + 0.1f - hitDown.distance;
            }
        }
    }

    /// <summary>
    /// Ends or cancels a climb each fixed step. After the climb ends, while the Climbing animation
    /// still plays, each of the 13 counted steps moves the character 0.023 in its facing direction
    /// (0.299 in all) and adds a downward force of 2000.
    /// </summary>
    private void ClimbingDoingUpdate()
    {
        CharCtr charCtr = GetComponent<CharCtr>();
        if (!charCtr.GetCharStateParams().m_InClimbing)
        {
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Climbing"))
            {
                if (climbingEndMoveFrameCount > 0)
                {
                    climbingEndMoveFrameCount--;
                    transform.position = new Vector3(transform.position.x + (charCtr.GetCharStateParams().IsCharForword ? 0.023f : -0.023f), transform.position.y, transform.position.z);
                    GetComponent<Rigidbody>().AddForce(new Vector3(0f, -2000, 0f));
                }
            }

            return;
        }
        ClimbingLastTime -= Time.fixedDeltaTime;
        // While still at or below the target, pressing the facing direction cancels the climb and
        // resets the jump count, and the counter is set to 0 so no push follows. Once above the
        // target, the climb ends normally and the 13-step push begins.
        if (ClimbingTargetY >= transform.position.y)
        {
            if (InputManager.HaveInput(charCtr.GetCharStateParams().IsCharForword ? InputCode.Right : InputCode.Left, KeyPressType.Down))
            {
                charCtr.GetCharStateParams().m_CancelInClimbing = true;
                charCtr.GetCharStateParams().m_InClimbing = false;

                charCtr.GetCharStateParams().m_JumpTimes = 0;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                climbingEndMoveFrameCount = 0f;
            }
        }
        else
        {
            charCtr.GetCharStateParams().m_InClimbing = false;

            charCtr.GetCharStateParams().m_JumpTimes = 0;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            climbingEndMoveFrameCount = 13f;
        }
    }


    private void TestKeyDown(CharInstanceModel charModel)
    {
    }

    /// <summary>
    /// Recharges side weapons each frame outside UI, stop, pause, drama and story. A weapon whose
    /// prop is not found is skipped. With a 5 s cooldown and a maximum of 2 charges, the count goes
    /// 0, 1, 2 at 5 s and 10 s and then holds at 2. Each refill resets the timer to 0, so time past
    /// the cooldown is dropped.
    /// </summary>
    void UpdateOtherWeaponCastTime()
    {
        if (LGame.IsUIOpen || LGame.IsStop || LGame.IsPaused || LGame.InDrama || LGame.InStory)
        {
            return;
        }

        var roleModel = LPlayerStatus.GetCurrentPlayerStatus();

        foreach (var weapon in roleModel.OtherWeaponList)
        {
            var propModel = LBase.Get<EProps>(weapon.PropsID);

            if (propModel != null)
            {
                weapon.CurrentCastTime += Time.deltaTime;

                if (weapon.CurrentCastTime >= propModel.GetMaxCastCoolTime())
                {
                    weapon.CastCount++;
                    weapon.CurrentCastTime = 0;

                    if (weapon.CastCount > propModel.GetMaxCastCount())
                    {
                        weapon.CastCount = propModel.GetMaxCastCount();
                    }
                }
            }
        }
    }

    /// <summary>
    /// While an attack key is held under OverPotentialEnergy, OtherCritNumber becomes 3 only if
    /// more than 300 frames have passed since the previous frame with an attack held. The frame is
    /// stored on every held frame, so a long hold does not trigger it again.
    /// </summary>
    void UpdateCheckUseMainWeapon()
    {
        if (InputManager.HaveInput(InputCode.Attack1, KeyPressType.Press) || InputManager.HaveInput(InputCode.Attack2, KeyPressType.Press))
        {
            if(GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.OverPotentialEnergy))
            {
                if(Time.frameCount-LastUseMainWeaponFramesNum> 10 * 30)
                {
                    OtherCritNumber = 3;
                }
            }

            LastUseMainWeaponFramesNum = Time.frameCount;
        }
    }

    /// <summary>
    /// Adds a command to the input system. It shows up in GetCurrentCommandItems for Update to
    /// route.
    /// </summary>
    public void SetCurrentKeyCode(int keyCode)
    {
        skillKeyInputSystem.AddCommandItem(keyCode);
    }

    /// <summary>
    /// Overwrites the remaining disable time rather than adding to it.
    /// </summary>
    public void AddControlDisable(float time)
    {
        gameObject.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = time;
    }

    /// <summary>
    /// Sets _GlowColor on the second material of the SkinnedMeshRenderer on the child "Object012".
    /// It skips the work when the colour is already applied. CurrentClothesColor is updated only on
    /// success, so a failed call is tried again on the next one.
    /// </summary>
    public void GenieDressup(CharInstanceModel charModel)
    {
        if (CurrentClothesColor.Equals(charModel.ClothesColor))
            return;

        Transform childTransform = gameObject.transform.Find("Object012");
        if (childTransform == null)
        {
            Debug.Log("can not find 'Object012' in Player Children,GenieDressup Failured!");
            return;
        }
        GameObject child = childTransform.gameObject;
        if (child == null)
        {
            Debug.Log("can not find 'Object012' in Player Children,GenieDressup Failured!");
            return;
        }
        SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();
        if (smr == null || smr.materials.Length <= 1)
        {
            Debug.Log("can not find SkinnedMeshRenderer materials in Player,GenieDressup Failured!");
            return;
        }
        Material material = smr.materials[1];
        CurrentClothesColor = charModel.ClothesColor;
        material.SetColor("_GlowColor", CurrentClothesColor);
    }




    public GameObject GetRobotBall()
    {
        return robatBall;
    }

    /// <summary>
    /// A non-null ball replaces the stored one first. Then the stored ball, if any, is shown or
    /// hidden, so ActiveRobotBall(false) hides the existing ball.
    /// </summary>
    public void ActiveRobotBall(bool isActive = true, UnityEngine.GameObject ball = null)
    {
        if (ball != null)
            robatBall = ball;
        if (robatBall != null)
            robatBall.SetActive(isActive);
    }

    /// <summary>
    /// Drop-through. One ray on layer 16 and one on layer 0 are cast down 50 units from one unit
    /// above the feet. When IsDownJump is true, the layer-16 collider's parent is the layer-0
    /// collider's object, and no skill is running, collisions with that ground object are ignored,
    /// landing is ignored for 0.2 s, and gravity is turned on.
    /// </summary>
    public void DealDownJump(bool IsDownJump)
    {
        //——模拟b向下发射射线
        Vector3 rayDownDic = new Vector3(0, -1.0f, 0);
        float raylength = 50.0f;
        bool isHitDown = Physics.Raycast(gameObject.transform.position + new Vector3(0, 1, 0), rayDownDic, out hit, raylength, 1 << 16);

        Vector3 rayEndPos = new Vector3(0, -1 * raylength, 0) + gameObject.transform.position;
        Debug.DrawLine(gameObject.transform.position, rayEndPos);
        if (isHitDown) //射线检测击中了 b
        {
            RaycastHit hitDown;
            bool isHitGround = Physics.Raycast(gameObject.transform.position + new Vector3(0, 1, 0), rayDownDic, out hitDown, raylength, 1 << 0);
            if (IsDownJump)
            {
                if (isHitGround && hit.collider.gameObject.transform.parent == hitDown.collider.gameObject.transform)
                {
                    if (!m_CharStatesParams.m_InSkill)
                    {
                        Utility.PhysicsIgnoreCollosion(gameObject, hitDown.collider.gameObject, true);

                        m_CharStatesParams.m_LastIgloreLandingTime = 0.2f;
                        GetComponent<CharCtr>().SetUseGravity(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the first-mirror-wall guide unless LGuide.IsGuide reports it. Tagged walls are cached
    /// on a call that finds the list empty, so a scene without any is searched again on every call.
    /// The loop stops at the first wall for which MeetGuide returns true.
    /// </summary>
    public void CheckMirrorWallGuide()
    {
        if (LGuide.IsGuide("FirstMeetMirrorWall")) return;

        if (MirrorWallObjList.Count == 0)
        {
            var mirrorWalls = GameObject.FindGameObjectsWithTag("MirrorWall");
            for (int i = 0; i < mirrorWalls.Length; i++)
            {
                MirrorWallObjList.Add(mirrorWalls[i]);
            }
        }

        for (int i = 0; i < MirrorWallObjList.Count; i++)
        {
            if (LGuide.MeetGuide(MirrorWallObjList[i], "FirstMeetMirrorWall", LLanguageInfo.GetValue("FirstMeetMirrorWall")))
            {
                break;
            }
        }
    }


    /// <summary>
    /// Stores the frame so that Update waits two frames before calling ChangeToSelfController.
    /// </summary>
    public void OnEnable()
    {
        EnableFrame = Time.frameCount;
    }


    /// <summary>
    /// Finds the nearest PropsTrigger strictly within 0.6, with the limit shrinking as closer ones
    /// are found. With props at 0.5 and 0.3, the one at 0.3 wins; one at exactly 0.6 is ignored. A
    /// manual-pickup prop opens the info window, and an auto-pickup prop hides both windows. With
    /// nothing near, the windows are hidden only if the info window is active.
    /// </summary>
    private void CheckRecentProps()
    {
        if (AppUI.Instance == null)
        {
            return;
        }

        var lastDistance = 0.6f;
        PropsTrigger currentProps = null;

        foreach (var props in PropsTrigger.AllPropsTrigger)
        {
            var distance = Vector3.Distance(gameObject.transform.position, props.gameObject.transform.position);
            if (distance < lastDistance)
            {
                lastDistance = distance;
                currentProps = props;
            }
        }

        if (currentProps != null)
        {
            var propModel = LBase.Get<EProps>(currentProps.PropsID);
            if (!propModel.IsAutoPickup)
            {
                AppUI.GetWindow<PropInfoBoxWindow>("").ShowProps(currentProps.gameObject, currentProps.PropsID);
            }
            else
            {
                AppUI.GetWindow<PropInfoBoxWindow>("").Hide();
                AppUI.GetWindow<TipsBoxWindow>("").Hide();
            }
        }
        else
        {
            if (AppUI.GetWindow<PropInfoBoxWindow>("").gameObject.activeInHierarchy)
            {
                AppUI.GetWindow<PropInfoBoxWindow>("").Hide();

                AppUI.GetWindow<TipsBoxWindow>("").Hide();
            }
        }
    }

    /// <summary>
    /// Stops left and right input from turning the character until ExitBridge is called.
    /// </summary>
    public void EnterBridge()
    {
        changForwad = false;
    }

    public void ExitBridge()
    {
        changForwad = true;
    }

    /// <summary>
    /// Ground jump used from the disabled-or-feared path in Update. Unlike the jump block in
    /// Update, it does not test m_IsDisable. It also refuses while touching a wall or climbing, and
    /// it plays Jump1 even from Float.
    /// </summary>
    private void JumpFromLanding()
    {
        var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        if (InputManager.HaveInput(InputCode.Jump, KeyPressType.Down) && !InputManager.HaveInput(InputCode.Down, KeyPressType.Press) && !m_CharStatesParams.m_IsWalk
            && !stateInfo.IsName("Getup") && !stateInfo.IsName("Knockdown") && !stateInfo.IsName("Ukemi") && !m_CharStatesParams.m_bLastFreamBound && !m_CharStatesParams.m_IsTouchWall
            && !m_CharStatesParams.m_InClimbing && m_CharStatesParams.m_JumpTimes == 0 && m_CharStatesParams.m_FloatPara == 0 &&
                    !stateInfo.IsName("Jump1") && !stateInfo.IsName("Jump2") &&
                    !stateInfo.IsName("Jump3") && !stateInfo.IsName("Jump4"))
        {
            if (m_CharStatesParams.m_InSkill)
            {
                TheSkillCtr.OnSkillEnds(null, isDestory: true);
            }

            m_CharStatesParams.SetJumping(true);
            m_CharStatesParams.m_JumpTimes++;

            TheCharCtr.InitJumpState();

            TheCharCtr.CancelForceMove();

            m_CharStatesParams.m_LastIgloreLandingTime = TheCharCtr.m_IgloreLandingTime;

            if (m_CharStatesParams.m_IsMoving)
            {
                gameObject.GetComponent<Animator>().Play("Jump2", 0, 0f);
            }
            else
            {
                gameObject.GetComponent<Animator>().Play("Jump1", 0, 0f);
            }

        }
    }
}
