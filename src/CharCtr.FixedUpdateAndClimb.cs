/*
 * Runs one physics step of a side-scrolling character and decides its velocity, gravity and
 * collider for that step. FixedUpdate exits early when the game is stopped, when no current player
 * with a CharInstanceModel exists, or when the character is static. Otherwise it counts down the
 * state timers, regenerates MP and HP, and resolves ladder and edge-hold state from the climb
 * triggers and upward raycasts. It then writes velocity in a fixed order: ground run/walk, box
 * push/pull, ladder, air steering, stop rules, wall handling, gravity and stairs. Each later write
 * overrides earlier ones. ForceSetClimbTarget pins the right hand to a grabbed edge, FinishRunTurn
 * closes a turn animation, and SetTouchPlatform reparents the character onto moving platforms.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
using UnityEngine;

/// <summary>
/// 角色控制器
/// </summary>
public partial class CharCtr : MonoBehaviour
{
    /// <summary>
    /// Velocity is assigned by many blocks in sequence, so reordering them changes which rule wins;
    /// the stairs override and the AI collision-mode choice come last on purpose.
    /// </summary>
    void FixedUpdate()
    {
        // While LGame.IsStop is set no timer in this method ticks, so all countdowns pause with
        // the game.
        if (LGame.IsStop)
        {
            return;
        }
        // The current player must exist and carry a CharInstanceModel even when this controller
        // drives a non-player character; otherwise nothing below runs.
        if (!LPlayerStatus.GetCurrentPlayer())
        {
            return;
        }
        if (!LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>())
        {
            return;
        }
        //更新跳跃功能
        UpdateJump();
        // Non-player characters also wait while SharedBattleCtr.FixWaitTime is positive, but
        // UpdateJump above has already run for them in that step.
        if (gameObject.tag != "Player")
        {
            if (SharedBattleCtr.FixWaitTime > 0)
            {
                return;
            }
        }

        Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();

        // Static characters still ran UpdateJump, but skip every timer, regeneration and velocity
        // rule below.
        if (IsStatic)
        {
            return;
        }
        // The rigidbody's own gravity is cleared every step; gravity for the step is then settled
        // by the SetUseGravity calls and the UseGravity call near the end.
        rigidbody.useGravity = false;
        Animator animator = gameObject.GetComponent<Animator>();
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        float deltaTime = Time.deltaTime;
        // Timers count in deltaTime divided by the time scale; e.g. a 0.02 step at scale 0.5 takes
        // 0.04 off each timer.
        deltaTime /= GetTimeScale();
        //移动处理
        var oldXTime = m_CharStatesParams.MoveState.MoveXTime;
        var oldYTime = m_CharStatesParams.MoveState.MoveYTime;
        m_CharStatesParams.MoveState.MoveXTime -= deltaTime;
        // Clamping at 0 makes the end test below (old > 0, new == 0) true in exactly one step per
        // move.
        m_CharStatesParams.MoveState.MoveXTime = Mathf.Max(0, m_CharStatesParams.MoveState.MoveXTime);
        m_CharStatesParams.MoveState.MoveYTime -= deltaTime;
        m_CharStatesParams.MoveState.MoveYTime = Mathf.Max(0, m_CharStatesParams.MoveState.MoveYTime);
        // When an X move ends, the position is advanced by velocity.x times the remaining slice
        // oldXTime before the velocity is cleared; e.g. velocity.x 5 and 0.01 left gives a 0.05
        // push.
        if (oldXTime > 0 && m_CharStatesParams.MoveState.MoveXTime == 0)
        {
            //一个X方向移动结束
            var changeXDis = rigidbody.velocity.x * (oldXTime - 0);
            gameObject.transform.position = new Vector3(gameObject.transform.position.x + changeXDis, gameObject.transform.position.y, gameObject.transform.position.z);
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, rigidbody.velocity.z);
            // Gravity returns only when no move state of either axis remains and a skill is
            // running; outside skills the gravity block further down decides.
            if (!m_CharStatesParams.MoveState.HaveMoveState() && m_CharStatesParams.m_InSkill)
            {
                //X无任何移动状态且再技能中,角色需要恢复重力使受重力支配
                SetUseGravity(true);
            }
        }
        // A finished Y move only clears vertical velocity; unlike X, there is no leftover position
        // correction.
        if (oldYTime > 0 && m_CharStatesParams.MoveState.MoveYTime == 0)
        {
            //一个Y方向移动结束
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
            if (!m_CharStatesParams.MoveState.HaveMoveState() && m_CharStatesParams.m_InSkill)
            {
                //Y无任何移动状态且再技能中,角色需要恢复重力使受重力支配
                SetUseGravity(true);
            }
        }
        //跳跃停顿状态处理
        m_CharStatesParams.m_BoundFloatLastTime -= deltaTime;
        // These timers floor at -1 and are read as active only while above 0, so expired values
        // stay negative instead of drifting further down.
        m_CharStatesParams.m_BoundFloatLastTime = Mathf.Max(-1, m_CharStatesParams.m_BoundFloatLastTime);

        //人物方位锁定
        m_CharStatesParams.m_ForbidChangeForwardTime -= deltaTime;
        m_CharStatesParams.m_ForbidChangeForwardTime = Mathf.Max(-1, m_CharStatesParams.m_ForbidChangeForwardTime);

        //人物动作禁用剩余时间控制
        m_CharStatesParams.m_DisableLastTime -= deltaTime;
        // The disable timer floors at 0 instead, and m_IsDisable is derived from it each step.
        m_CharStatesParams.m_DisableLastTime = Mathf.Max(0, m_CharStatesParams.m_DisableLastTime);

        //牵手状态持续剩余时间控制
        m_CharStatesParams.m_HoldEdgeLastTime -= deltaTime;
        m_CharStatesParams.m_HoldEdgeLastTime = Mathf.Max(-1, m_CharStatesParams.m_HoldEdgeLastTime);

        if (m_CharStatesParams.m_DisableLastTime > 0)
            m_CharStatesParams.m_IsDisable = true;
        else
            m_CharStatesParams.m_IsDisable = false;
        //回复MP处理
        CharInstanceModel InstanceModel = gameObject.GetComponent<CharInstanceModel>();
        // MP grows by EnergyRevertSpeed on every physics step, not per second, while HP is
        // positive, outside the CS_Lachesis_10091 state and without the ERChangeIntoLR status.
        if (InstanceModel.RoleStatus.CurHP > 0)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("CS_Lachesis_10091"))
            {
                if (!InstanceModel.IsHaveCurrentStatus(StatusFuncType.ERChangeIntoLR))
                {
                    InstanceModel.RoleStatus.CurMP += InstanceModel.RoleStatus.FightAttribute.EnergyRevertSpeed;
                    // The result is clamped to 0..EnergyLimit; e.g. CurMP 98, speed 5, limit 100
                    // gives 100.
                    InstanceModel.RoleStatus.CurMP = Mathf.Min((float)(InstanceModel.RoleStatus.CurMP), (float)InstanceModel.RoleStatus.FightAttribute.EnergyLimit);
                    InstanceModel.RoleStatus.CurMP = Mathf.Max((float)(InstanceModel.RoleStatus.CurMP), 0f);
                }
            }
        }
        //回复HP处理
        if (m_CharStatesParams.m_LastLifeAddInterval <= 0 && InstanceModel.RoleStatus.CurHP > 0)//死了就不再加了
        {
            // HP ticks only when m_LastLifeAddInterval is at or below 0; ERChangeIntoLR adds 15 on
            // top, e.g. LifeRevertSpeed 10 gives 25, and the int cast truncates fractions.
            if (InstanceModel.IsHaveCurrentStatus(StatusFuncType.ERChangeIntoLR))
            {
                InstanceModel.RoleStatus.AddCurHP((int)(InstanceModel.RoleStatus.FightAttribute.LifeRevertSpeed + 15));
            }
            else
            {
                InstanceModel.RoleStatus.AddCurHP((int)(InstanceModel.RoleStatus.FightAttribute.LifeRevertSpeed));
            }

            // The interval is reset to LConfig.LifeRecoverDeltaTime but is not counted down
            // anywhere in this method.
            m_CharStatesParams.m_LastLifeAddInterval = LConfig.LifeRecoverDeltaTime;
        }

        // Both climb triggers touching and no skill means the character is on a ladder; the three
        // branches after it cover the partial and empty trigger cases.
        if (m_CharStatesParams.m_ClimbTriggerState[0] == true && m_CharStatesParams.m_ClimbTriggerState[1] == true && (!m_CharStatesParams.m_InSkill))
        {
            if (CurrentLadder != null)
            {
                //校正角色位置
                if (m_CharStatesParams.IsCharForword && CurrentLadder.transform.position.x > this.transform.position.x)
                {
                    // Facing forward with the ladder to the right, the character is placed so its
                    // collider's right edge meets the ladder's left face; e.g. ladder x 10, scale
                    // 1, collider width 0.6 gives 9.2.
                    var posX = CurrentLadder.transform.position.x - CurrentLadder.transform.localScale.x / 2 - this.GetComponent<BoxCollider>().size.x * 0.5f;
                    this.transform.position = new Vector3(posX, this.transform.position.y, this.transform.position.z);
                }
                if (!m_CharStatesParams.IsCharForword && CurrentLadder.transform.position.x < this.transform.position.x)
                {
                    // The mirror case puts the collider's left edge on the ladder's right face;
                    // the ladder's width is taken from its localScale.x.
                    var posX = CurrentLadder.transform.position.x + CurrentLadder.transform.localScale.x / 2 + this.GetComponent<BoxCollider>().size.x * 0.5f;
                    this.transform.position = new Vector3(posX, this.transform.position.y, this.transform.position.z);
                }
            }

            if (m_CharStatesParams.IsCharForword)     //往前进入爬梯
            {
                // m_ClimbingPara records the entry direction, 1 for forward and 2 for backward; 0
                // everywhere else means not climbing.
                m_CharStatesParams.m_ClimbingPara = 1;
            }
            else
            {
                m_CharStatesParams.m_ClimbingPara = 2;
            }
            m_CharStatesParams.m_ClimbEnd = 0;
        }
        else if (m_CharStatesParams.m_ClimbTriggerState[0] == false && m_CharStatesParams.m_ClimbTriggerState[1] == true && (!m_CharStatesParams.m_InSkill))//离开楼梯,但是还在楼梯上方
        {
            //如果射线检测到ClimbA上方还有梯子,则维持在此状态.否则取消此状态,并播放Climb结束

            Ray rayU = new Ray();//检测上方梯子的射线,可以设定长度
            // A 2.5-unit ray straight up, masked to layers 0 and 13, keeps the climb going while
            // something is above; with no hit, climbing stops and m_ClimbEnd is set to 1.
            rayU.direction = Vector3.up;
            rayU.origin = gameObject.transform.position;
            float myDistance = 2.5f;
            if (!Physics.Raycast(rayU, myDistance, (1 << 13) | 1))
            {
                m_CharStatesParams.m_ClimbingPara = 0;
                m_CharStatesParams.m_ClimbMovingPara = 0;
                m_CharStatesParams.m_ClimbEnd = 1;
            }
        }
        else if (m_CharStatesParams.m_ClimbTriggerState[0] == true && m_CharStatesParams.m_ClimbTriggerState[1] == false && (!m_CharStatesParams.m_InSkill))//离开楼梯,在楼梯下方
        {
            // Leaving below the ladder ends climbing without setting m_ClimbEnd.
            m_CharStatesParams.m_ClimbingPara = 0;
            m_CharStatesParams.m_ClimbMovingPara = 0;
            m_CharStatesParams.m_ClimbEnd = 0;
        }
        else
        {
            m_CharStatesParams.m_ClimbingPara = 0;
            m_CharStatesParams.m_ClimbMovingPara = 0;
            m_CharStatesParams.m_ClimbEnd = 0;
        }
        //持捐状态判定位置校正
        if (m_CharStatesParams.m_IsHoldingEdge && m_CharStatesParams.m_ClimbingPara == 0)
        {
            // An edge hold not on a ladder re-snaps the hand to the edge every step, except while
            // the ClimbEnd animation plays.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd"))
            {
                ForceSetClimbTarget();
            }
        }
        //持捐判定:横杆(Y轴射线检测打中即可持抽)
        if (m_CharStatesParams.m_IsHoldingEdge && m_CharStatesParams.m_ClimbingPara == 0)
        {
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd"))
            {
                // The release ray starts 0.5 behind the facing direction from the freshly snapped
                // position; any hit within 2.5 above on layers 0 or 13 drops the hold.
                Ray rayU = new Ray();//检测上方梯子的射线,可以设定长度
                rayU.direction = Vector3.up;
                if (m_CharStatesParams.IsCharForword)
                {
                    rayU.origin = gameObject.transform.position - new Vector3(0.5f, 0, 0);
                }
                else
                {
                    rayU.origin = gameObject.transform.position + new Vector3(0.5f, 0, 0);
                }

                float myDistance = 2.5f;
                if (Physics.Raycast(rayU, myDistance, (1 << 13) | 1))
                {
                    m_CharStatesParams.m_IsHoldingEdge = false;
                }
            }
        }
        //角色物理效果处理
        if (!m_CharStatesParams.m_InSkill)
        {
            // Outside skills, ladders and edge holds disable gravity (an edge hold also freezes
            // velocity); an active float timer or m_IsGravity also disables it; otherwise gravity
            // is on.
            if (m_CharStatesParams.m_ClimbingPara > 0 || m_CharStatesParams.m_IsHoldingEdge)
            {
                SetUseGravity(false);
                if (m_CharStatesParams.m_IsHoldingEdge)
                {
                    rigidbody.velocity = Vector3.zero;
                }
            }
            else if (m_CharStatesParams.m_BoundFloatLastTime > 0 || m_CharStatesParams.m_IsGravity)
            {
                SetUseGravity(false);
            }
            else
            {
                SetUseGravity(true);
            }
        }
        //碰撞框处理
        if (gameObject.tag.CompareTo("Player") == 0 &&
            (animator.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdownEnd") ||
            animator.GetCurrentAnimatorStateInfo(0).IsName("BoundFloat") ||
            animator.GetCurrentAnimatorStateInfo(0).IsName("CS_Squat_60021") ||
            animator.GetCurrentAnimatorStateInfo(0).IsName("CS_Squat_60022") ||
            animator.GetCurrentAnimatorStateInfo(0).IsName("CS_Lachesis_70011") ||
            animator.GetCurrentAnimatorStateInfo(0).IsName("Getup") ||
            (animator.GetCurrentAnimatorStateInfo(0).IsName("StandBy") && m_CharStatesParams.StandbyState == 1) ||
            BoundingBoxChangeLastTime > 0))
        {
            //方便角色闪躲体小防御,默认正常
            if (BoundingBoxChangeLastTime > 0)
            {
                // For the player in the listed low poses, or while BoundingBoxChangeLastTime is
                // positive, the collider height shrinks to BoundingBoxChangeHeight or to 0.8.
                bc.size = new Vector3(m_CharNormalColliderSize.x, BoundingBoxChangeHeight, m_CharNormalColliderSize.z);
            }
            else
            {
                float defaultHeight = 0.8f;
                bc.size = new Vector3(m_CharNormalColliderSize.x, defaultHeight, m_CharNormalColliderSize.z);
            }
            // The centre drops by half the height lost so the bottom stays put; e.g. centre 0.9,
            // height 1.8 shrunk to 0.8 gives centre 0.4, bottom still 0.
            float newCenterPosY = m_CharNormalColliderCenter.y - (m_CharNormalColliderSize.y - bc.size.y) * 0.5f;
            bc.center = new Vector3(m_CharNormalColliderCenter.x, newCenterPosY, m_CharNormalColliderCenter.z);

        }
        else
        {
            // Only this branch restores the normal collider and resets the touch-wall trigger
            // centre.
            bc.center = m_CharNormalColliderCenter;
            bc.size = m_CharNormalColliderSize;
            var touchTrigger = gameObject.GetComponentInChildren<TouchWallTriggerCtr>();
            if (touchTrigger != null)
            {
                touchTrigger.gameObject.GetComponent<BoxCollider>().center = m_CharTouchWallColliderCenter;
            }
        }

        //角色移动动作处理
        bool isPushingInAction = false;    //正户推箱子的动作中

        //当角色未进入技能动作中时,玩家控制输入会生效
        if (!m_CharStatesParams.m_InSkill)
        {
            //移动中设置水平速度
            if (m_CharStatesParams.m_IsMoving)
            {
                // Ground speed is applied only in the listed locomotion states and when none of
                // the blocking states, clips or flags below hold; the speed value is divided by
                // 461 to get velocity.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Run") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("Walk") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("StandBy") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("Climbing") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("RunStop") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("Landing2") ||
                    animator.GetCurrentAnimatorStateInfo(0).IsName("Sprint")
                    )
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("RunTurn") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("Jump3") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdown") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("Knockdown") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("Getup") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("Born") &&
                        !m_CharStatesParams.m_IsDisable &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("PushPara") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("Landing1") &&
                        !animator.GetCurrentAnimatorStateInfo(0).IsName("BoundFloat") &&
                        !GetCurrentPlayingAnimationClip().Contains("Knockback") &&
                        !GetCurrentPlayingAnimationClip().Contains("Knockdown") &&
                        !GetCurrentPlayingAnimationClip().Contains("Interupt") &&
                        !GetCurrentPlayingAnimationClip().Contains("JumpCrushWall") &&
                        !GetCurrentPlayingAnimationClip().Contains("JumpFromWall") &&
                        !m_CharStatesParams.TimeOut &&
                        !InNPCStandByState &&
                        !isPlayRurnTurn())
                    {
                        // Forward means +x; walk or run speed is chosen by m_IsWalk, and only
                        // velocity.x is replaced.
                        if (m_CharStatesParams.IsCharForword)
                        {
                            if (m_CharStatesParams.m_IsWalk)
                            {
                                rigidbody.velocity = new Vector3(GetWalkSpeed() / 461.0f, rigidbody.velocity.y, rigidbody.velocity.z);
                            }
                            else
                            {
                                rigidbody.velocity = new Vector3(GetMoveSpeed() / 461.0f, rigidbody.velocity.y, rigidbody.velocity.z);
                            }
                        }
                        else if (m_CharStatesParams.m_IsWalk)
                        {
                            rigidbody.velocity = new Vector3(-1.0f * GetWalkSpeed() / 461.0f, rigidbody.velocity.y, rigidbody.velocity.z);
                        }
                        else
                        {
                            rigidbody.velocity = new Vector3(-1.0f * GetMoveSpeed() / 461.0f, rigidbody.velocity.y, rigidbody.velocity.z);
                        }
                        // For the player the horizontal speed is divided by the time scale once
                        // more; other characters keep the raw value.
                        if (gameObject.tag == "Player")
                        {
                            rigidbody.velocity = new Vector3(rigidbody.velocity.x / GetTimeScale(), rigidbody.velocity.y, rigidbody.velocity.z);
                        }
                    }
                }

            }


            // Box handling needs MoveBoxPrepare == 1 and a PullBox or PushBox state;
            // isPushingInAction then keeps the idle full-stop block below from zeroing velocity.
            if (m_CharStatesParams.MoveBoxPrepare == 1 && (animator.GetCurrentAnimatorStateInfo(0).IsName("PullBox") || animator.GetCurrentAnimatorStateInfo(0).IsName("PushBox")))
            {
                isPushingInAction = true;

                // && binds tighter than ||, so this reads (forward and PushBox) or (backward and
                // PullBox); both move the character toward +x.
                if (m_CharStatesParams.IsCharForword && animator.GetCurrentAnimatorStateInfo(0).IsName("PushBox") || !m_CharStatesParams.IsCharForword && animator.GetCurrentAnimatorStateInfo(0).IsName("PullBox"))
                {
                    // Assigning this vector also zeroes the character's y and z velocity during
                    // push/pull.
                    Vector3 pushingForceVector = new Vector3(GetPushPullSpeed() / 461.0f, 0, 0);
                    Vector3 walkingForceVector = new Vector3(GetWalkSpeed() / 461.0f, 0, 0);
                    rigidbody.velocity = pushingForceVector;
                    if (NearMoveBox != null)
                    {
                        //向右推
                        if (m_CharStatesParams.MoveBoxPrepare == 1)
                        {
                            if (m_CharStatesParams.IsCharForword && animator.GetCurrentAnimatorStateInfo(0).IsName("PushBox"))
                            {
                                // A pushed box gets the same velocity as the character.
                                NearMoveBox.GetComponent<Rigidbody>().velocity = pushingForceVector;
                            }
                            else
                            {
                                // A pulled box follows at walk speed only if the character moved
                                // more than 0.01 in x since CharPreXPosition, which is updated
                                // only then; otherwise the box stops.
                                if (Mathf.Abs(this.transform.position.x - this.CharPreXPosition) > 0.01f)//noSkill检查位移
                                {
                                    //跟着走
                                    NearMoveBox.GetComponent<Rigidbody>().velocity = walkingForceVector;
                                    this.CharPreXPosition = this.transform.position.x;
                                }
                                else
                                {
                                    NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                                }
                            }
                        }
                        else
                        {
                            NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        }


                        // If the box reports a collision with a character, it is stopped after all
                        // the assignments above.
                        if (NearMoveBox.GetComponent<MoveBoxObj>().CheckCollisionChar())
                        {
                            NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        }
                    }
                }
                else
                {
                    // Mirror of the branch above with every speed negated, for movement toward -x.
                    Vector3 pushingForceVector = new Vector3(-1.0f * GetPushPullSpeed() / 461.0f, 0, 0);
                    Vector3 walkingForceVector = new Vector3(-1.0f * GetWalkSpeed() / 461.0f, 0, 0);
                    rigidbody.velocity = pushingForceVector;
                    if (NearMoveBox != null)
                    {
                        //向右推
                        if (m_CharStatesParams.MoveBoxPrepare == 1)
                        {

                            if (m_CharStatesParams.IsCharForword && animator.GetCurrentAnimatorStateInfo(0).IsName("PullBox"))
                            {
                                if (Mathf.Abs(this.transform.position.x - this.CharPreXPosition) > 0.01f)//noSkill检查位移
                                {
                                    //跟着走
                                    NearMoveBox.GetComponent<Rigidbody>().velocity = walkingForceVector;
                                    this.CharPreXPosition = this.transform.position.x;
                                }
                                else
                                {
                                    NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                                }
                            }
                            else
                            {
                                NearMoveBox.GetComponent<Rigidbody>().velocity = pushingForceVector;
                            }
                        }
                        else
                        {
                            NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        }


                        if (NearMoveBox.GetComponent<MoveBoxObj>().CheckCollisionChar())
                        {
                            NearMoveBox.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        }
                    }
                }
            }
            else
            {
                // PushPara without an active box action holds the character still.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("PushPara"))
                {
                    rigidbody.velocity = Vector3.zero;
                }
            }


            // On a ladder, the sign of m_ClimbMovingPara selects up or down at m_ClimbForce
            // divided by the time scale; x and z end at 0 because velocity is zeroed first.
            if (m_CharStatesParams.m_ClimbingPara > 0)
            {
                if (m_CharStatesParams.m_ClimbMovingPara != 0)
                {
                    if (m_CharStatesParams.m_ClimbMovingPara > 0)
                    {

                        rigidbody.velocity = Vector3.zero;
                        rigidbody.velocity = new Vector3(rigidbody.velocity.x, m_ClimbForce / GetTimeScale(), rigidbody.velocity.z);
                    }
                    else
                    {
                        rigidbody.velocity = Vector3.zero;
                        rigidbody.velocity = new Vector3(rigidbody.velocity.x, -m_ClimbForce / GetTimeScale(), rigidbody.velocity.z);
                    }

                }
                else
                {
                    rigidbody.velocity = Vector3.zero;
                }
            }

            //完全静止处理
            //从墙上往下跳状态处理
            bool changeCharFwd = (m_CharStatesParams.m_LastClimbCharForword != m_CharStatesParams.IsCharForword);

            //A判断跳起状态.按下判定 
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("JumpFromWall"))
                jumpFrmWallEndFrameCount = Time.frameCount;

            // jumpFrmWallEndFrameCount keeps the last frame spent in JumpFromWall and is pushed to
            // -100 once grounded (m_FloatPara 0), so the 60-frame window below is already expired
            // on the ground.
            if (m_CharStatesParams.m_FloatPara == 0)
                jumpFrmWallEndFrameCount = -100;
            // Air steering is blocked for 60 frames after a wall jump if facing differs from
            // m_LastClimbCharForword, unless m_JumpFloatMoveTrun is set; passing sets that flag,
            // and this method never clears it.
            if (!(Time.frameCount - jumpFrmWallEndFrameCount < 60 && changeCharFwd) || GetCharStateParams().m_JumpFloatMoveTrun)
            {
                GetCharStateParams().m_JumpFloatMoveTrun = true;
                // Releasing input after air steering in the previous step zeroes x and z, keeping
                // y.
                if (oldIsMoving && !m_CharStatesParams.m_IsMoving && justIsLeftOrRightMove)
                {
                    rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
                }
                oldIsMoving = m_CharStatesParams.m_IsMoving;
                justIsLeftOrRightMove = false;
                //空中左右移动
                if (m_CharStatesParams.m_IsMoving && m_CharStatesParams.m_FloatPara > 0 && !m_CharStatesParams.m_InSkill && !m_CharStatesParams.m_IsDisable && m_CharStatesParams.m_ClimbingPara == 0 &&
                    !animator.GetCurrentAnimatorStateInfo(0).IsName("ClimbEnd") &&
                    !animator.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdown") &&
                    !animator.GetCurrentAnimatorStateInfo(0).IsName("BoundFloat") &&
                    (GetCurrentPlayingAnimationClip().Contains("Jump") || animator.GetCurrentAnimatorStateInfo(0).IsName("Float")) &&
                    !m_CharStatesParams.m_LandingCharPart)
                {
                    // Air steering runs while moving and airborne in a Jump clip or the Float
                    // state; it forces z to 0 and divides by the time scale once.
                    justIsLeftOrRightMove = true;
                    if (m_CharStatesParams.IsCharForword)
                    {
                        rigidbody.velocity = new Vector3(GetMoveSpeed() / 461.0f / GetTimeScale(), rigidbody.velocity.y, 0);
                    }
                    else
                    {
                        rigidbody.velocity = new Vector3(-GetMoveSpeed() / 461.0f / GetTimeScale(), rigidbody.velocity.y, 0);
                    }
                }
            }
        }
        //A另一部分
        if (!m_CharStatesParams.MoveState.HaveMoveState() && !m_CharStatesParams.m_IsMoving && m_CharStatesParams.m_FloatPara == 0 && !m_CharStatesParams.m_InSkill && !m_CharStatesParams.m_IsDisable && m_CharStatesParams.m_LastIgloreLandingTime < 0 && !isPushingInAction && m_CharStatesParams.m_ClimbingPara == 0)
        {
            // Idle, grounded, not disabled, no skill, box action, climb or move state, and
            // m_LastIgloreLandingTime negative: the character is stopped and gravity is off.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            //玩家实施杀招的情况下不受重力影响
            SetUseGravity(false);
        }
        // These checks compare the clip name exactly, unlike the Contains tests above.
        string curAniName = GetCurrentPlayingAnimationClip();
        //出于Getup和倒地动作中无法控制角色,故设置静止
        if (curAniName == "Getup" || (curAniName == "Knockdown" && m_CharStatesParams.m_FloatPara == 0))
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            //玩家实施杀招的情况下不受重力影响
            SetUseGravity(false);
        }
        //E角色静止模式
        if (m_CharStatesParams.m_FloatPara == 0 && m_CharStatesParams.m_InSkill && !m_CharStatesParams.MoveState.HaveMoveState() && m_CharStatesParams.m_LastIgloreLandingTime < 0)
        {
            // A grounded skill with no move state also freezes the character, so skill poses hold
            // position.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            //玩家实施杀招的情况下不受重力影响
            SetUseGravity(false);
        }

        //BGetUp起身之前的瞬时速度停滞
        if (m_CharStatesParams.m_FloatPara == 0 && animator.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdownEnd"))
        {
            // FloatKnockdownEnd on the ground stops motion before getting up.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        // Stop, frozen or sleep flags from the last frame override all velocity set so far.
        if (m_CharStatesParams.bLastFreamStop || m_CharStatesParams.bLastFreamFrozen || m_CharStatesParams.m_bSleepStatus)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            this.SetUseGravity(false);
        }

        //右墙取消
        if (m_IsTouchWallCancelMove)
        {
            //如果是空中,则夹着墙X归0.如果是站立撞墙则不考虑
            if (m_CharStatesParams.MoveState.HaveMoveXState())
            {
                // Touching a wall during an X move with positive MoveXDistance zeroes horizontal
                // velocity and skips ForceMove; every other case calls ForceMove.
                if (m_CharStatesParams.MoveState.MoveXDistance > 0)
                {
                    rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, rigidbody.velocity.z);
                }
                else
                {
                    ForceMove();
                }
            }
            else
            {
                ForceMove();
            }
        }
        else
        {
            ForceMove();
        }

        // A sleeping airborne character gets a large downward force and gravity so it falls.
        if (m_CharStatesParams.m_bSleepStatus && m_CharStatesParams.m_FloatPara > 0)
        {
            // fall
            rigidbody.AddForce(0, -20000f, 0);
            SetUseGravity(true);
        }

        // Runs after every SetUseGravity call in this step.
        UseGravity();
        // RunTurn02 clears velocity even after gravity has been applied.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02"))
        {
            rigidbody.velocity = Vector3.zero;
        }

        CheckGroundTiltAngle();

        //爬楼梯逻辑
        if (GetCharStateParams().m_InClimbing)
        {
            // Stair climbing overrides the velocity from every earlier block with x of 2 or -2 by
            // facing, the stored climbing speed and z of 0.
            rigidbody.velocity = new Vector3(GetCharStateParams().IsCharForword ? 2f : -2f, GetCharStateParams().m_ClimbingSpeed, 0);
        }

        //AI角色最终速度及碰撞检测模式调至
        if (gameObject != LPlayerStatus.GetCurrentPlayer() && roleEntity.Type != CharType.Boss)
        {
            // Non-boss AI switches to continuous detection when either axis exceeds 3.5, so fast
            // motion does not pass through colliders; slower motion uses discrete.
            if (Mathf.Abs(rigidbody.velocity.x) > 3.5f || Mathf.Abs(rigidbody.velocity.y) > 3.5f)
            {
                rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            }
            else
            {
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            }
        }
    }

    /// <summary>
    /// 强制设置角色位置
    /// </summary>
    public void ForceSetClimbTarget()
    {
        // Requires this exact right-hand bone path under the character; Transform.Find returns
        // null when the path is absent, and reading position then throws.
        Vector3 posHand = this.gameObject.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand").position;
        Vector3 posCharCenter = this.gameObject.transform.position;

        var posY = 0f;
        var posX = 0f;
        // Without a touched climb object the character is not moved.
        if (m_CharStatesParams.m_ClimbTrigger1TouchObj != null)
        {
            BoxCollider col = m_CharStatesParams.m_ClimbTrigger1TouchObj.GetComponent<BoxCollider>();
            // The target y is the object's top face, its y plus half its scale.y.
            posY = m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.position.y + 0.5f * m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.localScale.y + 0.0f;
            if (m_CharStatesParams.IsCharForword)
            {
                posX = m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.position.x - 0.5f * m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.localScale.x - 0.0f;
                // The character moves by the gap between hand and target: e.g. top 5, character y
                // 3, hand y 4 gives 5 + 3 - 4 - 0.1 = 3.9; the 0.04 x offset matches the facing
                // side.
                this.gameObject.transform.position = new Vector3(posX + posCharCenter.x - posHand.x - 0.04f, posY + posCharCenter.y - posHand.y - 0.1f, posCharCenter.z);
            }
            else
            {
                // Facing backward, the right face is used and the x offset is mirrored.
                posX = m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.position.x + 0.5f * m_CharStatesParams.m_ClimbTrigger1TouchObj.transform.localScale.x + 0.0f;
                this.gameObject.transform.position = new Vector3(posX + posCharCenter.x - posHand.x + 0.04f, posY + posCharCenter.y - posHand.y - 0.1f, posCharCenter.z);
            }
        }
    }

    //转身动画结束
    public void FinishRunTurn(bool isRunTurn = true)
    {
        // Does nothing unless a run turn is in progress; it then returns to StandBy.
        if (m_IsRunTurning)
        {
            m_IsRunTurning = false;
            PlayAnimator("StandBy", 0, 0);
            if (isRunTurn)
            {
                // A run turn only sets the rotation to match the current facing: 0 degrees
                // forward, -180 backward.
                if (m_CharStatesParams.IsCharForword)
                {
                    this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else
                {
                    this.gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                }
            }
            else
            {
                // Otherwise the facing itself is flipped through SetCharForword.
                SetCharForword(!m_CharStatesParams.IsCharForword, true, false, true);
            }
        }
    }

    /// <summary>
    /// 触碰平台
    /// </summary>
    public void SetTouchPlatform(GameObject platform)
    {
        // A platform with MovePlatform makes the character a child of the platform's parent, not
        // of the platform, so it moves with that parent.
        if (platform != null)
        {
            if (platform.GetComponent<MovePlatform>() != null)
            {
                if (this.gameObject.transform.parent != platform.transform.parent)
                {
                    this.gameObject.transform.parent = platform.transform.parent;
                }
                return;
            }
        }
        // A null or non-moving platform restores OldParent; both assignments are skipped when the
        // parent already matches.
        if (this.gameObject.transform.parent != OldParent)
        {
            this.gameObject.transform.parent = OldParent;
        }
    }
}
