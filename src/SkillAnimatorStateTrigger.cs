/*
 * Marks the character's skill controller as being in a skill while this state plays. The mark is
 * set on enter unless the game is stopped and cleared on exit. Objects without a CharSkillCtr are
 * skipped.
 */
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class SkillAnimatorStateTrigger : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        CharSkillCtr curCtrl = animator.gameObject.GetComponent<CharSkillCtr>();
        if (curCtrl != null)
        {
            curCtrl.SetInSkill(true);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs even while the game is stopped, so the in-skill flag is always cleared.
        CharSkillCtr curCtrl = animator.gameObject.GetComponent<CharSkillCtr>();
        if (curCtrl != null)
        {
            curCtrl.SetInSkill(false);
        }
    }
}
