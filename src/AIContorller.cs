/*
 * Drives a character's AI each frame: it feeds state to LNPCAI through the shared imNPC object and
 * turns the resulting animator state into Rigidbody velocity, facing and gravity. Start loads or
 * registers persistent status, fills imNPC with spawn position, speeds and activity range, and
 * loads an action model. Update runs the born phase, saves status, handles confusion and steps
 * either the free AI or a scripted guide-action string. FixedUpdate applies the physics side.
 * ObjAction and SetHandControl put the object under story control, and CancelHandControl either
 * restores the snapshot taken in Start or hands a player object back to PlayerController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// Public fields are set from the inspector or by story code; most members fetch CharCtr, Animator,
/// Rigidbody and CharInstanceModel through GetComponent on every call.
/// </summary>
public class AIContorller : MonoBehaviour
{
    public bool IsTalk;

    /// <summary>
    /// When true, Update steps LNPCAI through the GuideActions script instead of the free AI.
    /// </summary>
    public bool IsGuideMode;

    /// <summary>
    /// When true, Start loads or registers status under the object's name, and Update and
    /// FixedUpdate keep writing status and position back.
    /// </summary>
    public bool SaveStatus;

    /// <summary>
    /// Guide script; copied into CurrentGuideActions when guide mode starts, and again each time a
    /// looping script runs out.
    /// </summary>
    public string GuideActions;

    /// <summary>
    /// False makes the next Update clear imNPC.CurrentAction and reload CurrentGuideActions from
    /// GuideActions.
    /// </summary>
    public bool IsGuideModeStart;

    /// <summary>
    /// Working copy passed by reference to LNPCAI.ActionExcute; an empty value means the script has
    /// run out.
    /// </summary>
    private string CurrentGuideActions;

    /// <summary>
    /// Name of the last model passed to LoadActionModel; ChangeActionModel returns early when the
    /// chosen name equals it, so the 60-frame recheck does not reload an unchanged model.
    /// </summary>
    private string CurrentActionModel;

    /// <summary>
    /// Non-empty while a story action controls this object; Update then switches to the drama
    /// controller, and CancelHandControl clears it.
    /// </summary>
    public string StoryActionID;

    /// <summary>
    /// When set, this model name overrides the action-config choice in ChangeActionModel.
    /// </summary>
    public string AppointModel;

    public float LimitHP;

    public CampType ChangeSideNum;

    public float WarnDistanceX;

    public float WarnDistanceY;

    public float ChaseDistanceLimit;

    /// <summary>
    /// Set by ObjAction for "WalkTo"; ChangeActionModel re-applies it after each model load so the
    /// destination survives a reload.
    /// </summary>
    public Vector3? WalkToTarget;

    public MoveType WalkToMoveType;

    public NpcType SelfType;

    public bool IsOnlyUseSelfDrop;

    public string SelfDropName;

    public string GrowthModel;

    /// <summary>
    /// Copied each Update from the current point of the WalkGuard action, if the action list has
    /// one.
    /// </summary>
    public Vector3 CurrentWalkGuardTarget;

    /// <summary>
    /// True skips Update and FixedUpdate entirely; LateUpdate still runs.
    /// </summary>
    public bool DisableAI;

    /// <summary>
    /// This field and the next three are captured at the end of Start and restored by
    /// CancelHandControl for objects without a PlayerController.
    /// </summary>
    private bool RawIsGuideMode;

    private bool RawIsGuideModeLoop;

    private string RawGuideActions;

    private bool RawIsGuideModeStart;

    public bool AfterHandIsAIControl;

    public bool AfterStoryActionAutoToStandby;

    /// <summary>
    /// Remembers that Update forced SideNum to Player because of a Confuse status, so the base side
    /// is restored exactly once after the status ends.
    /// </summary>
    private bool m_IsConfuse;

    public Action OnComplatedEvent;

    /// <summary>
    /// Looked up by role name on the first ChangeActionModel call and cached; while it stays null,
    /// ChangeActionModel does nothing.
    /// </summary>
    private ERole role;

    /// <summary>
    /// While true, Update returns before the born phase and AI, and FixedUpdate zeroes velocity.
    /// </summary>
    private bool InForcePlayMotionState;

    /// <summary>
    /// Last position sent to LPlayerStatus in FixedUpdate, so a position is written only when it
    /// changed.
    /// </summary>
    private Vector3 CurrentPosition;

    /// <summary>
    /// Frame count at the last OnEnable; Update switches controllers only more than two frames
    /// after it.
    /// </summary>
    private float EnableFrame;

    public int CurrentFightActionID;

    public bool IsCharDeadDeadNetherImp;

    /// <summary>
    /// Counts down in Update; while it is positive and Born is not the current state, Born is
    /// replayed. Born() sets it to 0.08 seconds.
    /// </summary>
    public float MinBornTime;

    public bool IsNpcBorn;

    /// <summary>
    /// Starts a one-shot guide script (loop off); IsGuideModeStart false makes the next Update
    /// restart it from the beginning.
    /// </summary>
    public void SetHandControl(string storyActionID, string actionName, bool afterHandIsAIControl)
    {
        this.IsGuideMode = true;
        this.IsGuideModeLoop = false;
        this.GuideActions = actionName;
        this.IsGuideModeStart = false;
        this.StoryActionID = storyActionID;
        this.AfterHandIsAIControl = afterHandIsAIControl;
    }

    /// <summary>
    /// A player object leaves guide mode and, when cancelPlayer is true, gets PlayerController back
    /// with its character reset to a neutral standby; any other object returns to its Start
    /// snapshot. A running current action is ended in both cases, and the controller is switched to
    /// match the object type.
    /// </summary>
    public void CancelHandControl(bool cancelPlayer = true)
    {
        if (base.GetComponent<PlayerController>() != null)
        {
            this.IsGuideMode = false;
            this.IsGuideModeLoop = false;
            this.GuideActions = string.Empty;
            this.IsGuideModeStart = false;
            this.StoryActionID = null;
        }
        else
        {
            this.IsGuideMode = this.RawIsGuideMode;
            this.IsGuideModeLoop = this.RawIsGuideModeLoop;
            this.GuideActions = this.RawGuideActions;
            this.IsGuideModeStart = this.RawIsGuideModeStart;
            this.StoryActionID = null;
        }
        if (this.imNPC.CurrentAction != null)
        {
            if (this.imNPC.CurrentAction.State != NPCActionState.End)
            {
                this.imNPC.CurrentAction.EndAction();
            }
        }
        if (base.GetComponent<PlayerController>() != null)
        {
            if (cancelPlayer)
            {
                base.GetComponent<PlayerController>().enabled = true;
                Assets.Scripts.Utility.Destroy(this);
                // The following lines clear standby timing, static flag, move power, movement,
                // skills, animation speed and collider ignoring so PlayerController takes over a
                // neutral character.
                base.GetComponent<CharCtr>().GetCharStateParams().StandbyState = 0f;
                base.GetComponent<CharCtr>().StandbyStateChangeLastTime = 0f;
                base.GetComponent<CharCtr>().IsStatic = false;
                base.GetComponent<CharCtr>().RecoverInitMovePower();
                base.GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);
                base.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                // Unknown is neither run nor walk, so PlayMotion also zeroes velocity here.
                this.PlayMotion(NPCAnimatorState.Unknown);
                base.GetComponent<CharCtr>().PlayAnimator("NPCStandBy");
                base.GetComponent<Animator>().speed = 1f;
                base.GetComponent<CharCtr>().CancelIgnoreCharCollider();
            }
        }
        // Player objects return to their own controller; NPCs are put back on the drama
        // controller.
        if (base.GetComponent<PlayerController>() != null)
        {
            base.GetComponent<CharCtr>().ChangeToSelfController(false);
        }
        else
        {
            base.GetComponent<CharCtr>().ChangeToDramaController(false);
        }
    }

    /// <summary>
    /// Stays in force until CancelForcePlayMotionState is called.
    /// </summary>
    public void SetForcePlayMotionState()
    {
        this.InForcePlayMotionState = true;
    }

    public void CancelForcePlayMotionState()
    {
        this.InForcePlayMotionState = false;
    }

    /// <summary>
    /// Runs before Start: marks the character static, varies its move power by up to 15 percent
    /// either way and switches it to the drama controller.
    /// </summary>
    private void Awake()
    {
        base.GetComponent<CharCtr>().IsStatic = true;
        this.NPCRandomMoveSpeed();
        base.GetComponent<CharCtr>().ChangeToDramaController(true);
    }

    /// <summary>
    /// Records the enable frame, then chooses collision handling: a non-static character whose role
    /// does not ignore colliders gets collisions back; otherwise its ignore list is cleared and
    /// IgnoreCharCollider is called with float.MaxValue.
    /// </summary>
    private void OnEnable()
    {
        this.EnableFrame = (float)Time.frameCount;
        CharCtr charCtr = base.GetComponent<CharCtr>();
        if (charCtr == null)
        {
            return;
        }
        if (!charCtr.IsStatic && !charCtr.roleEntity.IgnoreCharCollider)
        {
            charCtr.CancelIgnoreCharCollider();
            return;
        }
        charCtr.IgnoreCharColliderList.Clear();
        charCtr.IgnoreCharCollider(float.MaxValue);
    }

    /// <summary>
    /// Gravity is switched off here; FixedUpdate adds gravity as a force itself for ground NPCs.
    /// </summary>
    private void Start()
    {
        base.gameObject.GetComponent<Rigidbody>().useGravity = false;
        CharCtr cc = base.GetComponent<CharCtr>();
        // A saved status under the object's name is loaded, may replay a stored motion and may
        // send the character to CharPoolManager.DestroyChar; with no saved status the current one
        // is registered and InitSideNum applied. Facing and position are written back in both
        // cases.
        if (this.SaveStatus)
        {
            if (LPlayerStatus.IsHavePlayerStatus(base.name))
            {
                LPlayerStatus.LoadStatus(base.gameObject);
                if (base.GetComponent<CharInstanceModel>().RoleStatus.isRecoverMotion)
                {
                    if (!string.IsNullOrEmpty(base.GetComponent<CharInstanceModel>().RoleStatus.RecoverMotionName))
                    {
                        base.gameObject.GetComponent<Animator>().Play(base.GetComponent<CharInstanceModel>().RoleStatus.RecoverMotionName, 0);
                    }
                }
                // A saved HP of zero or less removes the character instead of spawning it alive.
                if (base.GetComponent<CharInstanceModel>().RoleStatus.CurHP <= 0)
                {
                    CharPoolManager.DestroyChar(base.gameObject);
                }
            }
            else
            {
                LPlayerStatus.ChangeStatus(base.GetComponent<CharInstanceModel>().RoleStatus, this.SaveStatus);
                if (this.InitSideNum != CampType.None)
                {
                    base.GetComponent<CharInstanceModel>().RoleStatus.SideNum = this.InitSideNum;
                }
            }
            base.GetComponent<CharCtr>().InitCharForword();
            LPlayerStatus.ChangePlayerPosition(base.name, base.gameObject.transform.position, base.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
        }
        else if (this.InitSideNum != CampType.None)
        {
            base.GetComponent<CharInstanceModel>().RoleStatus.SideNum = this.InitSideNum;
        }
        this.imNPC.AICtr = this;
        this.imNPC.BornPosition = base.gameObject.transform.position;
        // Run and walk speeds are the CharCtr speeds divided by the constant 461; FixedUpdate
        // multiplies them by AdditionSpeed. For example a move speed of 922 gives RunSpeed 2.
        this.imNPC.RunSpeed = base.GetComponent<CharCtr>().GetMoveSpeed() / 461f;
        this.imNPC.WalkSpeed = base.GetComponent<CharCtr>().GetWalkSpeed() / 461f;
        this.imNPC.BornRotation = base.gameObject.transform.localRotation;
        ERole erole = LBase.Get<ERole>(base.GetComponent<CharInstanceModel>().RoleStatus.RoleID);
        this.imNPC.ActionRange = erole.ActivityRange;
        // IsAfterBorn defaults to true, so an NPC not sent through Born loads its model here;
        // otherwise Update loads it when the born phase ends.
        if (this.IsAfterBorn)
        {
            this.ChangeActionModel(true);
        }
        cc.IgnoreCharCollider(float.MaxValue);
        // Snapshot is taken after setup so CancelHandControl restores these values rather than
        // those of a later story action.
        this.RawIsGuideMode = this.IsGuideMode;
        this.RawIsGuideModeLoop = this.IsGuideModeLoop;
        this.RawGuideActions = this.GuideActions;
        this.RawIsGuideModeStart = this.IsGuideModeStart;
        ERoleBaseAttributeList roleBaseAttributeByRoleName = LObjectIndex.GetRoleBaseAttributeByRoleName(erole.RoleName);
        // A positive m_DeadStatusID is added to the character as a status at start.
        if (roleBaseAttributeByRoleName.m_DeadStatusID > 0)
        {
            Status.AddStatusToChar(base.gameObject, base.gameObject, roleBaseAttributeByRoleName.m_DeadStatusID, 0, 0, null, 0);
        }
        // Entries are separated by '|' and fields by '*'; field 0 names a direct child and field 2
        // is its active flag. For example "Helmet*x*false" deactivates a child named Helmet.
        foreach (string partMeshEntry in erole.PartMeshList.Split(new char[]
        {
            '|'
        }))
        {
            string[] partMeshFields = partMeshEntry.Split(new char[]
            {
                '*'
            });
            for (int j = 0; j < base.gameObject.transform.childCount; j++)
            {
                Transform child = base.gameObject.transform.GetChild(j);
                if (partMeshFields[0] == child.name)
                {
                    child.gameObject.SetActive(partMeshFields[2].ToBool());
                }
            }
        }
    }

    /// <summary>
    /// Order matters: gate checks, skill timeout, born phase, periodic save, controller switch,
    /// sleep, confusion, then one AI step; every early return skips all later steps for that frame.
    /// </summary>
    private void Update()
    {
        if (this.DisableAI)
        {
            return;
        }
        if (LGame.IsStop)
        {
            return;
        }
        if (LMapStatus.InGateChange)
        {
            return;
        }
        CharCtr charCtr = base.GetComponent<CharCtr>();
        // Decreases before the null and gravity checks, so time still runs out while those return
        // early.
        this.MinBornTime -= Time.deltaTime;
        if (charCtr == null)
        {
            CharPoolManager.DestroyChar(base.gameObject);
            return;
        }
        if (charCtr.GetCharStateParams().m_IsGravity)
        {
            return;
        }
        CharSkillCtr skillCtr = base.GetComponent<CharSkillCtr>();
        // A skill lasting more than 5 seconds is force-ended unless the current clip name starts
        // with "CS_".
        if (skillCtr.InSkillLastTime > 5f && !charCtr.GetCurrentPlayingAnimationClip().StartsWith("CS_"))
        {
            skillCtr.OnSkillEnds(null, false, false, true);
        }
        if (this.InForcePlayMotionState)
        {
            return;
        }
        // Born phase. While Born is not current and time remains, Born is replayed; once time runs
        // out, z is reset to 0, IsAfterBorn is set and the model is loaded. While Born plays, z is
        // held at 0. Each branch returns, so no AI runs in this phase.
        if (!this.IsAfterBorn)
        {
            if (!base.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Born"))
            {
                if (this.MinBornTime > 0f)
                {
                    // This role is placed at z -20 while its Born state is being replayed.
                    if (charCtr.m_RoleName == "Monster_Minotaur_3")
                    {
                        base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, -20f);
                    }
                    base.GetComponent<Animator>().Play("Born");
                    return;
                }
                this.IsAfterBorn = true;
                base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0f);
                this.ChangeActionModel(true);
            }
            else
            {
                base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0f);
            }
            return;
        }
        // Every 120th frame the name and position are copied into RoleStatus and saved.
        if (this.SaveStatus && Time.frameCount % 120 == 0)
        {
            base.GetComponent<CharInstanceModel>().RoleStatus.Name = base.gameObject.name;
            base.GetComponent<CharInstanceModel>().RoleStatus.PositionX = base.gameObject.transform.position.x;
            base.GetComponent<CharInstanceModel>().RoleStatus.PositionY = base.gameObject.transform.position.y;
            base.GetComponent<CharInstanceModel>().RoleStatus.PositionZ = base.gameObject.transform.position.z;
            LPlayerStatus.ChangeStatus(base.GetComponent<CharInstanceModel>().RoleStatus, this.SaveStatus);
        }
        if (base.GetComponent<Animator>() != null)
        {
            // Waits more than two frames after OnEnable; for example, enabled at frame 100, the
            // first switch happens at frame 103.
            if ((float)Time.frameCount - this.EnableFrame > 2f)
            {
                if (!string.IsNullOrEmpty(this.StoryActionID))
                {
                    base.GetComponent<CharCtr>().ChangeToDramaController(false);
                }
                else if (base.gameObject == LPlayerStatus.GetCurrentPlayer())
                {
                    base.GetComponent<CharCtr>().ChangeToDramaController(false);
                }
            }
        }
        if (LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }
        if (base.GetComponent<SavePointCtr>() != null)
        {
            return;
        }
        // A sleeping character is held still unless CharCtr reports an interrupt, and takes no AI
        // step.
        if (base.GetComponent<CharCtr>().GetCharStateParams().m_bSleepStatus)
        {
            if (base.GetComponent<Rigidbody>() != null && !base.GetComponent<CharCtr>().IsInterrupt())
            {
                base.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            return;
        }
        // Confuse moves the character to the Player side; when it ends, SideNum is reloaded from
        // the base info for its role.
        if (base.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Confuse))
        {
            base.GetComponent<CharInstanceModel>().RoleStatus.SideNum = CampType.Player;
            this.m_IsConfuse = true;
        }
        else if (this.m_IsConfuse)
        {
            base.GetComponent<CharInstanceModel>().RoleStatus.SideNum = LPlayerStatus.GetBaseInfo(base.GetComponent<CharInstanceModel>().RoleStatus.RoleID).SideNum;
            this.m_IsConfuse = false;
        }
        // No AI step runs while a skill is active.
        if (charCtr.GetCharStateParams().m_InSkill)
        {
            return;
        }
        NPCWalkGuardAction npcwalkGuardAction = (NPCWalkGuardAction)this.imNPC.ActionList.FirstOrDefault((NPCAction c) => c.Type == NPCActionType.WalkGuard);
        if (npcwalkGuardAction != null)
        {
            this.CurrentWalkGuardTarget = npcwalkGuardAction.CurrentPoint;
        }
        // Outside guide mode the free AI decides the next action.
        if (!this.IsGuideMode)
        {
            LNPCAI.ActionExcute(this.imNPC);
            return;
        }
        if (!this.IsGuideModeStart)
        {
            this.imNPC.CurrentAction = null;
            this.IsGuideModeStart = true;
            this.CurrentGuideActions = this.GuideActions;
        }
        LNPCAI.ActionExcute(this.imNPC, ref this.CurrentGuideActions);
        // A looping script restarts when it runs out; a one-shot script stays empty and
        // ActionExcute keeps receiving the empty string.
        if (this.IsGuideModeLoop && string.IsNullOrEmpty(this.CurrentGuideActions))
        {
            this.CurrentGuideActions = this.GuideActions;
        }
    }

    /// <summary>
    /// Physics step: early exits, forced movement while under gravity, stops, position save, return
    /// to the born position when far from the player, model recheck, standby pinning, facing,
    /// velocity, cliff turning and gravity.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.DisableAI)
        {
            return;
        }
        if (LGame.IsStop)
        {
            return;
        }
        if (SharedBattleCtr.FixWaitTime > 0f)
        {
            return;
        }
        if (!this.IsAfterBorn)
        {
            return;
        }
        CharCtr charCtr = base.GetComponent<CharCtr>();
        if (charCtr == null)
        {
            return;
        }
        if (charCtr.GetCharStateParams().m_IsGravity)
        {
            charCtr.ForceMoveTimeUpdate();
            charCtr.ForceMove();
            return;
        }
        Rigidbody charRigidbody = base.gameObject.GetComponent<Rigidbody>();
        if (this.InForcePlayMotionState || base.GetComponent<CharCtr>().GetCharStateParams().bLastFreamStop || base.GetComponent<CharCtr>().GetCharStateParams().bLastFreamFrozen)
        {
            charRigidbody.velocity = Vector3.zero;
            return;
        }
        if (this.SaveStatus && this.CurrentPosition != base.transform.position)
        {
            this.CurrentPosition = base.transform.position;
            LPlayerStatus.ChangePlayerPosition(base.name, this.CurrentPosition, base.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
        }
        GameObject currentPlayer = LPlayerStatus.GetCurrentPlayer();
        if (currentPlayer == null)
        {
            return;
        }
        // More than 20 units from the player, a character flagged CanNotBackToBorn and over 0.5
        // from its born position is moved straight back and the flag cleared.
        if (Vector3.Distance(currentPlayer.transform.position, base.gameObject.transform.position) > 20f)
        {
            if (this.imNPC.CanNotBackToBorn)
            {
                if (Vector3.Distance(base.gameObject.transform.position, this.imNPC.BornPosition) > 0.5f)
                {
                    base.gameObject.transform.position = this.imNPC.BornPosition;
                    this.imNPC.CanNotBackToBorn = false;
                }
            }
        }
        // Uses the render frame count, so in one frame this can match on several FixedUpdate calls
        // or on none.
        if (Time.frameCount % 60 == 0)
        {
            this.ChangeActionModel(false);
        }
        // Standing or working outside a fight action pins the character: pushed down at -10 until
        // the first ground touch, then stopped. This branch always returns, so facing and movement
        // are skipped.
        if (this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCStandBy || this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCWorkBegin || this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCWorkEnd)
        {
            if (!(this.imNPC.CurrentAction is NPCFightAction))
            {
                if (!charCtr.isFristTouchGround)
                {
                    charRigidbody.velocity = new Vector3(0f, -10f, 0f);
                }
                else
                {
                    charRigidbody.velocity = Vector3.zero;
                }
            }
            return;
        }
        if (charCtr.GetCharStateParams().m_bSleepStatus)
        {
            return;
        }
        if (charCtr.GetCharStateParams().bLastFreamStop)
        {
            return;
        }
        if (charCtr.GetCharStateParams().bLastFreamFrozen)
        {
            return;
        }
        // Stays zero without a look target, and a normalized zero vector is zero, so movement
        // velocity is then zero too.
        Vector3 toLookAt = Vector3.zero;
        if (this.imNPC.CurrentLookAt != null)
        {
            toLookAt = new Vector3(this.imNPC.CurrentLookAt.Value.x, this.imNPC.CurrentLookAt.Value.y, this.imNPC.CurrentLookAt.Value.z) - base.gameObject.transform.position;
        }
        ERole erole = LBase.Get<ERole>(base.GetComponent<CharInstanceModel>().RoleStatus.RoleID);
        // Plants turn only when NeedTurn is set; a missing role record also takes the turning
        // path.
        if (erole == null || erole.Species != SpeciesType.Plant || erole.NeedTurn)
        {
            if (this.imNPC.CurrentLookAt != null)
            {
                // Vector3.Angle is unsigned, 0 to 180. When the target is more than 0.2 in front
                // on z, the angle is mirrored into 180 to 360; for example 30 becomes 330, which
                // still faces right because only angles between 90 and 270 face left.
                float targetYaw = Vector3.Angle(toLookAt, Vector3.right);
                if (this.imNPC.CurrentLookAt.Value.z > base.gameObject.transform.position.z)
                {
                    if (this.imNPC.CurrentLookAt.Value.z - base.gameObject.transform.position.z > 0.2f)
                    {
                        targetYaw = 360f - targetYaw;
                    }
                }
                // Angles strictly between 90 and 270 face left; for example a target straight to
                // the left gives 180 and SetCharForword(false).
                if (targetYaw > 90f && targetYaw < 270f)
                {
                    charCtr.SetCharForword(false, false, false, false);
                }
                else
                {
                    charCtr.SetCharForword(true, false, false, false);
                }
                float currentYaw = base.gameObject.transform.localEulerAngles.y;
                // Turns a fraction deltaTime*5 of the way each step, snapping when within 1
                // degree; for example from 0 toward 180 with deltaTime 0.02 the yaw becomes 18.
                if (currentYaw != targetYaw)
                {
                    float smoothedYaw = Mathf.LerpAngle(currentYaw, targetYaw, Time.deltaTime * 5f);
                    if (Math.Abs(currentYaw - targetYaw) < 1f)
                    {
                        base.gameObject.transform.localEulerAngles = new Vector3(0f, targetYaw, 0f);
                    }
                    else
                    {
                        base.gameObject.transform.localEulerAngles = new Vector3(0f, smoothedYaw, 0f);
                    }
                }
            }
        }
        if (erole.Species != SpeciesType.Plant)
        {
            if (this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCRun || this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCWalk)
            {
                // Example: direction (3,0,4) normalizes to (0.6,0,0.8); with RunSpeed 2 and
                // AdditionSpeed 1 the velocity is x 1.2, z 1.6.
                Vector3 moveVelocity = toLookAt.normalized * this.imNPC.RunSpeed * this.imNPC.AdditionSpeed;
                if (this.imNPC.MoveType == MoveType.Walk)
                {
                    moveVelocity = toLookAt.normalized * this.imNPC.WalkSpeed * this.imNPC.AdditionSpeed;
                }
                Vector3 xVelocity = Vector3.Project(moveVelocity, Vector3.right);
                // Ground characters keep their current vertical velocity; only Air characters take
                // the y part of the move direction.
                Vector3 yVelocity = new Vector3(0f, charRigidbody.velocity.y, 0f);
                if (this.imNPC.ActionRange == SpaceRange.Air)
                {
                    yVelocity = Vector3.Project(moveVelocity, Vector3.up);
                }
                Vector3 zVelocity = Vector3.Project(moveVelocity, Vector3.forward);
                charRigidbody.velocity = new Vector3(xVelocity.x, yVelocity.y, zVelocity.z);
            }
            else if (charCtr.GetCharStateParams().m_LandingTriggerState)
            {
                charRigidbody.velocity = Vector3.zero;
            }
            // A ground NPC with m_FloatPara 0 facing a cliff or wall, not fighting and with clear
            // space behind, stops and turns around.
            if (charCtr.roleEntity.ActivityRange == SpaceRange.Ground)
            {
                if (charCtr.GetCharStateParams().m_FloatPara == 0f)
                {
                    if (!charCtr.FrontIsNotCliff(0.1f) || charCtr.GetCharStateParams().m_IsTouchWall)
                    {
                        if (!this.IsInFighting())
                        {
                            if (!charCtr.BackIsWallOrCliff(0.3f))
                            {
                                charRigidbody.velocity = Vector3.zero;
                                charCtr.SetCharForword(!charCtr.GetCharStateParams().IsCharForword, true, false, true);
                            }
                        }
                    }
                }
            }
        }
        // Replaces the disabled Rigidbody gravity: mass times gravity is added while walking or
        // running, or while not in the landing trigger state. For example mass 1 gets -9.81 per
        // step.
        if (this.imNPC.ActionRange == SpaceRange.Ground)
        {
            if (this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCRun || this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCWalk)
            {
                charRigidbody.AddForce(0f, charRigidbody.mass * Physics.gravity.y, 0f);
            }
            else if (!charCtr.GetCharStateParams().m_LandingTriggerState)
            {
                charRigidbody.AddForce(0f, charRigidbody.mass * Physics.gravity.y, 0f);
            }
        }
    }

    /// <summary>
    /// Copies m_HandController into the Animator only while the character is static.
    /// </summary>
    private void LateUpdate()
    {
        CharCtr charCtr = base.GetComponent<CharCtr>();
        if (!base.GetComponent<CharCtr>().IsStatic)
        {
            return;
        }
        base.gameObject.GetComponent<Animator>().SetInteger("HandController", charCtr.GetCharStateParams().m_HandController);
    }

    /// <summary>
    /// Overwrites any remaining disable time instead of adding to it.
    /// </summary>
    public void AddControlDisable(float time)
    {
        base.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = time;
    }

    /// <summary>
    /// Example: a move power of 400 becomes 340 to 460, truncated toward zero by the int cast.
    /// </summary>
    public void NPCRandomMoveSpeed()
    {
        CharCtr charCtr = base.gameObject.GetComponent<CharCtr>();
        if (charCtr == null)
        {
            Debug.Log("Can not find CharCtr in GameObject:" + base.gameObject.name);
        }
        charCtr.m_MovePower = (int)(UnityEngine.Random.Range(0.85f, 1.15f) * (float)charCtr.m_MovePower);
    }

    /// <summary>
    /// True only when the named state is current on layer 0 and its normalizedTime has reached 1; a
    /// looping state keeps counting past 1, so it stays true.
    /// </summary>
    public bool IsMotionComplated(string motionName)
    {
        Animator animator = base.gameObject.GetComponent<Animator>();
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(motionName))
        {
            return false;
        }
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            return false;
        }
        return true;
    }

    public bool IsMotionPlay(string motionName)
    {
        Animator animator = base.gameObject.GetComponent<Animator>();
        return animator.GetCurrentAnimatorStateInfo(0).IsName(motionName);
    }

    /// <summary>
    /// Any state other than run or walk zeroes velocity; the integer NPCState parameter drives the
    /// animator transition.
    /// </summary>
    public void PlayMotion(NPCAnimatorState motionState = NPCAnimatorState.Unknown)
    {
        this.imNPC.NPCAnimatorState = motionState;
        if (this.imNPC.NPCAnimatorState != NPCAnimatorState.NPCRun && this.imNPC.NPCAnimatorState != NPCAnimatorState.NPCWalk)
        {
            base.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        base.GetComponent<Animator>().SetInteger("NPCState", (int)this.imNPC.NPCAnimatorState);
    }

    /// <summary>
    /// Like PlayMotion, but a ground role with m_FloatPara 1 keeps its velocity, and the state is
    /// played directly: from time 0 when switching states, at normalizedTime when given. Asking for
    /// NPCStandBy while walking or running plays nothing directly and leaves the change to
    /// NPCState. Failures are logged.
    /// </summary>
    public void ForcePlayMotion(string motionName, NPCAnimatorState state = NPCAnimatorState.Unknown, float? normalizedTime = null)
    {
        Animator animator = base.gameObject.GetComponent<Animator>();
        this.imNPC.NPCAnimatorState = state;
        animator.SetInteger("NPCState", (int)this.imNPC.NPCAnimatorState);
        if (this.imNPC.NPCAnimatorState != NPCAnimatorState.NPCRun && this.imNPC.NPCAnimatorState != NPCAnimatorState.NPCWalk)
        {
            if (base.GetComponent<CharCtr>().roleEntity.ActivityRange != SpaceRange.Ground || base.GetComponent<CharCtr>().GetCharStateParams().m_FloatPara != 1f)
            {
                base.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
        try
        {
            AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (motionName != "NPCStandBy" || (!currentAnimatorStateInfo.IsName("NPCWalk") && !currentAnimatorStateInfo.IsName("NPCRun")))
            {
                if (normalizedTime == null)
                {
                    if (!currentAnimatorStateInfo.IsName(motionName))
                    {
                        base.GetComponent<CharCtr>().PlayAnimator(motionName, 0, 0f);
                    }
                    else
                    {
                        base.GetComponent<CharCtr>().PlayAnimator(motionName);
                    }
                }
                else
                {
                    base.GetComponent<CharCtr>().PlayAnimator(motionName, 0, normalizedTime.Value);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(animator.name + "缺少动画状态 " + motionName + " error:" + ex.Message + " " + ex.StackTrace);
        }
    }

    /// <summary>
    /// The model is AppointModel if set, else that of the first action config for Day or None whose
    /// part condition holds, else the role name. dayAndNight is fixed to Day, so configs for other
    /// times never match. CurrentActionModel is set even when loading throws, so the same name is
    /// not retried.
    /// </summary>
    public void ChangeActionModel(bool init)
    {
        CharCtr charCtr = base.gameObject.GetComponent<CharCtr>();
        if (charCtr != null)
        {
            if (this.role == null)
            {
                this.role = LObjectIndex.GetRoleByRoleName(charCtr.m_RoleName);
            }
            if (this.role == null)
            {
                return;
            }
            string modelName = charCtr.m_RoleName;
            if (!string.IsNullOrEmpty(this.AppointModel))
            {
                modelName = this.AppointModel;
            }
            else
            {
                List<ActionConfig> actionConfigList = this.role.GetActionConfigList();
                DayAndNight dayAndNight = DayAndNight.Day;
                ActionConfig actionConfig = actionConfigList.FirstOrDefault((ActionConfig c) => (c.DayAndNight == dayAndNight || c.DayAndNight == DayAndNight.None) && this.PartLifeOtherDead(c.LifeCharParts));
                if (actionConfig != null)
                {
                    modelName = actionConfig.ModelName;
                }
            }
            if (string.IsNullOrEmpty(modelName) || this.CurrentActionModel == modelName)
            {
                return;
            }
            // An initial load clears motion, skills and animator speed before the new model takes
            // over.
            if (init)
            {
                charCtr.IsStatic = true;
                charCtr.GetCharStateParams().SetMoving(MoveType.None);
                base.gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false, true);
                base.gameObject.GetComponent<Animator>().speed = 1f;
            }
            try
            {
                this.imNPC.LoadActionModel(this, modelName);
            }
            catch (Exception ex)
            {
                Debug.Log(base.gameObject.name + "对象加载行为" + modelName + "失败！" + ex.StackTrace);
            }
            this.CurrentActionModel = modelName;
            if (this.WalkToTarget != null)
            {
                this.imNPC.SetWalkTo(this.WalkToTarget.Value, this.WalkToMoveType, false);
            }
        }
    }

    /// <summary>
    /// True when every part listed in lifeParts is alive and every other part is dead. Example:
    /// parts A and B, lifeParts [A]; A alive and B dead gives true. No parts gives true.
    /// </summary>
    private bool PartLifeOtherDead(List<string> lifeParts)
    {
        CharPartCtr[] charParts = base.GetComponentsInChildren<CharPartCtr>();
        for (int i = 0; i < charParts.Length; i++)
        {
            if (!lifeParts.Contains(charParts[i].CharPartEntity.PartBox))
            {
                if (!charParts[i].IsDead)
                {
                    return false;
                }
            }
            else if (charParts[i].IsDead)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only a walking or running character is sent to standby; other states are left alone.
    /// </summary>
    public void Stop()
    {
        if (this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCRun || this.imNPC.NPCAnimatorState == NPCAnimatorState.NPCWalk)
        {
            this.ForcePlayMotion(NPCAnimatorState.NPCStandBy.ToString(), NPCAnimatorState.NPCStandBy, null);
        }
    }

    /// <summary>
    /// Restarts the born phase that Update runs until MinBornTime has elapsed.
    /// </summary>
    public void Born()
    {
        this.MinBornTime = 0.08f;
        this.IsAfterBorn = false;
        Animator animator = base.gameObject.GetComponent<Animator>();
        if (animator != null)
        {
            try
            {
                animator.Play("Born", 0);
            }
            catch
            {
                Debug.Log("Born animator error");
            }
        }
    }

    /// <summary>
    /// A player object without this component has PlayerController disabled and this component
    /// added. Timeout, disable and standby are cleared before the script is set.
    /// </summary>
    public static void ObjAction(GameObject obj, string actionName, string par, MoveType moveType, string signal, bool afterHandIsAIControl, bool autoToStandby, Action complatedEvent = null)
    {
        AIContorller aiController = obj.GetComponent<AIContorller>();
        if (aiController == null)
        {
            if (obj.GetComponent<PlayerController>() != null)
            {
                obj.GetComponent<PlayerController>().enabled = false;
                aiController = obj.AddComponent<AIContorller>();
            }
            else
            {
                Debug.Log("ObjAction Can not find AIContorller from Obj " + obj.name);
                return;
            }
        }
        aiController.AfterStoryActionAutoToStandby = autoToStandby;
        aiController.OnComplatedEvent = complatedEvent;
        aiController.enabled = true;
        aiController.GetComponent<CharCtr>().GetCharStateParams().TimeOut = false;
        aiController.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = false;
        aiController.GetComponent<CharCtr>().SetStandbyState(0f, null);
        aiController.GetComponent<Animator>().SetFloat("StandbyState", 0f);
        aiController.SetHandControl(signal, actionName, afterHandIsAIControl);
        // par holds "x*y*z"; for example "1.5*0*3" gives (1.5, 0, 3).
        if (actionName == "WalkTo")
        {
            aiController.WalkToTarget = new Vector3?(new Vector3(par.Split(new char[]
            {
                '*'
            })[0].ToFloat(), par.Split(new char[]
            {
                '*'
            })[1].ToFloat(), par.Split(new char[]
            {
                '*'
            })[2].ToFloat()));
            aiController.WalkToMoveType = moveType;
            aiController.imNPC.SetWalkTo(aiController.WalkToTarget.Value, aiController.WalkToMoveType, false);
        }
    }

    /// <summary>
    /// True only when the action list has a Fight action in the Run state.
    /// </summary>
    public bool IsInFighting()
    {
        NPCAction npcfightAction = this.imNPC.ActionList.FirstOrDefault((NPCAction c) => c.Type == NPCActionType.Fight);
        return !(npcfightAction == null) && npcfightAction.State == NPCActionState.Run;
    }

    /// <summary>
    /// AI state shared with LNPCAI: current action, action list, animator state, look target,
    /// speeds and born position.
    /// </summary>
    public IMNPC imNPC = new IMNPC();

    /// <summary>
    /// Defaults to looping; SetHandControl turns it off for story actions.
    /// </summary>
    public bool IsGuideModeLoop = true;

    /// <summary>
    /// Defaults to true, skipping the born phase until Born() is called.
    /// </summary>
    public bool IsAfterBorn = true;

    public Vector3 WorkPosition = Vector3.zero;

    public List<Vector3> WalkGuardPointList = new List<Vector3>();

    public CampType InitSideNum = CampType.None;

    public bool ShowBossBloodVolume = true;

    public List<EGateGameEvent> DeathEvents = new List<EGateGameEvent>();

    public List<EGateGameEvent> HPStepEvents = new List<EGateGameEvent>();

    public List<EGateGameEvent> EnterFightEvents = new List<EGateGameEvent>();

    public List<EGateGameEvent> ExitFightEvents = new List<EGateGameEvent>();
}
