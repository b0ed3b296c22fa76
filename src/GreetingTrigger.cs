/*
 * Plays a random greeting sound from this object when the current player comes within
 * TriggerDistanceX horizontally and TriggerDistanceY vertically. When the greeting's time runs
 * out, or the player moves out of horizontal range, any object named GreetingObject is destroyed.
 * Start loads the greeting list for GreetingID. Each frame, Update counts waitTime down and then
 * calls CheckTriggerDistance. A new greeting needs waitTime at zero and isGreeting cleared, and
 * isGreeting is cleared only on leaving the X range, so a player who stays nearby is greeted once.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using UnityEngine;

public class GreetingTrigger : MonoBehaviour
{

    //问候ID，为0时不开启
    public int GreetingID = 0;

    public float TriggerDistanceX = 1;
    public float TriggerDistanceY = 1;


    /// <summary>
    /// Length in seconds of the current greeting: 2 by default, or the clip length from SoundTime.
    /// </summary>
    private float greetTime;
    private bool isGreeting;
    private float waitTime;
    private GameObject player;
    private List<EGreeting> greetingList = new List<EGreeting>();

    void Start()
    {
        player = LPlayerStatus.GetCurrentPlayer();

        if (GreetingID != 0)
        {
            greetingList.Clear();
            greetingList = LObjectIndex.ListGreetingByOwnerID(GreetingID);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;

        if (player == null)
            return;

        if (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            // Once expired, waitTime stays at or just below zero and is no longer decremented,
            // because this block runs only while it is positive.
            waitTime = Mathf.Max(-1, waitTime);
            if (waitTime <= 0)
                FinishGreeting();
        }

        CheckTriggerDistance();
    }

    void CheckTriggerDistance()
    {
        if (Mathf.Abs(player.transform.position.x - gameObject.transform.position.x) < TriggerDistanceX)
        {
            // The vertical distance is checked only when a greeting starts. Example: with both
            // distances 1, a player 0.5 to the side and 1.5 above is not greeted.
            if (waitTime <= 0 && !isGreeting && Mathf.Abs(player.transform.position.y - gameObject.transform.position.y) < TriggerDistanceY)
            {
                isGreeting = true;
                TriggerGreeting();
                // This is set even when TriggerGreeting returned early; greetTime then keeps its
                // previous value (0 before any greeting), so no wait follows.
                waitTime = greetTime;
            }
        }
        else
        {
            // FinishGreeting must run before isGreeting is cleared, since it destroys the greeting
            // object only while isGreeting is true.
            FinishGreeting();
            isGreeting = false;
        }
    }

    void FinishGreeting()
    {
        if (isGreeting)
        {
            GameObject greetingObj = GameObject.Find("GreetingObject");
            if (greetingObj != null)
                Utility.Destroy(greetingObj);
        }
    }

    void TriggerGreeting()
    {
        GameObject dialogbox = GameObject.Find("DialogBox(Clone)");
        GameObject dialogcrt = GameObject.Find("DialogCrt(Clone)");
        // An open dialog box or dialog controller suppresses the greeting, but the caller has
        // already set isGreeting.
        if (dialogbox != null || dialogcrt != null)
            return;

        if (greetingList == null || greetingList.Count == 0)
            return;

        // The int overload of Random.Range excludes the upper bound, so index runs from 0 to
        // Count-1.
        int index = Random.Range(0, greetingList.Count);

        EGreeting greeting = greetingList[index];
        greetTime = 2f;
        if (!string.IsNullOrEmpty(greeting.Sound))
        {
            greetTime = SoundTime(greeting.Sound);
            Sound.SayGreet(greeting.Sound, gameObject);
        }
    }

    public static float SoundTime(string AudioClip)
    {
        AudioClip audio = Sound.GetAudioClip("SoundClips/Greeting/" + AudioClip);
        if (audio == null)
        {
            // Falls back to 1 second when no clip loads from SoundClips/Greeting/.
            return 1;
        }
        else
        {
            return audio.length;
        }
    }
}
