/*
 * Plays a talk motion after outside code sets IsTalk, which CanAction returns as it is. The first
 * Action call after Init starts the motion. It also turns the NPC toward the player unless the NPC
 * is in guide mode or is the current player. Later calls keep forcing the motion until it
 * completes. EndAction then clears IsTalk, so each request produces one talk.
 */
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    ///     聊天动作
    /// </summary>
    public class NPCTalkAction : NPCAction
    {
        public bool IsTalk;

        /// <summary>
        /// Set on the first Action call so the look-at and the three-argument motion start happen
        /// only once per Init.
        /// </summary>
        private bool IsInTalk;

        public NPCTalkAction(GameObject self) : base(self)
        {
            MotionName = "NPCTalk";
            Type = NPCActionType.Talk;
            ExcuteLevel = NPCActionExcuteLevel.Enforce3;
        }

        public override void Init()
        {
            base.Init();
            IsInTalk = false;
        }

        public override bool CanAction()
        {
            return IsTalk;
        }

        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            if (!IsInTalk)
            {
                IsInTalk = true;
                //自己不是教程随从，并且不是玩家
                if (!SelfAICtr.IsGuideMode && Self != LPlayerStatus.GetCurrentPlayer())
                {
                    SelfAICtrNPCData.LookAtPlayer();
                }

                SelfAICtr.ForcePlayMotion(MotionName, NPCAnimatorState.NPCTalk, 0);
            }

            SelfAICtr.ForcePlayMotion(MotionName, NPCAnimatorState.NPCTalk);
            if (SelfAICtr.IsMotionComplated(MotionName))
            {
                EndAction();
            }
        }

        public override void EndAction()
        {
            IsTalk = false;
            base.EndAction();
        }
    }
}
