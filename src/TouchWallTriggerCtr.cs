/*
 * Tracks what a character's trigger volume touches and writes it into the parent CharCtr. The
 * tracked states are wall contact, mirror-wall contact and its surface type, a nearby MoveBoxObj,
 * and contact with another character. The trigger callbacks stamp Time.frameCount whenever a
 * contact is seen, and Update clears each state once its stamp is older than its frame limit (30,
 * 10, 2, 2 and 3 frames), so states also clear when no exit event arrives. SetTouchWall and
 * TouchMriiorWall are the shared writers. SetTouchWall also drives the TouchWall animator bool and
 * can end an air skill, and TouchMriiorWall switches the player's collider friction to hold it on
 * a mirror wall.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using UnityEngine;


public class TouchWallTriggerCtr : MonoBehaviour
{
    /// <summary>
    /// Colliders on this layer clear wall contact on both enter and exit.
    /// </summary>
    private const int CancelTouchWallLayer = 22;

    /// <summary>
    /// True once the current wall contact has recorded the climb direction. Any SetTouchWall(false)
    /// and leaving a wall clear it.
    /// </summary>
    private bool m_WallJumpTriggerState = false;
    /// <summary>
    /// Frame of the last SetTouchWall(true). Update clears a wall contact whose stamp is more than
    /// 30 frames old.
    /// </summary>
    private float m_LastColliderFrameCount = 0;

    private void Start()
    {
        // Only a parent tagged as the player moves this trigger to LayerType.PlayerTouchWall; any
        // other parent leaves the layer unchanged.
        if (transform.parent.gameObject.tag.CompareTo(AgentType.CharTag.Player) == 0)
        {
            gameObject.layer = (int)LayerType.PlayerTouchWall;
        }
    }

    /// <summary>
    /// The parent's CharCtr, looked up lazily in Update. Every trigger callback ignores contacts
    /// until it is found.
    /// </summary>
    CharCtr charCtr;
    private int LastMoveBoxEnterFrame = 0;
    private float LastTouchSmallThingFrame = 0; 
    private float LastColliderMriiorWallFrame = 0;
    private bool InTouchMriiorWall = false;

    void Update()
    {
        //停止状态，则不处理
        if (LGame.IsStop)
            return;

        if (!charCtr)
            charCtr = transform.parent.gameObject.GetComponent<CharCtr>();

        if (this.charCtr == null)
        {
            return;
        }

        // Pushes the wall-jump flag to the character every frame.
        charCtr.SetCWallJumpTriggerState(m_WallJumpTriggerState);
         
        //如果距离最后一帧触碰已经差了大于30帧还没有变更为False，则肯定为假的了
        if (Time.frameCount - m_LastColliderFrameCount > 30 && charCtr.GetCharStateParams().m_IsTouchWall)
        {
            SetTouchWall(charCtr, false, false);
        }

        //如果离最后移动盒子超过10帧，则当前角色不是靠着移动盒子
        if (Time.frameCount - LastMoveBoxEnterFrame > 10 && charCtr.NearMoveBox != null)
        {
            charCtr.NearMoveBox = null;
            charCtr.GetCharStateParams().SetMoving(MoveType.None);
        }

        //如果离上次触碰到小型物体超过2帧，则认为不再触碰了
        //触碰到的小型物体，包括箭头，可压缩物体等
        if (Time.frameCount - LastTouchSmallThingFrame > 2)
        {
            SetTouchWall(charCtr, false, false);
            charCtr.m_IsTouchWallCancelMove = false;
        }

        //如果距离最后一帧触碰已经差了大于2帧还没有变更为False，则肯定为假的了
        if (Time.frameCount - LastColliderMriiorWallFrame > 2)
        { 
            TouchMriiorWall(charCtr, false);
        }

        //如果距离最后一帧触碰已经差了大于3帧还没有变更为False，则肯定为假的了
        if (Time.frameCount - m_LastCrashToNpcFrameCount > 3)
        {
            charCtr.IsCrashToNpc = false;
        }
    }
     

    void OnTriggerEnter(Collider collider)
    {
        //停止状态，则不处理
        if (LGame.IsStop)
            return;

        if (this.charCtr == null)
        {
            return;
        }


        if (collider.gameObject.layer == CancelTouchWallLayer)
        {
            SetTouchWall(charCtr, false, false);
            charCtr.m_IsTouchWallCancelMove = false;
        }

        //Default层代表静态物体,ater代表此准静态物体
        if (collider.gameObject.layer == (int)LayerType.Ladder || collider.gameObject.layer == (int)LayerType.Default)
        {
            if (charCtr.name == LPlayerStatus.CurrentPlayer)
            {
                charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Rock;
                if (collider.gameObject.tag == AgentType.MirrorWall.RockLadder)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Rock;
                }
                if (collider.gameObject.tag == AgentType.MirrorWall.MetalLadder)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Metal;
                }
                if (collider.gameObject.tag == AgentType.MirrorWall.WoodLadder)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Wood;
                }

                Sound.PlaySoundEffect("@JumpFromWall", charCtr.gameObject);
            }

            TouchMriiorWall(charCtr, true, collider.gameObject);

            SetTouchWall(charCtr, true, false);
        }
    }

    private float m_LastCrashToNpcFrameCount = 0;
    void OnTriggerStay(Collider collider)
    {
        //停止状态，则不处理
        if (LGame.IsStop)
            return;

        if (this.charCtr == null)
        {
            return;
        }

        // A move box in reach is the character's NearMoveBox until the stamp is 10 frames old (Update).
        if (collider.gameObject.GetComponent<MoveBoxObj>() != null)
        {
            LastMoveBoxEnterFrame = Time.frameCount;
            charCtr.NearMoveBox = collider.gameObject;
        }

        if (collider.gameObject.layer == (int)LayerType.SkillObstacle)
        {
            SkillObstacleCtr so = collider.GetComponent<SkillObstacleCtr>();

            //如果自身不是发射该技能的主人，所属技能的拥有者是玩家，则进行忽略碰撞操作
            if (so && this.charCtr.gameObject != so.GetFather() && so.GetFather().tag.CompareTo(AgentType.CharTag.Player) == 0 && Mathf.Abs(collider.transform.position.x - charCtr.gameObject.transform.position.x) < 0.5f)
            {
                Utility.PhysicsIgnoreCollosion(collider.gameObject, this.charCtr.gameObject);
            }
        }

        //Default层代表静态物体, 并且没有和移动平台碰撞  Rock 标识可压缩物体
        //增加和可忽略的物体碰撞体进行碰撞
        if ((collider.gameObject.layer == (int)LayerType.Default && !collider.gameObject.GetComponent<MovePlatform>() && !collider.gameObject.GetComponent<IgnoreTouchWall>())
            || collider.gameObject.layer == (int)LayerType.Bump || collider.gameObject.layer == (int)LayerType.Ladder)
        {
            // A BreakItemCtr marked IsIgnoreCharCollider ends the whole callback, which also skips
            // the character check at the end.
            if (collider.gameObject.layer == (int)LayerType.Bump && collider.GetComponent<BreakItemCtr>() != null && collider.GetComponent<BreakItemCtr>().IsIgnoreCharCollider)
            {
                return;
            }

            if (collider.gameObject.layer == (int)LayerType.Ladder || collider.gameObject.layer == (int)LayerType.Default)
            {
                if (collider.gameObject.tag.CompareTo(AgentType.MirrorWall.RockLadder) == 0)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Rock;
                }
                if (collider.gameObject.tag.CompareTo(AgentType.MirrorWall.MetalLadder) == 0)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Metal;
                }
                if (collider.gameObject.tag.CompareTo(AgentType.MirrorWall.WoodLadder) == 0)
                {
                    charCtr.CurrentMirrorWallType = AgentType.PlayerMirrorWall.Wood;
                }

                TouchMriiorWall(charCtr, true, collider.gameObject);
            }

            // When m_FloatPara equals 1, m_TouchWallType becomes 2 for ladders and 1 for
            // default-layer walls, and Bump colliders set nothing in this branch. Every other
            // value takes the plain wall contact below.
            if (charCtr.GetCharStateParams().m_FloatPara == 1)
            {
                if (collider.gameObject.layer == (int)LayerType.Ladder || collider.gameObject.layer == (int)LayerType.Default)
                {
                    if (collider.gameObject.layer == (int)LayerType.Ladder)
                    {
                        charCtr.GetCharStateParams().m_TouchWallType = 2;
                    }
                    else
                    {
                        charCtr.GetCharStateParams().m_TouchWallType = 1;
                    }

                    // Records the facing direction only on the first stay of a contact, because
                    // the flag stays true until contact is cleared.
                    if (!m_WallJumpTriggerState)
                    {
                        charCtr.SetLastClimbTriggerDir(charCtr.GetCharStateParams().IsCharForword);
                        m_WallJumpTriggerState = true;
                    }

                    SetTouchWall(charCtr, true, false);
                    LastTouchSmallThingFrame = Time.frameCount;
                    charCtr.ani.SetInteger("TouchWallJumpTimes", charCtr.GetCharStateParams().m_JumpTimes);
                }
            }
            else
            {
                SetTouchWall(charCtr, true, false);
                LastTouchSmallThingFrame = Time.frameCount;
            }
        }

        if (collider.gameObject.layer == (int)LayerType.Player)
        {
            CharCtr otherCharCtr = collider.gameObject.GetComponent<CharCtr>();
            // Both characters need IgnoreCharColliderLastTime at or below zero to count as
            // touching.
            if (otherCharCtr && charCtr.IgnoreCharColliderLastTime <= 0 && otherCharCtr.IgnoreCharColliderLastTime <= 0)
            {
                charCtr.IsCrashToNpc = true;
                charCtr.CrashToNpcObj = collider.gameObject;
                m_LastCrashToNpcFrameCount = Time.frameCount;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        //停止状态，则不处理
        if (LGame.IsStop)
            return;

        if (this.charCtr == null)
        {
            return;
        }

        if (collider.gameObject.layer == (int)LayerType.Platform)
        {
            SetTouchWall(charCtr, false, false);
            charCtr.ani.SetInteger("TouchWallJumpTimes", 0);
        }

        if (collider.gameObject.layer == CancelTouchWallLayer)
        {
            SetTouchWall(charCtr, false, false);
            charCtr.ani.SetInteger("TouchWallJumpTimes", 0);
        }

        // Operator precedence groups this as (Default and no MovePlatform) or Bump or Ladder.
        if (collider.gameObject.layer == (int)LayerType.Default && collider.gameObject.GetComponent<MovePlatform>() == null ||
            collider.gameObject.layer == (int)LayerType.Bump || collider.gameObject.layer == (int)LayerType.Ladder)
        {
            m_WallJumpTriggerState = false;
            SetTouchWall(charCtr, false, false);
            TouchMriiorWall(charCtr, false);
            charCtr.ani.SetInteger("TouchWallJumpTimes", 0);
        }

        //还原碰撞
        if (collider.gameObject.layer == (int)LayerType.SkillObstacle && collider.GetComponent<SkillObstacleCtr>() != null
            && this.charCtr.gameObject != collider.GetComponent<SkillObstacleCtr>().GetFather())
        {
            Utility.PhysicsIgnoreCollosion(collider.gameObject, this.charCtr.gameObject, false);
        }
    }

    /// <summary>
    /// Writes the wall and character contact flags and the TouchWall animator bool. A true isTouch
    /// stamps the frame, and a false one clears the wall-jump flag. Every call in this class passes
    /// isTouchChar as false.
    /// </summary>
    private void SetTouchWall(CharCtr ctr, bool isTouch, bool isTouchChar)
    {
        if (isTouch)
        {
            m_LastColliderFrameCount = Time.frameCount;
        }
        else
        {
            m_WallJumpTriggerState = false;
        }

        // Acts only on the change from not touching to touching during a skill. An air skill with
        // IsTouchWallToEnd then ends through skillCtr.OnSkillEnds.
        if (!ctr.GetCharStateParams().m_IsTouchWall && isTouch && ctr.GetCharStateParams().m_InSkill)
        {
            ESkills skill = LObjectIndex.GetSkillByClipName(ctr.GetCurrentPlayingAnimationClip());
            if (skill != null && skill.CastingRange == SpaceRange.Air && skill.IsTouchWallToEnd)
            {
                ctr.skillCtr.OnSkillEnds(null);
            }
        }

        ctr.GetCharStateParams().m_IsTouchWall = isTouch;
        ctr.GetCharStateParams().m_IsTouchChar = isTouchChar;

        if (ctr.ani)
        {
            ctr.ani.SetBool("TouchWall", ctr.GetCharStateParams().m_IsTouchWall);
        }
    }

    //是否是镜面可攀爬的墙壁
    private void TouchMriiorWall(CharCtr ctr, bool isTouch, GameObject touchObj = null)
    {
        if (isTouch)
        {
            LastColliderMriiorWallFrame = Time.frameCount;
        }

        // Because touchObj defaults to null, a false call also clears TouchWallObj.
        ctr.TouchWallObj = touchObj;
        ctr.IsTouchMriiorWall = isTouch;

        //如果是主角物体操作
        if (ctr.gameObject == LPlayerStatus.GetCurrentPlayer())
        {
            // Sticking to a mirror wall needs the IsOpenMirror upgrade above level 0, no climbing,
            // and the key for the facing direction held down. The player then gets friction 10
            // with Maximum combine and zero velocity; every other case falls through to friction 0
            // with Minimum combine.
            if (isTouch && LUpgradeFunctional.GetFuncationalCurLevelByID((int)EFunctionalType.IsOpenMirror) > 0)
            {
                if (!ctr.GetCharStateParams().m_InClimbing)
                {
                    //按向右则增加向右的摩擦力
                    if ((ctr.GetCharStateParams().IsCharForword && InputManager.HaveInput(InputCode.Right, KeyPressType.Press))
                        || (!ctr.GetCharStateParams().IsCharForword && InputManager.HaveInput(InputCode.Left, KeyPressType.Press)))
                    {
                        foreach (Collider charCollider in ctr.charColliders)
                        {
                            // Collider.material returns a per-collider instance, so the friction
                            // change stays on this character's colliders.
                            PhysicMaterial physicsMaterial = charCollider.material;
                            physicsMaterial.dynamicFriction = 10f;
                            physicsMaterial.staticFriction = 10f;
                            physicsMaterial.frictionCombine = PhysicMaterialCombine.Maximum;
                        }

                        ctr.body.velocity = Vector3.zero;
                        InTouchMriiorWall = true;
                        ctr.InAdsorptionWall = true;
                        return;
                    }
                }
            }

            foreach (Collider charCollider in ctr.charColliders)
            {
                PhysicMaterial physicsMaterial = charCollider.material;
                physicsMaterial.dynamicFriction = 0;
                physicsMaterial.staticFriction = 0;
                physicsMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
            }

            InTouchMriiorWall = false;
            ctr.InAdsorptionWall = false;
        }
    }
}
