/*
 * Runs one story as a frame-timed sequence of events. SetStory picks the story and its lifetime.
 * Start marks the game as in a story, zeroes the current player's velocity, and hides the effects
 * from GetEffectList(2) and any open dialog objects. Update then fires each story frame's events
 * as standard frame times elapse. Once its lifetime passes the object destroys itself, and
 * OnDestroy restores the effects, resumes the game, runs the frame-0 events and clears
 * LGame.InStory. SetStory must be called before Start, as DialogBoxTrigger does right after
 * AddComponent, because Start copies m_StoryID into LGame.StoryID.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.Entity;

public class StoryObj : MonoBehaviour
{
    private int m_StoryID = 0;
    /// <summary>
    /// Lifetime in seconds: the standard frame time times the story's MaxLiftFrame. It stays 0 if
    /// the story is not found, so the object is destroyed on its first running Update.
    /// </summary>
    private float MaxLiftTime;
    /// <summary>
    /// Highest story frame already executed; each frame number runs at most once.
    /// </summary>
    private int LastFrameExcuted = 0;
    private float CurrentLifeTime = 0;

	// Use this for initialization
	void Start ()
    {
        LGame.InStory = true;
        GameObject cur_player = LPlayerStatus.GetCurrentPlayer();
        if (cur_player != null)
        {
            cur_player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        LGame.StoryID = m_StoryID;

       List<EffectInfo> BuffEffectList = cur_player.GetComponent<CharCtr>().GetEffectList(2);
        for (int i = 0; i < BuffEffectList.Count; i++)
        {
            if (BuffEffectList[i].effObj.activeInHierarchy)
                BuffEffectList[i].effObj.SetActive(false);
        }


        GameObject dialogcrt = GameObject.Find("DialogCrt(Clone)");
        if (dialogcrt != null)
        {
            //创建对话框控件时就已经调用暂停功能，所以这里要关闭，而收到对话结束事件时，要再通知暂停
            UnityEngine.Object.DestroyImmediate(dialogcrt);

        }


        GameObject dialogbox = GameObject.Find("DialogBox(Clone)");
        if (dialogbox != null)
        {
            UnityEngine.Object.DestroyImmediate(dialogbox);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (LGame.IsStop)
            return;

        // While a drama is running, story time does not advance.
        if (LGame.InDrama)
            return;
        
        LGame.Pause(gameObject);

        CurrentLifeTime += Time.deltaTime;
        int free_frame = LastFrameExcuted;
        // Example: with a 0.02 s standard frame time and CurrentLifeTime 0.105 s, allow_frame is
        // 5. If LastFrameExcuted was 3, frames 4 and 5 run now, so a long frame catches up on
        // every skipped story frame.
        int allow_frame = (int)Mathf.Floor(CurrentLifeTime / Utility.GetStandardFrameTime());

        for (int i = free_frame + 1; i <= allow_frame; i++)
        {
            LastFrameExcuted = i;
            ExcuteEvent(i);
        }

        // Checked after the events, so the frames reached in this update still run before
        // destruction.
        if (CurrentLifeTime > MaxLiftTime)
            Utility.Destroy(gameObject);
	}


    public void SetStory(int storyid)
    {
        m_StoryID = storyid;
        EStory story = LBase.Get<EStory>(m_StoryID);
        if (story!= null )
        {
            // Example: MaxLiftFrame 100 with a 0.02 s frame time gives a 2-second lifetime.
            MaxLiftTime = Utility.GetStandardFrameTime() * story.MaxLiftFrame;
        }

        LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().CancelForceMove(true);   
        LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>().GetCharStateParams().m_GravityLastTime = 0;
    }

    //执行对话/动作事件
    void ExcuteEvent(int frame)
    {
        List<EStoryEvent> events = LObjectIndex.ListStoryEventByOwnerIDAndFrame(m_StoryID, frame);
        if (events.Count == 0)
            return;

        EventManager.ExcuteAllEvent(events, gameObject);
    }

    void OnDestroy()
    {
        GameObject top_camera = LWeather.GetGateCamera();
        // With no gate camera, the whole cleanup below is skipped, including clearing
        // LGame.InStory and StoryID.
        if (top_camera == null)
            return;

        if (!LGame.IsPaused)
        {
            // A pause is ensured first, so the Resume below always follows a Pause from this
            // object.
            LGame.Pause(gameObject);
        }
        
		if (!AppUI.GetWindow<SpeakBoxWindow>("").gameObject.activeInHierarchy)
        {
            //只有在关闭对话框时才设置InDrama状态未false,在切图的时候这个逻辑就不会走
            LGame.InDrama = false;
        }

        //尽量不在OnDestroy里调用暂停和继续功能，因为场景释放时会和UI的异步加载重叠在一起
        LGame.Resume(gameObject);
        
        GameObject cur_player = LPlayerStatus.GetCurrentPlayer();
        if (cur_player != null)
        {
            CharCtr ctr = cur_player.GetComponent<CharCtr>();
            if (ctr != null)
            {
                ctr.CancelLookAtSomeOne();
                
                List<EffectInfo> BuffEffectList = ctr.GetEffectList(2);
                for (int i = 0; i < BuffEffectList.Count; i++)
                {
                    if (!BuffEffectList[i].effObj.activeInHierarchy)
                        BuffEffectList[i].effObj.SetActive(true);
                }
            }
        }

        // Frame-0 events act as the story's closing events: the Update loop starts at frame 1, so
        // they run only here.
        ExcuteEvent(0);




        LGame.InStory = false;
        // InStory is always cleared here, but StoryID is kept while a gate change is under way.
        if (!LMapStatus.InGateChange)
            LGame.StoryID = 0;
    }
}
