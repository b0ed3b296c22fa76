/*
 * Makes an NPC patrol in one of two modes. When PointList has points, CanAction and Action take
 * the next target from a working copy that also holds the born position. Points come in list order
 * when InOrderOf is set and at random otherwise, and the action ends each time a point is reached.
 * When PointList is empty, the NPC wanders for a random span between MinLastTime and MaxLastTime.
 * It walks one unit ahead along x and turns around at walls or drops, and TrunLastTime spaces out
 * these checks. Vector3.zero serves as the marker for "no point".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    ///     巡逻动作
    /// </summary>
    public class NPCWalkGuardAction : NPCAction
    {
        //是否有序
        public bool InOrderOf = false;

        //巡逻点设置
        public List<Vector3> PointList = new List<Vector3>();

        //行走方式
        public MoveType MoveType = MoveType.Walk;

        //当前巡逻点
        public Vector3 CurrentPoint = Vector3.zero;

        //巡逻时间上限
        public float MaxLastTime = 6.0f;
        //巡逻时间下限
        public float MinLastTime = 3.0f;

        //巡逻时检测时间
        private float TrunLastTime = 0;

        /// <summary>
        /// Points still to visit in this cycle. When it is empty it is refilled from PointList plus
        /// the born position.
        /// </summary>
        private List<Vector3> CurrentPointList = new List<Vector3>();

        public NPCWalkGuardAction(GameObject self) : base(self)
        {
            Type = NPCActionType.WalkGuard;
            ExcuteLevel = NPCActionExcuteLevel.Normal;
        }

        public override void Init()
        {
            base.Init();
        }

        public override bool CanAction()
        {
            //没有巡逻点
            if (PointList.Count == 0)
            {
                // With no points, CanAction succeeds every time and sets the wander duration.
                CurrentLastTime = Random.Range(MinLastTime, MaxLastTime);
                return true;
            }

            var point = FindNextPoint();
            // FindNextPoint returns zero when every candidate has already been reached.
            if (point == Vector3.zero)
            {
                return false;
            }

            // In ordered mode, FindNextPoint has already removed this point from the working list,
            // so each successful CanAction moves the cycle forward.
            CurrentPoint = point;
            return true;
        }

        public override void Action(IMNPC npcModel)
        {
            //有巡逻点
            if (PointList.Count > 0)
            {
                // This covers an Action call without a prior successful CanAction, since EndAction
                // resets CurrentPoint to zero.
                if (CurrentPoint == Vector3.zero)
                {
                    CurrentPoint = FindNextPoint();
                }

                base.Action(npcModel);

                // Reaching the point ends the action; the next point is chosen by a later
                // CanAction.
                if (!IsMoveTo(CurrentPoint))
                {
                    MoveTo(CurrentPoint, MoveType);
                }
                else
                {
                    //当前巡逻点巡逻完毕
                    EndAction();
                }
            }
            else
            {
                base.Action(npcModel);
                //巡逻时间到期
                if (CurrentLastTime <= 0)
                {
                    //巡逻完毕
                    EndAction();
                }
                else
                {
                    var charCtr = Self.GetComponent<CharCtr>();

                    // False only when the front check finds a cliff and no wall is touched.
                    var isFront = charCtr.FrontIsNotCliff() || charCtr.GetCharStateParams().m_IsTouchWall;

                    // Turning and setting a new target happen only once this has run out, and it
                    // starts at 0, so the first wander tick acts at once. A turn is needed when a
                    // wall is touched without touching a character, or when a drop lies ahead
                    // while m_FloatPara is 0 and m_LandingTriggerState is set.
                    TrunLastTime -= Time.deltaTime;
                    //检测需要转身时 将目标点设在前方1米上
                    if (TrunLastTime <= 0)
                    {
                        //是否需要转身
                        if ((charCtr.GetCharStateParams().m_IsTouchWall && !charCtr.GetCharStateParams().m_IsTouchChar) || (
                            !isFront &&
                            charCtr.GetCharStateParams().m_FloatPara == 0 &&
                            charCtr.GetCharStateParams().m_LandingTriggerState))
                        {
                            //身后也是墙或悬崖时，延长检测间隔
                            if (charCtr.BackIsWallOrCliff())
                            {
                                // If the side behind is also a wall or cliff, the next check waits
                                // 2 seconds instead of 0.02, so an NPC blocked on both sides turns
                                // at most once every 2 seconds.
                                TrunLastTime = 2.0f;
                            }
                            else
                            {
                                TrunLastTime = 0.02f;
                            }

                            //转身
                            charCtr.GetCharStateParams().m_ForbidChangeForwardTime = 0.0f;
                            charCtr.SetCharForword(!charCtr.GetCharStateParams().IsCharForword);
                            SelfAICtrNPCData.CurrentLookAt = null;
                        }
                        //设置目标
                        else
                        {
                            // The target is one unit ahead in the facing direction, with z set to
                            // 0. TrunLastTime is not reset on this path, so a new target is set on
                            // every tick until a turn is needed.
                            if (charCtr.GetCharStateParams().IsCharForword)
                            {
                                CurrentPoint = new Vector3(Self.transform.position.x + 1.0f, Self.transform.position.y, 0);
                            }
                            else
                            {
                                CurrentPoint = new Vector3(Self.transform.position.x - 1.0f, Self.transform.position.y, 0);
                            }
                            MoveTo(CurrentPoint, MoveType);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// On a refill, the born position is added only if it is not already among the points.
        /// </summary>
        private Vector3 FindNextPoint()
        {
            //重置巡逻点
            if (CurrentPointList.Count == 0)
            {
                CurrentPointList = new List<Vector3>(PointList);
                //加上出生点
                var bornPos = SelfAICtrNPCData.BornPosition;
                if (!CurrentPointList.Any(c => c == bornPos))
                {
                    CurrentPointList.Add(bornPos);
                }
            }

            //有序
            if (InOrderOf)
            {
                // Leading points that are already reached are dropped. For example, a list
                // [A,B,born] with the NPC standing on A yields B and leaves [born].
                while (CurrentPointList.Count > 0 && IsMoveTo(CurrentPointList[0]))
                {
                    //首个点已经到达，则删除
                    CurrentPointList.RemoveAt(0);
                }
                if (CurrentPointList.Count == 0)
                {
                    return Vector3.zero;
                }
                //循环取点
                var point = CurrentPointList[0];
                CurrentPointList.Remove(point);
                return point;
            }

            //随机
            var vector3List = new List<Vector3>();
            foreach (var point in CurrentPointList)
            {
                if (!IsMoveTo(point))
                {
                    vector3List.Add(point);
                }
            }
            if (vector3List.Count == 0)
            {
                return Vector3.zero;
            }
            var index = Random.Range(0, vector3List.Count);
            return vector3List[index];
        }

        public override void EndAction()
        {
            // Resetting CurrentPoint to zero makes a later Action pick a fresh point if CanAction
            // was skipped.
            CurrentPoint = Vector3.zero;
            SelfAICtrNPCData.CurrentLookAt = null;
            base.EndAction();
        }
    }
}
