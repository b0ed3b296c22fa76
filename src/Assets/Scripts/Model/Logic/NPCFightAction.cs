/*
 * Drives an NPC's combat behaviour each frame: it keeps a hostility list of enemy characters,
 * picks a target, chooses a skill and then chases, backs off, waits, climbs to attack height or
 * casts. CanAction and WarnDetection refresh the targets, and Action runs a pipeline of gating
 * checks followed by ProcessSkillEndEvent, ChangeState and ActionByState, in that order.
 * GetEnableSkill is the skill selector and keeps rotation state in CurrentPriorIndex,
 * PreSpecialSkill, CurrentSpecialSkill and NextSpecialSkill. Two cool-down timers,
 * CurrentSpecialSkillChaseInterval and NormalSkillChaseInterval, space casts out. The target
 * position is cached in CurrentTargetPosition at the start of Action and read by the distance
 * checks elsewhere.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Assets.Scripts.Model.Logic
{
    public class NPCFightAction : NPCAction
    {
        /// <summary>
        /// Candidate skills. List order matters for the wrap-around walk in GetEnableSkill, while
        /// Index, IsPrior and IsNormal on each entry decide rotation and category. MoveHeight and
        /// the air approach in Action take Min over this list, and LINQ Min throws on an empty
        /// list, so air NPCs need at least one entry.
        /// </summary>
        public List<NPCSkillCommands> SkillList; //技能列表
        /// <summary>
        /// Half-width of the detection box: a character is added only when |dx| &lt; WarnDistanceX
        /// and |dy| &lt; WarnDistanceY, each scaled by Status.LowerAlertDistance for that
        /// character.
        /// </summary>
        public float WarnDistanceX;//警戒范围
        public float WarnDistanceY;//警戒范围
        /// <summary>
        /// When true, line-of-sight obstacles neither block adding a target in WarnDetection nor
        /// remove one already listed; roleEntity.FindIgnoreBlock has the same effect.
        /// </summary>
        public bool IgnoreObstacles;
        /// <summary>
        /// Compared against the distance between the current player and this NPC, not the target.
        /// Once the player is farther than this, every listed target is dropped and none is added.
        /// </summary>
        public float ChaseDistanceLimit;
        /// <summary>
        /// Allies on the same side within this radius receive this NPC's current target once the
        /// pre-fight run or motion finishes.
        /// </summary>
        public float CallDistance = 5;//呼叫同阵营视野半径
        /// <summary>
        /// Animation forced once before fighting. While it is non-empty and unfinished, Action
        /// plays it and returns without fighting.
        /// </summary>
        public string FightBeforeMotion;
        /// <summary>
        /// Point to run to before fighting; Vector3.zero disables the run.
        /// FightBeforeMoveToComplated limits it to one run, since nothing in this class resets that
        /// flag.
        /// </summary>
        public Vector3 FightBeforeRunTo;
        /// <summary>
        /// Cool-down before the normal skill may be picked again. It is set from
        /// NormalSkill.NextSkillDelayTime when a normal skill ends, counts down per frame and is
        /// floored at -1. A value &lt;= 0 allows the normal skill.
        /// </summary>
        float NormalSkillChaseInterval { get; set; }

        /// <summary>
        /// Result of ChangeState for this frame, carried out by ActionByState; it starts as Chase.
        /// </summary>
        NPCFightActionState FightActionState { get; set; }
        /// <summary>
        /// Delay before a new special (non-normal) skill may be chosen. It is set from
        /// NextSkillDelayTime when a special skill ends or times out, and is clamped at 0.
        /// </summary>
        float CurrentSpecialSkillChaseInterval { get; set; }
        /// <summary>
        /// Last skill cast or found cooling. ProcessSkillEndEvent reads its IsNormal to decide
        /// which cool-down timer to arm.
        /// </summary>
        NPCSkillCommands CurrentSkill { get; set; } = null;
        /// <summary>
        /// Special skill used last: the anchor from which GetEnableSkill rotates to the next
        /// special skill.
        /// </summary>
        NPCSkillCommands PreSpecialSkill { get; set; } = null;
        /// <summary>
        /// Special skill the NPC is committed to. GetEnableSkill keeps returning it until its
        /// CurrentTimeOutTime, counted down in UpdateAction, runs out.
        /// </summary>
        NPCSkillCommands CurrentSpecialSkill { get; set; } = null;
        /// <summary>
        /// Special skill after CurrentSpecialSkill in Index order. ChangeState and MoveHeight fall
        /// back to it for positioning when GetEnableSkill returns null.
        /// </summary>
        NPCSkillCommands NextSpecialSkill { get; set; } = null;
        /// <summary>
        /// False from a cast until the next ProcessSkillEndEvent, which arms the cool-down once and
        /// sets it back to true.
        /// </summary>
        bool IsChaseSkillEnd { get; set; }

        /// <summary>
        /// First IsNormal entry of SkillList, taken in Init; null when there is none.
        /// </summary>
        NPCSkillCommands NormalSkill { get; set; } = null;

        /// <summary>
        /// Random ranges in seconds for the think phase (0.3 to 0.5) and the chase phase (1.5 to 3)
        /// of ChaseOrThink.
        /// </summary>
        private float InChaseThinkMinTime = 0.3f;
        private float InChaseThinkMaxTime = 0.5f;
        private float InChaseMinTime = 1.5f;
        private float InChaseMaxTime = 3f;
        /// <summary>
        /// Tolerance in world units. It is used both for the z-plane match with the player and for
        /// the attack-height band of air NPCs.
        /// </summary>
        private float HeightFloat = 0.2f;

        /// <summary>
        /// Current enemies. WarnDetection prunes and refills it on every call, and FindTarget may
        /// move a taunting entry to the front.
        /// </summary>
        public List<TargetInfo> HostilityList = new List<TargetInfo>();
        /// <summary>
        /// Chosen by FindTarget; WarnDetection clears it when it leaves HostilityList.
        /// </summary>
        TargetInfo CurrentTarget = null;
        private bool isSetFearForward = false;
        /// <summary>
        /// While above zero, CanAction and Action keep the fight running even with no target;
        /// UpdateAction counts it down.
        /// </summary>
        public float FindTargetTime;
        /// <summary>
        /// Switches GetEnableSkill from Index-order rotation to picking by range, shortest
        /// MaxAttackX first.
        /// </summary>
        public bool IsSelectedSkillByDistance;


        bool FightBeforeMotionEnd { get; set; }
        /// <summary>
        /// Index of the last IsPrior skill returned. It lets several prior skills in range take
        /// turns instead of the lowest Index repeating.
        /// </summary>
        int CurrentPriorIndex;
        /// <summary>
        /// Ground point near the player, used to approach when the NPC is off the player's z plane.
        /// FindTarget recomputes it only when the target changes.
        /// </summary>
        Vector3 FindTargetInBattlePosition;
        /// <summary>
        /// Transform of the target the battle position was last computed for. EndAction clears it
        /// so the next fight recomputes the position.
        /// </summary>
        Transform CurrentTargetObj;
        /// <summary>
        /// Starts in Chase with empty skill and hostility lists; NormalSkill stays null until Init
        /// runs.
        /// </summary>
        public NPCFightAction(GameObject self) : base(self)
        {
            FightActionState = NPCFightActionState.Chase;
            Type = NPCActionType.Fight;
            ExcuteLevel = NPCActionExcuteLevel.Enforce1;
            SkillList = new List<NPCSkillCommands>();
            HostilityList = new List<TargetInfo>();
        }

        
        /// <summary>
        /// Clears the skill history and resolves NormalSkill from the current SkillList, so
        /// SkillList should be filled before this call.
        /// </summary>
        public override void Init()
        {
            base.Init();
            CurrentSkill = null;
            PreSpecialSkill = null;
            NormalSkill = SkillList.FirstOrDefault(c => c.IsNormal);
        }
        /// <summary>
        /// WarnDetection runs before every early return, so the hostility list stays fresh even
        /// while paused, in a drama or airborne. Returning to the spawn point empties the list. An
        /// NPC mid-skill stays in this action regardless of targets; otherwise it needs a target or
        /// remaining FindTargetTime.
        /// </summary>
        public override bool CanAction()
        {
            WarnDetection();
            if (LGame.InDrama || LGame.IsPaused)
            {
                return false;
            }
            if (GetCharCtr().GetCharStateParams().m_IsGravity)
            {
                return false;
            }
            if (SelfAICtrNPCData.IsBackToBorn)
            {
                HostilityList.Clear();
                return false;
            }
            if (Self.GetComponent<CharCtr>().GetCharStateParams().m_InSkill)
            {
                return true;
            }
            return this.FindTarget() || FindTargetTime > 0;
        }

        /// <summary>
        /// Skips the whole frame while launched, stopped, frozen or asleep. In those states
        /// FindTargetTime and the committed special skill's timeout do not count down.
        /// </summary>
        public override void UpdateAction()
        {
            var ctr = GetCharCtr();
            CharInstanceModel charinstance = ctr.gameObject.GetComponent<CharInstanceModel>();
            if ( ctr.GetCharStateParams().m_IsGravity //为了保证击飞动作完成
                ||ctr.GetCharStateParams().bLastFreamStop || ctr.GetCharStateParams().bLastFreamFrozen //冰冻/停止
                || ctr.GetCharStateParams().m_bSleepStatus
                )
            {
                return;
            }
            FindTargetTime -= Time.deltaTime;
            if(CurrentSpecialSkill!=null)
            {
                // Time budget for the committed special skill; GetEnableSkill drops the skill once
                // this is <= 0.
                CurrentSpecialSkill.CurrentTimeOutTime -= Time.deltaTime;
            }
            base.UpdateAction();
        }

        /// <summary>
        /// Counted down in Action. MoveHeight sets it to about 1/3 s and uses it as the duration of
        /// each vertical force move.
        /// </summary>
        float moveheightLastTime = 0;
        /// <summary>
        /// Frame number at which each character was last dropped for being behind an obstacle.
        /// WarnDetection refuses to re-add that character for 30 frames afterwards.
        /// </summary>
        Dictionary<GameObject, int> justRemoveList = new Dictionary<GameObject, int>();
        /// <summary>
        /// Target position cached at the start of each Action. GetEnableSkill, ChangeState,
        /// MoveHeight and ActionByState all measure from it, so calls made outside Action see the
        /// last frame's value.
        /// </summary>
        Vector3 CurrentTargetPosition;
        /// <summary>
        /// Per-frame fight logic, in stages: pre-fight run and motion, target refresh, z-plane
        /// alignment, turn pause, blocking-state checks, and finally skill choice and movement.
        /// Each unfinished stage returns early, so a later stage runs only once the earlier ones
        /// are satisfied.
        /// </summary>
        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);
            if (CurrentTarget != null && CurrentTarget.TargetObj != null)
            {
                CurrentTargetPosition = CurrentTarget.TargetObj.transform.position;
            }
            SelfAICtrNPCData.CanNotBackToBorn = false;

            moveheightLastTime -= Time.deltaTime;
            // While this NPC is grasping a cast target, no fight logic runs.
            if (GetCharCtr().GraspTheCastTarget != null)
            {
                return;
            }

            // Pre-fight run: the NPC keeps running until IsMoveTo reports arrival. It then calls
            // nearby allies, unless a pre-fight motion is set, in which case the motion branch
            // calls them after it ends.
            if (FightBeforeRunTo != Vector3.zero && FightBeforeMoveToComplated == false)
            {
                bool complated = IsMoveTo(FightBeforeRunTo);
                if (!complated)
                {
                    MoveTo(FightBeforeRunTo, MoveType.Run);
                    return;
                }
                else
                {
                    FightBeforeMoveToComplated = true;
                    if(string.IsNullOrEmpty(FightBeforeMotion))
                    {
                        var selfModel= Self.GetComponent<CharInstanceModel>();
                        // FindObjectsOfType scans the whole scene, so this NPC's own model is
                        // among the results.
                        var allCharModels =UnityEngine.Object.FindObjectsOfType<CharInstanceModel>();
                        foreach (var charModel in allCharModels)
                        {
                            AIContorller aictr= charModel.GetComponent<AIContorller>();
                            // Allies are characters on the same side within CallDistance that
                            // carry an AIContorller. FindTarget must also succeed, so
                            // CurrentTarget is set before it is handed over.
                            if(Vector3.Distance(charModel.transform.position, SelfAICtr.transform.position)<CallDistance&& charModel.RoleStatus.SideNum==selfModel.RoleStatus.SideNum
                                && aictr!=null&& FindTarget())
                            {
                                aictr.imNPC.AddFightHostility(this.CurrentTarget);
                            }
                        }
                    }
                }
            }
            // Pre-fight motion: this branch returns every frame until the motion finishes, so
            // fighting starts only on a later frame.
            if (FightBeforeMotionEnd==false&& string.IsNullOrEmpty(FightBeforeMotion)==false)
            {
                var animaotor = Self.GetComponent<Animator>();
                // The motion is not forced while the animator is in RunTurn02, which lets that
                // turn play out first.
                if (!animaotor.GetCurrentAnimatorStateInfo(0).IsName("RunTurn02"))
                {
                    SelfAICtr.ForcePlayMotion(FightBeforeMotion);
                    
                    bool isComplated = SelfAICtr.IsMotionComplated(FightBeforeMotion);
                    if (isComplated)
                    {
                        // On completion the NPC returns to StandBy, stops moving and ends any
                        // skill state. It resumes normal motion at animator speed 1 and calls
                        // allies in the same way as the run branch.
                        FightBeforeMotionEnd = true;

                        SelfAICtr.ForcePlayMotion("StandBy");
                        
                        GetCharCtr().GetCharStateParams().SetMoving(MoveType.None);

                        Self.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false);
                        SelfAICtr.PlayMotion();
                        animaotor.speed = 1;


               
                        var selfModel = Self.GetComponent<CharInstanceModel>();
                        var allCharModels = UnityEngine.Object.FindObjectsOfType<CharInstanceModel>();
                        foreach (var charModel in allCharModels)
                        {
                            AIContorller aictr = charModel.GetComponent<AIContorller>();
                            if (Vector3.Distance(charModel.transform.position, SelfAICtr.transform.position) < CallDistance && charModel.RoleStatus.SideNum == selfModel.RoleStatus.SideNum
                                && aictr != null && FindTarget())
                            {
                                aictr.imNPC.AddFightHostility(this.CurrentTarget);
                            }
                        }
                    }
                }

                return;
            }

            base.Action(npcModel);

            var charCtr = this.GetCharCtr();
            CharInstanceModel charInstance=charCtr.gameObject.GetComponent<CharInstanceModel>();


            // Targets are refreshed again here, after CurrentTargetPosition was updated, so the
            // range checks inside use this frame's position.
            WarnDetection();

            // With an Aura status, the aura is triggered against every listed enemy each frame.
            if (charInstance.IsHaveCurrentStatus(StatusFuncType.Aura))
            {
                for (var i = 0; i < HostilityList.Count; i++)
                {
                    Status.TriggerStatus(StatusFuncType.Aura, charCtr.gameObject, HostilityList[i].TargetObj);
                }
            }

            // No target: once FindTargetTime runs out the action ends, unless a death skill is
            // playing. Before that, a static NPC is woken so it can stand and wait.
            if (FindTarget() == false || CurrentTarget == null ||LGame.InDrama||LGame.IsPaused)
            {
                if (FindTargetTime <= 0)
                {
                    if (!charCtr.GetCharStateParams().m_IsInDeadSkill)
                    {
                        EndAction();
                    }
                }
                else
                {
                    if (charCtr.IsStatic)
                    {
                        charCtr.CancelIgnoreCharCollider();
                        charCtr.IsStatic = false;
                        charCtr.GetCharStateParams().SetMoving(MoveType.None);
                        SelfAICtr.PlayMotion();
                        Self.GetComponent<Animator>().speed = 1;
                    }
                }
                return;
            }
            isSetFearForward = false;

            if (Self == null || CurrentTarget.TargetObj == null)
            {
                return;
            }

            // NPCs more than HeightFloat off the player's z plane first move back toward the
            // fight; plants never do.
            float playerZ = LPlayerStatus.GetCurrentPlayer().transform.position.z;
            if (Mathf.Abs(Self.transform.position.z - playerZ) > HeightFloat && charInstance.RoleStatus.Species != SpeciesType.Plant)
            {
                // Restarts an animator left at speed 0 when no stop or freeze state is holding it
                // there.
                if (!Self.GetComponent<CharCtr>().GetCharStateParams().bLastFreamStop
                    && !Self.GetComponent<CharCtr>().GetCharStateParams().bLastFreamFrozen
                    && Self.GetComponent<Animator>().speed == 0)
                {
                    Self.GetComponent<Animator>().speed = 1;
                }

                if (charInstance.RoleStatus.Species != SpeciesType.Plant)
                {
                    if (SelfAICtrNPCData.ActionRange == SpaceRange.Air)
                    {
                        SelfAICtrNPCData.AdditionSpeed = 2f;
                        // Air NPCs aim above the battle position by the lowest AttackHeight in
                        // SkillList plus the target's collider height, and move with AdditionSpeed
                        // 2.
                        var height = FindTargetInBattlePosition.y
                            + SkillList.Min(c => c.AttackHeight);
                        if (CurrentTarget.TargetObj.GetComponent<BoxCollider>() != null)
                        {
                            height += CurrentTarget.TargetObj.GetComponent<BoxCollider>().size.y;
                        }
                        MoveTo(new Vector3(FindTargetInBattlePosition.x,
                                height,
                                playerZ), MoveType.Run);
                    }
                    else
                    {
                        var targetPosition = FindTargetInBattlePosition;
                        // Ground NPCs stop short of the battle position by MinAttackX of the
                        // lowest-Index special skill, on the side they are coming from. Example:
                        // self at x=10, battle position x=4, MinAttackX 2: the NPC runs to x=6.
                        var effectiveSkill = SkillList.Where(c => !c.IsNormal).OrderBy(c => c.Index).FirstOrDefault();
                        if (effectiveSkill != null)
                        {
                            if (Self.transform.position.x > targetPosition.x)
                            {
                                MoveTo(new Vector3(targetPosition.x + effectiveSkill.MinAttackX, targetPosition.y, targetPosition.z), MoveType.Run);
                            }
                            else
                            {
                                MoveTo(new Vector3(targetPosition.x - effectiveSkill.MinAttackX, targetPosition.y, targetPosition.z), MoveType.Run);
                            }
                        }
                        else
                        {
                            MoveTo(targetPosition, MoveType.Run);
                        }
                    }
                }
                // Ignoring character colliders for 0.3 s lets the NPC pass through others while it
                // rejoins the plane.
                Self.GetComponent<CharCtr>().IgnoreCharCollider(0.3f);
                return;
            }
            if (charInstance.RoleStatus.Species != SpeciesType.Plant)
            {
                // Within tolerance, z is snapped exactly to the player's, so the fight stays on
                // one plane.
                SelfAICtr.gameObject.transform.position = new Vector3(SelfAICtr.gameObject.transform.position.x, SelfAICtr.gameObject.transform.position.y, playerZ);
            }

            SelfAICtrNPCData.AdditionSpeed = 1;

            // On the first fighting frame, an NPC still marked static runs its enter-fight setup
            // and events.
            if (charCtr.IsStatic)
            {
                EnterFightState(charCtr);
            }

            // A change of facing starts a turn pause. TurnTime starts at 0.016 and grows by the
            // frame time, and the method returns every frame until TurnTime passes 0.8, roughly
            // 0.78 s later. Both cool-down timers still tick during the pause.
            var currentForward = charCtr.GetCharStateParams().IsCharForword;
            if (preTowards != currentForward)
            {
                TurnTime = 0.016f;
                preTowards = currentForward;

            }
            if(TurnTime >0)
            {
                TurnTime += Time.deltaTime;//调大拐角时间
                if(TurnTime>0.8f)
                {
                    TurnTime = 0;
                }
                
                CurrentSpecialSkillChaseInterval -= Time.deltaTime;
                CurrentSpecialSkillChaseInterval = CurrentSpecialSkillChaseInterval < 0 ? 0 : CurrentSpecialSkillChaseInterval;
                NormalSkillChaseInterval -= Time.deltaTime;
                NormalSkillChaseInterval = Mathf.Max(-1, NormalSkillChaseInterval);
                return;
            }
            var animatorinfo = Self.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            // A hit reaction, disabling state, interrupt, running skill or death skill suspends
            // decisions. Only one timer ticks here: the special timer while a normal skill is
            // current, otherwise the normal timer.
            if (charCtr.GetCharStateParams().m_InSkill
                || charCtr.isPlayRurnTurn()
                || animatorinfo.IsName("Getup")
                || animatorinfo.IsName("Knockdown")
                || animatorinfo.IsName("BoundFloat")  //场景物品开终结技能点
                || charCtr.GetCharStateParams().m_IsGravity  //为了保证击飞动作完成
                || charCtr.GetCharStateParams().bLastFreamStop || charCtr.GetCharStateParams().bLastFreamFrozen //冰冻/停止
                || charCtr.GetCharStateParams().m_IsDisable || charCtr.GetCharStateParams().m_BoundFloatLastTime > 0
                || charCtr.GetCharStateParams().m_bSleepStatus
                || charCtr.IsInterrupt() //打断
                || !string.IsNullOrEmpty(charCtr.GetCharStateParams().m_DeadSkill) //死亡技能
                )
            {
                // 倒地起身 and 空中 不判断
                if (animatorinfo.IsName("Getup")|| animatorinfo.IsName("BoundFloat") && charCtr.roleEntity.ActivityRange==SpaceRange.Air)
                {
                    // Because && binds tighter than ||, Getup alone qualifies, while BoundFloat
                    // needs an air role. Velocity and forced moves are cleared so the NPC does not
                    // drift.
                    Self.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    Self.GetComponent<CharCtr>().CancelForceMove();
                }
                
                if (CurrentSkill != null && CurrentSkill.IsNormal==true)
                {
                    CurrentSpecialSkillChaseInterval -= Time.deltaTime;
                    CurrentSpecialSkillChaseInterval = CurrentSpecialSkillChaseInterval < 0 ? 0 : CurrentSpecialSkillChaseInterval;
                }
                else
                {
                    NormalSkillChaseInterval -= Time.deltaTime;
                    NormalSkillChaseInterval=Mathf.Max(-1,NormalSkillChaseInterval);
                }
                // A pending death skill is replayed unless its animation or its _End animation is
                // already showing.
                if (!string.IsNullOrEmpty(charCtr.GetCharStateParams().m_DeadSkill))
                {
                    if(!animatorinfo.IsName(charCtr.GetCharStateParams().m_DeadSkill)
                        && !animatorinfo.IsName(charCtr.GetCharStateParams().m_DeadSkill + "_End"))
                    {
                        Self.GetComponent<CharCtr>().PlayAnimator(charCtr.GetCharStateParams().m_DeadSkill);
                    }
                }
                
                return;
            }
            // A skill break plays its animation, and the flag is cleared only in the frame that
            // starts it. While the flag stays set, the method returns here every frame.
            if (charCtr.GetCharStateParams().m_InSkillBreak)
            {
                if (!animatorinfo.IsName(charCtr.GetCharStateParams().m_SkillBreakName))
                {
                    Self.GetComponent<Animator>().Play(charCtr.GetCharStateParams().m_SkillBreakName, 0);
                    charCtr.GetCharStateParams().m_InSkillBreak = false;
                }
                return;
            }

            // Order matters here. Ending the previous skill arms its cool-down before ChangeState
            // reads the timers, and ChangeState sets the FightActionState that ActionByState then
            // carries out.
            ProcessSkillEndEvent();

            CurrentSpecialSkillChaseInterval -= Time.deltaTime;
            CurrentSpecialSkillChaseInterval = CurrentSpecialSkillChaseInterval < 0 ? 0 : CurrentSpecialSkillChaseInterval;
            var skillCommand = ChangeState(charCtr);
            ActionByState(charCtr, skillCommand);
        }


        /// <summary>
        /// 特殊AI， 立即攻击
        /// </summary>
        public void DoAiNextCommand()
        {
            // Runs the same decision steps as the end of Action, without its gating checks or
            // movement. Only a Skill result is acted on, by casting at once.
            var charCtr = this.GetCharCtr();
            ProcessSkillEndEvent();
            CurrentSpecialSkillChaseInterval -= Time.deltaTime;
            CurrentSpecialSkillChaseInterval = CurrentSpecialSkillChaseInterval < 0 ? 0 : CurrentSpecialSkillChaseInterval;
            var skillCommand = ChangeState(charCtr);
            if (FightActionState == NPCFightActionState.Skill)
            {
                        NPCSkillAttack(skillCommand, charCtr);
                        // After the command runs, SkillBreak gets the SkillID of the chosen cast.
                        // When the role's SkillCastList holds a cast with that SkillID, its
                        // CommandID is passed as well; otherwise the shorter call with true is
                        // used.
                        var nextSkillCast = skillCommand.GetSkillCast(charCtr.GetComponent<CharInstanceModel>());
                        var curSkillCast = charCtr.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList.FirstOrDefault(s => s.SkillID == nextSkillCast.SkillID);
                        if (curSkillCast != null)
                        {
                            charCtr.GetComponent<CharSkillCtr>().SkillBreak(nextSkillCast.SkillID, charCtr.GetCharStateParams().IsCharForword, 0, false, false, true, curSkillCast.CommandID);
                        }
                        else
                        {
                            charCtr.GetComponent<CharSkillCtr>().SkillBreak(nextSkillCast.SkillID, charCtr.GetCharStateParams().IsCharForword, 0, true);
                        }
            }
        }

        /// <summary>
        /// Runs once per cast. After NPCSkillAttack or a cooling skill clears IsChaseSkillEnd, the
        /// next call arms the special or normal cool-down from NextSkillDelayTime and drops the
        /// committed special skill. Action reaches it only once the NPC is out of its skill, so the
        /// delay counts from the skill's end.
        /// </summary>
        private void ProcessSkillEndEvent()
        {
            if (IsChaseSkillEnd == false)
            {
                if (CurrentSkill != null)
                {
                    if (CurrentSkill.IsNormal==false)
                    {
                        CurrentSpecialSkillChaseInterval = CurrentSkill.NextSkillDelayTime;
                    }
                    else
                    {
                        // The normal branch reads NormalSkill's delay, not CurrentSkill's.
                        NormalSkillChaseInterval = NormalSkill.NextSkillDelayTime;
                    }
                }
                IsChaseSkillEnd = true;
                CurrentSpecialSkill = null;
            }
        }
        #region 仇恨管理
        /// <summary>
        /// Works in two passes. The first prunes entries that are gone, dying, hidden, friendly,
        /// neutral or blocked, or whose player is beyond ChaseDistanceLimit. The second scans every
        /// live character for new enemies inside the warning box. Removal callbacks run after the
        /// list is updated, so the boss bar hides only when the list ends up empty.
        /// </summary>
        private void WarnDetection()
        {
             CampType selfSideNum = this.Self.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
            var willRemoveList = new List<TargetInfo>();
            var charCtr = Self.GetComponent<CharCtr>();
            for (var i=0;i<HostilityList.Count;i++)
            {
                var target=HostilityList[i];
                // For a ground NPC not in a skill with a cliff ahead, the entry is checked against
                // the skill GetEnableSkill picks. When that skill is out of range in x, or in y
                // for skills with a y range, the NPC turns around and the entry's other checks
                // wait for a later call. GetEnableSkill here can advance the skill rotation state.
                if (charCtr.roleEntity.ActivityRange == SpaceRange.Ground && !charCtr.GetCharStateParams().m_InSkill
                    && !charCtr.FrontIsNotCliff())
                    {
                        NPCSkillCommands enableSkill = GetEnableSkill();
                        if (enableSkill != null)
                        {
                            float xDistance = Mathf.Abs(CurrentTargetPosition.x - this.Self.transform.position.x);
                            float yDistance = Mathf.Abs(CurrentTargetPosition.y - this.Self.transform.position.y);
                            //XYZ轴方向距离判定
                            if (xDistance < enableSkill.MinAttackX || xDistance > enableSkill.MaxAttackX)
                            {
                                enableSkill = null;
                            }
                            else if (enableSkill.MinAttackY != 0 && enableSkill.MaxAttackY != 0 && yDistance < enableSkill.MinAttackY)
                            {
                                enableSkill = null;
                            }
                            else if (enableSkill.MinAttackY != 0 && enableSkill.MaxAttackY != 0 && yDistance > enableSkill.MaxAttackY)
                            {

                                enableSkill = null;
                            }
                        }

                        if (HostilityList.Count == 0 || (HostilityList.Count > 0 && enableSkill == null))
                        {
                            charCtr.SetCharForword(!charCtr.GetCharStateParams().IsCharForword, true);
                            continue;
                        }
                    }
                // Removal reasons are checked in order; each removed entry is skipped for the rest
                // of the loop.
                if(target == null || target.TargetObj == null || target.TargetObj.GetComponent<CharInstanceModel>() == null || !target.TargetObj.activeInHierarchy)
                {
                    willRemoveList.Add(target);
                    continue;
                }else if(target.TargetObj.GetComponent<CharCtr>() && target.TargetObj.GetComponent<CharCtr>().IsInDeading) {
                    willRemoveList.Add(target);
                    continue;
                }
                else if(Vector3.Distance(LPlayerStatus.GetCurrentPlayer().transform.position,Self.transform.position)>ChaseDistanceLimit)
                {
                    // This check uses the player's distance from this NPC, not the target's.
                    willRemoveList.Add(target);
                    continue;
                }
                var charinstance= target.TargetObj.GetComponent<CharInstanceModel>();
                if (charinstance!=null&&charinstance.IsHaveCurrentStatus(StatusFuncType.Hide))
                {
                    willRemoveList.Add(target);
                    continue;
                }
                CampType sideNum = charinstance.RoleStatus.SideNum;
                if (sideNum == selfSideNum || selfSideNum== CampType.NonStandPoint || sideNum == CampType.NonStandPoint)
                {
                    willRemoveList.Add(target);
                    continue;
                }

                CharCtr ctr = target.TargetObj.GetComponent<CharCtr>();
                // Player-side NPCs drop targets whose main body cannot be hit.
                if (selfSideNum == CampType.Player && ctr != null && ctr.roleEntity != null && !ctr.roleEntity.MainBodyCanBeHit)
                {
                    willRemoveList.Add(target);
                    continue; //玩家阵营NPC不能攻击猫头鹰
                }

                // A blocked target is removed and its frame recorded, which starts the 30-frame
                // re-add delay.
                if (!IgnoreObstacles && !charCtr.roleEntity.FindIgnoreBlock && charCtr.CheckObstacle(target.TargetObj))
                {
                    willRemoveList.Add(target);
                    if (!justRemoveList.ContainsKey(target.TargetObj))
                    {
                        justRemoveList.Add(target.TargetObj, UnityEngine.Time.frameCount);
                    }
                    else
                    {
                        justRemoveList[target.TargetObj] = UnityEngine.Time.frameCount;
                    }
                    continue;
                }
            }
            // Removal compares references, so only the exact TargetInfo objects collected above
            // are removed.
            HostilityList.RemoveAll(c => willRemoveList.Any(b => (object)b == (object)c));
            foreach (var item in willRemoveList)
            {
                OnRemoveFromHostilityList(item);
            }
            // A target no longer in the list is forgotten, so FindTarget picks again.
            if (!HostilityList.Any(c => c == CurrentTarget))
            {
                CurrentTarget = null;
            }
            var newAddList = new List<GameObject>();
            // Destroyed entries in CharCtr.GameAllChar test false through Unity's object bool
            // conversion and are skipped.
            for (var i=0;i<CharCtr.GameAllChar.Count;i++)
            {
                if (CharCtr.GameAllChar[i])
                {
                    newAddList.Add(CharCtr.GameAllChar[i].gameObject);
                }
            }
            for(int i=0;i< newAddList.Count;i++)
            {
                var charObj = newAddList[i];
                CharInstanceModel insModel = null;
                CampType sideNum = CampType.NonStandPoint;
                // A character without a CharInstanceModel throws here and is skipped.
                try
                {
                    insModel = charObj.GetComponent<CharInstanceModel>();
                    sideNum = insModel.RoleStatus.SideNum;
                }
                catch
                {
                    continue;
                }
                if (sideNum < 0)
                {
                    Debug.Log("Invaild TargetSideNum in GameObject: " + charObj.name);
                    continue;
                }
                // Objects whose name contains _Caster are never targets.
                if (charObj.name.Contains("_Caster"))
                {
                    continue;
                }

                //玩家 and (敌人) and 场景点 为 忽略阵营
                if (selfSideNum == CampType.NonStandPoint || sideNum == CampType.NonStandPoint || sideNum == selfSideNum)
                {
                    continue;
                }

                // Anything removed in this same call is re-added no earlier than a later call.
                if (willRemoveList.Any(c => c.TargetObj == charObj))
                {
                    continue;
                }
                float distance = Vector3.Distance(this.Self.transform.position, charObj.transform.position);
                float xDistance = Math.Abs(this.Self.transform.position.x - charObj.transform.position.x);
                float yDistance = Math.Abs(this.Self.transform.position.y - charObj.transform.position.y);
                float targetDistance=Vector3.Distance(LPlayerStatus.GetCurrentPlayer().transform.position, Self.transform.position);

                //有可能已经在仇恨列表中
                TargetInfo findResult = HostilityList.FirstOrDefault(c => c.TargetObj == charObj);
                // Existing entries get a fresh distance, which FindTarget uses to pick the
                // nearest.
                if (findResult != null)
                {
                    findResult.TargetDistance = distance;
                }
                // Warning box check. Example: WarnDistanceX 5 with a LowerAlertDistance factor of
                // 0.5 detects only within 2.5 units in x. The player must also be within
                // ChaseDistanceLimit of this NPC.
                if (xDistance < WarnDistanceX*Status.LowerAlertDistance(Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer(), charObj) && yDistance < WarnDistanceY * Status.LowerAlertDistance(Assets.Scripts.Model.Logic.LPlayerStatus.GetCurrentPlayer(), charObj)
                    && targetDistance<= ChaseDistanceLimit)
                {
                    if (insModel != null && insModel.IsHaveCurrentStatus(StatusFuncType.Hide))
                    {
                        continue;
                    }
                    if (findResult == null)
                    {
                            // A new entry needs a clear line, or IgnoreObstacles, or
                            // FindIgnoreBlock. For ground NPCs there must also be no cliff ahead.
                            if ((charCtr.roleEntity.FindIgnoreBlock||( IgnoreObstacles==true|| (IgnoreObstacles == false && charCtr.CheckObstacle(charObj) == false))) &&
                            (charCtr.roleEntity.ActivityRange != SpaceRange.Ground || charCtr.FrontIsNotCliff()))
                        {
                            bool canAdd = true;
                            if (justRemoveList.ContainsKey(charObj))
                            {
                                // Re-add delay. A target removed at frame 100 and seen at frame
                                // 120 gives 20 < 30, so it is skipped. At frame 131 the record is
                                // deleted and the target is added.
                                if (UnityEngine.Time.frameCount - justRemoveList[charObj] < 30) // 帧数 30帧LOG  1秒钟
                                {
                                    canAdd = false;
                                }
                                else
                                {
                                    justRemoveList.Remove(charObj);
                                }
                            }
                            if (canAdd)
                            {
                                findResult = new TargetInfo();
                                findResult.TargetObj = charObj;
                                findResult.TargetName = charObj.name;
                                findResult.TargetDistance = Vector3.Distance(charObj.transform.position, this.Self.transform.position);
                                HostilityList.Add(findResult);
                                this.OnAddToHostilityList(findResult);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加至仇恨列表
        /// </summary>
        /// <param name="target"></param>
        public void AddToHostilityList(GameObject target)
        {
            // External add path. It applies WarnDetection's side, hide and duplicate checks but
            // has no warning box or re-add delay, and its obstacle check applies even when
            // IgnoreObstacles is set. The entry still faces WarnDetection's removal rules on the
            // next call.
            CharInstanceModel insModel = target.GetComponent<CharInstanceModel>();
            if (insModel == null)
            {
                return;
            }
            CampType targetSideNum = insModel.GetComponent<CharInstanceModel>().RoleStatus.SideNum;
            CampType selfSideNum = this.Self.GetComponent<CharInstanceModel>().RoleStatus.SideNum;


            TargetInfo findResult = HostilityList.FirstOrDefault(c => c.TargetObj == target);
            if (targetSideNum != selfSideNum && selfSideNum != CampType.NonStandPoint && targetSideNum != CampType.NonStandPoint
                 && !insModel.IsHaveCurrentStatus(StatusFuncType.Hide)
                && findResult == null && Self.GetComponent<CharCtr>().CheckObstacle(target) == false)
            {
                findResult = new TargetInfo();
                findResult.TargetObj = target;
                findResult.TargetName = target.name;
                findResult.TargetDistance = Vector3.Distance(target.transform.position, this.Self.transform.position);
                HostilityList.Add(findResult);
                this.OnAddToHostilityList(findResult);
            }
        }
        /// <summary>
        /// Each target added by a Boss NPC shows the boss health bar for this NPC.
        /// </summary>
        private void OnAddToHostilityList(TargetInfo targetInfo)
        {
            CharCtr charctr = this.Self.GetComponent<CharCtr>();
            if (charctr == null)
            {
                return;
            }
            if (charctr.roleEntity == null || charctr.roleEntity.Type != CharType.Boss)
            {
                return;
            }
            AppUI.GetPage<Page_BattleUI>("").BossHP.Show(charctr);
        }
        /// <summary>
        /// Hides the boss bar only for Boss NPCs, and only once the hostility list is empty.
        /// </summary>
        private void OnRemoveFromHostilityList(TargetInfo targetInfo)
        {
            if (HostilityList.Count > 0)
            {
                return;
            }
            CharCtr charctr = this.Self.GetComponent<CharCtr>();
            if (charctr == null)
            {
                return;
            }
            if (charctr.roleEntity == null || charctr.roleEntity.Type != CharType.Boss)
            {
                return;
            }
            AppUI.GetPage<Page_BattleUI>("").BossHP.Hide();
        }
        /// <summary>
        /// Taunted targets are moved to the front of the list, which stops at the first one found.
        /// That taunted target is chosen; without one, the nearest target is chosen. The
        /// distances come from the last WarnDetection pass.
        /// </summary>
        private bool FindTarget()
        {
            // Returns false only for an empty list; otherwise it sets CurrentTarget and returns
            // true.
            if (HostilityList.Count > 0)
            {
                TargetInfo tauntTarget = null;
                foreach(var item in HostilityList)
                {
                    // An entry with a null TargetObj throws here; the exception is logged and the
                    // scan moves on to the next entry.
                    try
                    {
                        CharInstanceModel ins = item.TargetObj.GetComponent<CharInstanceModel>();
                        if (ins != null)
                        {
                            if (ins.IsHaveCurrentStatus(StatusFuncType.Taunt))
                            {
                                // The break must follow this reorder, because changing the list
                                // invalidates the foreach enumerator.
                                HostilityList.Remove(item);
                                HostilityList.Insert(0, item);
                                tauntTarget = item;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        Debug.Log("Is Null?" + item.TargetObj);
                    }
                }
                CurrentTarget = tauntTarget ?? HostilityList.OrderBy(c => c.TargetDistance).FirstOrDefault();
                // The battle position is worked out only when the target changes.
                if(this.CurrentTargetObj!=CurrentTarget.TargetObj.transform)
                {
                    CurrentTargetObj = CurrentTarget.TargetObj.transform;
                    // Horizontal offset = tan(20°) × |z|, capped at the gap to the player and
                    // signed toward the player. Example: z = -10 gives about 3.64. With the player
                    // 2 units to the right the offset becomes 2; with the player 6 units to the
                    // left it is -3.64.
                    var distanceX = Mathf.Tan(Mathf.PI * 20 / 180) * (Mathf.Abs(Self.transform.position.z));
                    var playerPosition= LPlayerStatus.GetCurrentPlayer().transform.position;
                    if (Self.transform.position.x <= playerPosition.x)// 面向右
                    {
                        if (playerPosition.x - Self.transform.position.x < distanceX)
                        {
                            distanceX = playerPosition.x - Self.transform.position.x;
                        }
                    }
                    else
                    { // 面向左
                        if (Self.transform.position.x - playerPosition.x < distanceX)
                        {
                            distanceX = Self.transform.position.x - playerPosition.x;
                        }
                        distanceX = -distanceX;
                    }
                    var worldpoint = new Vector3(Self.transform.position.x + distanceX, Self.transform.position.y, 0);
                    // A vertical ray from 1.7 above to 1.7 below that x, at z 0, looks for ground
                    // on layer 0 only (mask 1). On a hit the battle position takes that ground
                    // height; otherwise the player's position is used.
                    var rayStart = new Vector3(worldpoint.x, worldpoint.y + 1.7f, 0);
                    var rayEnd = new Vector3(worldpoint.x, worldpoint.y - 1.7f, 0);
                    Vector3 Direction = new Vector3();
                    Direction = Vector3.Normalize(rayEnd - rayStart);
                    float distance = Vector3.Distance(rayEnd, rayStart);
                    RaycastHit hit;
                    Ray ray = new Ray { direction = Direction, origin = rayStart };
                    if (Physics.Raycast(ray, out hit, distance, 1))
                    {
                        FindTargetInBattlePosition = new Vector3(Self.transform.position.x + distanceX, hit.point.y, 0);
                    }
                    else
                    {
                        FindTargetInBattlePosition = playerPosition;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 行动
        /// <summary>
        /// Decides FightActionState for this frame and returns the skill to act on, or null. The
        /// checks run in order: no skill means think; a plant casts if it can; a cooling skill
        /// means think, with the skill treated as just used. An air NPC outside attack height ±
        /// HeightFloat goes back to the sky. After that, the y and x ranges choose between casting,
        /// chasing, keeping away and thinking.
        /// </summary>
        private NPCSkillCommands ChangeState(CharCtr ctr)
        {
            NormalSkillChaseInterval -= Time.deltaTime;
            NormalSkillChaseInterval = Mathf.Max(-1, NormalSkillChaseInterval);


            var enableSkill = GetEnableSkill();
            // When no skill is castable, NextSpecialSkill still steers positioning toward the
            // skill coming next.
            var effectiveSkill=enableSkill == null ? NextSpecialSkill : enableSkill;

            if (effectiveSkill == null)//无技能待释放
            {
                FightActionState = NPCFightActionState.InThink;
                return null;
            }

            //植物系怪物只要满足 技能技能命中区间，就进行技能释放
            if (ctr.GetComponent<CharInstanceModel>().RoleStatus.Species == SpeciesType.Plant)
            {
                bool canCast = SkillOrThink(enableSkill, ctr);
                if (canCast)
                    return enableSkill;
                else return null;
            }


                // A cooling skill is recorded as if it had just been cast, so ProcessSkillEndEvent
                // arms its cool-down immediately.
                if (effectiveSkill.IsCoolingTime(SelfAICtr.GetComponent<CharInstanceModel>()) == true)
            {
                FightActionState = NPCFightActionState.InThink;
                CurrentSkill = effectiveSkill;
                if (CurrentSkill.IsNormal == false)
                {
                    PreSpecialSkill = CurrentSkill;
                }
                IsChaseSkillEnd = false;
                ProcessSkillEndEvent();
                return effectiveSkill;
            }

            // dy is the NPC's height above the target minus its own collider height. Example with
            // AttackHeight 2 and HeightFloat 0.2: an air NPC with dy 1.5 or 2.5 goes back to the
            // sky, while dy 1.9 carries on.
            float dy = Self.transform.position.y - CurrentTargetPosition.y;
            if (Self.GetComponent<BoxCollider>() != null)
            {
                dy -= Self.GetComponent<BoxCollider>().size.y;
            }
            if ((dy < effectiveSkill.AttackHeight - HeightFloat || dy > effectiveSkill.AttackHeight + HeightFloat)
                && SelfAICtrNPCData.ActionRange == SpaceRange.Air)
            {
                FightActionState = NPCFightActionState.BackToSky;
                return effectiveSkill;
            }

            float xDistance = Mathf.Abs(CurrentTargetPosition.x - this.Self.transform.position.x);
            float yDistance = Mathf.Abs(CurrentTargetPosition.y - this.Self.transform.position.y);
            // The y test passes when y is within MinAttackY..MaxAttackY, when both bounds are 0
            // (no y limit), or for any air NPC.
            if (((yDistance <= effectiveSkill.MaxAttackY && yDistance >= effectiveSkill.MinAttackY) ||
                     (effectiveSkill.MaxAttackY == 0 && effectiveSkill.MinAttackY == 0) ||
                     SelfAICtrNPCData.ActionRange == SpaceRange.Air)
                     )
            {
                if (xDistance <= effectiveSkill.MaxAttackX && xDistance >= effectiveSkill.MinAttackX)
                {
                    // This casts enableSkill, not effectiveSkill, so a NextSpecialSkill fallback
                    // only positions the NPC and never casts here.
                    bool canCast = SkillOrThink(enableSkill, ctr);
                    if (canCast)
                        return enableSkill;
                }
                else if (xDistance > effectiveSkill.MaxAttackX)
                {
                    // A ground NPC less than 0.3 from the target horizontally thinks instead of
                    // chasing.
                    if (SelfAICtrNPCData.ActionRange == SpaceRange.Ground && Math.Abs(CurrentTargetPosition.x - Self.transform.position.x) < 0.3)
                    {
                        FightActionState = NPCFightActionState.InThink;
                    }
                    else
                    {
                        FightActionState = NPCFightActionState.Chase;
                    }
                }
                else if (xDistance < effectiveSkill.MinAttackX)//保持距离
                {
                    FightActionState = NPCFightActionState.KeepAway;
                    // KeepAwayLastTime adds up KeepAway frame time and is reset only when this
                    // forced cast fires. An air NPC with a single skill casts it once the total
                    // passes 6 s.
                    KeepAwayLastTime += Time.deltaTime;
                    if(KeepAwayLastTime>6 && GetCharCtr().roleEntity.ActivityRange==SpaceRange.Air && SkillList.Count==1)
                    {
                        KeepAwayLastTime = 0;
                        FightActionState = NPCFightActionState.Skill;
                        return effectiveSkill;
                    }
                }
                else
                {
                    FightActionState = NPCFightActionState.InThink;
                }}
            else
            {
                FightActionState = NPCFightActionState.InThink;
            }
            // Chase and think results pass through ChaseOrThink, which may turn a chase into a
            // pause.
            ChaseOrThink();
            return null;
        }
        float KeepAwayLastTime=0;
        /// <summary>
        /// Turns continuous chasing into alternating phases using ChaseType (0 start, 1 chase, 2
        /// think). The start state thinks for 0.3 to 0.5 s, a think phase then chases for 1.5 to 3
        /// s, and a chase then thinks again. The timer counts only while ChangeState wants a chase,
        /// and any other state resets ChaseType to 0, so the next chase begins with a pause.
        /// </summary>
        private void ChaseOrThink()
        {
            if (this.FightActionState == NPCFightActionState.Chase)
            {
                InChaseOrThinkTime -= Time.deltaTime;

                if (ChaseType == 0)
                {
                    FightActionState = NPCFightActionState.InThink;
                    this.InChaseOrThinkTime = UnityEngine.Random.Range(InChaseThinkMinTime, InChaseThinkMaxTime);
                    this.ChaseType = 2;
                }
                else if (ChaseType == 1)
                {
                    FightActionState = NPCFightActionState.Chase;
                    if (this.InChaseOrThinkTime <= 0)
                    {
                        this.InChaseOrThinkTime = UnityEngine.Random.Range(InChaseThinkMinTime, InChaseThinkMaxTime);
                        this.ChaseType = 2;
                    }
                }
                else if (ChaseType == 2)
                {
                    FightActionState = NPCFightActionState.InThink;
                    if (this.InChaseOrThinkTime <= 0)
                    {
                        this.InChaseOrThinkTime = UnityEngine.Random.Range(InChaseMinTime, InChaseMaxTime);
                        this.ChaseType = 1;
                    }
                }
            }
            else
            {
                this.ChaseType = 0;
            }
        }

        /// <summary>
        /// When the skill is off cool-down and the NPC is not floating, not climbing and not tied
        /// to a grasp parent, this sets Skill and returns true. Otherwise it sets InThink and
        /// returns false; a skill found cooling is recorded as used so its cool-down is armed.
        /// </summary>
        private bool SkillOrThink(NPCSkillCommands enableSkill, CharCtr ctr)
        {
            if (enableSkill == null)
            {
                FightActionState = NPCFightActionState.InThink;
            }
            else
            {
                Vector3 direcition = CurrentTargetPosition - Self.transform.position;
                //检测上个无面后判断 1.还在角色身上 2.如果吸食关联父物体（派生物）消失 那么技能完成了。
                if (ctr.GetCharStateParams().m_FloatPara == 0 && ctr.GetCharStateParams().m_ClimbingPara==0
                    && ctr.GraspTheCastBeforeParent == null
                    && enableSkill.IsCoolingTime(SelfAICtr.GetComponent<CharInstanceModel>()) == false)
                {
                    if(SelfAICtrNPCData.ActionRange==SpaceRange.Air)
                    {
                        FightActionState = NPCFightActionState.Skill;
                    }
                    else if (ctr.GetCharStateParams().m_FloatPara == 0)
                    {
                        FightActionState = NPCFightActionState.Skill;
                    }
                    else
                    {
                        FightActionState = NPCFightActionState.InThink;
                    }
                    return true;
                }

                if (enableSkill.IsCoolingTime(SelfAICtr.GetComponent<CharInstanceModel>()) == false)
                {
                    FightActionState = NPCFightActionState.InThink;
                }
                else
                {
                    FightActionState = NPCFightActionState.InThink;
                    CurrentSkill = enableSkill;
                    if (CurrentSkill.IsNormal == false)
                    {
                        PreSpecialSkill = CurrentSkill;
                    }
                    IsChaseSkillEnd = false;
                    ProcessSkillEndEvent();
                }
            }
            return false;
        }

        /// <summary>
        /// 移动过程中 可强行停下来，重新思考
        /// </summary>
        public void ForceToThink()
        {
            // Only a chase is interrupted: it is switched into a 0.3 to 0.5 s think phase, and
            // other states are left alone.
            if (this.FightActionState == NPCFightActionState.Chase)
            {
                this.InChaseOrThinkTime = UnityEngine.Random.Range(InChaseThinkMinTime, InChaseThinkMaxTime);
                this.ChaseType = 2;
            }
        }
        /// <summary>
        /// Applies FightActionState. The NPC faces the target, facing forward when the target is at
        /// equal or greater x, then runs, backs off, casts, stands or adjusts height. Plants only
        /// turn and cast; they never move.
        /// </summary>
        private void ActionByState(CharCtr ctr, NPCSkillCommands enableSkill)
        {
            CharInstanceModel charInstance = ctr.gameObject.GetComponent<CharInstanceModel>();

            Vector3 direcition = CurrentTargetPosition - Self.transform.position;
            bool currentForward = ctr.GetCharStateParams().IsCharForword;
            if (direcition.x >= 0)
            {
                currentForward = true;
            }
            else
            {
                currentForward = false;
            }
            //植物系怪物只要满足 技能技能命中区间，就进行技能释放
            if (charInstance.RoleStatus.Species == SpeciesType.Plant)
            {
                ctr.SetCharForword(currentForward);
                ctr.GetCharStateParams().SetMoving(MoveType.None);
                if (FightActionState == NPCFightActionState.Skill)
                {
                    NPCSkillAttack(enableSkill, ctr);

                }
                return;
            }
            switch (FightActionState)
            {
                case NPCFightActionState.Chase:
                    ctr.SetCharForword(currentForward);
                    ctr.GetCharStateParams().SetMoving(MoveType.Run);
                    MoveHeight(ctr, currentForward);
                    break;
                // KeepAway runs facing away from the target to open the distance.
                case NPCFightActionState.KeepAway:
                    ctr.GetCharStateParams().SetMoving(MoveType.Run);
                    ctr.SetCharForword(!currentForward);
                    ctr.CancelForceMove();
                    break;
                case NPCFightActionState.Skill:
                    // Facing is set before the skill executes, so the skill fires toward the
                    // target.
                    ctr.SetCharForword(currentForward, true);
                    ctr.GetCharStateParams().SetMoving(MoveType.None);
                    ctr.CancelForceMove();
                    NPCSkillAttack(enableSkill, ctr);
                    break;
                case NPCFightActionState.InThink:
                    ctr.SetCharForword(currentForward);
                    ctr.GetCharStateParams().SetMoving(MoveType.None);
                    ctr.CancelForceMove();
                    break;
                // BackToSky moves the NPC horizontally into MinAttackX..MaxAttackX of the returned
                // skill, while MoveHeight fixes the height. For this state ChangeState returns its
                // non-null effective skill.
                case NPCFightActionState.BackToSky:
                    float xDistance = Math.Abs(direcition.x);
                    if (xDistance > enableSkill.MaxAttackX)
                    {
                        ctr.SetCharForword(currentForward);
                        ctr.GetCharStateParams().SetMoving(MoveType.Run);
                    }
                    else if (xDistance < enableSkill.MinAttackX)
                    {
                        ctr.SetCharForword(!currentForward);
                        ctr.GetCharStateParams().SetMoving(MoveType.Run);
                    }
                    else
                    {
                        ctr.GetCharStateParams().SetMoving(MoveType.None);
                    }
                    MoveHeight(ctr, currentForward);
                    break;
                default:
                    ctr.SetCharForword(currentForward);
                    ctr.CancelForceMove();
                    break;
            }
        }

        /// <summary>
        /// Only acts for air NPCs. It pushes the NPC up or down toward the chosen skill's
        /// AttackHeight above the target with a 1/3 s vertical force move at RunSpeed × 1/3.
        /// Example with height 2 and HeightFloat 0.2: dy 1.5 moves up, dy 2.6 moves down and dy 2.1
        /// cancels the force move. With no skill at all, the lowest AttackHeight in SkillList is
        /// used.
        /// </summary>
        private void MoveHeight(CharCtr ctr, bool forword)
        {
            // GetEnableSkill runs before the air check, so it advances the rotation state for
            // ground NPCs too.
            NPCSkillCommands heightSkill = GetEnableSkill();
            if (heightSkill == null)
            {
                heightSkill = NextSpecialSkill;
            }

            if (SelfAICtrNPCData.ActionRange != SpaceRange.Air)
            {
                return;
            }

            float height = SkillList.Min(c => c.AttackHeight);
            if (heightSkill != null)
            {
                height = heightSkill.AttackHeight;
            }

            float dy = Self.transform.position.y - CurrentTargetPosition.y;
            if (Self.GetComponent<BoxCollider>() != null)
            {
                dy -= Self.GetComponent<BoxCollider>().size.y;
            }
            moveheightLastTime = 0.33333f;
            if (dy < height - HeightFloat)
            {
                ctr.SetForceMove(SelfAICtrNPCData.RunSpeed * moveheightLastTime, 0, moveheightLastTime, false, CharForceMoveType.Y);
            }
            else if (dy > height + HeightFloat)
            {
                ctr.SetForceMove(-SelfAICtrNPCData.RunSpeed * moveheightLastTime, 0, moveheightLastTime, false, CharForceMoveType.Y);
            }
            else
            {
                ctr.CancelForceMove();
            }
        }


        /// <summary>
        /// Starts a skill. It marks the NPC in-skill and executes the command number parsed from
        /// SkillCommand; Convert.ToInt32 throws on a non-numeric string. The skill is then recorded
        /// so the next ProcessSkillEndEvent arms its cool-down.
        /// </summary>
        private void NPCSkillAttack(NPCSkillCommands skillCommand, CharCtr ctr)
        {
            CharSkillCtr skillctr = this.Self.GetComponent<CharSkillCtr>();
            if (skillctr == null)
            {
                Debug.Log("Can not find CharSkillCtr in GameObject:" + this.Self.name);
                return;
            }

            skillctr.SetInSkill(true);
            skillctr.ExcuteCommand(Convert.ToInt32(skillCommand.SkillCommand));

            CurrentSkill = skillCommand;
            if (CurrentSkill.IsNormal == false)
            {
                PreSpecialSkill = CurrentSkill;
            }
            IsChaseSkillEnd = false;
        }

        /// <summary>
        /// Forces a cast by command number. Unknown commands are ignored, and the cast happens only
        /// if a target is found after the list is refreshed.
        /// </summary>
        public void CastNPCSkill(int skillCommand, CharCtr ctr)
        {
            var skillCommands = GetSkill(skillCommand);

            if(skillCommands==null)
            {
                return;
            }

            WarnDetection();

            bool isfindtarget = FindTarget();
            if (isfindtarget)
            {
                FightActionState = NPCFightActionState.Skill;
                ActionByState(ctr, skillCommands);
            }
        }
        
        private NPCSkillCommands GetSkill(int skillCommand)
        {
            // Matches on the number's string form, so only the plain decimal text of the number
            // matches. Among duplicates, the lowest Index wins.
            return SkillList.Where(c => c.SkillCommand == skillCommand.ToString()).OrderBy(c => c.Index).FirstOrDefault();
        }


        /// <summary>
        /// 获取有效的技能
        /// </summary>
        /// <returns></returns>
        private NPCSkillCommands GetEnableSkill()
        {
            // Selects in stages. Silenced and cooling skills are dropped first. In Index mode,
            // IsPrior skills in range come next, taking turns by CurrentPriorIndex. A committed
            // special skill is kept while its timeout lasts. After that, once the special delay is
            // over, the next special skill is picked, or a skill by range in distance mode;
            // otherwise the normal skill is used once its delay is over. The method returns null
            // when nothing is allowed.
            float xDistance = Mathf.Abs(CurrentTargetPosition.x - this.Self.transform.position.x);
            float yDistance = Mathf.Abs(CurrentTargetPosition.y - this.Self.transform.position.y);
            List<NPCSkillCommands> enableSkillList = new List<NPCSkillCommands>();

            List<NPCSkillCommands> silencedSkillList = new List<NPCSkillCommands>();
            CharInstanceModel charIns = Self.GetComponent<CharInstanceModel>();

            //Status 技能特殊检测
            if (Status.IsSilenceReboundKnife(Self, false))
            {
                // When Status.IsSilenceReboundKnife holds for this NPC, skills whose cast info has
                // IsCheckSilence are excluded from every later stage.
                for (int i = 0; i < SkillList.Count; i++)
                {
                    int SkillId = Utility.ToInt(SkillList[i].SkillCommand);
                    IMRoleSkillCast findResult = charIns.RoleStatus.SkillCastList.FirstOrDefault(s => s.CommandID == SkillId);
                    if (findResult != null && findResult.GetSkillInfo().IsCheckSilence)
                    {
                        silencedSkillList.Add(SkillList[i]);
                    }
                }
            }
            
            List<NPCSkillCommands> candidateSkillList = new List<NPCSkillCommands>();
            // A copy, so removing silenced skills leaves SkillList unchanged.
            candidateSkillList.AddRange(SkillList);
            if (silencedSkillList.Count > 0)
            {
                for (int i = 0; i < SkillList.Count; i++)
                {
                    if (silencedSkillList.Contains(SkillList[i]))
                    {
                        candidateSkillList.Remove(SkillList[i]);
                    }
                }
            }

            // Ready means not cooling for this NPC's CharInstanceModel. The list is materialised
            // once, so the later stages filter one fixed snapshot.
            var readyList = candidateSkillList.Where(c=> c.IsCoolingTime(SelfAICtr.GetComponent<CharInstanceModel>()) == false);
            readyList = readyList.ToList();
            if (IsSelectedSkillByDistance == false)
            {
                // Prior skills are considered when either cool-down timer has expired. They must
                // be in x range, and in y range unless they have no y range or the NPC is
                // airborne.
                if (CurrentSpecialSkillChaseInterval <= 0 || NormalSkillChaseInterval <= 0)
                {
                    enableSkillList = readyList
                        .Where(c => c.IsPrior && xDistance >= c.MinAttackX && xDistance <= c.MaxAttackX && c.IsCoolingTime(SelfAICtr.GetComponent<CharInstanceModel>()) == false
                        && ((yDistance >= c.MinAttackY && yDistance <= c.MaxAttackY) || ((c.MinAttackY == 0 && c.MaxAttackY == 0) || SelfAICtrNPCData.ActionRange == SpaceRange.Air))
                        )
                    .OrderBy(c => c.Index)
                    .ToList();
                }

                if (enableSkillList.Count > 0)
                {
                    if (enableSkillList.Count == 1)
                    {
                        CurrentPriorIndex = enableSkillList[0].Index;
                        return enableSkillList[0];
                    }
                    else
                    {
                        // Turn-taking example: prior skills with Index 1, 3 and 5 are in range and
                        // CurrentPriorIndex is 3, so 5 is returned. The next call finds none above
                        // 5 and wraps to 1.
                        bool isNext = enableSkillList.Count(c => c.Index > CurrentPriorIndex) > 0 ? true : false;
                        if (isNext)
                        {
                            var result = enableSkillList.FirstOrDefault(c => c.Index > CurrentPriorIndex);
                            CurrentPriorIndex = result.Index;
                            return result;
                        }
                        else
                        {
                            CurrentPriorIndex = enableSkillList[0].Index;
                            return enableSkillList[0];
                        }
                    }
                }
            }

            // A committed special skill is returned regardless of range while time remains. When
            // it expires it becomes PreSpecialSkill and arms the special delay.
            if (CurrentSpecialSkill != null)
            {
                if (CurrentSpecialSkill.CurrentTimeOutTime > 0)
                {
                    return CurrentSpecialSkill;
                }
                else
                {
                    PreSpecialSkill = CurrentSpecialSkill;
                    CurrentSpecialSkillChaseInterval = CurrentSpecialSkill.NextSkillDelayTime;
                    CurrentSpecialSkill = null;
                }
            }

// 更具现在技能索引得到其他技能索引

            NPCSkillCommands chosenSkill = null;
            if (CurrentSpecialSkillChaseInterval <= 0)
            {
                List<NPCSkillCommands> prepareList = null;
                if (IsSelectedSkillByDistance)
                {
                    // Distance mode: in-range ready skills, normal ones included, shortest
                    // MaxAttackX first.
                    prepareList = readyList.Where(c =>
                        xDistance >= c.MinAttackX && xDistance <= c.MaxAttackX
                        && ((yDistance >= c.MinAttackY && yDistance <= c.MaxAttackY) || ((c.MinAttackY == 0 && c.MaxAttackY == 0) || SelfAICtrNPCData.ActionRange == SpaceRange.Air))
                        )
                        .OrderBy(c => c.MaxAttackX)//按预警最大长度排序
                        .ToList();
                }
                else
                {
                    // Index mode: ready non-prior special skills in Index order, with no range
                    // check; ChangeState enforces range afterwards.
                    prepareList = readyList.Where(c =>
                        c.IsPrior == false 
                        && c.IsNormal == false
                        )
                        .OrderBy(c => c.Index)
                        .ToList();
                }

                if (prepareList.Count == 0)
                {
                    // With no special candidate, the normal skill is used only once its own delay
                    // has run out; otherwise null is returned.
                    if (NormalSkillChaseInterval <= 0)
                    {
                        chosenSkill = NormalSkill;
                    }
                    else
                    {
                    }
                }
                else
                {
                    # region 
                    if (IsSelectedSkillByDistance)
                    {
                        chosenSkill = prepareList.FirstOrDefault();
                    }
                    else
                    {
                        if (PreSpecialSkill == null)
                        {
                            chosenSkill = prepareList.FirstOrDefault();
                        }
                        else
                        {
                            // Rotation takes the entry after PreSpecialSkill and wraps to the
                            // first. Example: with candidates A(1), B(2), C(4), PreSpecialSkill B
                            // gives C and PreSpecialSkill C gives A.
                            int index = 0;
                            if (prepareList.Contains(PreSpecialSkill))
                            {
                                index = prepareList.IndexOf(PreSpecialSkill);
                                if (index >= prepareList.Count - 1)
                                {
                                    chosenSkill = prepareList.FirstOrDefault();
                                }
                                else
                                {
                                    chosenSkill = prepareList[index + 1];
                                }
                            }
                            else
                            {
                                // When PreSpecialSkill is not a candidate, for example because it
                                // is cooling, SkillList is walked from its position with
                                // wrap-around until a candidate appears. The walk ends because
                                // prepareList is non-empty and drawn from SkillList. If
                                // PreSpecialSkill is not in SkillList, IndexOf gives -1 and the
                                // walk starts at SkillList[0].
                                index = SkillList.IndexOf(PreSpecialSkill);
                                NPCSkillCommands nextCandidate = null;
                                while (nextCandidate == null || !prepareList.Contains(nextCandidate))
                                {
                                    if (index >= SkillList.Count - 1)
                                    {
                                        index = 0;
                                        nextCandidate = SkillList.FirstOrDefault();
                                    }
                                    else
                                    {
                                        nextCandidate = SkillList[index + 1];
                                        index++;
                                    }
                                }

                                chosenSkill = nextCandidate;
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                if (NormalSkillChaseInterval <= 0)
                {
                    chosenSkill = NormalSkill;
                }
                else
                {
                }
            }

            if (IsSelectedSkillByDistance)
            {
                //没有满足释放条件的技能   0 攻击  已经有技能设置完成，无有效近身技能
                if (chosenSkill == null)
                {
                    // Distance mode falls back to the ready skill with the longest MaxAttackX.
                    // That pick becomes the committed skill even if it is the normal one, and no
                    // next skill is precomputed.
                    chosenSkill = readyList.OrderByDescending(c => c.MaxAttackX).FirstOrDefault();
                }
                if (chosenSkill != null)
                {
                    CurrentSpecialSkill = chosenSkill;
                    // The timeout is refilled only after it has run out, so choosing the committed
                    // skill again does not extend it.
                    if (CurrentSpecialSkill.CurrentTimeOutTime <= 0)
                    {
                        CurrentSpecialSkill.CurrentTimeOutTime = CurrentSpecialSkill.TimeOutTime;
                    }
                }
                NextSpecialSkill = null;

            }
            else
            {
                // In Index mode only a special pick is committed with a timeout; a normal pick is
                // returned without commitment.
                if (chosenSkill != null)
                {
                    if (chosenSkill.IsNormal == false)
                    {
                        CurrentSpecialSkill = chosenSkill;
                        if (CurrentSpecialSkill.CurrentTimeOutTime <= 0)
                        {
                            CurrentSpecialSkill.CurrentTimeOutTime = CurrentSpecialSkill.TimeOutTime;
                        }
                        // Precomputes the following special skill in Index order, wrapping to the
                        // first after the last. ChangeState uses NextSpecialSkill as the target
                        // when GetEnableSkill returns null. If CurrentSpecialSkill is not in orderedSpecialSkills,
                        // IndexOf gives -1 and the first entry is picked.
                        List<NPCSkillCommands> orderedSpecialSkills = readyList.Where(c => c.IsPrior == false && c.IsNormal == false)
                            .OrderBy(c => c.Index).ToList();
                        var index = orderedSpecialSkills.IndexOf(CurrentSpecialSkill);
                        if (index >= orderedSpecialSkills.Count - 1)
                        {
                            NextSpecialSkill = orderedSpecialSkills.FirstOrDefault();
                        }
                        else
                        {
                            NextSpecialSkill = orderedSpecialSkills[index + 1];
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            return chosenSkill;
        }
        #endregion

        /// <summary>
        /// Set once the pre-fight run arrives; nothing in this class clears it.
        /// </summary>
        private bool FightBeforeMoveToComplated;
        /// <summary>
        /// Time left in the current chase or think phase of ChaseOrThink.
        /// </summary>
        float InChaseOrThinkTime = 0;
        /// <summary>
        /// 0 初始 1 追击 2 思考
        /// </summary>
        int ChaseType = 0;
        /// <summary>
        /// Leaves the fight. It resets the extra speed, re-arms the pre-fight motion and forgets
        /// the battle-position target. It then ends any skill and run-turn, and after the base
        /// cleanup fires the AI's exit-fight events.
        /// </summary>
        public override void EndAction()
        {
            SelfAICtrNPCData.AdditionSpeed = 1;

            FightBeforeMotionEnd = false;

            this.CurrentTargetObj = null;
            var charctr = this.GetCharCtr();
            this.Self.GetComponent<CharSkillCtr>().OnSkillEnds(null, false, false);
            if (charctr.isPlayRurnTurn())
            {
                charctr.FinishRunTurn();
            }
            base.EndAction();

            EventManager.ExcuteAllEvent<EGateGameEvent>(SelfAICtr.ExitFightEvents,SelfAICtr.gameObject);
        }
        /// <summary>
        /// 进入战斗状态
        /// </summary>
        private void EnterFightState(CharCtr ctr)
        {

            // Acts only on a static NPC. It restores character collisions unless the role always
            // ignores them, clears the static flag, stands the NPC in StandBy at normal speed and
            // fires the enter-fight events. Because IsStatic is cleared, this runs once until
            // something sets the flag again.
            if (!ctr.IsStatic)
            {
                return;
            }
            //无视碰撞
            if (!ctr.roleEntity.IgnoreCharCollider)
            {
                ctr.CancelIgnoreCharCollider();
            }
            ctr.IsStatic = false;
            ctr.GetCharStateParams().SetMoving(MoveType.None);
            SelfAICtr.PlayMotion();
            ctr.PlayAnimator("StandBy");
            Self.GetComponent<Animator>().speed = 1;

            EventManager.ExcuteAllEvent<EGateGameEvent>(SelfAICtr.EnterFightEvents, SelfAICtr.gameObject);
        }

        /// <summary>
        /// Turn-pause timer used in Action; 0 means no pause.
        /// </summary>
        private float TurnTime;
        /// <summary>
        /// Facing seen on the last frame. It starts true, so an NPC whose first facing is false
        /// begins with a turn pause.
        /// </summary>
        private bool preTowards =true;
    }

}
