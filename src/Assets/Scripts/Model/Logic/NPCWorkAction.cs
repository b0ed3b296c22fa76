/*
 * Moves an NPC to WorkPosition, plays the work begin motion and lets the work loop run for a
 * random span between MinLastTime and MaxLastTime. The span is drawn again on arrival, so the
 * timer holds a value drawn at that point. EndAction and BreakAction wait for the end motion to
 * complete before finishing, which may take several calls.
 */
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    ///     劳动动作
    /// </summary>
    public class NPCWorkAction : NPCAction
    {
        //工作计时
        public float MaxLastTime = 6.0f;

        public float MinLastTime = 3.0f;

        //是否在工作
        private bool IsWorking;

        //工作地点
        public Vector3 WorkPosition = Vector3.zero;

        public NPCWorkAction(GameObject self) : base(self)
        {
            MotionName = "NPCWork";
            Type = NPCActionType.Work;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
            IsWorking = false;
            CurrentLastTime = Random.Range(MinLastTime, MaxLastTime);
        }

        public override bool CanAction()
        {
            // There is no condition here, so this action is available on every check.
            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            base.Action(npcModel);

            if (!IsMoveTo(WorkPosition))
            {
                //移动
                MoveTo(WorkPosition, MoveType.Walk);
            }
            else
            {
                if (!IsWorking)
                {
                    // The duration is drawn again so that it is taken when the NPC arrives; the
                    // value from Init only applies during the walk.
                    CurrentLastTime = Random.Range(MinLastTime, MaxLastTime);
                    SelfAICtr.ForcePlayMotion(MotionNameBegin, NPCAnimatorState.NPCWorkBegin);
                    IsWorking = true;
                }
                else
                {
                    //计时完毕
                    if (CurrentLastTime <= 0)
                    {
                        EndAction();
                        return;
                    }

                    // The work restarts from the begin motion when neither the begin nor the loop
                    // motion is playing, such as after another motion took over.
                    if (!SelfAICtr.IsMotionPlay(MotionNameBegin) && !SelfAICtr.IsMotionPlay(MotionName))
                    {
                        SelfAICtr.ForcePlayMotion(MotionNameBegin, NPCAnimatorState.NPCWorkBegin);
                    }
                }
            }
        }

        public override void BreakAction()
        {
            //等待动作播放完毕
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                // With neither the loop nor the end motion playing there is nothing to close, so
                // the break takes effect at once.
                State = NPCActionState.Break;
                return;
            }
            // Otherwise the end motion is requested, and State becomes Break only after it has
            // completed.
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCWorkEnd);

            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                IsWorking = false;
                State = NPCActionState.Break;
            }
        }

        public override void EndAction()
        {
            //等待动作播放完毕
            if (!SelfAICtr.IsMotionPlay(MotionName) && !SelfAICtr.IsMotionPlay(MotionNameEnd))
            {
                // With the begin motion gone too, nothing leads to the end motion, so work ends now.
                if (!SelfAICtr.IsMotionPlay(MotionNameBegin))
                {
                    IsWorking = false;
                    base.EndAction();
                }
                return;
            }

            // The loop or end motion is playing, so the end motion is played and the action
            // finishes once it completes. Action calls this again on each tick after the timer
            // runs out.
            SelfAICtr.PlayMotion(NPCAnimatorState.NPCWorkEnd);

            if (SelfAICtr.IsMotionComplated(MotionNameEnd))
            {
                IsWorking = false;

                base.EndAction();
            }
        }
    }
}
