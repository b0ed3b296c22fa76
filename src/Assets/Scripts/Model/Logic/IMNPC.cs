/*
 * Holds one NPC's AI state: an ActionList of NPCAction objects, the previous and current action,
 * spawn pose, speeds, and the fight model and fight step data. LoadActionModel fills this state
 * from table records looked up by model name, building one action object per record and then
 * adding a default Talk and WalkTo action if the records had none. Most other methods look up the
 * first action of a given type in ActionList and forward to it, and do nothing when that type is
 * absent. Fight setup also picks the fight step whose HP band holds the character's current HP and
 * stores it on this object.
 */
using Assets.Scripts.Model;
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.Scripts.Model.Entity;
using System.Linq;
using Newtonsoft.Json;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 角色控制
    /// </summary>
    [Serializable]
    public class IMNPC
    {
        /// <summary>
        /// 上一次执行的行动
        /// </summary>
        public NPCAction PreviousAction;

        /// <summary>
        /// 当前执行的行为
        /// </summary>
        public NPCAction CurrentAction;

        /// <summary>
        /// 动作列表
        /// </summary>
        public List<NPCAction> ActionList = new List<NPCAction>();

        /// <summary>
        /// 执行完移动动作后的心情状态
        /// </summary>
        public MoveType MoveType = MoveType.Run;

        /// <summary>
        /// 出生点
        /// </summary>
        public Vector3 BornPosition;

        /// <summary>
        /// 出生时角度
        /// </summary>
        public Quaternion BornRotation;

        /// <summary>
        /// 动画
        /// </summary>
        public NPCAnimatorState NPCAnimatorState;

        /// <summary>
        /// 头朝向
        /// </summary>
        public Vector3? CurrentLookAt = null;

        /// <summary>
        /// 额外跑动加速度
        /// </summary>
        public float AdditionSpeed = 1;

        /// <summary>
        /// 跑步速度
        /// </summary>
        public float RunSpeed;

        /// <summary>
        /// 行走速度
        /// </summary>
        public float WalkSpeed;

        /// <summary>
        /// 行动范围
        /// </summary>
        public SpaceRange ActionRange;

        /// <summary>
        /// AI控制器
        /// </summary>
        public AIContorller AICtr;

        /// <summary>
        /// 战斗行为主预制
        /// </summary>
        public ECharFightActionModel FightActionModel;

        /// <summary>
        /// 战斗行为详细组件
        /// </summary>
        public List<ECharFightActionStep> FightActionStepList;

        /// <summary>
        /// 当前战斗行为详细组件ID
        /// </summary>
        public int CurrentFightStepID;


        /// <summary>
        /// 当前战斗回合时间
        /// </summary>
        public float CurrentTime;

        /// <summary>
        /// 是否为回复出生地状态
        /// </summary>
        public bool IsBackToBorn;

        /// <summary>
        /// 是否是不能回复出生地状态
        /// </summary>
        public bool CanNotBackToBorn;

        /// <summary>
        /// 设置行走的目标点
        /// </summary>
        /// <param name="point"></param>
        public void SetWalkTo(Vector3 point, MoveType moveType, bool isBackToBorn=false)
        {
            // Only the first WalkTo entry is changed; after LoadActionModel there is always one
            // unless ActionList has been changed since.
            var wal = (NPCWalkToAction)ActionList.FirstOrDefault(c => c.Type == NPCActionType.WalkTo);
            if (wal == null)
                return;

            wal.TargetPoint = point;
            wal.MoveType = moveType;
            // IsBackToBorn is set only after the lookup succeeds, so with no WalkTo action the
            // flag keeps its old value.
            IsBackToBorn = isBackToBorn;
        }

        /// <summary>
        /// 设置对话开启
        /// </summary>
        /// <param name="isTalk"></param>
        public void SetTalk(bool isTalk)
        {
            var wal = (NPCTalkAction)ActionList.FirstOrDefault(c => c.Type == NPCActionType.Talk);
            if (wal == null)
                return;
            // Turning talk on only sets the flag; turning it off also ends the talk action at
            // once.
            wal.IsTalk = isTalk;
            if (isTalk == false)
                wal.EndAction();
        }

        /// <summary>
        /// 设置发现目标的反应时间
        /// </summary>
        /// <param name="t"></param>
        public void SetFightFindTime(float t)
        {
            var wal = (NPCFightAction)ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight);
            if (wal == null)
                return;
            // Does nothing when the NPC has no Fight action.
            wal.FindTargetTime = t;
        }

        /// <summary>
        /// 增加临时仇恨目标
        /// </summary>
        /// <param name="target"></param>
        public void AddToFightHostilityList(GameObject target)
        {
            // Cleared before the Fight lookup, so even an NPC without a Fight action stops
            // returning to its spawn point.
            IsBackToBorn = false;
            var fight = ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight) as NPCFightAction;
            if (fight == null)
            {
                return;
            }
            // Goes through the fight action's own method, unlike AddFightHostility, which appends
            // to HostilityList directly.
            fight.AddToHostilityList(target);
        }

        /// <summary>
        /// 强制要求重新思考
        /// </summary>
        public void SetFightForceToThink()
        {
            var fight = ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight) as NPCFightAction;
            if (fight == null)
            {
                return;
            }
            fight.ForceToThink();
        }

        /// <summary>
        /// 增加仇恨目标
        /// </summary>
        /// <param name="target"></param>
        public void AddFightHostility(TargetInfo target)
        {
            var fight = ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight) as NPCFightAction;
            if (fight == null)
            {
                return;
            }
            // Appends the TargetInfo straight to the list and, unlike AddToFightHostilityList,
            // leaves IsBackToBorn unchanged.
            fight.HostilityList.Add(target);
        }

        /// <summary>
        /// 是否在仇恨目标内
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool InFightHostility(GameObject target)
        {
            var fight = ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight) as NPCFightAction;
            if (fight == null)
            {
                return false;
            }
            // Returns false when the NPC has no Fight action; otherwise true if any entry's
            // TargetObj equals the given object under UnityEngine.Object equality.
            return fight.HostilityList.Any(x => x.TargetObj == target);
        }


        /// <summary>
        /// 释放技能
        /// </summary>
        /// <param name="skillCommend"></param>
        public void NPCSkillAttack(int skillCommend, CharCtr cCtr)
        {
            // Same lookup as the other fight helpers written as a loop: the skill goes to the
            // first Fight action, and nothing happens without one.
            for (int i = 0; i < ActionList.Count; i++)
            {
                if (ActionList[i].Type == NPCActionType.Fight)
                {
                    ((NPCFightAction)ActionList[i]).CastNPCSkill(skillCommend, cCtr);
                    return;
                }
            }
        }

        /// <summary>
        /// 加载动作模型
        /// </summary>
        /// <param name="self"></param>
        /// <param name="modelName"></param>
        public void LoadActionModel(AIContorller self, string modelName)
        {
            // Returning here, before ActionList is cleared, leaves the previously loaded actions
            // in place when the model name is unknown.
            var model = LObjectIndex.GetCharActionModelByModelName(modelName);
            if (model == null)
            {
                return;
            }

            // Guide settings come from the model only when no story action is set, so an NPC
            // driven by a story action keeps its own guide settings.
            if (string.IsNullOrEmpty(self.StoryActionID))
            {
                self.IsGuideMode = model.IsGuideMode;
                self.IsGuideModeLoop = model.IsGuideModeLoop;
                self.GuideActions = model.GuidModelActions;
            }

            // Resets the current and previous actions before clearing the list, so neither keeps
            // pointing at an action that is no longer in ActionList.
            PreviousAction = null;
            CurrentAction = null;
            ActionList.Clear();
            // Each record becomes an action object bound to this NPC's GameObject; record types
            // with no case below are skipped.
            foreach (var action in LObjectIndex.ListCharActionByModelID(model.ID))
            {
                switch (action.Type)
                {
                    case NPCActionType.WalkTo:
                        var wto = new NPCWalkToAction(self.gameObject);
                        // The table stores the level as a number; it is cast to the enum here.
                        wto.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        wto.ExcuteWeight = action.ExcuteWeight;
                        wto.ActionID = action.ID;
                        // WalkTo and Talk actions are always automatic, whatever the record's
                        // IsAuto says; most other types copy the record's value.
                        wto.IsAuto = true;
                        // The motion name is replaced only when Paramet1 is non-empty; otherwise
                        // the action keeps the value it was constructed with.
                        if (!string.IsNullOrEmpty(action.Paramet1))
                        {
                            wto.MotionName = action.Paramet1;
                        }
                        ActionList.Add(wto);
                        break;
                    case NPCActionType.Talk:
                        var tk = new NPCTalkAction(self.gameObject);
                        tk.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        tk.ExcuteWeight = action.ExcuteWeight;
                        tk.ActionID = action.ID;
                        tk.IsAuto = true;
                        if (!string.IsNullOrEmpty(action.Paramet1))
                        {
                            tk.MotionName = action.Paramet1;
                        }
                        ActionList.Add(tk);
                        break;
                    case NPCActionType.Stand:
                        var hand = new NPCStandAction(self.gameObject);
                        // Starts from an empty motion list so that only the motions listed in
                        // Paramet3 are used.
                        hand.MotionList.Clear();
                        ActionList.Add(hand);
                        hand.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        hand.ExcuteWeight = action.ExcuteWeight;
                        // Paramet1 and Paramet2 give the minimum and maximum duration.
                        hand.MinLastTime = Utility.ToFloat(action.Paramet1);
                        hand.MaxLastTime = Utility.ToFloat(action.Paramet2);
                        hand.IsAuto = action.IsAuto;
                        hand.ActionID = action.ID;
                        if (!string.IsNullOrEmpty(action.Paramet3))
                        {
                            // Paramet3 is '|'-separated, e.g. "idle|wave" adds two motions;
                            // String.Split keeps empty segments, so "idle|" also adds an empty
                            // string.
                            string[] motions = action.Paramet3.Split('|');
                            foreach (var motion in motions)
                            {
                                hand.MotionList.Add(motion);
                            }
                        }
                        break;
                    case NPCActionType.Work:
                        var ik = new NPCWorkAction(self.gameObject);
                        ik.ActionID = action.ID;
                        ActionList.Add(ik);
                        ik.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        ik.ExcuteWeight = action.ExcuteWeight;
                        ik.MinLastTime = Utility.ToFloat(action.Paramet1);
                        ik.MaxLastTime = Utility.ToFloat(action.Paramet2);
                        ik.IsAuto = action.IsAuto;
                        if (!string.IsNullOrEmpty(action.Paramet4))
                        {
                            ik.MotionName = action.Paramet4;
                        }
                        // A non-zero WorkPosition on the controller wins over the table;
                        // Vector3.zero means none was supplied, so the origin itself cannot be
                        // passed in this way.
                        if (self.WorkPosition != Vector3.zero)//外部传入优先
                        {
                            ik.WorkPosition = self.WorkPosition;
                        }
                        else if (!string.IsNullOrEmpty(action.Paramet3))
                        {
                            // Paramet3 is "x*y*z", e.g. "1*0*2.5" gives (1, 0, 2.5); fewer than
                            // three parts throws IndexOutOfRangeException.
                            var os = action.Paramet3.Split('*');
                            ik.WorkPosition = new Vector3(Utility.ToFloat(os[0]), Utility.ToFloat(os[1]), Utility.ToFloat(os[2]));
                        }
                        break;
                    case NPCActionType.WalkGuard:
                        var ownga = new NPCWalkGuardAction(self.gameObject);
                        ownga.ActionID = action.ID;
                        ActionList.Add(ownga);
                        ownga.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        ownga.ExcuteWeight = action.ExcuteWeight;
                        ownga.IsAuto = action.IsAuto;
                        // When the controller supplies patrol points, its list object is shared
                        // rather than copied, and all of the record's patrol settings (order, move
                        // type, durations) are skipped, not just its points.
                        if (self.WalkGuardPointList.Count > 0)//外部传入优先
                        {
                            ownga.PointList = self.WalkGuardPointList;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(action.Paramet1))
                            {
                                // Paramet1 holds '|'-separated "x*y*z" points, e.g. "1*0*2|3*0*4"
                                // gives (1,0,2) and (3,0,4).
                                var points = action.Paramet1.Split('|');
                                foreach (var point in points)
                                {
                                    var os = point.Split('*');
                                    ownga.PointList.Add(new Vector3(Utility.ToFloat(os[0]), Utility.ToFloat(os[1]), Utility.ToFloat(os[2])));
                                }
                            }

                            if (!string.IsNullOrEmpty(action.Paramet2))
                            {
                                // Paramet2 decides whether the patrol points are visited in order.
                                ownga.InOrderOf = Utility.ToBool(action.Paramet2);
                            }

                            if (!string.IsNullOrEmpty(action.Paramet3))
                            {
                                // Parses the MoveType by enum name; a name matching no member
                                // makes Enum.Parse throw ArgumentException.
                                ownga.MoveType = (MoveType)Enum.Parse(typeof(MoveType), action.Paramet3);
                            }

                            if (!string.IsNullOrEmpty(action.Paramet4))
                            {
                                // Paramet4 and Paramet5 give the minimum and maximum duration,
                                // each set only when present.
                                ownga.MinLastTime = Utility.ToFloat(action.Paramet4);
                            }

                            if (!string.IsNullOrEmpty(action.Paramet5))
                            {
                                ownga.MaxLastTime = Utility.ToFloat(action.Paramet5);
                            }
                        }
                        break;
                    case NPCActionType.LayDown:
                        var puta = new NPCLayDownAction(self.gameObject);
                        ActionList.Add(puta);
                        puta.ActionID = action.ID;
                        puta.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        puta.ExcuteWeight = action.ExcuteWeight;
                        // Paramet1 to Paramet3 hold the lying duration, line of sight and idle
                        // duration; Paramet4 optionally overrides the motion.
                        puta.LayLastTime = Utility.ToFloat(action.Paramet1);
                        puta.LineOfSight = Utility.ToFloat(action.Paramet2);
                        puta.ActionIdleLastTime = Utility.ToFloat(action.Paramet3);
                        puta.IsAuto = action.IsAuto;
                        if (!string.IsNullOrEmpty(action.Paramet4))
                        {
                            puta.MotionName = action.Paramet4;
                        }
                        break;
                    case NPCActionType.SitDown:
                        var sitda = new NPCSitDownAction(self.gameObject);
                        ActionList.Add(sitda);
                        sitda.ActionID = action.ID;
                        sitda.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        sitda.ExcuteWeight = action.ExcuteWeight;
                        // Same parameter layout as LayDown: sitting duration, line of sight, idle
                        // duration, then an optional motion in Paramet4.
                        sitda.SiteLastTime = Utility.ToFloat(action.Paramet1);
                        sitda.LineOfSight = Utility.ToFloat(action.Paramet2);
                        sitda.ActionIdleLastTime = Utility.ToFloat(action.Paramet3);
                        sitda.IsAuto = action.IsAuto;
                        if (!string.IsNullOrEmpty(action.Paramet4))
                        {
                            sitda.MotionName = action.Paramet4;
                        }
                        break;
                    case NPCActionType.Follow:
                        var follow = new NPCFollowAction(self.gameObject);
                        ActionList.Add(follow);
                        follow.ActionID = action.ID;
                        follow.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        follow.ExcuteWeight = action.ExcuteWeight;
                        // Paramet1 is stored as given, even when empty; Paramet2 and Paramet3 give
                        // the follow distance and the follow range during fights.
                        follow.FollowTargetName = action.Paramet1;
                        follow.FollowDistance = Utility.ToFloat(action.Paramet2);
                        follow.FightFollowRange = Utility.ToFloat(action.Paramet3);
                        follow.IsAuto = action.IsAuto;
                        break;
                    case NPCActionType.Fight:
                        var fight = new NPCFightAction(self.gameObject);
                        ActionList.Add(fight);
                        if (!string.IsNullOrEmpty(action.Paramet1))
                        {
                            // Parsed as a "vector3" value, with Vector3.zero passed as the
                            // fallback.
                            fight.FightBeforeRunTo = (Vector3)OneParamet.GetParametValue(action.Paramet1, "vector3", Vector3.zero);
                        }

                        if (!string.IsNullOrEmpty(action.Paramet2))
                        {
                            // Paramet2, when present, is read as an integer call distance.
                            fight.CallDistance = Utility.ToInt(action.Paramet2);
                        }
                        fight.IsAuto = action.IsAuto;
                        fight.ActionID = action.ID;
                        // The fight model ID comes from Paramet3 unless the controller holds a
                        // positive ID: Paramet3 "12" with CurrentFightActionID 0 uses 12, while
                        // CurrentFightActionID 30 uses 30.
                        int fightActionID = Utility.ToInt(action.Paramet3);
                        if (self.CurrentFightActionID > 0)
                        {
                            fightActionID = self.CurrentFightActionID;
                        }
                        // Stored on this object, so a later Fight record would overwrite it.
                        FightActionModel = LBase.Get<ECharFightActionModel>(fightActionID);
                        if (FightActionModel == null)
                        {
                            Debug.Log("没找到角色" + self.gameObject.name + "的战斗行为" + fightActionID + "，请检查是否已修改名字");
                            // Leaving the case here keeps the Fight action in ActionList but
                            // without warn distances, chase limit or skills, and FightActionModel
                            // stays null.
                            break;
                        }

                        // For each distance, a non-zero value on the controller overrides the
                        // model, and zero means "use the model's value".
                        if (self.WarnDistanceX != 0)
                        {
                            fight.WarnDistanceX = self.WarnDistanceX;
                        }
                        else
                        {
                            fight.WarnDistanceX = FightActionModel.WarnDistance;
                        }

                        if (self.WarnDistanceY != 0)
                        {
                            fight.WarnDistanceY = self.WarnDistanceY;
                        }
                        else
                        {
                            fight.WarnDistanceY = FightActionModel.WarnDistanceY;
                        }
                        // Always taken from the model; the controller has no override for it.
                        fight.IgnoreObstacles = FightActionModel.IgnoreObstacles;
                        if (self.ChaseDistanceLimit != 0)
                        {
                            fight.ChaseDistanceLimit = self.ChaseDistanceLimit;
                        }
                        else
                        {
                            fight.ChaseDistanceLimit = FightActionModel.ChaseDistanceLimit;
                        }

                        // Loads every step of the chosen fight model; one is picked below by HP.
                        FightActionStepList = LObjectIndex.ListCharFightActionStepByModelID(FightActionModel.ID);

                        // The component is looked up twice, so the NPC must carry a
                        // CharInstanceModel whose RoleStatus and FightAttribute are set.
                        int curHp = self.GetComponent<CharInstanceModel>().RoleStatus.CurHP;
                        int limitHp = self.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.LifeLimit;
                        // MinHP and MaxHP are treated as ratios of LifeLimit with inclusive
                        // bounds: with LifeLimit 1000 and current HP 400, a step with 0.3 and 0.6
                        // covers 300 to 600 and matches. When bands overlap, the first step in
                        // list order wins.
                        var curFightStep = FightActionStepList.FirstOrDefault(c => curHp >= c.MinHP * limitHp && curHp <= c.MaxHP * limitHp);
                        if (curFightStep == null)
                        {
                            Debug.Log("没找到角色" + self.gameObject.name + "的战斗行为，因为血量阶段不匹配！");
                            // With no step matching, CurrentFightStepID keeps its earlier value
                            // and the fight's skills and opening motion are not set.
                            break;
                        }

                        CurrentFightStepID = curFightStep.ID;
                        // The step's skill text is parsed as "list<skill>", with a new empty list
                        // passed as the fallback.
                        fight.SkillList = (List<NPCSkillCommands>)OneParamet.GetParametValue(curFightStep.SkillList, "list<skill>", new List<NPCSkillCommands>());
                        // Only the step matching HP at load time is applied here.
                        fight.FightBeforeMotion = curFightStep.BeforeFightMotion;
                        
                        fight.IsSelectedSkillByDistance = curFightStep.IsSelectedSkillByDistance;

                        break;

                    // All five custom types share one class; copying Type keeps each instance tied
                    // to its own slot, which type-based lookups depend on.
                    case NPCActionType.CustomAction1:
                    case NPCActionType.CustomAction2:
                    case NPCActionType.CustomAction3:
                    case NPCActionType.CustomAction4:
                    case NPCActionType.CustomAction5:
                        var ct = new NPCCustomAction(self.gameObject);
                        ActionList.Add(ct);
                        ct.ActionID = action.ID;
                        ct.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        ct.Type = action.Type;
                        ct.ExcuteWeight = action.ExcuteWeight;
                        ct.MinLastTime = Utility.ToFloat(action.Paramet1);
                        ct.MaxLastTime = Utility.ToFloat(action.Paramet2);
                        // Unlike the other types, Paramet3 is copied into ActionName as is, even
                        // when empty.
                        ct.ActionName = action.Paramet3;
                        ct.IsAuto = action.IsAuto;
                        break;
                    case NPCActionType.Custom3Action1:
                    case NPCActionType.Custom3Action2:
                    case NPCActionType.Custom3Action3:
                    case NPCActionType.Custom3Action4:
                    case NPCActionType.Custom3Action5:
                        var ct3 = new NPCCustom3Action(self.gameObject);
                        ActionList.Add(ct3);
                        ct3.ActionID = action.ID;
                        ct3.ExcuteLevel = (NPCActionExcuteLevel)action.ExcuteLevel;
                        ct3.Type = action.Type;
                        ct3.ExcuteWeight = action.ExcuteWeight;
                        ct3.MinLastTime = Utility.ToFloat(action.Paramet1);
                        ct3.MaxLastTime = Utility.ToFloat(action.Paramet2);
                        // Paramet3 here sets the motion name, and only when non-empty.
                        if (!string.IsNullOrEmpty(action.Paramet3))
                        {
                            ct3.MotionName = action.Paramet3;
                        }
                        ct3.IsAuto = action.IsAuto;
                        break;
                }
            }

            // Adds a default automatic Talk action with no table settings when the records had
            // none, so SetTalk always finds one after a load.
            if (!ActionList.Any(c => c.Type == NPCActionType.Talk))
            {
                var tk = new NPCTalkAction(self.gameObject);
                tk.IsAuto = true;
                ActionList.Add(tk);
            }

            // Likewise guarantees a WalkTo action for SetWalkTo.
            if (!ActionList.Any(c => c.Type == NPCActionType.WalkTo))
            {
                var wto = new NPCWalkToAction(self.gameObject);
                wto.IsAuto = true;
                ActionList.Add(wto);
            }
        }

        /// <summary>
        /// 看向玩家
        /// </summary>
        public void LookAtPlayer()
        {
            // Vector3 is a struct, so this stores where the player is at the moment of the call
            // and does not follow later movement.
            CurrentLookAt = LPlayerStatus.GetCurrentPlayer().transform.position;
        }

        /// <summary>
        /// 执行Ai下条指令
        /// </summary>
        public void DoAiNextCommand()
        {
            // Forwards to the first Fight action; without one the call does nothing.
            var fight = ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight) as NPCFightAction;
            if (fight == null)
            {
                return;
            }
            fight.DoAiNextCommand();
        }
    }
}
