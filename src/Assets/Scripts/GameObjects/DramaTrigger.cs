/*
 * Each frame, unless the game is stopped, checks whether the tagged player is within
 * m_DetectionDistance of this object. The first time the player comes close, it shows the drama's
 * speech box and reports the drama to the task sweep. The check is skipped while a plot is
 * playing, and also when both characters have standpoints on different sides. A player who is in
 * the air is frozen and pushed downward instead, so the drama can only fire on a later frame.
 * m_IsTaskTrigger stops the drama from repeating until the player leaves the range, which also
 * turns off the gate camera's Blur.
 */
using UnityEngine;
using Assets.Scripts.Model.Entity;
using System.Linq;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using UnityStandardAssets.ImageEffects;

namespace Assets.Scripts.GameObjects
{
    public class DramaTrigger : MonoBehaviour
    {

	    public float m_DetectionDistance = 1.0f;
	    /// <summary>
	    /// Set on the first in-range frame and cleared whenever the player is out of range, so the
	    /// drama fires at most once per approach, even when its conditions fail.
	    /// </summary>
	    bool m_IsTaskTrigger;
        public int m_DramaID;

	    void Update () {
            if (LGame.IsStop)
            {
                return;
            }

            //触发器
            TaskDramaTrigger();

	    }

        /// <summary>
        /// 触发任务对话
        /// </summary>
	    private void TaskDramaTrigger()
	    {
        // Only the first object with the StringConstant.Player tag is considered.
        GameObject player = GameObject.FindGameObjectsWithTag(StringConstant.Player).FirstOrDefault();

	        if (player == null)
	            return;
            //播片过程中不触发触发器事件
            if (GameObject.Find("PlotRoot(Clone)") != null)
	        {
	            return;
	        }

            var player_char_instance = player.GetComponent<CharInstanceModel>();
            var target_char_instance = GetComponent<CharInstanceModel>();

            if (player_char_instance != null && target_char_instance != null)
            {
                // To block the trigger, both sides must be known and they must differ;
                // NonStandPoint on either side lets it run.
                if (player_char_instance.RoleStatus.SideNum != CampType.NonStandPoint
                    && target_char_instance.RoleStatus.SideNum != CampType.NonStandPoint
                    && player_char_instance.RoleStatus.SideNum != target_char_instance.RoleStatus.SideNum )
                {
                    return;
                }
            }

            if (Vector3.Distance(player.transform.position, gameObject.transform.position) < m_DetectionDistance)
	        {
	            var playerCtr= player.GetComponent<CharCtr>();
                CharStatesParams stateParam = playerCtr.GetCharStateParams();
	            // A jumping or floating player is held in place: control is turned off, movement
	            // is cleared, a short disable is set, forced moves are cancelled and a downward
	            // velocity makes the player drop.
	            if (stateParam.m_JumpTimes > 0 || stateParam.m_FloatPara > 0)
	            {
	                player.GetComponent<PlayerController>().enabled = false;
	                playerCtr.GetCharStateParams().SetMoving(MoveType.None);
                    //禁用时间以秒为单位，单位运行一次0.02,这里设置为5帧，约等于0.1f
	                stateParam.m_DisableLastTime = 0.1f;
	                stateParam.m_IsDisable = true;
	                playerCtr.CancelForceMove(true, true);
	                playerCtr.GetComponent<Rigidbody>().velocity = Vector3.zero;

	                playerCtr.GetComponent<Rigidbody>().velocity = new Vector3(0.0f, -50.0f, 0.0f);

	            }
	            else
	            {
                    // Control comes back here only if the game is not paused.
                    if (LGame.IsPaused == false)
	                {
	                    player.GetComponent<PlayerController>().enabled = true;
	                }
	                
	                if (m_IsTaskTrigger == false)
	                {
	                    m_IsTaskTrigger = true;

	                    // Conditions come from the drama record; if they fail, the flag stays set,
	                    // so nothing retries until the player leaves the range and comes back.
	                    if (!ConditionsManager.AllConditionsAgreedEx(LBase.Get<EDrama>(m_DramaID).Conditions.Select(c=>(EGameCondition)c).ToList(), gameObject))
                        {
	                        return;
	                    }
	                    ExcuteTask();
	                }
	            }


	        }
	        else
	        {
                // This runs on every out-of-range frame, not only on the frame the player leaves.
                Blur blur = LWeather.GetGateCamera().GetComponent<Blur>();
                if (blur != null)
                {
                    blur.enabled = false;
                }
                m_IsTaskTrigger = false;
	        }
	    }

	    private void ExcuteTask()
	    {
            // As a tip's events and TipsEventSay do: this object talks to the player, then the
            // task sweep counts the drama.
            LGame.CurrentTipsObj = gameObject;
            LGame.CurrentTargetObj = LPlayerStatus.GetCurrentPlayer();
            AppUI.GetWindow<SpeakBoxWindow>("").Show(LBase.Get<EDrama>(m_DramaID));
            var taskContent = new TaskContext();
            // The drama id goes into the context under the DramaHappened key before the sweep
            // runs.
            taskContent.SetParamsValue(TaskExcuteType.DramaHappened.ToString(), m_DramaID);
            LPlayerTaskStatus.TaskExcuteSweep(taskContent, TaskExcuteType.DramaHappened);
	    }
    
    }

}
