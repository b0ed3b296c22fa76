/*
 * Plays a story by running its events one standard frame at a time. SetStory picks the story and
 * sets the lifetime to its MaxLiftFrame in frames. Update turns elapsed time into a frame index,
 * runs the events of every frame not yet run, and destroys the object once the lifetime is
 * exceeded.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System.Collections.Generic;
using UnityEngine;

public class EventsObj : MonoBehaviour
{
    int m_StoryID;
    float MaxLiftTime;
    int LastFrameExcuted;
    float CurrentLifeTime;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        CurrentLifeTime += Time.deltaTime;
        //一帧一帧的执行，才能严格保证事件的准确发生
        int iLastFrame = LastFrameExcuted;
        // Every frame between the last one run and now is run in order, so none is skipped after a
        // long Update: with a 0.05 s frame, going from 0.12 to 0.26 s runs frames 3, 4 and 5.
        int iCurrentFrame = (int)Mathf.Floor(CurrentLifeTime / Utility.GetStandardFrameTime());
        for (int i = iLastFrame + 1; i <= iCurrentFrame; i++)
        {
            LastFrameExcuted = i;
            ExcuteEvent(i);
        }


        // Unless SetStory has found a story, MaxLiftTime stays 0 and the object is destroyed on
        // its first Update.
        if (CurrentLifeTime > MaxLiftTime)
        {
            gameObject.Destroy();
        }
    }
    /// <summary>
    /// 通过StoryID来获取故事实例，并据此设置最大存活时间
    /// </summary>
    /// <param name="storyid"></param>
    public void SetStory(int storyid)
    {
        m_StoryID = storyid;
        EStory mEStory = LBase.Get<EStory>(m_StoryID);
        if (mEStory != null)
        {
            MaxLiftTime = Utility.GetStandardFrameTime() * mEStory.MaxLiftFrame;
        }
    }

    /// <summary>
    /// 执行一帧一帧的Event
    /// </summary> 

    void ExcuteEvent(int frame)
    {
        List<EStoryEvent> mList = LObjectIndex.ListStoryEventByOwnerIDAndFrame(m_StoryID, frame);
        if (mList.Count == 0)
        {
            return;
        }
        EventManager.ExcuteAllEvent<EStoryEvent>(mList, gameObject);
    }
    void OnDestroy()
    {
        // Update starts at frame 1, so frame 0's events run only here, when the object is
        // destroyed.
        ExcuteEvent(0);
    }

}
