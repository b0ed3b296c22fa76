using System;
using UnityEngine;

/// <summary>
/// One-shot animation object: when the animator's current state has played to its end,
/// OnCompleated runs once and this controller removes itself (the object stays: its caller keeps it).
/// </summary>
public class AutoAnimatorCtr : MonoBehaviour
{
    public Action OnCompleated;

    private Animator animator;

    private bool isCompleated = false;

    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        if (isCompleated)
        {
            return;
        }
        if (animator != null && animator.isActiveAndEnabled)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.loop || stateInfo.normalizedTime < 1f)
            {
                return;
            }
        }
        isCompleated = true;
        if (OnCompleated != null)
        {
            OnCompleated();
        }
        Destroy(this);
    }
}
