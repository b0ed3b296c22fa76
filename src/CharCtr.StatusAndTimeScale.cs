/*
 * Runs a character's per-frame status effects and status timers, and keeps a short history that
 * the time-shift status rewinds to. UpdateStatus reads the model's active statuses and turns each
 * into animation, velocity, material and flag changes. Most handlers change things once when a
 * status starts, refresh the effect every frame while it lasts, and undo it once when it ends; the
 * m_CharStatesParams flags and the m_bHideStatue and m_bDecStatus fields remember the previous
 * frame. UpdateStateTime counts down the timers in m_CharStatesParams using a delta rescaled by
 * GetTimeScale, and fills the four parallel history lists that GetVec, GetTimeShiftStaus and
 * ResetTimeShiftStaus read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

public partial class CharCtr : MonoBehaviour
{
    #region 基础函数
    //君主所有状态的入口
    public bool UpdateStatus()
    {
        // The animator state is captured once, before any handler below plays a new clip, so every
        // IsName test in this method sees the clip that was playing when the frame began.
        AnimatorStateInfo animState = this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        #region 动作优先级的state
        //奥兰独有的二段死亡
        if (model.RoleStatus.CurHP > m_CharStatesParams.m_DeadHP && m_CharStatesParams.m_IsInDeadSkill && m_CharStatesParams.m_IsValidHPInDeadSkill)
        {         
            // HP has risen above the death threshold during a death skill, so the death state is
            // cancelled and any death status is ended.
            m_CharStatesParams.m_DeadHP = 0;
            m_CharStatesParams.m_IsInDeadSkill = false;
            if (GetCharStateParams().m_DeadStatus > 0)
            {
                CharStatusRes deadStatusRes = Status.GetStatus(this.gameObject, GetCharStateParams().m_DeadStatus);
                // For BossOracleS, the death status ends at once only when the death skill is
                // CS_BossOracleS_5, which also clears m_DeadStatus; for any other skill the status
                // gets one more second and m_DeadStatus stays set.
                if (model.name.Contains("BossOracleS"))
                {
                    if (deadStatusRes != null)
                    {
                        if (m_CharStatesParams.m_DeadSkill == "CS_BossOracleS_5")
                        {
                            deadStatusRes.m_CurLastTime = 0f;
                            GetCharStateParams().m_DeadStatus = 0;
                        }
                        else
                        {
                            deadStatusRes.m_CurLastTime = 1f;
                        }
                    }
                }
                else
                {
                    if (deadStatusRes != null)
                    {
                        deadStatusRes.m_CurLastTime = 0f;
                    }
                    GetCharStateParams().m_DeadStatus = 0;
                }
            }
        }
        //死亡技能预处理
        if (m_CharStatesParams.m_IsInDeadSkill && !m_CharStatesParams.m_InSkill && !m_CharStatesParams.m_IsSlingCatch
        && m_CharStatesParams.m_BlackTime <= 0f && string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
        {
            // The character is flagged for a death skill but has no skill name and is not busy, so
            // it dies directly; returning false tells the caller that the remaining handlers were
            // skipped this frame.
            CharDead(Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer(), Vector3.zero, 0);
            return false;
        }
        //复活 邪神
        if (GetCharStateParams().m_IsExcuteSpecialDeadSkill)
        {
            // The special death skill is only valid while its own clip or its _End clip plays;
            // once the animator has left both, the character dies.
            if (!this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CS_BossOracleS_5"))
            {
                if (!this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CS_BossOracleS_5_End"))
                {
                    CharDead(Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer(), Vector3.zero, 0);
                    return false;
                }
            }
        }

        //状态： 生命偷取被动触发
        if (model != null && model.IsHaveCurrentStatus(StatusFuncType.LifeRebound))
        {
            // Triggered on every frame that the status is active, not only on the first one.
            Status.TriggerLifeRebound(this.gameObject);
        }
        //状态：隐藏
        if (model.IsHaveCurrentStatus(StatusFuncType.Hide))
        {
            // The one-time setup runs only on the first frame of hiding; an NPC is marked so that
            // it later fades back in rather than snapping back.
            if (!m_bHideStatue)
            {
                m_bHideStatue = true;
                //直接替换材质
                if (!m_CharStatesParams.m_needFadeRecover && this.gameObject.tag == "NPC")
                {
                    m_CharStatesParams.m_needFadeRecover = true;
                }
            }
            // The hide material is reapplied every frame, with a different material for the
            // current player than for everyone else.
            if (this.gameObject.name == Assets.Scripts.Model.Logic.LPlayerStatus.CurrentPlayer)
            {
                UpdateAllSkinnedMesh("yingsheng_23", 10000f);
            }
            else
            {
                UpdateAllSkinnedMesh("Hide", 10000f);
            }
        }
        else if (!model.IsHaveCurrentStatus(StatusFuncType.Hide) && m_bHideStatue)
        {
            //直接替换材质
            if (m_CharStatesParams.m_needFadeRecover && this.gameObject.tag == "NPC")
            {
                // This branch leaves m_bHideStatue set, so it runs again on the next frame for as
                // long as the flag stays true.
                RecoverFadeOutSkinnerMesh("Hide");
            }
            else
            {
                RecoverSkinnedMesh();
                m_IsRecoverFadeOut = false;
                m_IsFadeOut = false;
                m_bHideStatue = false;
            }
        }
        //状态： 束缚
        if (model.IsHaveCurrentStatus(StatusFuncType.Bound) && !m_CharStatesParams.m_bLastFreamBound)
        {
            // Entering the bound state: a forced move is cancelled only if the character is
            // airborne (m_FloatPara > 0).
            if (!m_CharStatesParams.m_bLastFreamBound && m_CharStatesParams.m_FloatPara > 0)
            {
                CancelForceMove();
            }
            m_CharStatesParams.m_IsTouchWall = true;
            m_CharStatesParams.m_bLastFreamBound = true;
        }
        else if (!model.IsHaveCurrentStatus(StatusFuncType.Bound) && m_CharStatesParams.m_bLastFreamBound)
        {
            m_CharStatesParams.m_IsTouchWall = false;
            m_CharStatesParams.m_bLastFreamBound = false;
        }
        // While bound, only the horizontal x velocity is zeroed, so the character can still fall
        // along y.
        if (m_CharStatesParams.m_bLastFreamBound)
        {
            body.velocity = new Vector3(0, body.velocity.y, body.velocity.z);
        }
        // Paralysis has no effect while InvalidParaAndDel is active or a death skill is pending.
        if (model.IsHaveCurrentStatus(StatusFuncType.Paralysis) && !model.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel) && string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
        {
            // First frame of paralysis: stop motion, attach the effect and drop any ReboundKnife
            // events.
            if (!m_CharStatesParams.bLastFreamStop)
            {
                if (m_CharStatesParams.m_FloatPara > 0)
                {
                    CancelForceMove();
                }
                else if (!m_CharStatesParams.MoveState.HaveMoveState())
                {
                    body.velocity = Vector3.zero;
                }
                Effect.PlayEffectByBindObj("paralysis", this.gameObject, true, true, "Bip001", 2, 0, 0f, false, false);
                m_CharStatesParams.bLastFreamStop = true;
                Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, this.gameObject);
            }
            //更新麻痺时停止播放动画，保存状态
            this.gameObject.GetComponent<CharSkillCtr>().RemoveSkillEffect(null, false, false);
            // The current clip and its normalized time are re-read every frame and replayed at
            // speed 0, so the pose stays frozen wherever the animator is.
            m_CharStatesParams.StopAction = GetCurrentPlayingAnimationClip();
            m_CharStatesParams.StopTime = animState.normalizedTime;
            body.velocity = Vector3.zero;
            // ClimbEnd is not replayed, but speed is still set to 0.
            if (m_CharStatesParams.StopAction != "ClimbEnd")
            {
                this.PlayAnimator(m_CharStatesParams.StopAction, 0, m_CharStatesParams.StopTime);
            }
            ani.speed = 0f;//动画暂停
            if (this.gameObject.tag == "Player")
            {
                // For the player, the disable timer is refreshed on every paralysed frame.
                m_CharStatesParams.m_DisableLastTime = 0.05f;
            }
        }
        else if (m_CharStatesParams.bLastFreamStop)
        {
            // Runs on the first frame after paralysis ends; a turn that was frozen halfway is
            // completed first.
            if (m_CharStatesParams.StopAction == "RunTurn02")
            {
                FinishRunTurn();
            }
            #region !OnSkillEnds
            bool notInDeadSkillClip = false;
            // notInDeadSkillClip is false only when a death skill is named and its clip or its
            // _End clip is playing, so a running death animation is not ended by OnSkillEnds.
            if (!string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill) && (animState.IsName(m_CharStatesParams.m_DeadSkill)
                                                                          || animState.IsName(m_CharStatesParams.m_DeadSkill + "_End"))){
                notInDeadSkillClip = false;
            }
            else{
                notInDeadSkillClip = true;
            }
            if (string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill) || notInDeadSkillClip){
                this.gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null);
            }
            #endregion
            //播放状态
            if (m_CharStatesParams.m_FloatPara > 0)
            {
                // An airborne character recovers by falling into FloatKnockdown and clears the
                // bound float timer; a grounded one returns to StandBy unless a death skill is
                // pending.
                m_CharStatesParams.m_DisableLastTime = 0.05f;
                m_CharStatesParams.m_BoundFloatLastTime = 0;//清除浮空动作0.5秒
                PlayAnimator("FloatKnockdown", 0, 0f);
            }
            else
            {
                if (this.gameObject.tag == "NPC" && this.gameObject.GetComponent<AIContorller>().imNPC.CurrentAction != null)
                {
                    this.gameObject.GetComponent<AIContorller>().imNPC.CurrentAction.EndAction();
                }
                if (string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
                {
                    PlayAnimator("StandBy", 0, 0f);
                }                
            }
            m_CharStatesParams.bLastFreamStop = false;
            RemoveEffect("paralysis");
        }
        // The fear flag is cleared here on the next frame: movement stops and move power is
        // doubled.
        if (m_CharStatesParams.m_bLastFreamFear)
        {
            m_CharStatesParams.m_bLastFreamFear = false;
            m_CharStatesParams.SetMoving(MoveType.None);
            m_MovePower *= 2f;
        }
        // Frozen works like paralysis, except that the pose is captured only on the first frame,
        // so the character holds the exact frame at which it was frozen.
        if (model.IsHaveCurrentStatus(StatusFuncType.Frozen) && string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
        {
            if (!m_CharStatesParams.bLastFreamFrozen)
            {
                if (m_CharStatesParams.m_FloatPara > 0)
                {
                    CancelForceMove();
                }
                else if (!m_CharStatesParams.MoveState.HaveMoveState())
                {
                    body.velocity = Vector3.zero;
                }
                m_CharStatesParams.bLastFreamFrozen = true;
                m_CharStatesParams.StopAction = GetCurrentPlayingAnimationClip();
                m_CharStatesParams.StopTime = animState.normalizedTime;
                // A character whose object name contains "Player" has its skinned-mesh materials
                // swapped; any other character gets an extra IceSimple material through
                // charMaterialCtr instead.
                if (this.gameObject.name.Contains("Player"))
                {
                    UpdateAllSkinnedMesh("IceSimple", 10000f);
                }
                else
                {
                    charMaterialCtr.AddMaterials("IceSimple", 100f);
                }
                Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, this.gameObject);
                // Besides ReboundKnife, freezing also removes Invincible events.
                Status.ClearCurrentStatusFuncEventList(StatusFuncType.Invincible, this.gameObject);
            }
            //更新冰冻时停止移动
            this.gameObject.GetComponent<CharSkillCtr>().RemoveSkillEffect(null, false, false);
            PlayAnimator(m_CharStatesParams.StopAction, 0, m_CharStatesParams.StopTime);
            ani.speed = 0f;//动画暂停
            body.velocity = Vector3.zero;
            if (this.gameObject.tag == "Player")
            {
                m_CharStatesParams.m_DisableLastTime = 0.09f;
            }
        }
        else if (m_CharStatesParams.bLastFreamFrozen)
        {
            // Unfreezing mirrors the end of paralysis, but the NPC action is ended only after null
            // checks on the AI component and its action.
            if (m_CharStatesParams.StopAction == "RunTurn02")
            {
                FinishRunTurn();
            }
            #region !OnSkillEnds
            bool notInDeadSkillClip = false;
            if (!string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill) && (animState.IsName(m_CharStatesParams.m_DeadSkill)
                                                                          || animState.IsName(m_CharStatesParams.m_DeadSkill + "_End")))
            {
                notInDeadSkillClip = false;
            }
            else
            {
                notInDeadSkillClip = true;
            }
            if (string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill) || notInDeadSkillClip)
            {
                this.gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null);
                if (this.gameObject.tag == "NPC")
                {
                    var ai = this.gameObject.GetComponent<AIContorller>();
                    if (ai != null && ai.imNPC != null && ai.imNPC.CurrentAction != null)
                    {
                        ai.imNPC.CurrentAction.EndAction();
                    }
                }
            }
            #endregion
            if (string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
            {
                //播放idle
                PlayAnimator("StandBy", 0, 0f);
            }         
            m_CharStatesParams.bLastFreamFrozen = false;
            if (this.gameObject.name.Contains("Player"))
            {
                RecoverSkinnedMesh();
            }
            else
            {
                charMaterialCtr.RemoveMaterials("IceSimple");
                // Only the non-player branch sets animator speed back to 1 here.
                ani.speed = 1f;
            }
        }
        //status Decelerate
        if (model.IsHaveCurrentStatus(StatusFuncType.Decelerate) && !model.IsHaveCurrentStatus(StatusFuncType.InvalidParaAndDel))
        {
            // The factor from the first Decelerate event is applied once, on entry; for example a
            // Paramet1 of 0.5 halves m_MovePower until the status ends.
            if (!m_bDecStatus)
            {
                float decelerateFactor = Utility.ToFloat(Status.GetCurrentStatusFuncEventList(StatusFuncType.Decelerate, this.gameObject)[0].Paramet1);
                m_MovePower *= decelerateFactor;
                m_bDecStatus = true;
            }
        }
        else
        {
            // Runs when Decelerate ends or when InvalidParaAndDel becomes active; move power is
            // restored by RecoverInitMovePower instead of dividing by the factor.
            if (m_bDecStatus)
            {
                m_bDecStatus = false;
                RecoverInitMovePower();
            }
        }
        if (model.IsHaveCurrentStatus(StatusFuncType.Sleep) && string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
        {
            // First frame of sleep: remove ReboundKnife events, drop any defend skill and end a
            // run turn in progress.
            if (!m_CharStatesParams.m_bSleepStatus)
            {
                Status.ClearCurrentStatusFuncEventList(StatusFuncType.ReboundKnife, this.gameObject);
                if (!string.IsNullOrEmpty(m_CharStatesParams.m_CurrentDefendSkill))
                {
                    m_CharStatesParams.m_CurrentDefendSkill = "";
                }
                // A run turn is resolved by flipping the facing; if the RunTurn02 clip has not yet
                // finished (normalizedTime < 1), the skill is also ended and Coma starts at once.
                if (m_IsRunTurning || animState.IsName("RunTurn02"))
                {
                    if (animState.IsName("RunTurn02") && animState.normalizedTime < 1.0f)
                    {
                        SetCharForword(!m_CharStatesParams.IsCharForword, false, false, true);
                        this.GetComponent<CharSkillCtr>().OnSkillEnds(null);
                        ani.SetInteger("BuffState", 1);
                        PlayAnimator("Coma", 0, 0f);
                        m_IsRunTurning = false;
                    }
                    else
                    {
                        SetCharForword(!m_CharStatesParams.IsCharForword, false, false, true);
                        m_IsRunTurning = false;
                    }
                }
                m_CharStatesParams.m_bSleepStatus = true;
            }
            // Any clip that is not a hit reaction, a getup or a run turn is replaced by Coma, so
            // sleep waits for those reactions to finish before it takes over.
            if (!animState.IsName("Coma") && !animState.IsName("Interupt0") && !animState.IsName("Interupt1") && !animState.IsName("Knockback0") && !animState.IsName("Knockback1")
            && !animState.IsName("KnockbackEnd0") && !animState.IsName("KnockbackEnd1") && !animState.IsName("FloatInterupt") && !animState.IsName("Getup")
            && !animState.IsName("FloatKnockdownEnd") && !animState.IsName("RunTurn02") && !m_IsRunTurning)
            {
                this.GetComponent<CharSkillCtr>().OnSkillEnds(null);
                ani.SetInteger("BuffState", 1);
                PlayAnimator("Coma", 0, 0f);
            }
            if (animState.IsName("Coma"))
            {
                if (this.gameObject.tag == "NPC")
                {
                    // The role level is looked up once and cached in roleLevel; each frame in Coma
                    // sets an NPC's tolerance back to that level's value.
                    if (roleLevel == null)
                    {
                        roleLevel = roleEntity.LevelModelList.FirstOrDefault(levelModel => levelModel.Level == model.RoleStatus.Level);
                    }
                    model.RoleStatus.FightAttribute.Tolerance = roleLevel.Tolerance;
                }
                m_CharStatesParams.m_DisableLastTime = 0.1f;
                m_CharStatesParams.m_ForbidChangeForwardTime = 0.1f;
                // m_StopSleepTime is false while Coma plays and true while another clip plays
                // during sleep.
                m_CharStatesParams.m_StopSleepTime = false;
            }
            else
            {
                m_CharStatesParams.m_StopSleepTime = true;
            }
        }
        else
        {
            if (m_CharStatesParams.m_bSleepStatus)
            {
                // Waking sets BuffState back to 0 so the animator can leave Coma, unless a death
                // skill is pending, in which case that skill's clip plays instead.
                if (animState.IsName("Coma"))
                {
                    if (string.IsNullOrEmpty(m_CharStatesParams.m_DeadSkill))
                    {
                        ani.SetInteger("BuffState", 0);
                    }
                    else
                    {
                        PlayAnimator(m_CharStatesParams.m_DeadSkill, 0, 0f);
                    }
                }
                m_CharStatesParams.m_bSleepStatus = false;
                m_CharStatesParams.m_StopSleepTime = false;
            }
        }
        #endregion

        // True means all handlers ran; false is returned only after CharDead above.
        return true;
    }

    /// <summary>
    /// Counts down the per-character timers and applies the changes they trigger when they run out;
    /// it also records time-shift history for the current player.
    /// </summary>
    public void UpdateStateTime()
    {
        float deltaTime = Time.deltaTime;
        // GetTimeScale returns Time.timeScale only for the character whose role name matches the
        // current player while that player has TimeStop, so this division undoes the slow-down for
        // that character; for example deltaTime 0.002 at timeScale 0.1 becomes 0.02.
        deltaTime /= GetTimeScale();
        m_CharStatesParams.m_InvisiableShaderTime = m_CharStatesParams.m_InvisiableShaderTime - deltaTime;
        // Each timer is clamped at -1 so it stops falling once expired, and any value of 0 or
        // below counts as expired.
        m_CharStatesParams.m_InvisiableShaderTime = Mathf.Max(-1.0f, m_CharStatesParams.m_InvisiableShaderTime);
        m_CharStatesParams.m_SkillNameSaveTime = m_CharStatesParams.m_SkillNameSaveTime - deltaTime;
        m_CharStatesParams.m_SkillNameSaveTime = Mathf.Max(-1.0f, m_CharStatesParams.m_SkillNameSaveTime);
        if (m_CharStatesParams.m_SkillNameSaveTime <= 0)
        {
            // The remembered previous skill name is kept only while its save time lasts.
            m_CharStatesParams.m_PreSkillName = null;
        }
        if (m_CharStatesParams.m_BlackTime > 0)
        {
            if (blackObj == null)
            {
                // BlackCtr is looked up by name once, then cached.
                blackObj = GameObject.Find("BlackCtr");
            }
            m_CharStatesParams.m_BlackTime = m_CharStatesParams.m_BlackTime - deltaTime;
            m_CharStatesParams.m_BlackTime = Mathf.Max(-1.0f, m_CharStatesParams.m_BlackTime);
            if (m_CharStatesParams.m_BlackTime <= 0)
            {
                // When the blackout ends, a one-second cooldown starts if m_CanBlack is false, and
                // the held pose is released.
                if (!m_CharStatesParams.m_CanBlack)
                {
                    m_CharStatesParams.m_BlackRecoverTime = 1f;
                }
                m_CharStatesParams.m_BlackStopAction = "";
                m_CharStatesParams.m_BlackStopTime = 0f;
                ani.speed = 1f;
            }
            // While a stop action is stored, that clip is replayed at the stored time with speed 0
            // to hold the pose; on the expiry frame the action was just cleared, so nothing is
            // held.
            if (!string.IsNullOrEmpty(m_CharStatesParams.m_BlackStopAction))
            {
                PlayAnimator(m_CharStatesParams.m_BlackStopAction, 0, m_CharStatesParams.m_BlackStopTime);
                ani.speed = 0f;
            }
        }
        else if (!m_CharStatesParams.m_CanBlack)
        {
            // After the blackout, this cooldown runs out and then sets m_CanBlack back to true.
            m_CharStatesParams.m_BlackRecoverTime = m_CharStatesParams.m_BlackRecoverTime - deltaTime;
            m_CharStatesParams.m_BlackRecoverTime = Mathf.Max(-1.0f, m_CharStatesParams.m_BlackRecoverTime);
            if (m_CharStatesParams.m_BlackRecoverTime <= 0)
            {
                m_CharStatesParams.m_CanBlack = true;
            }
        }
        // The invisible shader is switched only when the timer crosses zero and
        // m_IsInvisiableShader shows it in the other state.
        if (m_CharStatesParams.m_InvisiableShaderTime > 0 && !m_IsInvisiableShader)
        {
            InvisiableSkinnedMesh();
        }
        else if (m_CharStatesParams.m_InvisiableShaderTime <= 0 && m_IsInvisiableShader)
        {
            VisiableSkinnedMesh();
        }
        m_MaterialChangeTime = m_MaterialChangeTime - deltaTime;
        m_MaterialChangeTime = Mathf.Max(-1.0f, m_MaterialChangeTime);
        // Once the material timer has expired, RecoverSkinnedMesh is called again on every frame.
        if (m_MaterialChangeTime <= 0)
        {
            RecoverSkinnedMesh();
            m_UpdateMaterialType = 0;
        }
        //重力时间的计算
        m_CharStatesParams.m_GravityLastTime = m_CharStatesParams.m_GravityLastTime - deltaTime;
        m_CharStatesParams.m_GravityLastTime = Mathf.Max(-1.0f, m_CharStatesParams.m_GravityLastTime);
        // When gravity ends, a character left in BoundFloats is returned to StandBy.
        if (m_CharStatesParams.m_GravityLastTime <= 0 && m_CharStatesParams.m_IsGravity)
        {
            m_CharStatesParams.m_IsGravity = false;
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("BoundFloats"))
            {
                PlayAnimator("StandBy");
            }
        }
        // The current player under gravity loses its skill, is held in BoundFloats while airborne,
        // and has control disabled each frame.
        if (this.gameObject.name == Assets.Scripts.Model.Logic.LPlayerStatus.CurrentPlayer && m_CharStatesParams.m_IsGravity)
        {
            if (m_CharStatesParams.m_InSkill)
            {
                this.gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null, false);
            }
            if (m_CharStatesParams.m_FloatPara > 0)
            {
                if (!ani.GetCurrentAnimatorStateInfo(0).IsName("BoundFloats"))
                {
                    PlayAnimator("BoundFloats");
                }
            }
            m_CharStatesParams.m_DisableLastTime = 0.1f;
        }

        #region 不受角色时停影响,即受到无限间隔的特殊伤害修正
        // Runs only when a special cooling time is configured. The delta timer counts down first;
        // on the frame it crosses zero, the cooling timer is reset to its full length. From then
        // on, the count falls by one each full cooling period until it reaches 0. For example,
        // delta 0.5 and cooling 2: no change for 0.5 s, then the count drops every 2 s.
        if (m_CharStatesParams.m_SpecialCountCoolingTime > 0)
        {
            float previousCoolingDeltaTime = m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime;
            m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime -= deltaTime;
            m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime = Mathf.Max(-1.0f, m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime);
            if (m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime <= 0)
            {
                m_CharStatesParams.m_CurrentSpecialCountCoolingTime -= deltaTime;
                m_CharStatesParams.m_CurrentSpecialCountCoolingTime = Mathf.Max(0, m_CharStatesParams.m_CurrentSpecialCountCoolingTime);
            }
            if (previousCoolingDeltaTime > 0 && m_CharStatesParams.m_CurrentSpecialCountCoolingDeltaTime <= 0)
            {
                m_CharStatesParams.m_CurrentSpecialCountCoolingTime = m_CharStatesParams.m_SpecialCountCoolingTime;
            }
            if (m_CharStatesParams.m_CurrentSpecialCountCoolingTime <= 0)
            {
                // The count never goes below 0, but the effect is refreshed every period even
                // after it reaches 0.
                m_CharStatesParams.m_CurrentSpecialCount--;
                m_CharStatesParams.m_CurrentSpecialCount = Mathf.Max(0, m_CharStatesParams.m_CurrentSpecialCount);
                Status.UpdateSpecialInjuredCountEffect(this.gameObject, m_CharStatesParams.m_CurrentSpecialCount);
                m_CharStatesParams.m_CurrentSpecialCountCoolingTime = m_CharStatesParams.m_SpecialCountCoolingTime;
            }
        }
        #endregion

        //时间偷取:登入队列
        if (this.gameObject.name == Assets.Scripts.Model.Logic.LPlayerStatus.CurrentPlayer)
        {
            //具有时间转移buff时缩短时倒记录时间
            vecQue.Add(this.gameObject.transform.position);
            // The four lists get one entry per call, so index i in each describes the same sample.
            GateQue.Add(Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName);
            EnergyQue.Add(model.RoleStatus.CurMP);
            LifeQue.Add(model.RoleStatus.CurHP);
            if (model.IsHaveCurrentStatus(StatusFuncType.TimeShiftStatus))
            {
                timeDelta = 1.5f;
            }
            else
            {
                timeDelta = 3f;
            }
            // The cap is a number of samples, not seconds: 90 samples with TimeShiftStatus, 180
            // without, which is 1.5 s or 3 s only at 60 calls per second.
            int maxHistoryCount = (int)(timeDelta * 60f);
            while (vecQue.Count > maxHistoryCount)
            {
                // The oldest sample is removed from all four lists together to keep them aligned;
                // when the cap drops from 180 to 90, up to 90 samples are trimmed in one call.
                vecQue.RemoveAt(0);
                GateQue.RemoveAt(0);
                EnergyQue.RemoveAt(0);
                LifeQue.RemoveAt(0);
            }
        }

        List<string> expiredMaterialNames = new List<string>();

        for (int i = 0; i < AddMaterialsList.Count; i ++)
        {
            // These material timers use the raw Time.deltaTime, not the rescaled delta used above.
            AddMaterialsList[i].time = AddMaterialsList[i].time - Time.deltaTime;
            AddMaterialsList[i].time = Mathf.Max(-1.0f, AddMaterialsList[i].time);

            if (AddMaterialsList[i].time <= 0)
            {
                expiredMaterialNames.Add(AddMaterialsList[i].name);
            }
        }

        // Expired names are gathered first and removed after the loop, so that removing entries
        // while looping cannot shift indices and skip items.
        for (int i = 0; i < expiredMaterialNames.Count; i++)
        {
            RemoveMaterials(expiredMaterialNames[i]);
        }
    }

    /// <summary>
    /// Returns the rewind position: the oldest sample if it was taken in the current gate,
    /// otherwise the oldest sample taken in the current gate. It falls back to the current position
    /// when the history is empty or no sample matches the gate.
    /// </summary>
    public Vector3 GetVec()
    {
        Vector3 result = this.gameObject.transform.position;
        if (vecQue.Count > 0)
        {
            if (GateQue[0] == Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName)
            {
                result = vecQue[0];
            }
            else
            {
                for (int i = 0; i < GateQue.Count; i++)
                {
                    if (GateQue[i] == Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName)
                    {
                        result = vecQue[i];
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 判断魂是否需要回复
    /// </summary>
    public void GetTimeShiftStaus()
    {
        // The model is fetched lazily because this can be called before the cached reference is
        // set.
        if (model == null)
        {
            model = this.GetComponent<CharInstanceModel>();
        }
        if (!model.IsHaveCurrentStatus(StatusFuncType.TimeShiftStatus))
        {
            return;
        }

        // Chooses the sample index the same way as GetVec, but defaults to index 0 when no sample
        // matches the current gate. Only HP is restored; MP is recorded but not applied here. An
        // empty history leaves HP unchanged.
        int gateIndex = 0;
        if (GateQue.Count > 0)
        {
            if (GateQue[0] != Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName)
            {
                for (int i = 0; i < GateQue.Count; i++)
                {
                    if (GateQue[i] == Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName)
                    {
                        gateIndex = i;
                        break;
                    }
                }
            }
            model.RoleStatus.CurHP = LifeQue[gateIndex];
        }
    }

    /// <summary>
    /// 重置时空倒流状态队列
    /// </summary>
    public void ResetTimeShiftStaus()
    {
        // All four lists are cleared and seeded with one current sample, so they stay the same
        // length and the GetVec and GetTimeShiftStaus lookups have an entry to use.
        vecQue.Clear();
        GateQue.Clear();
        EnergyQue.Clear();
        LifeQue.Clear();
        if (model == null)
        {
            model = this.GetComponent<CharInstanceModel>();
        }
        vecQue.Add(this.gameObject.transform.position);
        GateQue.Add(Assets.Scripts.Model.Logic.LMapStatus.CurrentGateName);
        EnergyQue.Add(model.RoleStatus.CurMP);
        LifeQue.Add(model.RoleStatus.CurHP);
    }

    /// <summary>
    /// Scale used to rescale this character's timers. Returns 1 when there is no current player,
    /// when the game is paused (timeScale 0, which also avoids dividing by zero) and for any
    /// character whose role name differs from the player's.
    /// </summary>
    public float GetTimeScale()
    {
        if (Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer() == null)
        {
            return 1;
        }
        if (Time.timeScale == 0)
        {
            return 1.0f;
        }
        // The match is by m_RoleName, so any CharCtr with the player's role name gets
        // Time.timeScale while the player has TimeStop.
        if (this.m_RoleName == Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().m_RoleName
        && Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
        {
            return Time.timeScale;
        }
        return 1.0f;
    }

    /// <summary>
    /// Static version for code that has no character: returns Time.timeScale while the current
    /// player has TimeStop, without the zero-timeScale check, and 1 otherwise.
    /// </summary>
    public static float GetTimeScaleNotChar()
    {
        if (Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer() == null)
        {
            return 1;
        }
        if (Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
        {
            return Time.timeScale;
        }
        return 1.0f;
    }
    #endregion
}
