/*
 * Runs the frame-indexed char group events of one story while the current player stays within
 * m_EnableDistance of this object. Update turns the accumulated time into a count of standard
 * frames and runs each frame that has not yet run, in order. Stopping the game, losing the player,
 * leaving the range or outliving MaxLiftTime resets the counters, so the sequence starts again
 * from frame 1. SetCharGroup must be called to set the story and the lifetime; while MaxLiftTime
 * stays 0, the state clears after the first tick that adds time.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;


/***
 * 角色组，用于监听事件序
 * */
public class CharGroupObj : MonoBehaviour {


    private int m_StoryID;

    private float m_EnableDistance = 10;//可以监听地图组件的距离

    private float MaxLiftTime = 0f;//最大持续时间

    private int LastFrameExcuted = 0;//上次执行过的事件

    private float CurrentLifeTime = 0f;//当前已存在的时间


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (LGame.IsStop)
        {
            ClearState();
            return;
        }
        if (LPlayerStatus.GetCurrentPlayer()==null)
        {
            ClearState();
            return;
        }

        if (Vector3.Distance(transform.position, LPlayerStatus.GetCurrentPlayer().transform.position) > m_EnableDistance)//操作生存距离
        {
            ClearState();
            return;
        }
        CurrentLifeTime += Time.deltaTime;
        //计算执行的事件帧数
        int framestart = LastFrameExcuted;
        // Catches up on every frame that has elapsed. With a frame time of 0.1 s, LastFrameExcuted
        // 3 and CurrentLifeTime 0.52, frameend is 5, so frames 4 and 5 both run in this Update.
        int frameend = (int)Mathf.Floor(CurrentLifeTime / Utility.GetStandardFrameTime());
        
        for (int frame = framestart+1; frame <= frameend; frame++)
        {
            LastFrameExcuted = frame;
            ExcuteEvent(frame);
        }
        if (CurrentLifeTime>MaxLiftTime)//超时清除执行状态
        {
            ClearState();
        }
    }


    /// <summary>
    /// 设置角色组
    /// </summary>
    /// <param name="storyid">剧情ID</param>
    /// <param name="enableDistance">监听距离</param>
    public void SetCharGroup(int storyid,float enableDistance)
    {
        m_StoryID = storyid;
        m_EnableDistance = enableDistance;
        ECharGroup eCharGroup = LBase.Get<ECharGroup>(m_StoryID);
        if(eCharGroup!=null)
        {
            // Converts MaxLiftFrame into seconds. If no record is found, MaxLiftTime keeps its
            // earlier value.
            MaxLiftTime = Utility.GetStandardFrameTime() * eCharGroup.MaxLiftFrame;
        }
    }
    /// <summary>
    /// 执行某个帧里面的事件
    /// </summary>
    /// <param name="frame"></param>
    private void ExcuteEvent(int frame)
    {
        // Frames that have no events are skipped without calling the event manager.
        List<ECharGroupEvent> events = LObjectIndex.ListCharGroupEventByOwnerIDAndFrame(m_StoryID, frame);
        if (events.Count==0)
        {
            return;
        }
        EventManager.ExcuteAllEvent<ECharGroupEvent>(events, gameObject);
        
    }
    /// <summary>
    /// 清除执行状态
    /// </summary>
    private void ClearState()
    {
        CurrentLifeTime = 0;
        LastFrameExcuted = 0;
    }




}
