/*
 * On entering an interrupt state whose start flag is set, it sets animator speed so the clip lasts
 * as long as the character's disable time. It then clears the flag, so the change applies once per
 * interrupt.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class DisableTimeCtr : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        // Uses the length of the state being entered.
        var stateTime = stateInfo.length;
        if (stateInfo.IsName("Interupt0") || stateInfo.IsName("Interupt1") || stateInfo.IsName("CrouchInterupt"))
        {
            // A missing CharCtr throws inside this block, and the exception is caught and logged.
            try
            {
                if (animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_StartInterupt)
                {
                    float disableTime = animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime;
                    // A 0.5 s clip with a 0.25 s disable time gives speed 2, so the clip ends when
                    // the disable time does.
                    var speedPara = stateTime / disableTime * 1f;

                    animator.speed = speedPara;
                    animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_StartInterupt = false;
                }
            }
            catch
            {
                Debug.Log("Start Interupt Faild in Script: DisableTimeCtr, GameObject: " + animator.gameObject.name);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
    }
}
