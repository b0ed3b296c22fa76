/*
 * Keeps a companion object hovering near the current player. Each frame it measures its distance
 * to a point above the player and switches into fast-follow mode when it strays past an outer
 * band. Otherwise it drifts between a low and a high hover height inside the band. Start derives
 * the inner, outer and middle radii from the player's box collider width. Update then adjusts an
 * extra-speed value, turns the direction to TargetPosition into a rigidbody velocity, swings the
 * object toward the player's facing and toggles a light child. PlayMotion and EndMotion drive the
 * Animator, and m_isRunState and m_isLightState make each one-shot clip start only when its state
 * changes.
 */
using Assets.Scripts;
using Assets.Scripts.Model.DAL;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Lemon;
using System;
using System.Linq;
using UnityEngine;
using static UnityEngine.UI.Dropdown;
public class RobotCtr : MonoBehaviour
{
    //控制
    public GameObject SelfObj;
    private GameObject player;
    /// <summary>
    /// Set in Start to half the player's collider width plus 0.3; it defines the low hover band
    /// above the player, and maxRadius (plus 0.8) defines the high band.
    /// </summary>
    public float minRadius;
    public float maxRadius;
    public Vector3 CurrentPosition;
    public Vector3 TargetPosition;
    public bool FastFollow;
    /// <summary>
    /// Base speed that Update always adds to Accelete, so the object still moves at 0.2 after
    /// Accelete has decayed to 0.
    /// </summary>
    private float defaultAcc = 0.2f;
    private float currentAcc;
    /// <summary>
    /// Extra speed on top of defaultAcc; the code keeps it between 0 and 5, raising it by 0.5 per
    /// frame in fast follow and lowering it by 0.3 per frame when idle.
    /// </summary>
    private float Accelete;
    private bool player_forward;
    private float middleRadius;
    /// <summary>
    /// Reset to 0.5 on every frame that triggers fast follow; it counts down only in idle mode, and
    /// RandomPosition runs once it reaches zero.
    /// </summary>
    private float waitTime;
    /// <summary>
    /// Vertical offset added to the player's y; all hover heights and distances are measured from
    /// player y + DeltY.
    /// </summary>
    private float DeltY=1f;
    
    // Use this for initialization
    void Start()
    {
        SelfObj = this.gameObject;
        player = LPlayerStatus.GetCurrentPlayer();
        var characterCollider = player.GetComponent<BoxCollider>();
        //需要一点浮动
        minRadius = characterCollider.size.x * 0.5f + 0.3f;
        maxRadius = characterCollider.size.x * 0.5f + 0.8f;
        middleRadius = (minRadius + maxRadius) / 2;
        CurrentPosition = SelfObj.transform.position;
        // Seeds TargetPosition before the first Update. Start needs GetCurrentPlayer to return an
        // object with a BoxCollider, or these lines throw.
        FollowPlayerPosition();
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is stopped no velocity, facing or light is written this frame.
        if (LGame.IsStop)
        {
            return;
        }
        
        //寻找角色
        player = LPlayerStatus.GetCurrentPlayer();
        if (player == null)
        {
            return;
        }
        //主角位置
        if (player.GetComponent<CharCtr>() != null)
        {
            player_forward = player.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;
        }
        CurrentPosition = SelfObj.transform.position;
        // The vertical gap is taken to the low hover height (player y + DeltY + minRadius), while
        // distance at 66 is taken to player y + DeltY with no radius added.
        var distance_y = Vector3.Distance(new Vector3(0, CurrentPosition.y, 0), new Vector3(0, player.transform.position.y + DeltY +minRadius, 0));//具体的y轴往上的位置
        var distance_x = Vector3.Distance(new Vector3(CurrentPosition.x, 0, 0), new Vector3(player.transform.position.x, 0, 0));
        var distance = Vector3.Distance(CurrentPosition, new Vector3(player.transform.position.x, player.transform.position.y + DeltY , player.transform.position.z));//和主机的实际距离
        // Equals (maxRadius + 1) * √2; with maxRadius 1.3 this is about 3.25.
        var maxCenter = Mathf.Sqrt(Mathf.Pow(maxRadius + 1, 2) * 2);

        // Any one limit is enough. Example: with maxRadius 1.3, a horizontal gap of 2.3 starts
        // fast follow even when the object is at the right height.
        if (distance >= maxCenter || distance_x >= maxRadius + 1 || distance_y > maxRadius)
        {
            FastFollow = true;
            waitTime = 0.5f;
            // The target is recomputed on every out-of-range frame, so it tracks a moving player.
            FollowPlayerPosition();
            //移动的时候，加速
            if (!m_isRunState)
            {
                m_isRunState = true;
                PlayMotion(RobotState.RunState);
            }
        }
        else
        {
            var middleCenter = Mathf.Sqrt(Mathf.Pow(middleRadius, 2) * 2);
            // Reaching this branch already means distance_y <= maxRadius, so the condition holds
            // and fast follow ends as soon as all three limits at 69 are met again.
            if (distance <= middleCenter || distance_x <= middleRadius || distance_y <= maxRadius)
            {
                FastFollow = false;
            }
        }

        //移动自身，最快的加速是5m/s，正常是1m/s
        if (FastFollow)
        {
            float tmpMaxAcc;
            var rigidSpeed = player.GetComponent<Rigidbody>().velocity;
            // The player's horizontal speed, rounded to two decimals through a string round trip,
            // caps Accelete. Example: velocity.x -3.456 gives 3.46.
            tmpMaxAcc = Mathf.Abs(rigidSpeed.x.ToString("F2").ToFloat());
            // Player standing still: speed climbs toward 5 while the object is still far off
            // horizontally or vertically, and otherwise eases down by 0.2 per frame to a floor of
            // 1.
            if (tmpMaxAcc <= 0)
            {
                if (distance_x >= maxRadius + 1 || distance_y > maxRadius)
                {
                    Accelete += 0.5f;
                    Accelete = Mathf.Min(5, Accelete);
                }
                else
                {
                    Accelete -= 0.2f;
                    Accelete = Mathf.Max(1, Accelete);
                }
            }
            else
            {
                // Player moving: if Accelete already exceeds the player's speed, Min drops it to
                // that speed at once instead of easing down.
                Accelete += 0.5f;
                Accelete = Mathf.Min(tmpMaxAcc, Accelete);
            }
        }
        else
        {
            // waitTime is not reset here, so once it is at or below zero RandomPosition runs on
            // every idle frame.
            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                RandomPosition();
            }
            // Idle braking of 0.3 per frame; from 5, Accelete reaches 0 after 17 frames.
            if (Accelete > 0)
            {
                Accelete -= 0.3f;
                Accelete = Mathf.Max(0, Accelete);
            }
            
        }
        // Once extra speed falls to 0.2 or less, the run clip ends; EndMotion returns to the light
        // clip or sets the Animator state to 1.
        if (Accelete <= 0.2f && m_isRunState)
        {
            m_isRunState = false;
            EndMotion();
        }
        
