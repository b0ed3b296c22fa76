/*
 * On entering an animator state, stops the character's rigidbody and marks it as in a skill. When
 * the animator runs forward, it finds the skill from the state's clip name and works out the
 * energy cost after any conservation or derate status. It records that cost and the cast count on
 * the character model, takes the cost from MP and turns NPCs using back skills toward the player.
 * It then sets a short facing-change time and clears the skill-break flag when the state is the
 * break state. Nothing runs while the game is stopped, on layer 10, or for objects whose name
 * contains "Goust".
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;

public class SkillComboTrigger : StateMachineBehaviour
{
    /// <summary>
    /// Base cost set per state in the animator; zero or below skips the status adjustments, and the
    /// charge is then this raw value.
    /// </summary>
    public int m_EnergyCost = 0;
    private float m_currentEnergyCost;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop)
            return;
        if (animator.gameObject.layer == 10)
            return;
        if (animator.gameObject.name.Contains("Goust"))
            return;

        animator.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        animator.gameObject.GetComponent<CharSkillCtr>().SetInSkill(true);

        // Cost and cast bookkeeping run only when animator.speed is positive; at speed zero or
        // below, only the velocity reset, in-skill flag and facing and break handling below take
        // place.
        if (animator.speed > 0)
        {
            m_currentEnergyCost = m_EnergyCost;
            string clipName = Utility.GetAnimatorCurrentStateName(animator, stateInfo);
            ESkills skill = LObjectIndex.GetSkillByClipName(clipName);
            if (skill == null)
            {
                Debug.Log(clipName + " not skill config!");
                // Returning here also skips the facing-change time and skill-break reset further
                // down.
                return;
            }
            if (m_EnergyCost > 0)
            {
                // A triggered conservation status makes the skill free; otherwise a derate percent
                // scales the cost, e.g. 20 with derate 0.25 gives 20 * 0.75 = 15.
                if (Status.TriggerEnergyConservation(animator.gameObject, skill.ID, false))
                {
                    m_currentEnergyCost = 0;
                }
                else
                {
                    float deratePerent = 0;
                    if (animator.gameObject.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.SkillEnergyDerate))
                        deratePerent = Status.GetSkillEnergyDeratePerent(animator.gameObject, skill.ID);
                    m_currentEnergyCost *= 1 - deratePerent;
                }
            }

            IMRoleSkillCast cast = animator.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SkillCastList
                .FirstOrDefault(s => s.SkillID == skill.ID);
            if (cast != null) cast.CastCount++;
            
            // skillInfoList holds one entry per skill ID, overwritten with the latest charged
            // cost.
            if (animator.gameObject.GetComponent<CharInstanceModel>().skillInfoList.ContainsKey(skill.ID))
            {
                animator.gameObject.GetComponent<CharInstanceModel>().skillInfoList[skill.ID] = m_currentEnergyCost;
            }
            else
            {
                animator.gameObject.GetComponent<CharInstanceModel>().skillInfoList.Add(skill.ID, m_currentEnergyCost);
            }
            animator.gameObject.GetComponent<CharInstanceModel>().RoleStatus.CurMP -= m_currentEnergyCost;
            // The cost is truncated to int for this trigger, so MP drops by 15.6 while 15 is
            // passed.
            Status.TriggerMoreEnergyConsume(animator.gameObject, (int)m_currentEnergyCost, false, (int)m_currentEnergyCost);

            if(animator.gameObject.CompareTag("NPC") && skill.IsBackSkill)
            {
                // The first argument is true when the player's x is greater than the NPC's x.
                if(LPlayerStatus.GetCurrentPlayer().transform.position.x > animator.gameObject.transform.position.x)
                {
                    animator.gameObject.GetComponent<CharCtr>().SetCharForword(true, true, false, true);
                }
                else
                {
                    animator.gameObject.GetComponent<CharCtr>().SetCharForword(false, true, false, true);
                }
            }
        }

        CharCtr charCtr = animator.gameObject.GetComponent<CharCtr>();
        if (charCtr != null)
        {
            charCtr.SetCanChangeForwordInSkillTime(0.09f);
        }

        // Always reads layer 0, whatever layerIndex this behaviour is on.
        if (charCtr != null && animator.GetCurrentAnimatorStateInfo(0).IsName(charCtr.GetCharStateParams().m_SkillBreakName))
        {
            if (charCtr.GetCharStateParams().m_InSkillBreak)
            {
                charCtr.GetCharStateParams().m_InSkillBreak = false;
            }
        }
    }
}
