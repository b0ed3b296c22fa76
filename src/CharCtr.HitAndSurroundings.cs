/*
 * Character behaviour for being hit, probing the surroundings and switching animation control,
 * kept as part of the character controller. OnBeHit and OnBeHitUpdate share LastBeHitTime to add,
 * fade and then remove a pooled "Hit_white" material slot. ClimbEndBegin, ClimbEndCheckUpdate and
 * ClimbEndEnd share ClimbEndState to hold the body kinematic until the "ClimbEnd" animation is
 * left. SetSuffer and SufferUpdate share SufferLastFrameCount for a short shake. The cliff and
 * wall checks cast short rays from just above the feet, toward or away from the facing side.
 * CreateCharRecordAllRender must run before ListAllRenderers returns anything.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts;

public partial class CharCtr : MonoBehaviour
{
    /// <summary>
    /// Registry of characters; OnDestroy removes each character from it.
    /// </summary>
    public static List<CharCtr> GameAllChar = new List<CharCtr>();
    private static int GlobalCharID = 1;

    CharStatesParams m_CharStatesParams = new CharStatesParams();

    private Vector3 m_CharNormalColliderCenter = Vector3.zero;
    private Vector3 m_CharTouchWallColliderCenter = Vector3.zero;

    private Vector3 m_CharNormalColliderSize = Vector3.zero;

    List<EffectInfo> m_EffectList = new List<EffectInfo>();
    List<SoundInfo> m_SoundList = new List<SoundInfo>();

    System.Collections.ArrayList m_CharDefaultMaterials = new System.Collections.ArrayList();
    System.Collections.ArrayList m_CharPartDefaultMaterials = new System.Collections.ArrayList();

    List<CharMaterialType> m_InvisiableMaterials = new List<CharMaterialType>();

    /// <summary>
    /// Public tuning values below are serialized and can be changed per prefab in the inspector.
    /// </summary>
    public float m_IgloreLandingTime = 0.4f;
    public float m_MirrorJumpLastTime = 1.5f;

    public string m_CharDeadPrefabName = string.Empty;

    public float boxPower = 4000f;
    [HideInInspector]
    public int pullBoxPower = 6960;
    public float boxMass = 900;

    public bool IsUseGravity = true;

    //直接播放下一个动作
    string ForcePlayMotionPrevName = "";

    public Dictionary<string,List<GameObject>> SummonRecord = new Dictionary<string,List<GameObject>>();
    public Dictionary<string,List<GameObject>> SummonObjRecord = new Dictionary<string,List<GameObject>>();

    public List<AddMaterialData> AddMaterialsList = new List<AddMaterialData>();

    public float MaxDropSpeed = 14f;
    public float MaxGravitySpeed = -14f;

    public Dictionary<int, CharCtr> IgnoreCharColliderList = new Dictionary<int, CharCtr>();
    List<string> MotionIgnoreCharColliderList = new List<string>();
    private float StandbyStateChangeTime = 0.1f;

    //主角不同步操作
    public List<string> GateQue = new List<string>();
    public List<Vector3> vecQue = new List<Vector3>();
    public List<int> LifeQue = new List<int>();
    public List<double> EnergyQue = new List<double>();

    public List<float> BodyTimeList = new List<float>();
    public List<GameObject> BodyObjList = new List<GameObject>();

    public List<GameObject> m_CastedMissileList = new List<GameObject>();

    float timeDelta = 3f;

    public bool InitPlayStandBy = true;

    List<Renderer> charRenderers = new List<Renderer>();

    //是否发射第一个子弹。发射第一个子弹的时候走PreInterval，否则走ShootInterval
    public float QEPreIntervalTime = 100f;

    private bool CanAddForce = true;

    Dictionary<Collider, CrossPlatformCollider> IgnorePlatformColliderDic = new Dictionary<Collider, CrossPlatformCollider>();

    private int DeadHash = Animator.StringToHash("Dead");

    GameOverData gameOverData = new GameOverData();

    List<AddMaterialData> addNewMaterialsList = new List<AddMaterialData>();

    /// <summary>
    /// Scales the base power by (1 + MoveSpeed) when a model exists, e.g. power 5 and MoveSpeed 0.2
    /// give 6. Pressing into an NPC whose role has MainBodyCanBeHit cuts that to 40%, giving 2.4.
    /// With no model the raw power is returned.
    /// </summary>
    public float GetMoveSpeed()
    {
        if (null == model)
            return m_MovePower;

        var mspeed = (float)(m_MovePower * (1.0 + model.RoleStatus.FightAttribute.MoveSpeed));
        
        if (IsCrashToNpc) 
        {
            var Role = LBase.Get<ERole>(CrashToNpcObj.GetComponent<CharInstanceModel>().RoleStatus.RoleID);
            if (Role!=null&&Role.MainBodyCanBeHit) mspeed = mspeed*0.4f;
        }

        return mspeed;
    }

    /// <summary>
    /// A non-zero m_WalkPower is used as the walk power and is scaled like the move speed when a
    /// model exists. When it is zero, walking is a quarter of GetMoveSpeed, e.g. 6 gives 1.5.
    /// </summary>
    public float GetWalkSpeed()
    {
        if (null == model)
        {
            if (this.m_WalkPower != 0)
                return m_WalkPower;
            else
                return GetMoveSpeed() * 0.25f;
        }

        if (this.m_WalkPower != 0)
            return (float)(m_WalkPower * (1.0 + model.RoleStatus.FightAttribute.MoveSpeed));

        return GetMoveSpeed() * 0.25f;
    }

    //被tp拉取的速度
    public float GetPushPullSpeed()
    {
        // 15% of the current move speed, so it picks up the same bonuses and the NPC slow-down,
        // e.g. 6 gives 0.9.
        return GetMoveSpeed() * 0.15f;
    }

    //获取当前角色的真实名字(所有跟技能相关的需要判断这个)
    public string GetRealRoleName()
    {
        var realname = m_RoleName;

        // A non-empty skill-related name replaces the character's own name; otherwise m_RoleName
        // is returned unchanged.
        var skillname = LPlayerStatus.GetSkillRelatedRoleName(realname);
        if (!string.IsNullOrEmpty(skillname)) 
        {
            realname = skillname;
        }

        return realname;
    }

    /// <summary>
    /// Restores the box collider's normal center and size.
    /// </summary>
    public void RecoverCollider()
    {
        BoxCollider col = GetComponent<BoxCollider>();
        col.center = m_CharNormalColliderCenter;
        col.size = m_CharNormalColliderSize;
    }

    /// <summary>
    /// Unregisters the character first, then restores any changed skin materials, removes its
    /// effects and tears down every area detector under it, inactive ones included.
    /// </summary>
    void OnDestroy()
    {
        GameAllChar.Remove(this);

        //恢复材质球
        if (this.m_MaterialChangeTime > 0f)
        {
            this.RecoverSkinnedMesh();
        }

        RemoveAllEffect();

        AreaDetectionCtr[] all = base.gameObject.GetComponentsInChildren<AreaDetectionCtr>();
        foreach (AreaDetectionCtr detection in all)
        {
            detection.DestoryArea();
        }
    }


    /// <summary>
    /// Length of the hit flash in unscaled seconds; OnBeHitUpdate splits it into two halves.
    /// </summary>
    private float MaxLastBeHitTime = 0.1002f;
    /// <summary>
    /// World-unit step of each shake move in SufferUpdate.
    /// </summary>
    private float SufferOffset = 0.05f;

    /// <summary>
    /// The current player never flashes. While a flash is running, further hits do nothing and do
    /// not restart the timer. Roles whose entity has BeHitEffect off are skipped too.
    /// </summary>
    public void OnBeHit()
    {
        if (gameObject == LPlayerStatus.GetCurrentPlayer()) return;
        if (LastBeHitTime > 0) return;
        if (roleEntity != null && !roleEntity.BeHitEffect) return;

        LastBeHitTime = MaxLastBeHitTime;

        // Each active skinned mesh gets one extra material slot holding a pooled "Hit_white"
        // material, appended after its own materials so OnBeHitUpdate can find it at the last
        // index.
        var arr = GetComponentsInChildren<SkinnedMeshRenderer>(false);
        foreach (var a in arr)
        {
            Material[] mats = new Material[a.materials.Length + 1];
            for (int i = 0; i < a.materials.Length; i++)
            {
                mats[i] = a.materials[i];
            }

            //设置New材质球            
            Material CreatedMat = MaterialPoolManager.Create("Hit_white");
            mats[a.materials.Length] = CreatedMat;

            a.materials = mats;
        }
    }

    public void OnBeHitUpdate()
    {
        // Counts down in unscaled time, so the flash still ends when the game time scale is slowed
        // or zero.
        if (gameObject == LPlayerStatus.GetCurrentPlayer()) return;

        float oldLastTime = LastBeHitTime;
        LastBeHitTime -= Time.unscaledDeltaTime;

        // Clears the material only on the frame the timer crosses zero. Later frames with a
        // negative timer do nothing.
        if (oldLastTime > 0 && LastBeHitTime <= 0)
        {
            ClearHitMaterial();
            return;
        }

        if (LastBeHitTime > 0)
        {
            var arr = GetComponentsInChildren<SkinnedMeshRenderer>(false);
            foreach (var a in arr)
            {
                int length = a.materials.Length;
                // Acts only when the last slot is still the hit material, so a mesh whose
                // materials were replaced meanwhile is left alone.
                if (a.materials[length - 1].name.StartsWith("Hit_white"))
                {
                    float experTime = MaxLastBeHitTime / 2f;

                    float waveEffect = 0f;//0~1
                    float aValue = 1;

                    // Half window is 0.0501 s. With 0.08 s left the first half is running and
                    // _touming is set to 1; with 0.03 s left it is set to 0.
                    if (LastBeHitTime > experTime)
                    {
                        waveEffect = (MaxLastBeHitTime - LastBeHitTime) / experTime;
                        aValue = 1f;
                    }
                    else
                    {
                        waveEffect = LastBeHitTime / experTime;
                        aValue = 0f;
                    }

                    waveEffect = waveEffect * 0.7f;
                    a.materials[length - 1].SetFloat("_touming", aValue);
                }
            }
        }
    }

    public void ClearHitMaterial()
    {
        var arr = GetComponentsInChildren<SkinnedMeshRenderer>(false);
        foreach (var a in arr)
        {
            int length = a.materials.Length;
            List<Material> newMaterial = new List<Material>();
            // Rebuilds each mesh's material array without any material whose name begins with
            // "Hit_white", handing those back to the pool.
            for (int i = 0; i < length; i++)
            {
                Material mat = a.materials[i];
                if (mat.name.StartsWith("Hit_white"))
                {
                    // The renamed copy carries the exact name that was passed to Create before it
                    // goes back to the pool.
                    mat.name = "Hit_white";
                    MaterialPoolManager.Destroy(mat);
                }
                else
                {
                    newMaterial.Add(mat);
                }
            }
            a.materials = newMaterial.ToArray();
        }
    }

    /// <summary>
    /// Sets HandController to 1 on the animator and in the state params. Unless playAnimator is
    /// false or a story is running, it then drops the character into StandByWalk or StandBy when it
    /// is not already in a standby state.
    /// </summary>
    public void ChangeToDramaController(bool playAnimator = true)
    {
        Animator anim = GetComponent<Animator>();
        if (anim == null)
            return;

        // Read before the parameter changes, so the standby check sees the state the character was
        // in.
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        anim.SetInteger("HandController", 1);
        this.GetCharStateParams().m_HandController = 1;

        if (!playAnimator)
            return;

        if (!LGame.InStory)
        {
            if (!state.IsName("StandBy") && !state.IsName("NPCStandBy") && !state.IsName("StandByWalk"))
            {
                if (GetCharStateParams().m_IsWalk)
                {
                    this.PlayAnimator("StandByWalk");
                }
                else
                {
                    this.PlayAnimator("StandBy");
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ChangeToDramaController with HandController 0. It always falls back to NPCStandBy,
    /// whether or not a story is running.
    /// </summary>
    public void ChangeToSelfController(bool playAnimator = true)
    {
        Animator anim = GetComponent<Animator>();
        if (anim == null)
            return;
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        anim.SetInteger("HandController", 0);
        this.GetCharStateParams().m_HandController = 0;

        if (!playAnimator)
            return;

        if (!state.IsName("StandBy") && !state.IsName("NPCStandBy") && !state.IsName("StandByWalk"))
        {
            PlayAnimator("NPCStandBy");
        }
    }

	/// <summary>
	/// Polled each frame; once the animator has left the "ClimbEnd" state, the climb end is
	/// finished through ClimbEndEnd.
	/// </summary>
	void ClimbEndCheckUpdate()
    {
        if (ClimbEndState == 1)
        {
            AnimatorStateInfo state = this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            if (state.IsName("ClimbEnd") == false)
                ClimbEndEnd();
        }
    }
    

	//反向攀爬结束动作移动到目标位置
    public void ClimbEndBegin()
    {
        try
        {
            // Set first, so the polling starts even if a later step throws and is caught.
            ClimbEndState = 1;
            GameObject gameObj = this.gameObject;

            GameObject climbTarget = gameObj.transform.Find("ClimbTarget").gameObject;
            Rigidbody myRig = gameObj.GetComponent<Rigidbody>();
            // The body is made kinematic and landing detection is turned off, so the snap to the
            // child "ClimbTarget" is not undone by physics or a landing.
            myRig.isKinematic = true;
            gameObj.GetComponentInChildren<LandingTriggerCtr>().enabled = false;
            gameObj.transform.position = climbTarget.transform.position;
        }
        catch
        {
            Debug.Log("ClimbEnd move to dummy point faild!");
        }
    }

    public void ClimbEndEnd()
    {
        try
        {
            ClimbEndState = 0;
            GetCharStateParams().m_ClimbEnd = 0;
            GetCharStateParams().m_ClimbingPara = 0;
            GetCharStateParams().m_IsHoldingEdge = false;
            // Short grace times stop the character from grabbing the edge again right after
            // climbing out.
            GetCharStateParams().m_IgnoreHoldingEdgeTime = 0.5f;
            GetCharStateParams().m_ClimbTrigger1TouchObj = null;
            GetCharStateParams().m_HoldEdgeLastTime = 0.1f;
            GameObject gameObj = this.gameObject;

            Rigidbody myRig = gameObj.GetComponent<Rigidbody>();
            myRig.isKinematic = false;
            gameObj.GetComponentInChildren<LandingTriggerCtr>().enabled = true;

            // Resets every climb trigger under the character so no edge contact stays set after
            // the climb.
            ClimbTriggerCtr[] climbTriggerList = gameObj.GetComponentsInChildren<ClimbTriggerCtr>();
            foreach (ClimbTriggerCtr ctc in climbTriggerList)
            {
                ctc.SetClimbTriggerState(false);
            }
        }
        catch 
        {
            Debug.Log("ClimbEnd move to dummy point faild!");
        }
    }



    /// <summary>
    /// Finds a point for the hit effect and sound in three steps. It first looks for the launcher
    /// near the defender, then for the defender along the line from the launcher, and last falls
    /// back to the defender's collider middle. Vector3.zero means nothing was found yet.
    /// </summary>
    public void PlayBeHitNormalTrigerEffect(GameObject launcher, string attMaterialType)
    {
        List<Ray> hitRayList = new List<Ray>();

        GameObject defender = gameObject;

        hitRayList.Add(new Ray { origin = AreaDetectionCtr.GetColliderMiddle(defender), direction = Vector3.up });
        hitRayList.Add(new Ray { origin = AreaDetectionCtr.GetColliderMiddle(defender), direction = Vector3.down });
        hitRayList.Add(new Ray { origin = AreaDetectionCtr.GetColliderMiddle(defender), direction = Vector3.left });
        hitRayList.Add(new Ray { origin = AreaDetectionCtr.GetColliderMiddle(defender), direction = Vector3.right });

        Vector3 hitPointPos = Vector3.zero;

        //硬做法，和射击物其实系统做交接
        foreach (Ray content in hitRayList)
        {
            // Rays of 1.5 units in the four axis directions; when several hits belong to the
            // launcher, the last one looked at wins.
            RaycastHit[] hits = Physics.RaycastAll(content, 1.5f, 2097152);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == launcher)
                {
                    hitPointPos = hits[i].point;
                }
            }
        }

        if (hitPointPos == Vector3.zero)
        {
            Vector3 targetMid = AreaDetectionCtr.GetColliderMiddle(launcher);
            Vector3 defenderMid = AreaDetectionCtr.GetColliderMiddle(defender);
            // The direction uses transform positions, while the origin and length use collider
            // middles.
            Vector3 dir = Vector3.Normalize(defender.transform.position - launcher.transform.position);
            //硬做法增加一个碰撞检查
            RaycastHit[] hits = Physics.RaycastAll(new Ray { direction = dir, origin = targetMid }, Vector3.Distance(targetMid, defenderMid), 4352);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == defender)
                {
                    hitPointPos = hits[i].point;
                }
            }
        }

        if (hitPointPos == Vector3.zero)
        {
            hitPointPos = AreaDetectionCtr.GetColliderMiddle(defender);
        }

        // isFace is true when the defender is at or to the right of the launcher on x.
        float dir1 = (defender.transform.position - launcher.transform.position).x;
        bool isFace = true;
        if (dir1 < 0) isFace = false;

        // The effect and sound are chosen by the attack material type together with the defender's
        // armor type.
        Effect.AutoPlayOnHitEffect(attMaterialType, GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.ArmorType.ToString(), hitPointPos, defender, isFace, false);
        Sound.PlaySoundByTag("Default", attMaterialType, GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.ArmorType.ToString(), defender, 1f, "SoundClips/HitSound/");
    }

    //前方不是悬崖
    public bool FrontIsNotCliff(float xfront = 0.1f)
    {
        // Bosses always report solid ground ahead.
        if (roleEntity.Type == CharType.Boss)
            return true;

        bool isForward = GetCharStateParams().IsCharForword;
        //X轴正方向为正
        float colliderHalfW = 0.3f;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // Reach is half the box width plus xfront, e.g. width 0.6 and xfront 0.1 give 0.4.
            // Without a box collider the reach is 0.3 and xfront is ignored.
            colliderHalfW = boxCollider.size.x * 0.5f + xfront;
        }

        Vector3 charPos = transform.position + new Vector3(0f, 0.1f, 0f);
        Vector3 rayEndPos = Vector3.zero;
        if (isForward)
            rayEndPos = new Vector3(charPos.x + colliderHalfW, charPos.y, charPos.z);
        else
            rayEndPos = new Vector3(charPos.x - colliderHalfW, charPos.y, charPos.z);

        Ray ray0 = new Ray { origin = charPos, direction = Vector3.Normalize(rayEndPos - charPos) };
        // Anything blocking the horizontal ray counts as "not a cliff", so a wall ahead returns
        // true.
        if (Physics.Raycast(ray0, Vector3.Distance(rayEndPos, charPos), 8193))
            return true;

        Ray ray = new Ray { origin = rayEndPos, direction = Vector3.down };
        // Otherwise the front is safe only if ground lies within 0.3 units below the ray's end
        // point.
        if (Physics.Raycast(ray, 0.3f, 8193))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same probe as FrontIsNotCliff but toward the back, with the result inverted. A wall or
    /// ground behind gives false, and only empty space gives true. Bosses are not exempted here.
    /// </summary>
    public bool BackIsCliff(float xback)
    {
        bool isForward = GetCharStateParams().IsCharForword;
        //X轴正方向为正
        float colliderHalfW = 0.3f;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            colliderHalfW = boxCollider.size.x * 0.5f + xback;
        }

        Vector3 charPos = transform.position + new Vector3(0f, 0.1f, 0f);
        Vector3 rayEndPos = Vector3.zero;
        if (isForward)
            rayEndPos = new Vector3(charPos.x - colliderHalfW, charPos.y, charPos.z);
        else
            rayEndPos = new Vector3(charPos.x + colliderHalfW, charPos.y, charPos.z);

        Ray ray0 = new Ray { origin = charPos, direction = Vector3.Normalize(rayEndPos - charPos) };
        if (Physics.Raycast(ray0, Vector3.Distance(rayEndPos, charPos), 8193))
            return false;

        Ray ray = new Ray { origin = rayEndPos, direction = Vector3.down };
        if (Physics.Raycast(ray, 0.3f, 8193))
        {
            return false;
        }
        return true;
    }

    //后方是不是有墙壁
    public bool BackIsWall(float xback)
    {
        // Only the horizontal ray toward the back is cast; no ground test is made.
        bool isForward = GetCharStateParams().IsCharForword;
        //X轴正方向为正
        float colliderHalfW = 0.3f;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            colliderHalfW = boxCollider.size.x * 0.5f + xback;
        }

        Vector3 charPos = transform.position + new Vector3(0f, 0.1f, 0f);
        Vector3 rayEndPos = Vector3.zero;
        if (isForward)
            rayEndPos = new Vector3(charPos.x - colliderHalfW, charPos.y, charPos.z);
        else
            rayEndPos = new Vector3(charPos.x + colliderHalfW, charPos.y, charPos.z);
        
        //射线检测是否有墙壁
        Ray wallRay = new Ray { origin = charPos, direction = Vector3.Normalize(rayEndPos - charPos) };
        if (Physics.Raycast(wallRay, Vector3.Distance(rayEndPos, charPos), 8193))
            return true;
        return false;
    }

    //后方是财有墙壁
    public bool BackIsWallOrCliff(float xback = 0.3f)
    {
        bool isForward = GetCharStateParams().IsCharForword;
        //X轴正方向为正
        float colliderHalfW = 0.3f;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            colliderHalfW = boxCollider.size.x * 0.5f + xback;
        }

        Vector3 charPos = transform.position + new Vector3(0f, 0.1f, 0f);
        Vector3 rayEndPos = Vector3.zero;
        if (isForward)
            rayEndPos = new Vector3(charPos.x - colliderHalfW, charPos.y, charPos.z);
        else
            rayEndPos = new Vector3(charPos.x + colliderHalfW, charPos.y, charPos.z);

        //射线检测是否有墙壁
        Ray wallRay = new Ray { origin = charPos, direction = Vector3.Normalize(rayEndPos - charPos) };
        if (Physics.Raycast(wallRay, Vector3.Distance(rayEndPos, charPos), 8193))
            return true;

        Ray ray = new Ray { origin = rayEndPos, direction = Vector3.down };
        if (Physics.Raycast(ray, 0.3f, 8193))
            return false;

        return true;
    }

    //后方是不是有墙壁，漏列
    public bool BehindTheWall(float xback)
    {
        bool isForward = GetCharStateParams().IsCharForword;
        //X轴正方向为正
        float colliderHalfW = 0.3f;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            colliderHalfW = boxCollider.size.x * 0.5f + xback;
        }

        Vector3 charPos = transform.position + new Vector3(0f, 0.1f, 0f);
        Vector3 rayEndPos = Vector3.zero;
        if (isForward)
            rayEndPos = new Vector3(charPos.x - colliderHalfW, charPos.y, charPos.z);
        else
            rayEndPos = new Vector3(charPos.x + colliderHalfW, charPos.y, charPos.z);

        //射线检测是否有墙壁
        Ray wallRay = new Ray { origin = charPos, direction = Vector3.Normalize(rayEndPos - charPos) };
        // Same ray as BackIsWall but with a different layer mask. The line is drawn green on a hit
        // and red otherwise.
        if (Physics.Raycast(wallRay, Vector3.Distance(rayEndPos, charPos), 40961))
        {
            Debug.DrawLine(charPos, rayEndPos, Color.green);
            return true;
        }

        Debug.DrawLine(charPos, rayEndPos, Color.red);
        return false;

    }

    public void CreateCharRecordAllRender()
    {
        // Rebuilt from scratch each call, inactive children included.
        charRenderers.Clear();
        Renderer[] all = this.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer one in all)
        {
            //注：驱魔师的特效的材质球不能改变。
            if (one.GetComponent<EffectCtr>() || one.transform.parent.GetComponent<EffectCtr>())
                continue;

            charRenderers.Add(one);
        }
    }

    public List<Renderer> ListAllRenderers()
    {
        // Returns the cached list itself; it is empty until CreateCharRecordAllRender has run.
        return charRenderers;
    }

    public void PlayAnimator(string name)
    {
        //在施加受击效果时，这个不能修改，只能播放死亡动画
        if (this.IsInDeading && name != "Dead" && name != "Dead2")
            return;

        if (GetComponent<Animator>().HasState(0, Animator.StringToHash(name)) == false)
            return;

        this.GetComponent<Animator>().Play(name);
    }

    public void PlayAnimator(string name, int layer, float normalizdTime)
    {
        //在施加受击效果时，这个不能修改，只能播放死亡动画
        if (this.IsInDeading && name != "Dead" && name != "Dead2")
            return;

        // Same guards as the single-argument overload, checked on the given layer.
        if (GetComponent<Animator>().HasState(layer, Animator.StringToHash(name)) == false)
            return;

        this.GetComponent<Animator>().Play(name, layer, normalizdTime);
    }

    //一点尝试
    public void MoveTo(Vector3 targetP)
    {
        // The ray starts at the character's x but at the target's y and z, so it only sweeps along
        // x toward the target.
        Vector3 myPosition = new Vector3(transform.position.x, targetP.y, targetP.z);

        //射线
        Vector3 rayEndPos = targetP;
        Ray ray = new Ray();
        ray.direction = Vector3.Normalize(targetP - myPosition);
        ray.origin = myPosition;
        Debug.DrawLine(myPosition, rayEndPos, Color.red);
        RaycastHit[] hit1 = Physics.RaycastAll(ray, Vector3.Distance(myPosition, rayEndPos), 40961);
        if (hit1.Length != 0)
        {
            // The character is placed at the point of the first entry returned, or at the target
            // when nothing is hit.
            gameObject.transform.position = hit1[0].point;
            return;
        }
        gameObject.transform.position = targetP;
    }

    public void SufferUpdate()
    {
        // Acts only on odd frames, so SetSuffer's four steps take about eight frames.
        if (Time.frameCount % 2 == 0)
            return;

        if (SufferLastFrameCount <= 0)
            return;

        // Counting 4, 3, 2, 1 gives moves of +x, -y, +y, -x, which return the character to where
        // it started. Each move also forces z to 0.
        if (SufferLastFrameCount % 4 == 0)
        {
            transform.position = new Vector3(transform.position.x + SufferOffset, transform.position.y, 0f);
        }
        else if (SufferLastFrameCount % 4 == 1)
        {
            transform.position = new Vector3(transform.position.x - SufferOffset, transform.position.y, 0f);
        }
        else if (SufferLastFrameCount % 4 == 2)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + SufferOffset, 0f);
        }
        else if (SufferLastFrameCount % 4 == 3)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y - SufferOffset, 0f);
        }

        SufferLastFrameCount--;
    }
    public void SetSuffer()
    {
        // Starts or restarts a four-step shake run by SufferUpdate.
        SufferLastFrameCount = 4;
    }

    //如果角色已死亡，则自动清除存活的符卡
    void AutoCheckConnectedMissile()
    {
        CharInstanceModel charModel = GetComponent<CharInstanceModel>();
        // Acts only when HP is zero or below.
        if (charModel.RoleStatus.CurHP > 0)
            return;

        int aliveMissCount = 0;
        foreach (GameObject missile in m_CastedMissileList)
        {
            // Missiles that have been destroyed or are inactive do not count as alive.
            if (missile && missile.activeInHierarchy)
            {
                aliveMissCount++;
            }
        }

        // An empty list also counts as none alive. In that case any LifeTimeCtr on the character
        // gets a negative lifetime.
        if (aliveMissCount == 0)
        {
            LifeTimeCtr lctr = GetComponent<LifeTimeCtr>();
            if (lctr)
            {
                lctr.m_LifeTime = -10;
            }
        }
    }
}


//角色刚体如果是子物体，Physics.IgnoreCollision建立的碰撞体忽略，不生效。但对
public class CrossPlatformCollider
{
    /// <summary>
    /// Pairs a collider with a frame value; IgnorePlatformColliderDic keys these by collider.
    /// </summary>
    public Collider Collider { get; set; }
    public float CurrentColliderFrame { get; set; }
}
