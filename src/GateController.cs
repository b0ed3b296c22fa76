/*
 * Loads one gate (level) and keeps it running. The controller sits under a root object that also
 * holds Art and ActiveGameObjects children. Awake finds the gate record by this GameObject's name,
 * and Start runs the LoadGate coroutine, which does the loading steps in a fixed order with short
 * waits between them and sets bfb as a progress marker that Update displays. LoadGateComplated
 * then shows the battle page and sets a transition-end callback. After that, Update refreshes
 * nearby objects every 20th frame, and helper methods answer map-bounds and player-block queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.InstanceModel;
using UnityEngine;

using UnityEngine.Rendering;
using Assets.Scripts.Model;

public class GateController : MonoBehaviour
{
    public Assets.Scripts.Model.Entity.EGate MyGate;//对当前关卡信息的引用
    public List<Assets.Scripts.Model.Entity.EGateObject> GateObjList;//关卡中所有对象的列表
    public List<Assets.Scripts.Model.Entity.EGateObject> StateGateObjList;//关卡中带有状态的对象列表

    /// <summary>
    /// ReadData must run here, before Start, because LoadGate and every later step read MyGate.
    /// Saved statuses are loaded only when LMapStatus already holds a non-empty status ID.
    /// </summary>
    private void Awake()
    {
        ReadData();

        if (!string.IsNullOrEmpty(Assets.Scripts.Model.Logic.LMapStatus.StatusID))
        {
            StatusManager.Instance.LoadAllStatus(Assets.Scripts.Model.Logic.LMapStatus.StatusID);
        }
    }

    /// <summary>
    /// 关卡Art
    /// </summary>
    public GameObject Art
    {
        // Searches the parent for a child named Art on every read. If no such child exists, Find
        // returns null and the .gameObject access throws.
        get { return gameObject.transform.parent.Find("Art").gameObject; }
    }

    /// <summary>
    /// 关卡地形对象
    /// </summary>
    public GameObject Terrain
    {
        // Returns the parent's ActiveGameObjects child, not a terrain component.
        get { return gameObject.transform.parent.Find("ActiveGameObjects").gameObject; }
    }

    /// <summary>
    /// 关卡活跃对象
    /// </summary>
    public GameObject ActiveObjects
    {
        // This controller's own GameObject. LoadGate parents the loaded design and scene prefabs
        // under it.
        get { return this.gameObject; }
    }

    /// <summary>
    /// 关卡根对象
    /// </summary>
    public GameObject GateRoot
    {
        get { return gameObject.transform.parent.gameObject; }
    }

    /// <summary>
    /// The same list instance is handed to LMapStatus.InitGate in CreateGateObj.
    /// </summary>
    public List<int> m_HaveMountObjList = new List<int>();//挂载了预设体的对象

    /// <summary>
    /// Keyed by GameObject name. DeleteAUXChar clears and rebuilds it and keeps only the first
    /// object seen for each name, so later objects that share a name cannot be reached through this
    /// index.
    /// </summary>
    public Dictionary<string, GameObject> allObjList = new Dictionary<string, GameObject>();//储存所有对象


    public List<GameObject> GateBreakObj = new List<GameObject>();//存储关卡中可破坏对象
    public List<BedObj> GateBeds = new List<BedObj>();//关卡中床的列表
    public List<ChairObj> GateChairs = new List<ChairObj>();//关卡中椅子的列表

    /// <summary>
    /// Both flags are set true together, only at the end of LoadGateComplated. Update checks
    /// IsAllLoadComplated before running its periodic refresh.
    /// </summary>
    public bool IsSelfLoadComplated = false;
    public bool IsAllLoadComplated = false;

    public List<Assets.Scripts.Model.Entity.EGateObject> NoStateGateObjList = new List<Assets.Scripts.Model.Entity.EGateObject>();//关卡中不带状态的对象列表

    public List<NPCBorn> NPCBornList = new List<NPCBorn>();//NPC出生地的列表

    public DateTime preTime; //Debug

    public PlayerBorn PlayerBorn;

    public List<GameObject> DropProps = new List<GameObject>();//储存关卡中道具的列表

    Dictionary<string, AudioClip> BGMusicCacheList = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Static, so it is shared by every gate instance. This class only reads it, and both branches
    /// in Start end up starting LoadGate.
    /// </summary>
    private static bool IsLoadMainUI = false;//是否已经加载了战斗UI
 

	/// <summary>
	/// Shown by Update as a percent string. LoadGate sets it to 1 through 5 and then to 8, 9 and
	/// 10, so after the last step the text reads 10%.
	/// </summary>
	int bfb = 0;
    /// <summary>
    /// Written from the camera position on each 20th-frame refresh in Update.
    /// </summary>
    private float preCameraX;
    private float preCameraY;

    void Start()
    {
        Assets.Scripts.Model.Logic.TeachSystem.Instance.IsPickedUpWeapon = false;
        Assets.Scripts.Model.Logic.LMapStatus.SetCurrentStageController();
        // The listener is fetched twice. The first call goes through Unity's null check, so a
        // missing or destroyed listener skips the clip reset.
        if (LWeather.GetSoundListener())
        {
            LWeather.GetSoundListener().GetComponent<AudioSource>().clip = null;
        }

        if (!IsLoadMainUI)
            LoadMainUI();
        else
            StartCoroutine(LoadGate());
    }


    void LoadMainUI()
    {
        StartCoroutine(LoadGate());

    }

    /// <summary>
    /// Each yield spreads the work over frames. WaitForSeconds uses scaled time, so if
    /// Time.timeScale is 0 the coroutine waits at the first yield until time runs again.
    /// </summary>
    IEnumerator LoadGate()
    {

         
        Assets.Scripts.Model.Logic.LMapStatus.IsInDlcLevel = false;
        // The DLC flag is reset first and then set only when this object's name contains DLCLevel,
        // so a previous gate's value cannot carry over.
        if(gameObject.name.Contains("DLCLevel"))
        {
            Assets.Scripts.Model.Logic.LMapStatus.IsInDlcLevel = true;
        }

        // Switches ambient lighting to flat for gate IDs 41 and 44. Nothing in this method
        // restores the ambient mode for other gates.
        if (MyGate.ID == 41||MyGate.ID == 44)
        {
            RenderSettings.ambientMode = AmbientMode.Flat;
        }

        //加载设计预设
        GameObject designObj = RENNETIXResource.CreateGateDesignUpdate(MyGate.Name);
        // Either prefab may be missing; a null result is skipped instead of being parented.
        if (designObj != null)
            designObj.transform.parent = ActiveObjects.transform;
        //加载场景预设
        GameObject sceneObj = RENNETIXResource.CreateGateSceneUpdate(MyGate.Name);
        if (sceneObj != null)
            sceneObj.transform.parent = ActiveObjects.transform;

        bfb = 1;
        yield return new WaitForSeconds(0.04f);

        CreateSkillAreaPool();
        bfb = 2;
        yield return new WaitForSeconds(0.02f);

        //加载地图块代码
        preTime = DateTime.Now;

        // Each step resets preTime, so every logged duration covers only its own step.
        Assets.Scripts.Model.Logic.LMapStatus.LoadBlocks(MyGate);

       

        Utility.DebugLog("加载模块地图耗时:" + (DateTime.Now - preTime).TotalMilliseconds);


        // Runs after the design, scene and block loads, so the index it builds covers whatever
        // those loads placed under ActiveObjects.
        DeleteAUXChar();

        //加载代码数据
        DBase.LoadAllDataToCache();
        bfb = 3;
        yield return new WaitForSeconds(0.02f);


        //加载调试/教程数据
        LoadDebugOrTeachData();
        bfb = 4;
        yield return new WaitForSeconds(0.02f);

        //加载背景音乐
        LoadBGMusic();
        bfb = 5;
        yield return new WaitForSeconds(0.02f);

        //根据联通点表和战场事件表创建与门对应的预设体，储存在allobjlist当中
        CreateGateObj();
      

        bfb = 8;
        yield return new WaitForSeconds(0.02f);

        //根据掉落表激活所有NPC生成点,生成NPC
        ActiveAndMountAllNPC();
        bfb = 9;
        yield return new WaitForSeconds(0.02f);

        //加载可破坏物体
        AddBreakObject();
        bfb = 10;
        yield return new WaitForSeconds(0.02f);
        //加载效果缓存池
        CreateEffectPool();
        yield return new WaitForSeconds(0.02f);
        CreateMapMaskBlock();
        // Plants that carry a DynamicBone on layer 10 are collected for distance culling in
        // ActiveDynamicPlant. Both plant lists are cleared first so that a second load does not
        // add duplicate entries.
        dynamicPlant.Clear();
		foreach (DynamicBone dynamicBone in this.GetComponentsInChildren<DynamicBone>())
		{
			if(dynamicBone.gameObject.layer == 10)
			{
				dynamicPlant.Add(dynamicBone.gameObject);
			}
		}
		animatorPlant.Clear();
		// Every Animator under each BlockArtRoot is gathered for distance culling in
		// ActiveAnimatorPlant.
		foreach (BlockArtRoot artRoot in this.GetComponentsInChildren<BlockArtRoot>())
		{
			foreach (Animator anim in artRoot.GetComponentsInChildren<Animator>())
			{
				animatorPlant.Add(anim.gameObject);
			}
		}
		// Asset bundles are unloaded here and again inside LoadGateComplated.
		RENNETIXResource.UnLoadAllAssetBundle();
		LoadGateComplated();
    }

    /// <summary>
    /// Picks the first gate whose Name equals this GameObject's name. If none matches, MyGate is
    /// null and the next line throws on MyGate.ID.
    /// </summary>
    void ReadData()
    {
        preTime = DateTime.Now; //Debug
        MyGate = (from c in Assets.Scripts.Model.Logic.LBase.ListAll<Assets.Scripts.Model.Entity.EGate>() where c.Name == name select c).FirstOrDefault();
        GateObjList = Assets.Scripts.Model.Logic.LObjectIndex.ListGateObjByGateID(MyGate.ID);


        StateGateObjList = (from c in GateObjList where c.Type == GateObjectType.ObjStatus select c).ToList(); //过滤出所有状态对象  
        // Splits the objects by name: any object whose name matches a status object's name is
        // excluded. Example: GateObjList {A: ObjStatus, A: other, B: other} gives StateGateObjList
        // {A} and NoStateGateObjList {B}. The inner query is run again for each element.
        NoStateGateObjList = (from c in GateObjList where !(from b in StateGateObjList select b.Name).Contains(c.Name) select c).ToList();

        Utility.DebugLog("加载数据耗时:" + (DateTime.Now - preTime).TotalMilliseconds);
    }




    void CreateSkillAreaPool()
    {
        preTime = DateTime.Now;
        SkillAreaPoolManager.LoadToPools();
        Utility.DebugLog("加载技能范围缓存耗时:" + (DateTime.Now - preTime).TotalMilliseconds);
    }


    /// <summary>
    /// Walks every Transform under ActiveObjects, inactive ones included. Objects named
    /// assistModel_Editor are queued for deletion and all others are indexed. Deletion waits until
    /// the loop ends so the walked array is not changed mid-loop. Descendants of a deleted object
    /// are visited first, so they get indexed too.
    /// </summary>
    void DeleteAUXChar()
    {
        preTime = DateTime.Now;
        allObjList.Clear();
        List<GameObject> deleteList = new List<GameObject>();
        var transformComponentAll = ActiveObjects.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in transformComponentAll)
		{
			if (child.name == "assistModel_Editor")
			{
				deleteList.Add(child.gameObject);
			}

			else
			{
				if (!allObjList.ContainsKey(child.gameObject.name))
				{
					allObjList.Add(child.gameObject.name, child.gameObject);
				}
			}
		}
		deleteList.ForEach(g => { DestroyImmediate(g); });
		Utility.DebugLog("删除模型记录对象耗时:" + (DateTime.Now - preTime).TotalMilliseconds);
    }

    /// <summary>
    /// Runs only when LMapStatus has no current gate name. It then makes this gate current, resets
    /// the loading lists to hold only this gate, instantiates the LemonApp prefab with
    /// Page_BattleUI as its first page, makes DOTween default to time-scale-independent tweens, and
    /// loads the scene's MultiObjectManager.
    /// </summary>
    void LoadDebugOrTeachData()
    {
        if (string.IsNullOrEmpty(LMapStatus.CurrentGateName))
        {
            Assets.Scripts.Model.Logic.LMapStatus.InGateChange = true;
            LMapStatus.SetCurrentStage(this.name);
            LMapStatus.SetCurrentStageController();
            LMapStatus.LoadedGateList.Clear();
            LMapStatus.LoadingAndLoadedGateList.Clear();
            LMapStatus.LoadingAndLoadedGateList.Add(LMapStatus.CurrentGateName);
            Instantiate(Resources.Load<GameObject>("LemonApp"));
            AppUI.Instance.FirstPageName = "Page_BattleUI";
            DG.Tweening.DOTween.defaultTimeScaleIndependent = true;

            // GameObject.Find returns null when no active object has this name, and the
            // .gameObject access then throws.
            MultiObjectManager.Load(GameObject.Find("MultiObjectManager").gameObject);

        }
    }

    /// <summary>
    /// Builds a list of clip names without repeats: the gate's own music first, then each Boss
    /// role's meeting music that is not already listed. Every clip that loads is then cached under
    /// its name.
    /// </summary>
    void LoadBGMusic()
    {
        preTime = DateTime.Now;
        List<string> clips = new List<string>();

        if (!string.IsNullOrEmpty(MyGate.BackgroundMusic))
            clips.Add(MyGate.BackgroundMusic);

        List<string> roleList = Assets.Scripts.Model.Logic.LMapStatus.ListRoleList(MyGate.ID);

        for (int i = 0; i < roleList.Count; i++)
        {
            Assets.Scripts.Model.Entity.ERole tempRole = Assets.Scripts.Model.Logic.LObjectIndex.GetRoleByRoleName(roleList[i]);

            if (tempRole != null && tempRole.Type == Assets.Scripts.Model.CharType.Boss && !string.IsNullOrEmpty(tempRole.MeetBackgroundMusic))
            {
                if (!clips.Contains(tempRole.MeetBackgroundMusic))
                {
                    clips.Add(tempRole.MeetBackgroundMusic);
                }
            }
        }

        for (int i = 0; i < clips.Count; i++)
        {
            string tempClip = clips[i];

            //加载背景音效
            AudioClip tAC = Sound.GetAudioClip("SoundClips/BackGroundMusic/" + tempClip);

            if (tAC != null)
            {
                // Within one load, Add never meets a duplicate key, because clips has no repeats
                // and the cache starts empty. Clips that fail to load are left out, and GetBGMusic
                // tries them again on demand.
                BGMusicCacheList.Add(tempClip, tAC);
            }
        }

        Utility.DebugLog("加载背景音效耗时:" + (DateTime.Now - preTime).TotalMilliseconds);
    }





    void CreateGateObj()
    {
        preTime = DateTime.Now;
        Utility.DebugLog("初始化关卡开始>>>>>>>>>>>>>>>>>>>>>>>>>>>");

        Assets.Scripts.Model.Logic.LMapStatus.InitGate(this, m_HaveMountObjList);

        Utility.DebugLog("初始化关卡总耗时（参考）:" + (DateTime.Now - preTime).TotalMilliseconds);
    }

    /// <summary>
    /// Activates the objects whose conditions are met, then adds this gate's name to LoadedGateList
    /// before mounting NPCs. The name is added without a duplicate check.
    /// </summary>
    void ActiveAndMountAllNPC()
    {
        preTime = DateTime.Now;
        Assets.Scripts.Model.Logic.LMapStatus.ActiveReachesConditionalObj(this, allObjList);
        LMapStatus.LoadedGateList.Add(MyGate.Name);
        Utility.DebugLog("激活和禁用物体耗时" + (DateTime.Now - preTime).TotalMilliseconds);

        preTime = DateTime.Now;
        Assets.Scripts.Model.Logic.LMapStatus.SynchronousMountAllNPC(this);
        Utility.DebugLog("生成NPC耗时" + (DateTime.Now - preTime).TotalMilliseconds);
    }

    /// <summary>
    /// Fills the gate effect, audio, missile, missile-area and material pools in order, timed as
    /// one step.
    /// </summary>
    void CreateEffectPool()
    {
        preTime = DateTime.Now;
        EffectPoolManager.LoadGateEffectToPool(this);
        //加载音效缓存
        AudioPoolManager.LoadAudioToPool();

        Assets.Scripts.MissilesPoolManager.LoadToPool();
        Assets.Scripts.MissilesAreaPoolManager.LoadAreaToPool();
        Assets.Scripts.MaterialPoolManager.LoadToPools();
        Utility.DebugLog("加载特效资源，创建特效缓存模型耗时" + (DateTime.Now - preTime).TotalMilliseconds);
    }

    /// <summary>
    /// Finishes loading. It shows the battle page when AppUI exists, marks loading complete and
    /// resumes the game. On a non-teaching gate, a player with no weapon gets a default one. It
    /// then sets the boss banners to match the saved state and hides the transition window, whose
    /// EndEvent runs the remaining entry steps.
    /// </summary>
    void LoadGateComplated()
    {
        if (AppUI.Instance != null)
        {
            AppUI.GetWindow<PagesWindow>("").ShowPage("Page_BattleUI", true);
        }


        IsSelfLoadComplated = true;
        IsAllLoadComplated = true;
        LGame.Resume(null, true, true);

        if (!MyGate.IsTeachGate)
        {
            var player = LPlayerStatus.GetCurrentPlayerStatus();
            if (player != null && player.EquipmentList.Count(e => e.Type == EquipmentType.Weapon) == 0)

            {
                LPlayerStatus.ChangeEquipment(LPlayerPropsStatus.GetProps(118, 1, true).ID, EquipmentSlot.Weapon);

            }
        }




        RENNETIXResource.UnLoadAllAssetBundle();
        // Plays the start banner when the saved status is in a boss battle and closes it
        // otherwise. The end banner is always closed.
        if (StatusManager.Instance.GStatus.InBoosBattle)
            AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Play();
        else
            AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Close();

        AppUI.GetPage<Page_BattleUI>().BossBattleEnd.Close();

        // Assigned before Hide is called on the transition window. The callback finishes the warp,
        // clears InGateChange, pauses and then resumes the game around this object, starts the
        // camera follow and reopens the shared gate logic.
        AppUI.GetWindow<SceneTransitionWindow>().EndEvent = () =>
            {

                StatusManager.Instance.GStatus.GameVersion = Assets.Scripts.Model.Logic.LConfig.Version;

                Assets.Scripts.Model.Logic.LMapStatus.WarpGateEnd();
                Assets.Scripts.Model.Logic.LMapStatus.InGateChange = false;
                Assets.Scripts.Model.Logic.LGame.Pause(this.gameObject, true, true, null);
                Assets.Scripts.Model.Logic.LGame.Resume(this.gameObject, true, true);

                LWeather.GetGateCamera().GetComponent<GamePlayCameraCtr>().CameraFollowStart();

                // Kill totals are built only for magic-tower gates that are not boss gates.
                if (MyGate.IsMagicTower && !MyGate.IsBoosGate)
                    LPlayerStatus.GetCurrentPlayerStatus().KilledCharRecord.BuildTotalNum(MyGate.ID);

                // 重置共享关卡逻辑
                LGateShare.Instance.OpenGate();
				UpdateActiveObjects();
				// A gate entered through EnterGate loads its neighbours here; ChangeGate loads them after a walk across.
				if (name == LMapStatus.CurrentGateName)
					LMapStatus.LoadAroundGate(this, 0f, null);

            };

        AppUI.GetWindow<SceneTransitionWindow>().Hide();

    }



    /// <summary>
    /// FindObjectsOfType searches all active objects in the scene, not only this gate's children.
    /// The list is appended to and never cleared here.
    /// </summary>
    void AddBreakObject()
    {
        BreakObject[] items = FindObjectsOfType<BreakObject>();
        for (int i = 0; i < items.Length; i++)
        {
            GateBreakObj.Add(items[i].gameObject);
        }
    }

    /// <summary>
    /// The progress text is written every frame, even while the game is stopped. The rest of Update
    /// returns early when LGame is stopped or there is no gate camera.
    /// </summary>
    void Update()
    {
		if(AppUI.Instance != null)
			AppUI.GetWindow<SceneTransitionWindow>("").TextProcess.text = bfb.ToString()+"%"; 
        if (Assets.Scripts.Model.Logic.LGame.IsStop) return;
        GameObject t_GateMainCamera = LWeather.GetGateCamera();

        if (t_GateMainCamera == null) return;

        // Boss battle time grows by scaled delta time, and only outside drama and story.
        if (StatusManager.Instance.GStatus.InBoosBattle && !Assets.Scripts.Model.Logic.LGame.InDrama && !Assets.Scripts.Model.Logic.LGame.InStory)
        {
            StatusManager.Instance.GStatus.BossBattleTime += Time.deltaTime;
        }

        // The refresh runs on frames whose count is divisible by 20 (for example 20, 40 and 60),
        // and only after loading is complete.
        if (Time.frameCount % 20 == 0 && IsAllLoadComplated)
        {
            preCameraX = t_GateMainCamera.transform.position.x;
            preCameraY = t_GateMainCamera.transform.position.y;
            UpdateActiveObjects();
        }
    }
	/// <summary>
	/// Each call starts two coroutines. A coroutine that takes longer than 20 frames will still be
	/// running when the next refresh starts another.
	/// </summary>
	public void UpdateActiveObjects()
	{
		StartCoroutine(Assets.Scripts.Model.Logic.LMapStatus.EnumeratorActiveReachesConditionalObj(this, allObjList));
		Assets.Scripts.Model.Logic.LMapStatus.ActiveBreakObj(this);
		StartCoroutine(NPCBornBrushList());
		ActiveDynamicPlant();
		ActiveAnimatorPlant();
	}

    /// <summary>
    /// Spreads CheckRange calls over about 20 waits. step is total/20 with a floor of 1, and a
    /// 0.016 s wait follows every index divisible by step. Example: 45 entries give step 2, so
    /// there are waits after i = 0, 2, …, 44, which is 23 waits. A null entry skips its wait check.
    /// </summary>
    IEnumerator NPCBornBrushList()
    {
        int total = NPCBornList.Count;
        int step = total / 20;

        if (step < 1)
            step = 1;

        for (int i = 0; i < total; i++)
        {
            NPCBorn c = NPCBornList[i];
            if (c == null) continue;
            c.CheckRange();

            if (i % step == 0)
            {
                yield return new WaitForSeconds(0.016f);
            }
        }
    }

    #region 背景音效

    /// <summary>
    /// 获取背景音效
    /// </summary>
    public AudioClip GetBGMusic(string name)
    {
        // Returns the cached clip, or loads and caches it on the first request. A clip that fails
        // to load returns null and is tried again on the next call.
        if (BGMusicCacheList.ContainsKey(name))
        {
            return BGMusicCacheList[name];
        }
        else
        {
            AudioClip tAC = Sound.GetAudioClip("SoundClips/BackGroundMusic/" + name);

            if (tAC != null)
            {
                BGMusicCacheList.Add(name, tAC);

                return tAC;
            }
        }

        return null;
    }

    #endregion


    #region 加载地图遮罩层
    /// <summary>
    /// Destroys any existing GateMap and builds a fresh root, then parents the map block and mark
    /// controllers under it. GameObject.Find only sees active objects, so an inactive GateMap is
    /// left in place.
    /// </summary>
    void CreateMapMaskBlock()
    {
        GameObject mapRoot = GameObject.Find("GateMap");

        if (mapRoot != null)
        {
            DestroyImmediate(mapRoot);
        }

        mapRoot = new GameObject("GateMap");
        GateMapBlockCtr.CreateInstance().transform.SetParent(mapRoot.transform);

        GateMapMarkCtr.GetInstance().transform.SetParent(mapRoot.transform);
    }
    #endregion


    #region 动态的植物	
    List<GameObject> dynamicPlant = new List<GameObject>();
    /// <summary>
    /// Culls by distance from the camera position flattened to z = 0. Plants more than 13 units
    /// away are deactivated and the rest are activated, and SetActive is called only when the state
    /// differs. Example: a camera at (5, 2, -10) and a plant at (15, 10, 0) give √164 ≈ 12.8, so
    /// the plant stays active. Destroyed entries fail the Unity check and are skipped.
    /// </summary>
    public void ActiveDynamicPlant()
    {
        Vector3 t_CameraPos = LWeather.GetGateCamera().transform.position;
        t_CameraPos = new Vector3(t_CameraPos.x, t_CameraPos.y, 0);

        foreach (var plant in dynamicPlant)
        {
            if (plant)
            {
                if (Vector3.Distance(plant.transform.position, t_CameraPos) > 13)
                {
                    if (plant.activeInHierarchy)
                        plant.SetActive(false);
                }
                else
                {
                    if (!plant.activeInHierarchy)
                        plant.SetActive(true);
                }
            }
        }
    }

    List<GameObject> animatorPlant = new List<GameObject>();
    /// <summary>
    /// Uses the same culling as ActiveDynamicPlant for Animator objects, with a 30-unit radius.
    /// </summary>
    public void ActiveAnimatorPlant()
    {
        Vector3 t_CameraPos = LWeather.GetGateCamera().transform.position;
        t_CameraPos = new Vector3(t_CameraPos.x, t_CameraPos.y, 0);
        const float visibleDistance = 30;
        foreach (var plant in animatorPlant)
        {
            if (plant)
            {
                if (Vector3.Distance(plant.transform.position, t_CameraPos) > visibleDistance)
                {
                    if (plant.activeInHierarchy)
                        plant.SetActive(false);
                }
                else
                {
                    if (!plant.activeInHierarchy)
                        plant.SetActive(true);
                }
            }
        }
    }
    #endregion
    Rect MapArea = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Computed once and cached. The width check is the cache test, so a zero-width result would be
    /// computed again. Each MapBlockCtr's LeftBottom and RightTop corners are turned into world
    /// space, their bounds are merged, and the result is padded by 30 on every side. Because max
    /// starts at (0, 0), a single block from (-50, -80) to (-10, -20) leaves max at the origin and
    /// yields min (-80, -110) and max (30, 30).
    /// </summary>
    public Rect GetMapArea()
    {

        if (MapArea.width != 0)
            return MapArea;

        Rect map = new Rect();
        map.min = new Vector2(10000, 10000);
        map.max = new Vector2(0, 0);
        MapBlockCtr[] blocks = GameObject.FindObjectsOfType<MapBlockCtr>();
        foreach (var block in blocks)
        {
            var ligO = block.transform.TransformPoint(new Vector3(block.LeftBottom.x, block.LeftBottom.y, 0));
            var ritO = block.transform.TransformPoint(new Vector3(block.RightTop.x, block.RightTop.y, 0));

            if (ligO.x < map.min.x)
            {
                map.min = new Vector2(ligO.x, map.min.y);
            }
            if (ligO.y < map.min.y)
            {
                map.min = new Vector2(map.min.x, ligO.y);
            }

            if (ritO.x > map.max.x)
            {
                map.max = new Vector2(ritO.x, map.max.y);
            }
            if (ritO.y > map.max.y)
            {
                map.max = new Vector2(map.max.x, ritO.y);
            }
        }

        map.min = new Vector2(map.min.x - 30, map.min.y - 30);
        map.max = new Vector2(map.max.x + 30, map.max.y + 30);
        MapArea = map;

        return MapArea;
    }

    MapBlockCtr[] blocks;

    /// <summary>
    /// The block array is found once and reused, so blocks created later are not seen. Destroyed
    /// blocks are skipped by the Unity null check. Returns the first block whose world rectangle
    /// strictly contains the player, so a player exactly on an edge matches no block.
    /// </summary>
    public MapBlockCtr GetPlayerInArea()
    {
        if (blocks == null)
            blocks = GameObject.FindObjectsOfType<MapBlockCtr>();

        var player = LPlayerStatus.GetCurrentPlayer();
        for (int i = 0; i < blocks.Length; i++)
        {
            MapBlockCtr block = blocks[i];
            if (!block) continue;

            var ligO = block.transform.TransformPoint(new Vector3(block.LeftBottom.x, block.LeftBottom.y, 0));
            var ritO = block.transform.TransformPoint(new Vector3(block.RightTop.x, block.RightTop.y, 0));


            if (player.transform.position.x > ligO.x
                && player.transform.position.x < ritO.x
                && player.transform.position.y > ligO.y
                && player.transform.position.y < ritO.y)
                return block;
        }
        return null;
    }


    /// <summary>
    /// Runs the same search as GetPlayerInArea but tests only x, so the first block whose
    /// horizontal span holds the player is returned whatever the player's height. It shares the
    /// cached block array.
    /// </summary>
    public MapBlockCtr GetPlayerInAreaX()
    {

        if (blocks == null)
            blocks = GameObject.FindObjectsOfType<MapBlockCtr>();

        var player = LPlayerStatus.GetCurrentPlayer();

        for (int i = 0; i < blocks.Length; i++)
        {
            MapBlockCtr block = blocks[i];
            if (!block) continue;
            var ligO = block.transform.TransformPoint(new Vector3(block.LeftBottom.x, block.LeftBottom.y, 0));
            var ritO = block.transform.TransformPoint(new Vector3(block.RightTop.x, block.RightTop.y, 0));
            if (player.transform.position.x > ligO.x
                && player.transform.position.x < ritO.x)
                return block;
        }

        return null;
    }



    /// <summary>
    /// Tests the player against fixed world bounds: x strictly between 490 and 660 and y strictly
    /// between -160 and -110.
    /// </summary>
    public bool IsPlayerInOldRest2()
    {
        var player = LPlayerStatus.GetCurrentPlayer();

        if (player.transform.position.x > 490
            && player.transform.position.x < 660
            && player.transform.position.y > -160
            && player.transform.position.y < -110)
            return true;

        return false;
    }



    /// <summary>
    /// Flags the boss battle in the saved status and zeroes the timer that Update advances.
    /// </summary>
    public void BossBattleStart()
    {
        StatusManager.Instance.GStatus.InBoosBattle = true;
        StatusManager.Instance.GStatus.BossBattleTime = 0;
        AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Play();


    }


 


    /// <summary>
    /// Ends the battle and grants the license. It then recalculates the player's fight attributes,
    /// records the license achievement, and shows the result with the elapsed time split into
    /// minutes and seconds.
    /// </summary>
    public void BossBattleEnd(Assets.Scripts.Model.LicenseType licenseType,int storyid)
    {
        StatusManager.Instance.GStatus.InBoosBattle = false;
        AppUI.GetPage<Page_BattleUI>().BossBattleBegin.Close();

        IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
        IMRoleLicense license = playerStatus.ObtainALicense(licenseType);

        playerStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(playerStatus, LPlayerStatus.GetCurrentPlayer().GetComponent<CharInstanceModel>(), 0);


        var licenseString = LAchievement.GetObtainALicenseValue(licenseType, license.CupType);
        LAchievement.DoAchievement(AchievementType.ObtainALicense, licenseString);
        LAchievement.AddLicense(license);



        // Whole hours are dropped. Example: 3725.4 s gives 3725.4 % 3600 = 125.4, so m = 2 and n =
        // 5.
        int m = (int)(StatusManager.Instance.GStatus.BossBattleTime % 3600 / 60);
        int n = (int)(StatusManager.Instance.GStatus.BossBattleTime % 3600 % 60);
        AppUI.GetPage<Page_BattleUI>().BossBattleEnd.Show(license, m, n, storyid);
    }
}
