/*
 * Ends the life of a pooled audio object. Non-UI sounds pause and resume with the stop flag. The
 * object returns to AudioPoolManager when it has no clip, when a set lifetime runs out, or when
 * playback ends.
 */
using UnityEngine;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;

public class SoundCtr : MonoBehaviour
{
    public float lasttime;
    private float currentLastTime;
    public bool IsUISound = false;
    private AudioSource As;//音源

    /// <summary>
    /// Resets the fields so a reused pooled object starts as a non-UI sound with no set lifetime.
    /// </summary>
    public void Init()
    {
        lasttime = 0;
        currentLastTime = 0;
        IsUISound = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (As == null)
        {
            As = gameObject.GetComponent<AudioSource>();
        }

        if (!IsUISound)
        {
            if (LGame.IsStop)
            {
                if (As != null)
                {
                    As.Pause();
                }

                return;
            }
            else
            {
                if (As != null && !As.isPlaying)
                {
                    As.UnPause();
                }
            }
        }

        if (SharedBattleCtr.FixWaitTime > 0)
        {
            return;
        }

        if (As.clip == null)
        {
            Debug.Log("have no sound source! destroy object");
            DestroySelfObject();
            return;
        }

        if (lasttime > 0)
        {
            // lasttime seeds the countdown on the first frame; unscaled time keeps the countdown
            // independent of Time.timeScale.
            if (currentLastTime == 0)
            {
                currentLastTime = lasttime;
            }
            currentLastTime -= Time.unscaledDeltaTime;
            if (currentLastTime <= 0)
            {
                DestroySelfObject();
            }
        }
        else
        {
            if (!As.isPlaying)
            {
                DestroySelfObject();
            }
        }
    }

    public void DestroySelfObject()
    {
        AudioPoolManager.DestroyAudio(gameObject);
    }


    void OnDestroy()
    {

    }
}
