/*
 * Static handlers for a data-driven event system: most public methods take a OneEvent, read its
 * positional string parameters with GetParamsValue<T>(index) and runtime values with
 * GetOtherParamsValue<T>, and apply one effect to tasks, props, switches, doors, camera,
 * characters, statuses, UI, saving or gate warping. Scene objects are found by name, either
 * through GameObject.Find or through a gate controller's allObjList; for switches and doors that
 * aren't loaded, the saved map status is edited instead. Some handlers chain into others:
 * EnterChallengeGate builds OneEvents for WarpGate and ReceiveTasks, UseKey calls OpenDoor, and
 * TreasureBox calls OpenTreasureBox. Story starts share SharedBattleCtr.BeginStoryID, which is
 * written just before BeginStory runs. List parameters are split on '|' and vectors are written as
 * "x*y*z".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using DG.Tweening;
using Lemon;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Has no fields and only static members; every piece of state it reads or writes lives in the
    /// L* status classes, the scene's components or the UI singletons it calls.
    /// </summary>
    public class EventProcessor
    {
        /// <summary>
        /// Resolves a gate-object name in two steps: the static index gives the EGateObject record,
        /// whose GateID then selects the loaded GateController, and that controller's allObjList is
        /// looked up by name. It returns null and logs when the record is missing, when no
        /// controller for that gate is loaded, or when the controller doesn't hold the name.
        /// OpenTheSwitch, OpenTheSwitchTo and OpenDoor treat that null as "not loaded" and edit
        /// saved map status instead.
        /// </summary>
        public static GameObject GetGeteObj(string objName, GateObjectType type)
        {
            EGateObject eobj = LObjectIndex.GetGateObjectByNameAndType(objName, type);
            if (eobj == null)
            {
                Debug.Log("Can not find Obj " + objName);
                return null;
            }
            // FindObjectsOfType only returns active components and scans the whole scene on every
            // call, so a gate whose controller object is inactive counts as not loaded here.
            GateController gateControl = UnityEngine.Object.FindObjectsOfType<GateController>().FirstOrDefault(c => c.MyGate.ID == eobj.GateID);
            if(gateControl == null || !gateControl.allObjList.ContainsKey(objName))
            {
                Debug.Log("Can not find Obj " + objName);
                return null;
            }
            return gateControl.allObjList[objName];
        }
        #region 任务相关
        /// <summary>
        /// 接收任务
        /// </summary>
        public static void ReceiveTasks(OneEvent oneEvent)
        {
            // Param 0 is a '|'-separated list of task template IDs, for example "101|102". An
            // empty or null list returns at once. Each ID is parsed with ToInt and looked up; an
            // unknown ID is logged and skipped, so the IDs after it are still processed. A task is
            // added only when CanReceiveTask approves its template. EnterChallengeGate also calls
            // this with a OneEvent it builds itself.
            string taskString = oneEvent.GetParamsValue<string>(0);
            if (string.IsNullOrEmpty(taskString)) return;

            List<string> taskIDs = taskString.Split('|').ToList();
            bool isTaskError = true;
            foreach (string taskID in taskIDs)
            {
                ETask taskTemplate = LBase.Get<ETask>(taskID.ToInt());
                if (taskTemplate == null)
                {
                    Debug.Log("ReceiveTasks task id " + taskID + " not find");
                    continue;
                }

                if (LPlayerTaskStatus.CanReceiveTask(taskTemplate))
                {
                    var status = LPlayerTaskStatus.AddTaskTemplate(taskTemplate);
                    if (isTaskError && status)isTaskError = false;
                }
            }
        }

        /// <summary>
        /// Uses the same '|'-separated ID list as ReceiveTasks. For each known template it takes
        /// the current player's first task with that TaskTemplateID and passes it to TaskFailure;
        /// when the player doesn't hold the task, FirstOrDefault yields null and that null is what
        /// gets passed.
        /// </summary>
        public static void TasksFailed(OneEvent oneEvent)
        {
            string taskString = oneEvent.GetParamsValue<string>(0);
            if (string.IsNullOrEmpty(taskString)) return;

            List<string> taskIDs = taskString.Split('|').ToList();
            foreach (string taskID in taskIDs)
            {
                ETask taskTemplate = LBase.Get<ETask>(taskID.ToInt());
                if (taskTemplate == null)
                {
                    Debug.Log("TasksFailed task id " + taskID + " not find");
                    continue;
                }
                LPlayerTaskStatus.TaskFailure(LPlayerStatus.GetCurrentPlayerStatus().TaskList.FirstOrDefault(c => c.TaskTemplateID == taskTemplate.ID));
            }
        }

        /// <summary>
        /// Matches the player's tasks by comparing TaskTemplateID.ToString() with the raw ID text,
        /// so "101" matches template 101 but "0101" or " 101" doesn't. No template lookup is done,
        /// and IDs the player doesn't hold are skipped without a log. Each match is finished with a
        /// new, empty TaskContext.
        /// </summary>
        public static void FinishTask(OneEvent oneEvent)
        {
            string taskString = oneEvent.GetParamsValue<string>(0);
            if (string.IsNullOrEmpty(taskString)) return;

            List<string> taskIDs = taskString.Split('|').ToList();
            // The role status is looked up by the current player's name, the same key that
            // QESwitch and BuyBuffer use with GameObject.Find.
            var currRole = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            foreach (string taskID in taskIDs)
            {
                IMRoleTask roleTask =
                    currRole.TaskList.FirstOrDefault(c => c.TaskTemplateID.ToString() == taskID);
                if (roleTask != null)
                {
                    LPlayerTaskStatus.TaskFinish(new TaskContext(), roleTask);
                }
            }
        }
        #endregion

        /// <summary>
        /// Param 0 is a drama ID. The current player is stored as LGame.CurrentTargetObj before the
        /// drama's conditions are checked and the box is shown. An unknown ID is logged and
        /// ignored. Any failing condition skips the speak box without a log.
        /// </summary>
        public static void TipsEventSay(OneEvent oneEvent)
        {
            // 这个目前打算这个给手册文字弹窗用
            LGame.CurrentTargetObj = LPlayerStatus.GetCurrentPlayer();
            GameObject sender = oneEvent.Sender;
            // 0   说话文本
            int dramaID = oneEvent.GetParamsValue<int>(0);
            EDrama dramaTemplate = LBase.Get<EDrama>(dramaID);
            if (dramaTemplate == null)
            {
                Debug.Log("TipsEventSay DramaID " + dramaID + " is not find!");
                return;
            }
            // Each stored condition is cast to EGameCondition one by one, and every one of them
            // must agree before the window opens.
            if (!ConditionsManager.AllConditionsAgreedEx(dramaTemplate.Conditions.Select(c => (EGameCondition)c).ToList())) return;

            AppUI.GetWindow<SpeakBoxWindow>("").Show(dramaTemplate);
        }

        //把事件的随机台词
        public static void RandomTipsEventSay(OneEvent oneEvent)
        {
            // 这个目前打算这个给手册文字弹窗用
            LGame.CurrentTargetObj = LPlayerStatus.GetCurrentPlayer();
            GameObject sender = oneEvent.Sender;
            // 0   说话文本
            List<string> idTexts = oneEvent.GetParamsValue<string>(0).Split('|').ToList();

            // Param 0 is a '|'-separated list of drama IDs, and one of them is picked at random;
            // after that the flow matches TipsEventSay. The int overload of Random.Range excludes
            // its upper bound, so for "5|6|7" the index is 0, 1 or 2, each with the same chance. A
            // single ID with no '|' always picks that ID.
            int randIndex = UnityEngine.Random.Range(0, idTexts.Count);
            int dramaID = Utility.ToInt(idTexts[randIndex]);
            var dramaTemplate = LBase.Get<EDrama>(dramaID);
            if (dramaTemplate == null)
            {
                Debug.Log("TipsEventSay DramaID " + dramaID + " is not find!");
                return;
            }
            if (!ConditionsManager.AllConditionsAgreedEx(dramaTemplate.Conditions.Select(c => (EGameCondition)c).ToList())) return;
            AppUI.GetWindow<SpeakBoxWindow>("").Show(dramaTemplate);
        }


        #region 道具处理相关

        //获得道具
        public static void PickProps(OneEvent oneEvent)
        {
            // Param 0 is the prop ID, param 1 an optional scene object name, and param 2 the
            // weapon data used for equipment. The picked-up object (the named one, otherwise the
            // Sender) has its tip closed and ObjStatus.Die called when those components exist, and
            // is then destroyed before the prop is credited.
            string objName = oneEvent.GetParamsValue<string>(1);
            GameObject obj = null;
            if (!string.IsNullOrEmpty(objName))
            {
                // GameObject.Find only sees active objects, so a hidden object with this name
                // leaves obj null and nothing gets destroyed.
                obj = GameObject.Find(objName);
            }
            else
            {
                obj = oneEvent.Sender;
            }
            if (obj != null)
            {
                var tip = obj.GetComponent<TipsTrigger>();
                if (tip != null) tip.CloseTips();
                if (obj.GetComponent<ObjStatus>() != null)
                {
                    obj.GetComponent<ObjStatus>().Die();
                }
                Utility.Destroy(obj);
            }
            // The template decides the path: Equipment goes through PickEquipment with the data
            // string, and any other type goes through GetProps with a count of 1.
            var props = LBase.Get<EProps>(oneEvent.GetParamsValue<int>(0));
            //获得的是武器
            if (props.Type == PropsType.Equipment)
            {
                // 参数
                //0 道具id
                //1 是否显示状态栏提示
                //2 武器数据
                LPlayerPropsStatus.PickEquipment(
                    oneEvent.GetParamsValue<int>(0)
                    , oneEvent.GetParamsValue<string>(2)
                    , 1);
            }
            //获得的是道具
            else
            {
                LPlayerPropsStatus.GetProps(oneEvent.GetParamsValue<int>(0), 1);
            }
            //手动拾取则触发以下内容
            if (props.Type == PropsType.Equipment || props.Type == PropsType.Props)
            {
                Status.TriggerPickProp();
            }
        }

        /// <summary>
        /// Chooses the notification box. With a template, IsTipsAtTop selects "TopNotificationBox"
        /// and otherwise "BottomNotificationBox", both showing the template's icon. Without a
        /// template the bottom box is used with an empty icon string, which is how GetGold and
        /// ChangeMastery show their text.
        /// </summary>
        public static void ShowPickPropTag(string name, EProps props, QualityType quality = QualityType.Ordinary)
        {
            if (props != null)
            {
                //判断贴士是否需要置顶
                if (props.IsTipsAtTop)
                {
                    AppUI.GetWindow<NotificationBoxWindow>( "TopNotificationBox").Show(props.Icon, name);
                }
                else
                {
                    AppUI.GetWindow<NotificationBoxWindow>("BottomNotificationBox").Show(props.Icon, name);
                }
                return;
            }
            AppUI.GetWindow<NotificationBoxWindow>("BottomNotificationBox").Show("", name);
        }

        //道具不可互动
        public static void GetProps(OneEvent oneEvent)
        {
            // Param 0 is the prop ID. Unlike PickProps, no scene object is touched and no pick
            // trigger fires.
            int id = oneEvent.GetParamsValue<int>(0);
            int num = 1;
            // Param 1 is read as text first, so an empty slot keeps the count at 1: ["12", ""]
            // gives 1 and ["12", "3"] gives 3.
            if (!string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(1)))
            {
                num = oneEvent.GetParamsValue<int>(1);
            }
            LPlayerPropsStatus.GetProps(id, num);
        }

        //消除道具
        public static void DeductionProps(OneEvent oneEvent)
        {
            // Uses the first entry in the current player's PropsList whose PropID equals param 0,
            // and does nothing when there is none or its Num is already 0 or less.
            IMRole currRole = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer);
            IMRoleProps roleProp =
                currRole.PropsList.FirstOrDefault(c => c.PropID == oneEvent.GetParamsValue<int>(0));
            if (roleProp == null || roleProp.Num <= 0) return;

            int num = 1;
            // The count check comes before Params[1] is indexed, so an event with only one
            // parameter deducts 1 instead of throwing.
            if (oneEvent.Params.Count > 1 && !string.IsNullOrEmpty(oneEvent.Params[1]))
            {
                num = oneEvent.GetParamsValue<int>(1);
            }
            // The deduction isn't capped at what is held. With Num 2 and a deduction of 5 the
            // entry drops to -3, and the check below then removes it from the list.
            roleProp.Num -= num;
            if (roleProp.Num <= 0)
                currRole.PropsList.Remove(roleProp);
        }

        #endregion 道具处理相关

        #region 开关相关

        //开关 闭锁 陷阱无
        public static void OpenTheSwitch(OneEvent oneEvent)
        {
            // Param 0 is the switch's gate-object name. A loaded switch is advanced one step
            // through SwitchObjCtr.StepAddUp. Otherwise the saved status is edited, and only when
            // the gate record exists, its Paramet1 reads as true and an IMObjectBase for the name
            // is in map status.
            string objName = oneEvent.GetParamsValue<string>(0);
            GameObject switchObj = GetGeteObj(objName, GateObjectType.Swtich);
            if (switchObj == null)
            {
                EGateObject gObj = LObjectIndex.GetGateObjectByNameAndType(objName, GateObjectType.Swtich);
                if (gObj == null) return;

                bool isOpen = Utility.ToBool(gObj.Paramet1);
                int tag = 0;
                if (!string.IsNullOrEmpty(gObj.Paramet8))
                {
                    // Paramet8 is read as an int, and 0 is used when it is empty.
                    tag = (int)OneParamet.GetParametValue(gObj.Paramet8, "int", 0);
                }
                if (!isOpen) return;
                IMObjectBase imObj = LMapStatus.FindObjectStatus<IMObjectBase>(objName, "");
                if (imObj == null)
                {
                    Debug.Log("没找到开关" + objName);
                    return;
                }
                // The stored Tag is the template value plus one rather than the current saved Tag
                // plus one: Paramet8 "2" gives Tag 3 on every call.
                imObj.Tag = tag + 1;
            }
            else
            {
                switchObj.GetComponent<SwitchObjCtr>().StepAddUp();
            }
        }

        //开关 闭锁 陷阱无
        public static void OpenTheSwitchTo(OneEvent oneEvent)
        {
            // Param 0 is the switch name and param 1 the target step. It works like OpenTheSwitch,
            // except the loaded switch jumps to the step through SwitchObjCtr.Step and the saved
            // status gets Tag = step.
            string name = oneEvent.GetParamsValue<string>(0);
            int step = 1;
            // Whether param 1 is present is judged only by the parameter count; an empty second
            // string is still handed to GetParamsValue<int>.
            if (oneEvent.Params.Count > 1)
            {
                step = oneEvent.GetParamsValue<int>(1);
            }
            GameObject switchObj = GetGeteObj(name, GateObjectType.Swtich);
            if (switchObj == null)
            {
                EGateObject gObj = LObjectIndex.GetGateObjectByNameAndType(name, GateObjectType.Swtich);
                if (gObj == null) return;

                if (!Utility.ToBool(gObj.Paramet1)) return;
                IMObjectBase imObj = LMapStatus.FindObjectStatus<IMObjectBase>(name, "");
                if (imObj == null)
                {
                    Debug.Log("没找到开关" + name);
                    return;
                }
                imObj.Tag = step;
            }
            else
            {
                switchObj.GetComponent<SwitchObjCtr>().Step(step);
            }            
        }

        #endregion 开关相关

        #region 门相关

        //打开门只能打开指定名字的门
        public static void OpenTheDoor(OneEvent oneEvent)
        {
            // Param 0 is the door's gate-object name and param 1 the step, which defaults to 1
            // when there is only one parameter. The result of OpenDoor is ignored here.
            string doorName = oneEvent.GetParamsValue<string>(0);
            int step = 1;
            if (oneEvent.Params.Count > 1)
            {
                step = oneEvent.GetParamsValue<int>(1);
            }
            if (string.IsNullOrEmpty(doorName))
            {
                // With an empty name, the first active DoorObj on the Sender or its children
                // supplies the name. If there is none, OpenDoor gets the empty name, and the
                // lookups inside it find nothing for that name.
                DoorObj doorObj = oneEvent.Sender.GetComponentInChildren<DoorObj>();
                if (doorObj != null)
                {
                    doorName = doorObj.name;
                }
            }
            OpenDoor(doorName, step);
        }

        /// <summary>
        /// Returns true only when the door is loaded and DoorObj.Step runs. The saved-status path
        /// writes the Type and Tag but still returns false, and it also returns false on every
        /// lookup failure. UseKey relies on this result, so a key is only used up on a loaded door.
        /// </summary>
        private static bool OpenDoor(string doorName, int step)
        {
            GameObject doorObj = GetGeteObj(doorName, GateObjectType.Door);
            if (doorObj == null)
            {
                EGateObject eDoor = LObjectIndex.GetGateObjectByNameAndType(doorName, GateObjectType.Door);
                if (eDoor == null) return false;

                if (!Utility.ToBool(eDoor.Paramet1)) return false;
                IMObjectBase imObj = LMapStatus.FindObjectStatus<IMObjectBase>(doorName, "");
                if (imObj == null)
                {
                    Debug.Log("没找到门" + doorName);
                    return false;
                }
                // The Type string is written together with the Tag, so the saved record carries
                // the door type name next to the step it was set to.
                imObj.Type = GateObjectType.Door.ToString();
                imObj.Tag = step;
            }
            else
            {
                doorObj.GetComponent<DoorObj>().Step(step);
                return true;
            }
            return false;
        }

        #endregion 门相关

        #region 演出相关

        //退出演出状态
        public static void EscPlot(OneEvent oneEvent)
        {
            // The optional param 0 defaults to true. Resume(null, true, true) always runs;
            // SetDrama(false) runs after it only when the flag is true.
            bool isFreeze = true;
            if (oneEvent.Params.Count > 0)
            {
                isFreeze = oneEvent.GetParamsValue<bool>(0);
            }
            LGame.Resume(null, true, true);
            if (isFreeze)
            {
                LGame.SetDrama(false);
            }
        }

        // 旁白演出事件
        public static void PlayAnimator(OneEvent oneEvent)
        {
            // Param 0 is the object name and param 1 the clip. The object's AIContorller is
            // disabled first and isn't enabled again here. An AnimatorObj component is preferred;
            // otherwise the Animator is enabled and the clip is played on layer 0 from normalized
            // time 0.
            string objName = oneEvent.GetParamsValue<string>(0);
            string clipName = oneEvent.GetParamsValue<string>(1);

            GameObject npcObj = GameObject.Find(oneEvent.GetParamsValue<string>(0));
            if (npcObj == null)
            {
                Debug.Log("PlayAnimator Can not find Obj " + objName);
                return;
            }
            var ai = npcObj.GetComponent<AIContorller>();
            // This is Unity's bool conversion of a component, which is false both for a missing
            // component and for a destroyed one.
            if (ai)
            {
                ai.enabled = false;
            }
            AnimatorObj animatorObj = npcObj.GetComponent<AnimatorObj>();
            if (animatorObj != null)
            {
                animatorObj.Play(clipName);
            }
            else
            {
                Animator controller = npcObj.GetComponent<Animator>();
                if (controller == null)
                {
                    Debug.Log("PlayAnimator Can not find Animation ctr");
                    return;
                }
                controller.enabled = true;
                controller.Play(clipName, 0, 0);
            }
        }

        // 旁白演出事件
        public static void StoryAction(OneEvent oneEvent)
        {
            // Params: 0 the acting object, 1 the next position, 2 the clip, 3 an optional MoveType
            // name, 4 whether to turn to the target, and 5 auto-standby, which defaults to true
            // when empty. The event ID is passed on so ObjAction can tie the action to this event.
            string actChar = oneEvent.GetParamsValue<string>(0);
            string nextPos = oneEvent.GetParamsValue<string>(1);
            string clipName = oneEvent.GetParamsValue<string>(2);
            MoveType moveType = MoveType.None;
            if (!string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(3)))
            {
                // Enum.Parse matches the enum name exactly, case included, and throws for a name
                // that isn't in MoveType.
                moveType = (MoveType)Enum.Parse(typeof(MoveType), oneEvent.GetParamsValue<string>(3));
            }
            bool isTurnToTarget = oneEvent.GetParamsValue<bool>(4);
            bool autoStandby = true;
            if (!string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(5)))
            {
                autoStandby = oneEvent.GetParamsValue<bool>(5);
            }
            GameObject actCharObj = GameObject.Find(actChar);
            if (actCharObj == null)
            {
                Debug.Log("StoryAction Can not find Obj " + actChar);
                return;
            }

            AIContorller.ObjAction(actCharObj, nextPos, clipName, moveType, oneEvent.ID, isTurnToTarget, autoStandby);
        }

        //旁白演出事件
        public static void StorySay(OneEvent oneEvent)
        {
            // Params: 0 the text, 1 the voice clip, 2 the speaker name. A new empty GameObject is
            // created on every call to host a TextStory, and SayObj points back at that same host.
            string sayContent = oneEvent.GetParamsValue<string>(0);
            string voice = oneEvent.GetParamsValue<string>(1);
            string sayObjName = oneEvent.GetParamsValue<string>(2);

            GameObject sayObj = new GameObject();
            TextStory textStory = sayObj.AddComponent<TextStory>();
            textStory.SayObj = sayObj;
            textStory.SayContent = sayContent;
            textStory.SaySound = voice;
            textStory.SayObjName = sayObjName;
            textStory.OneEventID = oneEvent.ID;
            if (sayObj.GetComponent<AIContorller>() != null) sayObj.GetComponent<AIContorller>().imNPC.SetTalk(true);
        }

        //镜头聚焦 某坐标点
        public static void CameraFocus(OneEvent oneEvent)
        {
            // The camera lookup is inside try, so an exception while getting the gate camera or
            // its component is logged and ends the handler. Param 0 is the point as "x*y*z", for
            // example "1.5*0*-3", which gives (1.5, 0, -3). Param 1 is the focus time and param 2
            // the start delay.
            GamePlayCameraCtr cCtr;
            try
            {
                cCtr = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
            }
            catch
            {
                Debug.Log("Faid to find main camera!");
                return;
            }
            string currenPointStr = oneEvent.GetParamsValue<string>(0);
            float focusTime = oneEvent.GetParamsValue<float>(1);
            float startLazyTime = oneEvent.GetParamsValue<float>(2);

            // A point string with fewer than three '*' parts makes the indexing below throw
            // IndexOutOfRangeException.
            var cPoints = currenPointStr.Split('*');
            var currentPointPos = new Vector3(cPoints[0].ToFloat(), cPoints[1].ToFloat(), cPoints[2].ToFloat());

            cCtr.SetCameraFocus(currentPointPos, focusTime, true, startLazyTime, true);
        }

        // 镜头聚焦 到某个场景对象
        public static void CameraFocusObj(OneEvent oneEvent)
        {
            // Focuses the camera on a scene object found by name in param 0. Param 1 is an "x*y*z"
            // offset, and params 2 and 3 are the focus time and start delay. The target's
            // transform is passed rather than its position.
            GamePlayCameraCtr cCtr;
            try
            {
                cCtr = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
            }
            catch
            {
                Debug.Log("Faid to find main camera!");
                return;
            }
            string focusObj = oneEvent.GetParamsValue<string>(0);
            string posOffsetStr = oneEvent.GetParamsValue<string>(1);
            float focusTime = oneEvent.GetParamsValue<float>(2);
            float startLazyTime = oneEvent.GetParamsValue<float>(3);
            var target = GameObject.Find(focusObj);

            var posOffsets = posOffsetStr.Split('*');
            var posOffset = new Vector3(posOffsets[0].ToFloat(), posOffsets[1].ToFloat(), posOffsets[2].ToFloat());
            cCtr.SetCameraFocus(target.transform, focusTime, posOffset, true, startLazyTime);
        }

        /// <summary>
        /// Param 0 is the task ID, whose rewards are paid out through TaskGetRewards with a new
        /// TaskContext.
        /// </summary>
        public static void HandoverTask(OneEvent oneEvent)
        {
            int taskID = oneEvent.GetParamsValue<int>(0);
            LPlayerTaskStatus.TaskGetRewards(new TaskContext(), taskID);
        }

        #endregion 演出相关

        #region 剧情驱动

        /// <summary>
        /// Param 0 is the story ID and param 1 an optional delay in seconds. BeginStory takes no
        /// argument, so the ID must be written to the shared controller first.
        /// </summary>
        public static void BeginStory(OneEvent oneEvent)
        {
            int storyID = oneEvent.GetParamsValue<int>(0);
            float timer = 0;
            if(oneEvent.Params.Count > 1)
            {
                timer = oneEvent.GetParamsValue<float>(1);
            }

            SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyID;
            if (timer == 0f)
            {
                SharedBattleCtr.GetSharedBattleCtr().BeginStory();
            }
            else
            {
                // MonoBehaviour.Invoke calls the method by its name string after the delay. If
                // another story event writes BeginStoryID during that delay, the delayed call
                // starts the later ID.
                SharedBattleCtr.GetSharedBattleCtr().Invoke("BeginStory", timer);
            }
        }

        #endregion

        #region NPC

        /// <summary>
        /// 改变阵营
        /// </summary>
        public static void ChangeSide(OneEvent oneEvent)
        {
            // Param 0 is the NPC's gate-object name and param 1 a CampType written as an int. Both
            // the AI's InitSideNum and the live RoleStatus.SideNum are set, so the new side covers
            // both values.
            string objName = oneEvent.GetParamsValue<string>(0);
            int sideType = oneEvent.GetParamsValue<int>(1);
            var obj = GetGeteObj(objName, GateObjectType.NPC);
            CharInstanceModel cModel = obj.GetComponent<CharInstanceModel>();
            if (cModel == null)
            {
                Debug.Log("CharInstanceModel Can not find Obj " + objName);
                return;
            }
            obj.GetComponent<AIContorller>().InitSideNum = (CampType)sideType;
            cModel.RoleStatus.SideNum = (CampType)sideType;
        }

        /// <summary>
        /// NPC改变生命
        /// </summary>
        public static void ChangeHP(OneEvent oneEvent)
        {
            // Params: 0 the target name, 1 a flat change, 2 a fraction of max HP, and 3 a flag
            // passed through as isDead. The Sender is passed as the source. The material type is
            // empty, so no hit effect plays on damage.
            string objNpc = oneEvent.GetParamsValue<string>(0);
            float changeValue = oneEvent.GetParamsValue<float>(1);
            float changePer = oneEvent.GetParamsValue<float>(2);
            bool isNoneDead = oneEvent.GetParamsValue<bool>(3);
            GameObject obj = GameObject.Find(objNpc);
            if (obj == null)
            {
                Debug.Log("ChangeHP Can not find Obj " + objNpc);
                return;
            }
            ChangeHP(obj, oneEvent.Sender, changeValue, changePer, "", isNoneDead);
        }

        /// <summary>
        /// 自身改变生命
        /// </summary>
        public static void SelfChangeHP(OneEvent oneEvent)
        {
            // The target comes from OtherPars[0], a runtime object, rather than from a name. Param
            // 2 is the attack material type, which makes damage play a hit effect. The isDead flag
            // is always false.
            GameObject obj = oneEvent.GetOtherParamsValue<GameObject>(0);
            float changeValue = oneEvent.GetParamsValue<float>(0);
            float changePer = oneEvent.GetParamsValue<float>(1);
            string attMaterialType = oneEvent.GetParamsValue<string>(2); ;

            ChangeHP(obj, oneEvent.Sender, changeValue, changePer, attMaterialType, false);
        }

        /// <summary>
        /// Applies an HP change to obj, which must have a CharInstanceModel. Invincible characters
        /// return before anything changes. Healing and damage both go through AddCurHP, with
        /// separate floating-text and effect steps for each.
        /// </summary>
        private static void ChangeHP(GameObject obj, GameObject sender, float changeValue, float changePer,
            string attMaterialType,bool isDead)
        {

            CharInstanceModel charModel = obj.GetComponent<CharInstanceModel>();

            // 无敌时生命不变
            if (charModel.IsHaveCurrentStatus(StatusFuncType.Invincible))
            {
                return;
            }

            // The total is the flat value plus a share of LifeLimit: -10 with -0.05 of a LifeLimit
            // of 400 gives -30.
            changeValue += charModel.RoleStatus.FightAttribute.LifeLimit * changePer;

            // The old HP is kept so the floating text shows the change AddCurHP actually applied
            // rather than the requested amount.
            int sourceHP = charModel.RoleStatus.CurHP;

            // 回血计算上回复增加百分比
            if (changeValue > 0)
            {
                // Heals are raised by the ReplyPropAddPercent value: +30 with 0.2 becomes +36.
                float percent = (float)Status.TriggerStatusByReturnValue(StatusFuncType.ReplyPropAddPercent, charModel.gameObject);
                changeValue += changeValue * percent;

                // The int cast truncates toward zero, so 36.9 heals 36 and a change of -0.5
                // applies nothing.
                charModel.RoleStatus.AddCurHP((int)changeValue);
                SkillEventsAct.HpFace(3, charModel.transform.position, charModel.RoleStatus.CurHP - sourceHP, false, charModel.gameObject);
            }
            else
            {
                charModel.RoleStatus.AddCurHP((int)changeValue);
                // 显示弱点飘字
                SkillEventsAct.HpFace(1, charModel.transform.position, charModel.RoleStatus.CurHP - sourceHP, (charModel.tag == "Player" ? true : false), charModel.gameObject);

                if (!string.IsNullOrEmpty(attMaterialType))
                {
                    charModel.GetComponent<CharCtr>().PlayBeHitNormalTrigerEffect(sender, attMaterialType);
                }
            }

            // Only non-player characters reach this block. A Boss-type role returns here, which
            // also skips the IsDead and CharDead steps at the end.
            if (charModel.tag != "Player")
            {
                if (LObjectIndex.GetRoleByRoleName(charModel.GetComponent<CharCtr>().m_RoleName).Type == CharType.Boss)
                {
                    return;
                }

                float hp = charModel.RoleStatus.CurHP;
                float hpmax = charModel.RoleStatus.FightAttribute.LifeLimit;
                string name = charModel.gameObject.name;
                // The enemy HP bar is only shown while the player has the VisiableEneymeHP status.
                if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.VisiableEneymeHP))
                {
                    SkillEventsAct.EnemyHpUi(hp, hpmax, name, charModel.gameObject);
                }
            }

            // IsDead is overwritten with the caller's flag whatever the HP is, but CharDead only
            // runs when CurHP is exactly 0.
            charModel.RoleStatus.IsDead = isDead;

            if (charModel.RoleStatus.CurHP == 0)
            {
                charModel.GetComponent<CharCtr>().CharDead();
            }
        }

        #endregion NPC

        #region 状态基础

        //吃东西加状态
        public static void AddStatus(OneEvent oneEvent)
        {
            // Param 0 is the status ID and param 1 a custom duration. The status goes on the
            // Sender, or on the current player when there is no Sender, and the target is also its
            // own caster.
            int statusID = oneEvent.GetParamsValue<int>(0);
            float customImpactTimer = oneEvent.GetParamsValue<float>(1);

            // When the event belongs to a status (MasterID > 0), a new status whose template
            // LastTime is over 100000 is recorded as that owner's m_ExtrasStatusID. This only
            // happens if the owner has no extra status yet, so the first one recorded stays.
            if (oneEvent.MasterID > 0)
            {
                CharStatusRes statu = Status.GetStatus(oneEvent.Sender, oneEvent.MasterID);
                ECharStatusModel statusModel = LBase.Get<ECharStatusModel>(statusID);
                if (statu != null && statu.m_ExtrasStatusID == 0 && statusModel != null)
                {
                    if(statusModel.LastTime > 100000f)
                    {
                        statu.m_ExtrasStatusID = statusID;
                    }
                }
            }

            int impactRate = 0;
            // The impact rate comes from OtherPars[1] and stays 0 when fewer than two runtime
            // values are attached.
            if(oneEvent.OtherPars.Count > 1)
            {
                impactRate = oneEvent.GetOtherParamsValue<int>(1);
            }
            if (oneEvent.Sender == null)
            {
                var obj = LPlayerStatus.GetCurrentPlayer();
                Status.AddStatusToChar(obj, obj, statusID, impactRate, 0, customImpactTimer);
            }
            else
            {
                Status.AddStatusToChar(oneEvent.Sender, oneEvent.Sender, statusID, impactRate, 0, customImpactTimer);
            }
        }

        //给玩家加状态
        public static void PlayerAddStatus(OneEvent oneEvent)
        {
            // Adds status param 0 to the current player as its own caster, with an impact rate of
            // 0 and no custom duration. A missing player is skipped.
            int statusID = oneEvent.GetParamsValue<int>(0);
            var obj = LPlayerStatus.GetCurrentPlayer();
            if (obj != null)
            {
                Status.AddStatusToChar(obj, obj, statusID, 0, 0);
            }
        }

        /// <summary>
        ///播放特效添加到指定地方
        /// </summary>
        public static void PlayEffectBindObj(OneEvent oneEvent)
        {
            // Repackages the event's params 1 to 7 into a SkillEventAnalysisInfo and runs it
            // through SkillEventsAct.ExecuteEvent on the object named in param 0. The values are
            // added as typed objects (strings, then floats, then an int) in the order the skill
            // event reads them, so the order and types must stay as they are.
            GameObject obj = GameObject.Find(oneEvent.GetParamsValue<string>(0));

            SkillEventAnalysisInfo skillEventAnalysisInfo = new SkillEventAnalysisInfo();
            skillEventAnalysisInfo.EventType = EventFunctionType.SkillEvent.ToString();
            skillEventAnalysisInfo.EventName = ParmaEventType.PlayEffectBindObj.ToString();

            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<string>(1));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<string>(2));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<string>(3));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(4));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(5));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(6));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<int>(7));
            SkillEventsAct.ExecuteEvent(skillEventAnalysisInfo, null, obj, null, null);
        }

        /// <summary>
        ///播放特效在指定位置
        /// </summary>
        public static void PlayEffectOnPosition(OneEvent oneEvent)
        {
            // Does the same as PlayEffectBindObj for a position-based effect: params 0 to 5 are
            // forwarded in order, and the Sender is the target object.
            SkillEventAnalysisInfo skillEventAnalysisInfo = new SkillEventAnalysisInfo();
            skillEventAnalysisInfo.EventType = EventFunctionType.SkillEvent.ToString();
            skillEventAnalysisInfo.EventName = ParmaEventType.PlayEffectByPos.ToString();

            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<string>(0));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<string>(1));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(2));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(3));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<float>(4));
            skillEventAnalysisInfo.EventParams.Add(oneEvent.GetParamsValue<int>(5));
            SkillEventsAct.ExecuteEvent(skillEventAnalysisInfo, null, oneEvent.Sender, null, null);
        }

        /// <summary>
        /// 播放音效
        /// </summary>    
        public static void PlaySoundEffect(OneEvent oneEvent)
        {
            // Params: 0 the source object, 1 the clip name, 3 to 5 a position, 6 and 7 a volume
            // range that defaults to 1..1, and 8 looping, which defaults to true. Param 2 is never
            // read. Empty slots 6 to 8 count as missing and keep their defaults.
            string soundFrom = oneEvent.GetParamsValue<string>(0); ;
            string name = oneEvent.GetParamsValue<string>(1);                // 音效名称
            float x = oneEvent.GetParamsValue<float>(3);
            float y = oneEvent.GetParamsValue<float>(4);
            float z = oneEvent.GetParamsValue<float>(5);
            float min = 1f;
            if (oneEvent.Params.Count > 6 && !string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(6)))
            {
                min= oneEvent.GetParamsValue<float>(6);
            }
            float max = 1f;
            if(oneEvent.Params.Count > 7 && !string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(7)))
            {
                max = oneEvent.GetParamsValue<float>(7);
            }
            bool isLoop = true;
            if (oneEvent.Params.Count > 8 && !string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(8)))
            {
                isLoop = oneEvent.GetParamsValue<bool>(8);
            }
            // The float overload of Random.Range includes both ends. A range of 0.6..0.9 gives
            // some volume in that band, and the defaults give exactly 1.
            float volume = UnityEngine.Random.Range(min, max);
            var creatObj = GameObject.Find(soundFrom);
            // An exact (0,0,0) position means "play from the source object", so a sound can't be
            // placed at the world origin through coordinates.
            if (x == 0f && y == 0f && z == 0f)
            {
                GameObject soundObj = Sound.PlaySoundEffect(name, creatObj, true, "SoundClips/Scene/", 0, 0, 0, volume,isLoop);
                // In both branches the sound object is then made a child of the sound listener at
                // local (0, 0.5, 0), which sets its final position.
                soundObj.transform.parent = LWeather.GetSoundListener().transform;
                soundObj.transform.localPosition = new Vector3(0, 0.5F, 0);
            }
            else
            {
                var posVector = new Vector3(x, y, z);
                GameObject soundObj = Sound.PlaySoundEffect(name, posVector, true, "SoundClips/Scene/", volume, 0, -1);
                soundObj.transform.parent = LWeather.GetSoundListener().transform;
                soundObj.transform.localPosition = new Vector3(0, 0.5F, 0);
            }
        }

        //物件爆炸
        public static void ObjectExplode(OneEvent oneEvent)
        {
            // Param 0 is the object, which needs a FracturedObject. Params 1 and 2 go to Explode
            // after the object's position, in the same two argument slots that ObjectMove fills
            // with explosive power and radius.
            string objName = oneEvent.GetParamsValue<string>(0);
            float posX = oneEvent.GetParamsValue<float>(1);
            float posY = oneEvent.GetParamsValue<float>(2);

            GameObject obj = GameObject.Find(objName);
            FracturedObject fra = obj.GetComponent<FracturedObject>();
            fra.Explode(obj.transform.position, posX, posY, true, true, true, true);
        }

        //物件移动改变动作
        public static void ObjectMove(OneEvent oneEvent)
        {
            // Tweens the named object to param 2, an "x*y*z" local position, over param 3 seconds.
            // Param 1 must exactly match a DOTween Ease name such as "OutQuad", or Enum.Parse
            // throws.
            string objName = oneEvent.GetParamsValue<string>(0);
            string moveAct = oneEvent.GetParamsValue<string>(1);
            string posArr = oneEvent.GetParamsValue<string>(2);
            float time = oneEvent.GetParamsValue<float>(3);
            Vector3 pos = new Vector3(posArr.Split('*')[0].ToFloat(), posArr.Split('*')[1].ToFloat(), posArr.Split('*')[2].ToFloat());
            float explosivePower = oneEvent.GetParamsValue<float>(4);
            float explosiveRadius = oneEvent.GetParamsValue<float>(5);
            GameObject obj = GameObject.Find(objName);
            // DOLocalMove moves localPosition, so the target is relative to the object's parent.
            // The completion callback explodes and destroys the object only if it has a
            // FracturedObject; otherwise the object just stays at the target.
            obj.transform.DOLocalMove(pos, time, false).SetEase((Ease)Enum.Parse(typeof(Ease), moveAct)).OnComplete(
                () =>
                {
                    FracturedObject fra = obj.GetComponent<FracturedObject>();
                    if (fra != null)
                    {
                        fra.Explode(obj.transform.position, explosivePower, explosiveRadius, true, true, true, true);
                        Utility.Destroy(obj);
                    }
            });
        }

        //天气改变
        public static void SetWeather(OneEvent oneEvent)
        {
        }

        public static void OpenStore(OneEvent oneEvent)
        {
            GameObject.Find("StoreUI(Clone)");
        }

        /// <summary>
        /// boss谈话
        /// </summary>      
        public static void ShowBoss(OneEvent oneEvent)
        {

        }
        public static void OpenFormulaStore(OneEvent oneEvent)
        {
        }

        /// <summary>
        ///强制播指定动作
        /// </summary>   
        public static void ForcePlayMotion(OneEvent oneEvent)
        {
            // Params: 0 the object, 1 the motion, 2 the time, and 3 auto-standby, which defaults
            // to true. The order matters: the AI is put into its forced state, the standby timeout
            // is turned off, the running skill is ended, and only then is the motion played. The
            // callback returns to standby only when the flag is set.
            string act = oneEvent.GetParamsValue<string>(0);
            string moveAct = oneEvent.GetParamsValue<string>(1);
            float time = oneEvent.GetParamsValue<float>(2);
            bool autoToStandBy = true;
            if(oneEvent.Params.Count > 3 && !string.IsNullOrEmpty(oneEvent.Params[3]))
            {
                autoToStandBy = oneEvent.GetParamsValue<bool>(3);
            }

            GameObject obj = GameObject.Find(act);
            if(obj == null)
            {
                Debug.Log("can not find obj " + act);
                return;
            }
            CharCtr ctr = obj.GetComponent<CharCtr>();
            if(ctr == null)
            {
                Debug.Log("can not find CharCtr ");
                return;
            }

            if (obj.GetComponent<AIContorller>() != null)
            {
                obj.GetComponent<AIContorller>().SetForcePlayMotionState();
            }
            ctr.GetCharStateParams().TimeOutPlayStandBy = false;
            obj.GetComponent<CharSkillCtr>().OnSkillEnds();
            ctr.ForcePlayMotion(moveAct, time, () =>
            {
                if (autoToStandBy)
                {
                    ctr.PlayStandBy();
                }
            });

        }

        /// <summary>
        ///解除强制播抬动作
        /// </summary>   
        public static void CancelForcePlayMotion(OneEvent oneEvent)
        {
            // Only the AI's forced state is cleared here; the standby timeout and the current
            // animation are left as ForcePlayMotion set them.
            string act = oneEvent.GetParamsValue<string>(0);
            GameObject obj = GameObject.Find(act);
            if (obj == null)
            {
                Debug.Log("can not find obj " + act);
                return;
            }
            if(obj.GetComponent<AIContorller>() != null)
            {
                obj.GetComponent<AIContorller>().CancelForcePlayMotionState();
            }
        }

        /// <summary>
        ///开锁 按键
        /// </summary>     
        public static void OpenLock(OneEvent oneEvent)
        {
        }

        /// <summary>
        ///开锁 密码
        /// </summary>     
        public static void OpenCodeLock(OneEvent oneEvent)
        {
        }

        // 场景对象坐标移动
        /// <summary>
        ///移动 
        /// </summary>     
        public static void ObjectPosition(OneEvent oneEvent)
        {
            // Looks the object up in the current gate's allObjList first and falls back to
            // GameObject.Find. The target is the position of the object named in param 2, or the
            // "x*y*z" in param 1 when param 2 is empty.
            string objName = oneEvent.GetParamsValue<string>(0);
            string originVec3f = oneEvent.GetParamsValue<string>(1);
            string targetObj = oneEvent.GetParamsValue<string>(2);
            Dictionary<string, GameObject> objList = LMapStatus.GetCurrentGateController().allObjList;
            GameObject obj = null;
            if (!objList.ContainsKey(objName))
            {
                obj = GameObject.Find(objName);
                if (obj == null)
                {
                    Debug.Log("not find obj:" + objName);
                    return;
                }
            }
            else
            {
                obj = objList[objName];
            }
            Vector3 targetPosVec3 = Vector3.zero;
            if (string.IsNullOrEmpty(targetObj))
            {
                targetPosVec3 = new Vector3(originVec3f.Split('*')[0].ToFloat(),
                        originVec3f.Split('*')[1].ToFloat(), originVec3f.Split('*')[2].ToFloat());
            }
            else
            {
                GameObject targetGameObject = GameObject.Find(targetObj);
                if(targetGameObject != null)
                {
                    targetPosVec3 = targetGameObject.transform.position;
                }
                else
                {
                    // When the target object isn't found, targetPosVec3 keeps Vector3.zero, and
                    // the object is moved to the world origin below.
                    Debug.Log("not find target obj:" + targetObj);
                }
            }
            obj.transform.position = targetPosVec3;
            // The gate controller's UpdateActiveObjects is called right after the move.
            LMapStatus.GetCurrentGateController().UpdateActiveObjects();
        }

        // 场景对象y轴方向转动
        /// <summary>
        ///转动
        /// </summary>     
        public static void ObjectRotating(OneEvent oneEvent)
        {
            // Only objects registered in allObjList can be rotated; there is no Find fallback.
            // Param 1 sets localEulerAngles absolutely in degrees: "0*90*0" faces 90° around Y
            // whatever the previous rotation was.
            string objName = oneEvent.GetParamsValue<string>(0);
            string originVec3f = oneEvent.GetParamsValue<string>(1);
            Dictionary<string, GameObject> objList = LMapStatus.GetCurrentGateController().allObjList;
            if (!objList.ContainsKey(objName))
            {
                Debug.Log("not find obj:" + objName);
                return;
            }
            GameObject obj = objList[objName];
            Vector3 targetVec3 = new Vector3(originVec3f.Split('*')[0].ToFloat(),
                originVec3f.Split('*')[1].ToFloat(), originVec3f.Split('*')[2].ToFloat());
            obj.transform.localEulerAngles = targetVec3;
        }

        /// <summary>
        /// 强制玩家返回某处
        /// </summary>      
        public static void PlayerBack(OneEvent oneEvent)
        {
            // Param 0 is the "x*y*z" position and param 1 a delay. The coroutine runs on the
            // player's CharCtr, so it stops if that object is disabled or destroyed before the
            // delay ends.
            string posArr = oneEvent.GetParamsValue<string>(0);                          
            Vector3 pos = new Vector3(posArr.Split('*')[0].ToFloat(), posArr.Split('*')[1].ToFloat(), posArr.Split('*')[2].ToFloat());
            float lazyTime = oneEvent.GetParamsValue<float>(1);
            GameObject currentPlayer = LPlayerStatus.GetCurrentPlayer();
            currentPlayer.GetComponent<CharCtr>().StartCoroutine(PlayerBackTo(currentPlayer, pos, lazyTime));
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a paused or slowed timescale stretches the wait.
        /// The position is written as localPosition, which is relative to the player's parent.
        /// </summary>
        public static IEnumerator PlayerBackTo(GameObject obj,Vector3 position,float lazyTime)
        {
            yield return new WaitForSeconds(lazyTime);
            obj.transform.localPosition = position;
        }

        //核平
        public static void LaunchMissile(OneEvent oneEvent)
        {
            // The spawn call needs a CharCtr owner. When the Sender has none, a shared
            // "LaunchMissileShareChar" object is reused or, on first use, created with a static
            // CharCtr built from role template 8 and initialised through InitRoleData. Later calls
            // find it by name.
            GameObject charObj = null;
            if(oneEvent.Sender.GetComponent<CharCtr>() == null)
            {
                charObj = GameObject.Find("LaunchMissileShareChar");
                if(charObj == null)
                {
                    charObj = new GameObject();
                    charObj.layer = 8;
                    charObj.name = "LaunchMissileShareChar";
                    var roleTemplate = LBase.Get<ERole>(8);
                    var ctr = charObj.AddComponent<CharCtr>();
                    ctr.m_RoleName = roleTemplate.RoleName;
                    ctr.IsStatic = true;
                    LPlayerStatus.InitRoleData(charObj, 1);
                }
            }
            else
            {
                charObj = oneEvent.Sender;
            }

            // The spawn parameters are "childnode" followed by every raw event parameter in order,
            // so the event's parameter list is forwarded unchanged after that first entry.
            var param = new SkillEventAnalysisInfo();
            param.EventParams.Add("childnode");
            oneEvent.Params.ForEach(p=>
            {
                param.EventParams.Add(p);
            });

            LGameObjectManager.CreatObjectMultiple(
                charObj, oneEvent.Sender, param, charObj.GetComponent<CharCtr>());
        }

        /// <summary>
        /// Changes the Sender's energy by a flat value plus a share of EnergyLimit. Param 2 is an
        /// optional effect name and param 3 optional attach nodes, both passed to PlayEffect at the
        /// end.
        /// </summary>
        public static void SelfChangeMP(OneEvent oneEvent)
        {
            CharInstanceModel charModel = oneEvent.Sender.GetComponent<CharInstanceModel>();
            float chanageValue = oneEvent.GetParamsValue<float>(0);
            float changePer = oneEvent.GetParamsValue<float>(1);
            string effectObjName = null;
            if (oneEvent.Params.Count > 2)
            {
                effectObjName = oneEvent.GetParamsValue<string>(2);
            }
            string effectName = null;
            if (oneEvent.Params.Count > 3)
            {
                effectName = oneEvent.GetParamsValue<string>(3);
            }

            chanageValue += charModel.RoleStatus.FightAttribute.EnergyLimit * changePer;
            if (chanageValue > 0)
            {
                // Positive changes are raised by ReplyPropAddPercent the same way as HP heals in
                // ChangeHP.
                float percent = (float)Status.TriggerStatusByReturnValue(StatusFuncType.ReplyPropAddPercent, oneEvent.Sender);
                chanageValue += chanageValue * percent;
            }
            if (charModel != null)
            {
                //只有道具或者技能的状态不影响
                if (oneEvent.MasterID > 0)
                {
                    CharStatusRes status = Status.GetStatus(oneEvent.Sender, oneEvent.MasterID);
                    // Conversion applies when the owning status was not cast by a skill and has no
                    // HitTagger function, or when the event comes from a prop. The isPropEvent
                    // check sits inside the MasterID > 0 block, so a prop event without an owner
                    // status never converts.
                    if ((status != null && status.CasterSkillID == 0 && !Status.IsHaveCurStatusFunc(StatusFuncType.HitTagger, status)) || oneEvent.isPropEvent)
                    {
                        if (charModel.IsHaveCurrentStatus(StatusFuncType.ERChangeIntoLR))
                        {
                            // With ERChangeIntoLR, the energy goes to HP instead. A positive
                            // status value replaces the amount entirely, and the return skips the
                            // MP change and the effect.
                            float percent = (float)Status.TriggerStatusByReturnValue(StatusFuncType.ERChangeIntoLR, oneEvent.Sender);
                            if (percent > 0)
                            {
                                chanageValue = percent;
                            }
                            charModel.RoleStatus.AddCurHP((int)chanageValue);
                            SkillEventsAct.HpFace(3, oneEvent.Sender.transform.position, (int)chanageValue, false, charModel.gameObject);
                            return;
                        }
                    }
                }
                // MP is clamped to [0, EnergyLimit]: 80 + 50 with a limit of 100 ends at 100, and
                // 10 - 30 ends at 0.
                charModel.RoleStatus.CurMP += chanageValue;
                charModel.RoleStatus.CurMP = Mathf.Min((float)charModel.RoleStatus.CurMP, charModel.RoleStatus.FightAttribute.EnergyLimit);
                charModel.RoleStatus.CurMP = Mathf.Max((float)charModel.RoleStatus.CurMP, 0);

                PlayEffect(oneEvent.Sender, effectObjName, effectName);
            }
        }

        #endregion 状态基础

        #region 玩家

        /// <summary>
        /// 更改玩家移动方式
        /// </summary>  
        public static void ChangePlayerMoveType(OneEvent oneEvent)
        {
            // Param 0 is a MoveType name. Walk sets the player's m_IsWalk flag, and every other
            // type clears it.
            var obj = LPlayerStatus.GetCurrentPlayer();
            var changeType = oneEvent.GetParamsValue<string>(0);
            var moveType = (MoveType)Enum.Parse(typeof(MoveType), changeType);
            if (moveType == MoveType.Walk)
            {
                obj.GetComponent<CharCtr>().GetCharStateParams().m_IsWalk = true;
            }
            else
            {
                obj.GetComponent<CharCtr>().GetCharStateParams().m_IsWalk = false;
            }
        }
        #endregion

        //解除剧情中移动牵制
        public static void CancelAllHandControl(OneEvent oneEvent)
        {
            // A player without an AIContorller is returned to standby through its CharCtr. Then
            // every active AIContorller in the scene, a player's included, gets
            // CancelHandControl(true).
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player.GetComponent<AIContorller>() == null && player.GetComponent<CharCtr>() != null)
            {
                player.GetComponent<CharCtr>().PlayStandBy();
            }
            foreach (AIContorller ai in UnityEngine.Object.FindObjectsOfType<AIContorller>())
            {
                ai.CancelHandControl(true);
            }
        }

        //震屏
        public static void ScreenShake(OneEvent oneEvent)
        {
            // Params are the shake time, power, maximum length and cycle. Only a missing
            // GamePlayCameraCtr is caught here, not a missing gate camera.
            GamePlayCameraCtr mainCamera = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
            if (mainCamera == null)
            {
                Debug.Log("MainCamera does not have a CameraCtr Component!");
                return;
            }
            float shakeTime = oneEvent.GetParamsValue<float>(0);
            float shakePower = oneEvent.GetParamsValue<float>(1);
            float shakeMaxLen = oneEvent.GetParamsValue<float>(2);
            float shakeCycle = oneEvent.GetParamsValue<float>(3);
            mainCamera.SetCameraShake(shakeTime, shakePower, shakeMaxLen, shakeCycle);
        }

        //径向模糊
        public static void RadialBlur(OneEvent oneEvent)
        {
            // Params are the maximum blur strength, spread, duration and transition time, all
            // passed to the shared battle controller.
            SharedBattleCtr sharedBattleCtr = SharedBattleCtr.GetSharedBattleCtr();
            if(sharedBattleCtr == null)
            {
                Debug.Log("Find SharedBattleCtr Failed!");
                return;
            }
            float maxBlurStrength = oneEvent.GetParamsValue<float>(0);
            float spread = oneEvent.GetParamsValue<float>(1);
            float lastTime = oneEvent.GetParamsValue<float>(2);
            float changeTime = oneEvent.GetParamsValue<float>(3);
            sharedBattleCtr.RadialBlur(maxBlurStrength, spread, lastTime, changeTime);
        }

        //障碍物开关
        public static void ObstacleTrigger(OneEvent oneEvent)
        {
            // Calls Trigger on the ObstacleTrigger component of the object named in param 0.
            string objName = oneEvent.GetParamsValue<string>(0);
            GameObject obj = GameObject.Find(objName);
            if(obj == null)
            {
                Debug.Log("ObstacleTrigger event not find " + objName);
                return;
            }
            obj.GetComponent<ObstacleTrigger>().Trigger();
        }

        /// <summary>
        ///通过事件调用技能 触发剧情 敌方不能QE
        /// </summary>      
        public static void SkillEventTrigger(OneEvent oneEvent)
        {
            // Param 0 is a skill clip name, and an empty name does nothing. The skill runs through
            // LCharSkillExecutor for the Sender unless IsCoolingTimeOfNoMotionTime reports the
            // clip as cooling.
            string clipName = oneEvent.GetParamsValue<string>(0);
            if (string.IsNullOrEmpty(clipName))
            {
                return;
            }
            string skillRoleName =  LPlayerStatus.GetSkillRelatedRoleName(oneEvent.Sender.GetComponent<CharCtr>().m_RoleName);
            // The Sender counts as the player when its object name equals CurrentPlayer. For the
            // player, a QE-replica skill only goes ahead while BreakSkillName is set.
            if (oneEvent.Sender.name == LPlayerStatus.CurrentPlayer)
            {
                ESkills skill = LObjectIndex.GetSkillByClipName(clipName);
                if(skill != null && skill.IsQEReplisome)//QE技能不能获得主角的控制权
                {
                    if(string.IsNullOrEmpty(oneEvent.Sender.GetComponent<CharCtr>().GetCharStateParams().BreakSkillName))
                    {
                        return;
                    }
                }
            }
            if (!oneEvent.Sender.GetComponent<CharInstanceModel>().IsCoolingTimeOfNoMotionTime(clipName))
            {
                int motionIndex = 1;
                if(oneEvent.OtherPars.Count > 0)
                {
                    // The motion index comes from OtherPars[0] and defaults to 1 when there are no
                    // runtime values.
                    motionIndex = oneEvent.GetOtherParamsValue<int>(0);
                }
                LCharSkillExecutor.Executor(oneEvent.Sender.GetComponent<CharActionCallBacks>(),
                    oneEvent.Sender.GetComponent<CharCtr>().m_RoleName, clipName, 0, motionIndex);
            }
        }
        //等待移动进行剧情
        /// <summary>
        /// Walks an object to "x*y*z" as StoryAction does (0 object, 1 target, 2 MoveType, may be
        /// empty), then begins story 3 once the move has ended.
        /// </summary>
        public static void BeginStoryAfterMove(OneEvent oneEvent)
        {
            string actChar = oneEvent.GetParamsValue<string>(0);
            string target = oneEvent.GetParamsValue<string>(1);
            MoveType moveType = MoveType.None;
            if (!string.IsNullOrEmpty(oneEvent.GetParamsValue<string>(2)))
            {
                moveType = (MoveType)Enum.Parse(typeof(MoveType), oneEvent.GetParamsValue<string>(2));
            }
            int storyID = oneEvent.GetParamsValue<int>(3);
            GameObject obj = GameObject.Find(actChar);
            if (obj == null)
            {
                Debug.Log("BeginStoryAfterMove Can not find Obj " + actChar);
                return;
            }
            // Unlike StoryAction, the fixed "WalkTo" goes in the second argument and the target in
            // the third. The story ID is written in the callback when the move ends, so another
            // story event during the walk doesn't change which story starts.
            AIContorller.ObjAction(obj, "WalkTo", target, moveType, oneEvent.ID, false, true, () =>
            {
                SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyID;
                SharedBattleCtr.GetSharedBattleCtr().BeginStory();
            });
        }
        /// <summary>
        /// Param 0 is passed to the camera controller's Play; nothing happens if the gate camera
        /// has no GamePlayCameraCtr.
        /// </summary>
        public static void CameraPlay(OneEvent oneEvent)
        {
            string player = oneEvent.GetParamsValue<string>(0);
            if (LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>() != null)
            {
                LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().Play(player);
            }
        }
        /// <summary>
        /// Stops what CameraPlay started through CancelAnimatorPlay, with the same component check.
        /// </summary>
        public static void CancelCameraPlay(OneEvent oneEvent)
        {
            if (LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>() != null)
            {
                LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().CancelAnimatorPlay();
            }
        }


        /// <summary>
        /// Param 0 caps how many '|' segments are used, and param 1 is the drop string. The Sender
        /// is where drops appear, and the returned totals are discarded.
        /// </summary>
        public static void TreasureBox(OneEvent oneEvent)
        {
            int maxNum = oneEvent.GetParamsValue<int>(0);

            //格式"id*几率|||||存活时间-id*几率|||||存活时间...|宝箱掉落几率...|宝箱掉落几率...."              
            string dropInfo = oneEvent.GetParamsValue<string>(1);
            OpenTreasureBox(oneEvent.Sender, maxNum, dropInfo);
        }

        /// <summary>
        /// Spawns drops from one or more drop models and returns the combined prop counts. A string
        /// without '|' is a single model. Otherwise the segments are handled in order, up to
        /// maxNum: "A|B|C" with maxNum 5 is clamped to 3, and with maxNum 2 only A and B drop. A
        /// maxNum of 0 or less drops nothing and returns an empty dictionary.
        /// </summary>
        public static Dictionary<int, int> OpenTreasureBox(GameObject obj, int maxNum,string dropInfo)
        {
            Dictionary<int, int> dropList = new Dictionary<int, int>();
            if (dropInfo.Contains("|"))
            {
                string[] info = dropInfo.Split('|');
                if (maxNum > info.Length)
                {
                    maxNum = info.Length;
                }
                for (int i = 0; i < maxNum; i++)
                {
                    string segment = info[i];
                    if (i == 0)
                    {
                        // The first segment's dictionary becomes the result, and later segments
                        // are merged into that same instance.
                        dropList = LPlayerStatus.OneModelDropProps(segment);
                        LPlayerStatus.CreatDropProps(obj, dropList, true, segment);
                    }
                    else
                    {
                        Dictionary<int, int> segmentDrops = LPlayerStatus.OneModelDropProps(segment);
                        foreach (var propDrop in segmentDrops)
                        {
                            // Each segment is still spawned on its own, but the totals add up by
                            // prop ID: A {7:1} plus B {7:2, 9:1} returns {7:3, 9:1}.
                            if (dropList.ContainsKey(propDrop.Key))
                            {
                                dropList[propDrop.Key] += propDrop.Value;
                            }
                            else
                            {
                                dropList.Add(propDrop.Key, propDrop.Value);
                            }
                        }
                        LPlayerStatus.CreatDropProps(obj, segmentDrops, true, segment);
                    }
                }
            }
            else
            {
                dropList = LPlayerStatus.OneModelDropProps(dropInfo);
                LPlayerStatus.CreatDropProps(obj, dropList, true, dropInfo);
            }
            return dropList;
        }

        #region 商店相关

        public static void QESwitch(OneEvent oneEvent)
        {
            // The player object is found by the CurrentPlayer name, and nothing changes when it
            // isn't active in the scene.
            var obj = GameObject.Find(LPlayerStatus.CurrentPlayer);
            if (obj == null) return;

            obj.GetComponent<CharInstanceModel>().RoleStatus.CanExcutorQE = true;
        }

        public static void BuyBuffer(OneEvent oneEvent)
        {
            var obj = GameObject.Find(LPlayerStatus.CurrentPlayer);
            if (obj == null) return;

            // Params are the status ID and its cost. Gold is reduced and the status added only
            // when isHaveStatus(bufferID) returns true; otherwise nothing happens.
            int bufferID = oneEvent.GetParamsValue<int>(0);
            int cost = oneEvent.GetParamsValue<int>(1);
            if (LPlayerStatus.isHaveStatus(bufferID))
            {             
                LPlayerStatus.ChangeGold(-cost);
                Status.AddStatusToChar(obj, obj, bufferID, 0, 0);
            }                
        }

        #endregion

        /// <summary>
        /// 机器狗获得道具的动画播放
        /// </summary>
        public static void PlayRobotBallAnimation(OneEvent oneEvent)
        {
            // Loads "Prefabs/Other/Alpha/" plus param 0, spawns it under that name at unit scale,
            // and places it at the prefab's stored position, or at the robot ball when there is
            // one.
            string objName = oneEvent.GetParamsValue<string>(0);
            GameObject animationPrefab = RENNETIXResource.Load("Prefabs/Other/Alpha/" + objName) as GameObject;
            if (animationPrefab == null)
            {
                Debug.Log("Find  Animation failed :" + objName);
                return;
            }

            GameObject animationObj = GameObject.Instantiate(animationPrefab);
            animationObj.name = objName;
            animationObj.transform.localScale = Vector3.one;
            animationObj.transform.position = animationPrefab.transform.position;   
            GameObject robotBallObj = LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().GetRobotBall();
            if(robotBallObj != null)
            {
                // The robot ball is hidden while the animation plays. The completion callback
                // brings it back through ActiveRobotBall(true, animationObj), so the prefab must
                // carry an AutoAnimatorCtr.
                robotBallObj.SetActive(false);
                animationObj.transform.position = robotBallObj.transform.position;
            }
            //到达目标位置
            animationObj.GetComponent<AutoAnimatorCtr>().OnCompleated = () =>
            {
                LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().ActiveRobotBall(true, animationObj);
            }; 
            
            return;
        }

        public static void OpenSaveGame(OneEvent oneEvent)
        {
            TaskCtr.OpenSaveGame();
        }

        //传送 指定位置
        public static void WarpGate(OneEvent oneEvent)
        {
            // Params: 0 the gate ID, 1 the spawn position parsed as a "vector3" (zero when it
            // can't be read), 2 whether to close the black screen, 3 whether to warp to a point
            // (default false), and 5 a warp action name.
            int targetGateID = oneEvent.GetParamsValue<int>(0);
            Vector3 targetPlayerPos = (Vector3)OneParamet.GetParametValue(oneEvent.GetParamsValue<string>(1), "vector3", Vector3.zero);
            bool closeBlackScreen = oneEvent.GetParamsValue<bool>(2);
            bool isPointOfWarp = false;
            if(oneEvent.Params.Count > 3)
            {
                isPointOfWarp = oneEvent.GetParamsValue<bool>(3);
            }
            oneEvent.GetParamsValue<string>(4);
            // The action name is stored in LMapStatus before WarpGateStart is called, so it is
            // already set when the warp begins.
            LMapStatus.WarpActionName = oneEvent.GetParamsValue<string>(5);

            var player = LPlayerStatus.GetCurrentPlayer();
            var playerComponent = player.GetComponent<CharInstanceModel>();
           
            LMapStatus.WarpGateStart(targetGateID, targetPlayerPos, closeBlackScreen, isPointOfWarp, null, null);
        }

        //播放背景音乐
        public static void PlayBackGroundMusic(OneEvent oneEvent)
        {
            // Param 0 is the music name and param 1 the delay, both passed straight to Sound.
            string music = oneEvent.GetParamsValue<string>(0);
            float delay = oneEvent.GetParamsValue<float>(1);
            Sound.PlayBackGroundMusic(music, delay);
        }

        //镜头偏移-0没，高度，宽度（-1靠左，0不偏移,1靠右）
        public static void CameraMiddleOffset(OneEvent oneEvent)
        {
            // The offset is parsed the same way as WarpGate's position, so an unreadable string
            // gives Vector3.zero.
            Vector3 playerOffset = (Vector3)OneParamet.GetParametValue(oneEvent.GetParamsValue<string>(0), "vector3", Vector3.zero);
            LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().SetMiddleOffset(playerOffset);
        }

        /// <summary>
        /// 获得金币
        /// </summary> 
        public static void GetGold(OneEvent oneEvent)
        {
            // Param 0 can be negative. The label is the localized "item_1" text, followed by "+"
            // only for positive amounts and then the number and "##". So 50 shows "+50", -20 shows
            // "-20" (int formatting supplies the sign), and 0 shows "0".
            var gold = oneEvent.GetParamsValue<int>(0);
            LPlayerStatus.ChangeGold(gold);

            var tagName = LLanguageInfo.GetValue("item_1");
            if (gold > 0)
            {
                tagName += "+";
            }
            ShowPickPropTag(tagName + gold+"##", null);
        }

        /// <summary>
        /// 进入黑屏状态 -true进入 false退出 -淡入淡出时间,持续黑屏流程
        /// </summary> 
        public static void BlackScreen(OneEvent oneEvent)
        {
            // Param 0 is the fade time. The message in param 2 is shown only when param 1 is true;
            // otherwise the window gets a null message.
            float time = oneEvent.GetParamsValue<float>(0);
            string msg = null;
            if (oneEvent.Params.Count > 1 && oneEvent.GetParamsValue<bool>(1))
            {
                msg = oneEvent.GetParamsValue<string>(2);
            }
            if(oneEvent.Params.Count > 3)
            {
                bool check = oneEvent.GetParamsValue<bool>(3);
            }
            AppUI.GetWindow<SceneTransitionWindow>( "").Show(time,null,null,false,msg);
        }

        //进入教学状态
        public static void PlayerTeachData(OneEvent oneEvent)
        {
            // Params are the defence duration, a conditions string and a damage count, passed in
            // that order to TeachBegin.
            int defenceDuration = oneEvent.GetParamsValue<int>(0);
            string conditions = oneEvent.GetParamsValue<string>(1);
            int damageCount = oneEvent.GetParamsValue<int>(2);
            LTeachGate.Instance.TeachBegin(
                defenceDuration,
                conditions,
                damageCount);
        }

        //进入教学状态
        public static void PlayerBeforeTeachData(OneEvent oneEvent)
        {
            // Ends the teaching state started by PlayerTeachData.
            LTeachGate.Instance.TeachEnd();
        }


        //开灯事件 不能跳过播放动画
        public static void TurnOnLight(OneEvent oneEvent)
        {
            // The switch-on sound plays only when passive skill 30 isn't already held, so a
            // repeated call is silent. The skill is removed and then added again either way.
            if (!LPlayerStatus.GetCurrentPlayerStatus().PassiveSkillsList.Contains(30))
            {
                Sound.PlayUISoundClip("AlphaOpenLight", 0.0F, "SoundClips/");
            }
            LPlayerStatus.RemovePassiveSkills(30);
            LPlayerStatus.AddPassiveSkills(30, 0);
        }

        //关灯事件 不能跳过播放动画
        public static void TurnOffLight(OneEvent oneEvent)
        {
            // The switch-off sound plays only when passive skill 30 is held, and the removal runs
            // either way.
            if (LPlayerStatus.GetCurrentPlayerStatus().PassiveSkillsList.Contains(30))
            {
                Sound.PlayUISoundClip("AlphaCloseLight", 0.0F, "SoundClips/");
            }

            LPlayerStatus.RemovePassiveSkills(30);
        }

        //显示机器狗 弹出机器狗介绍，手动关闭
        public static void ShowRobot(OneEvent oneEvent)
        {
            // Shows the robot ball through the player's PlayerController.
            LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().ActiveRobotBall(true);
        }

        //关闭机甲
        public static void CloseRobot(OneEvent oneEvent)
        {
            // Hides the robot ball again; ShowRobot is its counterpart.
            LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().ActiveRobotBall(false);
        }

        //清空状态对玩家
        public static void ClearStatus(OneEvent oneEvent)
        {
            // Every status whose model is not a buff has its remaining time set to 0 in place;
            // nothing is removed from the list here, and buffs are left as they are.
            string text = oneEvent.GetParamsValue<string>(0);
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player == null) return;

            //CharStatusList 清空
            CharInstanceModel character = player.GetComponent<CharInstanceModel>();
            if (character != null)
            {
                for (int i = 0; i < character.m_CharStatusResList.Count; i++)
                {
                    var cStatus = character.m_CharStatusResList[i];
                    if (!cStatus.GetModel().isBuff)
                    {
                        cStatus.m_CurLastTime = 0;
                    }
                }
            }            
        }

        /// <summary>
        /// 修改专精值
        /// </summary> 
        public static void ChangeMastery(OneEvent oneEvent)
        {
            // Positive amounts show the gain text and negative ones the loss text, which already
            // contains the minus sign from num. Zero changes nothing visible.
            int num = oneEvent.GetParamsValue<int>(0);
            LPlayerStatus.ChangeMastery(num);
            if(num > 0)
            {
                ShowPickPropTag("得到专精点" +num+"##", null);           
            }
            else if(num < 0)
            {
                ShowPickPropTag("失去专精点 " + num + "##", null);
            }
        }

        /// <summary>
        /// 设置互动冷却时间
        /// </summary> 
        public static void SetInteractionCooling(OneEvent oneEvent)
        {
            // Param 0 is the object name, param 1 a CharInteractionType name (exact match or
            // Enum.Parse throws), and param 2 the cooldown.
            string name = oneEvent.GetParamsValue<string>(0);
            CharInteractionType type = (CharInteractionType)Enum.Parse(typeof(CharInteractionType), oneEvent.GetParamsValue<string>(1));
            float cooling = oneEvent.GetParamsValue<float>(2);
            LPlayerStatus.SetInteractionCooling(name, type, cooling);
        }

        /// <summary>
        /// 购买
        /// </summary> 
        public static void BuyItem(OneEvent oneEvent)
        {
            // Only chooses a branch; no gold is taken here. Gold equal to the cost counts as
            // affordable (100 against 100 runs the success events). Every EOtherGameEvent row
            // whose OwnerID matches the chosen ID runs with the same Sender.
            int cost = oneEvent.GetParamsValue<int>(0);
            int successID = oneEvent.GetParamsValue<int>(1);
            int failID = oneEvent.GetParamsValue<int>(2);
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player == null)
            {
                return;
            }
            var character = player.GetComponent<CharInstanceModel>();
            if (character.RoleStatus.Gold >= cost)
            {
                EventManager.ExcuteAllEvent(LBase.ListAll<EOtherGameEvent>().Where(e => e.OwnerID == successID).ToList(), oneEvent.Sender);
            }
            else
            {
                EventManager.ExcuteAllEvent(LBase.ListAll<EOtherGameEvent>().Where(e => e.OwnerID == failID).ToList(), oneEvent.Sender);
            }    
        }

        /// <summary>
        /// 错误提示
        /// </summary> 
        public static void ErrorTips(OneEvent oneEvent)
        {
            // Shows param 0 as an error tip through LPlayerStatus.
            string msg = oneEvent.GetParamsValue<string>(0);
            LPlayerStatus.ShowErrorTip(msg);
        }

        /// <summary>
        /// 清理冷却时间
        /// </summary> 
        public static void ClearSkillCoolingTime(OneEvent oneEvent)
        {
            // Only the first SkillCast with this SkillID is reset, because the loop breaks there;
            // later duplicates keep their cooldown.
            int skillID = oneEvent.GetParamsValue<int>(0);
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player == null)
            {
                return;
            }
            var skillList = player.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList;
            foreach(var skillCast in skillList)
            {
                if(skillCast.SkillID == skillID)
                {
                    skillCast.CurrentCoolingTime = 0;
                    break;
                }
            }       
        }
                
        /// <summary>
        /// Param 0 is the challenge gate and param 1 its '|' task list. The return gate, the
        /// player's position and the task list go into LGame before the warp, because
        /// ExitChallengeGate later rebuilds the way back from them. The challenge tasks are
        /// received after the warp and the save.
        /// </summary>
        public static void EnterChallengeGate(OneEvent oneEvent)
        {
            int challengeGateID = oneEvent.GetParamsValue<int>(0);
            string tasks = oneEvent.GetParamsValue<string>(1);
            //进入修炼
            LGame.InChallengeGate = true;
            LGame.EnterChallengeGateBeforeGateID = LMapStatus.GetCurrentGate().ID;
            LGame.EnterChallengeGateBeforePlayerPosition = LPlayerStatus.GetCurrentPlayer().transform.position;
            LGame.EnterChallengeGateTasks = tasks;
            OneEvent challengeGateEvent = new OneEvent();
            //设置下个场景
            challengeGateEvent.Params.Add(challengeGateID.ToString());
            //设置下个场景的出生点
            challengeGateEvent.Params.Add("0*0*0");                            
            // These three strings fill WarpGate's params 0 to 2: the gate, a zero spawn point and
            // closeBlackScreen = true.
            challengeGateEvent.Params.Add("True");
            WarpGate(challengeGateEvent);
            //保存原点信息
            LMapStatus.SaveGame("ChallengeGateID", LMapStatus.CurrentGateName);
            OneEvent receiveTasksEvent = new OneEvent();
            //设置任务
            receiveTasksEvent.Params.Add(tasks);
            ReceiveTasks(receiveTasksEvent);
        }        

        //退出修炼 
        public static void ExitChallengeGate(OneEvent oneEvent)
        {            
            // Builds the return warp from the values EnterChallengeGate saved, with the position
            // written as "x*y*z".
            string playerOldPosition = LGame.EnterChallengeGateBeforePlayerPosition.x + "*" + LGame.EnterChallengeGateBeforePlayerPosition.y + "*" + LGame.EnterChallengeGateBeforePlayerPosition.z;
            OneEvent returnWarpEvent = new OneEvent();
            //设置下个场景
            returnWarpEvent.Params.Add(LGame.EnterChallengeGateBeforeGateID.ToString());
            //设置出生点
            returnWarpEvent.Params.Add(playerOldPosition);
            //直接出生
            if(LPlayerStatus.GetCurrentPlayer() == null)
            {
                // Param 2 is closeBlackScreen, set to "False" when there is no player object and
                // "True" otherwise.
                returnWarpEvent.Params.Add("False");
            }
            else
            {
                returnWarpEvent.Params.Add("True");
            }
            WarpGate(returnWarpEvent);
            //移除任务
            IMRole role = LPlayerStatus.GetCurrentPlayerStatus();
            var tasklist = LGame.EnterChallengeGateTasks;
            string[] taskinfo = tasklist.Split('|');
            // For each saved task ID, only the first matching task is removed from the player's
            // list. All four LGame challenge fields are then reset.
            for (int i = 0; i < taskinfo.Length; i++)
            {
                var tid = taskinfo[i];
                IMRoleTask roleTask = role.TaskList.FirstOrDefault(c => c.TaskTemplateID == Utility.ToInt(tid));
                if (roleTask != null)
                {
                    role.TaskList.Remove(roleTask);
                }
            }
            
            LGame.InChallengeGate = false;
            LGame.EnterChallengeGateBeforeGateID = 0;
            LGame.EnterChallengeGateBeforePlayerPosition = Vector3.zero;
            LGame.EnterChallengeGateTasks = "";
        }

        /// <summary>
        /// 隐藏挑战门结果
        /// </summary> 
        public static void ShowChallengeGateResult(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// Params: 0 the character who turns, 1 the target, 2 look on or off. Each missing object
        /// and a first object without a CharCtr is logged and stops the handler.
        /// </summary>
        public static void LookAtSomeOneTalk(OneEvent oneEvent)
        {
            string onePerson = oneEvent.GetParamsValue<string>(0);
            string targetPerson = oneEvent.GetParamsValue<string>(1);
            bool look = oneEvent.GetParamsValue<bool>(2);
            GameObject oneObj = GameObject.Find(onePerson);
            if(oneObj == null)
            {
                Debug.Log("LookAtSomeOneTalk事件，没找到onePerson:" + onePerson);
                return;
            }
            GameObject targetObj = GameObject.Find(targetPerson);
            if(targetObj == null)
            {
                Debug.Log("LookAtSomeOneTalk事件，没找到targetPerson:" + targetPerson);
                return;
            }

            CharCtr charCtr = oneObj.GetComponent<CharCtr>();
            if(charCtr == null)
            {
                Debug.Log("LookAtSomeOneTalk事件，onePerson不是角色:" + onePerson);
                return;
            }

            charCtr.LookAtSomeOneTalk(targetObj, look);
        }

        //试练结算感谢
        public static void ThanksTrial(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// Param 0 is compared with ESkillMastery.MasteryNum, and param 1 is a list like
        /// "501*Attack|502*Jump" of skill IDs and InputCode names. The current role gets MasteryNum
        /// 38 and QE enabled. Then every mastery row for the role with that number is opened in
        /// Location order.
        /// </summary>
        public static void OpenSkill(OneEvent oneEvent)
        {
            int role = oneEvent.GetParamsValue<int>(0);
            string skillInfo = oneEvent.GetParamsValue<string>(1);
            
            var currRole = LPlayerStatus.GetCurrentPlayerStatus();
            currRole.MasteryNum = 38;
            currRole.CanExcutorQE = true;
            var roleEntity = LBase.Get<ERole>(currRole.RoleID);
            List<ESkillMastery> skillList = LBase.Query<ESkillMastery>(c => c.RoleName == roleEntity.RoleName && c.MasteryNum == role).OrderBy(c => c.Location).ToList();
            foreach (ESkillMastery sk in skillList)
            {
                int passiveID = 0;
                if (!string.IsNullOrEmpty(sk.ChoosablePassivity))
                {
                    // The last '|' entry of ChoosablePassivity is used as the passive: "3|5|9"
                    // gives 9, and an empty field gives 0.
                    passiveID = sk.ChoosablePassivity.Split('|').LastOrDefault().ToInt();
                }
                LSkillMastery.OpenMastery(currRole, sk.ID, passiveID);
            }

            Dictionary<int, InputCode> skills = new Dictionary<int, InputCode>();
            if (!string.IsNullOrEmpty(skillInfo))
            {
                string[] skArr = skillInfo.Split('|');
                foreach (string theSkIn in skArr)
                {
                    string[] theSk = theSkIn.Split('*');
                    // Dictionary.Add throws on a skill ID listed twice, and Enum.Parse throws on
                    // an unknown InputCode name.
                    skills.Add(theSk[0].ToInt(), (InputCode)Enum.Parse(typeof(InputCode), theSk[1]));
                }
            }
            foreach (var skill in skills)
            {
                ESkills eskill = LBase.Get<ESkills>(skill.Key);
                if (eskill == null)
                {
                    continue;
                }
                // Any existing cast entry for the skill is removed first, so the skill ends up
                // with exactly the new entry: cooling reset, enabled, and ComboType built from
                // CastingRange and ID joined by ':'. Unknown skill IDs are skipped.
                var existingSkillCast = currRole.SkillCastList.FirstOrDefault(c => c.SkillID == eskill.ID);
                if(existingSkillCast != null)
                {
                    currRole.SkillCastList.Remove(existingSkillCast);
                }
                currRole.SkillCastList.Add(new IMRoleSkillCast
                {
                    EmphasisID = 0,
                    Index = 0,
                    ComboType = eskill.CastingRange + ":" + eskill.ID,
                    CommandID = (int)skill.Value,
                    SkillID = eskill.ID,
                    SkillCode = eskill.GetSkillCode(),
                    CastRange = eskill.CastingRange,
                    CurrentCoolingTime = 0,
                    DisplayGroup = eskill.ID,
                    IsEnable = true,
                    InherentSkillsOrder = eskill.InherentSkillOrder
                });
            }
        }

        /// <summary>
        /// 状态改变血量 以及为状态增加间隔效果
        /// </summary> 
        public static void StatusHpChange(OneEvent oneEvent)
        {
            // Changes the Sender's HP for the status named by MasterID. Params: 0 base amount, 1
            // multiplier on the status's InitDamage, 2 heal or damage, and 3 and 4 read with the
            // fallback arguments false and 1 (absolute mode and its HP floor).
            int basicHp = oneEvent.GetParamsValue<int>(0);

            float lvMulCount = oneEvent.GetParamsValue<float>(1);

            bool isUp = oneEvent.GetParamsValue<bool>(2);

            // Characters with InvalidHpChange, or on the NonStandPoint side, return before any
            // status lookup.
            bool isAbsoluteValue = oneEvent.GetParamsValue<bool>(3, false);

            float minValue = oneEvent.GetParamsValue<float>(4,1);         

            CharInstanceModel charModel = oneEvent.Sender.GetComponent<CharInstanceModel>();

            //无敌状态将不产生的更改
            if ((charModel.IsHaveCurrentStatus(StatusFuncType.InvalidHpChange)) || charModel.RoleStatus.SideNum == CampType.NonStandPoint)
            {
                return;
            }

            //获得状态信息状态
            CharStatusRes statu = Status.GetStatus(oneEvent.Sender, oneEvent.MasterID);
            //获得血量改变便利值
            int hpRandValue = 0;
            //状态身上的数值
            hpRandValue = (int)(statu.InitDamage * lvMulCount + basicHp) * statu.m_AddBufferCount;
            // The amount is (int)(InitDamage × multiplier + base) × stack count: 20 × 1.5 + 10 =
            // 40, and with 3 stacks 120. writeHP holds the value the floating text shows.
            int writeHP = hpRandValue;
            if (!isUp)
            {
                hpRandValue = writeHP * -1;
                // Only a non-absolute hit that would take HP to 0 or below checks the death
                // statuses: DeadOffset zeroes the hit, and otherwise DeadTagger is triggered with
                // the negative amount.
                if (charModel.RoleStatus.GetWillHP(hpRandValue) <= 0 && !isAbsoluteValue)
                {
                    //主动回避死亡死亡
                    if (charModel.IsHaveCurrentStatus(StatusFuncType.DeadOffset))
                    {
                        hpRandValue = 0;
                    }
                    //触发死亡事件
                    else if (charModel.IsHaveCurrentStatus(StatusFuncType.DeadTagger))
                    {
                        List<object> sendPar = new List<object>();
                        sendPar.Add(hpRandValue);
                        Status.TriggerStatus(StatusFuncType.DeadTagger, oneEvent.Sender, null, sendPar);
                    }
                }
                // During a death skill, damage is forced to exactly -1 whatever was computed.
                if (oneEvent.Sender.GetComponent<CharCtr>().GetCharStateParams().m_IsInDeadSkill)
                {
                    hpRandValue = -1;
                }
                //不能增加的血量状态跳过
                if (hpRandValue >= 0)
                {
                    // A damage value that ended up 0 or more (for example after DeadOffset) leaves
                    // HP untouched and ends the handler.
                    return;
                }
                writeHP = hpRandValue;
            }

            if (isAbsoluteValue)
            {
                // Absolute mode raises HP back to the floor: 50 HP hit for 120 gives -70, which is
                // set to 1 with the default floor.
                charModel.RoleStatus.AddCurHP(hpRandValue);
                if(charModel.RoleStatus.CurHP <= minValue)
                {
                    charModel.RoleStatus.CurHP = (int)minValue;
                }
            }
            else
            {
                charModel.RoleStatus.AddCurHP(hpRandValue);
            }

            //判断如果是回复生命
            if (isUp)
            {
                // 回血计算上增加回复百分比
                float percent = (float)Status.TriggerStatusByReturnValue(StatusFuncType.ReplyPropAddPercent, statu.StatusCaster);
                hpRandValue += (int)(hpRandValue * percent);
                // 显示弱点飘字
                SkillEventsAct.HpFace(3, oneEvent.Sender.transform.position, writeHP, false, charModel.gameObject);
            }
            else
            {
                // 显示弱点飘字
                SkillEventsAct.HpFace(1, oneEvent.Sender.transform.position, writeHP, (oneEvent.Sender.tag == "Player" ? true : false), charModel.gameObject);
            }
            // At 0 HP or less, an AI that has HPStepEvents gets ChangeCurHP(-LifeLimit) and
            // returns instead of dying. Every other character dies, with the status caster passed
            // to CharDead as the killer.
            if (charModel.RoleStatus.CurHP <= 0)
            {
                AIContorller ai = oneEvent.Sender.GetComponent<AIContorller>();
                if(ai != null && ai.HPStepEvents != null && ai.HPStepEvents.Count > 0)
                {
                    charModel.RoleStatus.ChangeCurHP(-charModel.RoleStatus.FightAttribute.LifeLimit);
                    return;
                }
                //默认死亡
                oneEvent.Sender.GetComponent<CharCtr>().CharDead(statu.StatusCaster, Vector3.zero);
            }
        }

        /// <summary>
        /// 开启血量锁定
        /// </summary> 
        public static void LockCharHP(OneEvent oneEvent)
        {
            // Adds a CharHPLock to the named character only if it has none, so repeated calls
            // leave a single lock.
            string charName = oneEvent.GetParamsValue<string>(0);
            GameObject charObj = GameObject.Find(charName);
            if(charObj == null)
            {
                Debug.Log("没找到角色对象" + charName);
                return;
            }
            if(charObj.GetComponent<CharHPLock>() == null)
            {
                charObj.AddComponent<CharHPLock>();
            }            
        }
        
        /// <summary>
        /// 自动保存
        /// </summary> 
        public static void AutoSaveGame(OneEvent oneEvent)
        {
            // Runs only when the player exists and is active in the hierarchy. Position and facing
            // are written into player status before the save, so the save includes them. ReStart
            // is also cleared before the current gate is saved.
            var pobj = LPlayerStatus.GetCurrentPlayer();
            if (pobj && pobj.activeInHierarchy)
            {
                LPlayerStatus.ChangePlayerPosition(pobj.name, pobj.transform.position, pobj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                //主角死过
                StatusManager.Instance.GStatus.ReStart = false;
                //保存游戏
                LMapStatus.SaveCurrentStatus(LMapStatus.CurrentGateName);
            }

        }
        
        
        /// <summary>
        /// The character comes from OtherPars[0] as a CharCtr, so this is only for events fired
        /// with that runtime value attached.
        /// </summary>
        public static void TriggerCharDead(OneEvent oneEvent)
        {
            CharCtr triggerCtr = oneEvent.GetOtherParamsValue<CharCtr>(0);
            triggerCtr.GetComponent<CharInstanceModel>().RoleStatus.ChangeCurHP(0);
            triggerCtr.CharDead();
        }

        /// <summary>
        /// Unlike TriggerCharDead, this finds the character by name and sets IsDead explicitly
        /// before ChangeCurHP(0) and CharDead.
        /// </summary>
        public static void CharDead(OneEvent oneEvent)
        {
            string charName = oneEvent.GetParamsValue<string>(0);
            GameObject charObj = GameObject.Find(charName);
            if (charObj == null)
            {
                Debug.Log("没找到角色对象" + charName);
                return;
            }
            var ctr = charObj.GetComponent<CharCtr>();
            charObj.GetComponent<CharInstanceModel>().RoleStatus.IsDead = true;
            charObj.GetComponent<CharInstanceModel>().RoleStatus.ChangeCurHP(0);
            ctr.CharDead();
        }

        /// <summary>
        /// When param 0 is true, every debuff on the Sender is cleared. Otherwise param 1 is a '|'
        /// list of StatusFuncType names; every status on the Sender with one of those functions is
        /// cleared by its MoldeID. An unknown name makes Enum.Parse throw.
        /// </summary>
        public static void ClearDebufferStatus(OneEvent oneEvent)
        {
            bool clearAll = oneEvent.GetParamsValue<bool>(0);
            if (clearAll)
            {
                Status.ClearAllDebuffer(oneEvent.Sender);
            }
            else
            {
                string statusType = oneEvent.GetParamsValue<string>(1);

                if (!string.IsNullOrEmpty(statusType))
                {
                    var statusArr =  statusType.Split('|');
                    for (int i = 0; i < statusArr.Length; i++)
                    {
                        // The list is parsed one name at a time, so names before an unknown one
                        // have already been cleared when the exception is thrown.
                        var curType = (StatusFuncType)Enum.Parse(typeof(StatusFuncType), statusArr[i]);
                        var clearList = Status.GetCharStatusInfo(curType, oneEvent.Sender);
                        for (int j = 0; j < clearList.Count; j++)
                        {
                            var curClear = clearList[j];
                            Status.ClearCurrentStatus(curClear.MoldeID, oneEvent.Sender);
                        }
                    }
                }
            }
        }

        public static void GamePassAllGate(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 创建角色
        /// </summary> 
        public static void CreateChar(OneEvent oneEvent)
        {
            // Params: 0 the instance name, 1 the role name, 2 the AI model, 3 a CampType name, 4
            // and 5 the position and rotation as vectors, and 6 hide-boss-bar, which defaults to
            // false. The character is created at the current difficulty in "StandBy".
            string name = oneEvent.GetParamsValue<string>(0);
            string charName = oneEvent.GetParamsValue<string>(1);
            string strengthenType = oneEvent.GetParamsValue<string>(2);
            CampType sideNum = (CampType)Enum.Parse(typeof(CampType), oneEvent.GetParamsValue<string>(3));
            Vector3 pos = (Vector3)OneParamet.GetParametValue(oneEvent.GetParamsValue<string>(4), "vector3", Vector3.zero);
            Vector3 rotation = (Vector3)OneParamet.GetParametValue(oneEvent.GetParamsValue<string>(5), "vector3", Vector3.zero);
            bool hideBossBlood = false;
            if (oneEvent.Params.Count > 6)
            {
                hideBossBlood = oneEvent.GetParamsValue<bool>(6);
            }

            GateController gate = LMapStatus.GetCurrentGateController();
            GameObject transObj = LMapStatus.CreateChar(gate, charName, name, StatusManager.Instance.GStatus.DifficultyLevel, "StandBy");
            if (transObj == null)
            {
                Debug.Log("创建角色失败！角色名：" + charName);
                return;
            }
            transObj.name = name;

            // Remove before Add, because Dictionary.Add throws on an existing key; a new character
            // with a reused name replaces the old entry.
            gate.allObjList.Remove(name);
            gate.allObjList.Add(name, transObj);

            transObj.transform.position = pos;
            transObj.transform.eulerAngles = rotation;
            transObj.transform.localScale = new Vector3(1, 1, 1);
            transObj.tag = "NPC";
            // The character is parented to the root of the gate's hierarchy and tagged "NPC", and
            // it is given unit scale before that.
            transObj.transform.parent = (gate.gameObject.transform.root);

            AIContorller ai = transObj.GetComponent<AIContorller>();
            if (ai == null)
            {
                ai = transObj.AddComponent<AIContorller>();
                ai.enabled = true;
            }
            // An AIContorller is added when missing. Its side, model and boss-bar settings are set
            // here, and SaveStatus is turned off for the created character.
            ai.SaveStatus = false;
            ai.AppointModel = strengthenType;
            ai.InitSideNum = sideNum;
            ai.ShowBossBloodVolume = !hideBossBlood;
        }

        /// <summary>
        /// 场景 场景物件摧毁
        /// </summary> 
        public static void DestroyObject(OneEvent oneEvent)
        {
            // DestroyImmediate removes the object within the current call instead of at the end of
            // the frame. Any allObjList entry still holds the reference, which then compares equal
            // to null.
            string objName = oneEvent.GetParamsValue<string>(0);
            GameObject obj = GameObject.Find(objName);
            if(obj == null)
            {
                Debug.Log("DestroyObject没找到对象" + objName);
                return;
            }
            UnityEngine.Object.DestroyImmediate(obj);
        }

        /// <summary>
        /// NPC台词演出
        /// </summary>
        public static void NpcSay(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 打开烹饪书
        /// </summary> 
        public static void OpenBook(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 关闭烹饪书
        /// </summary> 
        public static void CloseBook(OneEvent oneEvent)
        {
            // Does nothing when no "BookByEventOpen" object exists. Otherwise it destroys the
            // book, resumes the game through LGame.Run, and plays the close sound 9 units in front
            // of the gate camera along Z.
            GameObject book = GameObject.Find("BookByEventOpen");
            if (book == null) return;
            Utility.Destroy(book);
            LGame.Run();
            Sound.PlaySoundEffect("OpenCloseBook", LWeather.GetGateCamera().transform.position + new Vector3(0, 0, 9), true, "SoundClips/UISoundClips/", 1);
        }

        /// <summary>
        /// 切换移动块的父物件
        /// </summary> 
        public static void ChangeMoveBoxParent(OneEvent oneEvent)
        {
            // Param 0 is the move box object and param 1 the name passed to MoveBoxObj.SetParent;
            // a missing object or controller is logged.
            string objName = oneEvent.GetParamsValue<string>(0);
            string changeTo = oneEvent.GetParamsValue<string>(1);
            GameObject obj = GameObject.Find(objName);
            if(obj == null)
            {
                Debug.Log("ChangeMoveBoxParent没找到对象" + objName);
                return;
            }
            MoveBoxObj movebox = obj.GetComponent<MoveBoxObj>();
            if(movebox == null)
            {
                Debug.Log("ChangeMoveBoxParent没找到对象控制器" + objName);
                return;
            }
            movebox.SetParent(changeTo);
        }

        /// <summary>
        /// 显示监控
        /// </summary> 
        public static void ShowPrompt(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 改变NPC行为模型
        /// </summary> 
        public static void ChangeNPCActionModel(OneEvent oneEvent)
        {
            // The new model name is assigned before ChangeActionModel(false) is called on the same
            // AIContorller.
            string npcName = oneEvent.GetParamsValue<string>(0);
            string actionName = oneEvent.GetParamsValue<string>(1);
            GameObject obj = GameObject.Find(npcName);
            if(obj == null)
            {
                Debug.Log("没找到对象" + npcName);
                return;
            }
            obj.GetComponent<AIContorller>().AppointModel = actionName;
            obj.GetComponent<AIContorller>().ChangeActionModel(false);
        }
        public static void ShowImageBox(OneEvent oneEvent)
        {
        }
        public static void ShowGifBox(OneEvent oneEvent)
        {
        }
        public static void HideImageBox(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// Params are the auto-close time, image name and text for TeachUI.
        /// </summary>
        public static void OpenTeachUI(OneEvent oneEvent)
        {
            float closeTime = oneEvent.GetParamsValue<float>(0);
            string imageName = oneEvent.GetParamsValue<string>(1);
            string text = oneEvent.GetParamsValue<string>(2);

            TeachUI.Instance.Open(closeTime, imageName, text);
        }

        /// <summary>
        /// Closes the TeachUI singleton opened by OpenTeachUI.
        /// </summary>
        public static void CloseTeachUI(OneEvent oneEvent)
        {
            TeachUI.Instance.Close();
        }

        public static void HideGifBox(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 全屏隐藏ui
        /// </summary> 
        public static void HideUI(OneEvent oneEvent)
        {
            // Hides both the battle page and UIBack; ShowUI and StopHideUI only show the battle
            // page again.
            AppUI.GetPage<Page_BattleUI>( "").gameObject.SetActive(false);
            AppUI.Instance.UIBack.gameObject.SetActive(false);
        }

        /// <summary>
        /// 全屏显示ui
        /// </summary> 
        public static void ShowUI(OneEvent oneEvent)
        {
            // Only the battle page is shown again; UIBack keeps whatever state HideUI left.
            AppUI.GetPage<Page_BattleUI>("").gameObject.SetActive(true);
        }

        //停止隐藏Ui效果
        public static void StopHideUI(OneEvent oneEvent)
        {
            // Does exactly what ShowUI does.
            AppUI.GetPage<Page_BattleUI>("").gameObject.SetActive(true);
        }

        //临时禁用功能   关卡中隐藏副本列表的按钮
        public static void OpenStrengthenUI(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// 插图信息收集
        /// </summary> 
        public static void AddPicture(OneEvent oneEvent)
        {
            // The picture ID is added only once, so the illustrated list holds no duplicates.
            int picID = oneEvent.GetParamsValue<int>(0);
            if(!AchievementManager.Instance.AchievementData.IllustratedList.Contains(picID))
            {
                AchievementManager.Instance.AchievementData.IllustratedList.Add(picID);
            }
        }

        /// <summary>
        /// Plays effect name on Actchar. No name means nothing plays, and no node info binds the
        /// effect to the object itself. Node info is split on '#', and the effect plays once per
        /// node: "Head#Hand_L" plays it twice.
        /// </summary>
        public static void PlayEffect(GameObject Actchar,string name,string nodeInfo)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (string.IsNullOrEmpty(nodeInfo))
            {
                Effect.PlayEffectByBindObj(name, Actchar);
            }
            else
            {                
                if (nodeInfo.Contains("#"))
                {
                    string[] nodes = nodeInfo.Split('#');
                    foreach(var node in nodes)
                    {
                        Effect.PlayEffectByBindObj(name, Actchar, true, true, node);
                    }
                }
                else
                {
                    Effect.PlayEffectByBindObj(name, Actchar, true, true, nodeInfo);
                }
                
            }
        }

        /// <summary>
        /// 判断状态中击杀阵营
        /// </summary> 
        public static void KillCharStatusTrigger(OneEvent oneEvent)
        {
            // Reads only the first StatisticsKillCharByCamp status function on the Sender. Its
            // Paramet1 is either "count#drop" or a '|' list of "threshold#drop" pairs compared
            // against the player's kill counter.
            List<EStatusFuncEvent> campStatusList = Status.GetCurrentStatusFuncEventList(StatusFuncType.StatisticsKillCharByCamp, oneEvent.Sender);
            if (campStatusList.Count > 0)
            {
                var statusFunc = campStatusList[0];
                var killedCharByCampStateCount = LPlayerStatus.GetCurrentPlayerStatus().KilledCharByCampStateCount;
                if (statusFunc.Paramet1.Contains('|'))
                {
                    string[] dropArr = statusFunc.Paramet1.Split('|');
                    SortedDictionary<int, string> sortInfo = new SortedDictionary<int, string>();
                    for (int i = 0; i < dropArr.Length; i++)
                    {
                        string[] thresholdAndDrop = dropArr[i].Split('#');
                        // The pairs are sorted by threshold. SortedDictionary.Add throws when two
                        // pairs share a threshold.
                        sortInfo.Add(thresholdAndDrop[0].ToInt(), thresholdAndDrop[1]);
                    }
                    // LINQ's Reverse walks the thresholds from highest to lowest, and the first
                    // one the counter reaches fires: "5#A|10#B|20#C" with 12 kills drops B. With 3
                    // kills nothing fires and the counter is kept.
                    foreach (var dropInfo in sortInfo.Reverse())
                    {
                        if (killedCharByCampStateCount >= dropInfo.Key)
                        {
                            TriggerKillCharStatus(dropInfo.Value);
                            break;
                        }
                    }
                }
                else
                {
                    //击杀阵营状态处理
                    string[] dropInfo = statusFunc.Paramet1.Split('#');
                    int countMin = dropInfo[0].ToInt();
                    string dropModelInfo = dropInfo[1];//产生宝箱或者道具操作只有一个
                    // The single-pair form needs strictly more kills than the count: "5#A" fires
                    // at 6 kills, not at 5.
                    if (killedCharByCampStateCount > countMin)
                    {
                        TriggerKillCharStatus(dropModelInfo);
                    }
                }
            }

        }
        /// <summary>
        /// The kill counter and camp list are reset before anything drops, even when the drop
        /// string is empty. Drops appear around the current player, and only when the model yields
        /// at least one prop.
        /// </summary>
        public static void TriggerKillCharStatus(string dropModelInfo)
        {
            //击杀次数限制
            LPlayerStatus.GetCurrentPlayerStatus().KilledCharByCampStateCount = 0;
            LPlayerStatus.GetCurrentPlayerStatus().KilledCharCampList.Clear();
            //状态产生道具
            if (!string.IsNullOrEmpty(dropModelInfo))
            {
                Dictionary<int, int> dropList = LPlayerStatus.OneModelDropProps(dropModelInfo);
                if (dropList.Count > 0)
                {
                    LPlayerStatus.CreatDropProps(LPlayerStatus.GetCurrentPlayer(), dropList, true, "");
                }
            }
            else
            {
                Debug.Log("没有掉落信息");
            }
        }

        /// <summary>
        /// 显示角色生命
        /// </summary> 
        public static void ShowCharAttribute(OneEvent oneEvent)
        {

        }

        /// <summary>
        /// 显示角色掉落
        /// </summary> 
        public static void ShowCharDropInfo(OneEvent oneEvent)
        {
        }
        //子弹时间
        public static void TimeChange(OneEvent oneEvent)
        {
            // Param 0 is the target time scale and param 1 the transition time, passed to
            // SkillEventsAct.TimeChange.
            float changeTO = oneEvent.GetParamsValue<float>(0);
            float changeTime = oneEvent.GetParamsValue<float>(1);
            SkillEventsAct.TimeChange(changeTO, changeTime, true);
        }
        public static void OpenBlackMiniMap(OneEvent oneEvent)
        {
        }
        public static void CloseBlackMiniMap(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// The gate is closed before the game-pass page is shown.
        /// </summary>
        public static void GameEndScene(OneEvent oneEvent)
        {
            LGateShare.Instance.CloseGate();
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_GamePass", true);
        }

        /// <summary>
        /// 停止场景中某物件行动
        /// </summary> 
        public static void CharStop(OneEvent oneEvent)
        {
            // Stopping sets DisableAI, clears the Rigidbody velocity and sets the Animator speed
            // to 0. Resuming sets the speed back to 1, not to its earlier value, and doesn't
            // restore the velocity. The object needs an AIContorller, a Rigidbody and an Animator.
            string objName = oneEvent.GetParamsValue<string>(0);
            bool stop = oneEvent.GetParamsValue<bool>(1);

            GameObject obj = GameObject.Find(objName);
            if(obj == null)
            {
                Debug.Log("未找到对象" + objName);
                return;
            }
            obj.GetComponent<AIContorller>().DisableAI = stop;
            if (stop)
            {
                obj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                obj.GetComponent<Animator>().speed = 0;
            }
            else
            {
                obj.GetComponent<Animator>().speed = 1;
            }
        }

        /// <summary>
        /// Param 0 is the time and param 1 turns the negative color effect on or off.
        /// </summary>
        public static void ColorCorrectionEff(OneEvent oneEvent)
        {
            float time = oneEvent.GetParamsValue<float>(0);
            bool state = oneEvent.GetParamsValue<bool>(1);
            SkillEventsAct.PlayNegativeColor(time, state);
        }

        public static void ShowCommunication(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// Only IDs above 0 are added, so an empty or zero parameter does nothing.
        /// </summary>
        public static void AddPassiveSkill(OneEvent oneEvent)
        {
            int skillID = oneEvent.GetParamsValue<int>(0);
            if(skillID > 0)
            {
                LPlayerStatus.AddPassiveSkills(skillID, 0);
            }
        }

        //播放一系列事件
        public static void BeginEvents(OneEvent oneEvent)
        {
            // Each call creates a separate "EventsObj" GameObject whose EventsObj component runs
            // the story set by SetStory.
            int storyID = oneEvent.GetParamsValue<int>(0);
            var evObj = new GameObject()
            {
                name = "EventsObj"
            };
            var eScript = evObj.AddComponent<EventsObj>();
            eScript.SetStory(storyID);
        }

        //暂停游戏
        public static void GamePause(OneEvent oneEvent)
        {
            // Pauses the game through LGame.Pause(null).
            LGame.Pause(null);
        }

        //结束暂停游戏
        public static void GameResume(OneEvent oneEvent)
        {
            // Uses Resume(null, true, false), whose third argument differs from the true that
            // EscPlot passes.
            LGame.Resume(null, true, false);
        }
            //结束DLC游戏
        public static void DLCGameEnd(OneEvent oneEvent)
        {

        }

        public static void SetDLCTime(OneEvent oneEvent)
        {
        }

        /// <summary>
        /// Param 0 is the experience amount, applied to the current player by object name.
        /// </summary>
        public static void AddPlayerExp(OneEvent oneEvent)
        {
            int exp = oneEvent.GetParamsValue<int>(0);
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            LPlayerStatus.ChangeExp(player.name, exp, player.GetComponent<CharInstanceModel>());
        }

        /// <summary>
        /// 打开解体界面
        /// </summary> 
        public static void OpenDismantleUI(OneEvent oneEvent)
        {

        }

        /// <summary>
        /// Turns the player's PlayerController on or off, which param 0 controls.
        /// </summary>
        public static void EnablePlayerController(OneEvent oneEvent)
        {
            bool enable = oneEvent.GetParamsValue<bool>(0);
            LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().enabled = enable;
        }

        /// <summary>
        /// Reclaims tiers 1, 2 and 3 in that order, one call each.
        /// </summary>
        public static void ReclaimAllMastery(OneEvent oneEvent)
        {
            //基础技能
            LSkillMastery.ReclaimMastery(1);
            //主技能
            LSkillMastery.ReclaimMastery(2);
            //高级技能
            LSkillMastery.ReclaimMastery(3);
        }
        /// <summary>
        /// Reclaims only the tier given in param 0.
        /// </summary>
        public static void ReclaimOneMastery(OneEvent oneEvent)
        {
            LSkillMastery.ReclaimMastery(oneEvent.GetParamsValue<int>(0));
        }

        /// <summary>
        /// Params 0 to 9 are the knockback settings. The target comes from OtherPars[0], and a
        /// missing target or one without a CharInstanceModel stops the handler.
        /// </summary>
        public static void Knockback(OneEvent oneEvent)
        {
            int rangeType = oneEvent.GetParamsValue<int>(0);
            float length = oneEvent.GetParamsValue<float>(1);
            float angle = oneEvent.GetParamsValue<float>(2);
            float time = oneEvent.GetParamsValue<float>(3);
            float height = oneEvent.GetParamsValue<float>(4);
            bool useGravity = oneEvent.GetParamsValue<bool>(5);
            bool useHeight = oneEvent.GetParamsValue<bool>(6);
            int backTime = oneEvent.GetParamsValue<int>(7);
            int startSound = oneEvent.GetParamsValue<int>(8);
            string startSoundEffect = oneEvent.GetParamsValue<string>(9);
            GameObject beHit = oneEvent.GetOtherParamsValue<GameObject>(0);
            if(beHit == null)
            {
                return;
            }

            CharInstanceModel charModel = beHit.GetComponent<CharInstanceModel>();
            if(charModel == null)
            {
                return;
            }

            //无敌状态将不产生的更改
            if ((!beHit.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)) && charModel.IsHaveCurrentStatus(StatusFuncType.Invincible))
            {
                return;
            }
            // The length is always made negative: 3 and -3 both become -3.
            SkillEventsAct.Knockback(oneEvent.Sender, beHit, rangeType, -Mathf.Abs(length), angle, height, useGravity, time, true, useHeight, backTime, startSound, startSoundEffect);
        }
        public static void WeatherTrigger(OneEvent oneEvent)
        {
            // Only objects registered in allObjList are checked; a missing name does nothing and
            // isn't logged.
            string stringName = oneEvent.GetParamsValue<string>(0);
            Dictionary<string, GameObject> gameTrans = LMapStatus.GetCurrentGateController().allObjList;
            if (gameTrans.ContainsKey(stringName))
            {
                gameTrans[stringName].GetComponent<WeatherTrigger>().ChangeWeather();
            }
        }

        public static void ChangePlayerForword(OneEvent oneEvent)
        {
            // Param 0 is passed to SetCharForword with true as its second argument.
            bool isCharForword = oneEvent.GetParamsValue<bool>(0);
            LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().SetCharForword(isCharForword, true);
        }

        public static void FilledWithBloodBottles(OneEvent oneEvent)
        {
            // Refills the first shortcut-key entry to MaxTreatmentPotionNum; OpenStrengthenPage
            // and OpenRestMenu do the same refill.
            var player = LPlayerStatus.GetCurrentPlayerStatus();
            player.ShortcutKeyList.FirstOrDefault().Num = player.MaxTreatmentPotionNum;
        }

        public static void OpenPage(OneEvent oneEvent)
        {
            string pageName = oneEvent.GetParamsValue<string>(0);
            // "Page_MaxMap" opens only when there are at least two transmission points; otherwise
            // a hint with "ui_117" is shown. Every other page opens directly.
            if(pageName == "Page_MaxMap")
            {
                var points = Utility.GetAllTransmissionPointCount();
                if(points <= 1)
                {
                    AppUI.GetWindow<HintBoxWindow>("").Show(LLanguageInfo.GetValue("ui_117"), true);
                    return;
                }
            }
            AppUI.GetWindow<PagesWindow>("").ShowPage(pageName, false, true);
        }

        public static void OpenMchipSelect(OneEvent oneEvent)
        {
            string newHero = oneEvent.GetParamsValue<string>(0);
            string doorName = oneEvent.GetParamsValue<string>(1);
            // The door name falls back to the Sender's first active DoorObj child in the same way
            // as OpenTheDoor, and it is then passed to the page with the hero name.
            if (string.IsNullOrEmpty(doorName))
            {
                DoorObj doorObj = oneEvent.Sender.GetComponentInChildren<DoorObj>();
                if (doorObj != null)
                {
                    doorName = doorObj.name;
                }
            }
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_MchipSelectOne", false, newHero, doorName);
        }

        public static void BeginRandomStory(OneEvent oneEvent)
        {
            // Picks one story ID from a '|' list (Random.Range excludes the upper bound, so
            // "11|12" gives each a 50% chance) and then starts it exactly as BeginStory does, with
            // the same optional delay.
            List<string> storyIDs = oneEvent.GetParamsValue<string>(0).Split('|').ToList();
            float timer = 0;
            if (oneEvent.Params.Count > 1)
            {
                timer = oneEvent.GetParamsValue<float>(1);
            }
            int randIndex = UnityEngine.Random.Range(0, storyIDs.Count);
            int storyID = storyIDs[randIndex].ToInt();
            
            SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyID;
            if (timer == 0f)
            {
                SharedBattleCtr.GetSharedBattleCtr().BeginStory();
            }
            else
            {
                SharedBattleCtr.GetSharedBattleCtr().Invoke("BeginStory", timer);
            }
        }

        public static void UseKey(OneEvent oneEvent)
        {
            // Params: 0 the key's SignName, 1 the door name, 2 the step. The first Key-type prop
            // whose template SignName matches is used; none, or a count of 0, shows the "ui_1448"
            // hint and stops.
            string objName = oneEvent.GetParamsValue<string>(0);
            string doorName = oneEvent.GetParamsValue<string>(1);
            int step = oneEvent.GetParamsValue<int>(2);

            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            if (roleStatus == null) return;

            var keyList = roleStatus.PropsList.Where(c => c.Type == PropsType.Key).ToList();
            IMRoleProps keyProp = null;
            foreach(var item in keyList)
            {
                var prop = LBase.Get<EProps>(item.PropID);
                if(prop.SignName == objName)
                {
                    keyProp = item;
                    break;
                }
            }
            if(keyProp == null ||keyProp.Num <= 0)
            {
                AppUI.GetWindow<HintBoxWindow>("").Show(LLanguageInfo.GetValue("ui_1448"), true);
                return;
            }
            if (string.IsNullOrEmpty(doorName))
            {
                DoorObj doorObj = oneEvent.Sender.GetComponentInChildren<DoorObj>();
                if (doorObj != null)
                {
                    doorName = doorObj.name;
                }
            }
            //针对钥匙 门的逻辑
            if (OpenDoor(doorName, step))
            {
                keyProp.Num--;
            }
        }

        public static void DropProps(OneEvent oneEvent)
        {
            // Param 0 is the prop ID and param 1 the count; the drop model is created at the
            // current player.
            int propID = oneEvent.GetParamsValue<int>(0);
            int number = oneEvent.GetParamsValue<int>(1);
            LPlayerStatus.CreateDropPropsModel(LPlayerStatus.GetCurrentPlayer(), propID, number);
        }

        public static void ObtainALicense(OneEvent oneEvent)
        {
            // The tips object in LGame.CurrentTipsObj is closed and removed the same way as the
            // picked-up object in PickProps.
            GameObject obj = LGame.CurrentTipsObj;
            if (obj != null)
            {
                var tip = obj.GetComponent<TipsTrigger>();
                if (tip != null) tip.CloseTips();
                if (obj.GetComponent<ObjStatus>() != null)
                {
                    obj.GetComponent<ObjStatus>().Die();
                }
                Utility.Destroy(obj);
            }
            LicenseType licenseType = (LicenseType)Enum.Parse(typeof(LicenseType), oneEvent.GetParamsValue<string>(0));
            IMRole roleStatus = LPlayerStatus.GetCurrentPlayerStatus();
            IMRoleLicense imLicense = roleStatus.ObtainALicense(licenseType);
            // The fight attributes are recalculated after the license is obtained, so they take
            // the new license into account.
            roleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(roleStatus, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>());

            string licenseValue = LAchievement.GetObtainALicenseValue(licenseType, imLicense.CupType);
            LAchievement.DoAchievement(AchievementType.ObtainALicense, licenseValue, 0);
            LAchievement.AddLicense(imLicense);

            // The effect is placed at the middle of the view and parented to the gate camera. The
            // child paths below must exist in the "license_get" prefab, or Transform.Find returns
            // null and the GetComponent calls throw. The sprite is loaded from "License/" plus the
            // cup type plus "Cup".
            GameObject effectObj = Effect.PlayEffectByViewPos("license_get", new Vector3(0.5f, 0.5f, -1.3f), null, true);
            effectObj.transform.SetParent(LWeather.GetGateCamera().transform); 
            var licenseTemplate = imLicense.Entity();
            effectObj.transform.Find("ls_lv1/New Sprite").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("License/" + imLicense.CupType + "Cup");
            effectObj.transform.Find("ls_lv1/New Text (1)").GetComponent<TextMesh>().text = LLanguageInfo.GetValue(licenseTemplate.Name);
            effectObj.transform.Find("ls_lv1/New Text (2)").GetComponent<TextMesh>().text = LLanguageInfo.GetValue(licenseTemplate.Introduction);
            effectObj.transform.Find("ls_lv1/New Text").GetComponent<TextMesh>().text = "Hunter License";
            effectObj.transform.Find("ls_lv1/New Text (3)").GetComponent<TextMesh>().text = "Hunter License";
        }

        public static void FinishAchievement(OneEvent oneEvent)
        {
            int id = oneEvent.GetParamsValue<int>(0);
            // An existing record with this ID is reused. Otherwise a new record marked finished
            // and new is created from the template and added, and FinishAchievement runs in both
            // cases.
            var achievementInfo = AchievementManager.Instance.AchievementData.AchievementList.FirstOrDefault(c => c.ID == id);
            if(achievementInfo == null)
            {
                var template = LBase.Get<EAchievement>(id);
                achievementInfo = new IMAchievement
                {
                    ID = template.ID,
                    IsFinished = true,
                    IsNew = true
                };
                AchievementManager.Instance.AchievementData.AchievementList.Add(achievementInfo);
            }
           
            LAchievement.FinishAchievement(achievementInfo);
        }

        public static void CameraNotPlayerYSpeed(OneEvent oneEvent)
        {
            // Param 0 is how long the camera ignores the player's Y speed.
            float time = oneEvent.GetParamsValue<float>(0);
            LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().SetIgnorePlayerYSpeedLastTime(time);
        }

        public static void ExcuteOneOtherSkill(OneEvent oneEvent)
        {
            string objName = oneEvent.GetParamsValue<string>(0);
            int skillID = oneEvent.GetParamsValue<int>(1);
            float comboDelayTime = oneEvent.GetParamsValue<float>(2);
            GameObject obj = null;
            // With an empty name in param 0, the target comes from OtherPars[0]. Param 1 is the
            // skill and param 2 the combo delay.
            if (string.IsNullOrEmpty(objName))
            {
                obj = oneEvent.GetOtherParamsValue<GameObject>(0);
            }
            else
            {
                obj = GameObject.Find(objName);
            }

            if(obj == null)
            {
                Debug.Log("未找到对象" + objName);
                return;
            }

            SkillEventsAct.ExcuteOneOtherSkill(obj, skillID, comboDelayTime);
        }

        public static void OpenStrengthenPage(OneEvent oneEvent)
        {
            // Refills potions, then sets the close callback that starts story param 0 before the
            // page is shown. The callback is assigned with "=", so it replaces any earlier one.
            int storyid = oneEvent.GetParamsValue<int>(0);

            var player = LPlayerStatus.GetCurrentPlayerStatus();
            player.ShortcutKeyList.FirstOrDefault().Num = player.MaxTreatmentPotionNum;
            AppUI.GetPage<Page_Strengthen>("").OnPageClosed = () =>
            {
                SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyid;
                SharedBattleCtr.GetSharedBattleCtr().BeginStory();
            };
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_Strengthen");
        }

        public static void ResetPlayerStatus(OneEvent oneEvent)
        {
            // Calls ResetGameStatusGameEnd on the current player's CharCtr.
            var charCtr = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
            charCtr.ResetGameStatusGameEnd();
        }

        public static void EnableAutoSave(OneEvent oneEvent)
        {
            // Param 0 sets LGame.EnableAutoSave.
            LGame.EnableAutoSave = oneEvent.GetParamsValue<bool>(0);
        }

        public static void ResetAllNPCBorn(OneEvent oneEvent)
        {
            // Returns at once in Roguelike mode. Otherwise every NPCBorn and NPCBornTrigger record
            // of the current gate that is registered in allObjList has the matching component
            // reset.
            if (StatusManager.Instance.GStatus.GameModel == GameModelType.Roguelike)
            {
                return;
            }
            var gate = LMapStatus.GetCurrentGate();
            var gateObjects = LMapStatus.GetCurrentGateController().allObjList;
            var bornList = LObjectIndex.ListGateObjByGateID(gate.ID).Where(c=> c.Type == GateObjectType.NPCBorn || c.Type == GateObjectType.NPCBornTrigger).ToList();
            foreach (var item in bornList)
            {
                if (gateObjects.ContainsKey(item.Name))
                {
                    var obj = gateObjects[item.Name];
                    // Unity's bool conversion skips entries whose object has been destroyed while
                    // still in the dictionary.
                    if (obj)
                    {
                        if (item.Type == GateObjectType.NPCBorn)
                        {
                            var born = obj.GetComponent<NPCBorn>();
                            if (born)
                            {
                                born.ResetStatus();
                            }
                        }
                        else if (item.Type == GateObjectType.NPCBornTrigger)
                        {
                            var born = obj.GetComponent<NPCBornTrigger>();
                            if (born)
                            {
                                born.ResetStatus();
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Sets close callbacks on both pages, each starting story param 0 only in its own mode:
        /// Page_Strengthen in Roguelike, Page_Rest in LevelChallenge. The Rest page opens in
        /// LevelChallenge and the Strengthen page otherwise. In any other mode, closing Strengthen
        /// starts no story.
        /// </summary>
        public static void OpenRestMenu(OneEvent oneEvent)
        {
            var player = LPlayerStatus.GetCurrentPlayerStatus();
            player.ShortcutKeyList.FirstOrDefault().Num = player.MaxTreatmentPotionNum;
            int storyid = oneEvent.GetParamsValue<int>(0);
            AppUI.GetPage<Page_Strengthen>("").OnPageClosed = () =>
            {
                if (StatusManager.Instance.GStatus.GameModel == GameModelType.Roguelike)
                {
                    SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyid;
                    SharedBattleCtr.GetSharedBattleCtr().BeginStory();
                }
            };

            AppUI.GetPage<Page_Rest>("").OnPageClosed = () =>
            {
                if (StatusManager.Instance.GStatus.GameModel == GameModelType.LevelChallenge)
                {
                    SharedBattleCtr.GetSharedBattleCtr().BeginStoryID = storyid;
                    SharedBattleCtr.GetSharedBattleCtr().BeginStory();
                }
            };
            if (StatusManager.Instance.GStatus.GameModel == GameModelType.LevelChallenge)
            {
                AppUI.GetWindow<PagesWindow>("").ShowPage("Page_Rest", false, oneEvent.Sender);
            }
            else
            {
                AppUI.GetWindow<PagesWindow>("").ShowPage("Page_Strengthen");
            }
        }

        public static void SaveStoryGame(OneEvent oneEvent)
        {
            // Like AutoSaveGame, but it saves under the game status ID, leaves ReStart alone and
            // shows the save tip.
            var pobj = LPlayerStatus.GetCurrentPlayer();
            if (pobj && pobj.activeInHierarchy)
            {
                LPlayerStatus.ChangePlayerPosition(pobj.name, pobj.transform.position, pobj.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                //保存游戏
                LMapStatus.SaveGame(StatusManager.Instance.GStatus.ID, LMapStatus.CurrentGateName);

                // 弹出游戏保存提示
                AppUI.GetWindow<GameSaveArchiveTips>("").Show();
            }
        }

        public static void CancelCameraFocus(OneEvent oneEvent)
        {
            // Cancels any camera focus that CameraFocus or CameraFocusObj set.
            LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().CancelCameraFocus();
        }

        public static void BossBattleStart(OneEvent oneEvent)
        {
            // Starts the boss battle on the current gate controller.
            LMapStatus.GetCurrentGateController().BossBattleStart();
        }

        public static void BossBattleEnd(OneEvent oneEvent)
        {
            // Param 0 is an ID and param 1 a LicenseType name (exact match or Enum.Parse throws),
            // passed to BossBattleEnd in reverse order.
            int id = oneEvent.GetParamsValue<int>(0);
            LicenseType type = (LicenseType)Enum.Parse(typeof(LicenseType), oneEvent.GetParamsValue<string>(1));
            LMapStatus.GetCurrentGateController().BossBattleEnd(type, id);
        }
        public static void GameOver(OneEvent oneEvent)
        {
            // Shows "Page_GameEnd" with true as its second argument, as GameEndScene does for its
            // own page.
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_GameEnd", true);            
        }
    }
}
