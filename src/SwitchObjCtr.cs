/*
 * Multi-step switch whose step number drives its Animator's StepNum parameter and is saved through
 * LMapStatus under the object's name, with the step in Tag. Start restores a saved step or falls
 * back to DefaultStep. Step or StepAddUp changes the step, either applying it at once or, with
 * IsFocusDoor, first moving the main camera toward FocusCameraRelativePos and applying it after
 * FocusMoveToTime. Applying a step forwards it to each DoorObj named in DoorListName. A name that
 * is not found with a DoorObj is instead recorded as triggered. IsStepComplated lets callers wait
 * until a step has settled.
 */
using System.Collections;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using Guide = Assets.Scripts.Model.Logic.LGuide;

public class SwitchObjCtr : MonoBehaviour
{
    public bool IsFocusDoor = false;
    /// <summary>
    /// Highest step; StepAddUp wraps from MaxSetp back to 0, so steps run from 0 to MaxSetp.
    /// </summary>
    public int MaxSetp = 0;
    public int DefaultStep = 0;
    public bool SaveStatus = true;
    public string DoorListName = "";
    public Vector3 FocusCameraRelativePos = new Vector3(0,2,-5);
    public float FocusMoveToTime = 1;
    public float FocusTime = 1;

    public int CurrentStep = 0;
    /// <summary>
    /// Seconds left before IsStepComplated may report true; Step sets it to 0.5 and Update counts
    /// it down to 0.
    /// </summary>
    private float StepLazyTime = 0;

    // Use this for initialization
    void Start()
    {
        //根据状态初始化开始步骤
        if (LMapStatus.IsHaveObjectStatus(gameObject.name, this.SaveStatus))
        {
            //拿来当做门的状态保存
            IMObjectBase status = LMapStatus.FindObjectStatus<IMObjectBase>(gameObject.name);
            status.Type = "Switch";
            CurrentStep = status.Tag;
            // A restored step goes through AtOnceStep, which also re-sends it to the listed doors
            // and saves it again.
            AtOnceStep();
        }
        else
        {
            CurrentStep = DefaultStep;

            gameObject.GetComponent<Animator>().SetInteger("StepNum", CurrentStep);
            LMapStatus.ChangeObjectStatus(new IMObjectBase() { Name = gameObject.name, Tag = CurrentStep, Type="Switch" }, this.SaveStatus);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;

        StepLazyTime -= Time.deltaTime;
        StepLazyTime = StepLazyTime < 0 ? 0 : StepLazyTime;

        // On every 60th frame the guide check runs instead of the StepNum refresh, which otherwise
        // reasserts CurrentStep every frame.
        if (Time.frameCount % 60 == 0)
        {
            CheckGuide();
        }
        else
        {
            Animator animator = gameObject.GetComponent<Animator>();
            if (animator != null)
                animator.SetInteger("StepNum", CurrentStep);
        }
    }

    public void StepAddUp()
    {
        int next_step = CurrentStep + 1;
        // Example: MaxSetp 2 and CurrentStep 2 give next_step 3, which wraps to 0.
        if (next_step > MaxSetp)
            next_step = 0;

        Step(next_step);
    }

    //开关步进
    public void Step(int step)
    {
        // Re-selecting the current step does nothing: it neither resets StepLazyTime nor moves the
        // camera.
        if (CurrentStep == step)
            return;

        CurrentStep = step;
        StepLazyTime = 0.5f;

        if (!IsFocusDoor)
        {
            AtOnceStep();
        }
        else
        {
            GamePlayCameraCtr dialogCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GamePlayCameraCtr>();
            // Speed that covers the distance to FocusCameraRelativePos in FocusMoveToTime seconds;
            // example: distance 10 and time 1 give 10 per second.
            var v = Vector3.Distance(dialogCamera.transform.position, FocusCameraRelativePos) / FocusMoveToTime;
            dialogCamera.SetCameraFocus(FocusCameraRelativePos, FocusTime + FocusMoveToTime, true, v,true);

            // The step is applied once the camera has had FocusMoveToTime to arrive; the focus
            // then lasts FocusTime longer.
            StartCoroutine(WaiteStep(FocusMoveToTime));
        }
    }

    IEnumerator WaiteStep(float time)
    {
        yield return new WaitForSeconds(time);
        AtOnceStep();
    }

    void AtOnceStep()
    {
        gameObject.GetComponent<Animator>().SetInteger("StepNum", CurrentStep);
        
        LMapStatus.ChangeObjectStatus(new IMObjectBase() { Name = gameObject.name, Tag = CurrentStep, Type="Switch" }, this.SaveStatus);

        if (string.IsNullOrEmpty(DoorListName))
            return;

        // Door names are separated by '|'.
        string[] doors = DoorListName.Split('|');
        for (int i = 0; i < doors.Length; i++)
        {
            var door = GameObject.Find(doors[i]);
            if(door != null && door.GetComponent<DoorObj>() != null)
                door.GetComponent<DoorObj>().Step(CurrentStep);
            else
            {
                // A door that is not in the scene or has no DoorObj is only marked as triggered,
                // always with saving on and with no step value.
                LMapStatus.ChangeObjectStatus(new IMObjectBase() { Name = doors[i],IsTrigger = true }, true);
            }
        }
    }

    /// <summary>
    /// 指引型开关
    /// </summary>
    private void CheckGuide()
    {
        // The guide appears only for switches with MaxSetp of 2 or more (three or more steps), and
        // only until IsGuide reports it as seen.
        if (MaxSetp <= 1)
            return;
        if (Guide.IsGuide("FirstMeetMultistepSwitch"))
            return;
        Guide.MeetGuide(gameObject, "FirstMeetMultistepSwitch", LLanguageInfo.GetValue("FirstMeetMultistepSwitch"));
    }


    public bool IsStepComplated(int step)
    {
        if (CurrentStep != step)
            return false;
        
        if (StepLazyTime > 0)
            return false;

        // A normalizedTime of at least 1 means the current state on layer 0 has played through
        // once.
        if (gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            return false;

        return true;
    }
}
