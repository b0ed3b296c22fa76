/*
 * Runs a gate object's configured events when a matching object stays in its trigger box. Load
 * copies settings from an EGateObject and must run before Start and before any entry, since Start
 * reads SaveStatus and CanTrigerTimes and both EnterTrigger and TriggerEvent read GateObj.ID.
 * OnTriggerStay latches one qualifying object in TriggerObj and keeps refreshing LastEnterTime.
 * Update counts down DelayTime, then TriggerEvent runs the gate's events and spends one use,
 * saving the remaining count to map status. If the object leaves before that, ExitTrigger runs the
 * exit events instead, and while latched the current player is held still unless
 * IsNotDiablePlayerAndDrag is set.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Linq;
using UnityEngine;

public class NormalTriger : MonoBehaviour
{
    private int CurrentTrigerTimes;
    private EGateObject GateObj;
    //是否是触发事件之后
    private bool isTriggerEvent;
    public bool SaveStatus = true;
    public bool SaveGlobalStatus;
    public int Layer = 0;
    public string Tag = "";
    public string CharName;
    public int CanTrigerTimes = 1;
    public float DelayTime;
    public bool IsNotDiablePlayerAndDrag = false;
    public float IntervalTime;
    private float CurrentDelayTime;
    private float LastEnterTime = 0;
    private GameObject TriggerObj;
    private float CurrentIntervalTime;

    public void Load(EGateObject gateObj)
    {
        GateObj = gateObj;
        Tag = gateObj.Paramet1;
        Layer = gateObj.Paramet2.ToInt();
        CanTrigerTimes = gateObj.Paramet3.ToInt();
        SaveStatus = gateObj.Paramet4.ToBool();
        // Paramet5 to Paramet7 are optional: when empty, the field keeps its current value.
        if (!string.IsNullOrEmpty(gateObj.Paramet5))
        {
            DelayTime = gateObj.Paramet5.ToFloat();
        }
        if (!string.IsNullOrEmpty(gateObj.Paramet6))
        {
            IsNotDiablePlayerAndDrag = gateObj.Paramet6.ToBool();
        }

        if (!string.IsNullOrEmpty(gateObj.Paramet7))
        {
            SaveGlobalStatus = gateObj.Paramet7.ToBool();
        }

        CharName = gateObj.Paramet8;
        IntervalTime = gateObj.Paramet9.ToFloat();
    }
    // Use this for initialization
    void Start()
    {
        var collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
        // A saved status holds the remaining use count in Tag; a count of zero or less means the
        // trigger is used up, so it is removed at once.
        if (LMapStatus.IsHaveObjectStatus(transform.gameObject.name, SaveStatus))
        {
            var nobj = LMapStatus.FindObjectStatus<IMObjectBase>(transform.gameObject.name, "");
            CurrentTrigerTimes = nobj.Tag;
            if (nobj.Tag <= 0)
                this.Destroy();
        }
        else
        {
            CurrentTrigerTimes = CanTrigerTimes;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop) return;
        if (LMapStatus.InGateChange) return;
        // Counts down the gap that IntervalTime sets at each latch; EnterTrigger refuses to latch
        // while it is above zero.
        CurrentIntervalTime -= Time.deltaTime;
        if (TriggerObj != null)
        {
            // OnTriggerStay refreshes LastEnterTime every physics step; more than 0.2 s of game
            // time without a refresh is taken as the object having left. Game time stands still
            // while the game is stopped, so a stop is not taken for leaving.
            if(Time.time - LastEnterTime > 0.2f)
            {
                ExitTrigger();
                return;
            }
            if (!isTriggerEvent)
            {
                CurrentDelayTime -= Time.deltaTime;
                // During the delay an airborne current player has its jump count cleared and is
                // driven down at 50 units per second, so they land rather than hang in the air
                // while control is off.
                if (LPlayerStatus.GetCurrentPlayer() == TriggerObj && !IsNotDiablePlayerAndDrag)
                {
                    var cc = TriggerObj.GetComponent<CharCtr>();
                    var states = cc.GetCharStateParams();
                    if (states.m_JumpTimes > 0 || states.m_FloatPara > 0)
                    {
                        states.m_JumpTimes = 0;
                        cc.GetComponent<Rigidbody>().velocity = new Vector3(0, -50F, 0);
                    }
                }
                if (CurrentDelayTime <= 0)
                {
                    TriggerEvent();
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (LMapStatus.InGateChange) return;
        // Once something is latched, stays from other colliders are ignored and the latched one
        // only refreshes LastEnterTime. While nothing is latched, every stay retries EnterTrigger,
        // so an object already inside latches as soon as the guards allow.
        if (TriggerObj != null)
        {
            if (TriggerObj != other.gameObject) return;
            if (TriggerObj != null) { LastEnterTime = Time.time; return; }
        }
        EnterTrigger(other);
    }

    private void TriggerEvent()
    {
        // Set first so Update stops the delay handling and ExitTrigger skips the exit events.
        // TriggerObj stays latched until it leaves, so one continuous stay gives at most one
        // firing.
        this.isTriggerEvent = true;
        if (LPlayerStatus.GetCurrentPlayer() == TriggerObj && !IsNotDiablePlayerAndDrag)
        {
            TriggerObj.GetComponent<CharCtr>().GetCharStateParams();
            if (!LGame.IsPaused && !LGame.InStory)
                TriggerObj.GetComponent<PlayerController>().enabled = true;
        }

        // Example: CanTrigerTimes 1 drops to 0, which is saved when SaveStatus is set; the events
        // run and the component is destroyed, and on reload Start reads 0 and destroys it again.
        CurrentTrigerTimes--;
        if (SaveStatus)
            LMapStatus.ChangeObjectStatus(new IMObjectBase() { Name = transform.gameObject.name, Tag = CurrentTrigerTimes, SaveGlobalStatus = this.SaveGlobalStatus }, SaveStatus, "");
        
        
        EventManager.ExcuteAllEvent(LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObj, GateObj.ID).Select(e => e).ToList(), gameObject, TriggerObj);
        if (CurrentTrigerTimes <= 0) this.Destroy();
    }

    private void EnterTrigger(Collider other)
    {
        if (TriggerObj != null) return;
        if(LMapStatus.GetCurrentGateController() != null && !LMapStatus.GetCurrentGateController().IsAllLoadComplated) return;
        if (LGame.IsStop) return;
        if(CurrentIntervalTime> 0)
        {
            return;
        }
        if (other.gameObject.tag != Tag ||
            other.gameObject.layer != Layer ||
            other.gameObject.name.Contains("_Goust"))
        {
            return;
        }

        
        // The name filter applies only to colliders carrying a CharCtr; ones without it pass.
        if (!string.IsNullOrEmpty(CharName) && other.GetComponent<CharCtr>() && other.GetComponent<CharCtr>().m_RoleName != CharName)
        {
            return;
        }
        // Gate conditions owned by this GateObj are checked against this trigger's object; any
        // failure leaves nothing latched.
        if (!ConditionsManager.AllConditionsAgreedEx(LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.GateObj, GateObj.ID).Select(c => (EGameCondition)c).ToList(),gameObject)) return;
        isTriggerEvent = false;
        LastEnterTime = Time.time;
        TriggerObj = other.gameObject;
        CurrentDelayTime = DelayTime;
        CurrentIntervalTime = IntervalTime;
        // The current player loses PlayerController, stops moving and any forced move, and has
        // velocity zeroed, or forced downward if jumping or floating.
        if (LPlayerStatus.GetCurrentPlayer() == TriggerObj && !IsNotDiablePlayerAndDrag) {
            var cc = other.gameObject.GetComponent<CharCtr>();
            var states = cc.GetCharStateParams();
            other.gameObject.GetComponent<PlayerController>().enabled = false;
            cc.GetCharStateParams().SetMoving(MoveType.None);
            cc.CancelForceMove(true, true);
            if (states.m_JumpTimes > 0 || states.m_FloatPara > 0)
            {
                cc.GetComponent<Rigidbody>().velocity = new Vector3(0, -50F, 0);
            }
            else
            {
                cc.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
    }
    private void ExitTrigger()
    {
        if (TriggerObj && TriggerObj != null) {
            // Exit events and restored control apply only when the object leaves during the delay.
            // After the event has fired, leaving just clears the latch so the next entry can
            // latch.
            if (!isTriggerEvent)
            {
                if (LPlayerStatus.GetCurrentPlayer() == TriggerObj && !IsNotDiablePlayerAndDrag && !LGame.IsPaused && !LGame.InStory)
                    TriggerObj.GetComponent<PlayerController>().enabled = true;
                EventManager.ExcuteAllEvent(LObjectIndex.ListGateGameEventByTypeAndOwnerID(GateModelType.GateObjExit, GateObj.ID).Select(e => e).ToList(), gameObject);
            }
            TriggerObj = null;
        }
    }
}
