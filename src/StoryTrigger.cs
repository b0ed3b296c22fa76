/*
 * Starts a story when the player walks in, driven by a state machine in m_IsTriggered.
 * OnTriggerEnter freezes the player and sets state 1. Update then waits for the player to land (1)
 * and for the gate camera to settle (2). In state 3 it checks the story's conditions and spawns a
 * StoryObj, and state 4 returns to 0 after a second. The component removes itself once the story
 * has started m_CanTriggerTimes times.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using System.Linq;
public class StoryTrigger : MonoBehaviour
{
    public int m_StoryID;
    public int m_CanTriggerTimes = 1;
    private int m_CurrentTriggerTimes = 0;

    int m_IsTriggered = 0; //0 : 未触发 1: 触发；2: 人物上浮；3: 人物飝悬空等待完成；4：执行剧情
    // Use this for initialization
    void Start()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;
        gameObject.layer = (int)GameLayer.LayerEvent;
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;
        if (LMapStatus.GetCurrentGateController() == null)
            return;
        if (!LMapStatus.GetCurrentGateController().IsAllLoadComplated)
            return;
        var player = LPlayerStatus.GetCurrentPlayer();



        if (m_IsTriggered == 1)//角色首次触发剧情
        {
            player.GetComponent<PlayerController>().enabled = false;
            var charCtrl = player.GetComponent<CharCtr>();
            var stateParams = charCtrl.GetCharStateParams();
            // While the player is still jumping or floating, this disables the player for 0.2 s
            // once and cancels forced movement. The body is then pushed down at 9 units/s each
            // frame until it lands.
            if (stateParams.m_JumpTimes > 0 || stateParams.m_FloatPara > 0)
            {
                if (!IsAddedPower)
                {
                    IsAddedPower = true;
                    stateParams.m_DisableLastTime = 0.2f;
                    stateParams.m_IsDisable = true;
                    charCtrl.CancelForceMove(true,true);
                    charCtrl.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
                charCtrl.GetComponent<Rigidbody>().velocity = new Vector3(0, -9, 0);

                return;
            }
            m_IsTriggered = 2;
        }
        else if (m_IsTriggered == 2)//确定角色无飞行和跳跃的限制
        {
            player.GetComponent<PlayerController>().enabled = false;
            // Waits until the camera moves no more than 0.05 units in one frame. PreCameraPosition
            // starts at zero, so the first check almost always waits a frame.
            if (Vector3.Distance(PreCameraPosition,LWeather.GetGateCamera().transform.position) > 0.05f)
            {
                PreCameraPosition = LWeather.GetGateCamera().transform.position;
                return;
            }
            m_IsTriggered = 3;
        }
        else if (m_IsTriggered == 3)//角色开始等待过渡状态
        {
            player.GetComponent<PlayerController>().enabled = false;
            // The state moves to 4 before the condition check, so a failed check still ends in the
            // one-second reset rather than retrying at once.
            m_IsTriggered = 4;
            IsAddedPower = false;
            if (!ConditionsManager.AllConditionsAgreedEx(LObjectIndex.ListGateGameConditionByTypeAndOwnerID(GateModelType.Story, m_StoryID).ToList().Select(c => (EGameCondition)c).ToList(), this.gameObject))
            {
                return;
            }
            var storyObj = new GameObject { name = "StoryObj" }.AddComponent<StoryObj>();
            storyObj.SetStory(m_StoryID);
            m_CurrentTriggerTimes++;
            // Only stories that actually start are counted toward m_CanTriggerTimes.
            if (m_CurrentTriggerTimes >= m_CanTriggerTimes)
            {
                if (this.gameObject.GetComponent<ObjStatus>()!=null)
                {
                    this.gameObject.GetComponent<ObjStatus>().Die();
                }
                Utility.Destroy(this);
            }
        }
        else if (m_IsTriggered == 4)
        {
            // Resets to 0 after 1 s so the trigger can fire again; Update keeps calling Invoke
            // every frame until then.
            Invoke("ClearTriggered",1);
        }
    }
    void ClearTriggered(){
        m_IsTriggered = 0;
    }
    Vector3 PreCameraPosition;
    bool IsAddedPower;
    void OnTriggerEnter(Collider other)
    {
        if (LGame.IsStop)
            return;

        if (LGame.InStory)
            return;
        // Ignores non-player tags and names containing "_Goust", as well as entries while a story
        // runs or while this trigger is mid-sequence.
        if (other.gameObject.tag == "Player" && !other.gameObject.name.Contains("_Goust"))
        {
            GameObject player = LPlayerStatus.GetCurrentPlayer();
            if (player == null)
            {
                return;
            }
            if (m_IsTriggered != 0)
                return;
            m_IsTriggered = 1;
            var charCtr = player.GetComponent<CharCtr>();
            player.GetComponent<PlayerController>().enabled = false;
            player.GetComponent<CharSkillCtr>().OnSkillEnds();
            player.GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            PreCameraPosition = Vector3.zero;

            charCtr.ResetTimeShiftStaus();
        }
    }
}
