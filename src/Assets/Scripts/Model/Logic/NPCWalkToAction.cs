/*
 * Walks an NPC to a one-off TargetPoint set by outside code and checks whether it gets stuck,
 * working with the return-to-born flags in the shared NPC data. Action samples the position every
 * 3 seconds. If the NPC moved less than 0.3 units since the last sample, it gives up, clears
 * IsBackToBorn and sets CanNotBackToBorn. On arrival it ends the action. It restores HP if the
 * point was the born position and the previous action was a fight. EndAction clears the target, so
 * CanAction stays false until a new target is set.
 */
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class NPCWalkToAction : NPCAction
    {
        // 目标点
        public Vector3? TargetPoint;

        //行走方式
        public MoveType MoveType;

        // 卡顿座标
        private Vector3? PrePosition;

        /// <summary>
        /// Seconds until the next position sample. It starts at 3 and EndAction does not reset it.
        /// </summary>
        private float PrePositionTime = 3;

        public NPCWalkToAction(GameObject self) : base(self)
        {
            MotionName = "NPCWalk";
            Type = NPCActionType.WalkTo;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
        }

        public override bool CanAction()
        {
            if (TargetPoint == null)
            {
                return false;
            }

            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            // This is cleared on each call, so the block set after getting stuck lasts only until
            // this action runs again.
            SelfAICtrNPCData.CanNotBackToBorn = false;
            if (TargetPoint == null)
            {
                EndAction();
                SelfAICtrNPCData.IsBackToBorn = false;
                return;
            }

            base.Action(npcModel);

            //检测卡顿
            if (PrePositionTime <= 0)
            {
                // PrePosition is null on the first check after EndAction, so a new walk only
                // records a sample there. At 1 unit per second, the NPC covers about 3 units
                // between samples, well over 0.3.
                if (PrePosition != null &&
                    Vector3.Distance(SelfAICtr.gameObject.transform.position, PrePosition.Value) < 0.3f)
                {
                    EndAction();
                    SelfAICtrNPCData.IsBackToBorn = false;
                    //禁止回出生点
                    SelfAICtrNPCData.CanNotBackToBorn = true;
                    return;
                }

                PrePositionTime = 3;
                PrePosition = SelfAICtr.gameObject.transform.position;
            }
            else
            {
                PrePositionTime -= Time.deltaTime;
            }

            if (!IsMoveTo(TargetPoint.Value))
            {
                MoveTo(TargetPoint.Value, MoveType);
            }
            else
            {
                if (SelfAICtrNPCData.IsBackToBorn)
                {
                    SelfAICtrNPCData.IsBackToBorn = false;
                }

                // The target is copied because EndAction sets TargetPoint to null before the HP
                // check.
                Vector3? reachedPoint = TargetPoint;
                EndAction();
                //回出生点后，恢复hp
                if (reachedPoint == SelfAICtrNPCData.BornPosition && SelfAICtrNPCData.PreviousAction.Type == NPCActionType.Fight)
                {
                    CharInstanceModel npcModel2 = Self.GetComponent<CharInstanceModel>(); //获取NPC数据
                    if (npcModel2 != null)
                    {
                        LPlayerStatus.RestoreHP(npcModel2.RoleStatus.RoleID);
                    }
                }
            }
        }

        public override void BreakAction()
        {
            // While the NPC is returning to its born position, BreakAction leaves the walk
            // running.
            if (SelfAICtrNPCData.IsBackToBorn)
            {
                return;
            }

            base.BreakAction();
        }

        public override void EndAction()
        {
            TargetPoint = null;
            PrePosition = null;
            SelfAICtrNPCData.CurrentLookAt = null;
            //播放默认状态
            SelfAICtrNPCData.NPCAnimatorState = NPCAnimatorState.Unknown;
            base.EndAction();
        }
    }
}
