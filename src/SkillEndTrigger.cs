/*
 * Drives the end phase of a skill animation state through CharSkillCtr. On entry it flags the
 * character as in skill end and allows combos unless the skill is a power-storage one. It also
 * clears a matching defend skill, starts the replacement-skill waiting time, stops the rigidbody
 * and runs one update at once. Updates call OnSkillEnds once, when layer 0's normalized time
 * reaches m_SkillEndPos. On exit, if that never happened and the clip is not the recorded break
 * skill, OnSkillEnds is called as an interruption, and then a 0.03 facing-change time is set.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;

public class SkillEndTrigger : StateMachineBehaviour 
{
    /// <summary>
    /// Normalized time on layer 0 at which the end is processed; 0.5 is halfway through the first
    /// loop.
    /// </summary>
    public float m_SkillEndPos = 0.5f;

    /// <summary>
    /// Keeps OnSkillEnds to one call per entry; OnStateEnter resets it.
    /// </summary>
    private bool IsEndExcuted = false;
    private string m_Clipname = "";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // 重置技能结束节点读入标志
        IsEndExcuted = false;

        animator.gameObject.GetComponent<CharSkillCtr>().CurrentStateInSkillEnd = true;
        string clipName = Utility.GetAnimatorCurrentStateName(animator, stateInfo);
        m_Clipname = clipName;

        ESkills skill = LObjectIndex.GetSkillByClipName(m_Clipname);
        if(skill != null)
        {
            if (!skill.IsPowerStorage)
                animator.gameObject.GetComponent<CharSkillCtr>().CurrentStateCanCombo = true;
        }
        else
        {
            // Clips with no skill config can always combo.
            animator.gameObject.GetComponent<CharSkillCtr>().CurrentStateCanCombo = true;
        }

        // An empty m_CurrentDefendSkill matches any clip, which leaves it empty.
        if (clipName.Contains(animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill))
        {
            animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().m_CurrentDefendSkill = string.Empty;
        }

        // The "_End" suffix is removed, so "Slash_End" passes "Slash".
        Status.TriggerReplaceSkillWaitingTime(animator.gameObject, clipName.Replace("_End", ""));
        animator.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Running the update here lets an end position of 0 fire on the entry frame.
        OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.gameObject.layer == 10)
        {
            return;
        }
        if (animator.gameObject.name.Contains("Goust"))
        {
            return;
        }

        if (!IsEndExcuted && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= m_SkillEndPos)
        {
            try
            {
                IsEndExcuted = true;

                animator.gameObject.GetComponent<CharSkillCtr>().OnSkillEnds(m_Clipname, false, true, true);
            }
            catch
            {
                Debug.Log("There's no CharSkillCtr Compenent in GameObject: " + animator.gameObject.name);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<CharSkillCtr>().CurrentStateInSkillEnd = false;

        try
        {
            if (!IsEndExcuted)
            {
                CharSkillCtr charSkillCtr = animator.gameObject.GetComponent<CharSkillCtr>();
                // A clip equal to BreakSkillName gets no end call on exit.
                if (animator.gameObject.GetComponent<CharCtr>().GetCharStateParams().BreakSkillName != m_Clipname)
                {
                    // 技能被打断的情况
                    charSkillCtr.OnSkillEnds(m_Clipname, true, true, true);
                }
            }
        }
        catch
        {
            Debug.Log("There's no CharSkillCtr Compenent in GameObject: " + animator.gameObject.name);
            // This return also skips the facing-change time below.
            return;
        }

        try
        {
            CharSkillCtr charSkillCtr = animator.gameObject.GetComponent<CharSkillCtr>();
            CharCtr charCtr = animator.gameObject.GetComponent<CharCtr>();
            if (charCtr != null)
            {
                charCtr.SetCanChangeForwordInSkillTime(0.03f);
            }
        }
        catch
        {
            Debug.Log("There's no CharSkillCtr Compenent in GameObject: " + animator.gameObject.name);
        }
    }
}
