/*
 * Persistent controller that keeps the game clock and drives task-line checks. Update adds each
 * frame's time to the saved game time and the total achievement time, even while the game is
 * stopped. From Start, TaskListener runs once per second and sweeps player tasks in a fixed order:
 * failures, new tasks, progress per task type, then kill-with-time tasks. Instance points at the
 * latest awakened copy, which survives scene loads.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.DAL;
using Lemon;


public class TaskCtr : MonoBehaviour
{
    public static TaskCtr Instance { get; set; }
    private bool Creat = false;


    /// <summary>
    /// Counts TaskListener runs, one per second while the game is neither stopped nor changing
    /// gates.
    /// </summary>
    public float PlayerKillWithTime;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        // The first run is immediate, then it repeats every second of scaled time.
        InvokeRepeating("TaskListener", 0, 1);
    }


    // Update is called once per frame
    void Update()
    {
        //无论有没有暂停，都要记录时间
        StatusManager.Instance.GStatus.GameTimeLength = StatusManager.Instance.GStatus.GameTimeLength + Time.deltaTime;
        AchievementManager.Instance.AchievementData.TotalGameTime = AchievementManager.Instance.AchievementData.TotalGameTime + Time.deltaTime;

        if (LGame.IsStop)
            return;

		if (InputManager.HaveInput(InputCode.MiniMap, KeyPressType.Down))
        {
            if (LGame.IsPaused)
                return;

            //如果是技能读条状态，则忽略步入
            CharCtr ctr = LPlayerStatus.GetCurrentPlayer().gameObject.GetComponent<CharCtr>();
            if (ctr.GetCharStateParams().m_InSkill)
                return;

        }
    }

    void LateUpdate()
    {
        if (LGame.IsStop)
            return;

        if (!Creat)
            return;

        Creat = false;
        LGame.Stop();
    }
    
    //============================================ PLAYER TASK-LINE STATUS ===============================

    void TaskListener()
    {
        //关卡切换阶段，不要对齐进行相应判断,可能获取不到主角控制器
        if (LGame.IsStop)
            return;
        // Skipped during a gate change, so PlayerKillWithTime does not count that time.
        if (LMapStatus.InGateChange)
            return;

        PlayerKillWithTime++;


        //任务更新队列
        TaskContext update_content = new TaskContext();
        //失败检查
        LPlayerTaskStatus.TaskFailureSweep(update_content);
        //任务获取
        LPlayerTaskStatus.TaskReceiveSweep(update_content);
        //任务推进
        LPlayerTaskStatus.TaskExcuteSweep(update_content, TaskExcuteType.FinishTask);
        LPlayerTaskStatus.TaskExcuteSweep(update_content, TaskExcuteType.GetProps);
        LPlayerTaskStatus.TaskExcuteSweep(update_content, TaskExcuteType.ArriveAtAPlace);
        LPlayerTaskStatus.TaskExcuteSweep(update_content, TaskExcuteType.PlayerNotHurtWithTime);
        // Set only after the other sweeps have run, so only the kill-with-time clear sweep finds
        // this controller in the context.
        update_content.SetParamsValue("TaskCtr", this);
        LPlayerTaskStatus.TaskExcuteClearSweep(update_content, TaskExcuteType.PlayerKillWithTimeAndNum);
    }

    public void ShowReward()
    { 
    
    }

    public static void OpenSaveGame()
    {
        // Opens the archive page for the current save's ID.
        AppUI.GetWindow<PagesWindow>().ShowPage("Page_Archive", false, StatusManager.Instance.GStatus.ID);
    }
}
