/*
 * Defines the NPC action lifecycle that LNPCAI drives: Init sets Run, Action is called each tick,
 * BreakAction marks Break, and EndAction marks End. CanAction, ExcuteLevel and ExcuteWeight feed
 * the selection step. On its first Action call, the base class optionally spawns an action
 * timeline object, which it destroys in EndAction. EndAction also hands a story-controlled
 * character back to its player controller and fires the completion callback. The derived classes
 * run a named motion for a random time. NPCCustom3Action waits for begin/loop/end motions before
 * breaking or ending. NPCWeightActionType is one entry in the weighted random draw.
 */
using Assets.Scripts.Model.Entity;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// One ticket in the weighted draw. An action contributes one ticket per unit of ExcuteWeight,
    /// and RandomValue serves only as a shuffle sort key.
    /// </summary>
    public class NPCWeightActionType
    {
        /// <summary>
        /// 动作类型
        /// </summary>
        public NPCActionType ActionType;

        /// <summary>
        /// 随机数
        /// </summary>
        public Guid RandomValue;
    }

    /// <summary>
    /// npc动作基类
    /// </summary>
    public class NPCAction
    {
        /// <summary>
        /// 动作ID
        /// </summary>
        public int ActionID;

        /// <summary>
        /// 执行对象
        /// </summary>
        public GameObject Self;

        /// <summary>
        /// 动作行为类型
        /// </summary>
        public NPCActionType Type;

        /// <summary>
        /// 动作状态
        /// </summary>
        public NPCActionState State;

        /// <summary>
        /// 权重
        /// </summary>
        public int ExcuteWeight = 1;

        /// <summary>
        /// 优先级
        /// </summary>
        public NPCActionExcuteLevel ExcuteLevel;

        //========================
        #region 变量

        /// <summary>
        /// AI控制器
        /// </summary>
        public AIContorller SelfAICtr
        {
            // Looked up on every access rather than cached.
            get { return Self.GetComponent<AIContorller>(); }
        }
        /// <summary>
        /// AI数据模型对象
        /// </summary>
        public IMNPC SelfAICtrNPCData
        {
            get { return Self.GetComponent<AIContorller>().imNPC; }
        }

        /// <summary>
        /// 开始Motion名字
        /// </summary>
        public string MotionNameBegin
        {
            // For example, MotionName "Sit" gives "SitBegin" here and "SitEnd" below.
            get { return MotionName + "Begin"; }
        }

        /// <summary>
        /// 结束Motion名字
        /// </summary>
        public string MotionNameEnd
        {
            get { return MotionName + "End"; }
        }

        #endregion

        /// <summary>
        /// 当前剩余的时间
        /// </summary>
        public float CurrentLastTime;
        /// <summary>
        /// 是否自动执行
        /// </summary>
        public bool IsAuto;

        //========================
        #region 内存变量

        bool IsEnterAction = false;
        /// <summary>
        /// The timeline is created once, on the first Action call after Init or EndAction. Because
        /// BreakAction leaves IsEnterAction set, a resumed action keeps its timeline.
        /// </summary>
        ActionTimeLine TimeLine = null;

        //========================
        #endregion

        //动作名字
        public string MotionName;

        public NPCAction(GameObject self)
        {

            Self = self;
        }

        /// <summary>
        /// 初始化动作（重新载入）
        /// </summary>
        public virtual void Init()
        {
            // CharCtr is fetched here only so that a missing component gets logged.
            State = NPCActionState.Run;
            GetCharCtr();
        }

        /// <summary>
        /// Called on every action each tick before selection. It is a hook for refreshing the data
        /// that CanAction and weights depend on.
        /// </summary>
        public virtual void UpdateAction() { }

        public virtual bool CanAction()
        {
            // The base class never qualifies, so only overrides that return true can be chosen,
            // including through the keep-current fallback.
            return false;
        }

        public virtual void Action(IMNPC npcModel)
        {
            // Counts down every tick, so a derived action ends once its time reaches 0 or below.
            CurrentLastTime -= Time.deltaTime;

            #region 动作时间线

            if (!IsEnterAction)
            {
                EnterAction();

                IsEnterAction = true;
            }

            #endregion
        }

        public virtual void BreakAction()
        {
            // After this, LNPCAI picks a replacement and returns to this action when the
            // replacement ends, provided it is still the previous action.
            State = NPCActionState.Break;
        }

        /// <summary>
        /// For a story-driven action, this returns control to the player controller if one exists
        /// and the AI should not keep control. The completion callback is cleared and then fires
        /// once.
        /// </summary>
        public virtual void EndAction()
        {
            // End is set first, so LNPCAI chooses the next action on its next tick even if the
            // story handling below runs.
            State = NPCActionState.End;

            //如果指定了AI，终止后恢复自我控制
            if (!string.IsNullOrEmpty(SelfAICtr.StoryActionID))
            {
                if (Self.GetComponent<PlayerController>() != null && !SelfAICtr.AfterHandIsAIControl)
                {
                    // Control goes back to the player controller only when the character has one
                    // and AfterHandIsAIControl is off. Otherwise the AI keeps driving it.
                    Self.GetComponent<PlayerController>().enabled = true;
                    Utility.Destroy(Self.GetComponent<AIContorller>());
                    Self.GetComponent<CharCtr>().IsStatic = false;
                    //恢复初始移动力
                    Self.GetComponent<CharCtr>().RecoverInitMovePower();
                    Self.GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);

                    //调整一帧停下
                    Self.GetComponent<CharSkillCtr>().OnSkillEnds();

                    SelfAICtr.PlayMotion(NPCAnimatorState.Unknown);
                    Self.GetComponent<CharCtr>().ChangeToSelfController(true);
                    Self.GetComponent<Animator>().speed = 1f;
                    Self.GetComponent<CharCtr>().CancelIgnoreCharCollider();
                }

                // StoryActionID is cleared before the callback runs, so a callback that starts a
                // new story action is not undone here.
                SelfAICtr.StoryActionID = null;

                if (SelfAICtr.OnComplatedEvent != null)
                {
                    // The handler is copied and the field nulled before invoking. A handler the
                    // callback assigns survives, and the old one cannot fire twice.
                    var onComplated = SelfAICtr.OnComplatedEvent;
                    SelfAICtr.OnComplatedEvent = null;
                    onComplated.Invoke();
                }
            }

            ExitAction();
            // Resetting the flag makes the next run enter again and rebuild its timeline.
            IsEnterAction = false;
        }

        /// <summary>
        /// 移动到指定位置
        /// </summary>
        /// <param name="targetPosition"></param>
        public void MoveTo(Vector3 targetPosition, MoveType moveType)
        {
            // Sets the look-at target and move type on the shared NPC data and plays a motion; it
            // does not move the character itself. Nothing is done if the previous frame was frozen
            // or stopped.
            CharCtr charCtr = Self.GetComponent<CharCtr>();

            //如果上一帧冻结或者停止，直接返回
            if (charCtr.GetCharStateParams().bLastFreamFrozen || charCtr.GetCharStateParams().bLastFreamStop)
                return;

            SelfAICtrNPCData.CurrentLookAt = targetPosition;
            SelfAICtrNPCData.MoveType = moveType;
            if (SelfAICtrNPCData.MoveType == MoveType.Run)
            {
                SelfAICtr.ForcePlayMotion(NPCAnimatorState.NPCRun.ToString(), NPCAnimatorState.NPCRun);
                return;
            }


            // 有特定的行走motion
            NPCAction walkCustom = SelfAICtrNPCData.ActionList.FirstOrDefault(c => c.Type == NPCActionType.WalkTo);
            // A WalkTo action's MotionName, if present, overrides the default walk motion.
            if (walkCustom != null)
            {
                SelfAICtr.ForcePlayMotion(walkCustom.MotionName, NPCAnimatorState.NPCWalk);
            }
            else
            {
                SelfAICtr.ForcePlayMotion(NPCAnimatorState.NPCWalk.ToString(), NPCAnimatorState.NPCWalk);
            }
        }

        /// <summary>
        /// 判断移动到指定位置（包含对位置判断）
        /// </summary>
        /// <param name="targetPosition"></param>
        public bool IsMoveTo(Vector3 targetPosition)
        {
            CharCtr charCtr = GetCharCtr();

            // Arrival means being within 0.3 units. For example, position (5,0,0.2) and target
            // (5.1,0,0) are about 0.22 apart, so this returns true.
            if (Vector3.Distance(targetPosition, Self.transform.position) < 0.3f)
            {
                // When the target lies at z 0, the character is snapped onto that plane on
                // arrival.
                if (targetPosition.z == 0)
                {
                    Self.gameObject.transform.position = new Vector3(Self.gameObject.transform.position.x, Self.gameObject.transform.position.y, targetPosition.z);
                }
                return true;
            }

            return false;
        }

        public CharCtr GetCharCtr()
        {
            CharCtr charCtr = Self.GetComponent<CharCtr>();

            if (charCtr == null)
            {
                // Only logs; callers receive null.
                Debug.Log("Can not find CharCtr in GameObject:" + Self.name);
            }

            return charCtr;
        }

        #region 动作时间线

        /// <summary>
        /// 进入当前动作
        /// </summary>
        public void EnterAction()
        {
            // A timeline object is spawned only when at least one EActionEvent is owned by this
            // ActionID.
            if (LBase.ListAll<EActionEvent>().Count(c => c.OwnerID == ActionID) > 0)
            {
                GameObject storyObj = new GameObject();
                storyObj.name = "StoryObj";
                TimeLine = storyObj.AddComponent<ActionTimeLine>();
                TimeLine.SetAction(ActionID, float.MaxValue);
            }
        }

        /// <summary>
        /// 退出当前动作
        /// </summary>
        public void ExitAction()
        {
            if (TimeLine != null)
            {
                // The reference is not cleared, so a second ExitAction without a new EnterAction
                // would destroy the same object again.
                Utility.Destroy(TimeLine.gameObject);
            }
        }

        #endregion


    }

    /// <summary>
    /// 开始-》循环-》结束-》退出3类型动作
    /// </summary>
    public class NPCCustom3Action : NPCAction
    {
        /// <summary>
        /// Run time is drawn between these bounds on each Init, for example 3 to 6 seconds.
        /// </summary>
        public float MaxLastTime = 6;
        public float MinLastTime = 3;

        bool IsActioning;

        public NPCCustom3Action(GameObject self) : base(self)
        {
            this.ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
            IsActioning = false;
            CurrentLastTime = UnityEngine.Random.Range(MinLastTime, MaxLastTime);
        }

        public override bool CanAction()
        {
            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            // The first call starts the begin motion. Later calls restart it whenever neither the
            // begin nor the loop motion is playing.
            if (!IsActioning)
            {
                SelfAICtr.ForcePlayMotion(MotionNameBegin);
                IsActioning = true;
            }
            else
            {
                if (CurrentLastTime <= 0)
                {
                    // Because State stays Run until the end motion finishes, LNPCAI keeps calling
                    // Action. This path therefore re-enters EndAction every tick until the end
                    // completes.
                    EndAction();
                    return;
                }

                if (!SelfAICtr.IsMotionPlay(MotionNameBegin) && !SelfAICtr.IsMotionPlay(MotionName))
                {
                    SelfAICtr.ForcePlayMotion(MotionNameBegin);
                }
            }
        }

        public override void BreakAction()
        {
            // If neither the loop nor the end motion is playing, the action breaks at once.
            // Otherwise the work-end motion is requested and the action breaks only once
            // MotionNameEnd has completed, being asked again each tick until then.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                State = NPCActionState.Break;
            }
            else
            {
                SelfAICtr.PlayMotion(NPCAnimatorState.NPCWorkEnd);

                if (SelfAICtr.IsMotionComplated(MotionNameEnd))
                {
                    IsActioning = false;
                    State = NPCActionState.Break;
                }
            }
        }

        public override void EndAction()
        {
            // While the loop and end motions are not playing, this waits for the begin motion;
            // with the begin motion gone too, nothing leads to the end motion, so it ends now.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                if (!SelfAICtr.IsMotionPlay(MotionNameBegin))
                {
                    IsActioning = false;
                    base.EndAction();
                }
                return;
            }
            else
            {
                // This waits on the end motion just as BreakAction does. Each call re-requests
                // NPCWorkEnd until MotionNameEnd has completed.
                SelfAICtr.PlayMotion(NPCAnimatorState.NPCWorkEnd);

                if (SelfAICtr.IsMotionComplated(MotionNameEnd))
                {
                    IsActioning = false;
                    base.EndAction();
                }
            }
        }
    }


    /// <summary>
    /// 自定义的动作
    /// </summary>
    public class NPCCustomAction : NPCAction
    {

        /// <summary>
        /// 动作名
        /// </summary>
        public string ActionName;

        public float MaxLastTime = 6;
        public float MinLastTime = 3;

        bool IsInAction;

        public NPCCustomAction(GameObject self) : base(self)
        {
            this.ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
            IsInAction = false;
            // The duration counted down is replaced by a new roll on the first Action call after
            // Init.
            CurrentLastTime = UnityEngine.Random.Range(MinLastTime, MaxLastTime);
        }

        public override bool CanAction()
        {
            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            if (!IsInAction)
            {
                IsInAction = true;
                CurrentLastTime = UnityEngine.Random.Range(MinLastTime, MaxLastTime);
                // Entry forces the motion with a 0 argument. After that it is forced every tick
                // with the default arguments until the time runs out.
                SelfAICtr.ForcePlayMotion(ActionName, NPCAnimatorState.Unknown, 0f);
            }

            if (CurrentLastTime <= 0)
            {
                // Ends directly, with no end motion to wait for.
                EndAction();
                return;
            }

            SelfAICtr.ForcePlayMotion(ActionName);
        }

        public override void EndAction()
        {
            base.EndAction();
        }
    }
}
