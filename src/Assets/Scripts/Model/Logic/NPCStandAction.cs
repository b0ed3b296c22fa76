/*
 * Keeps an NPC idle by playing the stand motions in MotionList in random order, with no repeats
 * within a round. Init draws a duration between MinLastTime and MaxLastTime and copies the list.
 * Action calls Leisure, which starts a new motion once the current one has played through and
 * forces the current one back if the animator moved to another state. When a round is used up,
 * PlayMotion ends the action if CurrentLastTime has run out; otherwise it refills the list and
 * goes on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    ///     站立动作
    /// </summary>
    public class NPCStandAction : NPCAction
    {
        /// <summary>
        /// The motion now playing; an empty value means none has been chosen yet.
        /// </summary>
        private string CurrentMotion;
        public float MaxLastTime = 6.0f;
        public float MinLastTime = 3.0f;

        // 站立动作
        public List<string> MotionList = new List<string>();

        /// <summary>
        /// Motions not yet played in this round; PlayMotion removes them one at a time.
        /// </summary>
        private List<string> CurrentMotionList = new List<string>();

        public NPCStandAction(GameObject self) : base(self)
        {
            MotionList.Add("NPCStandBy");
            MotionList.Add("NPCXiuXian1");
            MotionList.Add("NPCXiuXian2");
            Type = NPCActionType.Stand;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
            CurrentMotion = "";
            // The duration is drawn once per Init. CurrentLastTime comes from the base class and
            // is only read in this class.
            CurrentLastTime = Random.Range(MinLastTime, MaxLastTime);
            CurrentMotionList = new List<string>(MotionList);
        }

        public override bool CanAction()
        {
            // Leisure reads the Animator's state, so the action is refused without one.
            if (Self.GetComponent<Animator>() == null)
            {
                return false;
            }

            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            Leisure(npcModel);
        }

        // 休闲
        private void Leisure(IMNPC npcModel)
        {
            //死亡技能
            if (!string.IsNullOrEmpty(Self.GetComponent<CharCtr>().GetCharStateParams().m_DeadSkill))
            {
                // Nothing is played while the character has a death skill set.
                return;
            }

            var animatorInfo = Self.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

            //检测当前动作
            if (string.IsNullOrEmpty(CurrentMotion))
            {
                // With no motion chosen yet, one is picked at once, whatever state the animator
                // is in.
                PlayMotion();
            }
            else
            {
                //动作播放完毕
                if (animatorInfo.IsName(CurrentMotion) && animatorInfo.normalizedTime >= 1.0f)
                {
                    // normalizedTime reaches 1 at the end of one pass of the clip, so a new motion
                    // starts only after a full play.
                    PlayMotion();
                }
                else if (!animatorInfo.IsName(CurrentMotion))
                {
                    // Another state has taken over the animator, so the chosen motion is restarted
                    // rather than a new one picked.
                    SelfAICtr.ForcePlayMotion(CurrentMotion, NPCAnimatorState.NPCStandBy);
                }
            }
        }

        /// <summary>
        ///     播放随机动作
        /// </summary>
        private void PlayMotion()
        {
            if (CurrentMotionList.Count == 0)
            {
                // Time-out is checked only when a round is used up. A limit that passes just after
                // a refill therefore lets a whole round play first, which is up to three clips
                // with the default list.
                if (CurrentLastTime <= 0)
                {
                    EndAction();
                    return;
                }

                CurrentMotion = "";
                CurrentMotionList = new List<string>(MotionList);
            }

            var index = Random.Range(0, CurrentMotionList.Count);
            CurrentMotion = CurrentMotionList[index];
            // Remove deletes the first equal entry, so duplicate names in MotionList each get
            // their own turn.
            CurrentMotionList.Remove(CurrentMotion);
            SelfAICtr.ForcePlayMotion(CurrentMotion, NPCAnimatorState.NPCStandBy);
        }
    }
}
