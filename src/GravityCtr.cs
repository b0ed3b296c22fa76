/*
 * A timed pull field: objects that stay inside its trigger are captured as targets, and every
 * LateUpdate each target is force-moved toward the field's current position until the field
 * expires. Init supplies the caster, side, capture limits, pull speed and durations, and must run
 * before Update, which reads Caster. Captured targets share state with CharCtr through m_IsGravity
 * and m_GravityLastTime, which OnTriggerStay sets and OnDestroy clears. When destroyed, the field
 * releases its targets, runs the named skill's events through Event, removes damageArea and leaves
 * the caster's m_CastedMissileList.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GravityCtr : MonoBehaviour
{

    /// <summary>
    /// Captured targets in capture order. Only OnTriggerStay adds to it and only Init empties it,
    /// so MaxNum caps the total captured over the field's life.
    /// </summary>
    List<GameObject> objList = new List<GameObject>();
    public GameObject damageArea;

    /// <summary>
    /// The point targets are pulled toward. Start records it, and LateUpdate refreshes it every
    /// frame, so a moving field drags its targets along.
    /// </summary>
    Vector3 StartPosition;
    /// <summary>
    /// Capture threshold: a target is taken only if its Tolerance is at most this value, e.g.
    /// Resistibility 3 accepts Tolerance 3 but not 4.
    /// </summary>
    private int Resistibility;

    private CampType casterSide;

    private float ForwardDefendRange;
    private float BackwardDefendRange;
    /// <summary>
    /// Upper bound on objList.Count; with 0, nothing is ever captured.
    /// </summary>
    private int MaxNum;

    private float MoveSpeed = 1f;
    private bool CasterForward = true;

    private float StartScaleZ = 0.3f;

    private float LifeTime;

    private GameObject Caster;

    string SkillName;

    /// <summary>
    /// Passed to SetForceMove as its duration and written to each captured target's
    /// m_GravityLastTime.
    /// </summary>
    public float CharGravityTime;
    private int OtherWeaponID;   

    // Use this for initialization
    void Start()
    {
        StartPosition = transform.position;
        StartScaleZ = transform.localScale.z;       
    }

    /// <summary>
    /// bindObj is a world position the field is moved to, not an object. range1 and range2 fill
    /// ForwardDefendRange and BackwardDefendRange. Clearing objList drops any earlier captures.
    /// </summary>
    public void Init(GameObject caster, int resistibility, Vector3 bindObj, CampType side , int max, float range1,float range2,float speed, bool forward, float time,string skillName, float charGravityTime, int otherWeaponID)
    {
        Caster = caster;
        Resistibility = resistibility;
        gameObject.transform.position = bindObj;
        casterSide = side;
        MaxNum = max;
        ForwardDefendRange = range1;
        BackwardDefendRange = range2;
        MoveSpeed = speed;
        CasterForward = forward;
        LifeTime = time;
        SkillName = skillName;
        CharGravityTime = charGravityTime;
        objList.Clear();
        OtherWeaponID = otherWeaponID;
    }	

    // Update is called once per frame
    void Update()
    {
        if (LGame.IsStop)
            return;

        float deltaTime = Time.deltaTime;

        GameObject player = LPlayerStatus.GetCurrentPlayer();
        if (Caster.tag == "Player" && player != null)
        {
            if (player.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.TimeStop))
            {
                // While a player caster is under TimeStop, the lifetime counts in unscaled time:
                // with timeScale 0.1, a scaled delta of 0.002 s becomes 0.02 s, so the field
                // expires on the real-time schedule rather than the slowed one.
                deltaTime /= Time.timeScale;
            }
        }

        // Reaching zero destroys the field, and OnDestroy then performs the release and the
        // follow-up events.
        LifeTime -= deltaTime;
        if (LifeTime <= 0)
            Utility.Destroy(gameObject);
    }

    void LateUpdate()
    {
        // Pulling pauses during stop, story and drama, but Update only checks IsStop, so LifeTime
        // keeps running during story and drama.
        if (LGame.IsStop || LGame.InStory || LGame.InDrama)
            return;

        StartPosition = gameObject.transform.position;

        // Destroyed targets compare null and are skipped; an existing but inactive target makes
        // CastTarget destroy the whole field.
        foreach (GameObject obj in objList)
        {
            if (obj != null)
                CastTarget(obj);
        }     
    }
    /// <summary>
    /// Pulls one target by computing its offset to StartPosition and issuing a separate force move
    /// on each axis whose offset is large enough.
    /// </summary>
    private void CastTarget(GameObject target)
    {       
        if (target == null || target.activeInHierarchy == false)
        {
            Utility.Destroy(gameObject);
            return;
        }

        // Aims at half the BoxCollider height above the position, e.g. position y 1 with size.y 2
        // gives y 2.
        Vector3 selfpos = target.transform.position;
        BoxCollider bc = target.GetComponent<BoxCollider>();
        if (bc != null )
        {
            selfpos += new Vector3(0, bc.size.y / 2, 0);
        }

        // Positive xDis means the field lies at a larger x than the target; these offsets become
        // the move distances.
        float xDis = StartPosition.x - selfpos.x;
        float yDis = StartPosition.y - selfpos.y;
        CharCtr targetctr = target.GetComponent<CharCtr>();
        // When the target's IsCharForword is false, the x offset is negated (-2 becomes 2, 3
        // becomes -3), so SetForceMove receives it flipped for that facing.
        if (!targetctr.GetCharStateParams().IsCharForword)
        {
            if (xDis < 0)
            {
                xDis = Mathf.Abs(xDis);
            }
            else
            {
                xDis = -Mathf.Abs(xDis);
            }
        }

        if (targetctr != null)
        {
            // Each axis is tested on its own: xDis 0.3 with yDis 1.2 moves the target only on Y,
            // and a target within 0.5 on both axes gets no new move.
            if (Mathf.Abs(xDis) >= 0.5f)
            {
                targetctr.SetForceMove(xDis, MoveSpeed, CharGravityTime, false, CharForceMoveType.X, true);
            }

            if (Mathf.Abs(yDis) >= 0.5f)
            {
                targetctr.SetForceMove(yDis, MoveSpeed, CharGravityTime, false, CharForceMoveType.Y, true);
            }

            //在漂浮的情况下，立即修改成牵引状态
            if (targetctr.gameObject.name != LPlayerStatus.CurrentPlayer)
            {
                // The current player is excluded by name. For other targets with m_FloatPara above
                // 0 that are not already in the Float state, the running skill is ended with
                // OnSkillEnds before Float is played on layer 0.
                if (targetctr.GetCharStateParams().m_FloatPara > 0)
                {
                    if (target.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Float") == false)
                    {
                        target.GetComponent<CharSkillCtr>().OnSkillEnds(null,false, false, true);
                        target.GetComponent<Animator>().Play("Float",0);
                    }
                }
            }

        }
    }
    /// <summary>
    /// Releases only targets whose m_GravityLastTime has reached zero or below, clearing
    /// m_IsGravity and cancelling their force move. Targets with time left keep m_IsGravity set
    /// here, and inactive or destroyed ones are skipped.
    /// </summary>
    void OnDestroy()
    {
        foreach (GameObject obj in objList)
        {
            if ((obj != null) && (obj.activeInHierarchy == true))
            {
                if (obj.GetComponent<CharCtr>().GetCharStateParams().m_GravityLastTime <= 0)
                {
                    obj.GetComponent<CharCtr>().GetCharStateParams().m_IsGravity = false;
                    obj.GetComponent<CharCtr>().CancelForceMove();
                }                   
            }
        }

        // With a SkillName set, that skill's events for the caster's m_RoleName run in ascending
        // Index order, each placed at the field's position without following it.
        if (!string.IsNullOrEmpty(SkillName))
        {
            var skillevents = LCharSkillExecutor.GetEvent(Caster.GetComponent<CharCtr>().m_RoleName, SkillName, 0);
            if (skillevents != null && skillevents.Count > 0)
            {
                var events = skillevents.OrderBy(c => c.Index);
                foreach (var eventinfo in events)
                {
                    // Checked before every event: while the caster's m_EndSkillStatus is true,
                    // events are skipped but the loop still runs to its end.
                    if (Caster.GetComponent<CharCtr>().GetCharStateParams().m_EndSkillStatus == true)
                    {
                        continue;
                    }

                    // Stamps the OtherWeaponID given to Init onto each event before it runs.
                    eventinfo.OtherWeaponID = OtherWeaponID;
                    Event(eventinfo, eventinfo.BaseOnArea, null, false);
                }
            }
        }

        // damageArea, when assigned, goes away together with the field.
        if (damageArea != null)
            Utility.Destroy(damageArea);

        //从 Caster 中自己的可攻击物体列表中删除
        if (Caster.GetComponent<CharCtr>().m_CastedMissileList.Contains(gameObject))
            Caster.GetComponent<CharCtr>().m_CastedMissileList.Remove(gameObject);
    }

    /// <summary>
    /// Runs on every physics step while a collider stays inside, so a target that fails a test now
    /// can still be taken later, e.g. once its m_IsGravity clears or its invincibility ends.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (LGame.IsStop)
            return;

        if (other.gameObject.tag == "Player" || other.gameObject.tag == "NPC")
        {
            if (other.gameObject.layer == 8)
            {
                if (!objList.Contains(other.gameObject))
                {
                    if (objList.Count < MaxNum)
                    {
                        CharCtr targetctr = other.gameObject.GetComponent<CharCtr>();
                        CharInstanceModel targetmodel = other.gameObject.GetComponent<CharInstanceModel>();

                        // Rejects targets already held by any gravity effect, targets with
                        // Tolerance above Resistibility, targets on the caster's side or on
                        // CampType.NonStandPoint, and targets with an m_DeadSkill set.
                        if ((!targetctr.GetCharStateParams().m_IsGravity)
                            && (targetmodel.RoleStatus.FightAttribute.Tolerance <= Resistibility)
                            && (targetmodel.RoleStatus.SideNum != casterSide)
                            && (targetmodel.RoleStatus.SideNum != CampType.NonStandPoint)&&string.IsNullOrEmpty(targetctr.GetCharStateParams().m_DeadSkill))
                        {
                            // Invincible targets are taken only when the caster has the
                            // InvalidInvincible status.
                            if (!targetmodel.IsHaveCurrentStatus(StatusFuncType.Invincible) ||
                                (targetmodel.IsHaveCurrentStatus(StatusFuncType.Invincible) && Caster.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible)))
                            {
                                // A target with no roleEntity is rejected the same way as plants.
                                if (targetctr.roleEntity == null || targetctr.roleEntity.Species == SpeciesType.Plant)
                                {
                                    return;//植物不能被拉拽
                                }

                                objList.Add(other.gameObject);

                                //把目标处于牵引状态
                                targetctr.GetCharStateParams().m_IsGravity = true;
                                // After this reset the test below holds, so each capture sets the
                                // target's timer to CharGravityTime, e.g. 1.5 when CharGravityTime
                                // is 1.5.
                                targetctr.GetCharStateParams().m_GravityLastTime = 0.0f;


                                //设置持续时间，不然会无限制的牵引目标
                                if (targetctr.GetCharStateParams().m_GravityLastTime <= 0)
                                {
                                    targetctr.GetCharStateParams().m_GravityLastTime = CharGravityTime;
                                }                                
                               
                            }
                        }
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (LGame.IsStop)
            return;

        if (other.gameObject.tag == "Player" || other.gameObject.tag == "NPC")
        {
            if (other.gameObject.layer == 8)
            {
                if (objList.Contains(other.gameObject))
                {
                }
            }
        }
    }

    /// <summary>
    /// Runs one skill event from the field. A range event spawns a SkillArea prefab set up as an
    /// AreaDetectionCtr owned by Caster; any other event executes at once, with this object as its
    /// source.
    /// </summary>
    private void Event(SkillEventAnalysisInfo paramsinfo, bool isRange, List<SkillEventAnalysisInfo> paramsInfos = null, bool isfollow = true)
    {
        GameObject Area = null;
        if (isRange)
        {
            // The prefab is found by AreaParams.m_AreaName under Prefabs/SkillArea/. If the result
            // is not a GameObject, the event is dropped after a log message.
            Area = Instantiate(RENNETIXResource.Load("Prefabs/SkillArea/" + paramsinfo.AreaParams.m_AreaName)) as GameObject;
            if (Area == null)
            {
                Debug.Log("Can not find SkillArea Object named: " + paramsinfo.AreaParams.m_AreaName);
                return;
            }
        }

        if (isRange)
        {
            Vector3 pos = Area.transform.position;
            // The prefab's own position becomes an offset. When following, it is a local offset
            // under this object; otherwise it is added in world space, e.g. prefab (0,1,0) with
            // the field at (5,0,0) gives (5,1,0).
            if (isfollow)
            {
                Area.transform.SetParent(transform);
                Area.transform.localPosition = pos;
            }
            else
            {
                Area.transform.position = transform.position + pos;
            }
            AreaDetectionCtr areactr = Area.AddComponent<AreaDetectionCtr>();
            areactr.Init(Caster); 
            areactr.m_LifeTime = paramsinfo.AreaParams.m_LifeTime;
            areactr.m_EffCountLimit = paramsinfo.AreaParams.m_LimitEffCount;
            areactr.m_EffInterval = paramsinfo.AreaParams.m_EffInterval;
            areactr.m_SceneBreakID = paramsinfo.AreaParams.m_SceneBreakParam;
            areactr.m_IsDestroyParent = paramsinfo.AreaParams.m_IsDestroyParent;
            areactr.m_TriggerCountLimit = paramsinfo.AreaParams.m_TriggerCountLimit;
            // Every AreaParams value is copied across, except ray judging, which is forced off.
            areactr.m_NeedRayJudge = false;
            areactr.m_IsFriendlyEvent = paramsinfo.AreaParams.m_IsFriendlyEvent;
            areactr.m_IsKnockDownEvent = paramsinfo.AreaParams.m_IsKnockDownEvent;
            areactr.m_IsContainsSelfByFriendly = paramsinfo.AreaParams.m_IsContainsSelfByFriendly;
            // A supplied paramsInfos list replaces m_FullEventInfoList outright; otherwise the
            // single event is appended to the area's existing list.
            if (paramsInfos != null)
            {
                areactr.m_FullEventInfoList = paramsInfos;
            }
            else
                areactr.m_FullEventInfoList.Add(paramsinfo);
            areactr.m_IsOneObjTriggerOnce = paramsinfo.AreaParams.m_IsOneObjTriggerOnce;
            areactr.m_UnscaledTime = paramsinfo.AreaParams.m_UnscaledTime;
        }
        else
        {
            SkillEventsAct.ExecuteEvent(paramsinfo, null, gameObject, Caster.GetComponent<CharCtr>(), Caster);
        }
    }
}
