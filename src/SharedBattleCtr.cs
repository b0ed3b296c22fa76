/*
 * Persistent controller that owns global time scaling and a camera radial blur. It also handles
 * several game-wide per-frame jobs: toggling a command window, opening the player info page,
 * counting play time, periodic autosave and arrival tracking. Awake stores its GameObject in a
 * static field, so the static getters can return this component and an EffectMgr on the same
 * object. TimeScaleChange and RadialBlur only record requests; Update applies them each frame,
 * counts their durations down and resets them when they expire.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Lemon;
using UnityEngine;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.UI;

/// <summary>
/// 战场控制，控制战场速度
/// </summary>
public class SharedBattleCtr : MonoBehaviour
{
    /// <summary>
    /// Set in Update to the gap between the original and scaled fixed step, then counted down to 0
    /// in unscaled seconds.
    /// </summary>
    public static float FixWaitTime = 0f;

    //控制场景时间的
    private float CurTimeScale = 1.0f;

    //延时结束
    private float CurTimeChangeLastTime = 0.0f;

    //当前是否是独占TimeScale
    private bool IsCurTimeScaleExclusive = false;

    /// <summary>
    /// Ramp length in seconds at an assumed 60 frames per second; the blur steps once per frame.
    /// </summary>
    private float m_RadialBlurChangeTime = 0.1f;

    private float m_RadialBlurMaxStrench = 1f;

    /// <summary>
    /// Remaining hold time at full strength, counted in scaled time.
    /// </summary>
    private float m_CurRadialBlurLastTime = 0f;

    private float m_CurRadialBlurSpread = 1.5f;

    private Vector2 m_CenterOffset = Vector2.zero;

    //1是增加， 2 是保持 3是减少
    int m_RadialBlurChangePhase = 0;

    float m_CurRadialBlurStrench = 0f;

    /// <summary>
    /// The first fixedDeltaTime seen while CharCtr time scaling is active; it is used to scale and
    /// later restore the physics step.
    /// </summary>
    private float OldFixTime = 0f;

    private static GameObject SharedSingleton;



    private void Awake()
    {
        // The last object to run Awake becomes the one the static getters use.
        SharedSingleton = this.gameObject;
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public int BeginStoryID = 0;

    // Update is called once per frame
    void Update()
    {
        // Fires when F1 is pressed while P is held.
        if (Input.GetKeyDown(KeyCode.F1) && Input.GetKey(KeyCode.P)) //测试代码
        {
            if (AppUI.GetWindow<CommandLineWindow>().isActiveAndEnabled) //如果显示就隐藏,这兼顾了流程挂起的情况 //不用isAvtive了，因为UI入栈时会设置为false
            {
                AppUI.GetWindow<CommandLineWindow>().Hide();
            }
            else
            {
                AppUI.GetWindow<CommandLineWindow>().Show();
            }
        }
        GameObject gameScene;
        ImageEffect_RadialBlur loadsceneBlurBridge = null;
        if (!LGame.InDrama && !LGame.InStory && !LGame.IsStop 
            && !Page_MaxMap.IsShow && LGateShare.Instance.IsOpened && !LGame.IsUIOpen)
        {
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player != null)
            {
                CharCtr charCtr = player.GetComponent<CharCtr>();
                SceneTransitionWindow sceneTransitionWindow = AppUI.GetWindow<SceneTransitionWindow>();
                // Opening is refused while the player is dying or a scene transition window is
                // visible.
                if (charCtr != null && !charCtr.IsInDeading && !sceneTransitionWindow.gameObject.activeInHierarchy
                    && InputManager.HaveInput(InputCode.UIOpen, KeyPressType.Down, true)) //玩家死不能开状态菜单
                {
                    UIUtility.OpenWindow(true);
                    AppUI.GetWindow<PagesWindow>().ShowPage("Page_PlayerInfo", false);
                }
            }
        }

        if (!LGame.IsUIOpen)
        {
            IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
            if (playerStatus != null && LMapStatus.GetCurrentGate().IsMagicTower)
            {
                GameObject player = LPlayerStatus.GetCurrentPlayer();

                // Play time counts only in gates flagged IsMagicTower and outside rest points, and
                // it uses scaled deltaTime, so slow motion slows the count.
                if (player != null && player.GetComponent<PlayerController>() && !player.GetComponent<PlayerController>().InRestPoint)
                {
                    playerStatus.CurTime += Time.deltaTime;
                    SingletonBase<StatusManager>.Instance.GStatus.GameTimeLength += Time.deltaTime;
                }
            }

        }

        // Fires every 3600 frames, about once a minute at 60 fps. The player's position and facing
        // are stored before the map status is saved.
        if (Time.frameCount % 3600 == 0 && LMapStatus.CurrentGateName != "Silent_Creek" && !LGame.InStory && !LGame.InDrama && !LGame.IsUIOpen && !LGame.IsStop
            && LGame.EnableAutoSave)
        {
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player && player.activeInHierarchy)
            {
                IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                if (playerStatus != null && !playerStatus.IsDead)
                {
                    LPlayerStatus.ChangePlayerPosition(player.name, player.transform.position
                        , player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword);
                    SingletonBase<StatusManager>.Instance.GStatus.ReStart = false;
                    LMapStatus.SaveCurrentStatus(LMapStatus.CurrentGateName);
                }
            }
        }

        // The 3720-frame period offsets arrival tracking from the autosave; the two coincide only
        // every 111600 frames.
        if (Time.frameCount % 3720 == 0 && LMapStatus.CurrentGateName != "Silent_Creek" && !LGame.InStory && !LGame.InDrama && !LGame.IsUIOpen && !LGame.IsStop
            && LGame.EnableAutoSave)
        {
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player && player.activeInHierarchy)
            {
                IMRole playerStatus = LPlayerStatus.GetCurrentPlayerStatus();
                if (playerStatus != null && !playerStatus.IsDead 
                    && LMapStatus.GetCurrentGateController() != null && LMapStatus.GetCurrentGateController().MyGate != null)
                {
                    // BlockName becomes null when the player is in no area.
                    LAchievement.AddArrivals(LMapStatus.GetCurrentGateController().MyGate.ID, LMapStatus.GetCurrentGateController().GetPlayerInArea()?.BlockName);
                }
            }
        }
        if (LGame.IsStop)
        {
            return;
        }
        //光标回收
        Cursor.visible = false;

        // Re-applied every unpaused frame, so any other write to Time.timeScale is replaced by
        // CurTimeScale.
        Time.timeScale = CurTimeScale;

        if (CharCtr.GetInTimeScale()) //额外暴力处理固定时间间隔
        {
            if(OldFixTime == 0f)
            {
                OldFixTime = Time.fixedDeltaTime;
            }
            
            // Example: OldFixTime 0.02 at scale 0.5 gives 0.01, keeping physics steps in
            // proportion to the slowed time.
            Time.fixedDeltaTime = OldFixTime * CurTimeScale;
        }

        // Counted in unscaled time so slow motion does not stretch its own duration; scale 0.1 for
        // 0.5 lasts 0.5 real seconds.
        CurTimeChangeLastTime -= Time.unscaledDeltaTime;
        CurTimeChangeLastTime = Mathf.Max(CurTimeChangeLastTime, -1);

        // After expiry this runs every frame: scale back to 1, fixed step restored and listed
        // animators returned to Normal update mode.
        if (CurTimeChangeLastTime <= 0)
        {
            IsCurTimeScaleExclusive = false;
            CurTimeScale = 1.0f;
            if (OldFixTime > 0)
            {
                Time.fixedDeltaTime = OldFixTime;
            }
            for (int i = 0; i < m_IgloreTimeScaleAnimators.Count; ++i)
            {
                Animator ani = m_IgloreTimeScaleAnimators[i] as Animator;
                if (ani != null) ani.updateMode = AnimatorUpdateMode.Normal; //解决慢速度下特效消失
            }
            m_IgloreTimeScaleAnimators.Clear();
        }

        if (CharCtr.GetInTimeScale() && FixWaitTime == 0)
        {
            // Example: 0.02 and 0.01 give a 0.01 wait.
            FixWaitTime = Mathf.Abs(OldFixTime - Time.fixedDeltaTime);
        }

        if(FixWaitTime > 0)
        {
            FixWaitTime -= Time.unscaledDeltaTime;
            FixWaitTime = Mathf.Max(0, FixWaitTime);
        }

        switch (m_RadialBlurChangePhase)
        {
            case 1:
                {
                    // The step is max / (changeTime * 60) per frame. With max 1 and changeTime
                    // 0.03, each step is about 0.556, so the blur peaks on the second frame.
                    m_CurRadialBlurStrench += m_RadialBlurMaxStrench / (m_RadialBlurChangeTime * 60);
                    if (m_CurRadialBlurStrench >= m_RadialBlurMaxStrench)
                    {
                        m_CurRadialBlurStrench = m_RadialBlurMaxStrench;
                        m_RadialBlurChangePhase = 2;
                    }
                    break;
                }
            case 2:
                {
                    // The hold uses scaled deltaTime, so slow motion lengthens it.
                    m_CurRadialBlurLastTime -= Time.deltaTime;
                    m_CurRadialBlurLastTime = Mathf.Max(m_CurRadialBlurLastTime, -1);
                    if (m_CurRadialBlurLastTime <= 0)
                    {
                        m_RadialBlurChangePhase = 3;
                    }
                    break;
                }
            case 3:
                {
                    m_CurRadialBlurStrench -= m_RadialBlurMaxStrench / (m_RadialBlurChangeTime * 60);
                    if (m_CurRadialBlurStrench <= 0)
                    {
                        m_CurRadialBlurStrench = 0f;
                        m_RadialBlurChangePhase = 0;
                    }
                    break;
                }
        }

        gameScene = LWeather.GetGateCamera();
        loadsceneBlurBridge = null;
        if (gameScene != null)
        {
            loadsceneBlurBridge = gameScene.GetComponent<ImageEffect_RadialBlur>();
        }

        if (loadsceneBlurBridge != null)
        {
            loadsceneBlurBridge.SampleDist = m_CurRadialBlurStrench;
            loadsceneBlurBridge.SampleStrength = m_CurRadialBlurSpread;
            loadsceneBlurBridge.CenterOffsetX = m_CenterOffset.x;
            loadsceneBlurBridge.CenterOffsetY = m_CenterOffset.y;
            // The effect is enabled only during phases 1–3 and only if the DynamicFuzzy setting is
            // on; with the setting off, enabled is left unchanged.
            if (m_RadialBlurChangePhase < 1 || m_RadialBlurChangePhase > 3)
            {
                loadsceneBlurBridge.enabled = false;
            }
            else
            {
                if (SingletonBase<GameSettingManager>.Instance.GameSetting.DynamicFuzzy) //另外开关也在这里控
                {
                    loadsceneBlurBridge.enabled = true;
                }
            }
        }
    }

    public void TimeScaleChange(float ChangeScale, float lasttime, bool IgloreSelf = false,bool isTimeScaleExclusive = false)
    {
        // Non-exclusive requests replace each other freely, but an exclusive one blocks new
        // requests until its time runs out.
        if(IsCurTimeScaleExclusive && CurTimeChangeLastTime > 0)
        {
            return;
        }
        IsCurTimeScaleExclusive = isTimeScaleExclusive;
        Time.timeScale = ChangeScale;
        CurTimeScale = ChangeScale;
        CurTimeChangeLastTime = lasttime;
    }

    public void AddAnimatorToIgloreTimeList(Animator ani)
    {
        // Listed animators are returned to Normal update mode when the time change expires; this
        // method does not change their mode itself.
        if (!m_IgloreTimeScaleAnimators.Contains(ani))
        {
            m_IgloreTimeScaleAnimators.Add(ani);
        }
    }

    ArrayList m_IgloreTimeScaleAnimators = new ArrayList();

    public void RadialBlur(float MaxBlurStrenth = 1f, float Spread = 1.2f, float lasttime = 0.0f, float changetime = 0.03f, float centerOffsetX = 0, float centerOffsetY = 0)
    {
        m_RadialBlurMaxStrench = MaxBlurStrenth;
        m_CurRadialBlurSpread = Spread;
        m_CurRadialBlurLastTime = lasttime;
        m_RadialBlurChangeTime = changetime;
        // The ramp restarts from the current strength rather than from zero.
        m_RadialBlurChangePhase = 1;
        m_CenterOffset = new Vector2(centerOffsetX, centerOffsetY);
    }


    /// <summary>
    /// 获得共享对象
    /// </summary>
    /// <returns></returns>
    public static GameObject GetSharedGameObject()
    {
        return SharedSingleton;
    }


    public static SharedBattleCtr GetSharedBattleCtr()
    {
        // Null until some object has run Awake.
        if (SharedSingleton == null) return null;
        return SharedSingleton.GetComponent<SharedBattleCtr>();
    }

    public static EffectMgr GetSharedEffectMgr()
    {
        if (SharedSingleton == null) return null;
        return SharedSingleton.GetComponent<EffectMgr>();
    }

    void OnApplicationQuit()
    {
        if (SingletonBase<StatusManager>.Instance.GStatus != null)
        {
            // Records total game time as a stat on quit when a game status exists.
            StatManager.SetFloatStat("quitgame", SingletonBase<AchievementManager>.Instance.AchievementData.TotalGameTime, SingletonBase<AchievementManager>.Instance.AchievementData.TotalGameTime.ToString() + "!!end");
        }

    }

    //开始一段剧情
    public void BeginStory()
    {


        // While the player's m_FloatPara is above 0, this method retries itself by name every 0.1
        // s; once it is 0, it spawns a StoryObj running BeginStoryID.
        if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().GetCharStateParams().m_FloatPara > 0)
        {
            GetSharedBattleCtr().Invoke("BeginStory", 0.1f);
        }
        else
        {
            GameObject triggers = new GameObject();
            triggers.name = "StoryObj";
            triggers.AddComponent<StoryObj>();
            triggers.GetComponent<StoryObj>().SetStory(BeginStoryID);
        }
    }
}
