/*
 * Acts as a timed side barrier. It lets characters pass through it, can destroy incoming
 * projectiles, and can answer listed skills with mirror counter events. Init must run first,
 * because Update and the trigger handlers read the caster, father, layer and event settings it
 * stores. OnTriggerEnter sorts each collider by layer. Player-cast projectiles and attack areas go
 * to TriggerEvent, which picks the front or back event and hands it to TriggerMirrorEvent. That
 * method spawns the areas through Event and records them in list. Update counts down the lifetime
 * and tears the spawned areas down once the counter has played out, and OnDestroy fires the
 * destroy event and cleans up the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;

public class ObstacleBaseOnSideCtr : MonoBehaviour
{
    /// <summary>
    /// Remaining lifetime in seconds, counted down in Update; at zero or below the parent object is
    /// destroyed. A mirror trigger can add 2 s, and the teardown in Update takes 2 s away again.
    /// </summary>
    public float time;

    /// <summary>
    /// Object passed to Init. Its GameObjectBase.ExtraLifeTime marks whether the 2 s extension is
    /// in force, and OnDestroy may destroy it.
    /// </summary>
    private GameObject m_Father = null;

    /// <summary>
    /// Character roots whose name contains LPlayerStatus.CurrentPlayer; added on enter and removed
    /// on exit.
    /// </summary>
    private readonly List<GameObject> CharInAreaList = new List<GameObject>();

    /// <summary>
    /// Areas spawned by Event. They are ended after a mirror counter finishes and again in
    /// OnDestroy.
    /// </summary>
    public List<GameObject> list = new List<GameObject>();

    /// <summary>
    /// Owner of every area spawned here; its CharCtr role name is used to look up the destroy
    /// event.
    /// </summary>
    private GameObject Caster;

    /// <summary>
    /// TriggerEvent reacts only when this equals 25.
    /// </summary>
    private int SideLayer;

    private bool isClearMissle;
    /// <summary>
    /// Caster facing captured once in Init; later turns of the caster do not change it.
    /// </summary>
    private bool m_Forward;
    private bool isFollowFather;

    private bool m_IsMirror;

    private string MirrorFrontTriggerEvent;

    private string MirrorBackTriggerEvent;

    /// <summary>
    /// Skill IDs are matched by substring on the decimal ID, so with "1001,1002" the skill 1002
    /// matches.
    /// </summary>
    private string MirrorTriggerSkillIDs;

    private float FrontCoolTime;

    private float BackCoolTime;

    /// <summary>
    /// Both cooldowns count down in Update and stop at -1. An event fires only when both are at or
    /// below zero, so either cooldown blocks both events.
    /// </summary>
    private float currFrontCoolTime;

    private float currBackCoolTime;

    private string DestoryEvent;

    // Use this for initialization
    private void Start()
    {
    }

    /// <summary>
    /// The launcher must carry a CharCtr, because its facing is read here.
    /// </summary>
    public void Init(GameObject father, GameObject launcher, float Time, int layer, bool ClearMissle, bool isMirror,
        string frontEvent, string backEvent, string skillIDs, float fCoolTime, float bCoolTime, bool isFollow,
        string destoryEvent)
    {
        time = Time;
        SideLayer = layer;
        isClearMissle = ClearMissle;
        Caster = launcher;
        m_Forward = launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;
        m_IsMirror = isMirror;
        MirrorBackTriggerEvent = backEvent;
        MirrorFrontTriggerEvent = frontEvent;
        MirrorTriggerSkillIDs = skillIDs;
        FrontCoolTime = fCoolTime;
        BackCoolTime = bCoolTime;
        m_Father = father;
        isFollowFather = isFollow;
        DestoryEvent = destoryEvent;
    }


    public bool IsMirror()
    {
        return m_IsMirror;
    }

    public bool IsTriggerSkill(int skillID)
    {
        return MirrorTriggerSkillIDs.Contains(skillID + "");
    }

    /// <summary>
    /// Attack area that caused the pending counter; set only in the area branch of OnTriggerEnter.
    /// </summary>
    GameObject targetArea = null;

    /// <summary>
    /// Makes the teardown in Update run only once after a trigger.
    /// </summary>
    bool isDelete = false;
    bool isTrigger = false;
    /// <summary>
    /// Launcher of the last mirror event; Update watches its animation.
    /// </summary>
    GameObject triggerChar=null;
    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }

        // Runs before the teardown check, so expiry wins even on the frame a counter would end.
        time -= Time.deltaTime;
        if (time <= 0)
        {
            Utility.Destroy(transform.parent.gameObject);
            return;
        }
        string AnimationName = "";
        // Stays empty when nothing has triggered yet, so the clip-name test below passes.
        if (triggerChar != null)
        {
            AnimationName = triggerChar.GetComponent<CharCtr>().GetCurrentPlayingAnimationClip();
        }
        // Once a counter has fired, teardown waits until the triggering character is not playing
        // either of the two listed clips.
        if (isTrigger && AnimationName != "CS_Lachesis_10091" && AnimationName != "CS_Lachesis_10091_End"&&!isDelete)
        {
            // Areas are ended through DestoryArea; effects are ended by zeroing lasttime.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    if (list[i].GetComponent<AreaDetectionCtr>() != null)
                    {
                        list[i].GetComponent<AreaDetectionCtr>().DestoryArea();
                    }
                    else if (list[i].GetComponent<EffectCtr>() != null && !list[i].GetComponent<EffectCtr>().IsDestory())
                    {
                        list[i].GetComponent<EffectCtr>().lasttime = 0;
                    }
                }
            }

            // Takes back the 2 s added in TriggerMirrorEvent. With 3 s left, a trigger gives 5,
            // and this teardown brings it back to 3.
            time = time - 2;

            // Clearing both cooldowns lets a new counter fire at once.
            currBackCoolTime = 0;
            currFrontCoolTime = 0;

            if (m_Father.GetComponent<GameObjectBase>() != null)
            {
                // Resetting to 0 lets the next trigger extend the lifetime again.
                m_Father.GetComponent<GameObjectBase>().ExtraLifeTime = 0;
            }
            isDelete = true;
        }

        currBackCoolTime -= Time.deltaTime;
        // The clamp keeps idle cooldowns from falling without limit.
        currBackCoolTime = Mathf.Max(-1, currBackCoolTime);

        currFrontCoolTime -= Time.deltaTime;
        currFrontCoolTime = Mathf.Max(-1, currFrontCoolTime);
    }

    private void OnTriggerEnter(Collider coll)
    {
        //角色静止和穿梭镜像处理
        if (coll.gameObject.layer == 8)
        {
            // The CharInstanceModel may sit on the collider or on its parent.
            CharInstanceModel charInstanceModel = coll.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                charInstanceModel = coll.transform.parent.gameObject.GetComponent<CharInstanceModel>();
            }

            if (charInstanceModel != null)
            {
                // Turns off physical collision between this obstacle's parent and the character,
                // so the character passes through.
                Utility.PhysicsIgnoreCollosion(transform.parent.gameObject, charInstanceModel.gameObject, true);
                if (!CharInAreaList.Contains(charInstanceModel.gameObject) &&
                    charInstanceModel.gameObject.name.Contains(LPlayerStatus.CurrentPlayer))
                {
                    CharInAreaList.Add(charInstanceModel.gameObject);
                }
            }
        }

        if (coll.gameObject.layer == 12 || coll.gameObject.layer == 24)
        {
            CharInstanceModel charInstance = null;
            // On layer 24 the real body part is the sibling whose name equals the collider name
            // with "_Obs" removed.
            if (coll.gameObject.layer == 24)
            {
                Transform r = Utility.FindChild(coll.transform.parent, coll.name.Replace("_Obs", ""));
                if (r != null && r.GetComponent<CharPartCtr>() != null)
                {
                    charInstance = r.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
                }
            }
            else
            {
                charInstance = coll.gameObject.GetComponent<CharPartCtr>().CharObj.GetComponent<CharInstanceModel>();
            }

            // Characters with the InvalidMirror status pass through the barrier.
            if (charInstance != null && charInstance.IsHaveCurrentStatus(StatusFuncType.InvalidMirror))
            {
                Utility.PhysicsIgnoreCollosion(transform.parent.gameObject, coll.gameObject, true);
            }
        }


        //消灭投掷物
        if (isClearMissle)
        {
            if (coll.gameObject.GetComponent<GameObjectBase>() != null || coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
            {
                // A projectile is either the collider's own object or, for a
                // CollisionDestroyTrigger, the collider's parent.
                GameObject missle = null;
                if (coll.gameObject.GetComponent<GameObjectBase>() != null)
                {
                    missle = coll.gameObject;
                }
                else if (coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
                {
                    missle = coll.transform.parent.gameObject;
                }
                // On layer 25 projectiles not cast by a Player-tagged object are destroyed, and on
                // layer 26 those not cast by an NPC-tagged one. Boomerang and IgnoreMirror
                // projectiles always survive.
                if (gameObject.layer == 25 && missle.GetComponent<GameObjectBase>().SkillCaster.tag != "Player")
                {
                    if (!missle.GetComponent<GameObjectBase>().GetMissleInfo().IsBoomerang && !missle.GetComponent<GameObjectBase>().GetMissleInfo().IsIgnoreMirror)
                    {
                        Utility.Destroy(missle);
                    }
                }
                else if (gameObject.layer == 26 && missle.GetComponent<GameObjectBase>().SkillCaster.tag != "NPC")
                {
                    if (!missle.GetComponent<GameObjectBase>().GetMissleInfo().IsBoomerang && !missle.GetComponent<GameObjectBase>().GetMissleInfo().IsIgnoreMirror)
                    {
                        Utility.Destroy(missle);
                    }
                }

            }

        }
           

        //镜像反击
        if (m_IsMirror)
        {
            if (coll.gameObject.GetComponent<GameObjectBase>() != null || coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
            {
                GameObject missle = null;
                if (coll.gameObject.GetComponent<GameObjectBase>() != null)
                {
                    missle = coll.gameObject;
                }
                else if (coll.gameObject.GetComponent<CollisionDestroyTrigger>() != null)
                {
                    missle = coll.transform.parent.gameObject;
                }
                //子弹类攻击触发镜像反击
                if (gameObject.layer == 25 && missle.GetComponent<GameObjectBase>().SkillCaster.tag == "Player")
                {
                    TriggerEvent(missle.GetComponent<GameObjectBase>().CastedSkillID, missle.GetComponent<GameObjectBase>().SkillCaster);
                }
                
            }

            //攻击类碰撞触发镜像反击
            if (coll.gameObject.layer == 9)
			{
                if (coll.gameObject.name.Contains("Lachesis10091_B") || coll.gameObject.name.Contains("Lachesis10091_1"))
                {
                   
                }
                else
                {
                    try
                    {
                        // Only areas with events count, and the first event's skill ID decides the
                        // match.
                        if (coll.gameObject.GetComponent<AreaDetectionCtr>().m_FullEventInfoList.Count > 0)
                        {
                            if (gameObject.layer == 25)
                            {
                                if (coll.gameObject.GetComponent<AreaDetectionCtr>().m_Father.tag == "Player")
                                {
                                    CharCtr caster = coll.gameObject.GetComponent<AreaDetectionCtr>().m_Father
                                        .GetComponent<CharCtr>();
                                    if (caster == null)
                                        return;
                                    //计算镜像方向
                                    Vector3 m_sideOriginPos = coll.gameObject.GetComponent<AreaDetectionCtr>()
                                        .transform.parent.position;

                                    // Margin of 0.4 on x. With the barrier at x = 10, an area
                                    // whose origin is at 11 (past 10.4) from a forward-facing
                                    // attacker is ignored; an origin at 9 with forward facing
                                    // triggers.
                                    var minus = gameObject.transform.position.x - 0.4f;
                                    var plus = gameObject.transform.position.x + 0.4f;
                                    if (m_sideOriginPos.x > plus && caster.GetCharStateParams().IsCharForword)
                                    {
                                        return;
                                    }
                                    if (m_sideOriginPos.x < minus && !caster.GetCharStateParams().IsCharForword)
                                    {
                                        return;
                                    }
                                    // Remembered so TriggerMirrorEvent can destroy the area that
                                    // was countered.
                                    targetArea = coll.gameObject;
                                    TriggerEvent(
                                        coll.gameObject.GetComponent<AreaDetectionCtr>().m_FullEventInfoList[0].SkillID,
                                        caster.gameObject);
                                }
                                
                                
                            }
                        }
                    }catch
                    {
                        // Any exception in this branch, such as a missing AreaDetectionCtr, is
                        // logged with the collider name and swallowed.
                        Debug.Log("  name="+ coll.name);
                        
                    }
                }
                
            }
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        // Mirrors the layer 8 lookup in OnTriggerEnter, so the same character root is removed.
        if (coll.gameObject.layer == 8)
        {
            CharInstanceModel charInstanceModel = coll.GetComponent<CharInstanceModel>();
            if (charInstanceModel == null)
            {
                charInstanceModel = coll.transform.parent.gameObject.GetComponent<CharInstanceModel>();
            }

            if (charInstanceModel != null)
            {
                if (CharInAreaList.Contains(charInstanceModel.gameObject))
                    CharInAreaList.Remove(charInstanceModel.gameObject);
            }
        }
    }

    /// <summary>
    /// 镜像反弹事件
    /// </summary>
    /// <param name="launcher">伤害创始点</param>
    /// <param name="skillID"></param>
    public void TriggerEvent(int skillID, GameObject launcher)
    {
        // Only layer 25 barriers with a non-empty ID list counter, and only for listed skills.
        if ((SideLayer == 25)
            && !string.IsNullOrEmpty(MirrorTriggerSkillIDs) && MirrorTriggerSkillIDs.Contains(skillID + ""))
        {
            if (launcher == null)
                return;
            // The side of the launcher, combined with m_Forward, picks the event. With the parent
            // at x = 5, a launcher at 3 and m_Forward true, the back event fires.
            if (transform.parent.position.x - launcher.transform.position.x > 0)
            {
                if (m_Forward)
                {
                    TriggerMirrorEvent(launcher, MirrorBackTriggerEvent);
                }
                else
                {
                    TriggerMirrorEvent(launcher, MirrorFrontTriggerEvent);
                }
            }
            else
            {
                if (m_Forward)
                {
                    TriggerMirrorEvent(launcher, MirrorFrontTriggerEvent);
                }
                else
                {
                    TriggerMirrorEvent(launcher, MirrorBackTriggerEvent);
                }
            }
        }
    }

    private void TriggerMirrorEvent(GameObject Launcher, string eventName)
    {
        // Both cooldowns are checked whichever event is asked for.
        if ((eventName == MirrorBackTriggerEvent && currBackCoolTime <= 0 && currFrontCoolTime <= 0)
            ||
            (eventName == MirrorFrontTriggerEvent && currFrontCoolTime <= 0 && currBackCoolTime <= 0)
        )
        {
            // targetArea is set by the area branch of OnTriggerEnter; the projectile path
            // reaches here without setting it.
            if (targetArea != null)
            {
                // The countered attack area is destroyed and cleared, so it counts only once.
                GameObject OriginPlayer = targetArea.GetComponent<AreaDetectionCtr>().m_Father;
                targetArea.GetComponent<AreaDetectionCtr>().DestoryArea();
                targetArea = null;
            }
            // The 2 s extension applies only while ExtraLifeTime is 0, so repeated triggers do not
            // stack it.
            if (m_Father.GetComponent<GameObjectBase>() != null && m_Father.GetComponent<GameObjectBase>().ExtraLifeTime == 0)
            {
               
                time += 2;
                m_Father.GetComponent<GameObjectBase>().ExtraLifeTime=2;

            }
            // Lets Update wait for the launcher's counter animation to end.
            triggerChar = Launcher;
            bool isFrontEvent = false;
            if (eventName == MirrorFrontTriggerEvent)
            {
                isFrontEvent = true;
            }

            //根据发起人的移动方向调整方向
            if (isFrontEvent)
            {
                if (m_Forward)
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                else
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
            }
            else
            {
                if (m_Forward)
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
                else
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
            }


            if (!string.IsNullOrEmpty(eventName))
            {
                // Events are looked up under the launcher's role name, not the Caster's.
                var paramsinfo = LCharSkillExecutor.GetEvent(Launcher.GetComponent<CharCtr>().m_RoleName,
                    eventName);
                if (paramsinfo == null || paramsinfo.Count == 0)
                {
                    return;
                }

                foreach (var item in paramsinfo)
                {
                    // Spawned unfollowed with the mirror flag, so Event places each area beside
                    // the barrier.
                    Event(item, item.BaseOnArea, isFrontEvent, null, false, true);
                }
                // Only the cooldown of the event that fired is started.
                if (eventName == MirrorBackTriggerEvent)
                {
                    currBackCoolTime = BackCoolTime;
                }
                else
                {
                    currFrontCoolTime = FrontCoolTime;
                }

                // Set only after events were found and spawned; an empty lookup returns before
                // this.
                isTrigger = true;
            }
        }
    }

    private void Event(SkillEventAnalysisInfo paramsinfo, bool isRange, bool forward,
        List<SkillEventAnalysisInfo> paramsInfos = null, bool isfollow = true, bool isMirrorEvent = false)
    {
        GameObject area = null;
        if (isRange)
        {
            // Area prefabs load from Prefabs/SkillArea by the event's area name; if none loads,
            // the method logs and returns.
            area = Instantiate(RENNETIXResource.Load("Prefabs/SkillArea/" + paramsinfo.AreaParams.m_AreaName)) as GameObject;
            if (area == null)
            {
                Debug.Log("Can not find SkillArea Object named: " + paramsinfo.AreaParams.m_AreaName);
                return;
            }
        }

        if (isRange)
        {
            var localPosition = area.transform.position;
            // Following keeps the prefab's spawn position as a local offset under this transform.
            // Mirror placement shifts by half the area's x scale: at x = 10 with scale.x = 4,
            // forward and m_Forward put the area at 8.
            if (isfollow)
            {
                area.transform.SetParent(transform);
                area.transform.localPosition = localPosition;
            }
            else if (isMirrorEvent)
            {
                float p = area.transform.localScale.x/2;
                if (forward)
                {
                    if (m_Forward)
                    {
                        area.transform.position = new Vector3(transform.position.x - p,
                            transform.position.y, transform.position.z);
                    }
                    else
                    {
                        area.transform.position = new Vector3(transform.position.x + p,
                            transform.position.y, transform.position.z);
                    }
                }
                else
                {
                    if (m_Forward)
                    {
                        area.transform.position = new Vector3(transform.position.x + p,
                            transform.position.y, transform.position.z);
                    }
                    else
                    {
                        area.transform.position = new Vector3(transform.position.x - p,
                            transform.position.y, transform.position.z);
                    }
                }
            }
            else
            {
                area.transform.position = transform.position;
            }

            // Casters whose name contains "_Caster" have their lifetime raised to at least the
            // area's lifetime.
            if (Caster.name
                .Contains("_Caster"))
            {
                Caster.GetComponent<LifeTimeCtr>().m_LifeTime = Mathf.Max(paramsinfo.AreaParams.m_LifeTime,
                    Caster.GetComponent<LifeTimeCtr>().m_LifeTime);
            }

            // The area is owned by Caster, skips ray checks, and copies every area parameter from
            // the event.
            AreaDetectionCtr ctr = area.AddComponent<AreaDetectionCtr>();
            ctr.Init(Caster, false);
            ctr.m_LifeTime = paramsinfo.AreaParams.m_LifeTime;
            ctr.m_EffCountLimit = paramsinfo.AreaParams.m_LimitEffCount;
            ctr.m_EffInterval = paramsinfo.AreaParams.m_EffInterval;
            ctr.m_SceneBreakID = paramsinfo.AreaParams.m_SceneBreakParam;
            ctr.m_IsDestroyParent = paramsinfo.AreaParams.m_IsDestroyParent;
            ctr.m_TriggerCountLimit = paramsinfo.AreaParams.m_TriggerCountLimit;
            ctr.m_NeedRayJudge = false;
            ctr.m_IsFriendlyEvent = paramsinfo.AreaParams.m_IsFriendlyEvent;
            ctr.m_IsKnockDownEvent = paramsinfo.AreaParams.m_IsKnockDownEvent;
            ctr.m_IsContainsSelfByFriendly = paramsinfo.AreaParams.m_IsContainsSelfByFriendly;
            ctr.m_IsOneObjTriggerOnce = paramsinfo.AreaParams.m_IsOneObjTriggerOnce;
            ctr.m_UnscaledTime = paramsinfo.AreaParams.m_UnscaledTime;
            // A supplied event list replaces the area's list; otherwise the single event is
            // appended.
            if (paramsInfos != null)
            {
                ctr.m_FullEventInfoList = paramsInfos;
            }
            else
            {
                ctr.m_FullEventInfoList.Add(paramsinfo);
            }

            list.Add(area);
            
        }
        else
        {
            // Events without an area run at once, with this object as their source.
            SkillEventsAct.ExecuteEvent(paramsinfo, null, gameObject, Caster.GetComponent<CharCtr>(), Caster);
        }
    }

    private void OnDestroy()
    {
        // Destroy events come from the Caster's role name and spawn without following and without
        // mirror placement; any error is logged with the event name and caster.
        if (!string.IsNullOrEmpty(DestoryEvent))
        {
            try
            {
                var paramsinfo = LCharSkillExecutor.GetEvent(Caster.GetComponent<CharCtr>().m_RoleName,
                    DestoryEvent);
                foreach (var item in paramsinfo)
                {
                    Event(item, item.BaseOnArea, false, null, false, false);
                }
            }
            catch
            {
                Debug.Log("Mirror 销毁事件出错：" + DestoryEvent + "   发起人：" + Caster.name);
            }
        }

        // Same teardown as in Update, so spawned areas do not outlive the barrier.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
                if (list[i].GetComponent<AreaDetectionCtr>() != null)
                {
                    list[i].GetComponent<AreaDetectionCtr>().DestoryArea();
                }
                else if (list[i].GetComponent<EffectCtr>() != null && !list[i].GetComponent<EffectCtr>().IsDestory())
                {
                    list[i].GetComponent<EffectCtr>().lasttime = 0;
                }
            }
        }

        // The father is destroyed only when following is on and it is not a character.
        if (isFollowFather && m_Father.GetComponent<CharCtr>() == null)
        {
            Utility.Destroy(m_Father);
        }
    }
}
