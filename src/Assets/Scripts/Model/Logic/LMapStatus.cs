/*
 * Keeps the game's level state in static fields and runs every change of level. The state covers
 * the current gate row, its scene controller, the loaded neighbour scenes, a pending warp and the
 * saved per-map object state. A full level change shows a transition window and loads the new
 * scene in single mode. Inside a level, ChangeGate re-targets the current gate, drops scenes that
 * are no longer neighbours and loads new ones additively through a coroutine. After a scene loads,
 * InitGate attaches behaviour components to placed objects from their table rows, then spawns or
 * restores the player, positions the camera and creates shared controllers once per process. Other
 * helpers switch far objects on and off by their distance from the camera, read and create saved
 * object records, write save slots, create pooled characters and assemble random maps from block
 * prefabs. SetCurrentStage and then SetCurrentStageController must run before anything that reads
 * GetCurrentGate or GetCurrentGateController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.GameObjects;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Lemon;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using Status = Assets.Scripts.Model.Logic.Status;
using DramaTrigger = Assets.Scripts.GameObjects.DramaTrigger;


namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// Every member is static, so one map state lives for the whole process and survives scene
    /// loads. Public fields can be written from anywhere.
    /// </summary>
    public class LMapStatus
    {
        ///<summary>
        /// 当前游戏启动后是否第一次打开当前关卡
        ///</summary>
        public static bool IsGameFirstOpened = true;

        ///<summary>
        /// 切换中
        ///</summary>
        public static bool InGateChange = false;

        ///<summary>
        /// 用于显示添加的对象
        ///</summary>
        public static int NewObjID = 0;
        ///<summary>
        /// 已加载的关卡
        ///</summary>
        public static List<string> LoadedGateList = new List<string>();
        ///<summary>
        /// 已创建的对象
        ///</summary>
        public static List<GameObject> CreatedObjList = new List<GameObject>();
        ///<summary>
        /// 正在加载的关卡
        ///</summary>
        public static List<string> LoadingAndLoadedGateList = new List<string>();
        ///<summary>
        /// 摄像头特效
        ///</summary>
        public static List<Component> CameraAfterEffectList = new List<Component>();
        ///<summary>
        /// 状态ID
        ///</summary>
        public static string StatusID = null;
        ///<summary>
        /// 需要将角色放在转生点
        ///</summary>
        public static bool NeedToBornPosition = false;

        ///<summary>
        /// 前一个关卡名
        ///</summary>
        public static string PreviousGateName = null;
        ///<summary>
        /// 当前关卡名
        ///</summary>
        public static string CurrentGateName = null;
        /// <summary>
        /// This is the gate table row whose Name matches CurrentGateName exactly. It stays null
        /// when no row matches. UnLoadGates, GetCurrentStageStatus and FindObjectStatus read its
        /// fields directly, so it must be set before they run.
        /// </summary>
        private static EGate _CurrentGate = null;
        /// <summary>
        /// SetCurrentStageController assigns this from the root GameObject named after the current
        /// gate. EnterGate sets it to null until that lookup runs again in the new scene.
        /// </summary>
        private static GateController GateObjController = null;
        private static string Gate_RootName = null;



        /// <summary>
        /// A one-shot latch for CreateGateSharedObjects. Once it is set, later calls return at
        /// once, so the sound, battle and task controller objects are built only the first time.
        /// </summary>
        private static bool IsCreatedGateSharedObjects = false;


        ///<summary>
        /// 边界自增值
        ///</summary>
        public static readonly int GrowBoundsGrid = 2;


        #region 关卡控制
        /// <summary>
        /// A value of 0 means no warp is in progress. ChangeGate refuses to switch gates while it
        /// is non-zero, and WarpGateEnd does nothing while it is zero.
        /// </summary>
        private static int WarpGateID = 0;
        /// <summary>
        /// The status ID from WarpGateStart. A full-load warp passes it on to EnterGate and to the
        /// teach-gate handler.
        /// </summary>
        private static string WarpGateStatusID = null;
        private static string _WarpActionName = "";
        /// <summary>
        /// Motion names are built as this name plus "_in" or "_out". Left empty, it falls back to
        /// "Warp", which gives "Warp_in" and "Warp_out".
        /// </summary>
        public static string WarpActionName
        {
            get
            {
                if (string.IsNullOrEmpty(_WarpActionName)) return "Warp";

                return _WarpActionName;
            }
            set { _WarpActionName = value; }
        }
        /// <summary>
        /// The warp destination, kept until WarpGateEnd clears it. EnterGate also writes it from
        /// its own argument. LoadPlayer's path without a saved status treats Vector3.zero as "no
        /// target", so a destination exactly at the origin leaves the player at the born point.
        /// </summary>
        private static Vector3 WarpGateTargetPosition = Vector3.zero;
        /// <summary>
        /// When true, the warp runs as an entry motion, then the move, then an exit motion. When
        /// false, the character is moved at once and resumed without motions.
        /// </summary>
        public static bool WarpGateIsPlayEffect = false;
        /// <summary>
        /// Forces the full EnterGate path even when the target gate is the current one. Without it,
        /// a same-gate warp only repositions the player.
        /// </summary>
        private static bool WarpGateForceReplace = false;
        /// <summary>
        /// The name of a scene object that the player is placed just above when the warp ends. An
        /// empty string or null skips that step.
        /// </summary>
        private static string WarpGateTargetObjP = "";
        /// <summary>
        /// LoadPlayer copies StatusID here when a challenge level loads with a saved status.
        /// </summary>
        public static string DlcLevelStatusID = null;
        ///<summary>
        /// 是否挑战关卡
        ///</summary>
        public static bool IsInDlcLevel = false;
        ///<summary>
        /// 挑战关卡层数
        ///</summary>
        public static int DlcLevelNum = 1;

        /// <summary>
        /// 获取当前关卡
        /// </summary>
        /// <returns></returns>
        public static EGate GetCurrentGate()
        {
            return _CurrentGate;
        }

        /// <summary>
        /// 获取当前关卡控制器
        /// </summary>
        /// <returns></returns>
        public static GateController GetCurrentGateController()
        {
            // This is null after EnterGate's reset until SetCurrentStageController runs again. It
            // is also null when no active root object carries the current gate's name.
            return GateObjController;
        }

        /// <summary>
        /// 设置当前关卡
        /// </summary>
        /// <param name="stageName"></param>
        public static void SetCurrentStage(string stageName)
        {
            // The name match below is exact and case-sensitive, and the first matching row wins.
            // An unknown name still updates CurrentGateName but leaves _CurrentGate null.
            CurrentGateName = stageName;
            _CurrentGate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == CurrentGateName);
        }

        /// <summary>
        /// Must run after the gate's scene has loaded and after SetCurrentStage. GameObject.Find
        /// only returns active objects, so the gate root has to be named exactly CurrentGateName
        /// and be active.
        /// </summary>
        public static void SetCurrentStageController()
        {
            GameObject gate = GameObject.Find(CurrentGateName);
            // Unity's implicit bool conversion is false for both null and destroyed objects, so
            // either case clears the root name and the controller.
            if (gate)
            {
                Gate_RootName = gate.name;
                GateObjController = gate.GetComponent<GateController>();
            }
            else
            {
                Gate_RootName = string.Empty;
                GateObjController = null;

            }
        }

        /// <summary>
        /// 进入关卡
        /// </summary>
        /// <param name="stageName"></param>
        public static void EnterGate(string stageName, Vector3 targetPosition = default, string statusID = null, bool isPlayEffect = false,bool needToBornPosition = false)
        {
            // The flag goes up before the transition so that ChangeGate calls made while the
            // window is showing are ignored.
            InGateChange = true;
            // The target is stored now because LoadPlayer reads it only after the new scene has
            // loaded. Only LoadPlayer's path without a saved status uses it.
            WarpGateTargetPosition = targetPosition;
            // The reset and the scene load happen inside the callback given to the transition
            // window, not immediately. The final argument is true only when the target name
            // differs from the current gate's name.
            AppUI.GetWindow<SceneTransitionWindow>(string.Empty).Show(1000f,
            () =>
            {
                //重置玩家数据
                LPlayerStatus.player = null;
                // Every pool is emptied before the single-mode load, which unloads all currently
                // loaded scenes, including the additive neighbours.
                EffectPoolManager.DestroyAllEffect();
                CharPoolManager.DestroyAll();
                AudioPoolManager.DestroyAll();
                SkillAreaPoolManager.DestroyAll();
                MissilesPoolManager.DestroyAll();
                MissilesAreaPoolManager.DestroyAll();
                // StatusID and NeedToBornPosition are assigned here, inside the callback, so the
                // LoadPlayer run triggered by the new scene sees the values for this entry.
                StatusID = statusID;
                NeedToBornPosition = needToBornPosition;
                PreviousGateName = null;
                _CurrentGate = null;
                GateObjController = null;
                // The old gate and controller are cleared first, and SetCurrentStage then fills
                // only the row. The controller stays null until SetCurrentStageController finds
                // the new root.
                SetCurrentStage(stageName);

                // Both lists restart with only the new gate registered. Neighbours are not carried
                // over, because a single-mode load discards their scenes.
                LoadedGateList.Clear();
                LoadingAndLoadedGateList.Clear();
                LoadingAndLoadedGateList.Add(CurrentGateName);
                // Single mode replaces all loaded scenes. The name given must be a scene in the
                // build settings.
                SceneManager.LoadSceneAsync(stageName, LoadSceneMode.Single);
            }, null, CurrentGateName != stageName);

            // This runs right after Show returns, outside the callback, so the tower view is
            // requested before the scene swap happens.
            AppUI.GetWindow<SceneTransitionWindow>(string.Empty).ShowTower(stageName);
        }

        /// <summary>
        /// 传送门进入
        /// </summary>
        public static void WarpGateStart(int gateID, Vector3 targetPosition, bool isPlayEffect, bool forceReplace, string statusId, string targetObjP = null)
        {
            // All warp parameters are parked in static fields because the move itself may happen
            // later, in WarpGatePlayerGo, after the entry motion has played.
            WarpGateStatusID = statusId;
            WarpGateID = gateID;
            WarpGateTargetPosition = targetPosition;
            WarpGateIsPlayEffect = isPlayEffect;
            WarpGateForceReplace = forceReplace;
            WarpGateTargetObjP = targetObjP;
            GameObject player =LPlayerStatus.GetCurrentPlayer();
            // The shared battle controller is paused before the player is moved. WarpGateEnd
            // resumes it the same way.
            LGame.Pause(SharedBattleCtr.GetSharedBattleCtr().gameObject, true, true, null);
            if (player != null)
            {
                player.GetComponent<CharCtr>().Pause();
            }
            // With the effect flag set, this method only starts the "_in" motion and does not call
            // WarpGatePlayerGo, so the warp stays pending with its fields set.
            if (WarpGateIsPlayEffect)
            {
                player.GetComponent<CharCtr>().ForcePlayMotion(WarpActionName + "_in");
            }
            else
            {
                // Without an effect, the move happens at once in this same call.
                WarpGatePlayerGo();
            }
        }

        ///<summary>
        /// 传送门玩家传送到目标位置
        ///</summary>
        public static void WarpGatePlayerGo()
        {
            // The target gate is looked up by ID and the current gate comes from SetCurrentStage.
            // Comparing their IDs decides between an in-place move and a full reload.
            EGate targetGate = LBase.Get<EGate>(WarpGateID);
            EGate currGate = GetCurrentGate();
            // In the same gate, and unless the caller forced a reload, the player is moved during
            // a short transition and the scene stays loaded.
            if (targetGate.ID == currGate.ID && !WarpGateForceReplace)
            {
                AppUI.GetWindow<SceneTransitionWindow>(string.Empty).Show(1f, () =>
                {
                    // The camera keeps its own z and takes the target's x and y, so the view is
                    // centred on the arrival point when the transition clears.
                    Vector3 camPos = LWeather.GetGateCamera().transform.position;
                    LPlayerStatus.GetCurrentPlayer().transform.position = WarpGateTargetPosition;
                    LWeather.GetGateCamera().transform.position = new Vector3(WarpGateTargetPosition.x, WarpGateTargetPosition.y, camPos.z);
                    LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().ResetTimeShiftStaus();
                    LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().ActiveRobotBall();
                }, () =>
                {
                    // The second callback finishes the warp, which resumes play, plays the exit
                    // motion or resumes the character, and clears the warp fields.
                    WarpGateEnd();
                });
            }
            else
            {
                // Otherwise a full level load runs. That path does not call WarpGateEnd here, so
                // the warp fields stay set until something else calls it. A teach gate comes back
                // to the gate the player warped from.
                string stageName = targetGate.Name;
                // The ref argument lets the teach-gate handler replace the scene name that is
                // loaded.
                if (targetGate.IsTeachGate) LTeachGate.Instance.OpenTeachGate(ref stageName, currGate.ID, WarpGateStatusID);
                // The effect flag and the born-position flag are both passed as false. The stored
                // warp target position is what LoadPlayer later reads.
                LMapStatus.EnterGate(stageName, WarpGateTargetPosition, WarpGateStatusID, false, false);
            }
        }

        /// <summary>
        /// 结束传送门传送
        /// </summary>
        public static void WarpGateEnd()
        {
            // A call with no warp in progress, or a second call for the same warp, does nothing
            // because the first call resets the ID to 0.
            if (WarpGateID == 0) return;
            LGame.Resume(SharedBattleCtr.GetSharedBattleCtr().gameObject, true);
            // With the effect, the "_out" motion is forced and CharCtr.Resume is not called here.
            // Without it, the paused character is resumed directly.
            if (WarpGateIsPlayEffect)
            {
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().ForcePlayMotion(WarpActionName + "_out");
            }
            else
            {
                LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().Resume();
            }
            // GameObject.Find misses inactive objects, and the distance culling in
            // ActiveReachesConditionalObj deactivates far ones. That is why the controller's
            // allObjList, which also keeps inactive objects, is checked as a fallback.
            if (!string.IsNullOrEmpty(WarpGateTargetObjP))
            {
                GameObject targetObj = GameObject.Find(WarpGateTargetObjP);
                if (targetObj == null && GetCurrentGateController().allObjList.ContainsKey(WarpGateTargetObjP))
                {
                    targetObj = GetCurrentGateController().allObjList[WarpGateTargetObjP];
                }
                if (targetObj != null)
                {
                    // The player is placed half a unit above the target object's pivot, with z
                    // forced to 0.
                    LPlayerStatus.GetCurrentPlayer().transform.position = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y + 0.5f, 0);
                    GameObject playerObj = LPlayerStatus.GetCurrentPlayer();
                    LWeather.GetGateCamera().transform.position = new Vector3(LWeather.GetGateCamera().transform.position.x, LWeather.GetGateCamera().transform.position.y, playerObj.transform.position.z);

                }
            }

            // Clearing everything, with the ID last set back to 0, ends the warp and lets
            // ChangeGate switch gates again.
            WarpGateID = 0;
            WarpGateStatusID = null;
            WarpGateTargetPosition = Vector3.zero;
            WarpGateIsPlayEffect = false;
            WarpGateForceReplace = false;
            WarpGateTargetObjP = string.Empty;
        }

        ///<summary>
        /// 切换关卡
        ///</summary>
        public static void ChangeGate(string stageName)
        {
            // Ignored during a full level load or a warp (a warp within the gate parks the player at
            // its target position, e.g. zero, which may lie in a neighbour's area), when already in
            // the target level, or when the current level was never registered as loading or loaded.
            if (InGateChange || WarpGateID != 0) return;
            if(stageName == CurrentGateName) return;
            if (!LoadingAndLoadedGateList.Contains(CurrentGateName)) return;
            // PreviousGateName is recorded before SetCurrentStage overwrites CurrentGateName.
            PreviousGateName = CurrentGateName;

            // The order matters here. The controller lookup uses the new CurrentGateName, and
            // UnLoadGates reads the new gate's CanGoGates.
            SetCurrentStage(stageName);
            SetCurrentStageController();

            // Unloading first trims both lists to the new gate and its neighbours. LoadAroundGate
            // then skips neighbours already registered and loads only the new ones.
            UnLoadGates();

            // A zero interval waits one frame between scene loads, and no completion callback is
            // needed here.
            LoadAroundGate(GetCurrentGateController(), 0f, null);

            EGate gate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == CurrentGateName);
            // The title is shown for 1.5 and the background music switches to the new gate's
            // track.
            Utility.ShowTitle(gate.UIShowName, 1.5f);
            Sound.PlayBackGroundMusic(gate.BackgroundMusic, 1f,true);

        }

        ///<summary>
        /// 加载周围的关卡
        ///</summary>
        public static void LoadAroundGate(GateController gateController, float jg, Action complatedAction)
        {
            // The gate row is found by the controller's GameObject name, so the root object has to
            // carry exactly the gate's Name.
            var currgate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == gateController.name);

            // CanGoGates lists neighbour IDs separated by '|'. "12|15" selects the rows with ID 12
            // and 15, and an empty value yields no neighbours.
            var roundGate =
                LBase.ListAll<EGate>()
                    .Where(c => !string.IsNullOrEmpty(currgate.CanGoGates) && currgate.CanGoGates.Split('|').Contains(c.ID.ToString())).ToList();
            List<string> loadLevel = new List<string>();
            List<string> loadMap = new List<string>();
            foreach (EGate canGoGate in roundGate)
            {
                // At most one scene per MapName is loaded. A neighbour that fails its conditions
                // is not recorded, so a later row with the same map can still be chosen.
                if (loadMap.Contains(canGoGate.MapName)) continue;
                var conditions = LObjectIndex.ListGameConditionByTypeAndOwnerID(ModelType.Gate, canGoGate.ID);

                // A gate with no conditions loads unconditionally. Otherwise every condition has
                // to pass.
                if (conditions.Count > 0 && !ConditionsManager.AllConditionsAgreedEx(conditions, null)) continue;
                loadLevel.Add(canGoGate.Name);
                loadMap.Add(canGoGate.MapName);

            }
            // The coroutine runs on the given controller, so Unity stops it if that controller's
            // object is destroyed or deactivated.
            gateController.StartCoroutine(BeginLoadGateList(loadLevel, jg, complatedAction));
        }

        /// <summary>
        /// 检查是否周边的关卡所有数据都已被加载
        /// </summary>
        /// <param name="gateController"></param>
        /// <returns></returns>
        public static bool IsAroundGateLoaded(GateController gateController)
        {
            // Used to ask whether every reachable neighbour has finished loading. The neighbour
            // list is built the same way as in LoadAroundGate.
            var currgate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == gateController.name);

            var roundGate =
                LBase.ListAll<EGate>()
                    .Where(c => !string.IsNullOrEmpty(currgate.CanGoGates) && currgate.CanGoGates.Split('|').Contains(c.ID.ToString())).ToList();
            bool result = true;
            foreach (EGate continueGate in roundGate)
            {
                var conditions = LObjectIndex.ListGameConditionByTypeAndOwnerID(ModelType.Gate, continueGate.ID);
                // LoadedGateList is checked here, not LoadingAndLoadedGateList, so a scene that is
                // still loading counts as missing. A neighbour whose conditions fail is never
                // counted as missing.
                if (!LoadedGateList.Contains(continueGate.Name) && ConditionsManager.AllConditionsAgreedEx(conditions, null))
                {
                    result = false;
                    break;
                }
            }
            // With no neighbours the result stays true.
            return result;
        }

        /// <summary>
        /// jg is the pause after each completed load, in seconds. complatedAction is optional.
        /// </summary>
        public static IEnumerator BeginLoadGateList(List<string> geteTransformList, float jg, Action complatedAction)
        {
            // An empty list fires the callback at once. The loop below then has nothing to do.
            if (geteTransformList.Count == 0 && complatedAction != null)
            {
                complatedAction();
            }

            for (int i = 0; i < geteTransformList.Count; i++)
            {
                // Names already registered, whether loading or loaded, are skipped without
                // waiting, so repeated requests for the same scene cost nothing.
                if (!LoadingAndLoadedGateList.Contains(geteTransformList[i]))
                {
                    // The name is registered before the load starts. Another coroutine started in
                    // the meantime therefore sees it and does not load the scene a second time.
                    LoadingAndLoadedGateList.Add(geteTransformList[i]);
                    AsyncOperation resourceRequest = SceneManager.LoadSceneAsync(geteTransformList[i], LoadSceneMode.Additive);

                    // Polls once per frame until the additive load reports done.
                    while (!resourceRequest.isDone)
                    {
                        yield return 0;
                    }

                    // The callback is tied to the last index actually being loaded here. If the
                    // last name was already registered and skipped, no callback is made.
                    if (i == geteTransformList.Count - 1 && complatedAction != null)
                    {
                        complatedAction();
                    }

                    if (resourceRequest.isDone)
                    {
                        // A zero interval waits a single frame. Otherwise the next load starts jg
                        // seconds later, so 0.5 spaces the loads half a second apart.
                        if (jg == 0)
                        {
                            yield return 0;
                        }
                        else
                        {
                            yield return new WaitForSeconds(jg);
                        }
                    }
                }
            }
        }

        ///<summary>
        /// 卸载多余的场景
        ///</summary>
        public static void UnLoadGates()
        {
            // Reads the current gate's neighbours, so SetCurrentStage must already have switched
            // to the new gate.
            var roundGate =
              LBase.ListAll<EGate>()
                  .Where(c => !string.IsNullOrEmpty(GetCurrentGate().CanGoGates) && GetCurrentGate().CanGoGates.Split('|').Contains(c.ID.ToString())).ToList();
            List<string> downloadGateList = new List<string>();
            foreach (EGate canGoGate in roundGate)
            {
                downloadGateList.Add(canGoGate.Name);
            }

             List<string> willremove = new List<string>();
            // Everything registered except the current gate and its neighbours is dropped. Moving
            // from A (neighbours B and C) to B (neighbours A and D) removes C and keeps A and B.
            foreach (string name in LoadingAndLoadedGateList)
            {
                if (name != CurrentGateName && !downloadGateList.Contains(name))
                {
                    willremove.Add(name);
                    // Only the controller's GateRoot is passed to Utility.Destroy. If the root
                    // cannot be found, nothing is destroyed, but the name is still removed from
                    // both lists.
                    var gate = GameObject.Find(name);
                    if (gate != null && gate.GetComponent<GateController>() != null)
                    {
                        Utility.Destroy(gate.GetComponent<GateController>().GateRoot);
                    }
                }
            }

            // Removal waits until after the loop because changing a List during foreach throws
            // InvalidOperationException.
            LoadingAndLoadedGateList.RemoveAll(c => willremove.Contains(c));
            LoadedGateList.RemoveAll(c => willremove.Contains(c));

        }

        ///<summary>
        /// 场景载入后，初始化关卡内资源
        ///</summary>
        public static void InitGate(GateController gateController, List<int> haveMountObjList)
        {
            // Challenge levels restored from a status start with no tasks and exactly one
            // shortcut.
            if (!string.IsNullOrEmpty(StatusID) && IsInDlcLevel)
            {
                var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                playerStatus.TaskList.Clear();
                playerStatus.ShortcutKeyList.Clear();
                // Integer division gives Num = 5 × (1 + floor/10): floors 1 to 9 give 5, 10 to 19
                // give 10, and floor 25 gives 15.
                playerStatus.ShortcutKeyList.Add(new IMRoleShortcutKey()
                {
                    Key = "Alpha1",
                    IsSelected = true,
                    Num = 5 * (1 + DlcLevelNum/10),
                    Position = 1,
                    PropsID = 206
                });
            }
            // The component is added only when it is absent, so running InitGate again on the same
            // gate does not stack duplicate GateAreaTrigger scripts.
            Transform DeadBoundaries_T = gateController.transform.Find("GateAreaTrigger");

            if (DeadBoundaries_T != null && DeadBoundaries_T.gameObject.GetComponent<GateAreaTrigger>() == null)
                DeadBoundaries_T.gameObject.AddComponent<GateAreaTrigger>();
            
            DateTime loaddtime = DateTime.Now;
             loaddtime = DateTime.Now;

            // Non-NPC objects are mounted first. The shared ID list makes repeated calls skip
            // objects that are already mounted.
            MountAllWithOutNPCScript(gateController, haveMountObjList);

            Utility.DebugLog("MountAllWithOutNPCScript耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);

            loaddtime = DateTime.Now;

            CharPoolManager.LoadGateCharToPool(gateController);

            Utility.DebugLog("LoadCharToPool耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);

            loaddtime = DateTime.Now;

            //加载玩家
            // A neighbour loaded around the current gate leaves the player where it is.
            if (gateController.name == CurrentGateName)
                LoadPlayer(gateController);

            Utility.DebugLog("LoadPlayer耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);

            loaddtime = DateTime.Now;

            //创建主摄像头
            CreateMainCamera(gateController);
            Utility.DebugLog("创建主摄像头耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);
            loaddtime = DateTime.Now;
            //创建共享对象

            CreateGateSharedObjects(gateController);

            // Drops are restored from the current gate's stage status, not from the gate being
            // initialised, whenever a StatusID is set.
            if (!string.IsNullOrEmpty(StatusID) )
            {
                var stageIM = GetCurrentStageStatus();
                if (stageIM != null)
                {
                    foreach (var propsInfo in stageIM.DropPropsList)
                    {
                        LPlayerStatus.CreateDropPropsModelByStatus(propsInfo);
                    }
                }
            }

            RENNETIXResource.UnLoadAllAssetBundle();

            Utility.DebugLog("CreateGateSharedObjects耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);

            loaddtime = DateTime.Now;

            // OpenGate runs before InitAllIndex.
            LGateShare.Instance.OpenGate();
            LObjectIndex.InitAllIndex();
            // Boss-battle music overrides the level music while the flag is set. A neighbour loaded
            // around the current gate leaves the current gate's music playing.
            if (StatusManager.Instance.GStatus.InBoosBattle)
            {
                Sound.PlayBackGroundMusic(StatusManager.Instance.GStatus.BackGroundMusic, 1f,true);
            }
            else if (gateController.name == CurrentGateName)
            {
                Sound.PlayBackGroundMusic(gateController.MyGate.BackgroundMusic, 1f,true);
            }
            Utility.DebugLog("初始化所有对象索引耗时:" + (DateTime.Now - loaddtime).TotalMilliseconds);

        }

        ///<summary>
        /// 加载玩家角色
        ///</summary>
        public static void LoadPlayer(GateController gateController)
        {
            // An existing player object is reused, and only its placement and status are redone
            // below. The block creates one only when none exists yet.
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player == null)
            {
                // FindObjectOfType returns the first active PlayerBorn across all loaded scenes.
                // The PlayerBorn case of MountOneScript adds this component, which is why InitGate
                // mounts scripts before calling LoadPlayer.
                PlayerBorn playerBorn = UnityEngine.Object.FindObjectOfType<PlayerBorn>();
                string prefabName = playerBorn.m_PlayerPrefab;
                // The character is named after its prefab plus "_Player" and created at level 1.
                player = CreateChar(gateController, prefabName,  prefabName + "_Player", 1, "StandBy");
                player.SetActive(true);
                // The player is detached to become a root object, because DontDestroyOnLoad below
                // only affects root GameObjects.
                player.transform.parent = null;
                player.transform.rotation = playerBorn.transform.rotation;
                player.tag = "Player";
                //主角阵营
                var charInstanceModel = player.GetComponent<CharInstanceModel>();
                if (charInstanceModel != null)
                {
                    charInstanceModel.RoleStatus.SideNum = CampType.Player;
                }
                
                // The controller, the bridge exit and the landing collider trigger are set up only
                // when the prefab lacks a PlayerController, so a controller that is already
                // present is not initialised twice.
                if (player.GetComponent<PlayerController>() == null)
                {
                    player.AddComponent<PlayerController>();
                    player.GetComponent<PlayerController>().ExitBridge();
                    LandingTriggerCtr landing = player.GetComponentInChildren<LandingTriggerCtr>();
                    if (landing && !landing.GetComponent<CharColliderTriggerCtr>())
                    {
                        landing.gameObject.AddComponent<CharColliderTriggerCtr>();
                    }
                }
                player.transform.position = playerBorn.transform.position;
                // The player survives later single-mode scene loads.
                UnityEngine.Object.DontDestroyOnLoad(player);

                GameObject cameraObj = LWeather.GetGateCamera();
                // The camera is retargeted here only if it already exists. CreateMainCamera sets
                // the same target again after it makes sure the camera exists.
                if (cameraObj != null && cameraObj.GetComponent<GamePlayCameraCtr>() != null)
                {
                    cameraObj.GetComponent<GamePlayCameraCtr>().m_TargetTransform = player.transform;
                }

                //角色属性初始化
                var playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                // The saved status object replaces the character's role status and skill list.
                // IsDead is cleared first so a restored character starts alive.
                if (playerStatus != null)
                {
                    if (playerStatus.IsDead)
                    {
                        playerStatus.IsDead = false;
                    }

                    charInstanceModel.RoleStatus = playerStatus;

                    player.GetComponent<CharSkillCtr>().SkillCastList = playerStatus.SkillCastList;
                }

                player.GetComponent<CharCtr>().InitCharForword();
            }

            // Remembers which status a challenge level was entered with.
            if (IsInDlcLevel && !string.IsNullOrEmpty(StatusID))
            {
                DlcLevelStatusID = StatusID;
            } 
            // Saved-game path. Worn appearance items are reset, the saved status is loaded and the
            // scene weather is applied again.
            if (!string.IsNullOrEmpty(StatusID))
            {
                LPlayerStatus.CloseAllFashionOrHairOrWeapon(player);
                LPlayerStatus.LoadStatus(player);

                //重新应用场景氛围
                LWeather.LoadWeather(LWeather.GetGateWeatherObj());

                player.GetComponent<PlayerController>().ActiveRobotBall();
                //主角加载时检查所有状态动作消耗
                Status.RoleStatusTrigger(player, StatusFuncType.AchievementTrigger, false);
                Status.RoleStatusTrigger(player, StatusFuncType.LevelUpTrigger, false);
                Status.RoleStatusTrigger(player, StatusFuncType.CharIllustrationTrigger, false);
                Status.RoleStatusTrigger(player, StatusFuncType.MaterialTrigger, false);
                // Clearing the flag makes later loads without a StatusID take the plain reposition
                // branch.
                IsGameFirstOpened = false;
                var currentRoleStatus = LPlayerStatus.GetCurrentPlayerStatus();
                // Every prop whose PropID matches the equipped hair or fashion item is removed,
                // not just one copy.
                var hairEquipment = currentRoleStatus.EquipmentList.FirstOrDefault(c => c.Slot == EquipmentSlot.Hair);
                var fashionEquipment = currentRoleStatus.EquipmentList.FirstOrDefault(c => c.Slot == EquipmentSlot.Fashion);
                if (hairEquipment != null)
                {
                    currentRoleStatus.PropsList.RemoveAll(c => c.PropID == hairEquipment.PropsID);
                }
                if (fashionEquipment != null)
                {
                    currentRoleStatus.PropsList.RemoveAll(c => c.PropID == fashionEquipment.PropsID);
                }
                List<IMRoleProps> willremove = new List<IMRoleProps>();

                // Hair and fashion props are grouped by PropID, and each group with more than one
                // entry loses the entry with the lowest Num. With Num values 1, 2 and 5, only the
                // Num 1 entry goes. Ties keep list order.
                foreach (var group in currentRoleStatus.PropsList.Where(c => c.EquippedPart == EquipmentType.Hair || c.EquippedPart == EquipmentType.Fashion).GroupBy(c => c.PropID))
                {
                    if (group.Count() > 1)
                    {
                        var first = group.OrderBy(c => c.Num).FirstOrDefault();
                        willremove.Add(first);
                    }
                }
                // Removal happens after enumeration, because removing inside the query's foreach
                // would change the source list mid-iteration.
                willremove.ForEach(c => currentRoleStatus.PropsList.Remove(c));

                // A leading 'v' is dropped, so "v2019.0.500" becomes "2019.0.500". The comparison
                // that follows is textual, and "2019.0.500" sorts before the fixed string, so the
                // block runs.
                string localGameVersion = StatusManager.Instance.GStatus.GameVersion.TrimStart('v');
                Debug.Log("GameVersion:" + localGameVersion);
                if (string.Compare("2019.0.600", localGameVersion) > 0)
                {
                    for (int i = 0; i < StatusManager.Instance.GStatus.MapStatusList.Count; i++)
                    {
                        var map = StatusManager.Instance.GStatus.MapStatusList[i];
                        // The three map names are matched case-insensitively. For each matching
                        // map, the first Door status whose Value is "rest_1" is deleted.
                        if (map.Name.ToLower() == "Shadowland".ToLower() || map.Name.ToLower() == "Devil's room".ToLower() ||
                            map.Name.ToLower() == "Death Purgatory".ToLower())
                        {
                            var old_rest2 = map.ObjectStatusList.FirstOrDefault(c => c.Type == "Door" && c.Value == "rest_1");
                            if (old_rest2 != null)
                            {
                                map.ObjectStatusList.Remove(old_rest2);
                            }
                        }
                    }
                    // In Roguelike mode, a player found in block "2" or in the old rest area is
                    // moved to the "area2_start_signal" object, if that object is active.
                    if (StatusManager.Instance.GStatus.GameModel == GameModelType.Roguelike)
                    {
                        var currentMapBlock = gateController.GetPlayerInArea();
                        if ((currentMapBlock != null && currentMapBlock.BlockName == "2") || gateController.IsPlayerInOldRest2())
                        {
                            var rest_2 = GameObject.Find("area2_start_signal");
                            if (rest_2 != null)
                            {
                                player.transform.position = new Vector3(rest_2.transform.position.x,
                                    rest_2.transform.position.y, 0);
                            }
                        }
                    }
                    else if (StatusManager.Instance.GStatus.GameModel == GameModelType.Normal)
                    {
                        // In Normal mode, a player in the old rest area is moved to this gate's
                        // Door row whose Paramet6 is "rest_2", provided allObjList holds its scene
                        // object.
                        var isInold = gateController.IsPlayerInOldRest2();
                        if (isInold)
                        {
                            var stage = GetCurrentStageStatus();
                            var door = LBase.ListAll<EGateObject>().FirstOrDefault(c => c.GateID == gateController.MyGate.ID && c.Type == GateObjectType.Door && c.Paramet6 == "rest_2");
                            if (door != null && gateController.allObjList.ContainsKey(door.Name))
                            {
                                var doorObj = gateController.allObjList[door.Name];
                                if (doorObj != null)
                                {
                                    player.transform.position = new Vector3(doorObj.transform.position.x,doorObj.transform.position.y,0);
                                }
                            }
                        }
                    }
                }
                // The "rest_2" door is tried first. A missing door, or one standing at the origin,
                // leaves displayPos at zero and falls back to the PlayerBorn point.
                if (NeedToBornPosition)
                {
                    Vector3 displayPos = Vector3.zero;
                    var stage = GetCurrentStageStatus();
                    var door = LBase.ListAll<EGateObject>().FirstOrDefault(c => c.GateID == gateController.MyGate.ID && c.Type == GateObjectType.Door && c.Paramet6 == "rest_2");
                    if (door != null && gateController.allObjList.ContainsKey(door.Name))
                    {
                        var doorObj = gateController.allObjList[door.Name];
                        if (doorObj != null)
                        {
                            displayPos = doorObj.transform.position;
                        }
                    }
                    if (displayPos == Vector3.zero)
                    {
                        PlayerBorn playerBorn = UnityEngine.Object.FindObjectOfType<PlayerBorn>();
                        player.transform.position = playerBorn.transform.position;
                    }
                    else
                    {
                        player.transform.position = new Vector3(displayPos.x,displayPos.y,0);
                    }
                }
            }
            else
            {
                // Fresh-start path for the first load of the process. It loads status, zeroes
                // mastery and seeds the random locks once.
                if (IsGameFirstOpened) //游戏第一次启
                {
                    IsGameFirstOpened = false;

                    LPlayerStatus.CloseAllFashionOrHairOrWeapon(player);
                    LPlayerStatus.LoadStatus(player);
                    player.GetComponent<CharInstanceModel>().RoleStatus.MasteryNum = 0;
                    PlayerBorn playerBorn = UnityEngine.Object.FindObjectOfType<PlayerBorn>();

                    player.transform.position = playerBorn.transform.position;
                    // A stored warp target overrides the born point unless it is exactly
                    // Vector3.zero.
                    if (WarpGateTargetPosition != Vector3.zero)
                    {
                        player.transform.position = WarpGateTargetPosition;
                    }
                    player.GetComponent<CharCtr>().InitCharForword();

                    InitRandomLock();
                }
                else
                {
                    // A later load without a saved status only repositions the player: a warp
                    // target if one is set, otherwise the born point.
                    PlayerBorn playerBorn = UnityEngine.Object.FindObjectOfType<PlayerBorn>();
                    player.transform.position = playerBorn.transform.position;
                    if (WarpGateTargetPosition != Vector3.zero)
                    {
                        player.transform.position = WarpGateTargetPosition;
                    }
                    player.GetComponent<CharCtr>().InitCharForword();
                    player.GetComponent<PlayerController>().ActiveRobotBall();
                }
            }

            // The controller is enabled on every path, and the figure refresh runs last, after any
            // status or equipment changes above.
            player.GetComponent<PlayerController>().enabled = true;
            LPlayerStatus.RefreshPlayerFigure(player);
        }

        ///<summary>
        /// 创建主摄像头
        ///</summary>
        public static void CreateMainCamera(GateController gateController)
        {
            // The weather and camera prefab is instantiated only if no weather object exists yet.
            // It is given LWeather.GateWeatherName as its name.
            if (LWeather.GetGateWeatherObj() == null)
            {
                GameObject cameraObjInstance = UnityEngine.Object.Instantiate(RENNETIXResource.Load<GameObject>("Prefabs/Other/UniStormPrefab_C_Basic"));
                cameraObjInstance.name = LWeather.GateWeatherName;
                cameraObjInstance.SetActive(true);
                
                LWeather.LoadWeather(cameraObjInstance);
            }
            LWeather.GetGateWeatherObj().SetActive(true);
            GamePlayCameraCtr cameraMainCtr = LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>();
            // Any pending focus or camera animation is cancelled before the camera is pointed at
            // the player.
            cameraMainCtr.CancelCameraFocus();
            cameraMainCtr.CancelAnimatorPlay();
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            cameraMainCtr.m_TargetTransform = player.transform;
            Vector3 cameraPos = LWeather.GetGateCamera().transform.position;
            Vector3 playerpos = LPlayerStatus.GetCurrentPlayer().transform.position;
            // The camera snaps to the player's x and y and keeps its own z depth.
            LWeather.GetGateCamera().transform.position = new Vector3(playerpos.x, playerpos.y, cameraPos.z);

            MountCameraAfterEffects(LWeather.GetGateCamera());
        }

        public static void MountCameraAfterEffects(GameObject cameraObj)
        {
            // Effects come from the Art object of the current gate's controller, not from the
            // controller passed to InitGate.
            GameObject art = GetCurrentGateController().Art;
            foreach (var oldEffect in  CameraAfterEffectList)
            {
                UnityEngine.Object.DestroyImmediate(oldEffect);
            }
            CameraAfterEffectList.Clear();
            // Each MonoBehaviour on Art is recreated on the camera as a new component of the same
            // type, and its fields are copied across with AttrCopy.
            MonoBehaviour[] artBehaviours = art.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour artBehaviour in artBehaviours)
            {
                object sourceBehaviour = (object)artBehaviour;
                Type behaviourType = sourceBehaviour.GetType();

                Component addedEffect = cameraObj.AddComponent(behaviourType);
                AttrCopy(sourceBehaviour, addedEffect);
                CameraAfterEffectList.Add(addedEffect);
            }
        }

        /// <summary>
        /// Type.GetFields() with no flags returns public fields only, so private fields, including
        /// serialized ones, and properties are not copied. Reference-typed values end up shared
        /// between the source and the copy.
        /// </summary>
        static void AttrCopy(object source, object target)
        {
            foreach (var field in source.GetType().GetFields())
            {
                field.SetValue(target, field.GetValue(source));
            }
        }
        ///<summary>
        /// 创建关卡共享对象
        ///</summary>
        public static void CreateGateSharedObjects(GateController gateController)
        {
            // The latch is set before the objects are built. The sound, battle (with EffectMgr)
            // and task controller objects are created only on the first call.
            if (IsCreatedGateSharedObjects) return;
            IsCreatedGateSharedObjects = true;
            
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            GameObject soundObj = new GameObject();
            soundObj.name = "SoundCtr";
            soundObj.AddComponent<GlobalSoundSettings>();
            GameObject battleObj = new GameObject();
            battleObj.name = "SharedBattleCtr";
            battleObj.transform.position = Vector3.zero;
            battleObj.AddComponent<SharedBattleCtr>();
            battleObj.AddComponent<EffectMgr>();
            battleObj.transform.position = Vector3.zero;
            
            
            GameObject taskCtrObj = new GameObject();
            taskCtrObj.name = "Gate_TaskCtr";
            taskCtrObj.AddComponent<TaskCtr>();
        }

        ///<summary>
        /// 将关卡内所有对象绑定脚本
        ///</summary>
        public static void MountAllWithOutNPCScript(GateController gateController, List<int> mountObjList)
        {
            var currgate = LBase.ListAll<EGate>().FirstOrDefault(c => c.Name == gateController.name);

            // NPC names come from the controller's MyGate. Any row that shares a name with an NPC
            // is deferred along with the NPCs, and the NPC mounting methods attach it after the
            // character is spawned.
            List<EGateObject> npcList = LObjectIndex.ListGateObjByGateID(gateController.MyGate.ID).Where(c => c.Type == GateObjectType.NPC).ToList();

            foreach (EGateObject gobj in LObjectIndex.ListGateObjByGateID(currgate.ID).Where(c=>!npcList.Any(n=>n.Name == c.Name) ).ToList())
            {
                MountOneScript(gateController, mountObjList, gobj);
            }
        }

        /// <summary>
        /// 将关卡内所有对象绑定脚本
        /// </summary>
        /// <param name="gateController"></param>
        /// <param name="mountObjList"></param>
        /// <param name="gobj"></param>
        private static void MountOneScript(GateController gateController, List<int> mountObjList, EGateObject gobj)
        {
            // Rows are de-duplicated by ID, and rows with no scene object are skipped. The ID is
            // recorded before the switch, so a mount that throws is not retried.
            if (mountObjList.Contains(gobj.ID)) return;
            if(!gateController.allObjList.ContainsKey(gobj.Name)) return;
            var obj = gateController.allObjList[gobj.Name];

            mountObjList.Add(gobj.ID);
            // An exception while mounting one object is logged and swallowed, so the remaining
            // objects still get their scripts.
            try
            {

                switch (gobj.Type)
                {
                    case GateObjectType.Bed:
                        BedObj bedObj = obj.AddComponent<BedObj>();
                        // Beds and chairs are also registered on the controller so it can list
                        // them.
                        gateController.GateBeds.Add(bedObj);
                        break;
                    case GateObjectType.BreakItem:
                        {
                            // Break-item settings are read from Paramet1 to Paramet8, plus
                            // Paramet11 for the break power.
                            var breakObj = obj.AddComponent<BreakItemCtr>();
                            breakObj.EntityID = gobj.ID;
                            breakObj.SaveStatus = gobj.Paramet1.ToBool();
                            breakObj.HP = gobj.Paramet2.ToInt();
                            breakObj.EffectName = gobj.Paramet3;
                            breakObj.ShakeTime = gobj.Paramet4.ToFloat();
                            breakObj.ShakeRange = gobj.Paramet5.ToFloat();
                            breakObj.ShakeLostParam = gobj.Paramet6.ToFloat();
                            breakObj.HitSound = gobj.Paramet7;
                            breakObj.BreakSound = gobj.Paramet8;
                            breakObj.BreakPow = gobj.Paramet11.ToFloat();
                        }
                        break;
                    case GateObjectType.Chair:
                        var chairObj = obj.AddComponent<ChairObj>();
                        gateController.GateChairs.Add(chairObj);
                        break;
                    case GateObjectType.Door:

                        // A door's optional fields keep the component's defaults when their
                        // parameter is empty. Its opened and before-open events come from the
                        // event index, and every door is registered in
                        // LGameObjectManager.AllDoorList.
                        DoorObj door = obj.AddComponent<DoorObj>();
                        door.ObjId = gobj.ID;
                        door.SaveStatus = gobj.Paramet1.ToBool();
                        door.AutoOpenDoorList =
                            (List<AutoOpenDoor>)OneParamet.GetParametValue(gobj.Paramet2, "list<autoopendoor>", new List<AutoOpenDoor>());
                        if (!string.IsNullOrEmpty(gobj.Paramet3))
                            door.DefaultStep = gobj.Paramet3.ToInt();
                        if (!string.IsNullOrEmpty(gobj.Paramet4))
                            door.MaxSetp = gobj.Paramet4.ToInt();

                        door.SetMiniIcon(gobj.Paramet5);
                        if (!string.IsNullOrEmpty(gobj.Paramet6))
                            door.Tag = gobj.Paramet6;
                        if (!string.IsNullOrEmpty(gobj.Paramet7))
                            door.isCloseTip = gobj.Paramet7.ToBool();
                        door.DoorOpenedEventList = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.DoorOpened, gobj.ID);
                        door.DoorOpeningEventList = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.DoorBeforOpen, gobj.ID);

                        LGameObjectManager.AllDoorList.Add(obj);
                        break;
                    case GateObjectType.Missile:
                        var missile = obj.AddComponent<GameObjectBase>();
                        missile.MissileID = gobj.Paramet1.ToInt();
                        break;
                    case GateObjectType.Move_Box:
                        MoveBoxObj moveBoxObj = obj.AddComponent<MoveBoxObj>();
                        moveBoxObj.SaveStatus = gobj.Paramet1.ToBool();
                        moveBoxObj.FloatSound = gobj.Paramet2;
                        moveBoxObj.LandingSound = gobj.Paramet3;
                        moveBoxObj.MoveSound = gobj.Paramet4;
                        break;
                    case GateObjectType.NPCBorn:
                        {
                            // Paramet2 is a '|' list of possible enemies. An empty Paramet5 is
                            // written back into the row as "false". Paramet13 is inverted, so
                            // "true" hides the boss health bar, and a non-empty Paramet14
                            // overrides Paramet6's warn distance.
                            NPCBorn npcBorn = obj.AddComponent<NPCBorn>();
                            npcBorn.sureDestory = gobj.Paramet1.ToBool();
                            npcBorn.m_MaybeEnemyList = gobj.Paramet2.Split('|');
                            npcBorn.Backword = gobj.Paramet3.ToBool();
                            npcBorn.BornTime = gobj.Paramet4.ToFloat();
                            if (string.IsNullOrEmpty(gobj.Paramet5))
                            {
                                gobj.Paramet5 = "false";
                            }
                            npcBorn.AutoBorn = gobj.Paramet5.ToBool();
                            if (!string.IsNullOrEmpty(gobj.Paramet6))
                                npcBorn.WarnDistanceX = gobj.Paramet6.ToFloat();
                            if (!string.IsNullOrEmpty(gobj.Paramet7))
                                npcBorn.ChaseDistanceLimit = gobj.Paramet7.ToFloat();
                            if (!string.IsNullOrEmpty(gobj.Paramet8))
                                npcBorn.WorkPosition = (Vector3)OneParamet.GetParametValue(gobj.Paramet8, "vector3", Vector3.zero);
                            if (!string.IsNullOrEmpty(gobj.Paramet9))
                                npcBorn.WalkGuardPointList = (List<Vector3>)OneParamet.GetParametValue(gobj.Paramet9, "list<vector3>", new List<Vector3>());
                            npcBorn.ActionModel = gobj.Paramet10;
                            npcBorn.DeathEvents = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObjDeath, gobj.ID);
                            if (!string.IsNullOrEmpty(gobj.Paramet11))
                                npcBorn.IsOnlyUseSelfDrop = gobj.Paramet11.ToBool();
                            npcBorn.SelfDropName = gobj.Paramet12;
                            if (!string.IsNullOrEmpty(gobj.Paramet13))
                                npcBorn.ShowBossBloodVolume = !gobj.Paramet13.ToBool();
                            if (!string.IsNullOrEmpty(gobj.Paramet14))
                                npcBorn.WarnDistanceX = gobj.Paramet14.ToFloat();
                            gateController.NPCBornList.Add(npcBorn);
                        }
                        break;
                    case GateObjectType.NPCBornTrigger:
                        {
                            // Paramet3 and Paramet4 are optional and leave the component's
                            // defaults when empty.
                            NPCBornTrigger npcBornTrigger = obj.AddComponent<NPCBornTrigger>();
                            npcBornTrigger.InAreaRandomPos = gobj.Paramet1.ToBool();
                            npcBornTrigger.LimitEffCount = gobj.Paramet2.ToInt();
                            if (!string.IsNullOrEmpty(gobj.Paramet3))
                                npcBornTrigger.CoolingTime = gobj.Paramet3.ToFloat();
                            if (!string.IsNullOrEmpty(gobj.Paramet4))
                                npcBornTrigger.InRangeTrigger = gobj.Paramet4.ToBool();
                        }
                        break;
                    case GateObjectType.ObstacleTrigger:
                        {
                            ObstacleTrigger obstacleTrigger = obj.AddComponent<ObstacleTrigger>();
                            obstacleTrigger.LeftEffectName = gobj.Paramet1;
                            obstacleTrigger.RightEffectName = gobj.Paramet2;
                            obstacleTrigger.UseLeft = gobj.Paramet3.ToBool();
                            obstacleTrigger.UseRight = gobj.Paramet4.ToBool();
                            if (!string.IsNullOrEmpty(gobj.Paramet5))
                            {
                                obstacleTrigger.NeedEventTrigger = gobj.Paramet5.ToBool();
                            }
                        }
                        break;
                    case GateObjectType.PlayerBorn:

                        // The prefab name in Paramet1 is what LoadPlayer reads through
                        // FindObjectOfType<PlayerBorn>.
                        PlayerBorn playerBorn = obj.AddComponent<PlayerBorn>();
                        playerBorn.m_PlayerPrefab = gobj.Paramet1;
                        gateController.PlayerBorn = playerBorn;
                        break;
                    case GateObjectType.Swtich:
                        {
                            // Paramet4 to Paramet8 are parsed by OneParamet with fallbacks of
                            // zero. The switch is registered in LGameObjectManager.AllSwitchList.
                            var switchObj = obj.AddComponent<SwitchObjCtr>();
                            switchObj.SaveStatus = gobj.Paramet1.ToBool();
                            switchObj.DoorListName = gobj.Paramet2;
                            switchObj.IsFocusDoor = gobj.Paramet3.ToBool();
                            switchObj.FocusCameraRelativePos =
                                (Vector3)OneParamet.GetParametValue(gobj.Paramet4, "vector3", Vector3.zero);
                            switchObj.FocusMoveToTime =
                                (float)OneParamet.GetParametValue(gobj.Paramet5, "float", 0f);
                            switchObj.FocusTime = (float)OneParamet.GetParametValue(gobj.Paramet6, "float",
                                0f);
                            switchObj.MaxSetp = (int)OneParamet.GetParametValue(gobj.Paramet7, "int", 0);
                            if (!string.IsNullOrEmpty(gobj.Paramet8))
                                switchObj.DefaultStep = (int)OneParamet.GetParametValue(gobj.Paramet8, "int", 0);
                            
                            LGameObjectManager.AllSwitchList.Add(obj);
                        }
                        break;
                    case GateObjectType.DramaTrigger:
                        {
                            DramaTrigger dramaTriggerObj = obj.AddComponent<DramaTrigger>();
                            dramaTriggerObj.m_DetectionDistance =
                                (float)OneParamet.GetParametValue(gobj.Paramet1, "float", 0f);
                            dramaTriggerObj.m_DramaID = (int)OneParamet.GetParametValue(gobj.Paramet2, "int", 0);
                        }
                        break;
                    case GateObjectType.TipsTrigger:
                        {
                            TipsTrigger tipsTriggerObj = obj.AddComponent<TipsTrigger>();
                            tipsTriggerObj.m_DetectionDistance = (float)OneParamet.GetParametValue(gobj.Paramet1, "float", 0f);
                            tipsTriggerObj.m_TipsID = (int)OneParamet.GetParametValue(gobj.Paramet2, "int", 0);
                            tipsTriggerObj.m_TipsPosition = (Vector3)OneParamet.GetParametValue(gobj.Paramet3, "vector3", Vector3.zero);
                        }
                        break;
                    case GateObjectType.DialogBoxTrigger:
                        {
                            DialogBoxTrigger dialogObj = obj.AddComponent<DialogBoxTrigger>();
                            dialogObj.groupName = (string)OneParamet.GetParametValue(gobj.Paramet1, "string", "");
                            dialogObj.SaveStatus = gobj.Paramet2.ToBool();
                            dialogObj.LazyTime = (float) OneParamet.GetParametValue(gobj.Paramet3, "float", 0);

                        }
                        break;
                    case GateObjectType.Char:
                        {
                            // Paramet1 is a role ID. The placed object becomes a static character,
                            // and its movement values are copied from the role's base attributes
                            // when those exist.
                            ERole role = LBase.Get<ERole>((int)OneParamet.GetParametValue(gobj.Paramet1, "int", 0));

                            CharCtr charCtr = obj.AddComponent<CharCtr>();
                            charCtr.m_RoleName = role.RoleName;
                            charCtr.IsStatic = true;

                            LPlayerStatus.InitRoleData(obj, 1);
                            ERoleBaseAttributeList roleBaseAtt = LObjectIndex.GetRoleBaseAttributeByRoleName(role.RoleName);
                            if (roleBaseAtt != null)
                            {
                                charCtr.m_ExtraJumpingLimit = roleBaseAtt.m_ExtraJumpingLimit;
                                charCtr.m_MovePower = roleBaseAtt.m_MovePower;
                                charCtr.m_WalkPower = roleBaseAtt.m_WalkPower;
                                charCtr.m_StandardRunVelocity = roleBaseAtt.m_StandardRunVelocity;
                                charCtr.m_MinStepVelocity = roleBaseAtt.m_MinStepVelocity;
                                charCtr.m_StandardClimbVelocity = roleBaseAtt.m_StandardClimbVelocity;
                                charCtr.m_MinClimbVelocity = roleBaseAtt.m_MinClimbVelocity;
                                charCtr.m_FloatMovePow = roleBaseAtt.m_FloatMovePow;
                                charCtr.m_JumpPower = roleBaseAtt.m_JumpPower;
                                charCtr.m_ClimbForce = roleBaseAtt.m_ClimbForce;
                                charCtr.m_CharDeadPrefabName = role.RoleName + "Dead";
                                charCtr.m_IsIngoreBackAndDown = roleBaseAtt.m_IsIngoreBackAndDown;
                            }
                        }
                        break;
                    case GateObjectType.StoryTrigger:
                        // Paramet2 holds the story ID and Paramet3 the trigger count.
                        StoryTrigger story = obj.AddComponent<StoryTrigger>();

                        story.m_StoryID =
                            (int)OneParamet.GetParametValue(gobj.Paramet2, "int", 0);

                        story.m_CanTriggerTimes =
                            (int)OneParamet.GetParametValue(gobj.Paramet3, "int", 0);

                        break;
                    case GateObjectType.ObjStatus:
                        // An existing ObjStatus is reused, not duplicated. The third argument to
                        // GetParametValue is the fallback passed in, true for IsFarDisable and
                        // false for the others.
                        var objStatus = obj.GetComponent<ObjStatus>();
                        if (objStatus == null)
                        {
                            objStatus = obj.AddComponent<ObjStatus>();
                        }
                        objStatus.SaveStatus = (bool)OneParamet.GetParametValue(gobj.Paramet1, "bool", false);
                        objStatus.IsFarDisable = (bool)OneParamet.GetParametValue(gobj.Paramet2, "bool", true);
                        objStatus.SaveGlobalStatus = (bool)OneParamet.GetParametValue(gobj.Paramet3, "bool", false);
                        break;
                    case GateObjectType.NormalTriger:
                        var normalTriggerObj = obj.GetComponent<NormalTriger>();
                        if (normalTriggerObj == null)
                        {
                            normalTriggerObj = obj.AddComponent<NormalTriger>();
                        }
                        normalTriggerObj.Load(gobj);
                        break;
                    case GateObjectType.NPC:
                        {
                            // The NPC is skipped when its saved status, or a saved status named
                            // with the "_Caster" suffix, is dead or has 0 HP. "Boss01" is skipped
                            // if either "Boss01" or "Boss01_Caster" is dead.
                            var roleStatus = LPlayerStatus.FindPlayerStatus(obj.name);
                            if (roleStatus == null || !roleStatus.IsDead && roleStatus.CurHP != 0)
                            {
                                //判断是否是召唤能力
                                var needCallRole = LPlayerStatus.FindPlayerStatus(obj.name + "_Caster");
                                if (needCallRole == null || !needCallRole.IsDead && needCallRole.CurHP != 0)
                                {
                                    string roleName = gobj.Paramet1;
                                    // The character level is the current difficulty level.
                                    GameObject roleObj = CreateChar(gateController, roleName, obj.name, StatusManager.Instance.GStatus.DifficultyLevel, "StandBy");
                                    if (roleObj == null)
                                    {
                                        Debug.Log("创建NPC失败！角色名：" + roleName);
                                        // This break leaves the switch, so the placeholder stays
                                        // in place when creation fails.
                                        break;
                                    }
                                    roleObj.name = obj.name;
                                    // The spawned character replaces the placeholder under the
                                    // same key in allObjList. That way the same-name scripts
                                    // mounted afterwards attach to the character.
                                    gateController.allObjList.Remove(obj.name);
                                    gateController.allObjList.Add(obj.name, roleObj);

                                    roleObj.transform.position = obj.transform.position;
                                    roleObj.transform.rotation = obj.transform.rotation;
                                    roleObj.transform.localScale = obj.transform.localScale;
                                    roleObj.tag = "NPC";
                                    roleObj.transform.parent = obj.transform.parent;
                                    roleObj.GetComponent<CharCtr>().InitCharForword();
                                    // The placeholder is renamed before it is destroyed so that it
                                    // no longer carries the NPC's name.
                                    obj.name = obj.name + "_Destroy";
                                    Utility.Destroy(obj);

                                    AIContorller AI = roleObj.GetComponent<AIContorller>();
                                    if (AI == null)
                                    {
                                        AI = roleObj.AddComponent<AIContorller>();
                                        AI.enabled = true;
                                    }
                                    // The AI settings come from Paramet2 to Paramet18, and each
                                    // optional one is applied only when non-empty. Paramet5,
                                    // Paramet11 and Paramet14 must be exact enum names. Enum.Parse
                                    // throws otherwise, and the outer catch then leaves the rest
                                    // of this NPC unset.
                                    AI.SaveStatus = (bool)OneParamet.GetParametValue(gobj.Paramet2, "bool", false);
                                    AI.AppointModel = gobj.Paramet3.Trim();
                                    if (!string.IsNullOrEmpty(gobj.Paramet4))
                                        AI.LimitHP = gobj.Paramet4.ToFloat();
                                    if (!string.IsNullOrEmpty(gobj.Paramet5))
                                        AI.ChangeSideNum = (CampType)Enum.Parse(typeof(CampType), gobj.Paramet5);
                                    if (!string.IsNullOrEmpty(gobj.Paramet6))
                                        AI.WarnDistanceX = gobj.Paramet6.ToFloat();
                                    if (!string.IsNullOrEmpty(gobj.Paramet7))
                                        AI.ChaseDistanceLimit = gobj.Paramet7.ToFloat();
                                    if (!string.IsNullOrEmpty(gobj.Paramet8))
                                        AI.WorkPosition = (Vector3) OneParamet.GetParametValue(gobj.Paramet8, "vector3", Vector3.zero);
                                    if (!string.IsNullOrEmpty(gobj.Paramet9))
                                        AI.WalkGuardPointList = (List<Vector3>)OneParamet.GetParametValue(gobj.Paramet9, "list<vector3>", new List<Vector3>());
                                    if (!string.IsNullOrEmpty(gobj.Paramet11))
                                        AI.SelfType = (NpcType)Enum.Parse(typeof(NpcType), gobj.Paramet11);
                                    if (!string.IsNullOrEmpty(gobj.Paramet12))
                                        AI.IsOnlyUseSelfDrop = gobj.Paramet12.ToBool();
                                    AI.SelfDropName = gobj.Paramet13;
                                    if (!string.IsNullOrEmpty(gobj.Paramet14))
                                        AI.InitSideNum = (CampType)Enum.Parse(typeof(CampType), gobj.Paramet14);
                                    AI.DeathEvents = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObjDeath, gobj.ID);
                                    AI.HPStepEvents = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObjHpStep, gobj.ID);
                                    AI.EnterFightEvents = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.CharEnterFight, gobj.ID);
                                    AI.ExitFightEvents = LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.CharExitFight, gobj.ID);
                                    if (!string.IsNullOrEmpty(gobj.Paramet15))
                                        AI.ShowBossBloodVolume = !gobj.Paramet15.ToBool();
                                    AI.GrowthModel = gobj.Paramet16;
                                    if (!string.IsNullOrEmpty(gobj.Paramet17))
                                        AI.DisableAI=gobj.Paramet17.ToBool();
                                    if (!string.IsNullOrEmpty(gobj.Paramet18))
                                        AI.WarnDistanceY = gobj.Paramet18.ToFloat();

                                    LPlayerStatus.ReloadCharLevel(roleObj);
                                    // This one role name gets an extra TeachMonsterObj component.
                                    if (roleName == "Monster_Scarecrow01")
                                    {
                                        roleObj.AddComponent<TeachMonsterObj>();
                                    }

                                    roleObj.GetComponent<CharCtr>();
                                    ERole entity = LObjectIndex.GetRoleByRoleName(roleName);
                                    float disableDis = entity.DisableDistance;
                                    float disableDisy = entity.DisableDistanceY;
                                    Vector3 cameraPosition = LWeather.GetGateCamera().transform.position;
                                    // The character starts inactive when it is farther from the
                                    // camera than its role's DisableDistance in x or
                                    // DisableDistanceY in y. With DisableDistance 25 and the
                                    // camera at x = 0, a character at x = 30 starts off.
                                    if (Mathf.Abs(roleObj.transform.position.x - cameraPosition.x) > disableDis || Mathf.Abs(roleObj.transform.position.y - cameraPosition.y) > disableDisy)
                                    {
                                        roleObj.SetActive(false);
                                    }

                                    // The saved position is applied after the activity check
                                    // above, which used the placeholder's position.
                                    var savedRoleStatus = LPlayerStatus.FindPlayerStatus(roleObj.name);
                                    if (savedRoleStatus != null)
                                    {
                                        roleObj.transform.position = new Vector3((float)savedRoleStatus.PositionX, (float)savedRoleStatus.PositionY, (float)savedRoleStatus.PositionZ);
                                    }
                                }
                            }
                        }
                        break;
                    case GateObjectType.SavePoint:
                        {
                            // The object is looked up again by name with GameObject.Find, which
                            // only finds active objects. An inactive save point gets no
                            // SavePointCtr.
                            GameObject savePointObj = GameObject.Find(obj.name);
                            if (savePointObj != null)
                            {
                                var saveCtrObj = savePointObj.AddComponent<SavePointCtr>();
                                saveCtrObj.CheckItemIDs = (string)OneParamet.GetParametValue(gobj.Paramet1, "string", "");
                            }

                        }
                        break;
                    case GateObjectType.MonsterLairObj:
                        {
                            // Paramet1 holds '|'-separated entries of '*' fields in the order
                            // frame*x*y*z*name*count, optionally followed by action*warnX*warnY.
                            // "30*1*2*0*Slime*3" spawns 3 Slime at (1,2,0) on frame 30. Fewer than
                            // six fields throws.
                            MonsterLairObj lair = obj.AddComponent<MonsterLairObj>();
                            foreach (string monsterObjParam in gobj.Paramet1.Split('|'))
                            {
                                string[] monsterObjParams = monsterObjParam.Split('*');
                                MonsterObj monsterObj = new MonsterObj()
                                {
                                    BornFrame = ((object)monsterObjParams[0]).ToInt(),
                                    BornPosition = new Vector3(monsterObjParams[1].ToFloat(), monsterObjParams[2].ToFloat(), monsterObjParams[3].ToFloat()),
                                    CharName = monsterObjParams[4],
                                    Count = ((object)monsterObjParams[5]).ToInt()
                                };
                                if (monsterObjParams.Length > 6)
                                {
                                    monsterObj.ActionModel = monsterObjParams[6];
                                }

                                if (monsterObjParams.Length > 7)
                                {
                                    monsterObj.WarningDistanceX = ((object)monsterObjParams[7]).ToInt();
                                }
                                if (monsterObjParams.Length > 8)
                                {
                                    monsterObj.WarningDistanceY = ((object)monsterObjParams[8]).ToInt();
                                }
                                lair.MonsterObjs.Add(monsterObj);
                            }
                            // 50 is passed to ToInt as the fallback when Paramet2 gives no value.
                            lair.MaxCount = gobj.Paramet2.ToInt(50);
                        }
                        break;
                    case GateObjectType.MissileBorn:
                        {
                            // Paramet2 is a '|'-separated list of missile object names.
                            MissileBorn missileBorn = obj.AddComponent<MissileBorn>();
                            missileBorn.SureDestory = gobj.Paramet1.ToBool();
                            missileBorn.ObjectList =
                                gobj.Paramet2.Split('|')
                                    .ToList();
                            missileBorn.BornLazyTime = gobj.Paramet3.ToFloat();
                            missileBorn.AutoBorn = gobj.Paramet4.ToBool();
                        }
                        break;
                    case GateObjectType.GreetingTrigger:
                        {
                            // TriggerDistanceY is set only when Paramet3 is non-empty.
                            var greeting = obj.AddComponent<GreetingTrigger>();
                            greeting.TriggerDistanceX = (float)gobj.Paramet1.ToFloat();
                            greeting.GreetingID = gobj.Paramet2.ToInt();
                            if (!string.IsNullOrEmpty(gobj.Paramet3))
                            {
                                greeting.TriggerDistanceY = gobj.Paramet3.ToFloat();
                            }
                        }
                        break;
                    case GateObjectType.CharGroup:
                        var charGroupObj = obj.AddComponent<CharGroupObj>();
                        // Paramet1 and Paramet2 are passed to SetCharGroup as an int and a float.
                        charGroupObj.SetCharGroup(gobj.Paramet1.ToInt(), gobj.Paramet2.ToFloat());
                        break;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(gateController.gameObject.name + " 关卡，对象" + gobj.Name + "绑定脚本出错" + ex.Message + " type " + gobj.Type + " " + ex.StackTrace);
            }
        }
        ///<summary>
        /// 激活可加载的对象
        ///</summary>
        public static void ActiveReachesConditionalObj(GateController gateController, Dictionary<string,GameObject> allObjList)
        {
            // A null controller does nothing. The camera position is read once per call and z is
            // zeroed, so only x and y are compared.
            if (gateController == null) return;
            Vector3 cameraPosition = LWeather.GetGateCamera().transform.position;
            cameraPosition = new Vector3(cameraPosition.x,cameraPosition.y,0);

            // Objects without state are culled purely by their distance from the camera.
            foreach (EGateObject gateObject in gateController.NoStateGateObjList)
            {
                if (allObjList.ContainsKey(gateObject.Name))
                {
                    GameObject obj = allObjList[gateObject.Name];
                    if (obj == null || LWeather.GetGateCamera() == null)
                    {
                        continue;
                    }

                    // The default culling box is ±20 in x and ±13 in y. Characters on layer 8 with
                    // a role row use a random x limit drawn on every call, between DisableDistance
                    // and DisableDistance + 10, so with 25 the limit lands between 25 and 35.
                    float disableDis = 20f;
                    float disableDisy = 13f;
                    if (obj.layer == 8)
                    {
                        CharCtr charCtr = obj.GetComponent<CharCtr>();

                        if (charCtr && charCtr.roleEntity != null)
                        {
                            disableDis = UnityEngine.Random.Range(charCtr.roleEntity.DisableDistance,
                                charCtr.roleEntity.DisableDistance + 10);
                            disableDisy = charCtr.roleEntity.DisableDistanceY;
                        }
                    }

                    if (Mathf.Abs(obj.transform.position.x - cameraPosition.x) > disableDis ||
                        Mathf.Abs(obj.transform.position.y - cameraPosition.y) > disableDisy)
                    {
                        // Move boxes are never culled here. Any skill in progress is ended before
                        // the object is deactivated.
                        if (obj.activeSelf && !obj.GetComponent<MoveBoxObj>())
                        {
                            CharSkillCtr ctr = obj.GetComponent<CharSkillCtr>();
                            if (ctr)
                            {
                                ctr.OnSkillEnds(null, false, false, true);
                            }
                            NPCBornTrigger triggerObj = obj.GetComponent<NPCBornTrigger>();
                            if (triggerObj)
                            {


                                // An NPC spawn trigger stays active while any active child has an
                                // AIContorller. GetComponentsInChildren skips inactive children by
                                // default.
                                if (triggerObj.GetComponentsInChildren<AIContorller>().Length > 0)
                                {
                                    obj.SetActive(true);
                                }
                                else
                                {
                                    obj.SetActive(false);
                                }
                            }
                            else
                            {
                                obj.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (!obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }
                    }
                }
            }

            // Stateful objects are active only when their gate conditions pass.
            foreach (EGateObject gateObject in gateController.StateGateObjList)
            {
                if (allObjList.ContainsKey(gateObject.Name))
                {
                    GameObject obj = allObjList[gateObject.Name];
                    if (obj == null||LWeather.GetGateCamera()==null)
                    {
                        continue;
                    }
                    var objStatus = obj.GetComponent<ObjStatus>();

                    //检查满足条件
                    bool isActive = true;
                    
                    
                    // With IsFarDisable false, distance is ignored and only the conditions decide.
                    if (objStatus != null && !objStatus.IsFarDisable)
                    {
                        if (!ConditionsManager.AllConditionsAgreedEx(
                            LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.GateObj, gateObject.ID)
                                .Select(c => (EGameCondition)c).ToList(), null))
                        {
                            isActive = false;
                        }
                    }
                    else
                    {
                        
                        // This branch culls by distance first, with the same rules as above, and
                        // then failing conditions force the object off whatever its distance.
                        float disableDis = 20f;
                        float disableDisy = 13f;
                            if (obj.layer == 8)
                            {
                                CharCtr charCtr = obj.GetComponent<CharCtr>();

                                if (charCtr && charCtr.roleEntity != null)
                                {
                                    disableDis = UnityEngine.Random.Range(charCtr.roleEntity.DisableDistance,
                                        charCtr.roleEntity.DisableDistance + 10);
                                    disableDisy = charCtr.roleEntity.DisableDistanceY;
                                }
                            }
                        if (Mathf.Abs(obj.transform.position.x - cameraPosition.x) > disableDis
                            || Mathf.Abs(obj.transform.position.y - cameraPosition.y) > disableDisy)
                        {
                            if (!obj.GetComponent<MoveBoxObj>())
                            {
                                NPCBornTrigger triggerObj = obj.GetComponent<NPCBornTrigger>();
                                if (triggerObj)
                                {
                                    if (triggerObj.GetComponentsInChildren<AIContorller>().Length > 0)
                                    {
                                        isActive = true;
                                    }
                                    else
                                    {
                                        isActive = false;
                                    }
                                }
                                else
                                {
                                    isActive = false;
                                }
                            }
                            
                        }
                        if (
                            !ConditionsManager.AllConditionsAgreedEx(
                                LObjectIndex.ListGateGameConditionByTypeAndOwnerID(
                                    GateModelType.GateObj, gateObject.ID).Select(c => (EGameCondition) c).ToList(), null))

                        {
                            isActive = false;
                        }
                    }
                    //切换
                    if (obj.activeSelf != isActive)
                    {
                        if (!isActive)
                        {
                            CharSkillCtr ctr = obj.GetComponent<CharSkillCtr>();
                            if (ctr)
                            {
                                ctr.OnSkillEnds(null, false, false, true);
                            }
                        }

                        obj.SetActive(isActive);
                    }
                }
            }

        }

        ///<summary>
        /// 激活可加载的对象
        ///</summary>
        public static IEnumerator EnumeratorActiveReachesConditionalObj(GateController gateController, Dictionary<string, GameObject> allObjList)
        {
            if (gateController != null)
            {
                // The work is spread over about nine pauses. step = count/9 with a minimum of 1,
                // so 45 objects pause at every 5th, and 5 objects pause after each one.
                int count = gateController.NoStateGateObjList.Count + gateController.StateGateObjList.Count;
                int step = count/9;
                step = step == 0 ? 1 : step;
                int processedCount = 0;
                // The camera position is captured once. Objects processed after the pauses are
                // compared against where the camera was at the start.
                Vector3 cameraPosition = LWeather.GetGateCamera().transform.position;
                cameraPosition = new Vector3(cameraPosition.x, cameraPosition.y, 0);
                {
                    foreach (EGateObject gateObject in gateController.NoStateGateObjList)
                    {
                        processedCount++;
                        // The defaults are set for each object, as in the non-coroutine version, so
                        // a character's or door's distances do not carry over to later objects.
                        float disableDisy = 13f;
                        float disableDis = 20f;
                        if (processedCount%step == 0)
                        {
                            yield return new WaitForSeconds(0.006f);
                        }
                        if (allObjList.ContainsKey(gateObject.Name))
                        {
                            GameObject obj = allObjList[gateObject.Name];
                            if (obj == null || LWeather.GetGateCamera() == null)
                            {
                                continue;
                            }

                            // Unlike the synchronous version, the character limit is
                            // DisableDistance exactly, with no random spread. Doors use a fixed x
                            // limit of 30 that overrides any character value.
                            if (obj.layer == 8)
                            {
                                CharCtr charCtr = obj.GetComponent<CharCtr>();

                                if (charCtr && charCtr.roleEntity != null)
                                {
                                    disableDis = charCtr.roleEntity.DisableDistance;
                                    disableDisy = charCtr.roleEntity.DisableDistanceY;
                                }
                            }
                            if (gateObject.Type == GateObjectType.Door)
                            {
                                disableDis = 30f;
                            }
                            if (Mathf.Abs(obj.transform.position.x - cameraPosition.x) > disableDis ||
                                Mathf.Abs(obj.transform.position.y - cameraPosition.y) > disableDisy)
                            {
                                if (obj.activeSelf && !obj.GetComponent<MoveBoxObj>())
                                {
                                    // Skills are ended only for objects on layer 8 in this
                                    // version.
                                    if (obj.layer == 8)
                                    {
                                        CharSkillCtr ctr = obj.GetComponent<CharSkillCtr>();
                                        if (ctr)
                                        {
                                            ctr.OnSkillEnds(null, false, false, true);
                                        }
                                    }
                                    NPCBornTrigger triggerObj = obj.GetComponent<NPCBornTrigger>();
                                    if (triggerObj)
                                    {


                                        if (triggerObj.GetComponentsInChildren<AIContorller>().Length > 0)
                                        {
                                            obj.SetActive(true);
                                        }
                                        else
                                        {
                                            obj.SetActive(false);
                                        }
                                    }
                                    else
                                    {
                                        obj.SetActive(false);
                                    }
                                }
                            }
                            else
                            {
                                if (!obj.activeSelf)
                                {
                                    obj.SetActive(true);
                                }
                            }
                        }

                    }

                    // Stateful objects follow the same rules as ActiveReachesConditionalObj, apart
                    // from the distance differences noted above.
                    foreach (EGateObject gateObject in gateController.StateGateObjList)
                    {
                        processedCount++;
                        float disableDisy = 13f;
                        float disableDis = 20f;
                        if (processedCount%step == 0)
                        {
                            yield return new WaitForSeconds(0.006f);
                        }

                        if (allObjList.ContainsKey(gateObject.Name))
                        {
                            GameObject obj = allObjList[gateObject.Name];
                            if (obj == null || LWeather.GetGateCamera() == null)
                            {
                                continue;
                            }
                            var objStatus = obj.GetComponent<ObjStatus>();

                            //检查满足条件
                            bool isActive = true;


                            if (objStatus != null && !objStatus.IsFarDisable)
                            {
                                
                                if (
                                    !ConditionsManager.AllConditionsAgreedEx(
                                        LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.GateObj,
                                            gateObject.ID).Select(c => (EGameCondition)c).ToList(), null))
                                {
                                    isActive = false;
                                }
                            }
                            else
                            {
                                if (obj.layer == 8)
                                {
                                    CharCtr charCtr = obj.GetComponent<CharCtr>();

                                    if (charCtr && charCtr.roleEntity != null)
                                    {
                                        disableDis = charCtr.roleEntity.DisableDistance;
                                        disableDisy = charCtr.roleEntity.DisableDistanceY;
                                    }
                                }
                                if (gateObject.Type == GateObjectType.Door)
                                {
                                    disableDis = 30f;
                                }
                                if (Mathf.Abs(obj.transform.position.x - cameraPosition.x) > disableDis || Mathf.Abs(obj.transform.position.y - cameraPosition.y) > disableDisy)
                                {
                                    if (!obj.GetComponent<MoveBoxObj>())
                                    {
                                        NPCBornTrigger triggerObj = obj.GetComponent<NPCBornTrigger>();
                                        if (triggerObj)
                                        {
                                            if (triggerObj.GetComponentsInChildren<AIContorller>().Length > 0)
                                            {
                                                isActive = true;
                                            }
                                            else
                                            {
                                                isActive = false;
                                            }
                                        }
                                        else
                                        {
                                            isActive = false;
                                        }
                                    }

                                }
                                if (
                                    !ConditionsManager.AllConditionsAgreedEx(
                                        LObjectIndex.ListGateGameConditionByTypeAndOwnerID(
                                            GateModelType.GateObj, gateObject.ID).Select(c => (EGameCondition)c).ToList(), null))

                                {
                                    isActive = false;
                                }
                            }
                            //切换
                            if (obj.activeSelf != isActive)
                            {
                                if (!isActive)
                                {
                                    if (obj.layer == 8)
                                    {
                                        CharSkillCtr ctr = obj.GetComponent<CharSkillCtr>();
                                        if (ctr)
                                        {
                                            ctr.OnSkillEnds(null, false, false, true);
                                        }
                                    }
                                }

                                obj.SetActive(isActive);
                            }
                        }
                    }
                }
            }
        }

        ///<summary>
        /// 激活可破坏对象
        ///</summary>
        public static void ActiveBreakObj(GateController gateController)
        {
            // Uses a 15-unit straight-line distance from the camera, with the camera's z set to 0,
            // and does not look at object state.
            Vector3 cameraPosition = LWeather.GetGateCamera().transform.position;
            cameraPosition = new Vector3(cameraPosition.x,cameraPosition.y,0);

            for (int i = 0; i < gateController.GateBreakObj.Count; i++)
            {
                GameObject obj = gateController.GateBreakObj[i];
                if (obj == null)
                {
                    continue;
                }

                if (Vector3.Distance(obj.transform.position, cameraPosition) > 15f)
                {
                    // activeInHierarchy is false under an inactive parent as well. Such an object
                    // gets SetActive(true) on every call without becoming visible.
                    if (obj.activeInHierarchy)
                    {
                        obj.SetActive(false);
                    }
                }
                else
                {
                    if (!obj.activeInHierarchy)
                    {
                        obj.SetActive(true);
                    }
                }

            }
        }

        #endregion

        #region 场景选项记录


        /// <summary>
        /// 检查对象生命并决定是否销毁
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="saveStatus"></param>
        public static void CheckObjectLife(GameObject obj, bool saveStatus)
        {
            // Nothing happens when saving is disabled or the object does not save its state.
            // FindObjectStatus creates a blank record when none exists, so this call also
            // registers the object in the map status.
            if (!StatusManager.Instance.Enable) return;
            if (!saveStatus) return;
            var objStatus = FindObjectStatus<IMObjectBase>(obj.name);
            if (objStatus != null)
            {
                if (objStatus.IsDead)
                {
                    Utility.Destroy(obj);
                }
            }
        }

        /// <summary>
        /// 检查对象生命并决定是否销毁
        /// </summary>
        /// <param name="trigger"></param>
        /// <param name="name"></param>
        /// <param name="saveStatus"></param>
        /// <param name="suffix"></param>
        public static void CheckObjectTriggerLife(MonoBehaviour trigger, string name, bool saveStatus, string suffix)
        {
            // Only the trigger component is destroyed, immediately. The GameObject that carries it
            // is left alone.
            if (!StatusManager.Instance.Enable) return;
            if (!saveStatus) return;
            var objStatus = FindObjectStatus<IMObjectBase>(name,suffix);
            if (objStatus != null)
            {
                if (objStatus.IsDead)
                {
                    UnityEngine.Object.DestroyImmediate(trigger);
                }
            }
        }
        /// <summary>
        /// 修改保存对象状态
        /// </summary>
        /// <param name="objStatus"></param>
        /// <param name="saveStatus"></param>
        /// <param name="suffix"></param>
        public static void ChangeObjectStatus(IMObjectBase objStatus, bool saveStatus, string suffix = "")
        {
            // The type checks compare exact runtime types, so subclasses go to the generic branch.
            // The record is found, or created, under name + suffix, and the name is rewritten in
            // that form.
            if (!StatusManager.Instance.Enable) return;
            if (!saveStatus) return;
            //根据状态数据文本获取对象信息
            if (objStatus.GetType() == typeof(IMStageMoveBox))
            {
                var status = FindObjectStatus<IMStageMoveBox>(objStatus.Name, suffix);
                // null is returned here only when FindObjectStatus could not resolve a gate or a
                // map entry.
                if (status == null) return;
                status.Name = ((IMStageMoveBox)objStatus).Name + suffix;
                status.IsTrigger = ((IMStageMoveBox)objStatus).IsTrigger;
                status.IsDead = ((IMStageMoveBox)objStatus).IsDead;
                status.Tag = ((IMStageMoveBox)objStatus).Tag;
                status.PositionX = ((IMStageMoveBox)objStatus).PositionX;
                status.PositionY = ((IMStageMoveBox)objStatus).PositionY;
                status.PositionZ = ((IMStageMoveBox)objStatus).PositionZ;
                status.Type = objStatus.Type;
                
            }
            else if (objStatus.GetType() == typeof(IMStageTreasureBox))
            {
                var status = FindObjectStatus<IMStageTreasureBox>(objStatus.Name, suffix);
                if (status == null) return;
                status.Name = ((IMStageTreasureBox)objStatus).Name + suffix;
                // Treasure boxes are always marked as triggered when saved, whatever the incoming
                // value.
                status.IsTrigger = true;
                status.IsDead = ((IMStageTreasureBox)objStatus).IsDead;
                status.Tag = ((IMStageTreasureBox)objStatus).Tag;
                status.IndicatorNum = ((IMStageTreasureBox)objStatus).IndicatorNum;
                status.m_Indicator1_MaxField = ((IMStageTreasureBox)objStatus).m_Indicator1_MaxField;
                status.m_Indicator1_MinField = ((IMStageTreasureBox)objStatus).m_Indicator1_MinField;
                status.m_Indicator2_MaxField = ((IMStageTreasureBox)objStatus).m_Indicator2_MaxField;
                status.m_Indicator2_MinField = ((IMStageTreasureBox)objStatus).m_Indicator2_MinField;
                status.m_Indicator3_MaxField = ((IMStageTreasureBox)objStatus).m_Indicator3_MaxField;
                status.m_Indicator3_MinField = ((IMStageTreasureBox)objStatus).m_Indicator3_MinField;
                status.Type = objStatus.Type;
                
            }
            else
            {
                var status = FindObjectStatus<IMObjectBase>(objStatus.Name,suffix);
                if (status == null) return;
                status.Name = objStatus.Name + suffix;
                status.IsTrigger = objStatus.IsTrigger;
                status.IsDead = objStatus.IsDead;
                status.Tag = objStatus.Tag;
                status.Type = objStatus.Type;
                // Only the generic branch copies SaveGlobalStatus and Value. The move-box branch
                // copies position instead.
                status.SaveGlobalStatus = objStatus.SaveGlobalStatus;
                status.Value = objStatus.Value;
            }
        }

        ///<summary>
        /// 是否有保存的对象状态
        ///</summary>
        public static bool IsHaveObjectStatus(string objName, bool saveStatus)
        {
            if (!StatusManager.Instance.Enable) return false;
            if (!saveStatus) return false;
            // An object name found in the gate table resolves to that row's gate. Unknown names
            // fall back to the current gate. Unlike FindObjectStatus, this creates no records.
            var gobj = LObjectIndex.GetGateObjectByName(objName);
            EGate gate = null;
            if (gobj != null)
            {
                gate = LBase.Get<EGate>(gobj.GateID);
                if (gate == null) return false;
            }
            else
            {
                gate = LMapStatus.GetCurrentGate();
            }
            if (gate == null) return false;

            string gateName = gate.Name;
            if (string.IsNullOrEmpty(gateName))
            {
                Debug.Log("StatusManager Call IsHaveObjectStatus _CurrentMapName is NULL");
                return false;
            }
            // Map and object names are compared after ToLower, so "Box01" matches a stored
            // "box01".
            if (!StatusManager.Instance.GStatus.MapStatusList.Any(c => c.Name.ToLower() == gateName.ToLower()))
            {
                return false;
            }

            var currMapInfo = StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(c => c.Name.ToLower() == gateName.ToLower());

            if (currMapInfo.ObjectStatusList.Any(c => c.Name.ToLower() == objName.ToLower()))
            {
                return true;
            }

            if (currMapInfo.MoveBoxStatusList.Any(c => c.Name.ToLower() == objName.ToLower()))
            {
                return true;
            }

            if (currMapInfo.TreasureBoxInfoList.Any(c => c.Name.ToLower() == objName.ToLower()))
            {
                return true;
            }
            return false;
        }

        ///<summary>
        /// 获取保存的对象状态
        ///</summary>
        public static T FindObjectStatus<T>(string objName,string suffix = "") where T : IMObjectBase, new()
        {
            // Gate resolution works as in IsHaveObjectStatus. A missing record is created, which
            // makes this a get-or-create.
            var gobj = LObjectIndex.GetGateObjectByName(objName);
            EGate gate = null;
            if (gobj != null)
            {
                gate = LBase.Get<EGate>(gobj.GateID);
                if (gate == null)
                {
                    return default(T);
                }
            }
            else
            {
                gate = LMapStatus.GetCurrentGate();
            }

            string gateName = gate.Name;
            if (string.IsNullOrEmpty(gateName))
            {
                Debug.Log("StatusManager Call IsHaveObjectStatus _CurrentMapName is NULL");
                return default(T);
            }

            var currMapInfo =
                StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(
                    c => string.Equals(c.Name, gateName, StringComparison.OrdinalIgnoreCase));
            if (currMapInfo == null)
            {
                return default(T);
            }
            // The lookup ignores case, but a new record keeps the caller's casing. "Box01" with
            // suffix "_a" finds "box01_a" and otherwise creates "Box01_a".
            string statusName = (objName + suffix).ToLower();
            IMStageMoveBox moveBox;
            IMObjectBase objectBase;
            IMStageTreasureBox treasureBox;
            string moveBoxName = objName + suffix;

            // T is dispatched by exact type. Move boxes and treasure boxes have their own lists,
            // and every other type uses ObjectStatusList.
            if (typeof(T) == typeof(IMStageMoveBox))
            {
                moveBox = currMapInfo.MoveBoxStatusList.FirstOrDefault(c => string.Equals(c.Name, statusName, StringComparison.OrdinalIgnoreCase));
                if (moveBox == null)
                {
                    moveBox = new IMStageMoveBox() {Name = moveBoxName };
                    currMapInfo.MoveBoxStatusList.Add(moveBox);
                }
                return (object)moveBox as T;
            }
            if (typeof(T) == typeof(IMStageTreasureBox))
            {
                treasureBox = currMapInfo.TreasureBoxInfoList.FirstOrDefault(c => string.Equals(c.Name, statusName, StringComparison.OrdinalIgnoreCase));
                if (treasureBox == null)
                {
                    treasureBox = new IMStageTreasureBox() { Name = moveBoxName };
                    currMapInfo.TreasureBoxInfoList.Add(treasureBox);
                }
                return (object)treasureBox as T;
            }
            objectBase = currMapInfo.ObjectStatusList.FirstOrDefault(c => string.Equals(c.Name, statusName, StringComparison.OrdinalIgnoreCase));
            if (objectBase == null)
            {
                objectBase = new IMObjectBase() { Name = moveBoxName };
                currMapInfo.ObjectStatusList.Add(objectBase);
            }
            return objectBase as T;
            
        }

        ///<summary>
        /// 获取或创建状态
        ///</summary>
        public static T GetOrCreateStatus<T>(string id) where T : IMObjectBase, new()
        {
            // Only the current gate's stage is used, and names match exactly and case-sensitively,
            // unlike FindObjectStatus. A missing entry is created under the given ID.
            var stageIM = GetCurrentStageStatus();
            IMStageMoveBox moveBox;
            IMObjectBase objectBase;
            IMStageTreasureBox treasureBox;


            if (typeof(T) == typeof(IMStageMoveBox))
            {
                moveBox = stageIM.MoveBoxStatusList.FirstOrDefault(c => c.Name == id);
                if (moveBox == null)
                {
                    moveBox = new IMStageMoveBox() { Name = id };
                    stageIM.MoveBoxStatusList.Add(moveBox);
                }
                return (object)moveBox as T;
            }
            if (typeof(T) == typeof(IMStageTreasureBox))
            {
                treasureBox = stageIM.TreasureBoxInfoList.FirstOrDefault(c => c.Name == id);
                if (treasureBox == null)
                {
                    treasureBox = new IMStageTreasureBox() { Name = id };
                    stageIM.TreasureBoxInfoList.Add(treasureBox);
                }
                return (object)treasureBox as T;
            }
            objectBase = (T)stageIM.ObjectStatusList.FirstOrDefault(c => c.Name == id);
            if (objectBase == null)
            {
                objectBase = new IMObjectBase() { Name = id };
                stageIM.ObjectStatusList.Add(objectBase);
            }
            return objectBase as T;

        }

       
        ///<summary>
        /// 获取当前关卡状态数据
        ///</summary>
        public static IMStage GetCurrentStageStatus()
        {
            // Returns null when the game status has no map entry for the current gate. The name
            // match ignores case.
            var gate = LMapStatus.GetCurrentGate();
            return StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(c => c.Name.ToLower() == gate.Name.ToLower());
        }

        ///<summary>
        /// 获取状态记录总数
        ///</summary>
        public static int FindObjectStatusCount<T>() where T : IMObjectBase, new()
        {
            // Totals the records of the chosen kind across every saved map. Two maps with 3 and 4
            // move-box records give 7.
            int num = 0;
            {

                for (int i = 0, lenghth = StatusManager.Instance.GStatus.MapStatusList.Count; i < lenghth; i++)
                {

                    var mapStatus = StatusManager.Instance.GStatus.MapStatusList[i];
                    if (typeof(T) == typeof(IMStageMoveBox))
                    {
                        num += mapStatus.MoveBoxStatusList.Count;
                    }
                    else if (typeof(T) == typeof(IMStageTreasureBox))
                    {
                        num += mapStatus.TreasureBoxInfoList.Count;
                    }
                    else
                    {
                        num += mapStatus.ObjectStatusList.Count;
                    }
                }
            }
            return num;

        }


        #endregion

        #region 角色创建

        ///<summary>
        /// 创建对象
        ///</summary>
        public static GameObject CreateObj(GateController gateController, string objName)
        {
            // Objects come from the character pool. Only successful creations are tracked in
            // CreatedObjList.
            GameObject obj = CharPoolManager.CreateChar(objName);
            if (obj != null)
            {
                CreatedObjList.Add(obj);
            }
            return obj;
        }

        ///<summary>
        /// 创建角色
        ///</summary>
        public static GameObject CreateChar(GateController gateController, string charName, string objName = null, int level = 1, string initAction = "StandBy")
        {
            // The Debug logs time the model fetch and the status setup separately.
            DateTime startTime = DateTime.Now;
            GameObject charObj = CreateObj(gateController, charName);
            Utility.DebugLog("创建角色模型" + charName + "耗时:" + (DateTime.Now - startTime).TotalMilliseconds);
            if (charObj == null)
            {
                return null;
            }
            // Components are added only when missing. That way a pooled object that already
            // carries them keeps its existing instances.
            if (charObj.GetComponent<CharSkillCtr>() == null)
            {
                charObj.AddComponent<CharSkillCtr>();
            }

            if (charObj.GetComponent<CharActionCallBacks>() == null)
            {
                charObj.AddComponent<CharActionCallBacks>();
            }
            CharCtr charCtr = charObj.GetComponent<CharCtr>();
            // Init runs only for a freshly added CharCtr. A pooled object with a CharCtr keeps its
            // previous initialisation, but its movement values are refreshed from the role table
            // every time.
            if (charCtr == null)
            {
                //初始化角色信息
                charCtr = charObj.AddComponent<CharCtr>();
                charCtr.OtherWeaponID = 0;
                charCtr.Init(initAction);
            }

            //加载角色完成后需要重新设置的参数
            ERoleBaseAttributeList roleBaseAtt = LObjectIndex.GetRoleBaseAttributeByRoleName(charName);
            charCtr.m_RoleName = roleBaseAtt.RoleName;
            charCtr.m_ExtraJumpingLimit = roleBaseAtt.m_ExtraJumpingLimit;
            charCtr.m_MovePower = roleBaseAtt.m_MovePower;
            charCtr.m_WalkPower = roleBaseAtt.m_WalkPower;
            charCtr.m_StandardRunVelocity = roleBaseAtt.m_StandardRunVelocity;
            charCtr.m_MinStepVelocity = roleBaseAtt.m_MinStepVelocity;
            charCtr.m_StandardClimbVelocity = roleBaseAtt.m_StandardClimbVelocity;
            charCtr.m_MinClimbVelocity = roleBaseAtt.m_MinClimbVelocity;
            charCtr.m_FloatMovePow = roleBaseAtt.m_FloatMovePow;
            charCtr.m_JumpPower = roleBaseAtt.m_JumpPower;
            charCtr.m_ClimbForce = roleBaseAtt.m_ClimbForce;
            charCtr.m_CharDeadPrefabName = charName + "Dead";
            charCtr.m_IsIngoreBackAndDown = roleBaseAtt.m_IsIngoreBackAndDown;

            // A given name is used as is. Otherwise the name is made unique with the NewObjID
            // counter.
            if (!string.IsNullOrEmpty(objName))
            {
                charObj.name = objName;
            }
            else
            {
                NewObjID++;
                charObj.name = charName + "_new" + NewObjID;
            }

            startTime = DateTime.Now;
            // Role data is initialised at the requested level, then buffs from the role row, then
            // each CharPartCtr on the object or its children.
            LPlayerStatus.InitRoleData(charObj, level); //加载角色行为方法
            ERole role = LPlayerStatus.GetBaseInfo(charName);
            LPlayerStatus.InitBuffs(charObj, role);
            Utility.DebugLog("初始化角色状态数据" + charName + "耗时:" + (DateTime.Now - startTime).TotalMilliseconds);
            foreach (var charpart in charObj.GetComponentsInChildren<CharPartCtr>())
            {
                charpart.Init();
            }
            // The object is returned active, even if the pool handed it out inactive.
            if(!charObj.activeSelf)
            {
                charObj.SetActive(true);
            }
            return charObj;
        }

        #endregion

        #region 游戏进度保存

        ///<summary>
        /// 保存游戏进度
        ///</summary>
        public static void SaveCurrentStatus(string gateName)
        {
            // Nothing is saved in Normal mode. Other modes reuse the game status ID or create
            // "SaveGameStatus_" followed by the local time as yyyyMMddHHmmss.
            if (StatusManager.Instance.GStatus.GameModel == GameModelType.Normal) return;
            string id = StatusManager.Instance.GStatus.ID;
            if (string.IsNullOrEmpty(id))
            {
                id = "SaveGameStatus_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                StatusManager.Instance.GStatus.ID = id;
            }

            SaveGame(id, gateName);
        }

        ///<summary>
        /// 保存游戏进度
        ///</summary>
        public static void SaveGame(string id, string mapName = null)
        {
            // The save runs at once on the calling thread, so the state cannot change while it is
            // written. Errors are only logged, and callers are not told whether it finished.
            try
            {
                SaveGameTask(id, mapName);
            }
            catch (Exception ex)
            {
                Debug.LogError("excute save game error:" + ex.Message);
            }
        }

        ///<summary>
        /// 保存游戏进度
        ///</summary>
        public static void SaveGameTask(string id, string mapName)
        {
            // The save is skipped when there is no player, no player status, or the player has 0
            // HP.
            if (LPlayerStatus.GetCurrentPlayer() == null || LPlayerStatus.GetCurrentPlayerStatus() == null ||
                LPlayerStatus.GetCurrentPlayerStatus().CurHP== 0)
            {
                return;
            }
            var gameTables = StatusManager.Instance.GetGameList().OrderByDescending(c => c.SaveTime).ToList();
            // The slot is matched by ID. A new slot object is created when none matches.
            var saveGame = StatusManager.Instance.GetGameList().FirstOrDefault(c => c.ID == id);
            if (saveGame == null)
            {
                saveGame = new IMGameTable() { ID = id };
                gameTables.Insert(0, saveGame);
            }
            // The screenshot file name is derived from the slot ID, as ID + ".png".
            saveGame.Screenshot = saveGame.ID + ".png";
            saveGame.WeeklyNum = StatusManager.Instance.GStatus.WeeklyNum;
            saveGame.MapName = mapName;
            var player = LPlayerStatus.GetCurrentPlayerStatus();
            if (player != null)
            {
                saveGame.PlayerHp = player.CurHP;
                saveGame.PlayerLevel = player.Level;
            }


            saveGame.SaveTime = DateTime.Now;
            saveGame.Gold = (int)player.Gold;
            // The license with the highest LicenseID supplies the job title and cup type.
            var license = player.LicenseList.OrderByDescending(c => c.LicenseID).FirstOrDefault();
            if (license != null)
            {
                var licenseEntity = license.Entity();
                if (licenseEntity != null)
                {
                    saveGame.Jobtitle = licenseEntity.Name;
                }
                saveGame.CupType = license.CupType;
            }
            saveGame.Upgrade = LPlayerStatus.GetUpgradeTotalProcess();
            saveGame.GameModel = StatusManager.Instance.GStatus.GameModel;
            // The status write comes first and the achievements save second.
            StatusManager.Instance.SaveAllStatus(saveGame);
            AchievementManager.Instance.Save();
        }
        
        ///<summary>
        /// 同步绑定脚本
        ///</summary>
        public static void SynchronousMountAllNPC(GateController gateController)
        {
            /*挂载NPC
             * 
             */
            var npcList = LObjectIndex.ListGateObjByGateID(gateController.MyGate.ID).Where(c=>c.Type == GateObjectType.NPC).ToList();
            // Each NPC is mounted before the non-NPC rows that share its name. Mounting the NPC
            // swaps the spawned character into allObjList, so those scripts attach to the
            // character.
            for (int i = 0; i < npcList.Count; i++)
            {
                var sTime = DateTime.Now;
                MountOneScript(gateController, gateController.m_HaveMountObjList, npcList[i]);
                var sameNameGateObjs = LObjectIndex.ListGateObjByGateID(gateController.MyGate.ID).Where(c=>c.Name ==npcList[i].Name && !(c.Type == GateObjectType.NPC)).ToList();

                for (int j = 0; j < sameNameGateObjs.Count; j++)
                {
                    MountOneScript(gateController, gateController.m_HaveMountObjList, sameNameGateObjs[j]);
                }
            }
        }

        ///<summary>
        /// 异步绑定脚本
        ///</summary>
        public static void MountAllNPC(GateController gateController)
        {
            /*挂载NPC
               * 
               */
            var npcList = LObjectIndex.ListGateObjByGateID(gateController.MyGate.ID).Where(c => c.Type == GateObjectType.NPC).ToList();
            // The coroutine runs on the controller and mounts one NPC, together with its same-name
            // rows, every 0.1 seconds.
            gateController.StartCoroutine(MountAllNPCCoroutine(gateController, npcList));
        }

        private static IEnumerator MountAllNPCCoroutine(GateController gateController, List<EGateObject> npcList)
        {
            for (int i = 0; i < npcList.Count; i++)
            {
                DateTime sTime = DateTime.Now;
                MountOneScript(gateController, gateController.m_HaveMountObjList, npcList[i]);
                var sameNameGateObjs =
                    LObjectIndex.ListGateObjByGateID(gateController.MyGate.ID)
                        .Where(c => c.Name == npcList[i].Name && !(c.Type == GateObjectType.NPC)).ToList();

                for (int j = 0; j < sameNameGateObjs.Count; j++)
                {
                    MountOneScript(gateController, gateController.m_HaveMountObjList, sameNameGateObjs[j]);
                }
                // Only NPCs that took longer than 100 ms to mount are logged.
                if ((DateTime.Now - sTime).TotalMilliseconds > 100)
                {
                    Debug.Log("加载NPC:" + npcList[i].Name + "耗时:" + (DateTime.Now - sTime).TotalMilliseconds);
                }
                yield return new WaitForSeconds(0.1f);
            }
         }

        /// <summary>
        /// 初始化所有随机锁
        /// </summary>
        private static void InitRandomLock()
        {
            // Each lock row gets a new record with four digits from 0 to 9, because the int Range
            // excludes the upper bound. Records are appended without checking for existing ones.
            var randomLocks = LBase.ListAll<ERandomLock>();
            foreach (var randomLock in randomLocks)
            {
                IMRandomLock lockStatus = new IMRandomLock();
                lockStatus.EntityID = randomLock.ID;
                lockStatus.Num1 = UnityEngine.Random.Range(0, 10);
                lockStatus.Num2 = UnityEngine.Random.Range(0, 10);
                lockStatus.Num3 = UnityEngine.Random.Range(0, 10);
                lockStatus.Num4 = UnityEngine.Random.Range(0, 10);
                StatusManager.Instance.GStatus.RandomLockList.Add(lockStatus);
            }
        }

        public static List<string> ListRoleList(int gateid)
        {
            //获取关卡使用的角色模型
            List<string> roleList = new List<string>();
            // The result can contain duplicates and keeps table order.
            var gateObjects = LBase.ListAll<EGateObject>().Where(c => c.GateID == gateid  && (c.Type == GateObjectType.NPC || c.Type == GateObjectType.NPCBorn || c.Type == GateObjectType.MonsterLairObj)).ToList();

            foreach (EGateObject gateObject in gateObjects)
            {
                if (gateObject.Type == GateObjectType.PlayerBorn)
                {
                    string roleName = gateObject.Paramet1;
                    roleList.Add(roleName);
                }
                else if (gateObject.Type == GateObjectType.NPC)
                {
                    string roleName = gateObject.Paramet1;
                    roleList.Add(roleName);
                }
                else if (gateObject.Type == GateObjectType.NPCBorn)
                {
                    // NPC spawner entries are '|'-separated, and the role is the text before ':'.
                    // "Slime:2|Bat" yields Slime and Bat. Empty entries and empty names are
                    // skipped.
                    foreach (string npc in gateObject.Paramet2.Split('|'))
                    {
                        if(string.IsNullOrEmpty(npc)) continue;
                        string rolename = npc.Split(':')[0];
                        if(string.IsNullOrEmpty(rolename)) continue;
                        roleList.Add(rolename);

                    }
                }
                else if (gateObject.Type == GateObjectType.MonsterLairObj)
                {
                    //读取Monster数据
                    foreach (string monsterObjParam in gateObject.Paramet1.Split('|'))
                    {
                        if(string.IsNullOrEmpty(monsterObjParam)) continue;
                        // The role is the fifth '*' field of each lair entry. An entry with fewer
                        // than five fields throws.
                        string charName = monsterObjParam.Split('*')[4];
                        if(string.IsNullOrEmpty(charName)) continue;
                        roleList.Add(charName);
                    }
                }
            }
            return roleList;
        }

        public static List<string> ListRoleSkillEffectList(string roleName)
        {
            var eventIds = new List<string>();
            List<string> effectNames = new List<string>();
            // Event IDs are gathered from the comma-separated lists of the role's skills and skill
            // emphasis entries. "101,102" contributes two IDs.
            var skills = LObjectIndex.GetSkillByCharName(roleName);
            for (int i = 0; i < skills.Count; i++)
            {
                eventIds.AddRange(skills[i].EventID.Split(',').ToList());
            }
            var skillEmphasis = LSkillEmphasis.ListByRoleName(roleName);
            for (int i = 0; i < skillEmphasis.Count; i++)
            {
                eventIds.AddRange(skillEmphasis[i].AddEventIDs.Split(',').ToList());
            }
            var skillEvents =
                        LBase.ListAll<EModelEvents>().Where(c => eventIds.Contains(c.ID.ToString())).ToList();

            List<string> missileNameList = new List<string>();
            for (int i = 0; i < skillEvents.Count; i++)
            {
                // The three effect event types contribute their Paramet3 directly. Missile
                // launches contribute the missile name instead.
                if (skillEvents[i].Paramet1 == ParmaEventType.PlayEffectBindObj.ToString())
                {
                    effectNames.Add(skillEvents[i].Paramet3);
                }
                else if (skillEvents[i].Paramet1 == ParmaEventType.PlayEffectByPos.ToString())
                {
                    effectNames.Add(skillEvents[i].Paramet3);
                }
                else if (skillEvents[i].Paramet1 == ParmaEventType.PlayObstacleEffect.ToString())
                {
                    effectNames.Add(skillEvents[i].Paramet3);
                }
                else if (skillEvents[i].Paramet1  == ParmaEventType.LaunchMissile.ToString())
                {
                    missileNameList.Add(skillEvents[i].Paramet3);
                    // The launched missile's own LaunchMissile events add their EventParam2 names,
                    // so missiles fired by missiles are followed one level deep.
                    EGameObject missileObject =
                        LBase.ListAll<EGameObject>().FirstOrDefault(c => c.ObjectName == skillEvents[i].Paramet3);
                    if (missileObject != null)
                    {
                        var skillBornEvent =
                            LBase.ListAll<EGameObjectEvent>()
                                .Where(
                                    c => c.ObjectID == missileObject.ID && c.EventName == ParmaEventType.LaunchMissile)
                                .ToList();
                        for (int j = 0; j < skillBornEvent.Count; j++)
                        {
                            missileNameList.Add(skillBornEvent[j].EventParam2);
                        }
                    }
                }

            }
            // Each missile contributes its EffectsName and the EventParam2 of its own effect
            // events. The list can contain duplicates.
            var missileList = LBase.ListAll<EGameObject>().Where(c => missileNameList.Contains(c.ObjectName)).ToList();
            for (int i = 0; i < missileList.Count; i++)
            {
                effectNames.Add(missileList[i].EffectsName);
                var eventsBornList =LBase.ListAll<EGameObjectEvent>()
                                .Where(c => c.ObjectID == missileList[i].ID).ToList();
                for (int j = 0; j < eventsBornList.Count; j++)
                {

                    if (eventsBornList[j].EventName == ParmaEventType.PlayEffectBindObj)
                    {
                        effectNames.Add(eventsBornList[j].EventParam2);
                    }
                    else if (eventsBornList[j].EventName == ParmaEventType.PlayEffectByPos)
                    {
                        effectNames.Add(eventsBornList[j].EventParam2);
                    }
                    else if (eventsBornList[j].EventName == ParmaEventType.PlayObstacleEffect)
                    {
                        effectNames.Add(eventsBornList[j].EventParam2);
                    }
                }
            }
            return effectNames;
        }
        #endregion

        #region Block块加载
        public static void LoadBlocks(EGate gateData)
        {
            // The map entry is found case-insensitively by CurrentGateName. A new entry is stored
            // under the lowercased gate name before the DisableRandomMap check, so even fixed maps
            // get an entry.
            var map = StatusManager.Instance.GStatus.MapStatusList.FirstOrDefault(
                c => c.Name.ToLower() == CurrentGateName.ToLower());
            if (map == null)
            {
                map = new IMStage() { Name = gateData.Name.ToLower() };
                StatusManager.Instance.GStatus.MapStatusList.Add(map);
            }
            if (gateData.DisableRandomMap) return;
            // The first visit rolls the blocks at random and chains them exit to exit. Later
            // visits rebuild the blocks from their saved names and positions.
            if (map.BlockList.Count == 0)
            {
                var blockList = ListGateBlocks(gateData);
                GameObject preBlock = null;
                for (int i = 0; i < blockList.Count; i++)
                {
                    LoadOneGateBlock(blockList[i], ref preBlock, map);
                }
            }
            else
            {
                foreach (IMStageMapBlock mapBlock in map.BlockList)
                {
                    LoadOneBlockByStatus(mapBlock);
                }
                var blockList = ListGateBlocks(gateData);
                // If the gate now defines more block strings than were saved, only the last
                // definition is appended. It is attached to the last child under BlockPoint. With
                // 3 saved blocks and 4 defined, the final definition is added.
                if (blockList.Count > map.BlockList.Count)
                {
                    var lastBlock = blockList.LastOrDefault();

                    if (lastBlock != null)
                    {
                        GameObject blockPoint = GameObject.Find("BlockPoint");
                        var prevBlock = blockPoint.transform.GetChild(blockPoint.transform.childCount - 1).gameObject;
                        LoadOneGateBlock(lastBlock, ref prevBlock, map);
                    }
                }
            }

        }

        private static List<string> ListGateBlocks(EGate gateData)
        {
            // The order is the entry block, blocks 1 to 12, then the exit block, and empty fields
            // are skipped. The chained layout follows this order.
            List<string> blockList = new List<string>();
            if (!string.IsNullOrEmpty(gateData.ScenesInBlock))
            {
                blockList.Add(gateData.ScenesInBlock);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes1Block))
            {
                blockList.Add(gateData.Scenes1Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes2Block))
            {
                blockList.Add(gateData.Scenes2Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes3Block))
            {
                blockList.Add(gateData.Scenes3Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes4Block))
            {
                blockList.Add(gateData.Scenes4Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes5Block))
            {
                blockList.Add(gateData.Scenes5Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes6Block))
            {
                blockList.Add(gateData.Scenes6Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes7Block))
            {
                blockList.Add(gateData.Scenes7Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes8Block))
            {
                blockList.Add(gateData.Scenes8Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes9Block))
            {
                blockList.Add(gateData.Scenes9Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes10Block))
            {
                blockList.Add(gateData.Scenes10Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes11Block))
            {
                blockList.Add(gateData.Scenes11Block);
            }
            if (!string.IsNullOrEmpty(gateData.Scenes12Block))
            {
                blockList.Add(gateData.Scenes12Block);
            }
            if (!string.IsNullOrEmpty(gateData.ScenesOutBlock))
            {
                blockList.Add(gateData.ScenesOutBlock);
            }

            return blockList;
        }

        private static void LoadOneGateBlock(string blockInfo,  ref GameObject preBlock, IMStage stageIM)
        {
            var prefabGameobj = LoadOneBlock(blockInfo);
            if (prefabGameobj == null)
            {
                return;
            }
            
            // Children of the previous block whose names start with "OUTK" are its exits. At least
            // one is required, or indexing the empty list throws.
            if (preBlock != null)
            {
                List<GameObject> gateOutList = new List<GameObject>();
                for (int i = 0; i < preBlock.transform.childCount; i++)
                {
                    var child = preBlock.transform.GetChild(i);
                    if (child.name.StartsWith("OUTK"))
                    {
                        gateOutList.Add(child.gameObject);
                    }
                }
                // One exit is picked at random. Its "Door" child is hidden to open the way, and
                // the doors of every other exit are shown.
                int randomCount = UnityEngine.Random.Range(0, gateOutList.Count);
                var chosenExit = gateOutList[randomCount];

                foreach (GameObject exitObj in gateOutList)
                {
                    Transform exitDoor = exitObj.transform.Find("Door");
                    if (chosenExit == exitObj)
                    {
                        if (exitDoor != null)
                            exitDoor.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (exitDoor != null)
                            exitDoor.gameObject.SetActive(true);
                    }


                }

                // The new block is placed at the chosen exit's position, and the previous block's
                // saved record remembers that exit as OutName.
                prefabGameobj.transform.position = chosenExit.transform.position;
                var preBlockName = preBlock.name;
                var preBlockStatus = stageIM.BlockList.FirstOrDefault(c => c.Name == preBlockName);
                if (preBlockStatus != null)
                {
                    preBlockStatus.OutName = chosenExit.name;
                }

            }
            // The ref parameter carries the new block forward as the previous block for the next
            // call.
            preBlock = prefabGameobj;
            stageIM.BlockList.Add(new IMStageMapBlock()
            {
                Name = prefabGameobj.name,
                PositionX = prefabGameobj.transform.position.x,
                PositionY = prefabGameobj.transform.position.y,
                PositionZ = prefabGameobj.transform.position.z
            });

        }

        private static GameObject LoadOneBlock(string blockInfo)
        {
            if (string.IsNullOrEmpty(blockInfo)) return null;
            // blockInfo has the form "prefix*count". For "Cave*3", variantIndex is 0..2 and the prefab
            // loaded is Cave_1, Cave_2 or Cave_3 from ScenesPrefabs. There must be a '*' part, or
            // blockInfoParts[1] throws.
            string[] blockInfoParts = blockInfo.Split('*');
            int variantIndex = UnityEngine.Random.Range(0, blockInfoParts[1].ToInt());

            string blockName = blockInfoParts[0] + "_" + (variantIndex + 1);
            // The prefab is loaded from Resources under ScenesPrefabs/ and parented to the
            // "BlockPoint" object, which must exist.
            UnityEngine.Object prefab = Resources.Load("ScenesPrefabs/" + blockName);
            if (prefab == null)
            {
                UnityEngine.Debug.Log("没找到块" + blockName);
                return null;
            }
            GameObject prefabGameobj = UnityEngine.Object.Instantiate((GameObject)prefab);
            // The name is set without the "(Clone)" suffix. LoadOneBlockByStatus reloads the block
            // by this saved name.
            prefabGameobj.name = blockName;
            GameObject blockPoint = GameObject.Find("BlockPoint");
            prefabGameobj.transform.parent = blockPoint.transform;
            return prefabGameobj;
        }

        private static void LoadOneBlockByStatus(IMStageMapBlock b)
        {
            UnityEngine.Object prefab = Resources.Load("ScenesPrefabs/" + b.Name);
            if (prefab == null)
            {
                UnityEngine.Debug.Log("没找到块" + b.Name);
                return;
            }
            GameObject prefabGameobj = UnityEngine.Object.Instantiate((GameObject)prefab);
            prefabGameobj.name = b.Name;
            GameObject blockPoint = GameObject.Find("BlockPoint");
            prefabGameobj.transform.parent = blockPoint.transform;
            // The saved position is restored directly. No exit selection happens here.
            prefabGameobj.transform.position = new Vector3(b.PositionX, b.PositionY, b.PositionZ);

            for (int i = 0; i < prefabGameobj.transform.childCount; i++)
            {
                var child = prefabGameobj.transform.GetChild(i);
                Transform door = child.transform.Find("Door");
                if (door != null)
                {
                    // Only the child whose name equals the saved OutName has its door hidden. A
                    // block with no OutName shows every door.
                    if (child.name == b.OutName)
                    {
                        if (door != null)
                            door.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (door != null)
                            door.gameObject.SetActive(true);
                    }
                }

            }

        }
        #endregion
    }
}
