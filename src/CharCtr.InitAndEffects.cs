/*
 * Handles the character's grab, facing, standby, effect and invincibility state. GraspTheCastEnd
 * releases a character held by this one and restores its physics, controllers and parent.
 * SetCharForword, PlayRunTurnMotion and isPlayRurnTurn share m_CharStatesParams.IsCharForword, the
 * m_ForwardTurnTime timer and the m_IsRunTurning flag to decide between an instant snap and an
 * animated RunTurn02. Init resets the Animator parameters and local flags. The sound and effect
 * methods keep m_SoundList and m_EffectList as records keyed by caster ID and effect type, and end
 * or destroy the recorded objects through SoundCtr, AudioPoolManager and EffectCtr.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;

public partial class CharCtr : MonoBehaviour
{  
    /// <summary>
    /// Ends a grab held by this character. It works on GraspTheCastTarget, not on actChar; actChar
    /// supplies only the GripPoint position. It returns at once when nothing is held, and it clears
    /// GraspTheCastTarget at the end, so a second call does nothing.
    /// </summary>
    public void GraspTheCastEnd(GameObject actChar, string motionName, int interuptForce = 0, float distance = 0f, float moveTime = 0f, float disableTime = 0f, string attForward = "None", bool isReflectForward = false)  
    {  
        GameObject target = GraspTheCastTarget; //被抓的对象

        if (target == null)  
        {
            return;
        }

		// The player and AI controllers are checked separately, and whichever the target carries
		// is switched back on.
		if(target.GetComponent<PlayerController>()!=null){
              target.GetComponent<PlayerController>().enabled = true;
            }
            if(target.GetComponent<AIContorller>()!=null){
              target.GetComponent<AIContorller>().enabled = true;
            }
        // Velocity is zeroed while the body is still kinematic, so it starts from rest once
        // physics drives it again.
        target.GetComponent<Rigidbody>().velocity = Vector3.zero;
        target.GetComponent<Rigidbody>().isKinematic = false;  
        target.GetComponent<CharCtr>().IsStatic = false;
        // These three flags are cleared together so the target is no longer timed out or disabled
        // and can drop back into standby.
        target.GetComponent<CharCtr>().GetCharStateParams().TimeOutPlayStandBy = true;
        target.GetComponent<CharCtr>().GetCharStateParams().TimeOut = false;
        target.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = false;
        target.GetComponent<CharCtr>().RecoverInitMovePower();  

        // The true argument also re-enables colliders on inactive children, so every collider
        // under the target is switched back on.
        foreach (Collider collider in target.GetComponentsInChildren<Collider>(true))
            collider.enabled = true;
        
        target.transform.parent = target.GetComponent<CharCtr>().GraspTheCastBeforeParent;
        target.GetComponent<CharCtr>().IsGrasped = false;

        // X comes from the grabber's GripPoint and the target keeps its own height. Z is forced to
        // 0, so the target lands on the z = 0 plane whatever its depth was while it was held.
        Transform gripPointTransform = Utility.FindChild(actChar.transform, "GripPoint");
        target.transform.position = new Vector3(gripPointTransform.position.x, target.transform.position.y, 0);  

        // The distance is always made non-positive: 3 and -3 both become -3. Zero skips the
        // follow-up throw entirely.
        distance = -Mathf.Abs(distance);
        if (distance != 0) 
            SkillEventsAct.GraspTheCast(gameObject, target, motionName, interuptForce, distance, moveTime, disableTime, attForward, isReflectForward);
		
        // Facing is rebuilt from the target's IsCharForword flag, so any rotation picked up while
        // it was held is discarded.
        if (target.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
            target.transform.localEulerAngles = new Vector3(0, 0, 0);
        else
            target.transform.localEulerAngles = new Vector3(0, -180, 0);
		
        Assets.Scripts.Model.Logic.Status.ClearCurrentStatus(GraspStatusID, gameObject);  
        GraspStatusID = 0;
        GraspTheCastTarget = null;  
        GraspTheCastSkillName = null; 
        target.GetComponent<CharCtr>().GraspTheCastBeforeParent = null;

    }  
    //设置身体伸缩状态  
    public void SetBoundingBox(float lastTime, float height)  
    {  
        // Only stores the duration and height; this method resizes nothing itself.
        BoundingBoxChangeLastTime = lastTime;
        BoundingBoxChangeHeight = height;
    }  

    /// <summary>
    /// A request is ignored if it matches the current value or if a change is still running
    /// (StandbyStateChangeLastTime &gt; 0). A changeTime of 0 snaps StandbyState immediately and
    /// leaves the timer at 0, so the next call is not blocked. A null changeTime fails the == 0
    /// test, takes the else branch and uses the default StandbyStateChangeTime as its duration.
    /// </summary>
    public void SetStandbyState(float standbyState, float? changeTime = default(float?))
    {
        if (m_CharStatesParams.StandbyState == standbyState)
            return;
        if (StandbyStateChangeLastTime > 0)
            return;
		
        IsPlayDownSound = false;

        if (changeTime == 0)
        {
            StandbyStateOldValue = standbyState;
            StandbyStateTargetValue = standbyState;
            m_CharStatesParams.StandbyState = standbyState;
        }
        else
        {
            StandbyStateOldValue = m_CharStatesParams.StandbyState;
            StandbyStateTargetValue = standbyState;
        }

        if (!changeTime.HasValue)
            StandbyStateChangeLastTime = StandbyStateChangeTime;
        else
            StandbyStateChangeLastTime = changeTime.Value;
    }

    #region 静态函数
    /// <summary>
    /// 获取角色模型的实例对象。
    /// </summary>
    /// <param name="gobj"></param>
    /// <returns></returns>
    public static CharInstanceModel GetCharInstanceModel(GameObject gobj)
    {
        // A body-part object is redirected to its owning character, so callers may pass either a
        // part or the character root.
        CharPartCtr charpart = gobj.GetComponent<CharPartCtr>();
        if (charpart != null)
        {
            return charpart.CharObj.GetComponent<CharInstanceModel>();
        }
        return gobj.GetComponent<CharInstanceModel>();
    }
    /// <summary>
    /// 是否是任务NPC。
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool IsTaskNpc(GameObject obj)
    {
        // Returns true only when the current player holds a task that is Completed, whose
        // template's HandOverNpc equals obj.name and whose ExcuteList is non-null. Failed tasks
        // and tasks whose rewards are already taken are skipped. With no current player the answer
        // is false, and the loop stops at the first match.
        bool isTaskNpc = false;
        GameObject playerObj = LPlayerStatus.GetCurrentPlayer();
        if (playerObj == null) return false;
        {
            for (int i = 0; i < playerObj.GetComponent<CharInstanceModel>().RoleStatus.TaskList.Count; i++)
            {
                IMRoleTask imTask = playerObj.GetComponent<CharInstanceModel>().RoleStatus.TaskList[i];
                // The template is looked up before the state check, so skipped tasks are looked up
                // too.
                ETask eTask = LBase.Get<ETask>(imTask.TaskTemplateID);
                if (imTask.State == IMRoleTaskState.Failure || imTask.State == IMRoleTaskState.GetRewards)
                {
                    continue;
                }
                if (eTask.ExcuteList != null)
                    if (eTask.HandOverNpc == obj.name)
                    {
                        if (imTask.State == IMRoleTaskState.Completed)
                        {
                            isTaskNpc = true;
                            break;
                        }
                    }
            }
        }
        return isTaskNpc;
    }
    #endregion

    

    /// <summary>
    /// Reports whether a run-turn is under way or still needed. The turning flag or a positive turn
    /// timer answers true at once. An entity with NeedTurn false, or any non-Boss entity, answers
    /// false. After that, only objects tagged NPC can answer true. When roleEntity is null, the
    /// entity checks are skipped.
    /// </summary>
    public bool isPlayRurnTurn()
    {
        if (m_IsRunTurning == true)
            return true;
        if (m_CharStatesParams.m_ForwardTurnTime > 0)
            return true;
        if (roleEntity != null && roleEntity.NeedTurn == false)
            return false;
        if (roleEntity != null && roleEntity.Type != CharType.Boss)
            return false;

        if (gameObject.tag == "NPC")
        {
			
            // The forward check truncates with (int), so a yaw of 0.9 still counts as facing
            // forward. The backward check uses FloatToInt against 180. An NPC already playing
            // RunTurn02 also counts as turning.
            if ((m_CharStatesParams.IsCharForword && (int)gameObject.transform.eulerAngles.y != 0)
            || (!m_CharStatesParams.IsCharForword && SkillEventsAct.FloatToInt(gameObject.transform.eulerAngles.y) != 180)
            || (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("RunTurn02")))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With true, aligns the model with IsCharForword. A Player tag snaps the rotation instantly.
    /// Other tags start RunTurn02, end the current skill and set m_IsRunTurning; while that flag is
    /// set, SetCharForword refuses changes of direction. With false, the facing is snapped
    /// immediately through SetCharForword.
    /// </summary>
    public void PlayRunTurnMotion (bool isPlayMotion)
    {
        if (isPlayMotion == true)
        {
            // NPCs mid-skill, sleeping characters and non-Boss entities are never turned here.
            if (gameObject.tag == "NPC" && m_CharStatesParams.m_InSkill)
                return;
            if (m_CharStatesParams.m_bSleepStatus)
                return;
            if (roleEntity != null && roleEntity.Type != CharType.Boss)
                return;
            if (m_CharStatesParams.IsCharForword)
            { 
                if ((int)gameObject.transform.localEulerAngles.y != 0) {

                    if (gameObject.tag == "Player")
                    {   
                        gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {   
                        // This guard stops RunTurn02 from restarting on every call while it is
                        // already playing.
                        if (!ani.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02"))
                        {
                            m_IsRunTurning = true;
                            GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                            PlayAnimator("RunTurn02",0,0f);
                        }
                    }
                }
            }        
            else
            {
                // Abs is taken so that a yaw stored as -180 and one stored as 180 both pass as
                // facing backward.
                if ((int)SkillEventsAct.FloatToInt(Mathf.Abs(gameObject.transform.localEulerAngles.y)) != 180)
                {
                    if (gameObject.tag == "Player")
                    {   
                        gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                    }
                    else
                    {
                        if (!ani.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02"))
                        {
                            m_IsRunTurning = true;
                            GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                            PlayAnimator("RunTurn02",0,0f);
                        }
                    }
                }
            }
        }
        else
        {
            SetCharForword(m_CharStatesParams.IsCharForword, true);
        }
    }

    /// <summary>
    /// Derives the facing flag from the current yaw. Adding 360 and taking the remainder brings
    /// angles down to -360 into [0, 360): -30 becomes 330 (forward), and 180 becomes 540 % 360 =
    /// 180 (backward). Exactly 90 and 270 count as backward.
    /// </summary>
    public void InitCharForword()
    {
        float rotation = gameObject.transform.localEulerAngles.y + 360;
        rotation %= 360;
        if (rotation >= 0 && rotation < 90 || rotation > 270 && rotation <= 360)
        {
            m_CharStatesParams.IsCharForword = true;
        }
        else
        {
            m_CharStatesParams.IsCharForword = false;
        }
    }

    //设置角色朝向
    public bool SetCharForword(bool isCharForword, bool isAtOnce = false, bool isSkillEvent = false, bool changeAngle = true)
    {
        // By operator precedence, the forbid timer blocks only non-skill calls, while
        // m_IsRunTurning blocks every call. While blocked, a request for the current direction
        // still succeeds, and with isAtOnce it also finishes the run-turn. A request for the other
        // direction returns false.
        if (!isSkillEvent && m_CharStatesParams.m_ForbidChangeForwardTime > 0 || m_IsRunTurning)
        {
            if (m_CharStatesParams.IsCharForword == isCharForword)
            {
                if (isAtOnce)
                    FinishRunTurn(true);
                return true;
            }
            return false;
        }
        if (!isSkillEvent && roleEntity != null && roleEntity.NeedTurn == false)
            return false;
        // A non-Boss entity turning without isAtOnce gets a 0.6 second turn timer. Asking it for
        // the direction it already faces returns false and changes nothing.
        if (!isAtOnce && roleEntity != null && roleEntity.Type != CharType.Boss)
        {
            if (m_CharStatesParams.IsCharForword == isCharForword)
                return false;
            m_CharStatesParams.m_ForwardTurnTime = 0.6f;
        }
        m_CharStatesParams.IsCharForword = isCharForword;
        // An instant turn zeroes the timer and snaps the angles. With changeAngle false, only the
        // flag changes.
        if (isAtOnce)
        {
            m_CharStatesParams.m_ForwardTurnTime = 0;
            if (m_CharStatesParams.IsCharForword)
            {
                // The whole Euler vector is compared with zero, so any tilt on x or z is also
                // reset when facing forward.
                if (changeAngle && gameObject.transform.localEulerAngles != Vector3.zero)
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                // The absolute yaw is rounded to the nearest whole degree before it is compared
                // with 180. For example, 179.6 becomes 180 and is kept, while 179.4 becomes 179
                // and is snapped to -180.
                float rotation = Mathf.Abs(gameObject.transform.localEulerAngles.y);
                if (rotation - (int)rotation >= 0.5f)
                {
                    rotation = Mathf.CeilToInt(rotation);
                }
                else
                {
                    rotation = Mathf.FloorToInt(rotation);
                }
                if ((int)rotation != 180)
                {
                    if(changeAngle)
                        gameObject.transform.localEulerAngles = new Vector3(0, -180, 0);
                }
            }
        }
        return true;
    }

	/// <summary>
	/// Returns without change when there is no active Animator, or when a GameObjectBase component
	/// is present. Otherwise it plays initAction (only when InitPlayStandBy is set), zeroes the
	/// movement, climb and jump parameters, clears the local state flags, re-enables the
	/// BoxCollider, switches off climb triggers and finally calls CreateCharRecordAllRender.
	/// </summary>
	public void Init(string initAction = "StandBy")
    {
        
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null || !animator.isActiveAndEnabled)
            return;
        if (GetComponent<GameObjectBase>() != null) return;
		
		if (InitPlayStandBy)
			animator.Play(initAction, 0);

        animator.SetInteger("Jumping", 0);
        animator.SetInteger("Moving", 0);
        animator.SetInteger("Climbing", 0);
        animator.SetInteger("Float", 0);
        animator.SetInteger("PushPara", 0);
        animator.SetInteger("JumpTimes", 0);
        animator.SetInteger("ClimbMoving", 0);
        animator.SetInteger("ClimbEnd", 0);
        animator.SetInteger("Float", 0);
        animator.SetInteger("RunTurn", 0);
        animator.SetInteger("JumpCrushWall", 0);
        animator.SetInteger("JumpFromWall", 0);

        animator.SetFloat("MoveSpeedAbs", 0);
        animator.SetFloat("ClimbEndDelay", 0);
        animator.SetFloat("GroundTiltAngle", 0);
        animator.SetFloat("StandbyState", 0);
        animator.SetBool("InSkill", false);
        animator.SetBool("Disable", false);
        animator.SetBool("PushBox", false);
        animator.SetBool("PullBox", false);
        animator.SetBool("BoundFloat", false);
        animator.SetBool("IsHoldingEdge", false);
        animator.SetBool("PassRunStop", false);

        InNPCStandByState = false;
        InLanding2 = false;
        IsInDeading = false;
        IsTouchMriiorWall = false;

        // GetComponent<BoxCollider> is used unchecked, so a BoxCollider on this object is
        // expected.
        GetComponent<BoxCollider>().enabled = true;

        ClimbTriggerCtr[] ClimbTriggerCtrObjs = GetComponentsInChildren<ClimbTriggerCtr>();
        foreach (ClimbTriggerCtr climbTrigger in ClimbTriggerCtrObjs)
        {
            climbTrigger.SetClimbTriggerState(false);
        }

        CreateCharRecordAllRender();
    }


    /// <summary>
    /// Each call appends a new record; repeated calls for the same caster and object are not
    /// merged.
    /// </summary>
    public void AddSoundEffect(int casterID, float delayTime, GameObject effObj)
    {
        SoundInfo soundInfo = new SoundInfo();
        soundInfo.effObj = effObj;
        soundInfo.CasterID = casterID;
        soundInfo.DestoryDelayTime = delayTime;
        m_SoundList.Add(soundInfo);
    }

    /// <summary>
    /// Caster 0 is ignored. When isRealSkillEnd is true, the loop body never runs and nothing is
    /// removed. A matching sound with a positive delay and no isDestory request gets that delay as
    /// its remaining SoundCtr lifetime; any other match goes straight back to the audio pool. Every
    /// match leaves the list, including entries whose object is already gone.
    /// </summary>
    public void RemoveSoundEffect(int casterID, bool isDestory = false, bool isRealSkillEnd = false)
    {
        if (casterID == 0)
            return;

        List<SoundInfo> DestoryObj = new List<SoundInfo>();
        for (int i = 0; i < m_SoundList.Count; i++)
        {
            SoundInfo info = m_SoundList[i];
            if (isRealSkillEnd == false)
            {
                if (info.CasterID == casterID)
                {
                    if (info.effObj != null)
                    {
                        if (info.DestoryDelayTime > 0 && !isDestory)
                        {
                            info.effObj.GetComponent<SoundCtr>().lasttime = info.DestoryDelayTime;
                        }
                        else
                        {
                            AudioPoolManager.DestroyAudio(info.effObj);
                        }
                    }
                    DestoryObj.Add(info);
                }
            }
        }

        // Matches are removed after the scan so the indexed loop never sees the list change under
        // it.
        for (int i = 0; i < DestoryObj.Count; i++)
        {
            m_SoundList.Remove(DestoryObj[i]);
        }
    }

    /// <summary>
    /// Returns every recorded sound object to the pool immediately, with no delays, and then
    /// empties the list.
    /// </summary>
    public void RemoveAllSoundEffect()
    {
        for (int i = 0; i < m_SoundList.Count; i++)
        {
            SoundInfo info = m_SoundList[i];
            if (info.effObj != null)
            {
                AudioPoolManager.DestroyAudio(info.effObj);
            }
        }
        m_SoundList.Clear();
    }

    //add effect object to char recorder
    public void AddEffect(int casterID, float delayTime, GameObject effObj, int type, bool skillEndDestroy = false)
    {
        // type holds a SkillEffectType value as an int. skillEndDestroy decides whether
        // RemoveEffect may end the effect on a skill end, and whether RemoveAllEffect destroys an
        // effect of the UNTIL_CHARACTOR_REALEND type.
        EffectInfo eInfo = new EffectInfo();
        eInfo.effObj = effObj;
        eInfo.CasterID = casterID;
        eInfo.DestoryDelayTime = delayTime;
        eInfo.type = type;
        eInfo.skillEndDestroy = skillEndDestroy;

        m_EffectList.Add(eInfo);
    }

    /// <summary>
    /// Returns a new list, but EffectInfo is a reference type, so changing a field on a returned
    /// entry also changes the record in m_EffectList.
    /// </summary>
    public List<EffectInfo> GetEffectList(int type)
    {
        List<EffectInfo> effects = new List<EffectInfo>();
        for (int i = 0; i < m_EffectList.Count; ++i)
        {
            EffectInfo info = m_EffectList[i];
            if (info.type == type)
            {
                effects.Add(info);
            }
        }
        return effects;
    }

    /// <summary>
    /// Only ONCE-type records are handled. Records whose object is already destroyed are pruned
    /// whatever their caster; Unity's == null treats destroyed objects as null. For the matching
    /// caster, a skill end spares effects whose skillEndDestroy is false. isDestory ends the object
    /// now; otherwise the object's lifetime is set to DestoryDelayTime.
    /// </summary>
    public void RemoveEffect(int casterID, bool isSkillEnd, bool isDestory = false)
    {
        if (casterID == 0)
            return;

        List<EffectInfo> DestoryObj = new List<EffectInfo>();
        List<EffectInfo> onceEffects = GetEffectList((int)SkillEffectType.EFFECT_TYPE_ONCE);
        for (int i = 0; i < onceEffects.Count; i++)
        {
            EffectInfo info = onceEffects[i];
            if (info.effObj == null)
            {
                DestoryObj.Add(info);
            }
            else if (info.CasterID == casterID && !(info.skillEndDestroy == false && isSkillEnd))
            {
                if (info.effObj != null && !info.effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    if (isDestory)
                    {
                        info.effObj.GetComponent<EffectCtr>().DestoryThisEff();
                    }
                    else
                    {
                        info.effObj.GetComponent<EffectCtr>().lasttime = info.DestoryDelayTime;

                    }
                }

                DestoryObj.Add(info);
            }
        }

        for (int i = 0; i < DestoryObj.Count; i++)
        {
            m_EffectList.Remove(DestoryObj[i]);
        }
    }

    /// <summary>
    /// Only UNTIL_CHARACTOR_REALEND records are examined, so the type argument matches only when it
    /// equals that value. Matching records of the caster that are flagged skillEndDestroy are
    /// destroyed at once, and dead records are pruned.
    /// </summary>
    public void RemoveSkillEndEffectByType(int casterID, int type)
    {
        if (casterID == 0)
            return;

        List<EffectInfo> DestoryObj = new List<EffectInfo>();
        List<EffectInfo> realEndEffects = GetEffectList((int)SkillEffectType.EFFECT_TYPE_UNTIL_CHARACTOR_REALEND);
        for (int i = 0; i < realEndEffects.Count; i++)
        {
            EffectInfo info = realEndEffects[i];
            if (info.effObj == null)
            {
                DestoryObj.Add(info);
            }
            else if (info.CasterID == casterID && info.type == type && info.skillEndDestroy)
            {
                if (!info.effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    info.effObj.GetComponent<EffectCtr>().DestoryThisEff();

                }

                DestoryObj.Add(info);
            }
        }

        for (int i = 0; i < DestoryObj.Count; i++)
        {
            m_EffectList.Remove(DestoryObj[i]);
        }
    }

    // 清除指定特效,逐渐消失
    public void RemoveEffectToStay(string name)
    {
        // Finds the first live ONCE-type effect whose name, cut at the first "(" when it contains
        // "(Clone)", equals name. For example, "Hit(Clone)" compares as "Hit".
        if (string.IsNullOrEmpty(name))
            return;

        List<EffectInfo> lstEffect = GetEffectList((int)SkillEffectType.EFFECT_TYPE_ONCE);
        if (lstEffect.Count > 0)
        {
            EffectInfo effectInfo = null;
            for (int i = 0; i < lstEffect.Count; ++i)
            {
                EffectInfo info = lstEffect[i];
                if (info.effObj != null && !info.effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    string goName = info.effObj.name;
                    if (info.effObj.name.Contains("(Clone)"))
                    {
                        goName = info.effObj.name.Substring(0, info.effObj.name.IndexOf("("));
                    }
                    if (goName == name)
                    {
                        effectInfo = info;
                        break;
                    }
                }
            }
            if (effectInfo != null)
            {
                // The effect is detached to world space with its position kept, so it stays where
                // it is instead of following the character. Its lifetime is extended by the delay.
                // Retyping it to 0 takes it out of ONCE-type lookups, unless EFFECT_TYPE_ONCE is
                // itself 0. The record stays in m_EffectList.
                Vector3 position = effectInfo.effObj.transform.position;
                effectInfo.effObj.transform.parent = null;
                effectInfo.effObj.transform.position = position;
                effectInfo.effObj.GetComponent<EffectCtr>().lasttime += effectInfo.DestoryDelayTime;
                effectInfo.type = 0;
            }
        }
    }

    /// <summary>
    /// Destroys matching live objects whose CasterID is positive, but leaves every record in
    /// m_EffectList.
    /// </summary>
    public void RemoveEffectByType(int type)
    {
        for (int i = 0; i < m_EffectList.Count; i++)
        {
            EffectInfo info = m_EffectList[i];
            if (info.type == type)                                                                                                                                    
            {
                if (info.effObj != null && info.CasterID > 0 && !info.effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    info.effObj.GetComponent<EffectCtr>().DestoryThisEff();
                }
            }
        }
    }

    /// <summary>
    /// Records of the UNTIL_CHARACTOR_REALEND type that are not flagged skillEndDestroy are skipped
    /// in the first loop. Their records are still dropped by the Clear at the end, and if their
    /// objects are parented under this character, the child sweep at 585 destroys them anyway.
    /// </summary>
    public void RemoveAllEffect()
    {
        for (int i = 0; i < m_EffectList.Count; i++)
        {
            EffectInfo info = m_EffectList[i];
			if(info.type == (int)SkillEffectType.EFFECT_TYPE_UNTIL_CHARACTOR_REALEND && !info.skillEndDestroy)
			{
				continue;
			}
            if (info.effObj != null && info.CasterID > 0 && !info.effObj.GetComponent<EffectCtr>().IsDestory())
            {
                info.effObj.GetComponent<EffectCtr>().DestoryThisEff();
            }
        }

        // Only the Player tag owns the damage copy and the overlay copies. Both parallel lists are
        // cleared together so their indexes stay aligned.
        if (gameObject.tag == "Player")
        {
            //显示受伤害时身体表现
            if (bodyInterrupt != null)
            {
                Utility.Destroy(bodyInterrupt);
                bodyInterrupt = null;
            }
            if (BodyObjList.Count > 0)
            {
                for (int i = 0; i < BodyObjList.Count; i++)
                {
                    Utility.Destroy(BodyObjList[i]);
                }
                BodyObjList.Clear();
                BodyTimeList.Clear();
            }
        }

        // This sweep destroys every live EffectCtr under the character, whether or not it was
        // recorded.
        EffectCtr[] effs = GetComponentsInChildren<EffectCtr>();
        for (int i = 0; i < effs.Length; i++)
        {
            if (effs[i] && !effs[i].IsDestory())
            {
                effs[i].DestoryThisEff();
            }
        }

        // Sounds are cleared as well, so this is a full teardown of the character's effect state.
        m_EffectList.Clear();
        RemoveAllSoundEffect();
    }


    /// <summary>
    /// Returns the objects of NEVER-type records for the caster. Entries can be null if an object
    /// was destroyed, and caster 0 gives an empty list.
    /// </summary>
    public List<GameObject> GetStatusEffect(int casterID)
    {
        List<GameObject> effectList = new List<GameObject>();
        if (casterID == 0)
            return effectList;
        List<EffectInfo> statusEffects = GetEffectList((int)SkillEffectType.EFFECT_TYPE_NEVER);
        for (int i = 0; i < statusEffects.Count; i++)
        {
            if (statusEffects[i].CasterID == casterID)
            {
                effectList.Add(statusEffects[i].effObj);
            }
        }

        return effectList;
    }

    /// <summary>
    /// Caster 0 is ignored. The caster's NEVER-type records have their lifetime set to 0 and are
    /// dropped from the list. A second pass also sets to 0 the lifetime of any live child EffectCtr
    /// with the same caster ID that still has time left, recorded or not.
    /// </summary>
    public void RemoveStatusEffect(int casterID)
    {
        if (casterID == 0)
            return;

        List<EffectInfo> DestoryObj = new List<EffectInfo>();
        List<EffectInfo> statusEffects = GetEffectList((int)SkillEffectType.EFFECT_TYPE_NEVER);
        for (int i = 0; i < statusEffects.Count; i++)
        {
            if (statusEffects[i].CasterID == casterID)
            {
                if (statusEffects[i].effObj != null && !statusEffects[i].effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    statusEffects[i].effObj.GetComponent<EffectCtr>().lasttime = 0;
                }

                DestoryObj.Add(statusEffects[i]);
            }
        }

        for (int i = 0; i < DestoryObj.Count; i++)
        {
            m_EffectList.Remove(DestoryObj[i]);
        }

        EffectCtr[] effs = GetComponentsInChildren<EffectCtr>();
        for (int i = 0; i < effs.Length; i++)
        {
            if (effs[i].CasterId == casterID && effs[i] && !effs[i].IsDestory() && effs[i].lasttime > 0)
            {
                effs[i].lasttime = 0;
            }
        }
    }

    /// <summary>
    /// Names are copied first, so the loop does not depend on any change RemoveMaterials makes to
    /// AddMaterialsList while it runs.
    /// </summary>
    public void ClearAllStatusMaterial()
    {
        List<string> matlist = new List<string>();
        for (int i = 0; i < AddMaterialsList.Count; ++i)
        {
            matlist.Add(AddMaterialsList[i].name);
        }
        for (int i = 0; i < matlist.Count; ++i)
        {
            RemoveMaterials(matlist[i]);
        }
    }

    /// <summary>
    /// A child effect is destroyed only if some record shares its caster ID and it still has
    /// lifetime left. After that, every record of every type is cleared, not just status records.
    /// </summary>
    public void RemoveAllStatusEffect()
    {
        EffectCtr[] effs = GetComponentsInChildren<EffectCtr>();
        for (int i = 0; i < effs.Length; i++)
        {
            if (m_EffectList.Any(effectInfo => effectInfo.CasterID == effs[i].CasterId))
            {
                if (effs[i] && !effs[i].IsDestory() && effs[i].lasttime > 0)
                {
                    effs[i].lasttime = 0;
                    effs[i].DestoryThisEff();
                }
            }
        }

        m_EffectList.Clear();
    }

    /// <summary>
    /// The name filter only decides which objects get a zero lifetime. Every NEVER-type record of
    /// the caster leaves the list whatever its name, and unlike the one-argument overload there is
    /// no child sweep.
    /// </summary>
    public void RemoveStatusEffect(int casterID, string name)
    {
        if (casterID == 0)
            return;

        List<EffectInfo> DestoryObj = new List<EffectInfo>();
        List<EffectInfo> statusEffects = GetEffectList((int)SkillEffectType.EFFECT_TYPE_NEVER);
        for (int i = 0; i < statusEffects.Count; i++)
        {
            if (statusEffects[i].CasterID == casterID)
            {
                if (statusEffects[i].effObj != null && statusEffects[i].effObj.name.Contains(name) && !statusEffects[i].effObj.GetComponent<EffectCtr>().IsDestory())
                {
                    statusEffects[i].effObj.GetComponent<EffectCtr>().lasttime = 0;
                }

                DestoryObj.Add(statusEffects[i]);
            }
        }

        for (int i = 0; i < DestoryObj.Count; i++)
        {
            m_EffectList.Remove(DestoryObj[i]);
        }
    }

    /// <summary>
    /// Every record leaves the list. Only objects whose name contains name are given their delay as
    /// lifetime; the rest are dropped from the records untouched. A null or empty name empties the
    /// list without touching any object.
    /// </summary>
    public void RemoveEffect(string name)
    {
        List<EffectInfo> DestoryObj = new List<EffectInfo>();
        for (int i = 0; i < m_EffectList.Count; i++)
        {
            EffectInfo info = m_EffectList[i];
            if (info.effObj == null)
            {
                DestoryObj.Add(info);
            }
            else
            {
                if (!string.IsNullOrEmpty(name) && info.effObj.name.Contains(name))
                {
                    if (info.effObj != null && !info.effObj.GetComponent<EffectCtr>().IsDestory())
                    {
                        info.effObj.GetComponent<EffectCtr>().lasttime = info.DestoryDelayTime;
                    }
                }

                DestoryObj.Add(info);
            }
        }

        for (int i = 0; i < DestoryObj.Count; i++)
        {
            if (m_EffectList.Contains(DestoryObj[i]))
                m_EffectList.Remove(DestoryObj[i]);
        }
    }

    /// <summary>
    /// Acts only for the current player, and only once while m_IsPlayerEffect stays set. It clones
    /// the first child whose name starts with "Lachesis_Fashion" and carries a SkinnedMeshRenderer.
    /// The clone is placed under the same parent and every material slot is filled with one overlay
    /// material, so it renders over the body. RemoveAllEffect later destroys this clone through
    /// bodyInterrupt.
    /// </summary>
    public void PlayerInvincibleEffect()
    {
        if (name == Assets.Scripts.Model.Logic.LPlayerStatus.CurrentPlayer && !m_IsPlayerEffect)
        {
            m_IsPlayerEffect = true;

            if (bodyInterrupt == null)
            {
                List<Transform> fashionTransforms = Utility.FindAllChildStartName(transform, "Lachesis_Fashion");
                if (fashionTransforms.Count > 0)
                {
                    GameObject gFashion = fashionTransforms[0].gameObject;
                    if (gFashion && gFashion.GetComponent<SkinnedMeshRenderer>())
                    {
                        bodyInterrupt = Instantiate(gFashion) as GameObject;
                        bodyInterrupt.transform.parent = gFashion.transform.parent;
                        bodyInterrupt.name = "body_interrupt";

                        Material overlayMaterial = new Material(RENNETIXResource.Load("DynamicArtRes/yingsheng_15") as Material);
                        int materialCount = gFashion.GetComponent<SkinnedMeshRenderer>().materials.Length;
                        Material[] overlayMaterials = new Material[materialCount];
                        for (int m = 0; m < materialCount; m++)
                        {
                            overlayMaterials[m] = overlayMaterial;
                        }
                        bodyInterrupt.GetComponent<SkinnedMeshRenderer>().materials = overlayMaterials;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the direct children that are active, skips those whose names start with
    /// "Lachesis_weapon", and overlays a copy of each active skinned mesh under them. One loaded
    /// material instance is shared by every copy, and time goes with each copy.
    /// </summary>
    public void BodyAddMaterial(string name, float time)
    {
        Material overlayMaterial = new Material(RENNETIXResource.Load("DynamicArtRes/" + name) as Material);

        List<GameObject> bodyParts = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                if (child.gameObject.name.StartsWith("Lachesis_weapon"))
                {
                    continue;
                }
                bodyParts.Add(child.gameObject);
            }
        }
        foreach(GameObject bodyPart in bodyParts)
        {  
            foreach (SkinnedMeshRenderer mesh in bodyPart.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if(mesh.gameObject.activeInHierarchy)
                    BodyAddMaterialOne(mesh.gameObject, overlayMaterial, name, time);
            }
        }
    }

    /// <summary>
    /// The copy keeps the original's parent and material count, with every slot set to mt.
    /// BodyObjList and BodyTimeList are appended together, so index i in one matches index i in the
    /// other.
    /// </summary>
    public void BodyAddMaterialOne(GameObject obj, Material mt, string name, float time)
    {
        GameObject bodyCopy = Instantiate(obj) as GameObject;
        bodyCopy.transform.parent = obj.transform.parent;

        int materialCount = obj.GetComponent<SkinnedMeshRenderer>().materials.Length;
        Material[] overlayMaterials = new Material[materialCount];
        for (int m = 0; m < materialCount; m++)
        {
            overlayMaterials[m] = mt;
        }
        bodyCopy.GetComponent<SkinnedMeshRenderer>().materials = overlayMaterials;
        BodyObjList.Add(bodyCopy);
        BodyTimeList.Add(time);
    }

    /// <summary>
    /// Frozen characters get nothing. Only an NPC that is knocked down gets the short invincibility
    /// and one second of ignored character collisions. The duration is 1 plus the triggered extra,
    /// unless a positive lastTime overrides it: an extra of 0.5 gives 1.5, and lastTime 2 gives 2.
    /// An existing Invincible status prevents a second one.
    /// </summary>
    public void AddInterruptInvincibleStatus( bool isKnockDown = false, float lastTime = 0)
    {
        if (model == null)
        {
            model = GetComponent<CharInstanceModel>();
        }
        if (model.IsHaveCurrentStatus(StatusFuncType.Frozen))
        {
            return;
        }

        
        if((gameObject.tag == "NPC") && isKnockDown)
        {
            IgnoreCharCollider(1f);

            float InterruptInvincibleLastTime = 1f + Status.TriggerAddIterruptInvincibleTime(gameObject);

            if (lastTime > 0)
                InterruptInvincibleLastTime = lastTime;

            if (!gameObject.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(Assets.Scripts.Model.Entity.StatusFuncType.Invincible))
            {
                // A single-layer status with one Invincible event is built by hand and appended
                // straight to the model's status list. Its ID is kept in
                // KnockDownInvincibleStatusID so the knock-down invincibility can be found later.
                CharStatusRes statusRes = new CharStatusRes();
                statusRes.MoldeID = Status.GetNewStatusID(gameObject);
                statusRes.m_AddBufferCount = 1;
                statusRes.m_CurLastTime = InterruptInvincibleLastTime;
                statusRes.SuccessScale = 100;
                statusRes.MaxTriggerLayer = 1;
                statusRes.statusFuncEventList = new Dictionary<Assets.Scripts.Model.Entity.StatusFuncType, List<Assets.Scripts.Model.Entity.EStatusFuncEvent>>();
                Assets.Scripts.Model.Entity.EStatusFuncEvent InvincibleFuncEvent = new Assets.Scripts.Model.Entity.EStatusFuncEvent();
                InvincibleFuncEvent.OwnerID = statusRes.MoldeID;
                InvincibleFuncEvent.EventName = Assets.Scripts.Model.Entity.StatusFuncType.Invincible;
                List<Assets.Scripts.Model.Entity.EStatusFuncEvent> EventList = new List<Assets.Scripts.Model.Entity.EStatusFuncEvent>();
                EventList.Add(InvincibleFuncEvent);
                statusRes.statusFuncEventList.Add(Assets.Scripts.Model.Entity.StatusFuncType.Invincible, EventList);

                model.m_CharStatusResList.Add(statusRes);
                // 击倒附带的短时间霸体  
                if (isKnockDown)
                {
                    m_bKnockInvible = true;
                    KnockDownInvincibleStatusID = statusRes.MoldeID;
                }

                PlayerInvincibleEffect();
            }
        }

    }

    //临时暂停角色动作，用于半身锁
    public void Pause()
    {
        // Stops movement and velocity, ends the current skill, and marks the character timed out
        // and disabled, so Resume must clear the same two flags.
        IsPause = true;

        //暂停角色
        GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
        GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;
        GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = true;
    }

    public void Resume()
    {
        // Clears only the flags and velocity; the ended skill and the movement type are not
        // restored.
        IsPause = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
         GetComponent<CharCtr>().GetCharStateParams().TimeOut = false;
        GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = false;
    }

    /// <summary>
    /// 是否显示（防止出现角色切住遮住npc的状况）
    /// </summary>
    /// <param name="visable"></param>
    public void Visable(bool visable)
    {
        // Toggles every skinned renderer under the character, including the overlay copies made by
        // BodyAddMaterial.
        SkinnedMeshRenderer[] charRenders = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in charRenders) renderer.enabled = visable;
    }

    // 改变自身质量，永久修改  
    public void ChangeMass(float lastTime, float mass)
    {
        // The previous mass is saved before it is overwritten. A second call before the mass is
        // restored records the already changed mass as OldMass.
        OldMass = GetComponent<Rigidbody>().mass;
        ChangeMassLastTime = lastTime;
        GetComponent<Rigidbody>().mass = mass;
    }


    /// <summary>
    /// True when the base layer's current state is any of the twelve listed interrupt, knockback,
    /// knock-down, float or get-up states. Only the current state is tested, so a transition that
    /// is still heading into one of them returns false.
    /// </summary>
    public bool IsInterrupt()
    {
        AnimatorStateInfo info = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (!info.IsName("Interupt0") && !info.IsName("Interupt1") && !info.IsName("Knockback0")
            && !info.IsName("Knockback1") && !info.IsName("KnockbackEnd0") && !info.IsName("KnockbackEnd1")
            && !info.IsName("FloatInterupt")
            && !info.IsName("BoundFloat") && !info.IsName("FloatKnockdownEnd") && !info.IsName("FloatKnockdown")
			 && !info.IsName("Knockdown") && !info.IsName("Getup"))
        {
            return false;
        }
        return true;
    }
}
