/*
 * Handles forced displacement, landing resets and the staged death of a character. SetForceMove
 * writes distance, acceleration and duration into the MoveState held by m_CharStatesParams.
 * ForceMove reads that state on each call and turns it into a Rigidbody velocity, and
 * CancelForceMove zeroes it. Death runs in three steps: CharDead marks the character dead,
 * CharDeadInvoke runs on the next frame to settle tasks, rewards, achievements and pooling, and
 * CharDeadEnd runs after the role's keep time. IsInDeading blocks re-entry across these steps.
 * ChangeChar keeps a dead character alive as a static caster while its missiles remain.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色接口
/// </summary>
public partial class CharCtr : MonoBehaviour
{
    /// <summary>
    /// 强制角色进入移动状态
    /// </summary>
    public bool ForceMove()
    {
        // The early exit applies only when the touch-wall cancel flag is set. While either of the
        // two named animation states plays on layer 0, wall contact does not stop the forced move.
        AnimatorStateInfo animStateInfo = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (!animStateInfo.IsName("CS_Lachesis_30031")
            && !animStateInfo.IsName("Sprint") && m_IsTouchWallCancelMove == true)
        {
            return false;
        }

        // Both speeds start from the current velocity, so an axis with no forced move keeps its
        // existing velocity component.
        Rigidbody rigbody = gameObject.GetComponent<Rigidbody>();
        float speedx = rigbody.velocity.x;
        float speedy = rigbody.velocity.y;

        //如果强制位移状态1里有移动参数
        if (m_CharStatesParams.MoveState.HaveMoveXState())
        {
            float time = m_CharStatesParams.MoveState.MoveXTime;

            //如果是不带加速度的计算方式
            if (m_CharStatesParams.MoveState.MoveXA == 0f)
            {
                // Constant-speed case: the distance is spread over the original duration. For
                // example, 3 units over a raw time of 0.5 gives 6 units/s, and the sign is fixed
                // below.
                speedx = m_CharStatesParams.MoveState.MoveXDistance / m_CharStatesParams.MoveState.MoveXRawTime;
            }
            else//带加速度的计算方式
            {
                // SetForceMove stores MoveXA as zero or negative, so this product is never
                // negative and grows with MoveXTime. For example, a = -8 and time 0.25 give 2.
                speedx =  -m_CharStatesParams.MoveState.MoveXA * time;
            }
            //如果角色的朝向方向为正方向，并且要移动的距离也为正
            if (m_CharStatesParams.IsCharForword && m_CharStatesParams.MoveState.MoveXDistance > 0f)
            {
                speedx = Mathf.Abs(speedx);
            }
            //如果角色的方向是正的，而需要移动的距离为负数
            else if (m_CharStatesParams.IsCharForword && m_CharStatesParams.MoveState.MoveXDistance <= 0f)
            {
                speedx = -Mathf.Abs(speedx);
            }
            //如果角色的方向是负的，而需要移动的距离为正数
            else if (m_CharStatesParams.IsCharForword == false && m_CharStatesParams.MoveState.MoveXDistance > 0f)
            {
                speedx = -Mathf.Abs(speedx);
            }
            //如果角色的方向是负的，需要移动的距离也为负数
            else
            {
                speedx = Mathf.Abs(speedx);
            }
            if (m_CharStatesParams.MoveState.AddG)
            {
                // Gravity is scaled by the time, clamped to at least 0.5. For example, gravity.y =
                // -9.81 with time 0.2 gives -4.905, which is then compared with MaxDropSpeed
                // divided by the time scale.
                speedy = Physics.gravity.y * (time < 0.5f ? 0.5f : time);
                if (speedy > MaxDropSpeed / GetTimeScale())
                {
                    speedy = MaxDropSpeed / GetTimeScale();
                }
            }
            else
            {
                // Without AddG, a horizontal forced move holds the character at zero vertical
                // speed.
                speedy = 0f;
            }

        }
        // The Y move is computed after the X move, so it overrides any vertical speed the X branch
        // set through gravity.
        if (m_CharStatesParams.MoveState.HaveMoveYState())
        {
            float time = m_CharStatesParams.MoveState.MoveYTime;
            if (m_CharStatesParams.MoveState.MoveYA == 0f)
            {
                speedy = m_CharStatesParams.MoveState.MoveYDistance / m_CharStatesParams.MoveState.MoveYRawTime;
            }
            else
            {
                speedy = -m_CharStatesParams.MoveState.MoveYA * time;
            }

            // A distance of exactly 0 counts as upward here.
            if (m_CharStatesParams.MoveState.MoveYDistance >= 0)
            {
                speedy = Mathf.Abs(speedy);
            }
            else
            {
                speedy = -Mathf.Abs(speedy);
            }
           
        }
        // Gravity is switched off so the Rigidbody does not add its own fall on top of the
        // computed speeds. Both speeds are divided by the time scale. When no forced move is
        // active, velocity and gravity are left unchanged and false is returned.
        if (m_CharStatesParams.MoveState.HaveMoveState())
        {
            SetUseGravity(false);
            rigbody.velocity = new Vector3(speedx / GetTimeScale(), speedy / GetTimeScale(), 0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初始化强制位移
    /// </summary>
    /// <param name="addg">是否添加g加速度</param>
    /// <param name="gx">重力加速度</param>
    /// <param name="distance">移动距离，X轴为负数表示向后走，X轴为正，向前走，Y轴为负，向下走，Y轴为正，向上走，传递参数的时候，直接将负数传递进来即可</param>
    /// <param name="a">移动过程中的加速度值，传递进来的是负数，在SetForceMove方法中，又重新转成正数传递出去了，</param>
    /// <param name="t">水平移动方向移动需要的时间</param>
    public void SetForceMove(float distance, float a, float t, bool addg, CharForceMoveType moveType, bool isDisable = false, bool isStopSleepTime = false)
    {
        // A character that was bound, frozen or stopped in the last frame ignores the request
        // before any state is written.
        if (m_CharStatesParams.m_bLastFreamBound || m_CharStatesParams.bLastFreamFrozen || m_CharStatesParams.bLastFreamStop)
        {
            return;
        }
        // The stop-sleep flag is stored before the sleep check. Passing true lets the move through
        // while the character sleeps.
        m_CharStatesParams.m_StopSleepTime = isStopSleepTime;
        if (m_CharStatesParams.m_bSleepStatus && !m_CharStatesParams.m_StopSleepTime)
        {
            return;
        }

        // Any sign the caller passes is turned into a value that is zero or negative; ForceMove
        // negates it again to get a positive speed.
        a = -Mathf.Abs(a);

        if (moveType == CharForceMoveType.X)
        {
            // A "_Goust" object without an active ReplisomeObj drops the move. Replisome types 1,
            // 2 and 4 also drop it while IsCanMove is false.
            if (gameObject.name.Contains("_Goust"))
            {
                ReplisomeObj goust = gameObject.GetComponent<ReplisomeObj>();
                if (goust != null && goust.gameObject.activeInHierarchy)
                {
                    int type = goust.ReplisomeType;
                    //主人离开，驱散，播放动画，分身不可移动
                    if ((type == 1 || type == 2 || type == 4) && !goust.IsCanMove)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            if (a != 0)
            {
                // With acceleration, the caller's t is replaced by the duration from d = ½·|a|·t².
                // For example, distance 4 and a = -8 give sqrt(4 / 4) = 1 second. With a = 0 the
                // caller's t is kept.
                t = Mathf.Sqrt(Mathf.Abs(distance) / (Mathf.Abs(a) * 0.5f));
            }
            GetCharStateParams().MoveState.AddG = addg;
            GetCharStateParams().MoveState.MoveXA = a;
            GetCharStateParams().MoveState.MoveXDistance = distance;
            GetCharStateParams().MoveState.MoveXTime = t;
            // Time and RawTime start equal. ForceMove divides by RawTime in the constant-speed
            // case and multiplies by MoveXTime in the accelerated case.
            GetCharStateParams().MoveState.MoveXRawTime = t;
            // On the X axis m_IsDisable is always assigned, so false clears an earlier disable.
            // The Y branch only sets it when the flag is true.
            GetCharStateParams().m_IsDisable = isDisable;

            if (isDisable)
            {
                GetCharStateParams().m_DisableLastTime = t;
                GetCharStateParams().m_IsDisable = isDisable;
            }

        }
        else if (moveType == CharForceMoveType.Y)
        {
            // The Y branch has no Goust check and leaves AddG as it was.
            if (a != 0)
            {
                t = Mathf.Sqrt(Mathf.Abs(distance) / (Mathf.Abs(a) * 0.5f));
            }
            GetCharStateParams().MoveState.MoveYA = a;
            GetCharStateParams().MoveState.MoveYDistance = distance;
            GetCharStateParams().MoveState.MoveYTime = t;
            GetCharStateParams().MoveState.MoveYRawTime = t;
            if (isDisable)
            {
                GetCharStateParams().m_DisableLastTime = t;
                GetCharStateParams().m_IsDisable = isDisable;
            }
        }
    }
    /// <summary>
    /// 结束强制移动
    /// </summary>
    public void CancelForceMove(bool IsCancelX = true, bool IsCancelY = true)
    {
        // Each axis is cleared only when it has an active move, and only that axis's velocity
        // component is zeroed. Either axis also resets m_DisableLastTime. Gravity use is not
        // restored here.
        if (IsCancelX && GetCharStateParams().MoveState.HaveMoveXState())
        {
            GetCharStateParams().MoveState.AddG = false;
            GetCharStateParams().MoveState.MoveXA = 0f;
            GetCharStateParams().MoveState.MoveXDistance = 0f;
            GetCharStateParams().MoveState.MoveXTime = 0f;
            GetCharStateParams().MoveState.MoveXRawTime = 0f;
            GetCharStateParams().m_DisableLastTime = 0f;

            Rigidbody rigbody = gameObject.GetComponent<Rigidbody>();
            rigbody.velocity = new Vector3(0f, rigbody.velocity.y, rigbody.velocity.z);
        }
        if (IsCancelY && GetCharStateParams().MoveState.HaveMoveYState())
        {
            GetCharStateParams().MoveState.MoveYA = 0;
            GetCharStateParams().MoveState.MoveYDistance = 0;
            GetCharStateParams().MoveState.MoveYTime = 0;
            GetCharStateParams().MoveState.MoveYRawTime = 0;
            GetCharStateParams().m_DisableLastTime = 0f;

            Rigidbody rigbody = gameObject.GetComponent<Rigidbody>();
            rigbody.velocity = new Vector3(rigbody.velocity.x, 0f, rigbody.velocity.z);
        }
    }

    /// <summary>
    /// 设置角色的跳跃状态为InJumppint，跳跃到JumpTimes。
    /// </summary>
    public void SetJumpState(bool InJumpping = false, int JumpTimes = 0)
    {

        // The jump flag and count are always stored. The cleanup below runs only for the full
        // landing reset (false, 0).
        m_CharStatesParams.SetJumping(InJumpping);
        m_CharStatesParams.m_JumpTimes = JumpTimes;

        if (!InJumpping && JumpTimes == 0)
        {
            Animator ani = gameObject.GetComponent<Animator>();
            if (ani == null)
            {
                Debug.Log("Find Animator Faild in gameobject: " + gameObject.name);
                return;
            }
            CharSkillCtr charSkillCtr = gameObject.GetComponent<CharSkillCtr>();
            if (charSkillCtr == null)
            {
                return;
            }
            if(m_CharStatesParams.m_InSkill)
            {
                // A skill clip that contains "CS_" and is not yet an "_End" clip switches to its
                // end variant unless the skill is marked GroundNotInterrupted. For example,
                // "CS_X_1" becomes "CS_X_1_End". The skill is ended and then flagged as in-skill
                // again, so the end clip still counts as a skill.
                string clip = GetCurrentPlayingAnimationClip();
                if (clip.Contains("CS_") && !clip.Contains("_End"))
                {
                    ESkills skillEntity = LObjectIndex.GetSkillByClipName(clip);
                    if (skillEntity != null && skillEntity.GroundNotInterrupted == false)
                    {
                        clip = clip + "_End";
                        ani.Play(clip);
                        charSkillCtr.OnSkillEnds(null);
                        charSkillCtr.SetInSkill(true);
                    }
                }
            }
            //判断起跳的时候是不是浮空状态，如果是浮空状态的话，不要切换回待机动画，否则会和浮空恢复为非浮空状态。
            else if (ani.GetCurrentAnimatorStateInfo(0).IsName("FloatKnockdown") == false)
            {
                if (m_CharStatesParams.m_IsMoving)
                {
                    charSkillCtr.OnSkillEnds(null);
                }
                else
                {
                    charSkillCtr.OnSkillEnds(null);
                }

            }
            else
            {
                //状态1333镜像问题
                SkillEventsAct.AddDisableToChar(gameObject, 1);
            }
            // Continue-jump is cleared on every landing-reset path that does not return early for
            // a missing Animator or CharSkillCtr.
            m_CharStatesParams.m_IsContinueJump = false;
        }
    }

    /// <summary>
    /// 把角色变成非操作的战斗角色（用于塔内双人对战的比武招亲）
    /// </summary>
    public void ChangeChar()
    {
        // Hides every child and disables the collider, then forces CharCtr enabled and static.
        // Player, AI and action-callback scripts are removed. A LifeTimeCtr with a lifetime of 100
        // is guaranteed, and the "_Caster" suffix is copied into RoleStatus.Name. CharDeadEnd
        // calls this when cast missiles remain, so the object persists instead of returning to the
        // pool.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
        this.GetComponent<Collider>().enabled = false;
        this.GetComponent<CharCtr>().enabled = true;
        this.GetComponent<CharCtr>().IsStatic = true;
        if (this.GetComponent<PlayerController>() != null)
        {
            Assets.Scripts.Utility.Destroy(this.GetComponent<PlayerController>());
        }
        if (this.GetComponent<AIContorller>() != null)
        {
            Assets.Scripts.Utility.Destroy(this.GetComponent<AIContorller>());
        }
        if (this.GetComponent<LifeTimeCtr>() == null)
        {
            this.gameObject.AddComponent<LifeTimeCtr>();
        }
        if (this.GetComponent<CharActionCallBacks>() != null)
        {
            Assets.Scripts.Utility.Destroy(this.GetComponent<CharActionCallBacks>());
        }
        this.GetComponent<LifeTimeCtr>().m_LifeTime = 100.0f;
        this.name += "_Caster";
        this.GetComponent<CharInstanceModel>().RoleStatus.Name = this.name;
        Status.ClearAllDebuffer(this.gameObject);
    }


    public void CharDead(GameObject attacker = null, Vector3 ForceDir = default, int Force = 0, bool isForce = true)
    {
        // Death is skipped when a dead-skill name is set, when the character is already dead, or
        // when a death is in progress.
        if (!string.IsNullOrEmpty(GetCharStateParams().m_DeadSkill))
        {
            return;
        }
        if (GetCharStateParams().m_IsDead == true)
        {
            return;
        }
        if (IsInDeading == true)
        {
            return;
        }
        // The flag is raised before any further work, so calls triggered by summons or statuses
        // during this method return at the check above.
        IsInDeading = true;

        // Summons and debuffs are cleared before the feather check, so a revived character also
        // loses its debuffs.
        DeadAllSummonObj();
        Status.ClearAllDebuffer(gameObject);

        CharInstanceModel charModel = GetComponent<CharInstanceModel>();

        // Revive path: the equipment matching the first FeatherOfAngel status's PropID is removed.
        // HP is set to 70% of LifeLimit (1000 gives 700), "Dead2" plays and status 24 is added.
        // m_IsDead stays false, and no next-frame step is scheduled.
        if (charModel.IsHaveCurrentStatus(StatusFuncType.FeatherOfAngel))
        {
            List<CharStatusRes> featherStatuses = Status.GetCharStatusInfo(StatusFuncType.FeatherOfAngel, charModel.gameObject);
            if (featherStatuses.Count > 0)
            {
                int propsid = featherStatuses.FirstOrDefault().PropID;
                IMRoleEquipment featherEquipment = charModel.RoleStatus.EquipmentList.FirstOrDefault(equipment => equipment.PropsID == propsid);
                LPlayerStatus.DemountEquipment(charModel.RoleStatus, featherEquipment, false);
            }
            charModel.RoleStatus.CurHP = (int)(charModel.RoleStatus.FightAttribute.LifeLimit * 0.7f);
            PlayAnimator("Dead2");
            Status.AddStatusToChar(gameObject, gameObject, 24);
        }
        else
        {
            // For BossOracleS, a LifeConnectionCtr stops death outright. The first fatal call
            // plays CS_BossOracleS_5, records that the special skill ran, expires the dead status
            // and returns. Later calls return while that clip or its "_End" clip plays, and
            // proceed to real death otherwise.
            if (this.gameObject.name.Contains("BossOracleS"))
            {
                if (this.gameObject.GetComponent<LifeConnectionCtr>() != null)
                {
                    //为生命链接。是有再生的，不能让死亡流程继续执行。
                    return;
                }
                if (!this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CS_BossOracleS_5") 
                    && GetCharStateParams().m_IsExcuteSpecialDeadSkill == false)
                {
                    GetCharStateParams().m_IsExcuteSpecialDeadSkill = true;
                    PlayAnimator("CS_BossOracleS_5");
                    if (GetCharStateParams().m_DeadStatus > 0)
                    {
                        CharStatusRes deadStatus = Status.GetStatus(gameObject, GetCharStateParams().m_DeadStatus);
                        if (deadStatus != null)
                        {
                            deadStatus.m_CurLastTime = 0f;
                        }
                        GetCharStateParams().m_DeadStatus = 0;
                    }
                    return;
                }
                else
                {
                    if (GetCharStateParams().m_IsExcuteSpecialDeadSkill == true)
                    {
                        if (this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CS_BossOracleS_5"))
                        {
                            return;
                        }
                        else if (this.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CS_BossOracleS_5_End"))
                        {
                            return;
                        }
                    }
                }
            }
            // m_IsDead is set outside the try, and exceptions below are only logged. The character
            // therefore counts as dead and the next-frame step is still scheduled even if a
            // cleanup step throws.
            GetCharStateParams().m_IsDead = true;
            try
            {
                this.GetComponent<CharInstanceModel>().RoleStatus.CurHP = 0;
                if (GetCharStateParams().m_DeadStatus > 0)
                {
                    // The dead status is ended by zeroing its remaining time, and its id is
                    // cleared so it is not handled twice.
                    CharStatusRes deadStatus = Status.GetStatus(gameObject, GetCharStateParams().m_DeadStatus);
                    if (deadStatus != null)
                    {
                        deadStatus.m_CurLastTime = 0f;
                    }
                    GetCharStateParams().m_DeadStatus = 0;
                }
                LPlayerStatus.DropProps(gameObject, GetComponent<CharInstanceModel>().RoleStatus);
                // Killer and isKillForce are kept on the instance for the task and illustration
                // checks in CharDeadInvoke.
                Killer = attacker;
                isKillForce = isForce;
                Status.TriggerStatisticsKillCharByCamp(Killer, gameObject);

                if (GraspTheCastTarget != null)
                {
                    // The release event is found by scanning the comma-separated EventID of each
                    // of this role's "CS_" skills, in order, for the first id that is a
                    // GraspTheCastEnd model event. For example, "12,,40" checks 12 and then 40,
                    // and the empty piece is skipped. If no id matches, the grabbed target is not
                    // released here.
                    List<ESkills> roleSkills = LBase.ListAll<ESkills>().Where(skill => skill.CharName == GetRealRoleName() && skill.ClipName.Contains("CS_")).ToList();
                    List<int> eventList = LBase.ListAll<EModelEvents>().Where(modelEvent => modelEvent.Paramet1 == ParmaEventType.GraspTheCastEnd.ToString()).Select(modelEvent => modelEvent.ID).ToList();
                    int graspEndEventId = 0;
                    foreach (ESkills item in roleSkills)
                    {
                        if (!string.IsNullOrEmpty(item.EventID))
                        {
                            string[] ids = item.EventID.Split(',');
                            foreach (string id in ids)
                            {
                                if (!string.IsNullOrEmpty(id))
                                {
                                    int eventId = id.ToInt();
                                    if (eventList.Contains(eventId))
                                    {
                                        graspEndEventId = eventId;
                                        break;
                                    }
                                }
                            }
                        }
                        if (graspEndEventId != 0)
                            break;
                    }
                    if (graspEndEventId > 0)
                    {
                        EModelEvents graspEndEvent = LBase.Get<EModelEvents>(graspEndEventId);
                        if (graspEndEvent != null)
                            GraspTheCastEnd(gameObject, graspEndEvent.Paramet5, graspEndEvent.Paramet2.ToInt(), graspEndEvent.Paramet3.ToFloat(), graspEndEvent.Paramet4.ToFloat(), graspEndEvent.Paramet6.ToFloat(), graspEndEvent.Paramet7, graspEndEvent.Paramet8.ToBool());
                        else
                        {
                            // If the event record is missing, the grabbed target returns to
                            // StandBy and the grasp ends with default parameters.
                            GraspTheCastTarget.GetComponent<CharCtr>().PlayAnimator("StandBy");
                            GraspTheCastEnd(gameObject, "", 0, 0, 0, 0, "None", false);
                        }
                    }
                }
                // The forced move is cleared and the velocity zeroed, so the body stops where it
                // died.
                CancelForceMove();
                this.GetComponent<Rigidbody>().velocity = Vector3.zero;

                ClearAllStatusMaterial();
                //角色死亡的时候清除目标区域，攻击区域
                AreaDetectionCtr[] areas = gameObject.GetComponentsInChildren<AreaDetectionCtr>();
                // Only child areas whose names start with "JN_" are destroyed.
                for (int i = 0; i < areas.Length; i++)
                {
                    if (areas[i].gameObject.name.StartsWith("JN_"))
                    {
                        areas[i].DestoryArea();
                    }
                }
                if (gameObject.tag.CompareTo("Player") == 0)
                {
                    PlayerDeadBegin();
                }
            }
            catch (Exception e)
            {
                Debug.Log("CharDead:" + e.Message + " " + e.StackTrace);
            }

            // The method name string must match CharDeadInvoke. The delay of one frame's deltaTime
            // lets this frame's work finish first.
            Invoke("CharDeadInvoke", Time.deltaTime);
        }
    }

    private void CharDeadInvoke()
    {
        // RoleStatus.IsDead is set only here, one frame after m_IsDead.
        this.GetComponent<CharInstanceModel>().RoleStatus.IsDead = true;
        //执行角色死亡时的回调函数
        if (gameObject.GetComponent<ObjStatus>() != null)
        {
            gameObject.GetComponent<ObjStatus>().Die();
        }
        // The task context carries the killed object, its model and the role name, which the
        // kill-task sweeps read. The two player-kill sweeps run only when Killer is the current
        // player.
        TaskContext context = new TaskContext();
        context.SetParamsValue("bekilled", gameObject);
        context.SetParamsValue("enemyModel", GetComponent<CharInstanceModel>());
        context.SetParamsValue(TaskExcuteType.KillMonster.ToString(), m_RoleName);
        LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.KillMonster);
        if (Killer == LPlayerStatus.GetCurrentPlayer())
        {
            LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.PlayerKillWithTargetState);
            LPlayerTaskStatus.TaskExcuteSweep(context, TaskExcuteType.PlayerKillWithTimeAndNum);
        }

        // xp 加载
        if (gameObject.tag == "NPC" && !LMapStatus.IsInDlcLevel)
        {
            // An NPC killed outside a DLC level adds its illustrated id to the kill list and gives
            // its DeadExperience to the current player (0 for a nether imp). When ChangeExp
            // returns true, an upgrade effect for the current language is attached at the gate
            // camera's origin.
            ERole entity = LBase.Get<ERole>(gameObject.GetComponent<CharInstanceModel>().RoleStatus.RoleID);
            GameObject player = GameObject.Find(LPlayerStatus.CurrentPlayer);
            LPlayerStatus.GetCurrentPlayerStatus().KilledCharIllustratedList.Add(entity.IllustratedID);
            int experience = entity.DeadExperience;
            if (IsNetherImp)
            {
                experience = 0;
            }
            if (LPlayerStatus.ChangeExp(player.name, experience, player.GetComponent<CharInstanceModel>()))
            {
                GameObject upgradeEffect = Effect.PlayEffectByWorldPos("NewUpgrade_" + LGame.CurrentLanguage);
                upgradeEffect.transform.parent = LWeather.GetGateCamera().transform;
                upgradeEffect.transform.localPosition = Vector3.zero;
                GameObject missionsNameObj = GameObject.Find("UIMissionsName");
            }
        }

        // A Goust ends its lifetime and clears IsInDeading here. It skips collider reset, pooling,
        // death animation and CharDeadEnd.
        if (gameObject.name.Contains("_Goust"))
        {
            gameObject.GetComponent<ReplisomeObj>().LifeTime = 0f;
            IsInDeading = false;
            return;
        }

        // Any pending invisibility is cancelled and the mesh is made visible, so the death
        // animation can be seen.
        if (GetCharStateParams().m_InvisiableShaderTime > 0)
        {
            GetCharStateParams().m_InvisiableShaderTime = 0f;
            VisiableSkinnedMesh();
        }

        //撤销角色游戏物体身上的特效物体
        RemoveAllEffect();

        //撤销角色游戏物体自己引起的模糊区域
        TriggerObstacleEffectCtr[] obstacleEffects = gameObject.GetComponentsInChildren<TriggerObstacleEffectCtr>();
        for (int i = 0; i < obstacleEffects.Length; i++)
        {
            Component obstacleEffect = obstacleEffects[i];
            Assets.Scripts.Utility.Destroy(obstacleEffect.GetComponent<TriggerObstacleEffectCtr>());
            SkillAreaPoolManager.Destroy(obstacleEffect.transform);
        }

        BoxCollider charBoxcoll = gameObject.GetComponent<BoxCollider>();
        // The collider and the touch-wall trigger are restored to their normal shapes, so a pooled
        // character is reused with its normal size.
        charBoxcoll.center = m_CharNormalColliderCenter;
        charBoxcoll.size = m_CharNormalColliderSize;
        TouchWallTriggerCtr touchtrigger = gameObject.GetComponentInChildren<TouchWallTriggerCtr>();
        if (touchtrigger != null)
        {
            touchtrigger.gameObject.GetComponent<BoxCollider>().center = m_CharTouchWallColliderCenter;
        }

        if (gameObject.tag.CompareTo("Player") != 0)
        {
            // A non-player body is prepared for pooling and frozen as kinematic with its colliders
            // off. CharDeadEnd turns the colliders and physics back on.
            CharPoolManager.PreparingToDestroy2(gameObject);

            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            //碰撞器设置为不激活状态
            foreach (Collider ownCollider in GetComponents<Collider>())
            {
                ownCollider.enabled = false;
            }
            //是我方的人物死亡还是敌方的人物死亡
            if (GetComponent<CharInstanceModel>().RoleStatus.SideNum == 0)
            {
                // Only side 0 deaths count toward kill statistics. A role's first illustrated kill
                // adds it to the list and fires CharIllustrationTrigger for Killer.
                if (LMapStatus.GetCurrentGate().IsMagicTower && !LMapStatus.GetCurrentGate().IsBoosGate)
                {
                    LPlayerStatus.GetCurrentPlayerStatus().KilledCharRecord.AddKilledNum(LMapStatus.GetCurrentGate().ID);
                }
                LAchievement.AddKilled();

                if (!AchievementManager.Instance.AchievementData.IllustratedList.Contains(roleEntity.IllustratedID))
                {
                    AchievementManager.Instance.AchievementData.IllustratedList.Add(roleEntity.IllustratedID);
                    Status.RoleStatusTrigger(Killer, StatusFuncType.CharIllustrationTrigger, true);
                }
                LAchievement.DoAchievement(AchievementType.KillTheMonster, "1", 0);
            }
            if (!string.IsNullOrEmpty(roleEntity.FrozenDeadEffect) || !string.IsNullOrEmpty(roleEntity.BurnDeadEffect) || !string.IsNullOrEmpty(roleEntity.NormalDeadEffect))
            {
                // A death-effect controller is added only when the role names at least one death
                // effect. The Frozen status selects the frozen effect; otherwise the normal effect
                // name is used.
                CharDeadCtr deadCtr = gameObject.AddComponent<CharDeadCtr>();
                if (GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Frozen))
                {
                    deadCtr.DeadType = DeadType.Frozen;
                    deadCtr.Name = roleEntity.FrozenDeadEffect;
                }
                else
                {
                    deadCtr.DeadType = DeadType.Normal;
                    deadCtr.Name = roleEntity.NormalDeadEffect;
                }
            }
        }
        else
        {
            // A player character keeps its physics and colliders and only has its scripts cleared.
            CharPoolManager.ClearScripts(gameObject);
        }


        //死亡事件监听
        AIContorller aiController = GetComponent<AIContorller>();
        // Death events configured on the AI controller run before the death animation starts.
        if (aiController != null && aiController.DeathEvents.Count > 0)
        {
            EventManager.ExcuteAllEvent(aiController.DeathEvents, gameObject);
        }

        // The "Dead" state plays when the animator has it; otherwise the character falls back to
        // StandBy.
        if (ani.HasState(0, DeadHash))
        {
            PlayAnimator("Dead");
        }
        else
        {
            GetComponent<Animator>().Play("StandBy");
        }

        // CharDeadEnd runs after the role's DeadKeeTime in seconds.
        Invoke("CharDeadEnd", roleEntity.DeadKeeTime);     
    }
    private void CharDeadEnd()
    {
        // IsInDeading is cleared first, so a later death of the reused object can start again.
        // Colliders and physics are restored for the next use.
        IsInDeading = false;
        RemoveAllEffect();
        gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null);

        foreach (Collider ownCollider in GetComponents<Collider>())
        {
            ownCollider.enabled = true;
        }
        GetComponent<Rigidbody>().isKinematic = false;

        // While missiles cast by this character remain, it becomes a static caster instead of
        // being destroyed, so those missiles keep their owner.
        if (m_CastedMissileList.Count > 0)
        {
            ChangeChar();
        }
        else
        {
            CharPoolManager.DestroyChar(gameObject);
        }


        if (gameObject.tag.CompareTo("Player") == 0)
        {
            PlayerDeadEnd();
        }
    }

    /// <summary>
    /// 玩家死亡开始时候调用的方法
    /// </summary>
    private void PlayerDeadBegin()
    {
        // Fills gameOverData for the game-over screen, then restores the player and resets the
        // game state.
        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        // The location is the translated gate description followed by the current block name in
        // brackets. When the player is in no area, the brackets are empty.
        gameOverData.ArrivalsAddress = LLanguageInfo.GetValue(LMapStatus.GetCurrentGateController().MyGate.Description) + "(" + LMapStatus.GetCurrentGateController().GetPlayerInArea()?.BlockName + ")";

        // Play time in seconds is written as hours:minutes:seconds without zero padding. For
        // example, 3725 seconds gives "1:2:5".
        gameOverData.UseTime = (int)(StatusManager.Instance.GStatus.GameTimeLength / 3600f) + ":" + (int)(((StatusManager.Instance.GStatus.GameTimeLength % 3600f)) / 60f) + ":" + (int)((StatusManager.Instance.GStatus.GameTimeLength % 3600f) % 60f);

        gameOverData.KilledNum = playerStatus.KilledCharRecord.GetTotalNum();
        gameOverData.CurrentGold = (int)playerStatus.Gold;

        IMRoleLicense license = playerStatus.GetLastLicense();

        if (license != null)
        {
            gameOverData.LicenseCupType = license.CupType;

            gameOverData.LicenseName = license.Entity().Name;

        }
        AppUI.GetWindow<PagesWindow>().ClosePage();
        AppUI.Instance.Hide();
        AppUI.Instance.UIBack.SetActive(false);

        // The death position is stored as "x*y" under a stat key that carries a timestamp, so each
        // death gets its own entry.
        string posString = this.gameObject.transform.position.x + "*" + this.gameObject.transform.position.y;

        StatManager.SetStringStat("playerdead_dress_" + System.DateTime.Now.ToString("yyyyMMddHHmmss"),
            LMapStatus.GetCurrentGate().Name,
            posString);
        // Deaths are counted per save id, starting at 1 the first time.
        if (!AchievementManager.Instance.AchievementData.GameDeadTimes.ContainsKey(StatusManager.Instance.GStatus.ID))
        {
            AchievementManager.Instance.AchievementData.GameDeadTimes.Add(StatusManager.Instance.GStatus.ID, 1);
        }
        else
        {
            AchievementManager.Instance.AchievementData.GameDeadTimes[StatusManager.Instance.GStatus.ID]++;
        }
        LAchievement.AddPlayerDead();


        // Gold is halved with truncation and the loss is recorded. For example, 301 gold keeps
        // 150, and LoseGold is 151.
        int gold = (int)playerStatus.Gold;
        // HP is refilled and IsDead cleared before ResetGameStatus, so the player restarts alive.
        // The kill record is emptied, so the next game-over count starts from zero.
        playerStatus.CurHP = playerStatus.FightAttribute.LifeLimit;
        playerStatus.Gold = (int)(playerStatus.Gold * 0.5);
        playerStatus.KilledCharRecord.Clear();
        gameOverData.LoseGold = (int)(gold - playerStatus.Gold);
        playerStatus.IsDead = false;
        AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Close();
        AppUI.GetPage<Page_BattleUI>().BossBattleEnd.Close();
        // Both boss-battle panels are closed and the boss-battle flag is cleared, so the reset
        // does not resume a boss fight.
        StatusManager.Instance.GStatus.InBoosBattle = false;
        ResetGameStatus();
    }
}
