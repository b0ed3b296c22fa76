/*
 * Shows an interaction prompt when the current player comes within m_DetectionDistance of this
 * object, then runs the prompt record's events when the interaction key is pressed. Start loads
 * the ETips record by m_TipsID. Each Update then checks game state, camera distance and that a
 * record is loaded, and runs OpenCheck, CloseCheck, the emission pulse and KeyDown in that order.
 * The flags m_IsShowTips and m_IsEventExcuted and the countdowns CurrentLastTime,
 * CurrentIntervalTime and EventExcutedIntervalTime are shared by these steps and decide when a
 * prompt may open, close or reopen. CloseTips resets that state and hides the TipsBoxWindow, and
 * it also runs when the component is disabled or destroyed.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;

public class TipsTrigger : MonoBehaviour
{

    /// <summary>
    /// Zero means no record is looked up, so tipsEntity stays null and Update returns before any
    /// detection.
    /// </summary>
    public int       m_TipsID;            //Tips在TipsEntity的ID
    public Vector3   m_TipsPosition;      //Tips显示的位置
    /// <summary>
    /// Compared with the straight-line distance from the player to this object. OpenCheck opens
    /// below it and CloseCheck closes above it.
    /// </summary>
    public float     m_DetectionDistance = 1f; //感应距离

    private bool  m_IsShowTips;            //是否显示提示框
    private bool  m_IsEventExcuted;        //是否执行了触发事件
    private bool  m_IsSoundOpen;           //是否已经打开了BGM声音

    public  ETips tipsEntity;              //Tips对象

    /// <summary>
    /// Counts down every frame in CloseCheck. OpenTips sets it from tipsEntity.LastTime, with 0
    /// mapped to 0.2 seconds.
    /// </summary>
    private float CurrentLastTime;         //当前持续时间
    /// <summary>
    /// Reopen cooldown for repeatable records; OpenCheck refuses to open while it is above zero. It
    /// only decreases in frames where Update gets past all its early returns.
    /// </summary>
    public  float CurrentIntervalTime;     //当前间隔时间

    private bool  CurrentIsUp;             //闪烁颜色是否处理变亮状态
    /// <summary>
    /// Grey emission level written as (CurrentColor, CurrentColor, CurrentColor). ObjBodyShine
    /// moves it between 0 and just over 0.3, and ObjBodyDeShine resets it to 0.
    /// </summary>
    private float CurrentColor;            //闪烁颜色,黑-白
    private bool  IsOneLoop;               //是否一个闪烁循环
    private float ShineIntervalTime;       //闪烁间隔时间
    /// <summary>
    /// Counts completed up-and-down pulses. After 3 it resets to 0 and ShineIntervalTime is set to
    /// a 7 second pause.
    /// </summary>
    private int   ShineIntervalCount;      //一轮闪烁的次数

    /// <summary>
    /// Debounce for the interaction key. It is set to 0.5 seconds when events run, and Update
    /// lowers it every frame, clamped at 0.
    /// </summary>
    private float EventExcutedIntervalTime;//事件执行间隔时间

    /// <summary>
    /// CharCtr on this same object, if there is one. Only the side comparison in OpenCheck reads
    /// it.
    /// </summary>
    private CharCtr charCtr;

    private void Start()
    {
        charCtr = transform.GetComponent<CharCtr>();
        if (m_TipsID != 0)
        {
            // Update repeats this lookup every frame while the record is still null, so a record
            // that becomes available later is picked up.
            tipsEntity = LBase.Get<ETips>(m_TipsID);
        }

        if (tipsEntity == null)
        {
            Debug.Log("Tips ID=" + m_TipsID + " 数据对象未知道" + gameObject.name);
            return;
        }
    }

    private void Update()
    {
        // Decremented before any early return, so the key debounce keeps running even while
        // detection is skipped.
        EventExcutedIntervalTime -= Time.deltaTime;
        if (EventExcutedIntervalTime < 0)
            EventExcutedIntervalTime = 0;

        // Nothing below runs until the current gate controller reports its own loading complete.
        var gateController = LMapStatus.GetCurrentGateController();
        if (gateController != null && !gateController.IsSelfLoadComplated)
            return;

        //演出中，则隐藏
        if (LGame.InStory)
        {
            // Runs on every frame of a story, so an open prompt and its highlight are cleared as
            // soon as the story starts.
            CloseTips();
            return;
        }

        //this孤立了，则不处理
        if (this.gameObject == null)
        {
            return;
        }

        //非游戏进行状态状态不检测
        if (LGame.IsStop)
        {
            return;
        }

        //游戏暂停状态不检测 
        if (LGame.IsPaused)
        {
            return;
        }

        //如果有UI窗口已经打开，则停止检测
        if (LGame.IsUIOpen)
        {
            return;
        }

        if (LWeather.GetGateCamera() == null)
            return;

        //与摄像机距离超出20米，则停止检测
        if (Vector3.Distance(this.transform.position, LWeather.GetGateCamera().transform.position) > 20)
        {
            return;
        }
 
        // The cooldown only ticks in frames where all the checks above pass.
        CurrentIntervalTime -= Time.deltaTime;

        if (this.tipsEntity == null && m_TipsID != 0)
        {
            this.tipsEntity = LBase.Get<ETips>(m_TipsID);
        }

        if (this.tipsEntity == null)
        {
            return;
        }

        if(LPlayerStatus.GetCurrentPlayer() == null)
        {
            return;
        }

        // Open runs before close. A prompt opened this frame is checked against distance and
        // lasting time in the same frame, and CurrentLastTime has already been set above zero.
        OpenCheck();
        
        CloseCheck();

        // The pulse only runs while a prompt is shown and the record names objects to light.
        if (m_IsShowTips && !string.IsNullOrEmpty(tipsEntity.SpriteName))
        {
            //物体高亮
            ObjBodyShine(); 
        }
         
        // Runs every frame, but acts only when a prompt is shown and its event has not run yet.
        KeyDown();
    }

    /// <summary>
    /// Opens the prompt only when none is shown, no drama is running, the cooldown has run out, the
    /// sides allow it, no blocking window is open, the player is in range and all record conditions
    /// pass.
    /// </summary>
    private void OpenCheck()
    {
        if (m_IsShowTips)
            return;

        //找到主角
        var mainChar = LPlayerStatus.GetCurrentPlayerCharCtr();

        if (mainChar == null)
            return;

        if (LGame.InDrama)
        {
            return;
        }

        //如果是重复的，则在打开结束前一个周期不触发
        if (tipsEntity.ScopeIsRepeat && CurrentIntervalTime > 0)
        {
            return;
        }

        CharInstanceModel roleModel = (CharInstanceModel)mainChar.model;

        if (roleModel != null && charCtr)
        {
            // Blocks the prompt only when both characters have a side other than
            // CampType.NonStandPoint and those sides differ. A NonStandPoint side on either
            // character lets it through.
            if (roleModel.RoleStatus.SideNum != CampType.NonStandPoint 
                && charCtr.model.RoleStatus.SideNum != CampType.NonStandPoint
                && roleModel.RoleStatus.SideNum != charCtr.model.RoleStatus.SideNum)
            {
                return;
            }
        }

        //2019-10-17日修改，道具打开的界面不能显示
        if (LGame.IsUIOpen)
        {
            return;
        }
        if (AppUI.GetWindow<PropInfoBoxWindow>("").gameObject.activeInHierarchy)
        {
            return;
        }

        // Opens at strictly less than the distance and closes at strictly greater, so a player at
        // exactly the distance keeps the current state.
        if(Vector3.Distance(mainChar.transform.position, this.gameObject.transform.position) < m_DetectionDistance)
        {
            // Each stored condition is cast to EGameCondition, and all of them must pass against
            // this object.
            if (!ConditionsManager.AllConditionsAgreedEx(tipsEntity.Conditions.Select(c => (EGameCondition)c).ToList(), this.gameObject))
            {
                return;
            }

            OpenTips();
        }
    }

    /// <summary>
    /// Lowers CurrentLastTime every frame, even when no prompt is shown. It then closes an open
    /// prompt when the player leaves range or the lasting time runs out.
    /// </summary>
    private void CloseCheck()
    {
        //如果没有打开，则不执行关闭计算
        CurrentLastTime -= Time.deltaTime;
      
        if(!m_IsShowTips)
        {
            return;
        }

        //找到主角
        var obj = LPlayerStatus.GetCurrentPlayer();

        if (obj == null)
            return;

        var roleModel = obj.GetComponent<CharInstanceModel>();

        //距离人太远了，关闭，打开
        if (Vector3.Distance(obj.transform.position, this.gameObject.transform.position) > m_DetectionDistance)
        {
            CloseTips();
            return;
        }

        //在范围里时，并且周期不重复时再重新打开
        if (CurrentLastTime <= 0)
        {
            if (tipsEntity.ScopeIsRepeat && tipsEntity.IntervalTime == 0)
            {
                return;
            }

            CloseTips();
        }
    }

    private void OpenTips()
    {
        if (tipsEntity == null) 
        {
              return;
        }

        m_IsShowTips = true;
        m_IsEventExcuted = false;
        m_IsSoundOpen = false;
        // A zero LastTime becomes 0.2 seconds; otherwise CloseCheck would close the prompt on the
        // frame it opened.
        CurrentLastTime = tipsEntity.LastTime == 0 ? 0.2f : tipsEntity.LastTime;

        if (!string.IsNullOrEmpty(tipsEntity.Content))
        {
            // Localized text is shown only for TipsShowType.ShowInGameScreen. Other show types
            // display nothing here.
            switch (tipsEntity.ShowType)
            {
                case TipsShowType.ShowInGameScreen:
                    Utility.ShowTips(LLanguageInfo.GetValue(tipsEntity.Content));
                    break;
                default:
                    break;
            }
        }

        // m_IsSoundOpen was cleared just above, so a record with a sound plays it again on each
        // open.
        if (!m_IsSoundOpen && !string.IsNullOrEmpty(tipsEntity.Sound))
        {
            Sound.SayTips(tipsEntity.Sound);
            m_IsSoundOpen = true;
        }
    }

    /// <summary>
    /// Hides the prompt and arms the reopen cooldown: the record's IntervalTime for repeatable
    /// records, zero otherwise. It also clears the highlights and hides the TipsBoxWindow, and it
    /// runs the same steps whether or not a prompt is shown.
    /// </summary>
    public void CloseTips()
    {
        m_IsShowTips = false;

        if (tipsEntity != null && tipsEntity.ScopeIsRepeat)
        {
            CurrentIntervalTime = tipsEntity.IntervalTime;
        }
        else
        {
            CurrentIntervalTime = 0;
        }
 
        if (gameObject.GetComponent<AudioClip>() != null)
        {
            Utility.Destroy(this.gameObject.GetComponent<AudioClip>());
        }

        //还原物体颜色
        ObjBodyDeShine();

        //窗口关闭
        AppUI.GetWindow<TipsBoxWindow>("").Hide();

        if (gameObject.GetComponent<AudioSource>() != null)
        {
            gameObject.GetComponent<AudioSource>().volume = 0.5f;
        }
    }

    /// <summary>
    /// Acts when the interaction key goes down while a prompt is shown and its event has not run.
    /// It closes the prompt, runs the record's events and reports the tip to the task system.
    /// </summary>
    void KeyDown()
    {
        if(this == null || gameObject == null)
        {
            return;
        }

        if (LGame.IsUIOpen)
        {
            return;
        }

        //2019-10-17日修改，道具打开的界面不能显示
        if (AppUI.GetWindow<PropInfoBoxWindow>("").gameObject.activeInHierarchy)
        {
            return;
        }

        if (InputManager.HaveInput(InputCode.GameInteraction, KeyPressType.Down))
        {
            if (!m_IsEventExcuted && m_IsShowTips)
            {
                var obj = LPlayerStatus.GetCurrentPlayer();
                var roleModel = obj.GetComponent<Animator>();

                // Pressing the key does nothing while the player's base animator layer is in
                // Warp_in, while a drama runs, or while m_FloatPara is above zero.
                if(roleModel.GetCurrentAnimatorStateInfo(0).IsName("Warp_in"))
                {
                    return;
                }

                if (LGame.InDrama)
                {
                    return;
                }

                if (LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().GetCharStateParams().m_FloatPara > 0)
                {
                    return;
                }

                // A prompt can reopen right after the close below, and reopening clears
                // m_IsEventExcuted. This 0.5 second debounce stops a quick second press from
                // running the events again.
                if (EventExcutedIntervalTime > 0)
                {
                    return;
                }
                else
                {
                    EventExcutedIntervalTime = 0.5f;
                }

                // Closing first arms the repeat cooldown and clears the highlight before the
                // events run.
                CloseTips();
                
                m_IsEventExcuted = true;
                LGame.CurrentTipsObj = this.gameObject;
                LGame.CurrentTargetObj = LPlayerStatus.GetCurrentPlayer();

                // An empty condition list always runs the events; otherwise all conditions must
                // pass again at the moment of the key press.
                if (tipsEntity.Conditions.Count == 0 || 
                    ((tipsEntity.Conditions.Count > 0) && 
                    ConditionsManager.AllConditionsAgreedEx(tipsEntity.Conditions.Select(c => (EGameCondition)c).ToList(), this.gameObject)))
                {
                    EventManager.ExcuteAllEvent<EGateGameEvent>(tipsEntity.Events, this.gameObject, new object[] { obj });
                }

                //增加可能的此类任务条件
                var taskContent = new TaskContext();
                // The task sweep runs even when the conditions fail and the events are skipped.
                taskContent.SetParamsValue(TaskExcuteType.TipsHappened.ToString(), tipsEntity.ID);
                LPlayerTaskStatus.TaskExcuteSweep(taskContent, TaskExcuteType.TipsHappened);

                //若触发事件后需要被销毁
                LMapStatus.ActiveReachesConditionalObj(LMapStatus.GetCurrentGateController(), LMapStatus.GetCurrentGateController().allObjList);
                // Non-repeating records pass this component to Utility.Destroy after the first
                // use.
                if(!tipsEntity.IsRepeat)
                {
                    Utility.Destroy(this);
                } 
            }
        }
    }

    /// <summary>
    /// Sets _EmissionColor to black on every Standard-shader material under each '|'-separated
    /// object name in SpriteName. It also resets CurrentColor so the next pulse starts from dark.
    /// </summary>
    private void ObjBodyDeShine()
    {
        if (tipsEntity == null)
        {
            Debug.Log("not find tips id:" + m_TipsID + " from obj:" + this.gameObject.name);
            return;
        }

        if (string.IsNullOrEmpty(tipsEntity.SpriteName))
        {
            return;
        }

        var spriteNames = tipsEntity.SpriteName.Split('|');
        foreach (var spriteName in spriteNames)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                continue;
            }

            var node = GameObject.Find(spriteName);
            //Sprite 的名称不存在，则不亮了
            if (node == null)
            {
                // A name with no object in the scene ends the whole method, so later names in the
                // list are left as they are.
                return;
            }

            MeshRenderer[] mrs = node.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mrm in mrs)
            {
                // Renderer.materials returns this renderer's own material instances, so the change
                // stays on these objects.
                foreach (var mailt in mrm.materials)
                {
                    if (mailt.shader.name.Contains("Standard"))
                    {
                        CurrentColor = 0;
                        mailt.SetColor("_EmissionColor", Color.black);
                    }
                }
            }
        }
    }

    //物体闪烁
    private void ObjBodyShine()
    {
        // Brightness moves 0.015 per frame, so the pulse speed follows the frame rate. It takes
        // about 20 frames to climb past 0.3 and about as many to fall back to 0, and every three
        // pulses are followed by a 7 second pause.
        float shineSpeed = 0.015F;
        float shineColor = 0.3F;

        ShineIntervalTime -= Time.deltaTime;

        //间隔时间未到
        if (ShineIntervalTime > 0)
        {
            return;
        }

        // Direction flips at the top. IsOneLoop marks that a peak was reached, so the next bottom
        // counts one full pulse.
        if (CurrentColor > shineColor)
        {
            CurrentIsUp = false;
            IsOneLoop = true;
        }

        if (CurrentColor <= 0)
        {
            CurrentIsUp = true;

            if (IsOneLoop)
            {
                IsOneLoop = false;
                ShineIntervalCount++;

                if (ShineIntervalCount >= 3)
                {
                    ShineIntervalCount = 0;
                    //间隔时间
                    ShineIntervalTime = 7F;
                }
            }
        }

        if (CurrentIsUp)
        {
            CurrentColor += shineSpeed;
        }
        else
        {
            CurrentColor -= shineSpeed;
        }

        var spriteNames = tipsEntity.SpriteName.Split('|');
        foreach (var spriteName in spriteNames)
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                continue;
            }

            var node = GameObject.Find(spriteName);

            //Sprite 的名称不存在，则不亮了
            if (node == null)
            {
                return;
            }

            MeshRenderer[] mrs = node.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mrm in mrs)
            {
                // Disabled renderers are skipped here, while ObjBodyDeShine resets every renderer.
                if (mrm.enabled)
                {
                    foreach (var mailt in mrm.materials)
                    {
                        if (mailt.shader.name.Contains("Standard"))
                        {
                            mailt.SetColor("_EmissionColor", new Color(CurrentColor, CurrentColor, CurrentColor));
                        }
                    }
                }
            }
        }
    }

    void OnDisable()
    {
        // Calls CloseTips by name through Invoke after 0.16 seconds.
        Invoke("CloseTips", 0.16f);
    }

    void OnDestroy()
    {
        this.CloseTips();
    }
}
