/*
 * Sends an NPC to a free bed within LineOfSight and lays it down for LayLastTime seconds. After a
 * normal end, the action is blocked for ActionIdleLastTime seconds. CanAction checks that cooldown
 * and FindTarget. Action walks to the bed, claims it through BedObj.IsBeTaken on arrival, plays
 * the begin motion and then keeps the loop motion going until the lay timer runs out. EndAction
 * frees the bed only when the end motion has completed. BreakAction frees it at that point too, or
 * at once when no lying motion plays, so either method may take several calls. LayBedObj links the
 * calls so the same bed is used until it is released.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Model.Logic
{
    public class NPCLayDownAction : NPCAction
    {
        //初始躺下持续时间
        public float LayLastTime = 3.0f;
        //视野范围
        public float LineOfSight = 5.0f;
        //行为完成后，休息时间
        public float ActionIdleLastTime = 30.0f;

        //是否躺下
        private bool IsLayDown = false;
        //床
        private GameObject LayBedObj = null;

        //躺下计时
        private float CurrentLayTime = 0;
        //行为间隔
        private float CurrentIdleLastTime = 0;

        public NPCLayDownAction(GameObject self)
            : base(self)
        {
            MotionName = "NPCLayDown";
            Type = NPCActionType.LayDown;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }
        public override void Init()
        {
            base.Init();
            IsLayDown = false;

            LayBedObj = null;
            // Init refills the lay timer but leaves CurrentIdleLastTime as it is, so a cooldown
            // started by EndAction carries over.
            CurrentLayTime = LayLastTime;
        }

        public override void UpdateAction()
        {
            // The cooldown drops by the frame time on each call and may go below zero; CanAction
            // treats any value up to zero as ready.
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
            // FindTarget returns the held bed first, so once a bed is claimed this stays true even
            // if the NPC is outside LineOfSight.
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
            // The target uses the bed's x and z with the NPC's own y, so the bed's height is not
            // part of the target.
            Vector3 targetPosition = new Vector3(obj.transform.position.x, Self.transform.position.y, obj.transform.position.z);
            base.Action(npcModel);
            if (!IsMoveTo(targetPosition))
            {
                //移动
                MoveTo(targetPosition, MoveType.Walk);
            }
            else
            {
                //躺下
                if (!IsLayDown)
                {
                    // A bed is claimed only on arrival, so until then another NPC can still be
                    // given the same free bed by FindTarget.
                    LayBedObj = obj;
                    obj.GetComponent<BedObj>().IsBeTaken = true;
                    // The NPC looks at a point one unit along the bed's local right axis.
                    SelfAICtrNPCData.CurrentLookAt = obj.transform.position + obj.transform.right;
                    SelfAICtr.ForcePlayMotion(MotionNameBegin, NPCAnimatorState.NPCLayDownBegin);
                    IsLayDown = true;
                }

                //计时结束后离开床
                CurrentLayTime -= Time.deltaTime;
                // The timer counts down only after arrival, so with LayLastTime 3 the NPC lies for
                // about 3 seconds. EndAction may return without ending, so this branch calls it
                // again on later ticks until the end motion completes.
                if (CurrentLayTime <= 0)
                {
                    EndAction();
                    return;
                }

                Animator anim = SelfAICtr.GetComponent<Animator>();
                if (anim != null)
                {
                    AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
                    // In any animator state other than begin or end, including the loop state
                    // itself, the loop motion is forced on every tick; after the begin clip, the
                    // loop takes over.
                    if (!info.IsName(MotionNameBegin) && !info.IsName(MotionNameEnd))
                    {
                        SelfAICtr.ForcePlayMotion(MotionName, NPCAnimatorState.NPCLayDownBegin);
                    }
                }
            }
        }

        public override void BreakAction()
        {
            // If neither the loop nor the end motion is playing, it breaks at once, releasing
            // any bed already claimed.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                if (LayBedObj != null)
                {
                    LayBedObj.GetComponent<BedObj>().IsBeTaken = false;
                    LayBedObj = null;
                }
                IsLayDown = false;
                State = NPCActionState.Break;
                return;
            }
            // Otherwise the end motion is requested, and the bed is freed only once that motion
            // has completed. State stays unchanged until then, so BreakAction must be called
            // again.
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCLayDownEnd);
            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                LayBedObj.GetComponent<BedObj>().IsBeTaken = false;
                IsLayDown = false;
                State = NPCActionState.Break;
            }
        }

        public override void EndAction()
        {
            // This returns without ending while only the begin motion, or no lying motion, plays.
            // Action keeps calling on later ticks.
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                return;
            }
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCLayDownEnd);
            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                LayBedObj.GetComponent<BedObj>().IsBeTaken = false;
                IsLayDown = false;
                // After the base end, the cooldown is set and the NPC is sent walking to its born
                // position. LayBedObj is cleared last so the next attempt searches again.
                base.EndAction();

                //进入行为限制时间
                CurrentIdleLastTime = ActionIdleLastTime;
                //重置目标点
                SelfAICtrNPCData.SetWalkTo(SelfAICtrNPCData.BornPosition, MoveType.Walk);
                LayBedObj = null;
            }
        }

        /// <summary>
        /// Returns the held bed if there is one. Otherwise it returns the first free bed of the
        /// current gate within LineOfSight, in list order rather than nearest first, or null if no
        /// bed qualifies.
        /// </summary>
        public GameObject FindTarget()
        {
            //已经存在目标
            if (LayBedObj != null)
            {
                return LayBedObj;
            }

            //寻找床
            foreach (BedObj bed in LMapStatus.GetCurrentGateController().GateBeds)
            {
                if (!bed.IsBeTaken && Vector3.Distance(Self.transform.position, bed.transform.position) <= LineOfSight)
                {
                    return bed.gameObject;
                }
            }
            return null;
        }

    }
}
