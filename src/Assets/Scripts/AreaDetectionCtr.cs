/*
 * Gathers the objects that overlap a skill's trigger area and applies the owning character's skill
 * events to them. OnTriggerStay sorts each overlapping collider into separate lists by tag, layer,
 * side and line of sight, and OnTriggerExit removes it again. Once per frame, Update prunes dead
 * entries, counts down the lifetime and the interval, breaks scene items and runs the events on
 * the nearest qualifying targets. Init must run before Start and resets every setting, so the
 * spawner fills in the lifetime, limits and events afterwards. DestoryArea ends the area by
 * handing it back to SkillAreaPoolManager or by destroying it.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// The lists are the only state shared between the trigger callbacks and Update. Every list
    /// filled in OnTriggerStay is checked with Contains before adding, so repeated calls for one
    /// collider keep a single entry.
    /// </summary>
    public class AreaDetectionCtr : MonoBehaviour
    {
        /// <summary>
        /// Hostile characters that passed the side and line-of-sight checks; read only when
        /// m_IsFriendlyEvent is false.
        /// </summary>
        private List<UnityEngine.GameObject> m_InAreaChar = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Same-side characters, plus the owners of same-side boss parts; read only when
        /// m_IsFriendlyEvent is true.
        /// </summary>
        private List<UnityEngine.GameObject> m_InAreaFriendlyChar = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Layer 12 parts whose owning character is on another side. It is filled only for hostile
        /// areas and merged with the chosen characters before the final cap.
        /// </summary>
        private List<UnityEngine.GameObject> m_InAreaBossPart = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Layer 13 objects with a BreakItemCtr whose name passed the m_SceneBreakID check; Update
        /// explodes them.
        /// </summary>
        private List<UnityEngine.GameObject> m_InAreaItem = new List<UnityEngine.GameObject>();
        /// <summary>
        /// BreakObject components on layer 13, gathered only while m_SceneBreakID is nonzero and
        /// the owner is the current player.
        /// </summary>
        private List<BreakObject> m_InAreaBreakObject = new List<BreakObject>();
        /// <summary>
        /// Any layer 14 object other than the owner, with no side or line-of-sight check; passed to
        /// SkillEventsAct.DeadBodyExecuteEvent.
        /// </summary>
        private List<UnityEngine.GameObject> m_InAreaDeadBody = new List<UnityEngine.GameObject>();

        //已经触发过Break的BreakItem
        private List<BreakItemCtr> HaveTriggeredBreakItem = new List<BreakItemCtr>();

        //2019.10New - 记录这个区域内所有触发过的对象，方便做区域退出时的处理
        private List<UnityEngine.GameObject> m_AllTriggeredObjs = new List<UnityEngine.GameObject>();

        public UnityEngine.GameObject m_Father = null;        //该区域的所有者
        /// <summary>
        /// Counts down by Time.deltaTime. Starting at 0.02 delays the first firing by about that
        /// long, and each firing that finds targets reloads it from m_EffInterval.
        /// </summary>
        private float m_LastEffInterval = 0.02f;               //距离上次事件触发的间隔

        /// <summary>
        /// Cached by Init from m_Father. OnTriggerStay reads the owner's side through it and skips
        /// every character while it is null.
        /// </summary>
        CharCtr m_FatherCharCtr = null;
        CharSkillCtr m_FatherSkillCtr = null;

        /// <summary>
        /// Number of ticks that found characters or boss parts; once it reaches m_EffCountLimit,
        /// Update stops firing.
        /// </summary>
        private int m_CurEffCount;
        /// <summary>
        /// Seconds left, reduced by scaled Time.deltaTime on each unpaused frame; at or below zero,
        /// Update calls DestoryArea.
        /// </summary>
        public float m_LifeTime;
        public int m_EffCountLimit;
        /// <summary>
        /// Seconds between firings, copied into m_LastEffInterval after each tick that had targets.
        /// </summary>
        public float m_EffInterval;
        /// <summary>
        /// Only switches the update mode of the child Animators in Start; the countdowns in Update
        /// always use Time.deltaTime.
        /// </summary>
        public bool m_UnscaledTime;
        /// <summary>
        /// When nonzero, enables collecting BreakObjects and sets the upper bound on the number in
        /// a BreakItem name; when zero, break items are shaken instead.
        /// </summary>
        public int m_SceneBreakID;
        private float m_CurrentFrameCount;
        /// <summary>
        /// Makes DestoryArea destroy the parent as well, and makes Update end the area as soon as
        /// the count limit is reached instead of waiting for m_LifeTime.
        /// </summary>
        public bool m_IsDestroyParent;
        public bool m_IsFriendlyEvent;
        /// <summary>
        /// Keeps only targets whose base Animator layer is in the Knockdown or FloatKnockdownEnd
        /// state at firing time.
        /// </summary>
        public bool m_IsKnockDownEvent;
        /// <summary>
        /// For friendly events, adds the owner itself to the targets after the nearest-first cap.
        /// </summary>
        public bool m_IsContainsSelfByFriendly;
        /// <summary>
        /// Skips the mirror raycasts but keeps the obstacle raycast.
        /// </summary>
        public bool m_IsIgnoreMirror;
        /// <summary>
        /// Applied as the local rotation in Start, before any detaching.
        /// </summary>
        public Vector3 OldEuler;
        /// <summary>
        /// Decides whether DestoryArea hands the area back to SkillAreaPoolManager or destroys it.
        /// </summary>
        public bool CreateFromPool;
        /// <summary>
        /// Owner's name, kept for the log in OnTriggerExit, which can run after the owner object is
        /// gone.
        /// </summary>
        public string initName;
        public float LeftLength;
        public float RightLength;
        /// <summary>
        /// Filters out targets already recorded in m_AllTriggeredObjs. Since that list is cleared
        /// only in Init, each object is hit by at most one tick.
        /// </summary>
        public bool m_IsOneObjTriggerOnce;
        /// <summary>
        /// Set by Init; when true, Start detaches the area from its parent.
        /// </summary>
        private bool NeedRemoveParent;

        /// <summary>
        /// Events run on each firing. Index 0 supplies the SkillID for the area check in Update and
        /// for the mirror check, so the list must not be empty by then.
        /// </summary>
        public List<SkillEventAnalysisInfo> m_FullEventInfoList = new List<SkillEventAnalysisInfo>();

        /// <summary>
        /// Update can raise it back to int.MaxValue when Status.IsInvalidForAllEnemyInArea holds
        /// for the owner and the first event's skill.
        /// </summary>
        public int m_TriggerCountLimit = int.MaxValue;       //技能生效的对象数量限制
        public bool m_NeedRayJudge = true;              //本次是否需要射线判断角色是否可被生效。目前用来实现镜子机制

        /// <summary>
        /// Runs once after Init, so all settings are already in place when the rotation and
        /// Animators are configured.
        /// </summary>
        private void Start()
        {
            // m_Father stays null when Init was never called or threw, or reads as null when the
            // owner was destroyed since; either way the area is removed at once.
            if (m_Father == null)
            {
                DestoryArea();
                return;
            }
            gameObject.transform.localEulerAngles = OldEuler;
            //如果技能范围是需要无视时间大小，则强制动画片必须是无视时间大小的
            foreach (Animator animator in GetComponentsInChildren<Animator>())
            {
                if (m_UnscaledTime)
                {
                    animator.updateMode = UnityEngine.AnimatorUpdateMode.UnscaledTime;

                }
                else
                {
                    animator.updateMode = UnityEngine.AnimatorUpdateMode.Normal;
                }
            }
            // SetParent(null) keeps the world transform by default, so the rotation just set
            // relative to the old parent survives the detach.
            if (NeedRemoveParent)
            {
                transform.SetParent(null);
            }
        }   
        /// <summary>
        /// One firing cycle per frame: prune, lifetime, gating, break items, target choice, events,
        /// bookkeeping. Pruning comes first because the Count checks and the distance sorts below
        /// read the lists.
        /// </summary>
        private void Update()
        {
            // The pause flag freezes everything, including the lifetime and interval countdowns.
            if (LGame.IsStop)
            {
                return;
            }
            m_CurrentFrameCount += 1;
            m_LifeTime -= Time.deltaTime;
            m_LastEffInterval -= Time.deltaTime;

            // Dead entries are gathered first and removed in a second loop; removing while
            // indexing forward would skip the element after each removal. Only the list for the
            // current mode is pruned.
            ArrayList m_DeadObj = new ArrayList();
            //把已经死亡的怪去除, 需要处理i的值
            if (m_IsFriendlyEvent)
            {
                for (int i = 0; i < m_InAreaFriendlyChar.Count; i++)
                {
                    if (m_InAreaFriendlyChar[i] == null)
                    {
                        m_DeadObj.Add(m_InAreaFriendlyChar[i]);
                    }
                }
                for (int i = 0; i < m_DeadObj.Count; i++)
                {
                    m_InAreaFriendlyChar.Remove(m_DeadObj[i] as UnityEngine.GameObject);
                }
            }
            else
            {
                // Hostile entries are also dropped when their Collider is missing or disabled, not
                // only when the object is destroyed.
                for (int i = 0; i < m_InAreaChar.Count; i++)
                {
                    if (m_InAreaChar[i] == null || m_InAreaChar[i].GetComponent<Collider>() == null 
                        || !m_InAreaChar[i].GetComponent<Collider>().enabled)
                    {
                        m_DeadObj.Add(m_InAreaChar[i]);
                    }
                }
                for (int i = 0; i < m_DeadObj.Count; i++)
                {
                    m_InAreaChar.Remove(m_DeadObj[i] as UnityEngine.GameObject);
                }
            }

            //如果生效时间为 0 ，则直接消失
            if (m_LifeTime <= 0)
            {
                // DestoryArea does not end this call, so the rest of Update still runs this frame.
                DestoryArea();
            }

            //如果生效次数结束了，则失效
            if (m_CurEffCount >= m_EffCountLimit)
            {
                // Once the count is used up, the area only prunes each frame until m_LifeTime runs
                // out, unless m_IsDestroyParent has already ended it.
                return;
            }
            //如果距离上次事件触发的间隔不到，也不发动
            if (m_LastEffInterval > 0)
            {
                // The interval is reloaded only when needTrigger is true. A tick without targets
                // leaves it at or below zero, so the check repeats every frame. Example:
                // m_EffInterval 0.5 with targets always present gives firings at about 0.02 s,
                // 0.52 s, 1.02 s and so on.
                return;
            }
            // Break items and break objects are handled before the target choice, and they never
            // count as a firing.
            if (m_InAreaItem.Count > 0)
            {
                for (int i = 0; i < m_InAreaItem.Count; i++)
                {
                    UnityEngine.GameObject thisObj = m_InAreaItem[i];
                    try
                    {
                        // A destroyed item makes GetComponent throw; the catch turns that into a
                        // skip.
                        BreakItemCtr breakItem = thisObj.GetComponent<BreakItemCtr>();
                        // HaveTriggeredBreakItem is cleared only in Init, so an item explodes once
                        // per area even if it leaves and re-enters.
                        if(HaveTriggeredBreakItem.Contains(breakItem))
                        {
                            continue;
                        }
                        HaveTriggeredBreakItem.Add(breakItem);
                        breakItem.ExplodeBreak(m_Father, this.gameObject);

                        // After a break, the owner's touch-wall flag is cleared.
                        if (m_Father.GetComponent<CharCtr>() != null)
                        {
                            m_Father.GetComponent<CharCtr>().GetCharStateParams().m_IsTouchWall = false;
                        }
                    }
                    catch
                    {
                        //防止BreakItem物体被意外破坏了
                        continue;
                    }
                }
            }
            if (m_InAreaBreakObject.Count > 0)
            {
                for (int i = 0; i < m_InAreaBreakObject.Count; i++)
                {
                    // Each BreakObject is listed once while it stays in range; ExplodeBreak
                    // ignores one already broken.
                    m_InAreaBreakObject[i].ExplodeBreak(m_Father, this.gameObject);
                }
            }

            if (Status.IsInvalidForAllEnemyInArea(m_Father, m_FullEventInfoList[0].SkillID))
            {
                m_TriggerCountLimit = int.MaxValue;
            }

            //区域中的敌对对象选择
            List<UnityEngine.GameObject> RealObjList = new List<UnityEngine.GameObject>();
            if (m_IsFriendlyEvent)
            {
                if (m_InAreaFriendlyChar.Count > 0)
                {
                    // Sorted nearest to the owner first, then Take caps the list at
                    // m_TriggerCountLimit. Example: with a limit of 2 and allies at 1, 3 and 6 m,
                    // the allies at 1 and 3 m remain.
                    RealObjList = m_InAreaFriendlyChar.OrderBy(character => Vector3.Distance(m_Father.transform.position, character.transform.position)).Take(m_TriggerCountLimit).ToList();
                }
                // The owner is added after Take, so the list can exceed the cap by one. In the
                // example above, the re-cap below keeps the owner (at distance 0) and the ally at
                // 1 m.
                if(m_IsContainsSelfByFriendly)
                {
                    if(!RealObjList.Contains(m_Father))
                    {
                        RealObjList.Add(m_Father);
                    }
                }
            }
            else
            {
                if (m_InAreaChar.Count > 0)
                {
                    RealObjList = m_InAreaChar.OrderBy(character => Vector3.Distance(m_Father.transform.position, character.transform.position)).Take(m_TriggerCountLimit).ToList();
                }
               
            }
            if(m_IsKnockDownEvent)
            {
                List<UnityEngine.GameObject> RealList = new List<UnityEngine.GameObject>();
                RealList.AddRange(RealObjList);
                for (int i = 0; i < RealObjList.Count; i++)
                {
                    // Each target must have an Animator; its layer 0 state is read. Entries are
                    // removed from the copy RealList, so the loop over RealObjList is not
                    // disturbed.
                    AnimatorStateInfo stateInfo = RealObjList[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                    if (!stateInfo.IsName("Knockdown") && !stateInfo.IsName("FloatKnockdownEnd"))
                    {
                        RealList.Remove(RealObjList[i]);
                    }
                }
                RealObjList = RealList;
            }
            // Set whenever characters or boss parts were present. This is true even if the owner's
            // skill has ended or the once-only filter left nobody, so such a tick still uses up a
            // count and reloads the interval.
            bool needTrigger = false;
            if (RealObjList.Count > 0 || m_InAreaBossPart.Count > 0)
            {
                List<GameObject> envelopedSceneObjList = new List<GameObject>();
                if (RealObjList.Count > 0)
                {
                    envelopedSceneObjList.AddRange(RealObjList);
                }
                if (m_InAreaBossPart.Count > 0)
                {
                    envelopedSceneObjList.AddRange(m_InAreaBossPart);
                }
                //选择最近的对象
                if (envelopedSceneObjList.Count > 0)
                {
                    // Where(target => target) drops destroyed objects via Unity's bool conversion, then
                    // re-sorts and re-caps the merged characters and boss parts. Example: cap 3,
                    // four characters and two parts in range gives the three nearest of all six.
                    envelopedSceneObjList = envelopedSceneObjList.Where(target => target).OrderBy(target => Vector3.Distance(m_Father.transform.position, target.transform.position)).Take(m_TriggerCountLimit).ToList();
                }
                // Snapshot taken before any event adds to m_AllTriggeredObjs, so the once-only
                // filter judges every event against the same earlier state.
                List<GameObject> triggeredBefore = new List<GameObject>(m_AllTriggeredObjs);

                //触发事件
                m_FullEventInfoList.ForEach(eventInfo => {

                    // Events run only while the owner still has a CharCtr and its skill has not
                    // reached its end status.
                    if (m_Father != null && m_Father.GetComponent<CharCtr>() != null)
                    {
                        if (!m_Father.GetComponent<CharCtr>().GetCharStateParams().m_EndSkillStatus)
                        {
                            //如果是只会触发一次的范围检测，则对已经触发过得对象在过滤一次
                            if (m_IsOneObjTriggerOnce)
                            {
                                // Filtering uses the objects recorded before this tick, so every
                                // event in m_FullEventInfoList reaches the same new targets.
                                envelopedSceneObjList = envelopedSceneObjList.Where(target => !triggeredBefore.Contains(target)).ToList();
                            }
                            //记录所有触发的对象
                            m_AllTriggeredObjs.AddRange(envelopedSceneObjList);
                            // Called even with an empty list when the once-only filter removed
                            // every target.
                            SkillEventsAct.ExecuteEvent(eventInfo, envelopedSceneObjList, m_Father, this);
                        }
                    }
                });
                //完成了伤害的检测
                needTrigger = true;
            }
            //处理生命值除外的部分
            if (m_InAreaDeadBody.Count > 0)
            {
                // Dead-body handling neither sets needTrigger nor checks the owner's skill state.
                // While no living target is found, it runs on every unpaused frame, and with
                // m_IsOneObjTriggerOnce the filter empties the list after the first pass.
                List<GameObject> deadTriggeredBefore = new List<GameObject>(m_AllTriggeredObjs);
                //触发事件
                m_FullEventInfoList.ForEach(eventInfo => {
                    //如果是只会触发一次的范围检测，则对已经触发过得对象在过滤一次
                    if (m_IsOneObjTriggerOnce)
                    {
                        // Same narrowing as for characters, but m_InAreaDeadBody itself
                        // is replaced, so filtered corpses stay out of the list until they exit
                        // and re-enter.
                        m_InAreaDeadBody = m_InAreaDeadBody.Where(deadBody => !deadTriggeredBefore.Contains(deadBody)).ToList();
                    }
                    //记录所有触发的对象
                    m_AllTriggeredObjs.AddRange(m_InAreaDeadBody);
                    //执行对尸体的操作
                    SkillEventsAct.DeadBodyExecuteEvent(eventInfo, m_Father, m_InAreaDeadBody);
                });
            }

            //最后确定下是否需要结束掉这个区域
            if (!needTrigger)
            {
                // No living target means no count is used and the interval is not reloaded, so the
                // next frame tries again.
                return;
            }
            m_CurEffCount++;
            // Reloads the countdown. A zero m_EffInterval lets the area fire again on the next
            // frame.
            m_LastEffInterval = (float)m_EffInterval;

            //如果壳子不消失，则确定是否需要壳子立刻消失
            if (m_CurEffCount >= m_EffCountLimit && m_IsDestroyParent)
            {
                // Only with m_IsDestroyParent does reaching the limit end the area early;
                // otherwise it lingers until m_LifeTime runs out.
                DestoryArea();
            }
        }

        /// <summary>
        /// Binds the area to its owner and resets every setting. The caller sets lifetime, limits,
        /// flags and events afterwards; a m_LifeTime left at 0 ends the area on its first unpaused
        /// Update.
        /// </summary>
        public void Init(UnityEngine.GameObject Father, bool needRemoveParent = false)
        {
            //所有权
            CharCtr ownerCharCtr = null;
            CharSkillCtr ownerSkillCtr = null;
            // The catch runs only when GetComponent throws, as with a null Father, and then
            // returns before anything is reset. An owner lacking the components is accepted, with
            // null controllers.
            try
            {
                ownerCharCtr = Father.GetComponent<CharCtr>();
                ownerSkillCtr = Father.GetComponent<CharSkillCtr>();
            }
            catch
            {
                if (Father != null)
                {
                    UnityEngine.Debug.Log("Can not find CharCtr or CharSkillCtr in GameObject: " + Father.name);
                }
                else
                {
                    UnityEngine.Debug.Log("Can not find CharCtr or CharSkillCtr in GameObject");
                }
                return;
            }
            // Kept separately from m_Father so that later logs can still name the owner.
            initName = Father.name;
            m_Father = Father;
            m_FatherCharCtr = ownerCharCtr;
            m_FatherSkillCtr = ownerSkillCtr;

            NeedRemoveParent = needRemoveParent;

            //基本数据
            m_InAreaChar.Clear();
            m_InAreaFriendlyChar.Clear();
            m_InAreaBossPart.Clear();
            m_InAreaItem.Clear();
            m_InAreaBreakObject.Clear();
            m_InAreaDeadBody.Clear();
            HaveTriggeredBreakItem.Clear();
            m_AllTriggeredObjs.Clear();
            m_LastEffInterval = 0.02f;
            m_CurEffCount = 0;
            m_CurrentFrameCount = 0;
            m_IsDestroyParent = false;
            m_LifeTime = 0;
            m_EffCountLimit = 0;
            m_EffInterval = 0;
            m_UnscaledTime = false;
            m_FullEventInfoList.Clear();
            m_SceneBreakID = 0;
            m_IsDestroyParent = false;
            // int.MaxValue means no cap on the number of targets until the caller lowers it.
            m_TriggerCountLimit = int.MaxValue;
            m_NeedRayJudge = true;
            m_IsFriendlyEvent = false;
            m_IsKnockDownEvent = false;
            m_IsContainsSelfByFriendly = false;
            m_IsIgnoreMirror = false;
            OldEuler = Vector3.zero;
            CreateFromPool = false;
            LeftLength = 0;
            RightLength = 0;
            m_IsOneObjTriggerOnce = false;
    }
    /*功能：碰撞检测
 * 备注：如果要使用Trigger事件，需要使碰撞体的一个组件为isTrigger狀态。
 */
    public void OnTriggerStay(Collider other)
        {
            // Called for each overlapping collider on every physics step. Triggers during a pause
            // are ignored, so objects are picked up only once play resumes.
            if (LGame.IsStop)
            {
                return;
            }

            int ColLayer = other.gameObject.layer;
            string ColTag = other.gameObject.tag;
            string ColName = other.gameObject.name;
            //需要额外处理的
            if (ColName == "LandingTrigger1" || ColName == "LandingTrigger2" || ColName.Contains("ClimbTrigger")
                || ColName == "CharColliderTriggerCtr")
            {
                // Helper triggers with these names are skipped, so they never enter any list.
                return;
            }
            if (ColTag == "NPC" || ColTag == "Player")
            {
                // Characters count only with an NPC or Player tag on layer 8.
                if (ColLayer == 8)   //CharLayer
                {
                    //碰撞对象只要带有CharCtr即可
                    CharCtr otherCharCtr = other.gameObject.GetComponent<CharCtr>();
                    // Both CharCtr and CharInstanceModel are required, because the side checks
                    // below read the model.
                    if (otherCharCtr == null || other.gameObject.GetComponent<CharInstanceModel>() == null)
                    {
                        UnityEngine.Debug.Log("name :" + other.gameObject.name);
                        return;
                    }
                    //如果对方已经处于死亡状态，那么跳过此次触发
                    if (otherCharCtr.IsInDeading)
                    {
                        return;
                    }
                    //添加抓取角色的技能范围检测
                    GameObject[] charObjs = new GameObject[] { other.gameObject,null };
                    // A character being grasped by this one is tested too, so one overlap can list
                    // both the grasper and its target.
                    if (other.gameObject.GetComponent<CharCtr>().GraspTheCastTarget != null)
                    {
                        charObjs[1] = other.gameObject.GetComponent<CharCtr>().GraspTheCastTarget;
                    }
                    for (int j = 0; j < charObjs.Length; j++)
                    {
                        if (charObjs[j] == null) continue; 
                        // Entries without a roleEntity are skipped, because its MainBodyCanBeHit
                        // flag gates hostile hits.
                        if (charObjs[j].GetComponent<CharCtr>().roleEntity == null) continue;
                        //碰撞对象没有勾选区域检测就不触发
                        if (!m_IsFriendlyEvent && !charObjs[j].GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit)
                        {
                            continue;
                        }


                        if (m_IsFriendlyEvent)
                        {
                            if (m_InAreaFriendlyChar.Contains(charObjs[j]))
                            {
                                continue;
                            }
                            // The owner is never listed here; m_IsContainsSelfByFriendly adds it
                            // in Update instead.
                            if (charObjs[j] == m_Father)
                            {
                                continue;
                            }
                            CharInstanceModel targetModel = charObjs[j].GetComponent<CharInstanceModel>();
                            if (m_FatherCharCtr == null || m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>() == null)
                            {
                                continue;
                            }
                            // Friendly targets need the same side as the owner, and neither side
                            // may be NonStandPoint.
                            if (m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum != targetModel.RoleStatus.SideNum)
                            {
                                continue;
                            }
                            if (m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum == CampType.NonStandPoint
                             || targetModel.RoleStatus.SideNum == CampType.NonStandPoint)
                            {
                                continue;
                            }
                            m_InAreaFriendlyChar.Add(charObjs[j]);
                        }
                        else
                        {
                            if (m_InAreaChar.Contains(charObjs[j]))
                            {
                                continue;
                            }
                            if (charObjs[j] == m_Father)
                            {
                                continue;
                            }
                            CharInstanceModel targetModel = charObjs[j].GetComponent<CharInstanceModel>();
                            if (m_FatherCharCtr == null || m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>() == null)
                            {
                                continue;
                            }
                            // Hostile targets need a different side, and neither side may be
                            // NonStandPoint.
                            if (m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum == targetModel.RoleStatus.SideNum)
                            {
                                continue;
                            }
                            if (m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum == CampType.NonStandPoint
                                || targetModel.RoleStatus.SideNum == CampType.NonStandPoint)
                            {
                                continue;
                            }
                            //这里可以添加镜子的特效，已经不是直接添加Area了
                            if (!m_NeedRayJudge)
                            {
                                // With ray judging off, a hostile target is listed as soon as it
                                // passes the side checks.
                                m_InAreaChar.Add(charObjs[j]);
                                continue;
                            }
                            // The ray starts at the owner's collider centre, or at the parent's
                            // when the parent has a GameObjectBase, and ends at the target's
                            // centre, so only geometry between them counts.
                            Vector3 StartPoint = GetColliderMiddle(m_Father);
                            if(this.transform.parent != null)
                            {
                                if(this.transform.parent.GetComponent<GameObjectBase>())
                                {
                                    StartPoint = GetColliderMiddle(this.transform.parent.gameObject);
                                }
                            }
                            Vector3 EndPoint = GetColliderMiddle(charObjs[j]);
                            Vector3 Direction = Vector3.Normalize(EndPoint - StartPoint);
                            float distance = Vector3.Distance(EndPoint, StartPoint);

                            RaycastHit blockHit;
                            Ray ray = new Ray();
                            ray.origin = StartPoint;
                            ray.direction = Direction;
                            bool hitMirrorBeforeEntityBody = false;
                            if (!m_IsIgnoreMirror)
                            {
                                //只有玩家打玩家，或者玩家打npc才可反射
                                if (m_Father.gameObject.tag == "Player")
                                {
                                    // For a Player owner, any hit on layer 26 blocks the target. A
                                    // layer 25 hit blocks only when it is a mirror that reacts to
                                    // this skill.
                                    hitMirrorBeforeEntityBody = Physics.Raycast(ray, out blockHit, distance, (1 << 26));
                                    RaycastHit mirrorHit;
                                    if (!hitMirrorBeforeEntityBody && Physics.Raycast(ray, out mirrorHit, distance, (1 << 25)))
                                    {
                                        //表明命中了其他对象，在判断是否是镜子
                                        if (mirrorHit.collider.gameObject.GetComponent<ObstacleBaseOnSideCtr>()!=null &&
                                            mirrorHit.collider.gameObject.GetComponent<ObstacleBaseOnSideCtr>().IsMirror() &&
                                           mirrorHit.collider.gameObject.GetComponent<ObstacleBaseOnSideCtr>().IsTriggerSkill(m_FullEventInfoList[0].SkillID))
                                        {
                                            hitMirrorBeforeEntityBody = true;
                                        }
                                    }
                                }
                                else if (m_Father.gameObject.tag == "NPC")
                                {
                                    //npc打人，没法反射
                                    hitMirrorBeforeEntityBody = Physics.Raycast(ray, out blockHit, distance, (1 << 25));
                                }
                            }

                            if (!hitMirrorBeforeEntityBody)
                            {
                                RaycastHit obstacleHit;
                                // Any collider on layers 0, 12, 13, 15 or 19 within the distance
                                // blocks the target.
                                bool hitObstacleBeforeEntityBody = Physics.Raycast(ray, out obstacleHit, distance, (1 << 0) + (1 << 12) + (1 << 13) + (1 << 15) + (1 << 19));

                                Debug.DrawLine(StartPoint, EndPoint);

                                // A rejected target is not stored, so the next OnTriggerStay tests
                                // it again and adds it once the view clears. A listed target keeps
                                // its place until it exits or is pruned.
                                if (!hitObstacleBeforeEntityBody)
                                {
                                    m_InAreaChar.Add(charObjs[j]);
                                    continue;
                                }
                            }
                        }
                        
                    }
                }
            }


            //其他类型的,包括BossPart，道具
            if (ColLayer == 14)
            {
                // Dead bodies need only the layer and must not be the owner.
                if (!m_InAreaDeadBody.Contains(other.gameObject))
                {
                    if (other.gameObject != m_Father)
                    {
                        m_InAreaDeadBody.Add(other.gameObject);
                    }
                }
                   
            }
            if (ColLayer == 12)
            {
                CharPartCtr charPart = other.gameObject.GetComponent <CharPartCtr>();
                if (!m_InAreaBossPart.Contains(other.gameObject))
                {
                    // The first alternative (no CharPartCtr) has no owning character to compare
                    // sides with, so it adds nothing.
                    if ((charPart == null && other.gameObject != this.m_Father && m_Father.layer != 12) ||
                        (charPart != null && charPart.CharObj != m_Father))
                    {
                        // The side checks below run only when the part has a CharPartCtr whose
                        // character has a CharInstanceModel.
                        CharInstanceModel partOwnerModel = charPart != null ? charPart.CharObj.GetComponent<CharInstanceModel>() : null;
                        if (partOwnerModel != null && m_FatherCharCtr != null && m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>() != null)
                        {
                            //敌对的不触发
                            if ((m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum != CampType.NonStandPoint && partOwnerModel.RoleStatus.SideNum != CampType.NonStandPoint))
                            {
                                // Hostile areas list the part object itself, so a boss part is
                                // targeted separately from its character.
                                if (!m_IsFriendlyEvent && m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum != partOwnerModel.RoleStatus.SideNum)
                                {
                                    m_InAreaBossPart.Add(other.gameObject);
                                }
                                else if (m_IsFriendlyEvent && m_FatherCharCtr.gameObject.GetComponent<CharInstanceModel>().RoleStatus.SideNum == partOwnerModel.RoleStatus.SideNum)
                                {
                                    // Friendly areas list the part's owning character instead of
                                    // the part.
                                    if (!m_InAreaFriendlyChar.Contains(charPart.CharObj))
                                        m_InAreaFriendlyChar.Add(charPart.CharObj);
                                }
                            }
                        }
                    }
                }
            }
            //检测场景物件，这里没用射线做二次检测了，所以可能会穿透建筑攻击到物资
            if (ColLayer == 13 && m_Father == LPlayerStatus.GetCurrentPlayer())
            {
                // BreakObjects need a nonzero m_SceneBreakID and are kept once in the list.
                if (other.gameObject.GetComponent<BreakObject>() != null && m_SceneBreakID != 0
                    && !m_InAreaBreakObject.Contains(other.gameObject.GetComponent<BreakObject>()))
                {
                    m_InAreaBreakObject.Add(other.gameObject.GetComponent<BreakObject>());
                }

                // IsBreakItem is false exactly when a BreakItemCtr is present, and only such
                // objects continue.
                bool IsBreakItem = true;
                if (other.gameObject.GetComponent<BreakItemCtr>() != null)
                {
                    IsBreakItem = false;
                }
                if (!m_InAreaItem.Contains(other.gameObject) &&
                    !IsBreakItem)
                {
                    if (m_SceneBreakID != 0)
                    {
                        // The name is split on underscores. Example: with m_SceneBreakID 5,
                        // BreakItem_3 passes because 3 <= 5, while BreakItem_7 does not.
                        string[] nameParts = (other.gameObject.name.Split('_'));
                        bool IsAdd = false;
                        try
                        {
                            if (Utility.ToInt(nameParts[1]) <= m_SceneBreakID && nameParts[0] == "BreakItem")
                            {
                                IsAdd = true;
                            }
                        }
                        catch
                        {
                            // Any exception, such as a name without an underscore (index 1 out of
                            // range), leaves the item out.
                            IsAdd = false;
                        }
                        if (IsAdd)
                        {
                            m_InAreaItem.Add(other.gameObject);
                        }
                        
                    }
                    else if (m_FullEventInfoList.Any(eventInfo => eventInfo.EventName == ParmaEventType.HPChange.ToString()))
                    {
                        // With m_SceneBreakID zero, an area carrying an HPChange event shakes each
                        // item once, recorded in the same set that limits explosions.
                        BreakItemCtr breakItem = other.gameObject.GetComponent<BreakItemCtr>();
                        if (!HaveTriggeredBreakItem.Contains(breakItem))
                        {
                            HaveTriggeredBreakItem.Add(breakItem);
                            breakItem.SetShake();
                        }
                        
                    }
                }
            }
        }


        //退出后移除目标对象
        public void OnTriggerExit(Collider other)
        {
            // Exits during a pause are dropped; such objects stay listed until pruning removes
            // them or the area ends.
            if (LGame.IsStop)
            {
                return;
            }

            int ColLayer = other.gameObject.layer;
            string ColTag = other.gameObject.tag;
            string ColName = other.gameObject.name;


            if (ColTag == "NPC" || ColTag == "Player")
            {
                if (ColLayer == 8)
                {
                    GameObject[] charObjs = new GameObject[] { other.gameObject, null };
                    // Unlike OnTriggerStay, this checks for CharCtr itself and has no name or side
                    // filter. Any listed entry matching the collider, or its grasped target, is
                    // removed.
                    if (other.gameObject.GetComponent<CharCtr>() != null && other.gameObject.GetComponent<CharCtr>().GraspTheCastTarget != null)
                    {
                        charObjs[1] = other.gameObject.GetComponent<CharCtr>().GraspTheCastTarget;
                    }
                    for (int j = 0; j < charObjs.Length; j++)
                    {
                        if (charObjs[j] == null) continue;
                        if (m_IsFriendlyEvent)
                        {
                            if (!m_InAreaFriendlyChar.Contains(charObjs[j]))
                            {
                                continue;
                            }
                            if (charObjs[j] == m_Father)
                            {
                                continue;
                            }
                            // The grasped target leaves together with its grasper; if it is still
                            // inside, a later OnTriggerStay can list it again.
                            m_InAreaFriendlyChar.Remove(charObjs[j]);
                        }
                        else
                        {
                            if (!m_InAreaChar.Contains(charObjs[j]))
                            {
                                continue;
                            }
                            if (charObjs[j] == m_Father)
                            {
                                continue;
                            }
                            m_InAreaChar.Remove(charObjs[j]);
                        }
                        
                    }
                }
            }
            if (ColLayer == 12)
            {
                try
                {
                    // Parts stay listed when the owner itself is on layer 12. If the owner object
                    // is gone, reading its layer throws and the catch logs the stored name.
                    if (m_InAreaBossPart.Contains(other.gameObject) && m_Father.layer != 12)
                    {
                        m_InAreaBossPart.Remove(other.gameObject);
                    }
                }
                catch
                {
                    Debug.Log("error:" + this.name + "  father name:" + initName);
                }
                   
            }
            if (ColLayer == 13 )
            {
                BreakObject breakObject = other.gameObject.GetComponent<BreakObject>();
                if (breakObject != null)
                {
                    // BreakObject removal needs no Contains check, since List.Remove of an absent
                    // item just returns false.
                    m_InAreaBreakObject.Remove(breakObject);
                }
                if (m_InAreaItem.Contains(other.gameObject))
                {
                    m_InAreaItem.Remove(other.gameObject);
                }
            }
            if (ColLayer == 14 )
            {
                if (m_InAreaDeadBody.Contains(other.gameObject))
                {
                    m_InAreaDeadBody.Remove(other.gameObject);
                }
            }
        }

        //获取对象的模型中心，没有模型的情况下直接使用
        public static Vector3 GetColliderMiddle(GameObject obj)
        {
            // Falls back to the transform position when the object has no Collider.
            Collider objCollider = obj.GetComponent<Collider>();
            if (objCollider != null)
            {
                return objCollider.bounds.center;
            }
            return obj.transform.position;
        }


        /// <summary>
        /// Returns the target's collider centre, or Vector3.zero when the target has no Collider,
        /// unlike GetColliderMiddle.
        /// </summary>
        public static Vector3 GetRealColliderMiddle(GameObject Launcher, GameObject target)
        {
            Collider targetCollider = target.GetComponent<Collider>();
            if (targetCollider != null)
            {
                return targetCollider.bounds.center;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Owner set by Init, or null if Init never bound one.
        /// </summary>
        public GameObject GetFather()
        {
            return m_Father;
        }

        //销毁区域
        public void DestoryArea()
        {
            //对于壳子，如果存在消失的话，就直接销毁
            if (m_IsDestroyParent && transform.parent != null && transform.parent.gameObject != SkillAreaPoolManager.GetPoolManager())
            {
                // The parent is destroyed only when m_IsDestroyParent is set and the parent is not
                // the pool manager's object, so an area sitting under the pool never destroys the
                // pool.
                Utility.Destroy(transform.parent.gameObject);
            }
            //如果是从对象池申请的则解除Active后还给对象池
            if (CreateFromPool)
            {
                // Pooled areas go back to SkillAreaPoolManager; Init then resets their state on
                // reuse.
                SkillAreaPoolManager.Destroy(gameObject.transform);

            }
            else //如果是直接动态创建的这里直接销毁对象
            {
                // Areas not taken from the pool are destroyed outright.
                Utility.Destroy(this.gameObject);
            }
        }

       
    }
}
