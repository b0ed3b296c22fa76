/*
 * Shows one line of dialogue in the story box and waits for its sound length in unscaled time. It
 * then marks the speaking NPC as having talked, hides the box and destroys itself.
 */
using UnityEngine;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model;

public class TextStory : MonoBehaviour
{
    public string SayContent;
    public string SaySound;
    public string SayObjName;
    public float SaySoundLength;
    public GameObject SayObj;

    public string OneEventID;
    private float CurrentPlayTime;

    // Use this for initialization
    void Start()
    {
        AppUI.GetWindow<StoryBoxWindow>("").Show(SayObjName, SayContent, SaySound);
        SaySoundLength = AppUI.GetWindow<StoryBoxWindow>("").SoundLength;
        CurrentPlayTime = 0;
        // Sounds under 0.8 seconds are held for 1 second, e.g. a 0.5 s clip still keeps the box up
        // for 1 s.
        if (SaySoundLength <0.8f)
        {
            SaySoundLength = 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the countdown running while timeScale is 0.
        CurrentPlayTime += Time.unscaledDeltaTime;
        if (CurrentPlayTime > SaySoundLength)
        {
            CurrentPlayTime = 0;
            if (SayObj != null && SayObj.GetComponent<AIContorller>() != null)
            {
                SayObj.GetComponent<AIContorller>().imNPC.SetTalk(true);
            }
            AppUI.GetWindow<StoryBoxWindow>("").Hide();
            Assets.Scripts.Utility.Destroy(gameObject);
        }
    }
}
