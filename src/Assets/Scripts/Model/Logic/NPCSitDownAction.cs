/*
 * Lets an NPC find a free ChairObj within LineOfSight, walk to it, sit for SiteLastTime seconds
 * and get up, once no cooldown is running. SiteChairObj holds the claimed chair, which is marked
 * through IsBeTaken. The chair is freed when the end motion completes in EndAction or BreakAction,
 * or at once in BreakAction if no sitting motion plays. After a normal end, ActionIdleLastTime
 * seconds must pass before CanAction succeeds again, and the NPC is sent walking to its born
 * position.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Model.Logic
{
    public class NPCSitDownAction : NPCAction
    {
        //初始坐下持续时间
        public float SiteLastTime = 10.0f;
        //视野范围
        public float LineOfSight = 5.0f;
        //行为完成后，休息时间
        public float ActionIdleLastTime = 30.0f;

        /// <summary>
        /// True from the moment the chair is claimed until the end motion completes. Action uses it
        /// to claim the chair and start the begin motion only once.
        /// </summary>
        private bool IsSitDown = false;
        /// <summary>
        /// While this is set, FindTarget returns this chair without searching.
        /// </summary>
        private GameObject SiteChairObj = null;

        //坐下计时
        private float CurrentSiteTime = 0;
        //行为间隔
        private float CurrentIdleLastTime = 0;

        public NPCSitDownAction(GameObject self)
            : base(self)
        {
            MotionName = "NPCSitDown";
            Type = NPCActionType.SitDown;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }
        public override void Init()
        {
            base.Init();
            IsSitDown = false;

            SiteChairObj = null;
            // The sit timer is refilled here, but CurrentIdleLastTime is not, so a running
            // cooldown survives Init.
            CurrentSiteTime = SiteLastTime;

        }
        public override void UpdateAction()
        {
            // The cooldown drops by Time.deltaTime on each call and can go negative; CanAction
            // accepts any value up to zero.
            base.UpdateAction();
            //行为限制计时
            CurrentIdleLastTime -= Time.deltaTime;
        }

        public override bool CanAction()
        {
            //行为限制时间未结束
            if (CurrentIdleLastTime > 0)
            {
                return false;
            }
            // Non-null means either the held chair or a free chair in range.
            if (FindTarget() == null)
            {
                return false;
            }
            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            GameObject obj = FindTarget();
            if (obj == null)
            {
                State = NPCActionState.End;
                return;
            }
            // The target is the chair's x and z at the NPC's current height. For example, a chair
            // at (4,1,2) and an NPC at y 0 give (4,0,2).
            Vector3 targetPosition = new Vector3(obj.transform.position.x, Self.transform.position.y, obj.transform.position.z);
            base.Action(npcModel);
            if (!IsMoveTo(targetPosition))
            {
                //移动
                MoveTo(targetPosition, MoveType.Walk);
            }
            else
            {
                //坐下
                if (!IsSitDown)
                {
                    // On the first arrival tick, the chair is stored and marked taken. The NPC
                    // faces a point one unit along the chair's right axis, and the begin motion
                    // starts.
                    SiteChairObj = obj;
                    obj.GetComponent<ChairObj>().IsBeTaken = true;
                    SelfAICtrNPCData.CurrentLookAt = obj.transform.position + obj.transform.right;
                    SelfAICtr.ForcePlayMotion(MotionNameBegin, NPCAnimatorState.NPCSitDownBegin);
                    IsSitDown = true;
                }

                //计时结束后起身
                CurrentSiteTime -= Time.deltaTime;
                // With SiteLastTime 10, this is reached about 10 seconds after arrival. An
                // unfinished EndAction leaves the action running, so it is called again each tick
                // until the end motion completes.
                if (CurrentSiteTime <= 0)
                {
                    EndAction();
                    return;
                }

                Animator anim = SelfAICtr.GetComponent<Animator>();
                if (anim != null)
                {
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                    // In any state other than begin or end, including the loop state, the loop
                    // motion is forced on every tick.
                    if (!info.IsName(MotionNameBegin) && !info.IsName(MotionNameEnd))
                    {
                        SelfAICtr.ForcePlayMotion(MotionName, NPCAnimatorState.NPCSitDownBegin);
                    }
                }
            }
        }
        public override void BreakAction()
        {
            // If neither the loop nor the end motion is playing, it breaks at once, releasing any
            // chair already claimed.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                if (SiteChairObj != null)
                {
                    SiteChairObj.GetComponent<ChairObj>().IsBeTaken = false;
                    SiteChairObj = null;
                }
                IsSitDown = false;
                State = NPCActionState.Break;
                return;
            }
            // Otherwise the end motion is requested, and the chair is freed only when that motion
            // completes. Until then State is not changed.
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCSitDownEnd);
            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                SiteChairObj.GetComponent<ChairObj>().IsBeTaken = false;
                State = NPCActionState.Break;
                IsSitDown = false;
            }
        }

        public override void EndAction()
        {
            // This returns without ending while only the begin motion, or no sitting motion,
            // plays. The next call from Action tries again.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                return;
            }
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCSitDownEnd);
            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                SiteChairObj.GetComponent<ChairObj>().IsBeTaken = false;
                base.EndAction();
                IsSitDown = false;
                //进入行为限制时间
                CurrentIdleLastTime = ActionIdleLastTime;
                //重置目标点
                SelfAICtrNPCData.SetWalkTo(SelfAICtrNPCData.BornPosition, MoveType.Walk);

                // The chair is cleared after the walk back is ordered, so the next attempt
                // searches for a chair again.
                SiteChairObj = null;
            }
        }

        /// <summary>
        /// The search follows the gate's GateChairs order. The first free chair within LineOfSight
        /// is returned, even if a nearer one exists.
        /// </summary>
        public GameObject FindTarget()
        {
            //已经存在目标
            if (SiteChairObj != null)
            {
                return SiteChairObj;
            }

            //寻找椅子
            foreach (ChairObj chair in LMapStatus.GetCurrentGateController().GateChairs)
            {
                //可用位置
                if (!chair.IsBeTaken && Vector3.Distance(Self.transform.position, chair.transform.position) <= LineOfSight)
                {
                    return chair.gameObject;
                }
            }
            return null;
        }
    }
}
