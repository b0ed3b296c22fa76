/*
 * Drives a door through numbered steps via the Animator integer "StepNum", where step MaxSetp
 * means fully open. Step records the new step, runs DoorOpeningEventList when it reaches MaxSetp,
 * informs the task system through SweepTask and saves the step in LMapStatus. Update runs
 * DoorOpenedEventList once, after at least 0.1 s, when the open animation passes 90%. Every 60
 * frames it also checks the auto-open rules, grouped by target step. InitStep restores a saved
 * step on Start and on each later OnEnable; it falls back to DefaultStep only at Start.
 */
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DoorObj : MonoBehaviour {

    public int ObjId = 0;
    public int DefaultStep = 0;
    /// <summary>
    /// Stored as Value in the saved status record, next to the step.
    /// </summary>
    public string Tag;
    public List<AutoOpenDoor> AutoOpenDoorList = new List<AutoOpenDoor>();
    string miniIcon;
    public bool isCloseTip = false;
    /// <summary>
    /// Kept between 0 and MaxSetp; StepAddUp wraps past MaxSetp back to 0.
    /// </summary>
    public int CurrentStep = 0;
    public int MaxSetp = 1;
    public List<Assets.Scripts.Model.Entity.EGateGameEvent> DoorOpeningEventList = new List<Assets.Scripts.Model.Entity.EGateGameEvent>();
    public List<Assets.Scripts.Model.Entity.EGateGameEvent> DoorOpenedEventList = new List<Assets.Scripts.Model.Entity.EGateGameEvent>();
    bool IsOpened = false;
    /// <summary>
    /// Reset to 0.1 s on every step change; the opened events wait until it has run down to 0.
    /// </summary>
    float OpendMinLastTime = 0.1f;
    bool IsStarted = false;
    public bool SaveStatus = true;


    // Use this for initialization
    void Start () {
        InitStep(true);
        IsStarted = true;
    }
	
	// Update is called once per frame
	void Update () {

        if (LGame.IsStop)
        {
            return;
        }
        OpendMinLastTime -= Time.deltaTime;
        OpendMinLastTime = Mathf.Max(0, OpendMinLastTime);
        Animator anim = gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            // StepNum is pushed every frame, so the animator follows CurrentStep even if it is set
            // directly.
            anim.SetInteger("StepNum", CurrentStep);

            if (CurrentStep == MaxSetp)
            {
                
                if (!IsOpened && OpendMinLastTime<=0)
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime> 0.9f)
                    {
                        IsOpened = true;
                        Assets.Scripts.Model.Logic.EventManager.ExcuteAllEvent<Assets.Scripts.Model.Entity.EGateGameEvent>(DoorOpenedEventList, this.gameObject);
                    }
                }     
            }
        }


        if (Time.frameCount % 60 == 0)
        {
            if (AutoOpenDoorList.Count==0)
            {
                // This return also skips CheckGuide on that frame.
                return;
            }
            // A group fires only when every switch in it has completed its step, and only if its
            // key is above CurrentStep. For example, rules {2: A at 3} and {2: B at 1} move the
            // door to step 2 only once both A and B are ready.
            var ReadyAutoDoors = AutoOpenDoorList.GroupBy(c => c.DoorStep);
            foreach (var autoOpen in ReadyAutoDoors)
            {
                bool IsReady = true;
                foreach (var vel in autoOpen)
                {
                    if (vel.SwitchObj == null)
                    {
                        // The switch is found by name and cached; if it is not found, the group is
                        // not ready and the lookup is tried again at the next check.
                        vel.SwitchObj = GameObject.Find(vel.SwitchName);
                    }
                    if (vel.SwitchObj == null || vel.SwitchObj.GetComponent<SwitchObjCtr>() == null || !vel.SwitchObj.GetComponent<SwitchObjCtr>().IsStepComplated(vel.SwitchStep))
                    {
                        IsReady = false;
                    }
                }
                if (IsReady && autoOpen.Key > CurrentStep)
                {
                    Step(autoOpen.Key);
                }
            }
               
        }

        CheckGuide();



    }

    void OnEnable()
    {
        if (IsStarted) {
            InitStep(false);
        }

    }

    public void StepAddUp()
    {
        // With MaxSetp 1 the door toggles: 0 → 1 → 0.
        int currentstep = CurrentStep + 1;
        if (currentstep > MaxSetp)
        {
            currentstep = 0;
        }
        Step(currentstep);
    }
    public void Step(int step)
    {
        // Asking for the current step fires no events, sends no task sweep and saves nothing.
        if (CurrentStep == step)
        {
            return;
        }
        // Moving to the fully open step fires the opening event list.
        if (step == MaxSetp)
        {
            Assets.Scripts.Model.Logic.EventManager.ExcuteAllEvent<Assets.Scripts.Model.Entity.EGateGameEvent>(DoorOpeningEventList, this.gameObject);
        }

        GameObject obj = gameObject;
        Animator anim = obj.GetComponent<Animator>();

        IsOpened = false;
        OpendMinLastTime = 0.1f;
        CurrentStep = step;
        SweepTask();
        if (anim != null)
        {
            anim.SetInteger("StepNum", step);
        }
        // The save is keyed by object name, with the step stored in Tag.
        LMapStatus.ChangeObjectStatus( new Assets.Scripts.Model.InstanceModel.IMObjectBase { Name = gameObject.name, Tag = step, Type = "Door", Value = Tag},SaveStatus);
    }

    public void SweepTask()
    {
        Assets.Scripts.Model.Logic.TaskContext taskContext = new Assets.Scripts.Model.Logic.TaskContext();
        taskContext.SetParamsValue(Assets.Scripts.Model.TaskExcuteType.DoorIsOpen.ToString(), name);
        taskContext.SetParamsValue("OtherInfo", CurrentStep);
        Assets.Scripts.Model.Logic.LPlayerTaskStatus.TaskExcuteSweep(taskContext, Assets.Scripts.Model.TaskExcuteType.DoorIsOpen);
    }

    public void SetMiniIcon(string name)
    {
        miniIcon = name;
    }
    public string GetMiniIcon()
    {
        return miniIcon;
    }

    void CheckGuide()
    {
        
    }

    void InitStep(bool initStep)
    {
        // OnEnable passes false, so a door with no saved status keeps its current step instead of
        // resetting to DefaultStep.
        var isInited = LMapStatus.IsHaveObjectStatus(transform.gameObject.name, SaveStatus);
        if (isInited)
        {
            var status = LMapStatus.FindObjectStatus<Assets.Scripts.Model.InstanceModel.IMObjectBase>(transform.gameObject.name);
            status.Type = "Door";
            status.Value = Tag;
            // The saved record's Type and Value are overwritten with the current ones, and its Tag
            // restores the step.
            CurrentStep = status.Tag;
            if (CurrentStep == MaxSetp)
            {
                // A door restored as open does not run DoorOpenedEventList again.
                IsOpened = true;
            }
        }
        else if (initStep)
        {
            CurrentStep = DefaultStep;
        }
        

        GameObject obj = gameObject;
        Animator anim = obj.GetComponent<Animator>();
        if (anim == null)
        {
            Debug.Log(gameObject.name + "缺少Animator");
        }
        else
        {
            anim.SetInteger("StepNum", CurrentStep);
            try
            {
                // Playing at normalized time 1 jumps to the end of the "Step_N" state, so the door
                // shows at rest without replaying the motion.
                anim.Play("Step_" + CurrentStep, 0, 1);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
        // Restored doors are saved again and swept, so they also count toward door-open tasks.
        LMapStatus.ChangeObjectStatus(new Assets.Scripts.Model.InstanceModel.IMObjectBase { Name = gameObject.name, Tag = CurrentStep, Type = "Door", Value = Tag}, SaveStatus);
        SweepTask();

    }

}

/// <summary>
/// One auto-open condition: the door may move to DoorStep once the switch named SwitchName has
/// completed SwitchStep. SwitchObj caches the object found by that name.
/// </summary>
public class AutoOpenDoor
{
    public GameObject SwitchObj { get; set; }
    public string SwitchName { get; set; }
    public int SwitchStep { get; set; }
    public int DoorStep { get; set; }
}
