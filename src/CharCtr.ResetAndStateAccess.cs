/*
 * Resets the player after a round or at game end, tears characters down, and exposes character
 * state plus per-frame helpers for gravity, facing, ground slope, triggers and summons. Both reset
 * methods move the player to a fixed position, clear round status, refill the first shortcut slot,
 * clear the ReStart flag and save under "StarRiver town". Only ResetGameStatus also strips
 * equipment, chips and key items. Most members read or write the shared m_CharStatesParams object,
 * so its setters change what every other CharCtr method sees. Summons are tracked in two
 * name-keyed dictionaries of lists, and only SummonObjRecord is pruned of dead objects when
 * counted.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CharCtr : MonoBehaviour
{
    public void ResetGameStatus()
    {
        // In Normal mode nothing is reset; the whole method only runs in other game modes.
        if (StatusManager.Instance.GStatus.GameModel == GameMode.Normal)
        {
            return;
        }

        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        // Only the first item found in the weapon slot is demounted, and this happens before
        // InitEquipment rebuilds the equipment from roleEntity.
        var weaponEquipment = playerStatus.EquipmentList.FirstOrDefault(equipment => equipment.Slot == EquipmentSlot.Weapon);

        if (weaponEquipment != null)
        {
            LPlayerStatus.DemountEquipment(playerStatus, weaponEquipment, false);
        }

        LPlayerStatus.InitEquipment(playerStatus, roleEntity);
        LPlayerStatus.UninstallAllOtherWeapon(playerStatus);
        // The chips removed here are kept in gameOverData.LoseChip, and PlayerDeadEnd passes
        // gameOverData to the game-over page.
        gameOverData.LoseChip = LPlayerStatus.UninstallAllChip(playerStatus);

        // Matches are gathered first and removed afterwards, because removing from PropsList
        // inside its own foreach would throw InvalidOperationException.
        List<IMRoleProps> deleteProps = new List<IMRoleProps>();

        foreach (IMRoleProps prop in playerStatus.PropsList)
        {
            // Both Key and MagicCore props are dropped here, while ResetGameStatusGameEnd drops
            // only MagicCore, so keys survive that path.
            if (prop.Type == PropsType.Key || prop.Type == PropsType.MagicCore)
            {
                deleteProps.Add(prop);
            }
        }

        deleteProps.ForEach(propToDelete => playerStatus.PropsList.Remove(propToDelete));
        // The facing is read before the move so ChangePlayerPosition can keep the character
        // pointing the same way.
        var isCharForword = this.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;

        LPlayerStatus.ChangePlayerPosition(this.gameObject.name, new Vector3(-45.232f, -0.466f, 0), isCharForword);

        StatusManager.Instance.ClearRoundStatus(playerStatus);

        playerStatus.CurTime = 0;
        // The first shortcut entry is refilled to MaxTreatmentPotionNum, and CurTime restarts at
        // zero.
        playerStatus.ShortcutKeyList.FirstOrDefault().Num = playerStatus.MaxTreatmentPotionNum;

        // ReStart is cleared before SaveCurrentStatus, so the saved state does not carry the
        // restart flag.
        StatusManager.Instance.GStatus.ReStart = false;

        LMapStatus.SaveCurrentStatus("StarRiver town");
    }


    /// <summary>
    /// Does the same relocation, round clear, potion refill and save as ResetGameStatus, but runs
    /// in every game mode, keeps equipment, chips and keys, and removes only MagicCore props.
    /// </summary>
    public void ResetGameStatusGameEnd()
    {
        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();

        var isCharForword = this.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;

        LPlayerStatus.ChangePlayerPosition(this.gameObject.name, new Vector3(-45.232f, -0.466f, 0), isCharForword);

        StatusManager.Instance.ClearRoundStatus(playerStatus);

        playerStatus.CurTime = 0;
        playerStatus.ShortcutKeyList.FirstOrDefault().Num = playerStatus.MaxTreatmentPotionNum;

        List<IMRoleProps> deleteProps = new List<IMRoleProps>();

        // As in ResetGameStatus, matches are collected before removal so the list is not changed
        // while it is being iterated.
        foreach (IMRoleProps prop in playerStatus.PropsList)
        {
            if (prop.Type == PropsType.MagicCore)
            {
                deleteProps.Add(prop);
            }
        }

        deleteProps.ForEach(propToDelete => playerStatus.PropsList.Remove(propToDelete));


        StatusManager.Instance.GStatus.ReStart = false;

        LMapStatus.SaveCurrentStatus("StarRiver town");
    }

    /// <summary>
    /// Freezes the body and disables its collider, then renames the object to CurrentPlayer plus
    /// "_Cache" and clears LPlayerStatus.player, so the dead body is no longer treated as the
    /// current player. The game-over page then receives gameOverData with whatever was stored in it
    /// earlier.
    /// </summary>
    private void PlayerDeadEnd()
    {
        // The body is made kinematic first, so zeroing the velocity is not undone by physics on
        // the next step.
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<BoxCollider>().enabled = false;
        this.gameObject.name = LPlayerStatus.CurrentPlayer + "_Cache";
        LPlayerStatus.player = null;
        AppUI.Instance.Show();
        AppUI.GetWindow<PagesWindow>("").ShowPage("Page_GameOver", true, gameOverData);
    }

    /// <summary>
    /// 摧毁角色
    /// </summary>
    public void DestoryChar()
    {
        // A character with a LifeTimeCtr is only expired by setting m_LifeTime to 0, and that
        // component does the rest. Without one, teardown happens here only when no m_DeadSkill is
        // set; if a dead skill is named, this call does nothing.
        if (gameObject.GetComponent<LifeTimeCtr>() != null)
        {
            gameObject.GetComponent<LifeTimeCtr>().m_LifeTime = 0;
        }
        else
        {
            if (string.IsNullOrEmpty(GetCharStateParams().m_DeadSkill))
            {
                // An active invisibility shader is cancelled and the mesh made visible before the
                // object goes back to the pool.
                if (GetCharStateParams().m_InvisiableShaderTime > 0)
                {
                    GetCharStateParams().m_InvisiableShaderTime = 0;
                    VisiableSkinnedMesh();
                }

                if (gameObject.GetComponent<CharSkillCtr>() != null)
                {
                    // Any running skill is ended, passing true only as the fourth flag, before
                    // effects are removed.
                    gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                }

                RemoveAllEffect();

                // Each TriggerObstacleEffectCtr in the children loses that component and its
                // transform goes back to SkillAreaPoolManager, before the character itself goes
                // back to CharPoolManager.
                foreach (TriggerObstacleEffectCtr obstacleEffect in GetComponentsInChildren<TriggerObstacleEffectCtr>())
                {
                    Component triggerEffect = obstacleEffect;
                    Utility.Destroy(triggerEffect.GetComponent<TriggerObstacleEffectCtr>());
                    SkillAreaPoolManager.Destroy(triggerEffect.transform);
                }

                CharPoolManager.DestroyChar(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Copies the local pose of every bone under the source's "Bip001" onto the bone with the same
    /// name under the target's "Bip001". A null argument or a missing root on either side makes
    /// this a no-op.
    /// </summary>
    private void CopySkeletonPosition(GameObject source, GameObject target)
    {
        if (source == null || target == null)
        {
            return;
        }

        //对骨骼层级的Bip1进行大小复制
        Transform srcRootTransform = source.transform.Find("Bip001");
        Transform destRootTransform = target.transform.Find("Bip001");

        if (srcRootTransform == null || destRootTransform == null)
        {
            return;
        }

        destRootTransform.localPosition = srcRootTransform.localPosition;
        destRootTransform.localRotation = srcRootTransform.localRotation;
        destRootTransform.localScale = srcRootTransform.localScale;

        //然后再对每个骨骼复制一次信息
        Transform[] srcTransform = srcRootTransform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < srcTransform.Length; i++)
        {
            Transform srcT = srcTransform[i];
            Transform destT = Utility.FindChild(destRootTransform, srcT.name);
            if (destT != null)
            {
                destT.localPosition = srcT.localPosition;
                destT.localRotation = srcT.localRotation;
                destT.localScale = srcT.localScale;
            }
        }
    }

    /// <summary>
    /// Clones the whole character 0.1 forward on z, freezes the clone's animator on the current
    /// frame of the current clip, and hands the clone to an IllusionCtr that is initialised with
    /// LastTime.
    /// </summary>
    public void LauchIllusion(float LastTime)
    {
        GameObject illusionObj = Instantiate(gameObject, gameObject.transform.position, gameObject.transform.rotation);
        illusionObj.transform.position += new Vector3(0, 0, 0.1f);
        illusionObj.name = gameObject.name + "_Illusion";
        Animator animator = illusionObj.GetComponent<Animator>();

        // If the clone has no Animator, the method returns after logging, leaving the clone in the
        // scene without an IllusionCtr.
        if (animator == null)
        {
            Debug.Log("Can not find Animator!");
            return;
        }

        //播放当前动画的当前帧
        string playingClip = GetCurrentPlayingAnimationClip();
        // normalizedTime counts completed loops in its integer part. For example, 2.3 becomes 0.3,
        // so the clone starts at the same point inside the clip.
        float normalizedTime = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;

        if (normalizedTime > 1)
        {
            normalizedTime -= Mathf.Floor(normalizedTime);
        }

        animator.Play(playingClip, 0, normalizedTime);//在0层播放当前动画

        // For the Run clip, the clone's Moving parameter is also set to 1.
        if (playingClip == "Run")
        {
            animator.SetInteger("Moving", 1);
        }

        // A speed of 0 holds the clone on the frame that Play just selected.
        animator.speed = 0;


        IllusionCtr illusionCtr = illusionObj.AddComponent<IllusionCtr>();
        illusionCtr.Init(LastTime);
    }

    /// <summary>
    /// Only records the illusion lifetime, launch time and frame interval in m_CharStatesParams;
    /// nothing here spawns an illusion.
    /// </summary>
    public void ContinuingIllusion(float LaunchTime, int FreamInterval, float IllusionLifeTime)
    {
        m_CharStatesParams.m_IllusionLifeTime = IllusionLifeTime;
        m_CharStatesParams.m_LaunchIllusionLastTime = LaunchTime;
        m_CharStatesParams.m_LaunchIllusionFreamInterval = FreamInterval;
    }

    //判断角色是否朝向右侧，true为是，false则为否
    public bool GetForword()
    {
        // Returns the IsCharForword flag from m_CharStatesParams.
        return m_CharStatesParams.IsCharForword;
    }

    public void SetClimbTriggerState(int num, bool state)
    {
        // num indexes m_ClimbTriggerState directly, so it must be within that array's bounds.
        m_CharStatesParams.m_ClimbTriggerState[num] = state;
    }

    public void SetCWallJumpTriggerState(bool state)
    {
        m_CharStatesParams.m_WallJumpTriggerState = state;
    }


    public void SetJumpFromWallState(int b)
    {
        m_CharStatesParams.m_JumpFromWall = b;
    }

    /// <summary>
    /// Returns the name of the first layer-0 clip whose name matches the current state's name. It
    /// returns an empty string when there is no Animator or controller, when the animator is not
    /// active and enabled, or when no clip name equals the state name.
    /// </summary>
    public string GetCurrentPlayingAnimationClip()
    {
        // This local hides the inherited gameObject property inside the method.
        GameObject gameObject = this.gameObject;

        if (gameObject == null)
        {
            return string.Empty;
        }

        Animator animator = gameObject.GetComponent<Animator>();

        if (animator == null)
        {
            Debug.Log("Faild to find Animator Component in GameObject: " + this.gameObject.name);
            return "";
        }

        if (animator.runtimeAnimatorController == null)
        {
            Debug.Log("Faild to find Animator runtimeAnimatorController in GameObject: " + this.gameObject.name);
            return "";
        }

        // Only clips currently playing on layer 0 are considered.
        AnimatorClipInfo[] clipInfos = animator.GetCurrentAnimatorClipInfo(0);

        foreach (AnimatorClipInfo clip in clipInfos)
        {
            if (animator.isActiveAndEnabled)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(clip.clip.name))
                {
                    return clip.clip.name;
                }
            }
        }
        return string.Empty;
    }

    public CharStatesParams GetCharStateParams()
    {
        return m_CharStatesParams;
    }
    public void SetCharStateParams(CharStatesParams p)
    {
        // Replaces the shared reference, so later reads by every method in the class see the new
        // object.
        m_CharStatesParams = p;
    }

    public void SetLastClimbTriggerDir(bool isForword)
    {
        m_CharStatesParams.m_LastClimbCharForword = isForword;
    }

    public void SetCanChangeForwordInSkillTime(float time)
    {
        // This setter is paired with GetCanCanChangeForwordInSkillTime, which returns the same
        // field unchanged.
        m_ChangeForwordInSkillLastTime = time;
    }

    public float GetCanCanChangeForwordInSkillTime()
    {
        return m_ChangeForwordInSkillLastTime;
    }

    public void SetUseGravity(bool isUseGravity)
    {
        IsUseGravity = isUseGravity;
    }

    /// <summary>
    /// Applies custom gravity only when IsUseGravity is set, the character is not held by a wall,
    /// and its ERole has ActivityRange OnlyInArea; otherwise the body is left untouched.
    /// </summary>
    private void UseGravity()
    {
        Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();

        if (!IsUseGravity)
        {
            return;
        }

        if (InAdsorptionWall)
        {
            return;
        }

        ERole ent = LBase.Get<ERole>(this.GetComponent<CharInstanceModel>().RoleStatus.RoleID);

        if (ent != null && ent.ActivityRange == EActivityRange.OnlyInArea)
        {
            // The timeScale used for the speed caps stays at 1 until m_IsEnterTimeStop is set,
            // while the gravity force always uses GetTimeScale.
            float timeScale = GetTimeScale();

            if (!GetCharStateParams().m_IsEnterTimeStop)
            {
                timeScale = 1;
            }

            ///当时间减速的时候增加重力，使其受重力速度影响与平时几乎相等
            float ScaleFix = 1;

            if (GetTimeScale() < 1)
            {
                ScaleFix = 0.45f;
            }

            // ScaleFix boosts gravity while time is slowed. With mass 1 and scale 1 the force is
            // -45; with scale 0.5, ScaleFix is 0.45 and the force is -45 / 0.225 = -200.
            float gravity = rigidbody.mass * -45 / (GetTimeScale() * ScaleFix);

            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("JumpCrushWall"))
            {
                // The JumpCrushWall state keeps only 40% of the gravity.
                gravity *= 0.4f;
            }

            rigidbody.AddForce(0, gravity, 0);

            // Vertical speed past MaxDropSpeed / timeScale is clamped to MaxDropSpeed /
            // GetTimeScale(). Under slowed time this also sets m_IsEnterTimeStop, so later checks
            // use the real scale.
            if (rigidbody.velocity.y > MaxDropSpeed / timeScale)
            {
                if (GetTimeScale() < 1)
                {
                    GetCharStateParams().m_IsEnterTimeStop = true;
                }
                rigidbody.velocity = new Vector3(rigidbody.velocity.x, MaxDropSpeed / GetTimeScale(), rigidbody.velocity.z);
            }

            if (ani)
            {
                // In the Float state, vertical speed is held at no less than MaxGravitySpeed
                // scaled by time, so the character sinks slowly.
                if (ani.GetCurrentAnimatorStateInfo(0).IsName("Float"))
                {
                    if (rigidbody.velocity.y < MaxGravitySpeed / timeScale)
                    {
                        rigidbody.velocity = new Vector3(rigidbody.velocity.x, MaxGravitySpeed / GetTimeScale(), rigidbody.velocity.z);
                    }
                }
            }
            // On the second jump, before time stop is flagged, a non-zero velocity is divided once
            // by the time scale and the flag is set so it is not divided again. For example, 4 at
            // scale 0.5 becomes 8.
            if (m_CharStatesParams.m_JumpTimes == 2 && !GetCharStateParams().m_IsEnterTimeStop)
            {
                if (rigidbody.velocity != Vector3.zero)
                {
                    rigidbody.velocity = rigidbody.velocity / GetTimeScale();
                    GetCharStateParams().m_IsEnterTimeStop = true;
                }
            }
        }
    }

    /// <summary>
    /// Stops movement, ends any skill, returns to StandBy and zeroes the velocity. A CharSkillCtr
    /// must be present, because its result is used without a null check.
    /// </summary>
    public void RecoveryMode()
    {
        GetCharStateParams().SetMoving(MoveType.None);

        gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
        PlayAnimator("StandBy");
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
    public void LookAtSomeOneTalk(GameObject target, bool talk = true)
    {
        if (target == null)
        {
            return;
        }

        CharCtr charCtr = gameObject.GetComponent<CharCtr>();
        // Vector3.Angle is unsigned, from 0 to 180 degrees. When the target is more than 0.2 ahead
        // on z, the angle is mirrored to 360 minus itself. For example, 150 becomes 210, which
        // faces left.
        float angle = Vector3.Angle(new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z) - gameObject.transform.position, Vector3.right);

        if (target.transform.position.z > gameObject.transform.position.z && target.transform.position.z - gameObject.transform.position.z > 0.2f)
        {
            angle = 360 - angle;
        }

        Vector3 targetEuler = new Vector3(0, angle, 0);
        // The rotation is saved here and restored after SetCharForword, so only the facing flag
        // changes now. LookAtSomeOneTalkUpdate then turns the body toward LookAtSomeOneAngle.
        Vector3 originalEuler = gameObject.transform.localEulerAngles;

        ///根据目标所在方向设定角色朝向
        // Only angles between 90 and 270 face left; a mirrored one such as 330 faces right.
        if (targetEuler.y > 90 && targetEuler.y < 270)
        {
            charCtr.SetCharForword(false, false, false, true);
        }
        else
        {
            charCtr.SetCharForword(true, false, false, true);
        }

        gameObject.transform.localEulerAngles = originalEuler;

        LookAtSomeOneAngle = angle;
        // This one-second window is counted down by LookAtSomeOneTalkUpdate, which stops turning
        // once it runs out.
        LookAtSomeOneLastTime = 1f;


        if (GetComponent<AIContorller>() != null)
        {
            // For NPCs with an AIContorller, the target position is also stored in
            // imNPC.CurrentLookAt.
            GetComponent<AIContorller>().imNPC.CurrentLookAt = target.transform.position;
        }

        if (!talk)
        {
            return;
        }

        AnimatorStateInfo curState = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        // The talk motion is restarted only if it is not already playing or has finished
        // (normalizedTime of 1 or more), so repeated calls do not cut an ongoing talk short.
        if (!curState.IsName(NPCAnimatorState.NPCTalk.ToString()) || curState.normalizedTime >= 1)
        {
            this.ForcePlayMotion(NPCAnimatorState.NPCTalk.ToString(), 0);
        }

    }

    /// <summary>
    /// Counts down LookAtSomeOneLastTime and, while it is still non-negative, eases the y rotation
    /// toward LookAtSomeOneAngle with LerpAngle at a rate of deltaTime times 5.
    /// </summary>
    private void LookAtSomeOneTalkUpdate()
    {
        LookAtSomeOneLastTime -= Time.deltaTime;

        if (LookAtSomeOneLastTime < 0)
        {
            return;
        }

        float currentLookeAngle = gameObject.transform.localEulerAngles.y;


        if (currentLookeAngle != LookAtSomeOneAngle)
        {
            float angle = Mathf.LerpAngle(currentLookeAngle, LookAtSomeOneAngle, Time.deltaTime * 5f);
            //角度转动量非常小的时候不要再转了否则动画切换有抖动
            if (Mathf.Abs(currentLookeAngle - LookAtSomeOneAngle) < 1)
            {
                gameObject.transform.localEulerAngles = new Vector3(0, LookAtSomeOneAngle, 0);
            }
            else
            {
                gameObject.transform.localEulerAngles = new Vector3(0, angle, 0);
            }
        }
    }

    /// <summary>
    /// 强制播放能打断其他动作
    /// </summary>
    /// <param name="motionName">动作名字</param>
    public void ForcePlayMotion(string motionName, float? normalizedTime = null, Action forcePlayMotionComplated = null)
    {
        // InForcePlayMotion is set and the completion callback is stored before playback, and the
        // previous clip name and time are recorded so other code can return to them.
        InForcePlayMotion = true;
        ForcePlayMotionComplated = forcePlayMotionComplated;
        Animator animator = gameObject.GetComponent<Animator>();

        try
        {
            ForcePlayMotionPrevName = GetCurrentPlayingAnimationClip();
            ForcePlayMotionPrevTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

            if (normalizedTime == null)
            {
                PlayAnimator(motionName);
            }
            else
            {
                PlayAnimator(motionName, 0, normalizedTime.Value);
            }
        }
        catch
        {
            Debug.Log("缺少动画状态 " + motionName);
        }
    }


    /// <summary>
    /// Zeroing the timer stops LookAtSomeOneTalkUpdate from turning further. After InitCharForword,
    /// the rotation snaps to 0 for right-facing or -180 for left-facing.
    /// </summary>
    public void CancelLookAtSomeOne()
    {
        LookAtSomeOneLastTime = 0f;
        LookAtSomeOneAngle = 0f;
        InitCharForword();

        if (GetCharStateParams().IsCharForword)
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
        }
    }

    /// <summary>
    /// 角色的足下两端分别向下方射出射线，比较两侧射线碰到的位置，即可得到地形的倾斜角度；并检测身后是否有悬崖
    /// </summary>
    public void CheckGroundTiltAngle()
    {
        BoxCollider coll = GetComponent<BoxCollider>();
        if (coll == null)
        {
            return;
        }

        // Each ray starts at a side edge of the collider, half its height above the pivot, and is
        // cast downward for the full collider height against layer mask 8193.
        Vector3 leftRayOrigin = new Vector3(transform.position.x - coll.size.x * 0.5f, transform.position.y + coll.size.y * 0.5f, transform.position.z);
        Vector3 rightRayOrigin = new Vector3(transform.position.x + coll.size.x * 0.5f, transform.position.y + coll.size.y * 0.5f, transform.position.z);

        Ray leftRay = new Ray();
        leftRay.direction = Vector3.down;
        leftRay.origin = leftRayOrigin;
        RaycastHit leftHit;
        bool isLeftHit = Physics.Raycast(leftRay, out leftHit, coll.size.y, 8193);

        Ray rightRay = new Ray();
        rightRay.direction = Vector3.down;
        rightRay.origin = rightRayOrigin;
        RaycastHit rightHit;
        bool isRightHit = Physics.Raycast(rightRay, out rightHit, coll.size.y, 8193);

        if (isLeftHit && isRightHit)
        {
            // The unsigned angle is negated when the right hit is lower, and negated again when
            // facing left, so a positive value means the ground rises in the facing direction. For
            // example, hits 1 apart with the right one 0.5 higher give about 26.6, or -26.6 when
            // facing left.
            float angle = Vector3.Angle(rightHit.point - leftHit.point, Vector3.right);
            angle = angle % 360;

            if (rightHit.point.y < leftHit.point.y)
            {
                angle = -angle;
            }

            if (!GetCharStateParams().IsCharForword)
            {
                angle = -angle;
            }

            GetCharStateParams().GroundTiltAngle = angle;
        }
        else
        {
            GetCharStateParams().GroundTiltAngle = 0;
        }

        // The back ray is moved 0.5 further behind the character; if it hits nothing within the
        // collider height, BackHaveCliff is set.
        if (GetCharStateParams().IsCharForword)
        {
            leftRay.origin = new Vector3(leftRay.origin.x - 0.5f, leftRay.origin.y, leftRay.origin.z);

            if (Physics.Raycast(leftRay, (coll.size.y), 8193))
            {
                BackHaveCliff = false;
            }
            else
            {
                BackHaveCliff = true;
            }
        }
        else
        {
            rightRay.origin = new Vector3(rightRay.origin.x + 0.5f, rightRay.origin.y, rightRay.origin.z);

            if (Physics.Raycast(rightRay, (coll.size.y), 8193))
            {
                BackHaveCliff = false;
            }
            else
            {
                BackHaveCliff = true;
            }
        }

        // While walking, GroundTiltAngle is forced to 360, the same value PlayStandBy uses.
        if (GetCharStateParams().m_IsWalk)
        {
            GetCharStateParams().GroundTiltAngle = 360;
        }
        else if (!isLeftHit || !isRightHit)
        {
            GetCharStateParams().GroundTiltAngle = 0;
        }
    }

    /// <summary>
    /// Turns the child trigger objects off when the character is farther from the gate camera on x
    /// than roleEntity.DisableDistance, and back on when it is nearer. AllTriggerIsOpen makes
    /// SetActive run only when that state changes.
    /// </summary>
    private void CloseOrOpenTrigger()
    {
        if (LWeather.GetGateCamera() == null)
        {
            return;
        }

        if (roleEntity == null)
        {
            Debug.Log("没找到角色" + gameObject.name + "的实体数据!");
            return;
        }

        if (Mathf.Abs(gameObject.transform.position.x - LWeather.GetGateCamera().transform.position.x) > (roleEntity.DisableDistance))
        {
            if (AllTriggerIsOpen)
            {
                AllTriggerIsOpen = false;
                CloseOrOpenAllTrigger(AllTriggerIsOpen);
            }
        }
        else if (!AllTriggerIsOpen)
        {
            AllTriggerIsOpen = true;
            CloseOrOpenAllTrigger(AllTriggerIsOpen);
        }
    }

    /// <summary>
    /// 遍历子物体有没有触发物体，有的话就关闭或打开
    /// </summary>
    private void CloseOrOpenAllTrigger(bool isActive)
    {
        // Only direct children are checked; deeper descendants with these trigger components are
        // not toggled.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            Transform child = this.gameObject.transform.GetChild(i);
            if (child.GetComponent<LandingTriggerCtr>() != null || child.GetComponent<ClimbTriggerCtr>() != null || child.GetComponent<TouchWallTriggerCtr>() != null)
            {
                child.gameObject.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// 通过R技能召唤的其他物体
    /// </summary>
    /// <param name="rolename"></param>
    /// <param name="obj"></param>
    public void Summon(string rolename, GameObject obj)
    {
        // The list for each rolename keeps insertion order, so its first entry is always the
        // oldest summon.
        if (!SummonRecord.ContainsKey(rolename))
        {
            SummonRecord.Add(rolename, new List<GameObject>() { obj });
        }
        else
        {
            SummonRecord[rolename].Add(obj);
        }
    }

    /// <summary>
    /// 为什么不简单用SummonRecord.Count? 是因为召回SummonRecord减少数量只是减少了操纵权，不是表示物体不存在
    /// </summary>
    /// <param name="rolename"></param>
    /// <returns></returns>
    public int GetSummonNum(string rolename)
    {
        // Counts record entries, including objects that no longer exist, because this list is not
        // pruned.
        if (!SummonRecord.ContainsKey(rolename))
        {
            return 0;
        }
        return SummonRecord[rolename].Count;
    }

    /// <summary>
    /// 销毁（让object不再激活）
    /// </summary>
    /// <param name="rolename"></param>
    public void DestorySummon(string rolename)
    {
        if (!SummonRecord.ContainsKey(rolename))
        {
            return;
        }

        // The oldest entry is taken. An empty list gives null, and Remove(null) then changes
        // nothing.
        GameObject oldestSummon = SummonRecord[rolename].FirstOrDefault(); ;

        // An active summon plays SendBack and has its CharCtr and any AIContorller disabled; the
        // object itself stays in the scene. It is dropped from the record either way.
        if (oldestSummon != null && oldestSummon.activeInHierarchy)
        {
            oldestSummon.GetComponent<CharCtr>().PlayAnimator("SendBack");
            oldestSummon.GetComponent<CharCtr>().enabled = false;
            if (oldestSummon.GetComponent<AIContorller>())
            {
                oldestSummon.GetComponent<AIContorller>().enabled = false;
            }
        }
        SummonRecord[rolename].Remove(oldestSummon);
    }

    /// <summary>
    /// 通过R技能召唤的其他物体
    /// </summary>
    /// <param name="key"></param>
    /// <param name="obj"></param>
    public void SummonObj(string key, GameObject obj)
    {
        if (!SummonObjRecord.ContainsKey(key))
        {
            var summons = new List<GameObject>();
            summons.Add(obj);
            SummonObjRecord.Add(key, summons);
        }
        else
        {
            SummonObjRecord[key].Add(obj);
        }
    }

    public int GetSummonObjNum(string key)
    {
        if (!SummonObjRecord.ContainsKey(key))
        {
            return 0;
        }
        var summons = SummonObjRecord[key];

        // Iterating backwards lets RemoveAt prune null, destroyed or inactive entries without
        // skipping the next element. The count is taken after pruning.
        for (int i = summons.Count - 1; i >= 0; i--)
        {
            if (summons[i] == null || !summons[i].activeInHierarchy)
            {
                SummonObjRecord[key].RemoveAt(i);
            }
        }

        return SummonObjRecord[key].Count;
    }

    /// <summary>
    ///  通过召唤物体的名字取得总数
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public int GetSummonObjNumByName(string key)
    {
        List<string> matchingKeys = new List<string>();

        if (SummonObjRecord.Count > 0)
        {
            foreach (var item in SummonObjRecord.Keys)
            {
                if (item.Contains(key))
                {
                    matchingKeys.Add(item);
                }
            }
        }

        if (matchingKeys.Count == 0)
        {
            return 0;
        }

        int length = 0;

        for (int j = 0; j < matchingKeys.Count; j++)
        {
            if (SummonObjRecord.ContainsKey(matchingKeys[j]))
            {
                var summons = SummonObjRecord[matchingKeys[j]];

                for (int i = summons.Count - 1; i >= 0; i--)
                {
                    if (summons[i] == null || !summons[i].activeInHierarchy)
                    {
                        SummonObjRecord[matchingKeys[j]].RemoveAt(i);
                    }
                }
                length = length + SummonObjRecord[matchingKeys[j]].Count;
            }
        }
        return length;
    }

    /// <summary>
    /// 杀死所有召唤物们
    /// </summary>
    public void DeadAllSummonObj()
    {
        foreach (var item in SummonObjRecord)
        {
            foreach (var summon in item.Value)
            {
                if (summon != null && summon.activeInHierarchy)
                {
                    var charCtr = summon.GetComponent<CharCtr>();
                    if (charCtr)
                    {
                        var ai = summon.GetComponent<AIContorller>();

                        if (ai && ai.IsCharDeadDeadNetherImp)
                        {
                            summon.GetComponent<CharInstanceModel>().RoleStatus.IsDead = true;
                            summon.GetComponent<CharInstanceModel>().RoleStatus.ChangeCurHP(0);
                            charCtr.CharDead(null, Vector3.zero, 0, true);
                        }
                    }
                }
            }
        }

        SummonObjRecord.Clear();
    }

    /// <summary>
    /// 检查是否有能阻挡攻击的障碍物
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CheckObstacle(GameObject target)
    {
        // Uses the default layer mask 565249.
        return CheckObstacle(target, 565249);
    }

    /// <summary>
    /// Casts from this collider's bounds centre toward the target's, for exactly the distance
    /// between them. It returns true if anything on layerMask lies in between, and a missing
    /// collider counts as the origin point.
    /// </summary>
    public bool CheckObstacle(GameObject target, int layerMask)
    {
        Vector3 selfMiddle = CharCtr.GetColliderMiddle(this.gameObject);
        Vector3 targetMiddle = CharCtr.GetColliderMiddle(target);
        Vector3 direction = Vector3.Normalize(targetMiddle - selfMiddle);
        float distance = Vector3.Distance(targetMiddle, selfMiddle);
        Ray ray = new Ray();
        ray.origin = selfMiddle;
        ray.direction = direction;

        Debug.DrawLine(selfMiddle, targetMiddle);

        return Physics.Raycast(ray, distance, layerMask);
    }

    /// <summary>
    /// Starts ignoring character colliders when layer 0 enters any state listed in
    /// MotionIgnoreCharColliderList, using a float.MaxValue duration, and cancels it when layer 0
    /// leaves all of them. The InMotionIgnoreCharCollider flag keeps each call from repeating.
    /// </summary>
    public void CheckInMotionIgnoreCharCollider()
    {
        var animator = GetComponent<Animator>();
        if (animator == null)
        {
            return;
        }

        if (InMotionIgnoreCharCollider)
        {
            if (!MotionIgnoreCharColliderList.Any(stateName => animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)))
            {
                CancelIgnoreCharCollider();
                InMotionIgnoreCharCollider = false;
            }
        }
        else
        {
            if (MotionIgnoreCharColliderList.Any(stateName => animator.GetCurrentAnimatorStateInfo(0).IsName(stateName)))
            {
                IgnoreCharCollider(float.MaxValue);
                InMotionIgnoreCharCollider = true;
            }
        }
    }

    /// <summary>
    /// Returns the world-space centre of the object's first Collider, or Vector3.zero when it has
    /// none.
    /// </summary>
    public static Vector3 GetColliderMiddle(GameObject obj)
    {
        Collider collider = obj.GetComponent<Collider>();
        if (collider != null)
        {
            return collider.bounds.center;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// When walking, sets the tilt to the 360 value on both the state and the animator, then plays
    /// StandByWalk. Otherwise, a character with an enabled AIContorller plays NPCStandBy and any
    /// other plays StandBy.
    /// </summary>
    public void PlayStandBy()
    {
        if (GetCharStateParams().m_IsWalk)
        {
            GetCharStateParams().GroundTiltAngle = 360;
            GetComponent<Animator>().SetFloat("GroundTiltAngle", 360f);
            PlayAnimator("StandByWalk");
        }
        else
        {
            if (GetComponent<AIContorller>() != null && this.GetComponent<AIContorller>().enabled)
            {
                PlayAnimator("NPCStandBy");
            }
            else
            {
                PlayAnimator("StandBy");
            }
        }
    }
}
