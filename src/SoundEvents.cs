/*
 * Plays sound clips keyed to animation frames. Each OneSoundEvent holds one frame's clip, offset,
 * volume, loop and follow settings, listed per state on AnimatorSoundEventTrigger. Each update
 * turns normalized time into a frame, at 60 per second scaled by animator speed, and plays every
 * listed event between the previous frame and this one. Looped sounds are kept and destroyed on
 * enter, on a new pass, at a non-looping clip's end and on exit.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class OneSoundEvent
{
    public int Frame;
    public string Name;
	/// <summary>
	/// The offsets are passed to the player and, for follow sounds, added again to the local
	/// position after parenting.
	/// </summary>
	public float OffsetX;
	public float OffsetY;
	public float OffsetZ;
    public bool IsLoop;
    public float Volume;
    public bool IsFollow;
    public float MaxDistance;
}

public class AnimatorSoundEventTrigger : StateMachineBehaviour
{
    private int PreFrame = 0;
    private List<GameObject> LoopSoundObjList = new List<GameObject>();
    private bool IsEnd = false;
    /// <summary>
    /// Normalized time from the previous update; a change in its whole part marks a new pass.
    /// </summary>
    private float PreNormalizedTime = 0;
    public List<OneSoundEvent> SoundEvents = new List<OneSoundEvent>();
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        IsEnd = false;
        PreFrame = 0;
        PreNormalizedTime = 0;
        DestroyAllSoundObj();
        OnStateUpdate(animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        if (LWeather.GetGateCamera() == null) return;
        if (stateInfo.normalizedTime > 1 && !stateInfo.loop && IsEnd) return;
        if (stateInfo.length == 0) return;
        if (stateInfo.length == float.PositiveInfinity) return;

        int preInt = Mathf.FloorToInt(PreNormalizedTime);
        int curInt = Mathf.FloorToInt(stateInfo.normalizedTime);
        // A new pass stops the loop sounds started in the previous one.
        if(preInt != curInt)
        {
            DestroyAllSoundObj();
        }
        PreNormalizedTime = stateInfo.normalizedTime;

        // The frame count scales with animator speed: a 2 s clip at speed 1 gives 120 frames, and
        // at speed 0.5 it gives 60.
        float resultFrame = stateInfo.length * animator.speed / 0.0166666675f;
        int curFrame = (int)((stateInfo.normalizedTime % 1) * resultFrame);

        if (stateInfo.normalizedTime > 1 && !stateInfo.loop)
        {
            curFrame = (int)resultFrame;
            IsEnd = true;
            DestroyAllSoundObj();
        }
        else if (stateInfo.normalizedTime > 0 && stateInfo.normalizedTime % 1 == 0)
        {
            curFrame = (int)resultFrame;
        }

        // A new loop pass: frames left at the end of the last pass are counted as 0 and below,
        // so they still play, then counting goes on from the clip's first frame.
        if (stateInfo.loop && preInt != curInt && stateInfo.normalizedTime % 1 != 0)
        {
            PreFrame -= (int)resultFrame;
        }

        for (int i = 1; i <= (curFrame - PreFrame); i++)
        {            
            int curframe = PreFrame + i;
            // Only frames within 10 of the current one can fire, so a long stall does not play a
            // burst of old sounds. PreFrame 0 with curFrame 30 plays frames 20 to 30.
            if (curFrame - curframe <= 10)
            {
                // Frames at 0 or below belong to the previous pass and are shifted up by the
                // clip's frame count; with 60 frames, -2 looks up frame 58.
                List<OneSoundEvent> list = SoundEvents.Where(c => c.Frame == (curframe > 0 ? curframe : curframe + (int)resultFrame)).ToList();
                if (list != null && list.Count != 0)
                {
                    foreach (OneSoundEvent oneSoundEvent in list)
                    {
                        GameObject obj = Sound.PlaySoundEffect(oneSoundEvent.Name, animator.gameObject, true, "SoundClips/Scene/", oneSoundEvent.OffsetX, oneSoundEvent.OffsetY, oneSoundEvent.OffsetZ, oneSoundEvent.Volume, false, oneSoundEvent.IsLoop, oneSoundEvent.MaxDistance, -1f);
                        // A null result from the player skips the loop and follow handling.
                        if (obj == null) continue;
                        if (oneSoundEvent.IsLoop)
                        {
                            LoopSoundObjList.Add(obj);
                        }
                        if (oneSoundEvent.IsFollow)
                        {
                            obj.transform.parent = animator.gameObject.transform;
                            obj.transform.localPosition += new Vector3(oneSoundEvent.OffsetX, oneSoundEvent.OffsetY, oneSoundEvent.OffsetZ);
                        }
                    }
                }
            }
        }
        PreFrame = (int)curFrame;
    }

    //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (LGame.IsStop) return;
        DestroyAllSoundObj();
    }

    void DestroyAllSoundObj()
    {
        for (int i = 0; i < LoopSoundObjList.Count; i++)
        {
            GameObject curObj = LoopSoundObjList[i];
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (curObj == null)
            {
                continue;
            }
            AudioPoolManager.DestroyAudio(curObj);
        }
        LoopSoundObjList.Clear();
    }
}
