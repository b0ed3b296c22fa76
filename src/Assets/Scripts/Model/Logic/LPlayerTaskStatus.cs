/*
 * Tracks the current player's tasks from acceptance through completion, rewards or failure.
 * Templates (ETask) are accepted when their conditions pass, which creates an IMRoleTask in
 * Progress with one empty progress entry per template step. Execute sweeps receive a trigger type
 * and dispatch each matching step to a handler from the ExcuteProcess table. When a handler
 * returns true, the step's progress entry is filled from the template, and the task finishes once
 * its entries match the template. Failure sweeps count ticks and check surviving NPCs and player
 * death. TaskContext carries the role and named parameters that the sweeps and handlers share.
 */
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LPlayerTaskStatus
    {
        //*处理任务条件的逻辑列表
        public static Dictionary<TaskExcuteType, Func< TaskContext, IMRoleTask, ETaskExcute,bool>>  ExcuteProcess;
        //*任务追踪
        public static List<int> TaskStepTrack = new List<int>();
        /// <summary>
        /// Each TaskExcuteType is registered once, because Dictionary.Add throws on a duplicate
        /// key. A type left out of this table makes TaskExcute log a message and stop processing
        /// that task.
        /// </summary>
        static LPlayerTaskStatus()
        {
            ExcuteProcess = new Dictionary<TaskExcuteType, Func<TaskContext, IMRoleTask, ETaskExcute ,bool>>();
            ExcuteProcess.Add(TaskExcuteType.FinishTask, TaskExcuteProcesser.FinishTask);
            ExcuteProcess.Add(TaskExcuteType.GetProps, TaskExcuteProcesser.GetProps);
            ExcuteProcess.Add(TaskExcuteType.KillMonster, TaskExcuteProcesser.KillMonster);
            ExcuteProcess.Add(TaskExcuteType.DramaHappened, TaskExcuteProcesser.DramaHappened);
            ExcuteProcess.Add(TaskExcuteType.ArriveAtAPlace, TaskExcuteProcesser.ArriveAtAPlace);
            ExcuteProcess.Add(TaskExcuteType.DoorIsOpen, TaskExcuteProcesser.DoorIsOpen);
            ExcuteProcess.Add(TaskExcuteType.TipsHappened, TaskExcuteProcesser.TipsHappened);
            ExcuteProcess.Add(TaskExcuteType.UseProps, TaskExcuteProcesser.UseProps);
            ExcuteProcess.Add(TaskExcuteType.PlayerUseSkill, TaskExcuteProcesser.PlayerUseSkill);
            ExcuteProcess.Add(TaskExcuteType.PlayerUseSkillWithState, TaskExcuteProcesser.PlayerUseSkillWithState);
            ExcuteProcess.Add(TaskExcuteType.PlayerUseSkillHit, TaskExcuteProcesser.PlayerUseSkillHit);
            ExcuteProcess.Add(TaskExcuteType.PlayerUseSkillHitWithTargetState, TaskExcuteProcesser.PlayerUseSkillHitWithTargetState);
            ExcuteProcess.Add(TaskExcuteType.PlayerUseSkillHitWithTargetDown, TaskExcuteProcesser.PlayerUseSkillHitWithTargetDown);
            ExcuteProcess.Add(TaskExcuteType.PlayerKillWithTargetState, TaskExcuteProcesser.PlayerKillWithTargetState);
            ExcuteProcess.Add(TaskExcuteType.PlayerKillWithTimeAndNum, TaskExcuteProcesser.PlayerKillWithTimeAndNum);
            ExcuteProcess.Add(TaskExcuteType.PlayerNotHurtWithTime, TaskExcuteProcesser.PlayerNotHurtWithTime);
            ExcuteProcess.Add(TaskExcuteType.PickedUpWeapon, TaskExcuteProcesser.PickedUpWeapon);
            ExcuteProcess.Add(TaskExcuteType.PickedUpOtherWeapon, TaskExcuteProcesser.PickedUpOtherWeapon);
            ExcuteProcess.Add(TaskExcuteType.SpendMoney, TaskExcuteProcesser.SpendMoney);
        }

        //*任务接受扫描
        public static void TaskReceiveSweep(TaskContext context)
        {
            // Every template flagged AutoReceive is offered on each sweep. Templates already on
            // the player are skipped later, because AddTaskTemplate rejects a second copy of the
            // same template ID.
            foreach (var item in LBase.ListAll<ETask>())
            {
                if (item.AutoReceive)
                {
                    TaskReceive(item);
                }
            }
        }
        //*任务失败扫描
        public static void TaskFailureSweep(TaskContext context)
        {
            // With no role data for the current player there is nothing to check, so the sweep
            // does nothing.
            IMRole currentRoldStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            if (currentRoldStatus == null)
            {
                return;
            }
            // Iterates a copy so the task list can change during the loop, for example through
            // failure events, without invalidating the enumerator.
            foreach (var item in new List<IMRoleTask>(currentRoldStatus.TaskList))
            {
                TaskFailure(context, item);
            }
        }
        //*任务扫描
        public static void TaskExcuteSweep(TaskContext context, TaskExcuteType excuteType)
        {
            IMRole currentRoldStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            if (currentRoldStatus == null)
            {
                return;
            }
            // Stored on the context so the handlers called from TaskExcute can read the current
            // role.
            context.RoleData = currentRoldStatus;
            var taskList = new List<IMRoleTask>(currentRoldStatus.TaskList);
            foreach (var item in taskList)
            {
                TaskExcute(context, excuteType, item);
                // Completion is checked right after each task is executed, so a task whose last
                // step was just satisfied finishes within the same sweep.
                TaskComplate(context, item);
            }
        }
        //*任务扫描清除（例如：已击杀怪物归零）
        public static void TaskExcuteClearSweep(TaskContext context, TaskExcuteType excuteType)
        {
            // Iterates TaskList directly rather than a copy, so TaskExcuteClear must not add or
            // remove tasks while this loop runs.
            IMRole currentRoldStatus = LPlayerStatus.GetCurrentPlayerStatus();
            if (currentRoldStatus == null)
            {
                return;
            }
            context.RoleData = currentRoldStatus ;
            foreach (var item in currentRoldStatus.TaskList)
            {
                TaskExcuteClear(context, excuteType, item);
            }
        }
        //*任务接受，创建一个可以执行的任务放在玩家身上
        public static void TaskReceive(ETask taskTemplate)
        {
            // Condition failure and duplicate templates both end quietly, with no task added.
            if (!CanReceiveTask(taskTemplate))
            {
                return;
            }
            AddTaskTemplate(taskTemplate);
        }
        //任务执行处理
        public static void TaskExcute(TaskContext context, TaskExcuteType excuteType, IMRoleTask taskStatus)
        {
            // Only tasks in Progress can advance; Completed, Failure and GetRewards tasks ignore
            // triggers.
            if (taskStatus.State != IMRoleTaskState.Progress)
            {
                return;
            }
            
            // Only the steps whose ExcuteType equals the trigger are checked. The result is null
            // when the template ID is unknown.
            List<ETaskExcute> templateYiWorkExcute = GetTaskExcuteType(excuteType, taskStatus.TaskTemplateID);
            if (templateYiWorkExcute == null || templateYiWorkExcute.Count == 0)
            {
                return;
            }
            foreach (var item in templateYiWorkExcute)
            {
                // A missing handler ends the whole method, not just this step, so the remaining
                // steps of this task are not checked on this sweep.
                if (!ExcuteProcess.ContainsKey(item.ExcuteType) || ExcuteProcess[item.ExcuteType] == null)
                {
                    Debug.Log("TaskExcute need Define ConditionType:" + item.ExcuteType);
                    return;
                }
                // A true result means the step is satisfied. Its progress entry is then set to the
                // template's own target values, so TaskComplate's comparison will match. For
                // example, a step with TargetNum 5 gets its entry set to 5 in one go.
                if (ExcuteProcess[item.ExcuteType](context, taskStatus, item))
                {
                    foreach (var itemM in taskStatus.ExcuteList)
                    {
                        if (itemM == null)
                        {
                            continue;
                        }
                        if (itemM.TaskTemplateStepID == item.ID)/*更新对象战士数据*/
                        {
                            itemM.TargetValue = item.TargetValue;
                            itemM.TargetNum = item.TargetNum;
                            //任务追踪
                            FindTaskTrack(taskStatus.TaskTemplateID, itemM.TaskTemplateStepID);
                            break;
                        }
                    }
                }

            }
        }

        //任务追踪寻找任务接取点
        private static void FindTaskTrack(int taskid, int stepid)
        {
            if (TaskStepTrack.Contains(stepid))
            {
                return;
            }
        }
        //任务追踪失败,给玩家身上任务设置一个清除条件值，用于判定是否需要清除
        public static void TaskExcuteClear(TaskContext context, TaskExcuteType excuteType, IMRoleTask taskStatus)
        {
            if (taskStatus.State != IMRoleTaskState.Progress)
            {
                return;
            }
            // Each progress entry is matched back to its template step by TaskTemplateStepID to
            // learn the step's type.
            foreach (var item in taskStatus.ExcuteList)
            {
                if (item == null)
                {
                    continue;
                }
                ETaskExcute templateExcute = LBase.Get<ETaskExcute>(item.TaskTemplateStepID);
                if (templateExcute.ExcuteType == excuteType)
                {
                    // Time-limited kill steps are reset only when the elapsed kill time exceeds
                    // the limit held in the template's TargetValue. With TargetValue "30", a
                    // PlayerKillWithTime of 31.5 clears the entry and restarts the timer at 0,
                    // while 20 keeps the progress.
                    if (templateExcute.ExcuteType == TaskExcuteType.PlayerKillWithTimeAndNum)
                    {
                        TaskCtr playerTaskCtr = context.GetParamsValue<TaskCtr>("TaskCtr");
                        float killTime = Utility.ToFloat(templateExcute.TargetValue);
                        if (playerTaskCtr.PlayerKillWithTime > killTime)
                        {
                            item.TargetValue = "";
                            item.TargetNum = 0;

                            playerTaskCtr.PlayerKillWithTime = 0f;
                        }
                    }
                    else
                    {
                        // Every other step of the cleared type loses its progress unconditionally.
                        item.TargetValue = "";
                        item.TargetNum = 0;
                    }
                }
            }
        }
        //任务追踪失败,给玩家身上任务设置状态
        public static void TaskFailure(TaskContext context, IMRoleTask taskStatus)
        {
            if (taskStatus.State != IMRoleTaskState.Progress)
            {
                return;
            }

            // LastTime counts failure sweeps, not seconds, since each call adds 1. With
            // FailureTimeLength 100, the task fails on the sweep that raises LastTime to 101. A
            // value of zero or less disables this check.
            taskStatus.LastTime += 1;
            ETask templateTask = LBase.Get<ETask>(taskStatus.TaskTemplateID);
            if (templateTask.FailureTimeLength > 0.0f && taskStatus.LastTime > templateTask.FailureTimeLength)
            {
                TaskFailure(taskStatus);
                return;
            }
            if (!String.IsNullOrEmpty(templateTask.FailureLiveNpc))
            {
                // Names are separated by '|' and compared case-insensitively with the context's
                // "LiveNpcList". The first listed NPC that is absent from the list fails the task.
                // When the context has no such list, this check is skipped.
                string[] liveNpcArray = templateTask.FailureLiveNpc.Split('|');
                for (int i = 0; i < liveNpcArray.Length; i++)
                {
                    string npcname = liveNpcArray[i];
                    if (context.GetParamsValue<List<string>>("LiveNpcList") != null && !context.GetParamsValue<List<string>>("LiveNpcList").Any((c) => { return c.ToLower() == npcname.ToLower(); }))
                    {
                        TaskFailure(taskStatus);
                        return;
                    }
                }
            }
            /*玩家死亡失败*/
            if (LPlayerStatus.GetCurrentPlayer() == null && templateTask.PlayerDeadFailure == true)
            {
                TaskFailure(taskStatus);
                return;
            }
        }

        //任务追踪失败,给玩家身上任务设置状态
        public static void TaskFailure(IMRoleTask taskStatus)
        {
            if (taskStatus == null)
            {
                return;
            }
            // Every state except GetRewards can be switched to Failure here, including Completed,
            // because this overload does not require Progress.
            if (taskStatus.State == IMRoleTaskState.GetRewards)
            {
                //*已经领取奖励任务不再接取失败事件
                return;
            }

            taskStatus.State = IMRoleTaskState.Failure;

            //*处理任务失败事件
            List<EGateGameEvent> gateEventList = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.TaskFailure, taskStatus.TaskTemplateID);
            if (gateEventList.Count > 0)
            {

               EventManager.ExcuteAllEvent(gateEventList, null);
            }
        }

        //任务追踪完成，给玩家身上任务设置状态
        public static void TaskComplate(TaskContext context, IMRoleTask taskStatus)
        {
            if (taskStatus.State != IMRoleTaskState.Progress)
            {
                return;
            }
            ETask taskTemplate = LBase.Get<ETask>(taskStatus.TaskTemplateID);
            bool isComplate = true;
            // Steps that have no progress entry are skipped rather than counted as unmet.
            // TargetValue is compared ignoring case and TargetNum exactly, so a template step
            // "Wolf",3 matches an entry "wolf",3.
            foreach (var item in taskTemplate.ExcuteList)
            {
                var m = taskStatus.ExcuteList.FirstOrDefault((c) => { return c.TaskTemplateStepID == item.ID; });/*更新对象战士数据*/
                if (m == null)
                {
                    continue;
                }
                if (item.TargetValue.ToLower() != m.TargetValue.ToLower() || item.TargetNum != m.TargetNum)
                {
                    isComplate = false;
                    break;
                }
            }
            if (isComplate)
            {
                TaskFinish(context, taskStatus);
            }
        }
        //任务追踪完成，给玩家身上任务设置状态
        public static void TaskFinish(TaskContext context, IMRoleTask taskStatus)
        {
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            // Uses Unity's object truth test, which fails for both null and destroyed objects.
            if (!player)
            {
                return;
            }
            //*角色非地面状态的时候不能提交任务
            if (player.GetComponent<CharCtr>().GetCharStateParams().m_FloatPara == 1 || player.GetComponent<CharCtr>().GetCharStateParams().m_JumpTimes > 0)
            {
                return;
            }
            ETask taskTemplate = LBase.Get<ETask>(taskStatus.TaskTemplateID);
            // Fills every existing entry with the template targets, so a finished task reports
            // full progress on each step.
            foreach (var item in taskTemplate.ExcuteList)
            {
                var m = taskStatus.ExcuteList.FirstOrDefault((c) => { return c.TaskTemplateStepID == item.ID; });/*更新对象战士数据*/
                if (m == null)
                {
                    continue;
                }
                m.TargetValue = item.TargetValue;
                m.TargetNum = item.TargetNum;
            }
            taskStatus.State = IMRoleTaskState.Completed;
            // AutoHandover templates grant their rewards immediately. Other templates stay
            // Completed until TaskGetRewards is called.
            if (taskTemplate.AutoHandover)
            {
                TaskGetRewards(context, taskStatus);
            }
            // The gate's active objects are refreshed after the state change, so objects that
            // depend on task state reflect the newly completed task.
            LMapStatus.GetCurrentGateController().UpdateActiveObjects();/*有依赖NPC或任务交互物来领取任务奖励的，任务领取时，NPC对象的状态会改变，所以需要调用*/
        }

        //任务领取奖励
        public static void TaskGetRewards(TaskContext context, int taskid)
        {
            // Looks up the current player's first task with this template ID. When no task
            // matches, the call does nothing.
            IMRoleTask roleTask = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).TaskList.FirstOrDefault((c) => { return c.TaskTemplateID == taskid; });
            if (roleTask == null)
            {
                return;
            }
            TaskGetRewards(context, roleTask);
        }
        public static void TaskGetRewards(TaskContext context, IMRoleTask taskStatus)
        {
            // Only Completed tasks pay out. Because the state then becomes GetRewards, a second
            // call for the same task grants nothing.
            if (taskStatus.State != IMRoleTaskState.Completed)
            {
                return;
            }
            ETask taskTemplate = LBase.Get<ETask>(taskStatus.TaskTemplateID);
            // Each template event is turned into a OneEvent with its name and parameters and run
            // in list order.
            foreach (var item in taskTemplate.EventList)
            {
                OneEvent oneEvent = new OneEvent();
                oneEvent.Name = item.EventName;
                oneEvent.Params = item.GetAllParamet();

                EventManager.ExcuteEvent(oneEvent);
            }
            taskStatus.State = IMRoleTaskState.GetRewards;
            Debug.Log("TaskGetRewards ShowReward need TaskCtr");
        }

        //获取任务模板某一类的执行实体
        public static List<ETaskExcute> GetTaskExcuteType(TaskExcuteType excuteType, int taskTemplateID)
        {
            ETask taskTemplate = LBase.Get<ETask>(taskTemplateID);
            if (taskTemplate == null)
            {
                return null;
            }
            // Returns an empty list when the template has no step of this type.
            return taskTemplate.ExcuteList.Where((c) => { return c.ExcuteType == excuteType; }).ToList();
        }


        //任务是否能接测试
        public static bool CanReceiveTask(ETask taskTemplate)
        {
            // CompareType strings are parsed ignoring case. A name that is not a CompareType
            // member makes Enum.Parse throw.
            List<EGateGameCondition> gateConditionList = taskTemplate.ConditionList.ToList();
            List<OneConditions> conditionList = new List<OneConditions>();
            foreach (EGameCondition item in gateConditionList)
            {
                OneConditions oneCondition = new OneConditions();
                oneCondition.Name = item.SystemVariable;
                oneCondition.CompareType = (CompareType)Enum.Parse(typeof(CompareType), item.CompareType, true);
                oneCondition.TargetValue = item.TargetValue;
                oneCondition.Parameters = item.Parameters;
                conditionList.Add(oneCondition);
            }
         
            // A template without conditions can always be received. Otherwise every converted
            // condition must agree.
            if (gateConditionList.Count == 0)
            {
                return true;
            }
            return ConditionsManager.AllConditionsAgreed(conditionList, null);
        }

        //通过任务模版添加到玩家状态
        public static bool AddTaskTemplate(ETask taskTemplate)
        {
            IMRole roleStatus = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            // A player holds at most one task per template ID, whatever its state, so a failed or
            // rewarded task blocks receiving the same template again.
            if (roleStatus.TaskList.Any((c) => { return c.TaskTemplateID == taskTemplate.ID; }))
            {
                //已经存在
                return false;
            }
            IMRoleTask roleTaskStatus = new IMRoleTask();
            // The GUID links each step entry back to this task through PlayerTaskID.
            roleTaskStatus.ID = Guid.NewGuid().ToString();
            roleTaskStatus.TaskTemplateID = taskTemplate.ID;
            roleTaskStatus.ReceiveTime = DateTime.Now;
            roleTaskStatus.ComplateTime = DateTime.Now;
            roleTaskStatus.State = IMRoleTaskState.Progress;
            roleStatus.TaskList.Add(roleTaskStatus);

            //复制任务条件
            foreach (ETaskExcute item in taskTemplate.ExcuteList)
            {
                IMRoleTaskExcute roleTaskExcuteStatus = new IMRoleTaskExcute();
                roleTaskExcuteStatus.PlayerTaskID = roleTaskStatus.ID;
                roleTaskExcuteStatus.TaskTemplateStepID = item.ID;
                roleTaskExcuteStatus.BeginTime = DateTime.Now;
                roleTaskExcuteStatus.EndTime = DateTime.Now;
                roleTaskExcuteStatus.TargetValue = "";
                roleTaskExcuteStatus.TargetNum = 0;
                roleTaskStatus.ExcuteList.Add(roleTaskExcuteStatus);
            }
            return true;
        }
    }

    /************************************************************************/
    /* 任务执行上下文                                             */
    /************************************************************************/
    public class TaskContext
    {
        /// <summary>
        /// Filled in by the execute and clear sweeps before handlers run.
        /// </summary>
        public IMRole RoleData { get; set; }
        /// <summary>
        /// Named parameters such as "TaskCtr" and "LiveNpcList", which the sweeps and handlers
        /// read.
        /// </summary>
        private Dictionary<string, object> _ParamsList { get; set; }
        public TaskContext()
        {
            _ParamsList = new Dictionary<string, object>();
        }
        /// <summary>
        /// A missing name yields default(T), which is null for reference types. A present value is
        /// passed through Utility.ConvertType and then cast to T.
        /// </summary>
        public T GetParamsValue<T>(string name)
        {
            if (!_ParamsList.ContainsKey(name))
            {
                return default(T);
            }
            return (T)Utility.ConvertType(_ParamsList[name], typeof(T));
        }
        /// <summary>
        /// Adds the name on first use and overwrites its value afterwards, so each name holds a
        /// single value.
        /// </summary>
        public void SetParamsValue(string name, object value)
        {
            if (!_ParamsList.ContainsKey(name))
            {
                _ParamsList.Add(name, value);
            }
            else
            {
                _ParamsList[name] = value;
            }
        }
    }
}
