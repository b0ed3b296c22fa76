/*
 * Runs a character's per-frame logic and its variable-height jump. Update waits until the current
 * player and its CharInstanceModel exist. It then runs the hit, trigger, look-at and climb checks
 * even while the game is stopped. After that it drives the Born protection status, status
 * resolution, countdown timers scaled by GetTimeScale, animator speed, turning, the time-stop
 * screen effect and grasp release. The jump is a sequence: InitJumpState arms the counters and
 * zeroes vertical speed, then each UpdateJump call during a Jump1–Jump4 state may call
 * AddJumpVelocity to set the upward speed, until CanAddForce is cleared.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.UI;
using UnityEngine;
using static Assets.Scripts.Model.Logic.LGame;
using static Assets.Scripts.UI.Comment;
using Random = UnityEngine.Random;
using Newtonsoft.Json;
using Collision = UnityEngine.Collision;
using Object = UnityEngine.Object;

/// <summary>
/// 角色控制基类
/// </summary>
public partial class CharCtr : MonoBehaviour
{
    /// <summary>
    /// Returns early in layers: first when the player or its model is missing, then when the game
    /// is stopped, and for "_Caster" objects after the missile check. The per-frame updates before
    /// the stop check therefore keep running while the game is paused.
    /// </summary>
    private void Update()
    {
        //如果逻辑类没初始化 return
        if (LPlayerStatus.player == null)
        {
            return;
        }
        if (!LPlayerStatus.GetCurrentPlayer())
        {
            return;
        }

        if (!LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>())
        {
            return;
        }

        GetCharStateParams().UpdateJumping();

        OnBeHitUpdate();

        OnUpdateTrigger();

        LookAtSomeOneTalkUpdate();

        ClimbEndCheckUpdate();

        if (LGame.IsStop)
        {
            return;
        }

        if (name.Contains("_Caster"))
        {
            AutoCheckConnectedMissile();
            return;
        }

        // roleEntity is looked up by m_RoleName on the first frame it is null, so the landing
        // check only starts on the next frame. isFristTouchGround is set right away for non-ground
        // roles, but ground roles wait for the landing trigger, and nothing here clears it again.
        if (roleEntity != null)
        {
            if (roleEntity.ActivityRange == SpaceRange.S_Ground)
            {
                if (GetCharStateParams().m_LandingTriggerState)
                {
                    isFristTouchGround = true;
                }
            }
            else
            {
                isFristTouchGround = true;
            }
        }
        else
        {
            roleEntity = LObjectIndex.GetRoleByRoleName(m_RoleName);
        }

        CheckInMotionIgnoreCharCollider();

        // Animator, Rigidbody and model are fetched again every frame, so the later code always
        // uses the components currently on the object.
        ani = gameObject.GetComponent<Animator>();
        body = gameObject.GetComponent<Rigidbody>();
        model = gameObject.GetComponent<CharInstanceModel>();

        if (ani == null)
        {
            return;
        }

        // Every state-name and normalizedTime check below reads this single snapshot of layer 0,
        // taken before any PlayAnimator call made in this frame.
        AnimatorStateInfo Info = ani.GetCurrentAnimatorStateInfo(0);

        if (Info.IsName("Run"))
        {
            // Counts raw deltaTime, not the scaled stopTick, and resets the moment the Run state
            // is left.
            GetCharStateParams().InRunLastTime += Time.deltaTime;
        }
        else
        {
            GetCharStateParams().InRunLastTime = 0;
        }

        // Runs once on entering Born. If less than 0.1 s of collision ignoring remains, it is
        // extended to 10 s. A long-lasting status with a DamageAdd event and Tolerance 6000 is
        // then registered, and attributes are recalculated so it applies at once. Its id is kept
        // in BornStatusID so the exit branch below can clear exactly this status.
        if (!IsPlayBorn && Info.IsName("Born"))
        {
            IsPlayBorn = true;

            if (IgnoreCharColliderLastTime < 0.1f)
            {
                IgnoreCharCollider(10f);
            }

            //添加出生不可打断Status
            CharStatusRes tempRes = new CharStatusRes();
            tempRes.MoldeID = Status.GetNewStatusID(gameObject);

            tempRes.m_AddBufferCount = 1;
            tempRes.m_CurLastTime = 100000;
            tempRes.SuccessScale = 100;
            tempRes.MaxTriggerLayer = 1;

            tempRes.FightAttribute = new EStatusFightAttribute();
            tempRes.FightAttribute.Tolerance = 6000;

            tempRes.statusFuncEventList = new Dictionary<StatusFuncType, List<EStatusFuncEvent>>();

            EStatusFuncEvent tempEvent = new EStatusFuncEvent
            {
                OwnerID = tempRes.MoldeID,
                EventName = StatusFuncType.DamageAdd,
                Paramet1 = "0",
                Paramet2 = "-0.99"
            };

            var tempEventList = new List<EStatusFuncEvent>();
            tempEventList.Add(tempEvent);
            tempRes.statusFuncEventList.Add(StatusFuncType.DamageAdd, tempEventList);

            model.m_CharStatusResList.Add(tempRes);

            model.RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(model.RoleStatus, model, 0);

            BornStatusID = tempRes.MoldeID;
        }

        if (IsPlayBorn && !Info.IsName("Born"))
        {
            IsPlayBorn = false;
            // Zeroing the remaining time here means the countdown further down does not see a
            // positive-to-nonpositive transition, so collisions are restored here when Born ends.
            if (IgnoreCharColliderLastTime > 0)
            {
                CancelIgnoreCharCollider();
            }
            IgnoreCharColliderLastTime = 0;

            Status.ClearCurrentStatus(BornStatusID, gameObject);
        }

        // Static characters keep their previous m_InSkill, because they return further down before
        // any movement logic would use it.
        if (!IsStatic)
        {
            m_CharStatesParams.m_InSkill = ani.GetBool("InSkill");
        }

        //记录状态时间
        UpdateStateTime();

        //受击
        SufferUpdate();
        //Status当前结算
        if (UpdateStatus() == false)
        {
            return;
        }

        //浮空强制加载动作看完了
        if (InForcePlayMotion && Info.normalizedTime >= 1)
        {
            InForcePlayMotion = false;

            if (ForcePlayMotionComplated != null)
            {
                ForcePlayMotionComplated();
            }
        }

        // Static characters only switch between standing (0) and floating (1) by the landing flag
        // and skip all timers, turning and speed logic.
        if (IsStatic)
        {
            //根据角色是否落地，设置动作机站立或浮空动作。
            if (GetCharStateParams().m_LandingTriggerState)
            {
                GetCharStateParams().m_FloatPara = 0;
            }
            else
            {
                GetCharStateParams().m_FloatPara = 1;
            }

            return;
        }

        m_CharStatesParams.m_MoveSpeedAbs = Mathf.Abs(body.velocity.x);

        float stopTick = Time.deltaTime; //刷新状态计时
        QEPreIntervalTime += stopTick;

        // The countdowns below run on time divided by the time scale; for example deltaTime 0.02
        // with GetTimeScale() 0.5 gives a stopTick of 0.04. QEPreIntervalTime was already advanced
        // with the unscaled value.
        stopTick = stopTick / GetTimeScale();
        m_CharStatesParams.m_IgnoreHoldingEdgeTime -= stopTick;
        m_CharStatesParams.m_LastLeaveHoldingDelay -= stopTick;
        // This counter drops by one per frame, not by time. The clamps at -2 or -1 keep expired
        // counters from drifting further while their "<= 0" meaning stays the same.
        m_CharStatesParams.m_LockPosLastFream--;
        m_CharStatesParams.m_LockPosLastFream = Mathf.Max(-2, m_CharStatesParams.m_LockPosLastFream);
        m_CharStatesParams.m_LaunchIllusionLastTime -= stopTick;
        m_CharStatesParams.m_LaunchIllusionLastTime = Mathf.Max(-1, m_CharStatesParams.m_LaunchIllusionLastTime);

        m_CharStatesParams.m_LastLifeAddInterval -= stopTick;
        m_CharStatesParams.m_LastLifeAddInterval = Mathf.Max(-1, m_CharStatesParams.m_LastLifeAddInterval);

        m_CharStatesParams.m_LastIgloreLandingTime -= stopTick;
        m_CharStatesParams.m_LastIgloreLandingTime = Mathf.Max(-1, m_CharStatesParams.m_LastIgloreLandingTime);

        if (m_CharStatesParams.m_FloatPara == 1)
        {
            m_CharStatesParams.m_FloatLastTime += stopTick;
        }
        else
        {
            m_CharStatesParams.m_FloatLastTime = 0;
        }

        // Same pattern as the mass, mirror-jump and collider timers: the old value is kept so the
        // action fires only on the frame the timer crosses from positive to non-positive, not on
        // every frame after.
        float lastForwardTurnTime = m_CharStatesParams.m_ForwardTurnTime;

        m_CharStatesParams.m_ForwardTurnTime -= stopTick;

        if (lastForwardTurnTime > 0 && m_CharStatesParams.m_ForwardTurnTime <= 0)
        {
            SetCharForword(m_CharStatesParams.IsCharForword, true);
        }

        float lastMirrorJumpTime = m_MirrorJumpLastTime;
        m_MirrorJumpLastTime -= stopTick;
        m_MirrorJumpLastTime = Mathf.Max(0, m_MirrorJumpLastTime);
        if (lastMirrorJumpTime > 0 && m_MirrorJumpLastTime <= 0)
        {
            SetJumpFromWallState(0);
        }

        m_ChangeForwordInSkillLastTime -= stopTick;
        m_ChangeForwordInSkillLastTime = Mathf.Max(-1, m_ChangeForwordInSkillLastTime);

        BoundingBoxChangeLastTime -= stopTick;
        BoundingBoxChangeLastTime = BoundingBoxChangeLastTime < 0 ? 0 : BoundingBoxChangeLastTime;

        float lastChangeMassLastTime = ChangeMassLastTime;

        ChangeMassLastTime -= stopTick;
        ChangeMassLastTime = Mathf.Max(0, ChangeMassLastTime);

        if (lastChangeMassLastTime > 0 && ChangeMassLastTime <= 0)
        {
            GetComponent<Rigidbody>().mass = OldMass;
        }

        StandbyStateChangeLastTime -= stopTick;
        StandbyStateChangeLastTime = Mathf.Max(0, StandbyStateChangeLastTime);

        //如果体积快慢，动作同步
        if (m_CharStatesParams.StandbyState != StandbyStateTargetValue)
        {
            // Progress is elapsed over total change time; with StandbyStateChangeTime 0.5 and 0.25
            // s left, t = 0.5 and the value sits halfway between the old and target values. When
            // the remaining time reaches 0, the value is set exactly to the target so this branch
            // stops running.
            m_CharStatesParams.StandbyState = Mathf.Lerp(StandbyStateOldValue, StandbyStateTargetValue, (StandbyStateChangeTime - StandbyStateChangeLastTime) / StandbyStateChangeTime);

            if (StandbyStateChangeLastTime == 0 && m_CharStatesParams.StandbyState != StandbyStateTargetValue)
            {
                m_CharStatesParams.StandbyState = StandbyStateTargetValue;
            }

            if (!IsPlayDownSound && Info.IsName("StandBy") && m_CharStatesParams.StandbyState == 1)
            {
                IsPlayDownSound = true;
            }
        }

        // These StandbyState values last for a single pass of the StandBy clip; once
        // normalizedTime reaches 1, the state goes back to the role's configured StandByType.
        if (m_CharStatesParams.StandbyState == 100 || m_CharStatesParams.StandbyState == 200 || m_CharStatesParams.StandbyState == 300 ||
            m_CharStatesParams.StandbyState == 400 || m_CharStatesParams.StandbyState == 700)
        {
            if (Info.IsName("StandBy") && Info.normalizedTime >= 1)
            {
                SetStandbyState((int)roleEntity.StandByType);
            }
        }

        float lastIgnoreCharColliderLastTime = IgnoreCharColliderLastTime;

        IgnoreCharColliderLastTime -= stopTick;

        if (lastIgnoreCharColliderLastTime > 0 && IgnoreCharColliderLastTime <= 0)
        {
            CancelIgnoreCharCollider();
        }

        if (Info.IsName("RunTurn02") && Info.normalizedTime >= 1)
        {
            FinishRunTurn();
        }

        if (m_CharStatesParams.m_ForbidChangeForwardTime > 0)
        {
            m_IsForbidChangeForward = true;
        }
        else
        {
            m_IsForbidChangeForward = false;
        }

        // A character flagged to die from a sling catch dies only once the catch itself has ended,
        // and the frame stops there.
        if (m_CharStatesParams.m_IsSlingCatchDead && !m_CharStatesParams.m_IsSlingCatch)
        {
            CharDead(gameObject, Vector3.zero);

            return;
        }

        if (Info.IsName("Knockdown") || Info.IsName("FloatKnockdownEnd") || Info.IsName("FloatInterupt"))
        {
            // With gravity off during knockdown states, the knockdown invincibility status is
            // topped up to 1 s whenever it falls below 0.1 s, so it cannot run out mid-knockdown.
            // A null result means the status was already cleared elsewhere.
            if (!m_CharStatesParams.m_IsGravity && KnockDownInvincibleStatusID > 0)
            {
                //判断下当前Status是否存在,有可能被主动清除，如果播报后没有，即被主动清除了ID需要重置
                var tempkf = Status.GetStatus(gameObject, KnockDownInvincibleStatusID);

                if (tempkf != null && tempkf.m_CurLastTime < 0.1f)
                {
                    tempkf.m_CurLastTime = 1;
                }
            }
        }

        if (m_bKnockInvible)
        {
            // Invincibility ends when a non-Player object is at least 3% into Getup/Getup2, or
            // when the animator is in none of the knockdown or getup states at all.
            if ((Info.IsName("Getup") || Info.IsName("Getup2")) && (gameObject.tag != "Player" && Info.normalizedTime >= 0.03f) ||
                (!Info.IsName("Knockdown") && !Info.IsName("FloatKnockdown") && !Info.IsName("FloatKnockdownEnd") &&
                !Info.IsName("Getup") && !Info.IsName("Getup2") && !Info.IsName("FloatInterupt")))
            {
                Status.ClearCurrentStatus(KnockDownInvincibleStatusID, gameObject);

                KnockDownInvincibleStatusID = 0;

                m_bKnockInvible = false;
            }
        }

        // During a story sequence the knockdown invincibility is dropped every frame, whatever the
        // animation.
        if (InStory)
        {
            Status.ClearCurrentStatus(KnockDownInvincibleStatusID, gameObject);

            KnockDownInvincibleStatusID = 0;

            m_bKnockInvible = false;
        }

        if (m_CharStatesParams.m_IsGravity)
        {
            m_CharStatesParams.m_DisableLastTime = 0;
        }

        if (model.IsHaveCurrentStatus(StatusFuncType.Invincible))
        {
            PlayerInvincibleEffect();
        }

        // The invincible body effect is destroyed only when one was played and the Invincible
        // status is gone.
        if (m_IsPlayerEffect && !model.IsHaveCurrentStatus(StatusFuncType.Invincible))
        {
            m_IsPlayerEffect = false;
            Assets.Scripts.Utility.Destroy(bodyInterrupt);
            bodyInterrupt = null;
        }

        // 移除残影
        for (int i = BodyTimeList.Count - 1; i >= 0; i--)
        {
            BodyTimeList[i] -= stopTick;
            if (BodyTimeList[i] < 0)
            {
                if (BodyObjList.Count > i)
                {
                    Assets.Scripts.Utility.Destroy(BodyObjList[i]);
                    BodyObjList.RemoveAt(i);
                }
            }
        }

        for (int i = BodyTimeList.Count - 1; i >= 0; i--)
        {
            if (BodyTimeList[i] < 0)
            {
                BodyTimeList.RemoveAt(i);
            }
        }


        // While the illusion timer is positive, one illusion is spawned on every frame number
        // divisible by the interval; with an interval of 3 that is every third frame.
        if (m_CharStatesParams.m_LaunchIllusionLastTime > 0 && Time.frameCount % m_CharStatesParams.m_LaunchIllusionFreamInterval == 0)
        {
            LauchIllusion(m_CharStatesParams.m_IllusionLifeTime);
        }

        // Once the position lock has run out, constraints go back to freezing only Z position and
        // rotation, which drops any other axis lock set earlier.
        if (m_CharStatesParams.m_LockPosLastFream <= 0)
        {
            body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }

        if (m_CharStatesParams.m_InSkill == false)
        {
            //攀爬时重置JumpTimes
            if (m_CharStatesParams.m_ClimbingPara > 0)
            {
                m_CharStatesParams.m_JumpTimes = 0;
            }

            //任何状态隔壁墙处跳并且判断新和老状态值，如果有强制跳一次
            if (m_CharStatesParams.m_WallJumpTriggerState)
            {
                // The latch makes the wall-jump entry fire once per trigger contact; it re-arms
                // only after the wall-jump trigger turns off.
                if (!m_CharStatesParams.m_IsJumpCrushWallTriggered)
                {
                    m_CharStatesParams.m_IsTouchWall = false;
                    m_CharStatesParams.m_IsJumpCrushWallTriggered = true;
                    m_CharStatesParams.m_JumpCrushWall = 1;
                    //这里处理角色的进入隔壁墙的逻辑
                    SetJumpFromWallState(0);
                }
            }
            else
            {
                m_CharStatesParams.m_IsJumpCrushWallTriggered = false;
                m_CharStatesParams.m_JumpCrushWall = 0;
            }
        }

        // Stores this frame's facing so the next frame can compare against it.
        m_CharStatesParams.m_LastFreamCharForword = m_CharStatesParams.IsCharForword;

        if (m_CharStatesParams.m_LandingTriggerState)
        {
            if (m_CharStatesParams.m_FloatPara != 0)
            {
                m_CharStatesParams.m_FloatPara = 0;
            }
        }
        else
        {
            var currentClipName = GetCurrentPlayingAnimationClip();

            if (m_CharStatesParams.m_FloatPara != 1)
            {
                m_CharStatesParams.m_FloatPara = 1;
            }

            // Air-range roles never use the floating parameter; if one is still in the Float clip
            // it is sent back to standby.
            if (gameObject.GetComponent<CharInstanceModel>() != null && ((roleEntity != null && roleEntity.ActivityRange == SpaceRange.Air)))
            {
                m_CharStatesParams.m_FloatPara = 0;
                if (ani.GetCurrentAnimatorStateInfo(0).IsName("Float"))
                {
                    PlayStandBy();
                }
            }

            //浮空制空技，技能结束也结束
            if (m_CharStatesParams.m_FloatPara == 1 && currentClipName.Contains("CS_") && currentClipName.Contains("_End"))
            {
                var eSkillEndParam = LObjectIndex.GetSkillEndParamByRoleNameAndClipName(m_RoleName, currentClipName);

                if (eSkillEndParam != null && Info.normalizedTime >= eSkillEndParam.EndParam)
                {
                    PlayAnimator("Float");
                    gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null);
                }
            }
        }

        if (Info.IsName("Run") && GetCharStateParams().m_IsMoving)
        {
            // Run playback speed follows actual horizontal speed. For example, a standard speed of
            // 5 with MoveSpeed 0.2 gives 6; a velocity of 3 gives 0.5. The result is floored at
            // m_MinStepVelocity. Climbing does the same with vertical velocity and
            // m_MinClimbVelocity.
            float realVel = (float)(m_StandardRunVelocity * (1 + model.RoleStatus.FightAttribute.MoveSpeed));
            realVel = realVel / GetTimeScale();

            float speedScale = Mathf.Abs(gameObject.GetComponent<Rigidbody>().velocity.x) / realVel;

            if (speedScale >= m_MinStepVelocity)
            {
                ani.speed = speedScale;
            }
            else
            {
                ani.speed = m_MinStepVelocity;
            }
        }
        else if (Info.IsName("Climb") || Info.IsName("ClimbDown"))
        {
            float realVel = m_StandardClimbVelocity;
            realVel = realVel / GetTimeScale();

            float speedScale = Mathf.Abs(gameObject.GetComponent<Rigidbody>().velocity.y) / realVel;

            if (speedScale >= m_MinClimbVelocity)
            {
                ani.speed = speedScale;
            }
            else
            {
                ani.speed = m_MinClimbVelocity;
            }
        }
        else if (!Info.IsName("Interupt0") && !Info.IsName("Interupt1") && !Info.IsName("CrouchInterupt"))
        {
            // Interupt states keep whatever speed they already had. The Hprestore clips play at
            // double speed when FastNeedle can run, and otherwise keep their current speed; all
            // other states reset to 1.
            if (!Info.IsName("Run") && (Info.IsName("Hprestore_start") || Info.IsName("Hprestore_now") || Info.IsName("Hprestore_End")))
            {
                if (Status.IsFuncTypeCanExecute(gameObject, StatusFuncType.FastNeedle))
                {
                    ani.speed = 2;
                }
            }
            else
            {
                ani.speed = 1;
            }
        }

        // In PushPara the model is snapped to yaw 0 or -180 to match the facing flag, and the
        // turn-motion check below is skipped for that frame.
        bool forwordJustChanged = false;
        if (m_CharStatesParams.IsCharForword)
        {
            if (Info.IsName("PushPara"))
            {
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                forwordJustChanged = true;
            }
        }
        else
        {
            if (Info.IsName("PushPara"))
            {
                gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                forwordJustChanged = true;
            }
        }

        // Both branches need roleEntity to be a Boss before PlayRunTurnMotion is called, so no
        // other character type turns here. The forward branch also excludes CrouchInterupt.
        if (m_CharStatesParams.IsCharForword && !forwordJustChanged)
        {
            if (!Info.IsName("RunStop") && !Info.IsName("PushPara") && !Info.IsName("PullBox")
                && !Info.IsName("PullBox") && !Info.IsName("FloatKnockdown") && !Info.IsName("FloatKnockdownEnd")
                 && !Info.IsName("Knockdown") && !Info.IsName("BoundFloat") && !Info.IsName("Getup")
                 && !Info.IsName("Interupt0") && !Info.IsName("Interupt1") && !Info.IsName("CrouchInterupt")
                 && !Info.IsName("JumpFromWall") && !Info.IsName("JumpCrushWall")
                 && !m_CharStatesParams.m_IsHoldingEdge && !m_IsForbidChangeForward && !model.IsHaveCurrentStatus(StatusFuncType.Sleep)
                 && (roleEntity == null || roleEntity.Species != SpeciesType.Plant || roleEntity.NeedTurn)
                 && roleEntity != null && roleEntity.Type == CharType.Boss)
            {
                PlayRunTurnMotion(true);
            }
        }
        else
        {
            if (!Info.IsName("RunStop") && !Info.IsName("PushPara") && !Info.IsName("PullBox")
                 && !Info.IsName("FloatKnockdown") && !Info.IsName("FloatKnockdownEnd")
                 && !Info.IsName("Knockdown") && !Info.IsName("BoundFloat") && !Info.IsName("Getup")
                 && !Info.IsName("Interupt0") && !Info.IsName("Interupt1")
                 && !Info.IsName("JumpFromWall") && !Info.IsName("JumpCrushWall")
                 && !m_CharStatesParams.m_IsHoldingEdge && !m_IsForbidChangeForward && !model.IsHaveCurrentStatus(StatusFuncType.Sleep)
                 && (roleEntity == null || roleEntity.Species != SpeciesType.Plant || roleEntity.NeedTurn)
                )
            {
                if (roleEntity != null && roleEntity.Type == CharType.Boss)
                {
                    PlayRunTurnMotion(true);
                }
            }
        }

        // While the current player has a TimeStop status, the screen effect is created once under
        // "CameraEffect" with the status's remaining time as its lifetime, and it starts fading
        // when 2.5 s or less remain. The player's own animator switches to unscaled time so it
        // keeps moving.
        if (LPlayerStatus.GetCurrentPlayer() != null && LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
        {
            if (!IsPlayTimeStopEffect)
            {
                IsPlayTimeStopEffect = true;
                var parent = GameObject.Find("CameraEffect").gameObject;
                TimeStopEffect = Effect.PlayEffectByBindObj("Lachesis_JXSW", parent, true);

                float CharLastTime = Status.GetCharStatusInfo(StatusFuncType.TimeStop, LPlayerStatus.GetCurrentPlayer())[0].m_CurLastTime;

                TimeStopEffect.GetComponent<EffectCtr>().lasttime = CharLastTime;
            }
            if (IsPlayTimeStopEffect && !IsPlayTimeStopEndEffect && (Status.GetCharStatusInfo(StatusFuncType.TimeStop, LPlayerStatus.GetCurrentPlayer())[0].m_CurLastTime <= 2.5f))
            {
                TimeStopEffect.GetComponent<EffectCtr>().isFadeOut = true;
                IsPlayTimeStopEndEffect = true;
            }

            if (m_RoleName == LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().m_RoleName)
            {
                ani.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }
        else
        {
            // When TimeStop ends, both flags are reset and the effect is destroyed if it still
            // exists, so the next TimeStop creates a new one.
            if (IsPlayTimeStopEffect)
            {
                IsPlayTimeStopEndEffect = false;
                IsPlayTimeStopEffect = false;

                if (TimeStopEffect != null)
                {
                    if (!TimeStopEffect.GetComponent<EffectCtr>().IsDestory())
                        TimeStopEffect.GetComponent<EffectCtr>().DestoryThisEff();
                }

                TimeStopEffect = null;
            }
        }

        //抓取技能动作结束，抓取也结束
        if (GraspTheCastTarget != null && !Info.IsName(GraspTheCastSkillName))
        {
            // The grasped target is released into FloatKnockdownEnd as soon as the animator leaves
            // the grasp skill state.
            GraspTheCastEnd(gameObject, "FloatKnockdownEnd");
        }

        //定时刷新碰撞刚体,避免因为子弹频率脱离对应的刚体关系
        if (Time.frameCount % 60 == 0 && IgnoreCharColliderLastTime > 0)
        {
            IgnoreCharCollider(IgnoreCharColliderLastTime);
        }

        // Leaving the edge here also blocks regrabbing for 0.3 s, counted down by the scaled timer
        // near the top of this method.
        if (Info.IsName("FloatInterupt"))
        {
            GetCharStateParams().m_IsHoldingEdge = false;
            GetCharStateParams().m_IgnoreHoldingEdgeTime = 0.3f;
        }
    }

    /// <summary>
    /// Must be preceded by InitJumpState, which sets CanAddForce. Every call counts toward the auto
    /// counter, even calls made while the button is held. Holding Jump applies velocity on press
    /// calls 1 to 8, and the 9th press call stops the boost. Released, velocity is applied only if
    /// this is the first call since init, so releasing after a held frame stops the boost at once.
    /// </summary>
    public void UpdateJump()
    {
        if (ani == null)
        {
            return;
        }

        if (!this.ani.GetCurrentAnimatorStateInfo(0).IsName("Jump1")
            && !this.ani.GetCurrentAnimatorStateInfo(0).IsName("Jump2")
            && !this.ani.GetCurrentAnimatorStateInfo(0).IsName("Jump3")
            && !this.ani.GetCurrentAnimatorStateInfo(0).IsName("Jump4"))
        {
            return;
        }
        if (!CanAddForce)
        {
            return;
        }

        //当此帧调用的次数增加
        CurrentJumpAutoOnceAddForceFrameCount++;

        //当户按下跳跃按键时,增加跳跃力
        if (InputManager.HaveInput(InputCode.Jump, KeyPressType.Press))
        {
            CurrentJumpPressAddForceFrameCount++;
            if (CurrentJumpPressAddForceFrameCount < 9)
            {
                AddJumpVelocity();
            }
            else
            {
                CanAddForce = false;
            }
        }//当户没有按下跳跃按键时
        else
        {
            //判断当前增加跳跃力了几帧
            //如果大于2帧就不增加了
            if (CurrentJumpAutoOnceAddForceFrameCount < 2)
            {
                AddJumpVelocity();
            }
            else
            {
                CanAddForce = false;
            }
        }
    }
    /// <summary>
    /// 执行增加向上跳跃力的方法
    /// </summary>
    public void AddJumpVelocity()
    {
        //调整角色的Y轴速度;
        Vector3 vec = this.GetComponent<Rigidbody>().velocity;
        // Sets rather than adds the vertical speed: 16 on the first jump, 12.8 on the second and
        // third. Any other jump count leaves the velocity untouched.
        if (GetCharStateParams().m_JumpTimes == 1)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(vec.x, 16, vec.z);
        }
        else if (GetCharStateParams().m_JumpTimes == 2)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(vec.x, 12.8f, vec.z);
        }
        else if (GetCharStateParams().m_JumpTimes == 3)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(vec.x, 12.8f, vec.z);
        }
    }

    /// <summary>
    /// 重置跳跃状态的方法
    /// </summary>
    public void InitJumpState()
    {
        //可以增加跳跃力
        CanAddForce = true;

        //此帧调用的次数
        CurrentJumpAutoOnceAddForceFrameCount = 0;

        //当跳跃键按下是增加的帧数
        CurrentJumpPressAddForceFrameCount = 0;

        // Starting from zero vertical speed makes the jump height independent of any upward or
        // downward motion the character had before the jump.
        Vector3 vec = this.GetComponent<Rigidbody>().velocity;
        GetComponent<Rigidbody>().velocity = new Vector3(vec.x, 0, vec.z);
    }
}
