/*
 * Brackets a climb-end state with character controller calls: begin on enter, skipped while the
 * game is stopped, and end on every exit.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ClimbEndTrigger : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        animator.gameObject.GetComponent<CharCtr>().ClimbEndBegin();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<CharCtr>().ClimbEndEnd();
    }
}
