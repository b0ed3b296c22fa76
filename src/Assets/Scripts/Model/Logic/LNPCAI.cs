/*
 * Runs each NPC's action selection once per call. Every action refreshes itself first. The
 * HP-based fight phase is then updated, and then the current action's State decides what happens.
 * A Run action can be asked to break by a higher-level auto action. A Break action is replaced by
 * the best auto action. An End action is either replaced by the one it interrupted, resumed
 * without re-initialising, or by a fresh pick. Picks take the highest ExcuteLevel that has an
 * action able to act, then draw at random by ExcuteWeight. A second entry point walks a
 * "Type|Type|…" guide string instead. All state lives on the IMNPC: CurrentAction, PreviousAction,
 * CurrentFightStepID and CurrentTime.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LNPCAI
    {
        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="npcModel"></param>
        public static void ActionExcute(IMNPC npcModel)
        {

            //更新所有action权重数据
            foreach (NPCAction item in npcModel.ActionList)
            {
                // Every action is refreshed, including non-auto ones, before any choice is made,
                // so CanAction and weights read below reflect this tick.
                item.UpdateAction();
            }

            //绝对优先级
            ChooseFightStep(npcModel);

            #region 临时处理AI方法

            // The fight-phase check above still runs while the NPC sleeps or is under gravity, so
            // HP phase changes are not delayed. Only action running and switching stop here.
            if (npcModel.AICtr.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_bSleepStatus ||
                npcModel.AICtr.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_IsGravity)
                return;

            #endregion

            //优先级判断并切换动作
            if (npcModel.CurrentAction == null)
            {
                // If nothing at any level can act, CurrentAction stays null and the search repeats
                // next tick.
                FindAndSwitchAction(npcModel);
                return;
            }

            //如果当前action是half，优先执行同优先级的动作，完不成就执行上一个half动作
            if (npcModel.CurrentAction.State == NPCActionState.Break)
            {
                //同优先级是否存在
                NPCAction newSameAction = FindCanActionByUpLevel(npcModel.ActionList.Where(c => c.IsAuto == true).ToList(), NPCActionExcuteLevel.None, npcModel.CurrentAction);
                // If no other auto action can act, the fallback in FindCanActionByUpLevel can
                // return the broken action itself. SwitchAction then re-initialises it, setting
                // State back to Run and restarting its timer.
                if (newSameAction != null)
                {
                    //切换半截动作
                    SwitchAction(npcModel, newSameAction);
                    return;
                }
                else
                {
                    //重新找当前的可执行动作,已中断的动作将排除在外，因为已知当前没有比他高的优先级
                    FindAndSwitchAction(npcModel);
                    return;
                }
            }

            //如果当前动作是End状态，检测是否有中断动作，然后切换回来，没有就切换当前最高优先级动作
            if (npcModel.CurrentAction.State == NPCActionState.End)
            {
                //之前那个动作是否是半途而废的
                if (npcModel.PreviousAction != null && npcModel.PreviousAction.State == NPCActionState.Break)
                {
                    // State must be set back by hand, because init=false skips Init, which is what
                    // normally sets Run. Skipping Init keeps the resumed action's remaining time
                    // and flags.
                    npcModel.PreviousAction.State = NPCActionState.Run;
                    //切换回去动作前，再次循环为了立即在AI切换时生效
                    SwitchAction(npcModel, npcModel.PreviousAction, false);
                    // SwitchAction has just stored the finished action as PreviousAction. Clearing
                    // it stops a later End from trying to return to it.
                    npcModel.PreviousAction = null;
                    return;
                }
                else
                {
                    // There is no interrupted action to go back to, so a fresh choice is made from
                    // all auto actions.
                    FindAndSwitchAction(npcModel);
                    return;
                }
            }


            if (npcModel.CurrentAction.State == NPCActionState.Run)
            {

                //检测是否有更高优先级的动作，如果有则打断
                NPCAction newAction = FindCanActionByUpLevel(npcModel.ActionList.Where(c => c.IsAuto == true).ToList(), npcModel.CurrentAction.ExcuteLevel, npcModel.CurrentAction);
                // Only auto actions of a strictly higher level than the current one count. The
                // current action is only asked to break here. The real switch happens on a later
                // tick in the Break branch, which searches again from level None.
                if (newAction != null)
                {
                    npcModel.CurrentAction.BreakAction();
                }

                // An override of BreakAction may leave State at Run, for example while an end
                // motion plays. In that case the action keeps acting this tick and is asked to
                // break again next tick.
                if (npcModel.CurrentAction.State != NPCActionState.Break)
                {
                    npcModel.CurrentAction.Action(npcModel);
                }
            }

        }

        /// <summary>
        /// 执行动作（指定动作）
        /// </summary>
        /// <param name="npcModel"></param>
        public static void ActionExcute(IMNPC npcModel, ref string actionGuide)
        {

            //更新所有action权重数据
            foreach (NPCAction item in npcModel.ActionList)
            {
                // This scripted variant skips the fight-phase check, the sleep/gravity check and
                // priority interrupts. The guide string alone decides the order, and each action
                // runs until it sets End itself.
                item.UpdateAction();
            }

            //优先级判断并切换动作
            if (npcModel.CurrentAction == null)
            {
                // With no current action, the first guide entry is taken and removed from the
                // string.
                FindAndSwitchAction(npcModel, ref actionGuide);
                return;
            }


            //如果当前动作是End状态，切换到下一个指定动作
            if (npcModel.CurrentAction.State == NPCActionState.End)
            {
                // The next guide entry is consumed only once the running action reports End.
                FindAndSwitchAction(npcModel, ref actionGuide);
            }
            else
            {
                npcModel.CurrentAction.Action(npcModel);
            }


        }

        //根据指定的动作查找并切换
        private static void FindAndSwitchAction(IMNPC npcModel, ref string actionGuide)
        {
            //没有动作
            if (string.IsNullOrEmpty(actionGuide))
            {
                // An empty guide means the script is finished. The NPC is stopped, optionally put
                // into standby, and its animator state reset to Unknown.
                if (npcModel.AICtr.AfterHandIsAIControl)
                {
                    npcModel.AICtr.CancelHandControl();
                }
                npcModel.AICtr.GetComponent<Rigidbody>().velocity = Vector3.zero;

                #region 非AI控制则播放静止待机

                if (npcModel.AICtr.AfterStoryActionAutoToStandby)
                {
                    npcModel.AICtr.ForcePlayMotion(NPCAnimatorState.NPCStandBy.ToString(), NPCAnimatorState.NPCStandBy);
                }

                #endregion

                npcModel.NPCAnimatorState = NPCAnimatorState.Unknown;
                return;
            }

            //动作切换
            NPCActionType actionType = (NPCActionType)Enum.Parse(typeof(NPCActionType), actionGuide.Split('|')[0]);
            // For guide "WalkTo|Fight", "WalkTo" is parsed (Enum.Parse throws if the segment is
            // not a member name) and the first action of that Type is chosen. If none exists,
            // SwitchAction ignores the null, but the entry is still consumed below.
            NPCAction action = npcModel.ActionList.FirstOrDefault(c => c.Type == actionType);
            SwitchAction(npcModel, action);

            // This removes the consumed segment. "WalkTo|Fight" becomes "Fight", and "Fight"
            // becomes "", which ends the script on the next End.
            if (actionGuide.IndexOf('|') != -1)
                actionGuide = actionGuide.Substring(actionGuide.IndexOf('|') + 1);
            else
                actionGuide = "";
        }

        //根据优先级查找并切换动作
        private static void FindAndSwitchAction(IMNPC npcModel)
        {
            // Level None lets every auto action above None compete. The current action is left out
            // of the first pass and only kept through the fallback.
            NPCAction action = FindCanActionByUpLevel(npcModel.ActionList.Where(c => c.IsAuto == true).ToList(), NPCActionExcuteLevel.None, npcModel.CurrentAction);
            SwitchAction(npcModel, action);
        }

        //动作切换
        private static void SwitchAction(IMNPC npcModel, NPCAction action, bool init = true)
        {
            // A null pick leaves CurrentAction and PreviousAction untouched.
            if (action == null)
                return;

            //切换前设定行为,行为分为战斗和非战斗
            CharCtr charCtr = action.GetCharCtr();

            #region 为了修复NPC脚本设定为非激活之后，切为激活会精灵箱子处于静止可选动作与剧情控制器冲突的问题

            // Non-fight actions put the character into a static, drama-controlled state.
            // Collisions with other characters are ignored, and movement, disable and skill state
            // are reset.
            if (action.Type != NPCActionType.Fight)
            {
                charCtr.IgnoreCharColliderList.Clear();
                charCtr.IgnoreCharCollider(float.MaxValue);
                // The reset runs only on the transition into static, so switching between two
                // non-fight actions does not replay standby.
                if (!charCtr.IsStatic)
                {
                    charCtr.IsStatic = true;
                    charCtr.GetCharStateParams().m_IsDisable = false;
                    charCtr.GetCharStateParams().m_DisableLastTime = 0;
                    charCtr.GetCharStateParams().SetMoving(MoveType.None);

                    //调整一帧停下
                    action.Self.GetComponent<CharSkillCtr>().OnSkillEnds();

                    action.SelfAICtr.ForcePlayMotion(NPCAnimatorState.NPCStandBy.ToString(), NPCAnimatorState.NPCStandBy, 0);
                    action.Self.GetComponent<Animator>().speed = 1f;
                }

                charCtr.ChangeToDramaController(false);
            }
            //战斗动作
            else
            {
                //解除碰撞体忽略
                if (!charCtr.roleEntity.IgnoreCharCollider)
                    charCtr.CancelIgnoreCharCollider();

                // Fight actions hand control back to the character's own controller. Collider
                // ignoring is kept only if the role entity asks for it.
                charCtr.ChangeToSelfController(false);
            }

            #endregion

            //临时保存之前的状态
            npcModel.PreviousAction = npcModel.CurrentAction;
            // PreviousAction must be taken before CurrentAction is overwritten. It is what the End
            // branch later resumes if it was broken.
            npcModel.CurrentAction = action;

            //执行
            if (init)
            {
                npcModel.CurrentAction.Init();
            }
            // The new action runs in the same tick it was chosen, so there is no idle frame
            // between actions.
            npcModel.CurrentAction.Action(npcModel);
        }

        //根据当前优先级查找可用的执行action
        private static NPCAction FindCanActionByUpLevel(List<NPCAction> list, NPCActionExcuteLevel level, NPCAction currentAction)
        {
            //升序排序(意义上是升序)
            List<NPCAction> originalList = list.Where(c => c.ExcuteLevel > level && c != currentAction).OrderByDescending(c => c.ExcuteLevel).ToList();
            // Candidates are sorted from highest level down. For example, with B and C at Normal
            // able to act and D at Basis, the scan collects B and C and stops at D. An action
            // whose level is below Basis ends the scan even when it comes first.
            List<NPCAction> newList = new List<NPCAction>();

            //获取最高级数的Action
            NPCActionExcuteLevel currentLevel = NPCActionExcuteLevel.Basis;
            foreach (var item in originalList)
            {
                if (item.CanAction())
                {
                    //如果级数不一样，且前面的级数已经存在，跳出循环
                    if (item.ExcuteLevel < currentLevel)
                    {
                        // Sorting means the first lower level seen ends the highest group, so
                        // lower levels never mix into the draw.
                        break;
                    }

                    currentLevel = item.ExcuteLevel;
                    newList.Add(item);
                }
            }

            //没有高级别的动作可执行，且当前动作可执行，则继续原动作行动
            if (newList.Count == 0 && currentAction != null && list.Contains(currentAction) && currentAction.ExcuteLevel > level && currentAction.CanAction())
            {
                // If nothing else can act, the current action stays a candidate, but only if it is
                // in the auto list, above the requested level, and still able to act.
                newList.Add(currentAction);
            }


            //根据权重随机选取
            return ChooseWithWeight(newList);
        }

        /// <summary>
        /// 根据权重随机选取的方法
        /// </summary>
        /// <param name="actionList"></param>
        /// <returns></returns>
        private static NPCAction ChooseWithWeight(List<NPCAction> actionList)
        {
            //处理空
            if (actionList.Count == 0)
            {
                return null;
            }

            //单列出来权重类
            List<NPCWeightActionType> typeWeight = new List<NPCWeightActionType>();

            // Each action adds ExcuteWeight entries, so a weight of 0 or below removes it from the
            // draw.
            foreach (var item in actionList)
            {
                for (int i = 0; i < item.ExcuteWeight; i++)
                {
                    typeWeight.Add(new NPCWeightActionType()
                    {
                        ActionType = item.Type,
                        RandomValue = Guid.NewGuid()
                    });
                }
            }

            // This case is reached when every candidate has a weight of 0 or below.
            if (typeWeight.Count == 0)
            {
                return null;
            }

            //乱序并选取
            typeWeight = typeWeight.OrderBy(c => c.RandomValue).ToList();
            // Odds follow the weights. With weights 3 and 1 there are 4 entries, so the first
            // action has a 3 in 4 chance.
            int n = UnityEngine.Random.Range(0, typeWeight.Count);

            // The pick is by Type, so if two candidates share a Type, the earlier one in
            // actionList is always returned.
            return actionList.FirstOrDefault(c => c.Type == typeWeight[n].ActionType);
        }

        //选择战斗阶段
        private static void ChooseFightStep(IMNPC npcModel)
        {
            var ai = npcModel.AICtr;

            //没有战斗职能
            if (npcModel.FightActionModel == null)
                return;

            // Phases are matched on current HP against the role's LifeLimit.
            int prvHp = ai.GetComponent<CharInstanceModel>().RoleStatus.CurHP;
            int limitHp = ai.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.LifeLimit;

            //查找适合的战斗阶段
            ECharFightActionStep findStep = npcModel.FightActionStepList.FirstOrDefault(c => prvHp >= c.MinHP * limitHp && prvHp <= c.MaxHP * limitHp);
            // A step matches when HP lies between MinHP×limit and MaxHP×limit inclusive. With
            // limit 1000, MinHP 0.5 and MaxHP 1, HP 500–1000 matches. The first matching step in
            // list order wins.
            if (findStep == null)
            {
                Debug.Log("没找到角色" + ai.gameObject.name + "的战斗行为，因为血量阶段不匹配！");
                return;
            }

            //阶段等于当前，计时
            if (findStep.ID == npcModel.CurrentFightStepID)
            {
                //过渡计时
                if (npcModel.CurrentTime > 0f)
                {
                    // The transition timer counts down only while the phase stays unchanged, and
                    // it is clamped at 0.
                    npcModel.CurrentTime -= Time.deltaTime;
                    npcModel.CurrentTime = Mathf.Max(0f, npcModel.CurrentTime);

                    //回复免疫
                    if (npcModel.CurrentTime == 0)
                    {
                        // This fires only on the tick the timer reaches 0. It replaces the
                        // FightAttribute that had Tolerance raised when the phase switched.
                        IMRole role = ai.GetComponent<CharInstanceModel>().RoleStatus;
                        role.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(role, ai.GetComponent<CharInstanceModel>());
                    }
                }
                // Staying in the same phase never touches the actions.
                return;
            }

            //技能检测(如果在技能中，不执行)
            if (ai.GetComponent<CharCtr>().GetCharStateParams().m_InSkill)
                return;

            //切换战斗阶段
            ECharFightActionStep curStep = npcModel.FightActionStepList.FirstOrDefault(c => c.ID == npcModel.CurrentFightStepID);
            // The transition time comes from the step being left, not the one being entered.
            if (curStep.TransitionTime > 0f)
            {
                npcModel.CurrentTime = curStep.TransitionTime;

                //免疫打击
                ai.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.Tolerance += 10000;
                //无法攻击
                CharStatusRes status = new CharStatusRes()
                {
                    MoldeID = Status.GetNewStatusID(ai.gameObject),
                    m_AddBufferCount = 1,
                    m_CurLastTime = curStep.TransitionTime,
                    SuccessScale = 100,
                    MaxTriggerLayer = 1
                };
                status.statusFuncEventList = new Dictionary<StatusFuncType, List<EStatusFuncEvent>>() {
                                                    {StatusFuncType.DamageAdd,
                                                        new List<EStatusFuncEvent>(){new EStatusFuncEvent(){ OwnerID = status.MoldeID, EventName = StatusFuncType.DamageAdd, Paramet1 = "0" ,Paramet2 = "-0.99"} }}
                                                };
                // The status lasts exactly the transition time, alongside the Tolerance boost.
                ai.GetComponent<CharInstanceModel>().m_CharStatusResList.Add(status);
            }

            //置空之前的动作
            npcModel.PreviousAction = null;
            // Clearing both forces ActionExcute to make a fresh pick later in this same tick. It
            // also stops an action broken in the old phase from being resumed.
            npcModel.CurrentAction = null;

            //切换后需要执行的动作
            npcModel.CurrentFightStepID = findStep.ID;

            //插入新的战斗动作
            var prvFightAction = (NPCFightAction)npcModel.ActionList.FirstOrDefault(c => c.Type == NPCActionType.Fight);
            // The new fight action copies distance and flag settings from the old one. Its skill
            // list is parsed from the step, with an empty list as the default, and its pre-fight
            // motion and distance-based skill choice come from the step.
            var curFightAction = new NPCFightAction(ai.gameObject)
            {
                CallDistance = prvFightAction.CallDistance,
                IsAuto = prvFightAction.IsAuto,
                WarnDistanceX = prvFightAction.WarnDistanceX,
                WarnDistanceY = prvFightAction.WarnDistanceY,
                IgnoreObstacles = prvFightAction.IgnoreObstacles,
                ChaseDistanceLimit = prvFightAction.ChaseDistanceLimit,
                SkillList = (List<NPCSkillCommands>)OneParamet.GetParametValue(findStep.SkillList, "list<skill>", new List<NPCSkillCommands>()),
                FightBeforeMotion = findStep.BeforeFightMotion,
                IsSelectedSkillByDistance = findStep.IsSelectedSkillByDistance,
            };

            // The old fight action is swapped out so that exactly the new one is found by Type
            // lookups afterwards.
            npcModel.ActionList.Remove(prvFightAction);
            npcModel.ActionList.Add(curFightAction);
        }

    }

}
