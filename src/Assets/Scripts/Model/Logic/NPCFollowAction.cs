/*
 * Keeps an NPC near a scene object found by the name in FollowTargetName. CanAction looks the
 * target up on each check and returns true once the NPC is farther away than FollowDistance, or
 * than FightFollowRange while the NPC's current action is a fight. Action looks the target up
 * again and pulls an NPC that is too far away back to FightFollowRange. It then runs to a spot
 * FollowDistance to one side of the target along x. On arrival it restores HP if a
 * CharInstanceModel is present, then ends. TargetObj holds the looked-up object between these
 * calls and SetMaxPosition.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Model.Logic
{
    public class NPCFollowAction : NPCAction
    {
        //跟随对象
        public string FollowTargetName = "";
        //跟随距离阈值
        public float FollowDistance = 2.0f;
        //战斗跟随距离阈值
        public float FightFollowRange = 8.0f;

        //跟随对象
        GameObject TargetObj;

        public NPCFollowAction(GameObject self)
            : base(self)
        {
            Type = NPCActionType.Follow;
            ExcuteLevel = NPCActionExcuteLevel.Enforce2;
        }
        public override void Init()
        {
            base.Init();
        }
        public override bool CanAction()
        {
            //没有跟随对象
            if (string.IsNullOrEmpty(FollowTargetName))
            {
                return false;
            }
            // The lookup happens on every check, so a target that is missing under this name makes
            // CanAction false. The found object is kept in TargetObj for SetMaxPosition.
            TargetObj = GameObject.Find(FollowTargetName);
            if (TargetObj == null)
            {
                return false;
            }
            float distance = FollowDistance;
            if (SelfAICtrNPCData.CurrentAction != null && SelfAICtrNPCData.CurrentAction.Type == NPCActionType.Fight)
            {
                distance = FightFollowRange;
            }
            // This is called before the distance test, so a far NPC is moved first. With the
            // defaults of 2 and 8, an NPC 20 units away is placed at 8 units, which is still over
            // 2, so CanAction returns true.
            SetMaxPosition();
            if (Vector3.Distance(Self.transform.position, TargetObj.transform.position) > distance)
            {
                return true;
            }
            return false;
        }
        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            TargetObj = GameObject.Find(FollowTargetName);
            if (TargetObj == null)
            {
                State = NPCActionState.End;
                return;
            }
            //移动到随从位置
            SetMaxPosition();
            Vector3 targetPosition = Vector3.zero;
            // A yaw from 90 to 270 degrees puts the follow spot on the +x side of the target, and
            // any other yaw puts it on the -x side. For example, a target at x=10 with yaw 180 and
            // FollowDistance 2 gives x=12. Only x shifts; y and z are copied from the target.
            if (TargetObj.transform.localEulerAngles.y >= 90 && TargetObj.transform.localEulerAngles.y <= 270)
            {
                targetPosition = new Vector3(TargetObj.transform.position.x + FollowDistance, TargetObj.transform.position.y, TargetObj.transform.position.z);
            }
            else
            {
                targetPosition = new Vector3(TargetObj.transform.position.x - FollowDistance, TargetObj.transform.position.y, TargetObj.transform.position.z);
            }
            // The follow spot and the NPC's own rotation are written over the model's born values
            // on every call.
            npcModel.BornPosition = targetPosition;
            npcModel.BornRotation = Self.transform.localRotation;
			if (IsMoveTo(targetPosition))
            {
                //到达跟随位置后，恢复hp并退出当前行为
                CharInstanceModel npcModel2 = Self.GetComponent<CharInstanceModel>();//获取NPC数据
                if (npcModel2 != null)
                {
                    LPlayerStatus.RestoreHP(npcModel2.RoleStatus.RoleID);
                }
                EndAction();
			}
            else
            {
                MoveTo(targetPosition, MoveType.Run);
            }
        }

        /// <summary>
        /// Distance is measured in 3D, but the corrected position keeps the NPC's own height. For
        /// example, with the target at the origin, an NPC at (16,0,0) and a range of 8, dis becomes
        /// (8,0,0) and the NPC moves to (8,y,0). TargetObj must already be set by the caller.
        /// </summary>
        public void SetMaxPosition()
        {
            //限制最大追随
            if (Vector3.Distance(Self.transform.position, TargetObj.transform.position) > FightFollowRange)
            {
                Vector3 dis = Self.transform.position - TargetObj.transform.position;
                dis = dis.normalized * FightFollowRange;

                Vector3 p = TargetObj.transform.position + dis;
                Self.transform.position = new Vector3(p.x, Self.transform.position.y, p.z);
            }
        }
    }
}