        currentAcc = defaultAcc + Accelete;
        //如果出现没有选中位置，重新跟随主角
        
        if (TargetPosition == Vector3.zero)
        {
            FollowPlayerPosition();
        }
        var inVector = TargetPosition - CurrentPosition;//目标和当前位置的差，效量
        // The speed is always currentAcc whatever the remaining distance. When the object sits
        // exactly on the target, normalized returns zero and the velocity becomes zero.
        var dirVector = inVector.normalized * currentAcc;//计算方向量，即向正确的位置前进的向量

        //计算各分向量
        var xVector = Vector3.Project(dirVector, Vector3.right);
        var yVector = Vector3.Project(dirVector, Vector3.up);
        var zVector = Vector3.Project(dirVector, Vector3.forward);

        // Velocity is overwritten directly each frame, so forces from physics on this body do not
        // build up between frames.
        SelfObj.GetComponent<Rigidbody>().velocity = new Vector3(xVector.x, yVector.y, zVector.z);

        //更改朝向
        UpdateForward();
        //状态指示
        CheckStatus();
    }

    //重置飞行的位置
    private void RandomPosition()
    {
        // RandomPosition only picks a new target once the object's height is within 0.1 of the
        // target height; until then it keeps the current target.
        float DtY = 0;
        float DtX = 0;
        if (Vector3.Distance(new Vector3(0, CurrentPosition.y, 0), new Vector3(0, TargetPosition.y, 0)) <= 0.1f)
        {
            // At the low band (within 0.2): target the high band at the same x.
            if (Vector3.Distance(new Vector3(0, CurrentPosition.y, 0), new Vector3(0, player.transform.position.y + minRadius + DeltY, 0)) <= 0.2f)
            {
                //小组径上的远离判断
                //选取y轴下边，保证上面
                DtY = player.transform.position.y + maxRadius + DeltY;
                DtX = TargetPosition.x;
            }
            else if (Vector3.Distance(new Vector3(0, CurrentPosition.y, 0), new Vector3(0, player.transform.position.y + maxRadius + DeltY, 0)) <= 0.2f)
            {
                //到达上顶，选取最下面的一圈
                DtY = player.transform.position.y + minRadius + DeltY;
                // At the high band: target the low band at a random x within maxRadius of the
                // player, re-rolled while it lands within minRadius. Example: player x 0, min 0.8,
                // max 1.3 gives x in [-1.3, -0.8] or [0.8, 1.3].
                DtX = UnityEngine.Random.Range(player.transform.position.x - maxRadius, player.transform.position.x + maxRadius);
                while (DtX < player.transform.position.x + minRadius && DtX > player.transform.position.x - minRadius)
                {
                    DtX = UnityEngine.Random.Range(player.transform.position.x - maxRadius, player.transform.position.x + maxRadius);
                }
                // If the new x is more than minRadius away horizontally, the current height is
                // kept, so the object moves sideways first and descends on a later call.
                if (Vector3.Distance(new Vector3(CurrentPosition.x, 0, 0), new Vector3(DtX, 0, 0)) > minRadius)
                {
                    DtY = TargetPosition.y;
                }
            }
        }
        else
        {
            DtX = TargetPosition.x;
            DtY = TargetPosition.y;
        }
        // z is always 0. If the height matched the target but neither band, DtX and DtY are still
        // 0, so the target becomes zero and Update calls FollowPlayerPosition next frame.
        TargetPosition = new Vector3(DtX, DtY, 0);
    }

    //跟随生物的位置
    private void FollowPlayerPosition()
    {
        // Example: player at (10, 0, 0), object at (12, 2.5), DeltY 1, middleRadius 1.05. Since
        // 2.5 >= 2.05, the target becomes y = 0 + 1.3 + 1 = 2.3 and x = 10.5, with the player's z
        // kept.
        TargetPosition = player.transform.position;
        if (CurrentPosition.y < player.transform.position.y + middleRadius + DeltY)
        {
            TargetPosition.y += minRadius + DeltY;
        }
        else if (CurrentPosition.y >= player.transform.position.y + middleRadius + DeltY)
        {
            //如果上来就在这里了，那就往下跟，降低高度
            TargetPosition.y += maxRadius + DeltY;
        }

        if (CurrentPosition.x < player.transform.position.x)
        {
            TargetPosition.x -= 0.5f;
        }
        else
        {
            TargetPosition.x += 0.5f;
        }
    }

    //朝左朝右
    private void UpdateForward()
    {
        // The object swings 20 degrees per frame toward yaw 0 when the player faces forward, or
        // toward 180 otherwise, and is clamped at that end.
        m_Forward = player_forward;
        if ((m_Forward && SelfObj.transform.localRotation.y == 0) || (!m_Forward && (SelfObj.transform.localRotation.y == 180 || SelfObj.transform.localRotation.y == -180)))
        {
            m_CurrentForward = m_Forward;
        }
        if (m_Forward != m_CurrentForward || SelfObj.transform.localRotation.y != 0 || SelfObj.transform.localRotation.y != 180 || SelfObj.transform.localRotation.y != -180)
        {
            var speed = 0;
            if (m_Forward)
            {
                speed = -20;
            }
            else
            {
                speed = 20;
            }
            // eulerAngles.y is read in 0–360. Example: turning from 180 to forward goes 160, 140
            // and so on, reaching 0 after 9 frames.
            var mY = SelfObj.transform.eulerAngles.y + speed;
            if (m_Forward)
            {
                //0
                mY = Mathf.Max(0, mY);
            }
            else
            {
                //180
                mY = Mathf.Min(180, mY);
            }
            // x and z rotation are reset to 0 on every write.
            SelfObj.transform.eulerAngles = new Vector3(0, mY, 0);
        }
    }

    //移动和灯光指示
    private bool m_Forward;
    private bool m_CurrentForward;
    /// <summary>
    /// True from the run clip's start at 77 until extra speed drops to 0.2 or less at 129.
    /// </summary>
    private bool m_isRunState = false;
    private bool m_isLightState;
    private void CheckStatus()
    {
        // Torch status on the player's CharInstanceModel decides the light. A child named "light"
        // must exist, since Find's result is used directly.
        if (player != null && player.GetComponent<CharInstanceModel>() != null && player.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Torch))
        {
            //有光
            SelfObj.transform.Find("light").gameObject.SetActive(true);
            // The flag makes the light clip start only on the off-to-on change, not every frame.
            if (!m_isLightState)
            {
                m_isLightState = true;
                PlayMotion(RobotState.LightState);
            }
        }
        else
        {
            //没光
            SelfObj.transform.Find("light").gameObject.SetActive(false);
            if (m_isLightState)
            {
                m_isLightState = false;
                EndMotion();
            }
        }
    }

    //播放动画
    private void PlayMotion(RobotState state)
    {
        string stateString = null;
        // States share clips in pairs, and any other state leaves the clip name null.
        switch (state)
        {
            case RobotState.TalkState:
            case RobotState.LightState:
                stateString = "CS_Lachesis1009_01_light_talk";
                break;
            case RobotState.RunState:
            case RobotState.AttackState:
                stateString = "CS_Lachesis1009_02_run_atk";
                break;
            case RobotState.SkillState:
                stateString = "CS_Lachesis1009_03_skill";
                break;
        }
        gameObject.GetComponent<Animator>().Play(stateString, 0);
        // The Animator parameter "state" is 0 while a one-shot clip plays; EndMotion sets it to 1
        // unless the light is on.
        gameObject.GetComponent<Animator>().SetInteger("state", 0);
    }

    //动画结束，播放循环动画
    private void EndMotion()
    {
        // If the light is still on when a run ends, the light clip is replayed instead of setting
        // state 1.
        if (m_isLightState)
        {
            PlayMotion(RobotState.LightState);
        }
        else
        {
            gameObject.GetComponent<Animator>().SetInteger("state", 1);
        }
    }
}
