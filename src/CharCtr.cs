/*
 * Sets up a character's MonoBehaviour and controls whether it physically collides with other
 * characters. Awake registers the instance in GameAllChar and gives it an id from GlobalCharID.
 * Start gathers components, loads the role entity by m_RoleName, records the baseline box collider
 * and, for non-static characters, sets the StandBy animator parameter and finds the landing
 * trigger. IgnoreCharCollider turns off collisions with every eligible NPC and player and records
 * each one in IgnoreCharColliderList. CancelIgnoreCharCollider later restores those pairs from
 * that list and clears the matching entries.
 */
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CharCtr : MonoBehaviour
{
    // 状态相关
    private bool m_bHideStatue = false;
    private bool m_bDecStatus = false;
    public bool m_bStunStatus = false;
    private bool m_bKnockInvible = false;

    // 透明度改变相关
    private bool m_IsFadeOut = false;
    private bool m_IsFadeOutEnd = false;
    private bool m_IsRecoverFadeOut = false;

    // 撞墙是否停止移动
    public bool m_IsTouchWallCancelMove = true;

    public bool m_IsPlayerEffect = false;

    public bool IsNetherImp = false;
    private bool m_IsRunTurning = false;

    // 技能期间不允许改变面向
    public bool m_IsForbidChangeForward = false;

    public bool m_IsInvisiableShader = false;

    // 统一处理材质
    private GameObject currentPart = null;
    private float m_MaterialChangeTime = 0;
    private int m_UpdateMaterialType = 0;

    // 中断中间层
    private GameObject bodyInterrupt = null;

    // RoleName 存储自己的GUID
    public int m_CharGUID = 0;
    /// <summary>
    /// Start looks up roleEntity by this name, and later code reads roleEntity without a null
    /// check, so the name must match a configured role.
    /// </summary>
    public string m_RoleName;

    // 控制角色状态的相关参数
    public float m_ExtraJumpingLimit;
    public float m_MovePower = 1.0f;
    public float m_WalkPower = 0.5f;
    public float m_StandardRunVelocity = 4.62f;
    public float m_MinStepVelocity = 4.35f; //踏步动画速度
    public float m_StandardClimbVelocity = 2.0f;
    public float m_MinClimbVelocity = 1.2f;
    public float m_FloatMovePow = 3.0f;
    public float m_JumpPower = 6.0f;
    public float m_ClimbForce = 600.0f;

    GameObject m_LandingTrigger;

    ////如果正在或更换朝向前的技能还在沉默，则不能切换朝向
    private float m_ChangeForwordInSkillLastTime = 0;

    #region 外界参数
    public bool IsStatic = false;
    public string GraspTheCastSkillName;
    public GameObject GraspTheCastTarget;
    public Transform GraspTheCastBeforeParent;
    public bool IsGrasped = false;
    public bool m_IsIngoreBackAndDown = false;
    public int GraspStatusID;

    //正在播放强制播放动画的标识
    public bool InForcePlayMotion = false;
    System.Action ForcePlayMotionComplated;
    float ForcePlayMotionPrevTime;
    bool AllTriggerIsOpen = false;
    #endregion

    #region 环境参数
    public GameObject NearMoveBox;
    public bool BackHaveCliff = false;
    public GroundType CurrentGroundType = GroundType.Normal;
    public GameObject CurrentLadder = null;
    public LadderType CurrentLadderType = LadderType.Null;
    public string CurrentMirrorWallType = "Null";
    #endregion

    //由于碰撞原因，忽略与其他游戏角色以及玩家的碰撞
    public float IgnoreCharColliderLastTime = 0;
    bool InMotionIgnoreCharCollider = false;

    //若改变碰撞体（一段时间或永久）
    float BoundingBoxChangeLastTime = 0;
    float BoundingBoxChangeHeight = 0;
    public float StandbyStateChangeLastTime = 0;
    float StandbyStateOldValue;
    float StandbyStateTargetValue;

    Transform OldParent;

    //若正在边缘滑落
    bool IsPlayDownSound = false;

    //中间层相关
    [HideInInspector]
    public Animator ani;
    [HideInInspector]
    public Rigidbody body;
    [HideInInspector]
    public CharInstanceModel model;
    [HideInInspector]
    public CharSkillCtr skillCtr;
    [HideInInspector]
    public Collider charCollider;
    [HideInInspector]
    public Collider[] charColliders;

    [HideInInspector]
    public ERole roleEntity = null;

    bool IsPlayBorn = false;

    /// <summary>
    /// Defaults to the Invincible extended status id.
    /// </summary>
    int BornStatusID = (int)EStatusExID.Invincible;

    int KnockDownInvincibleStatusID;
    float OldMass;
    float ChangeMassLastTime;
    public float CharPreXPosition=0;
    bool IsPlayTimeStopEffect = false;
    bool IsPlayTimeStopEndEffect = false;
    GameObject TimeStopEffect = null;

    //角色类型
    ERoleLevel roleLevel;

    GameObject Killer;
    bool isKillForce;
    float FloatColliderDeltY;
    GameObject blackObj;
    public bool isFristTouchGround;
    int ClimbEndState;
    public bool IsInDeading;
    bool oldIsMoving;
    bool justIsLeftOrRightMove;
    int jumpFrmWallEndFrameCount;
    public bool IsTouchMriiorWall;
    public int OtherWeaponID;
    public bool InWater;
    public bool InNPCStandByState;
    public bool InLanding2;
    public bool IsCrashToNpc;
    public GameObject CrashToNpcObj;
    public GameObject TouchWallObj;
    public GameObject TouchGroundObj;

    // Use this for initialization
    private void Awake()
    {
        GameAllChar.Add(this);
        // Each Awake takes the current counter value and then adds one, so a counter at 5 gives
        // this character 5 and the next one 6.
        m_CharGUID = GlobalCharID++;

        MotionIgnoreCharColliderList.Add("Knockback0");
        MotionIgnoreCharColliderList.Add("Knockback1");
        MotionIgnoreCharColliderList.Add("Knockdown");
        MotionIgnoreCharColliderList.Add("FloatKnockdown");
        MotionIgnoreCharColliderList.Add("FloatKnockdownEnd");

        // The material controller is added in Awake, so it already exists when any Start runs.
        charMaterialCtr = base.gameObject.AddComponent<CharMaterialCtr>();
    }

    CharMaterialCtr charMaterialCtr;

    public bool InAdsorptionWall;
    public int PowerStorage;
    int CurrentJumpPressAddForceFrameCount;
    int CurrentJumpAutoOnceAddForceFrameCount;
    float LookAtSomeOneAngle;
    float LookAtSomeOneLastTime;
    public bool IsPause;
    float LastBeHitTime;
    int SufferLastFrameCount;

    // Use this for initialization
    void Start()
    {
        skillCtr = GetComponent<CharSkillCtr>();
        charCollider = this.GetComponent<Collider>();
        // charCollider holds only the first Collider found, while charColliders holds all of them.
        charColliders = this.GetComponents<Collider>();
        OldParent = transform.parent;
        Init("StandBy");
        // roleEntity must be set before SetStandbyState and the ignore-collider setup below,
        // because both read it.
        roleEntity = LObjectIndex.GetRoleByRoleName(m_RoleName);
        // Applies the role's configured standby type, passing zero as the second argument.
        SetStandbyState((int)roleEntity.StandByType, 0f);
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // Records the box collider's center and size when Start runs, as the baseline for
            // later collider changes.
            m_CharNormalColliderCenter = boxCollider.center;
            m_CharNormalColliderSize = boxCollider.size;
            TouchWallTriggerCtr touchWallTrigger = this.gameObject.GetComponentInChildren<TouchWallTriggerCtr>();
            if (touchWallTrigger != null && touchWallTrigger.GetComponent<BoxCollider>() != null)
            {
                // The touch-wall center is recorded only when both the character and its
                // touch-wall child have a BoxCollider.
                m_CharTouchWallColliderCenter = touchWallTrigger.GetComponent<BoxCollider>().center;
            }
        }

        //复杂角色配置忽略的碰撞体
        if (!String.IsNullOrEmpty(roleEntity.IgnoreObjectsCollider) && boxCollider != null)
        {
            // The setting is a '#'-separated list of object paths, so "A/B#C" yields "A/B" and
            // "C". Each path is looked up with GameObject.Find, and paths with no matching object
            // or no Collider are skipped.
            string[] ObjCases = (roleEntity.IgnoreObjectsCollider).Split('#');
            foreach (var IgnoreObjUrl in ObjCases)
            {
                var IgnoreObj = GameObject.Find(IgnoreObjUrl);
                if (IgnoreObj == null)
                    continue;
                var collider = IgnoreObj.GetComponent<Collider>();
                if (collider == null)
                    continue;
                Assets.Scripts.Utility.PhysicsIgnoreCollosion(boxCollider.gameObject, collider.gameObject, true);
            }
        }

        // Static characters return here, so they never get the StandBy parameter and
        // m_LandingTrigger stays null.
        if (IsStatic == true)
            return;
        gameObject.GetComponent<Animator>().SetInteger("StandBy", 1);
        // A non-static character needs a direct child named LandingTrigger1. Without one, Find
        // returns null and reading .gameObject throws.
        m_LandingTrigger = gameObject.transform.Find("LandingTrigger1").gameObject;
    }

    #region 碰撞相关，忽略碰撞
    public void CancelIgnoreCharCollider()
    {
        // If the role always ignores character collisions, nothing is restored and the timer and
        // list stay as they are.
        if (roleEntity.IgnoreCharCollider == true)
            return;
        IgnoreCharColliderLastTime = 0;
        Dictionary<int, CharCtr> charCtrList = new Dictionary<int, CharCtr>();
        // CompareTo returns 0 only when the tag equals "Player".
        if (gameObject.tag.CompareTo("Player") == 0)
        {   
            // This is the same dictionary object, not a copy, so the removal loop below empties
            // this character's own list. The ToList snapshot there keeps the loop from changing
            // the dictionary while it is being enumerated.
            charCtrList = IgnoreCharColliderList;
        }
        else
        {
            charCtrList = new Dictionary<int, CharCtr>();
            // For an NPC, only the current player's pair is restored and removed, so entries for
            // other NPCs stay in its list.
            if (LPlayerStatus.GetCurrentPlayer() != null)
            {
                var charCtr = LPlayerStatus.GetCurrentPlayer().GetComponent<CharCtr>();
                charCtrList.Add(charCtr.m_CharGUID, charCtr);
            }
        }
        foreach (var charCtr in charCtrList.Values)
        {
            if (charCtr == null || charCtr.ToString() == "null")
                continue;

            // If the other character still lists this one in its own ignore list, that pair stays
            // ignored and only this character's entry is cleared.
            if (charCtr.IgnoreCharColliderList.ContainsKey(this.m_CharGUID))
                continue;

            if (this.GetComponent<Collider>() == null)
                continue;

            if (charCtr.GetComponent<Collider>() == null)
                continue;

            // Pairs where either object is inactive are skipped, but their keys are still removed
            // below.
            if (!(gameObject.activeSelf && charCtr.gameObject.activeSelf))
                continue;

            // The pair is restored whether this is the player or an NPC, and whether the other is
            // the current player or another NPC.
            Assets.Scripts.Utility.PhysicsIgnoreCollosion(this.gameObject, charCtr.gameObject, false);
        }

        foreach (var key in charCtrList.Keys.ToList())
        {
            IgnoreCharColliderList.Remove(key);
        }
    }
    public void IgnoreCharCollider(float lastTime)
    {
        // A zero duration means cancel now rather than ignore.
        if (lastTime == 0)
        {
            CancelIgnoreCharCollider();
            return;
        }
        IgnoreCharColliderLastTime = lastTime;
        // FindGameObjectsWithTag returns only active objects, so inactive characters are not
        // considered.
        var AllChar = GameObject.FindGameObjectsWithTag("NPC").ToList();
        var player = GameObject.FindGameObjectsWithTag("Player").ToList();
        AllChar.AddRange(player);
        foreach (var go in AllChar)
        {
            if (this.gameObject == go)
                continue;
            var charCtr = go.GetComponent<CharCtr>();
            if (charCtr == null)
                continue;

            // Characters already in the list are skipped, which also keeps the Add below from
            // throwing on a duplicate key.
            if (IgnoreCharColliderList.ContainsKey(charCtr.m_CharGUID))
                continue;

            if (GetComponent<Collider>() == null)
                continue;

            if (charCtr.GetComponent<Collider>() == null)
                continue;

            // A disabled collider or an inactive object on either side excludes the pair.
            if (!(GetComponent<Collider>().enabled && charCtr.GetComponent<Collider>().enabled && gameObject.activeSelf && charCtr.gameObject.activeSelf))
                continue;

            // The character is recorded before collisions are ignored, so CancelIgnoreCharCollider
            // can find it and restore the pair.
            IgnoreCharColliderList.Add(charCtr.m_CharGUID, charCtr);
            // All three branches make the same call, so the pair is ignored whether this
            // character, the other one or neither is the current player.
            if (this.gameObject == LPlayerStatus.GetCurrentPlayer())
            {
                Assets.Scripts.Utility.PhysicsIgnoreCollosion(this.gameObject, charCtr.gameObject, true);
            }
            else
            {
                if (charCtr.gameObject == LPlayerStatus.GetCurrentPlayer())
                {
                    Assets.Scripts.Utility.PhysicsIgnoreCollosion(this.gameObject, charCtr.gameObject, true);
                }
                else
                {
                    Assets.Scripts.Utility.PhysicsIgnoreCollosion(this.gameObject, charCtr.gameObject, true);
                }
            }
        }
    }
    #endregion
}
