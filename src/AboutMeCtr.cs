/*
 * Plays a one-shot about-screen animation in the current language and reports when it ends. Play
 * picks the Chinese or English animator, shows it and starts the "ending 0" state. Update polls
 * until UICancel is pressed or, after half a second, the state's normalized time reaches 1. Stop
 * then hides the animator and invokes the callback passed to Play.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using System;

public class AboutMeCtr : MonoBehaviour
{
    public Animator AboutMeAnimatorCH;
    public Animator AboutMeAnimatorEN;
    bool IsPlaying = false;
    float StartPlayingTime = 0f;
    Action OnPlayComplated;
    Animator CurrentAnimator;

    void Update()
    {
        if (!IsPlaying) return;

        if (InputManager.HaveInput(InputCode.UICancel, KeyPressType.Down, true))
        {
            Stop();
        }

        StartPlayingTime += Time.deltaTime;
        // The half-second wait keeps the check from reading state info before Play has taken
        // effect.
        if(StartPlayingTime > 0.5f)
        {
            if (CurrentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                Stop();
            }
        }
    }

    public void Play(Action onPlayComplated)
    {
        IsPlaying = true;
        StartPlayingTime = 0f;
        OnPlayComplated = onPlayComplated;
        if(LGame.CurrentLanguageIsChinese)
        {
            CurrentAnimator = AboutMeAnimatorCH;
        }else
        {
            CurrentAnimator = AboutMeAnimatorEN;
        }
        CurrentAnimator.gameObject.SetActive(true);
        CurrentAnimator.Play("ending 0");
    }

    public  void Stop()
    {
        IsPlaying = false;
        StartPlayingTime = 0f;
        if (CurrentAnimator != null)
        {
            CurrentAnimator.gameObject.SetActive(false);
        }
        if (OnPlayComplated != null)
        {
            OnPlayComplated();
        }
    }
}
