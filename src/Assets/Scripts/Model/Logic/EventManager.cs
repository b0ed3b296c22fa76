/*
 * Dispatches game events by name. A static table maps each GameEventType to a handler method in
 * EventProcessor, and a second table maps a few types to validation functions in EventCheck. Both
 * tables are filled once in the static constructor and are only read afterwards. Callers turn
 * event definitions (EGameEvent records, or a list whose items convert to EGameEvent) into
 * OneEvent objects that carry the name, parameters and sender. These are sorted by IndexID and run
 * one after another through ExcuteEvent. Separately, CkeckAllEvent and CheckEvent let a caller ask
 * whether a list of events may run before executing it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using System.Linq;
using Assets.Scripts.Model.Logic.Event;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 游戏事件管理器
    /// 用于管理游戏事件的执行
    /// </summary>
    public class EventManager
    {
        #region 字段

        /// <summary>
        /// 事件池
        /// </summary>
        private static Dictionary<GameEventType, Action<OneEvent>> _EventPool;

        /// <summary>
        /// 事件校验池
        /// </summary>
        private static Dictionary<GameEventType, Func<OneEvent, bool>> _EventCheckPool;

        #endregion

        #region 构造器

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static EventManager()
        {
            // Registration happens once, in the static constructor, so every dispatch sees the
            // complete table. Dictionary.Add throws on a repeated key, so registering the same
            // GameEventType twice would make type initialization fail, and every later use of
            // EventManager would then throw TypeInitializationException. A type that is never
            // added is simply ignored by ExcuteEvent. To support a new event, add its enum value
            // and one line here that points at its handler.
            _EventPool = new Dictionary<GameEventType, Action<OneEvent>>();
            //往事件池中添加所有事件            
            _EventPool.Add(GameEventType.GetGold, EventProcessor.GetGold);//获取金币事件
            // The key is present but its handler is null, so ExcuteEvent passes its ContainsKey
            // test. The invocation then fails inside the try block, and an event of this type ends
            // in the error log instead of doing anything.
            _EventPool.Add(GameEventType.ChoosableRewards, null);//可选取的道具奖励事件 暂时弃用
            _EventPool.Add(GameEventType.ReceiveTasks, EventProcessor.ReceiveTasks);//接取任务事件
            _EventPool.Add(GameEventType.TasksFailed, EventProcessor.TasksFailed);//任务失败
            _EventPool.Add(GameEventType.TipsEventSay, EventProcessor.TipsEventSay);//提示浮动事件
            _EventPool.Add(GameEventType.PickProps, EventProcessor.PickProps);//获得并拾取物品
            _EventPool.Add(GameEventType.GetProps, EventProcessor.GetProps);//获得物品
            _EventPool.Add(GameEventType.DeductionProps, EventProcessor.DeductionProps);//扣除物品
            _EventPool.Add(GameEventType.OpenTheSwitch, EventProcessor.OpenTheSwitch);//开关打开
            _EventPool.Add(GameEventType.EscPlot, EventProcessor.EscPlot);//怎么触发ESC
            _EventPool.Add(GameEventType.PlayAnimator, EventProcessor.PlayAnimator);//播放动画
            _EventPool.Add(GameEventType.OpenTheDoor, EventProcessor.OpenTheDoor);//开门
            _EventPool.Add(GameEventType.StoryAction, EventProcessor.StoryAction);//剧情动作
            _EventPool.Add(GameEventType.StorySay, EventProcessor.StorySay);//剧情对话框事件
            _EventPool.Add(GameEventType.CameraFocus, EventProcessor.CameraFocus);//聚焦
            _EventPool.Add(GameEventType.HandoverTask, EventProcessor.HandoverTask);//交接任务
            _EventPool.Add(GameEventType.BeginStory, EventProcessor.BeginStory);//开始剧情
            _EventPool.Add(GameEventType.ChangeSide, EventProcessor.ChangeSide);//改变阵营
            _EventPool.Add(GameEventType.ChangeHP, EventProcessor.ChangeHP);//改变HP
            _EventPool.Add(GameEventType.PlayEffectBindObj, EventProcessor.PlayEffectBindObj);//播放效果绑定物体
            _EventPool.Add(GameEventType.PlaySoundEffect, EventProcessor.PlaySoundEffect);//播放音效
            _EventPool.Add(GameEventType.CameraFocusObj, EventProcessor.CameraFocusObj);//摄像机焦点在一个物体上
            _EventPool.Add(GameEventType.ObjectExplode, EventProcessor.ObjectExplode);//物体爆炸
            _EventPool.Add(GameEventType.ObjectMove, EventProcessor.ObjectMove);//物体移动
            _EventPool.Add(GameEventType.FinishTask, EventProcessor.FinishTask);//完成任务
            _EventPool.Add(GameEventType.SetWeather, EventProcessor.SetWeather);//设置天气
            _EventPool.Add(GameEventType.OpenStore, EventProcessor.OpenStore);//打开商店
            _EventPool.Add(GameEventType.ForcePlayMotion, EventProcessor.ForcePlayMotion);//强制播放指定Motion
            _EventPool.Add(GameEventType.ObjectPosition, EventProcessor.ObjectPosition);//物体移动到指定位置
            _EventPool.Add(GameEventType.ObjectRotating, EventProcessor.ObjectRotating);//物体按一定速度旋转
            _EventPool.Add(GameEventType.PlayerBack, EventProcessor.PlayerBack);//转身 直接朝向后方
            _EventPool.Add(GameEventType.OpenLock, EventProcessor.OpenLock);//显示UI,输入密码
            _EventPool.Add(GameEventType.SelfChangeHP, EventProcessor.SelfChangeHP);//关闭物体自己添加效果
            _EventPool.Add(GameEventType.AddStatus, EventProcessor.AddStatus);//受击者添加状态
            _EventPool.Add(GameEventType.LaunchMissile, EventProcessor.LaunchMissile);//发射炮弹
            _EventPool.Add(GameEventType.SelfChangeMP, EventProcessor.SelfChangeMP);//物体改变MP
            _EventPool.Add(GameEventType.ChangePlayerMoveType, EventProcessor.ChangePlayerMoveType);//玩家锁定旋转
            _EventPool.Add(GameEventType.CancelAllHandControl, EventProcessor.CancelAllHandControl);//取消玩家操作，移动，攻击等
            _EventPool.Add(GameEventType.ScreenShake, EventProcessor.ScreenShake);//屏幕晃动
            _EventPool.Add(GameEventType.RadialBlur, EventProcessor.RadialBlur);//动态模糊
            _EventPool.Add(GameEventType.ObstacleTrigger, EventProcessor.ObstacleTrigger);//阻挡触发器被触发
            _EventPool.Add(GameEventType.SkillEventTrigger, EventProcessor.SkillEventTrigger);//技能触发器被触发
            _EventPool.Add(GameEventType.BeginStoryAfterMove, EventProcessor.BeginStoryAfterMove);//移动完之后播放剧情
            _EventPool.Add(GameEventType.CameraPlay, EventProcessor.CameraPlay);//播放摄像机动态
            _EventPool.Add(GameEventType.CancelCameraPlay, EventProcessor.CancelCameraPlay);//取消摄像机播放
            _EventPool.Add(GameEventType.TreasureBox, EventProcessor.TreasureBox);//宝藏触发器被触发
            _EventPool.Add(GameEventType.QESwitch, EventProcessor.QESwitch);//Q-E开关被触发
            _EventPool.Add(GameEventType.BuyBuffer, EventProcessor.BuyBuffer);//购买道具并且生效
            _EventPool.Add(GameEventType.PlayRobotBallAnimation, EventProcessor.PlayRobotBallAnimation);//播放下载数据的动作
            _EventPool.Add(GameEventType.OpenSaveGame, EventProcessor.OpenSaveGame);//回到贤者之地
            _EventPool.Add(GameEventType.WarpGate, EventProcessor.WarpGate);//贤者之地传送门
            _EventPool.Add(GameEventType.PlayBackGroundMusic, EventProcessor.PlayBackGroundMusic);//播放背景音乐
            _EventPool.Add(GameEventType.CameraMiddleOffset, EventProcessor.CameraMiddleOffset);//相机中间偏移
            _EventPool.Add(GameEventType.BlackScreen, EventProcessor.BlackScreen);//黑屏计时
            _EventPool.Add(GameEventType.PlayerTeachData, EventProcessor.PlayerTeachData);//玩家帮助提示
            _EventPool.Add(GameEventType.PlayerBeforeTeachData, EventProcessor.PlayerBeforeTeachData);//玩家先关闭当前帮助提示然后再查看新提示
            _EventPool.Add(GameEventType.TurnOffLight, EventProcessor.TurnOffLight);//关闭灯光
            _EventPool.Add(GameEventType.TurnOnLight, EventProcessor.TurnOnLight);//打开灯光
            _EventPool.Add(GameEventType.ShowRobot, EventProcessor.ShowRobot);//显示小精灵
            _EventPool.Add(GameEventType.CloseRobot, EventProcessor.CloseRobot);//关闭小精灵
            _EventPool.Add(GameEventType.OpenFormulaStore, EventProcessor.OpenFormulaStore);//打开合成商店
            _EventPool.Add(GameEventType.ClearStatus, EventProcessor.ClearStatus);//清除物体所有状态
            _EventPool.Add(GameEventType.PlayEffectOnPosition, EventProcessor.PlayEffectOnPosition);//在指定位置播放特效 特效可以自动调整缩放
            _EventPool.Add(GameEventType.ChangeMastery, EventProcessor.ChangeMastery);//添加或减少属性至指定目标
            _EventPool.Add(GameEventType.SetInteractionCooling, EventProcessor.SetInteractionCooling);//设置可互动对象的冷却时间
            _EventPool.Add(GameEventType.BuyItem, EventProcessor.BuyItem);//购买道具，需要扣除道具类型为"CurrencyType"的道具
            _EventPool.Add(GameEventType.ErrorTips, EventProcessor.ErrorTips);//拾取消耗品时，背包已满，弹出提示
            _EventPool.Add(GameEventType.PlayerAddStatus, EventProcessor.PlayerAddStatus);//玩家添加状态
            _EventPool.Add(GameEventType.ClearSkillCoolingTime, EventProcessor.ClearSkillCoolingTime);//清除技能冷却
            _EventPool.Add(GameEventType.EnterChallengeGate, EventProcessor.EnterChallengeGate);//进入试炼之门
            _EventPool.Add(GameEventType.ExitChallengeGate, EventProcessor.ExitChallengeGate);//离开试炼之门
            _EventPool.Add(GameEventType.ShowChallengeGateResult, EventProcessor.ShowChallengeGateResult);//显示试炼之门成绩
            _EventPool.Add(GameEventType.LookAtSomeOneTalk, EventProcessor.LookAtSomeOneTalk);//看着某人讲话
            _EventPool.Add(GameEventType.ThanksTrial, EventProcessor.ThanksTrial);//谢谢小试炼老师
            _EventPool.Add(GameEventType.OpenSkill, EventProcessor.OpenSkill);//开启某技能
            _EventPool.Add(GameEventType.StatusHpChange, EventProcessor.StatusHpChange);//改变状态持有者HP
            _EventPool.Add(GameEventType.LockCharHP, EventProcessor.LockCharHP);//锁定NPC血量
            _EventPool.Add(GameEventType.AutoSaveGame, EventProcessor.AutoSaveGame);//自动保存游戏
            _EventPool.Add(GameEventType.TriggerCharDead, EventProcessor.TriggerCharDead);//触发角色死亡
            _EventPool.Add(GameEventType.ClearDebufferStatus, EventProcessor.ClearDebufferStatus);//清除负面状态
            _EventPool.Add(GameEventType.OpenTheSwitchTo, EventProcessor.OpenTheSwitchTo);//开启指定的开关
            _EventPool.Add(GameEventType.GamePassAllGate, EventProcessor.GamePassAllGate);//通过所有关卡
            _EventPool.Add(GameEventType.CreateChar, EventProcessor.CreateChar);//生成角色
            _EventPool.Add(GameEventType.DestroyObject, EventProcessor.DestroyObject);//销毁物体
            _EventPool.Add(GameEventType.NpcSay, EventProcessor.NpcSay);//头顶提示
            _EventPool.Add(GameEventType.OpenBook, EventProcessor.OpenBook);//开启书本
            _EventPool.Add(GameEventType.CloseBook, EventProcessor.CloseBook);//关闭书本
            _EventPool.Add(GameEventType.ChangeMoveBoxParent, EventProcessor.ChangeMoveBoxParent);//可移动物体绑定父物体
            _EventPool.Add(GameEventType.ShowPrompt, EventProcessor.ShowPrompt);//显示提示窗口
            _EventPool.Add(GameEventType.CancelForcePlayMotion, EventProcessor.CancelForcePlayMotion);//取消强制Motion
            _EventPool.Add(GameEventType.ChangeNPCActionModel, EventProcessor.ChangeNPCActionModel);//改变NPC站姿
            _EventPool.Add(GameEventType.ShowBoss, EventProcessor.ShowBoss);//显示BOSS血条
            _EventPool.Add(GameEventType.ShowImageBox, EventProcessor.ShowImageBox);//显示图片
            _EventPool.Add(GameEventType.ShowGifBox, EventProcessor.ShowGifBox);//显示Gif
            _EventPool.Add(GameEventType.HideImageBox, EventProcessor.HideImageBox);//隐藏图片
            _EventPool.Add(GameEventType.HideGifBox, EventProcessor.HideGifBox);//隐藏Gif
            _EventPool.Add(GameEventType.OpenCodeLock, EventProcessor.OpenCodeLock);//打开密码输入
            _EventPool.Add(GameEventType.HideUI, EventProcessor.HideUI);//隐藏除了按键外的UI
            _EventPool.Add(GameEventType.ShowUI, EventProcessor.ShowUI);//显示UI
            _EventPool.Add(GameEventType.StopHideUI, EventProcessor.StopHideUI);//停止隐藏UI
            _EventPool.Add(GameEventType.OpenStrengthenUI, EventProcessor.OpenStrengthenUI);//打开强化界面
            _EventPool.Add(GameEventType.AddPicture, EventProcessor.AddPicture);//打开存图界面
            _EventPool.Add(GameEventType.CharDead, EventProcessor.CharDead);//角色死亡监听
            _EventPool.Add(GameEventType.KillCharStatusTrigger, EventProcessor.KillCharStatusTrigger);//角色死亡后添加状态,自低向上,每秒触发一次
            _EventPool.Add(GameEventType.ShowCharAttribute, EventProcessor.ShowCharAttribute);//展示角色基础属性
            _EventPool.Add(GameEventType.ShowCharDropInfo, EventProcessor.ShowCharDropInfo);//展示角色掉落物
            _EventPool.Add(GameEventType.TimeChange, EventProcessor.TimeChange);//时间修改
            _EventPool.Add(GameEventType.OpenBlackMiniMap, EventProcessor.OpenBlackMiniMap);//开启黑小地图
            _EventPool.Add(GameEventType.CloseBlackMiniMap, EventProcessor.CloseBlackMiniMap);//关闭黑小地图
            _EventPool.Add(GameEventType.GameEndScene, EventProcessor.GameEndScene);//播放通关剧情
            _EventPool.Add(GameEventType.CharStop, EventProcessor.CharStop);//角色施法立刻停止
            _EventPool.Add(GameEventType.ColorCorrectionEff, EventProcessor.ColorCorrectionEff);//颜色效果
            _EventPool.Add(GameEventType.ShowCommunication, EventProcessor.ShowCommunication);//开启同调界面
            _EventPool.Add(GameEventType.AddPassiveSkill, EventProcessor.AddPassiveSkill);//添加被动技能
            _EventPool.Add(GameEventType.BeginEvents, EventProcessor.BeginEvents);//触发原有事件
            _EventPool.Add(GameEventType.GamePause, EventProcessor.GamePause);//暂停游戏
            _EventPool.Add(GameEventType.GameResume, EventProcessor.GameResume);//恢复游戏
            _EventPool.Add(GameEventType.DLCGameEnd, EventProcessor.DLCGameEnd);//DLC游戏结束
            _EventPool.Add(GameEventType.SetDLCTime, EventProcessor.SetDLCTime);//设置DLC剩余时间
            _EventPool.Add(GameEventType.AddPlayerExp, EventProcessor.AddPlayerExp);//增加玩家经验值
            _EventPool.Add(GameEventType.OpenDismantleUI, EventProcessor.OpenDismantleUI);//打开拆装界面
            _EventPool.Add(GameEventType.EnablePlayerController, EventProcessor.EnablePlayerController);//启用玩家控制器
            _EventPool.Add(GameEventType.ReclaimAllMastery, EventProcessor.ReclaimAllMastery);//召回所有装备中的机械
            _EventPool.Add(GameEventType.ReclaimOneMastery, EventProcessor.ReclaimOneMastery);//召回装备中的一个机械
            _EventPool.Add(GameEventType.Knockback, EventProcessor.Knockback);//释放直线bullet，且有击退效果，移动没有
            _EventPool.Add(GameEventType.WeatherTrigger, EventProcessor.WeatherTrigger);//天气效果
            _EventPool.Add(GameEventType.ChangePlayerForword, EventProcessor.ChangePlayerForword);//改变玩家朝向方向
            _EventPool.Add(GameEventType.FilledWithBloodBottles, EventProcessor.FilledWithBloodBottles);//加满血瓶
            _EventPool.Add(GameEventType.OpenPage, EventProcessor.OpenPage);//打开对应界面
            _EventPool.Add(GameEventType.OpenMchipSelect, EventProcessor.OpenMchipSelect);//打开芯片装备
            _EventPool.Add(GameEventType.BeginRandomStory, EventProcessor.BeginRandomStory);//根据条件随机触发剧情
            _EventPool.Add(GameEventType.UseKey, EventProcessor.UseKey);//使用钥匙
            _EventPool.Add(GameEventType.DropProps, EventProcessor.DropProps);//掉落道具
            _EventPool.Add(GameEventType.ObtainALicense, EventProcessor.ObtainALicense);//获得一个许可
            _EventPool.Add(GameEventType.FinishAchievement, EventProcessor.FinishAchievement);//触发成就成功
            _EventPool.Add(GameEventType.RandomTipsEventSay, EventProcessor.RandomTipsEventSay);//随机提示
            _EventPool.Add(GameEventType.CameraNotPlayerYSpeed, EventProcessor.CameraNotPlayerYSpeed);//摄像机不跟随玩家的Y轴移动
            _EventPool.Add(GameEventType.ExcuteOneOtherSkill, EventProcessor.ExcuteOneOtherSkill);//触发器播放解密技能播放
            _EventPool.Add(GameEventType.OpenStrengthenPage, EventProcessor.OpenStrengthenPage);//开启强化界面
            _EventPool.Add(GameEventType.ResetPlayerStatus, EventProcessor.ResetPlayerStatus);//重置玩家状态
            _EventPool.Add(GameEventType.EnableAutoSave, EventProcessor.EnableAutoSave);//设置是否允许自动存储
            _EventPool.Add(GameEventType.ResetAllNPCBorn, EventProcessor.ResetAllNPCBorn);//重新召唤所有NPC
            _EventPool.Add(GameEventType.OpenRestMenu, EventProcessor.OpenRestMenu);//开启休息菜单
            _EventPool.Add(GameEventType.SaveStoryGame, EventProcessor.SaveStoryGame);//故事模式保存
            _EventPool.Add(GameEventType.CancelCameraFocus, EventProcessor.CancelCameraFocus);//取消摄像机焦点在一个物体上
            _EventPool.Add(GameEventType.BossBattleStart, EventProcessor.BossBattleStart);//BOSS战开始
            _EventPool.Add(GameEventType.BossBattleEnd, EventProcessor.BossBattleEnd);//BOSS战结束
            _EventPool.Add(GameEventType.GameOver, EventProcessor.GameOver);//游戏结束
            _EventPool.Add(GameEventType.OpenTeachUI, EventProcessor.OpenTeachUI);//打开教学界面
            _EventPool.Add(GameEventType.CloseTeachUI, EventProcessor.CloseTeachUI);//关闭教学界面

            // Only the types registered in this table are validated. CheckEvent treats any other
            // type as passing, so adding a check means adding an entry here with a Func<OneEvent,
            // bool> that returns true to allow the event.
            _EventCheckPool = new Dictionary<GameEventType, Func<OneEvent, bool>>();

            // DeductionProps is the one type with both a handler and a check. A caller that runs
            // CkeckAllEvent first can therefore refuse a whole list before any of its events runs.
            _EventCheckPool.Add(GameEventType.DeductionProps, EventCheck.DeductionProps);//扣除物品事件校验
        }

        #endregion
        #region 执行事件


        /// <summary>
        /// 执行指定事件
        /// </summary>
        /// <param name="oneEvent">事件对象</param>
        public static void ExcuteEvent(OneEvent oneEvent)
        {
            // A name with no registered handler returns silently with nothing logged, so an
            // unregistered type in event data produces no error.
            if (!_EventPool.ContainsKey(oneEvent.Name))
                return;
            // The try covers only the handler call, so an exception thrown by one handler is
            // logged and swallowed. When this is called from ExcuteAllEvent, the following events
            // in the list still run.
            try
            {
                    _EventPool[oneEvent.Name](oneEvent);
            }
            catch (Exception ex)
            {
                // The log line joins the event name, its parameters as text, the exception message
                // and the stack trace. There is no separator between the parameter text and the
                // message.
                Debug.LogError("执行游戏事件出错:" + oneEvent.Name + " " + oneEvent.GetParamsToString()+ex.Message+" "+ex.StackTrace);
            }
        }

        /// <summary>
        /// 执行静态事件列表中的所有事件
        /// </summary>
        /// <param name="eventList">事件列表</param>
        /// <param name="sender">事件发起者</param>
        public static void ExcuteAllEvent(List<EGameEvent> eventList, GameObject sender)
        {
            // All OneEvent objects are built first and run afterwards, so every GetAllParamet call
            // happens before the first handler executes.
            List<OneEvent> events = new List<OneEvent>();

            // OrderBy is a stable sort on IndexID, so events run in ascending IndexID, and events
            // with equal IndexID keep their list order. For example, IndexIDs 3, 1, 3 run as 1,
            // then the first 3, then the second 3. The caller's list itself is not reordered.
            eventList.OrderBy(c => c.IndexID).ToList().ForEach(e =>
            {
                // Only the name, parameters and sender are set here. OtherPars, MasterID and
                // IsLoopEvent are left as OneEvent initializes them.
                events.Add(new OneEvent() { Name = e.EventName, Params = e.GetAllParamet(), Sender =sender });
            });

            // This resolves to the List<OneEvent> overload, which skips an empty list and executes
            // the rest in order.
            ExcuteAllEvent(events);
        }

        /// <summary>
        /// 执行动态事件列表中的所有事件
        /// </summary>
        /// <param name="eventList">事件列表</param>
        /// <param name="sender">事件发起者</param>
        /// <param name="pars">其他参数</param>
        public static void ExcuteAllEvent<T>(List<T> eventList, GameObject sender = null,params object[] pars)
        {
            // The build-then-run order is the same as in the non-generic overload. The generic
            // form accepts lists of other element types and also attaches extra arguments and
            // status data to each event.
            List<OneEvent> events = new List<OneEvent>();

            // Each item is converted with "as EGameEvent" and then stable-sorted by IndexID, as in
            // the non-generic overload. A List<EGameEvent> passed with only a sender binds to the
            // non-generic overload instead of this one.
            eventList.Select(c=>(c as EGameEvent)).ToList().OrderBy(c => c.IndexID).ToList().ForEach(e =>
            {
                OneEvent oe = new OneEvent() { Name = e.EventName, Params = e.GetAllParamet(), Sender = sender };
                // Every event in the list gets the same extra arguments appended, in the order
                // they were passed. With pars (a, b) and two events, each event's OtherPars
                // receives a and then b. When no pars are given, params yields an empty array and
                // nothing is appended.
                foreach (var item in pars)
                {
                    oe.OtherPars.Add(item);
                }
                // The test is an exact runtime type match. An object of a class derived from
                // EStatusEvent therefore does not get MasterID or IsLoopEvent set here.
                if (e.GetType() == typeof(EStatusEvent))
                {
                    oe.MasterID = e.OwnerID;
                    // IsLoopEvent is true only when the status event's Type equals
                    // "StatusLoopEvent" exactly (ordinal, case-sensitive comparison). Any other
                    // Type, including null, gives false.
                    oe.IsLoopEvent = (e as EStatusEvent).Type == "StatusLoopEvent" ? true : false;
                }
                events.Add(oe);
            });

            // As in the other overload, this call binds to the List<OneEvent> version rather than
            // to itself, because an exact non-generic match is preferred over the generic method.
            ExcuteAllEvent(events);
        }

        /// <summary>
        /// 检查事件池中的所有事件
        /// </summary>
        /// <param name="eventList">事件列表</param>
        /// <param name="sender">事件发起者</param>
        public static bool CkeckAllEvent(List<EGameEvent> eventList, GameObject sender)
        {
            // Checks run in the list's own order, not sorted by IndexID, and stop at the first
            // failure, so later checks are not evaluated. An empty list passes.
            foreach (var item in eventList)
            {
                if (CheckEvent(item, sender) == false)
                    return false;
            }
            // This line is reached only when every event either passed its check or had no
            // registered check.
            return true;
        }

        /// <summary>
        /// 检查事件
        /// </summary>
        /// <param name="e">指定事件</param>
        /// <param name="sender">事件发起者</param>
        /// <returns>检查结果 true为通过</returns>
        public static bool CheckEvent(EGameEvent e, GameObject sender)
        {
            // An event type without a registered check counts as passing. With the table as filled
            // in the static constructor, only DeductionProps can fail here.
            if (!_EventCheckPool.ContainsKey(e.EventName))
            {
                return true;
            }
            // The OneEvent built for checking carries only the name, parameters and sender. It is
            // a separate object from the one built later for execution, so anything a check stores
            // on it does not reach the handler.
            OneEvent oe = new OneEvent() { Name = e.EventName, Params = e.GetAllParamet(), Sender = sender };
            // The check function's result is returned unchanged. Unlike ExcuteEvent, there is no
            // try block here, so an exception from a check propagates to the caller.
            return _EventCheckPool[e.EventName](oe);
        }

        /// <summary>
        /// 执行所有指定的游戏事件
        /// </summary>
        /// <param name="eventList">事件列表</param>
        public static void ExcuteAllEvent(List<OneEvent> eventList)
        {
            // Null or empty input does nothing, so callers may pass an empty list without guarding
            // it.
            if (eventList == null || eventList.Count == 0)
                return;
            foreach (var item in eventList)
            {
                // Events run synchronously in list order. Each one is isolated by ExcuteEvent's
                // error handling, so a failing handler never stops the ones after it.
                ExcuteEvent(item);
            }
        }

        #endregion
    }
}
