/*
 * Runs frame-keyed action events for a spawned object. Each Update adds elapsed time to a life
 * clock and turns it into standard frames. It then fires every frame passed since the last call,
 * in order, so a slow frame still runs all the skipped events. SetAction supplies the action ID
 * and life span. Once the clock passes that span the object is destroyed, and OnDestroy fires the
 * frame 0 events.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ActionTimeLine : MonoBehaviour
{
    int m_ActionID;

    //最大存活时间
    float MaxLiftTime;

    //最后执行的帧数
    int LastFrameExcuted;

    //已经活的时间
    private float CurrentLifeTime;
    // Use this for initialization
    void Start ()
    {
	
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (LGame.IsStop) return;

        CurrentLifeTime += Time.deltaTime;

        int fromFrame = LastFrameExcuted;
        int toFrame = (int)Mathf.Floor(CurrentLifeTime / Assets.Scripts.Utility.GetStandardFrameTime());
        // If GetStandardFrameTime returned 1/60, a clock of 0.05 s gives toFrame 3, so with
        // LastFrameExcuted at 0 this loop runs frames 1, 2 and 3.
        for (int frame = fromFrame + 1; frame <= toFrame; frame++)
        {
            LastFrameExcuted = frame;
            ExcuteEvent(frame);
        }

        //死亡
        if(CurrentLifeTime > MaxLiftTime)
        {
            Utility.Destroy(gameObject);
        }
    }

    public void SetAction(int actionid, float lifeTime)
    {
        m_ActionID = actionid;
        MaxLiftTime = lifeTime;
    }

    void ExcuteEvent(int frame)
    {
        //查询动画播放事件
        List<EActionEvent> ActionEventList = LObjectIndex.ListActionEventByOwnerIDAndFrame(m_ActionID, frame);
        if (ActionEventList.Count == 0) return;
        EventManager.ExcuteAllEvent(ActionEventList, gameObject);
    }

    void OnDestroy()
    {
        //场景已销毁时不执行
        if(LWeather.GetGateCamera() == null) return;
        ExcuteEvent(0);
    }
}
