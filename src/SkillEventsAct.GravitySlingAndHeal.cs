using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SkillEventsAct
{
    /// <summary>
    /// Builds a gravity area in stages: load both prefabs, place the effect, place the mask on top
    /// of it, set up a GravityCtr on the mask, then optionally add a damage area. Actor must carry
    /// CharCtr, because its facing is read with no null check.
    /// </summary>
    public static void CreatGravity(GameObject skillCaster, GameObject Actor, int maxCatchNum, int resistibility, CampType casterSide,
        string effName, string areaName, float speed, GameObject followPoint, string skillName, string damageArea,
        string DamageSkillInfo, float lifeTime = 0, float CharGravityTime = 0, int otherWeaponID = 0)
    {
        GameObject gravityAreaPrefab = RENNETIXResource.Load("Prefabs/Effects/" + effName) as GameObject;
        // Both prefabs are loaded before anything is created, so a missing effect or mask returns
        // with nothing spawned.
        if (gravityAreaPrefab == null)
        {
            Debug.Log("Can not find effect Object named: " + effName);
            return;
        }
        GameObject gravityAreaMask = RENNETIXResource.Load("Prefabs/SkillArea/" + areaName) as GameObject;
        if (gravityAreaMask == null)
        {
            Debug.Log("Can not find skillArea Object named: " + areaName);
            return;
        }

        //创建Gravity AREA
        GameObject GravityAreaObj = GameObject.Instantiate(gravityAreaPrefab) as GameObject;
        var IsForword = Actor.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;

        // Placement priority is followPoint, then skillCaster, then a spot in front of Actor.
        if (followPoint != null)
        {
            GravityAreaObj.transform.parent = followPoint.transform;
            // Under followPoint, the prefab's own world position becomes the local offset from
            // that point.
            GravityAreaObj.transform.localPosition = gravityAreaPrefab.transform.position;
            GravityAreaObj.transform.localRotation = gravityAreaPrefab.transform.localRotation;
            GravityAreaObj.transform.localScale = gravityAreaPrefab.transform.localScale;
        }
        else if (skillCaster != null)
        {
            // No parent is set in this branch, so the localRotation written here is also the world
            // rotation.
            GravityAreaObj.transform.position = skillCaster.transform.position;
            GravityAreaObj.transform.localRotation = skillCaster.transform.localRotation;
            GravityAreaObj.transform.localScale = skillCaster.transform.localScale;
        }
        else
        {
            // Fallback spot is 5 units along the facing, with z forced to 0. For example, Actor at
            // x=10 facing forward gives x=15; facing back gives x=5.
            var dir = -1;
            if (Actor.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
            {
                dir = 1;
            }
            GravityAreaObj.transform.position = new Vector3(Actor.transform.position.x + dir * 5, Actor.transform.position.y, 0);
            GravityAreaObj.transform.localRotation = Quaternion.identity;
        }

        //创建Gravity AREA Mask
        GameObject GravityAreaMaskObj = GameObject.Instantiate(gravityAreaMask) as GameObject;
        // The mask shares the effect's parent, so it moves with followPoint as well.
        if (GravityAreaObj.transform.parent != null)
        {
            GravityAreaMaskObj.transform.parent = GravityAreaObj.transform.parent.transform;
        }
        // World position is copied after parenting, so the mask lines up exactly with the effect
        // under any parent.
        GravityAreaMaskObj.transform.position = GravityAreaObj.transform.position;
        GravityAreaMaskObj.transform.localRotation = gravityAreaMask.transform.localRotation;
        GravityAreaMaskObj.transform.localScale = gravityAreaMask.transform.localScale;

        //挂载AREA控制器
        GravityCtr gc = GravityAreaMaskObj.GetComponent<GravityCtr>();
        // Reuses a GravityCtr already on the mask prefab and adds one only if none exists.
        if (gc == null)
        {
            gc = GravityAreaMaskObj.AddComponent<GravityCtr>();
        }

        var fLifeTime = 0f;
        // A lifeTime of 0 means "use the effect's EffectCtr.lasttime", so the effect prefab must
        // then carry EffectCtr. Any other value, for example 3, is used as is.
        if (lifeTime == 0)
        {
            fLifeTime = GravityAreaObj.GetComponent<EffectCtr>().lasttime;
        }
        else
        {
            fLifeTime = lifeTime;
        }
        if (Actor.name.Contains("_Caster"))
        {
            Actor.GetComponent<LifeTimeCtr>().m_LifeTime = fLifeTime;
        }
        
        // The gravity centre passed in is the effect's world position, and the facing is the value
        // read before placement.
        gc.Init(Actor, resistibility, GravityAreaObj.transform.position, casterSide, maxCatchNum, 0, 0, speed, IsForword, fLifeTime, skillName, CharGravityTime, otherWeaponID);
        Actor.GetComponent<CharCtr>().m_CastedMissileList.Add(GravityAreaMaskObj);

        // A damage area is created only when both the area prefab name and the skill info string
        // are non-empty.
        if (!string.IsNullOrEmpty(damageArea) && !string.IsNullOrEmpty(DamageSkillInfo))
        {
            GameObject gravityDamageArea = RENNETIXResource.Load("Prefabs/SkillArea/" + damageArea) as GameObject;
            if (gravityDamageArea == null)
            {
                Debug.Log("Can not find skillArea Object named: " + damageArea);
                // This return comes after the gravity area is already live, so the area stays but
                // has no damage part.
                return;
            }

            GameObject gravityDamageAreaObj = GameObject.Instantiate(gravityDamageArea) as GameObject;
            // The damage area is forced onto layer 28 and its Collider is made a trigger, so the
            // prefab must have a Collider.
            gravityDamageAreaObj.layer = 28;
            gravityDamageAreaObj.transform.position = GravityAreaMaskObj.transform.position;
            gravityDamageAreaObj.transform.localRotation = gravityDamageArea.transform.localRotation;
            gravityDamageAreaObj.transform.localScale = gravityDamageArea.transform.localScale;
            gravityDamageAreaObj.GetComponent<Collider>().isTrigger = true;

            gravityDamageAreaObj.AddComponent<GravityDamageCtr>();
            var gcGravityDamage = gravityDamageAreaObj.GetComponent<GravityDamageCtr>();
            gcGravityDamage.Init(DamageSkillInfo, Actor);
            // The damage area is linked to the gravity controller so the controller can reach it.
            gc.damageArea = gravityDamageAreaObj;
        }
    }
    
    /// <summary>
    /// Chooses one of four material calls from whether a part is named and whether the receiver is
    /// tagged "Player". With no part, a Player uses BodyAddMaterial or UpdateAllSkinnedMesh (by
    /// isAddMaterial), and others use UpdateAllSkinnedMesh or AddMaterials (by isChangeAll). With a
    /// part, a Player uses UpdatePartSkinnedMesh and others use AddPartSkinnedMesh.
    /// </summary>
    public static void ChangeMaterials(GameObject Launcher, GameObject Receiver, float changeTime, string part, string materialName, bool isChangeAll, bool isAddMaterial)
    {
        var curCharCtr = Receiver.GetComponent<CharCtr>();
        // Receivers without CharCtr are ignored silently.
        if (curCharCtr == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(part))
        {
            if (Receiver.tag == "Player")
            {
                if (isAddMaterial)
                {
                    curCharCtr.BodyAddMaterial(materialName, changeTime);
                }
                else
                {
                    curCharCtr.UpdateAllSkinnedMesh(materialName, changeTime);
                }
            }
            else
            {
                if (isChangeAll)
                {
                    curCharCtr.UpdateAllSkinnedMesh(materialName, changeTime);
                }
                else
                {
                    curCharCtr.AddMaterials(materialName, changeTime, Receiver);
                }
            }
        }
        else
        {
            if (Receiver.tag == "Player")
            {
                curCharCtr.UpdatePartSkinnedMesh(materialName, part, changeTime);
            }
            else
            {
                curCharCtr.AddPartSkinnedMesh(materialName, part, changeTime);
            }
        }
    }
    /// <summary>
    /// Variant of SkillSling that takes a ready-made target list, for example one collected by an
    /// area. It applies no side check, and it forwards isFriendly and per to each SlingCtr.
    /// </summary>
    public static void SkillSlingBaseOnArea(GameObject skillCaster, string effectName,
        int maxCatchNum, int changeHP, int resistibility, string bindObjName, float BackDelayTime, int skillID,
        List<GameObject> targets, bool isFriendly, float per, float OutTime, float backTime)
    {
        CharInstanceModel launcherCharModel = skillCaster.GetComponent<CharInstanceModel>();

        if (launcherCharModel == null)
        {
            Debug.Log("SkillSling skillCaster not have CharCtr!");
            return;
        }

        List<GameObject> needCaughtTargets = new List<GameObject>();
       
        foreach (var target in targets)
        {
            // The cap is checked before each add, so list order decides who is caught. With
            // maxCatchNum 2 and five eligible targets, only the first two are caught; a cap of 0
            // or less catches none.
            if (needCaughtTargets.Count >= maxCatchNum)
            {
                break;
            }

            if (target.gameObject.GetComponent<CharInstanceModel>() == null)
            {
                continue;
            }

            // A target holding InvalidInvincible is skipped unless the caster also holds it.
            if (launcherCharModel.IsHaveCurrentStatus(StatusFuncType.InvalidInvincible) == false && true == target.gameObject.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible))
            {
                continue;
            }
            needCaughtTargets.Add(target.gameObject);

        }

        foreach (var caughtTarget in needCaughtTargets)
        {
            // Each caught target gets its own sling effect instance, loaded and instantiated in
            // every iteration.
            GameObject SlingPrefabsObj = (GameObject)UnityEngine.Object.Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + effectName, typeof(GameObject)));
            Transform skillCasterBindObj = null;
            // For a Player caster the bind point is Point038, searched under the child Point033.
            // Other casters search bindObjName from their root.
            if (skillCaster.tag == "Player")
            {
                skillCasterBindObj = Assets.Scripts.Utility.FindChild(skillCaster.transform.Find("Point033"), "Point038");
            }
            else
            {
                skillCasterBindObj = Assets.Scripts.Utility.FindChild(skillCaster.transform, bindObjName);
            }

            // Makes sure a SlingCtr exists before Init is called on it.
            if (SlingPrefabsObj.GetComponent<SlingCtr>() == null)
            {
                SlingPrefabsObj.AddComponent<SlingCtr>();
            }

            SlingPrefabsObj.GetComponent<SlingCtr>().Init(skillCaster, caughtTarget, resistibility, changeHP, skillCasterBindObj, BackDelayTime, skillID, isFriendly, per, OutTime, backTime);
        }
    }
    //敌方进入技能攻击范围后会被吸过来
    public static void SkillSling(GameObject skillCaster, string effectName, float detectionDistance ,
        int maxCatchNum, int changeHP, int resistibility, string bindObjName, float BackDelayTime, int skillID, float OutTime, float backTime)
    {
        // Gathers targets by distance across the whole scene and then spawns one sling effect per
        // target, like SkillSlingBaseOnArea but with isFriendly false and per 0.
        CharInstanceModel launcherCharModel = skillCaster.GetComponent<CharInstanceModel>();

        if (launcherCharModel == null)
        {
            Debug.Log("SkillSling skillCaster not have CharCtr!");
            return;
        }

        //检测并添加所有在判定区域内的目标到可判定列表
        List<GameObject> targets = new List<GameObject>();
        // Scans every CharInstanceModel that FindObjectsOfType returns on each call, so the cost
        // grows with the character count.
        var gameobjs = UnityEngine.Object.FindObjectsOfType<CharInstanceModel>();
        for (int i = 0; i < gameobjs.Length; i++)
        {
            var charInstanceModel = gameobjs[i];
            // The distance test is inclusive. With detectionDistance 6, a target at 6.0 is kept
            // and one at 6.1 is skipped.
            if (Vector3.Distance(charInstanceModel.transform.position, skillCaster.transform.position) > detectionDistance)
            {
                continue;
            }
            if (launcherCharModel.IsHaveCurrentStatus(StatusFuncType.InvalidInvincible) == false && true == charInstanceModel.IsHaveCurrentStatus(StatusFuncType.InvalidInvincible))
            {
                continue;
            }

            // Only characters on another side, and not on CampType.NonStandPoint, are taken. This
            // also leaves out the caster itself. Once the cap is reached the loop keeps running
            // but adds nothing more.
            if (launcherCharModel.RoleStatus.SideNum != charInstanceModel.RoleStatus.SideNum && charInstanceModel.RoleStatus.SideNum != CampType.NonStandPoint && targets.Count < maxCatchNum)
            {
                targets.Add(charInstanceModel.gameObject);
            }
        }

        foreach (var target in targets)
        {
            GameObject SlingPrefabsObj = (GameObject)UnityEngine.Object.Instantiate(RENNETIXResource.Load("Prefabs/Effects/" + effectName, typeof(GameObject)));
            Transform skillCasterBindObj = null;
            if (skillCaster.tag == "Player")
            {
                skillCasterBindObj = Assets.Scripts.Utility.FindChild(skillCaster.transform.Find("Point033"), "Point038");
            }
            else
            {
                skillCasterBindObj = Assets.Scripts.Utility.FindChild(skillCaster.transform, bindObjName);
            }

            if (SlingPrefabsObj.GetComponent<SlingCtr>() == null)
            {
                SlingPrefabsObj.AddComponent<SlingCtr>();
            }

            // false and 0f fill the isFriendly and per slots that the area-based variant receives
            // from its caller.
            SlingPrefabsObj.GetComponent<SlingCtr>().Init(skillCaster, target, resistibility, changeHP, skillCasterBindObj, BackDelayTime, skillID, false, 0f, OutTime, backTime);
        }
    }

    /// <summary>
    /// Overwrites m_DisableLastTime rather than adding to it; targets without CharCtr are left
    /// alone.
    /// </summary>
    public static void AddDisableToChar(GameObject tar, float DisableTime)
    {
        if (tar.GetComponent<CharCtr>() != null)
        {
            tar.GetComponent<CharCtr>().GetCharStateParams().m_DisableLastTime = DisableTime;
        }
    }
    
    /// <summary>
    /// Acts only on objects on layer 8. It destroys every AreaDetectionCtr found in the object's
    /// children and logs "Counter!!!" once when any are found.
    /// </summary>
    public static void ClearSkillArea(GameObject tar)
    {
        if (tar.layer != 8)
        {
            return;
        }
        AreaDetectionCtr[] areaDetections = tar.GetComponentsInChildren<AreaDetectionCtr>();
        if (areaDetections.Length != 0)
        {
            Debug.Log("Counter!!!");
        }
        for (int i = 0; i < areaDetections.Length; i++)
        {
            areaDetections[i].DestoryArea();
        }
    }

    /// <summary>
    /// Any non-zero value, including negatives, maps to true.
    /// </summary>
    public static bool IntToBool(int i)
    {
        if(i == 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// Rounds half up for positive values: 2.5 becomes 3 and 2.4 becomes 2. The cast truncates
    /// toward zero, so for negatives with a fraction the difference is negative and FloorToInt
    /// applies: -2.3 becomes -3.
    /// </summary>
    public static int FloatToInt(float value)
    {
        int int_value =(int)value;
        if(value - int_value >= 0.5f)
        {
            return Mathf.CeilToInt(value);
        }
        else
        {
            return Mathf.FloorToInt(value);
        }
    }

    //技能事件执行 死尸事件
    public static void DeadBodyExecuteEvent(SkillEventAnalysisInfo info, GameObject actChar, List<GameObject> deadBodyList)
    {
        // Only Knockback and Knockdown events push dead bodies; any other event name does nothing.
        if (info.EventName == ParmaEventType.Knockback.ToString() || info.EventName == ParmaEventType.Knockdown.ToString())
        {

            float mPower = info.GetEventParams<float>(1);
            float mImpactScale = info.GetEventParams<float>(2);//这个都没有用
            // Force scale is power × 20. For example, power 5 gives 100, so the force is (40, 100,
            // 0), or (-40, 100, 0) when mirrored.
            float mFormatter = mPower * 20;//自定义
            Vector3 forceVec = new Vector3(0.4f, 1, 0);
            // The push leans along +x unless the actor has a CharCtr that is not facing forward;
            // an actor without CharCtr gets the +x push.
            if(actChar.GetComponent<CharCtr>() != null && actChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword == false)
            {
                forceVec = new Vector3(-0.4f, 1, 0);
            }

            foreach (var deadBody in deadBodyList)
            {
                if(deadBody == null)
                {
                    continue;
                }

                Rigidbody[] rigidbodys = deadBody.GetComponentsInChildren<Rigidbody>();
                for(int i = 0; i < rigidbodys.Length; i++)
                {
                    // Continuous dynamic collision is set before the push so fast-moving ragdoll
                    // parts are less likely to pass through geometry.
                    rigidbodys[i].collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

                    rigidbodys[i].AddForce(forceVec * mFormatter);
                }
            }
        }

    }
    //抓取技能的启动事件
    public static void GraspTheCastBegin(SkillEventAnalysisInfo info, GameObject actChar, List<GameObject> ReceiveChar)
    {
        // Grasps only the first receiver in the list; a null or empty list does nothing.
        if (ReceiveChar == null || ReceiveChar.Count == 0)
            return;
        GameObject receiverChar = ReceiveChar[0];
        // Unlike the sling checks, this one tests the receiver for Invincible, which blocks the
        // grasp unless the actor holds InvalidInvincible.
        if (actChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.InvalidInvincible) == false && receiverChar.GetComponent<CharInstanceModel>().IsHaveCurrentStatus(StatusFuncType.Invincible))
        {
            return;
        }

        // A receiver that is already grasped or is climbing (m_ClimbingPara above 0) cannot be
        // grasped.
        if (receiverChar.GetComponent<CharCtr>().IsGrasped)
            return;

        if(receiverChar.GetComponent<CharCtr>().GetCharStateParams().m_ClimbingPara > 0)
        {
            return;
        }

        Transform gripPos = Assets.Scripts.Utility.FindChild(actChar.transform, "GripPoint");
        //检测遇到障碍物不能抓人
        if (gripPos != null)
        {
            RaycastHit gripCheck;
            Ray gripRay = new Ray();
            gripRay.origin = receiverChar.transform.position;
            gripRay.direction = new Vector3(gripPos.transform.position.x - receiverChar.transform.position.x, gripPos.transform.position.y - receiverChar.transform.position.y, 0);
            // Casts from the receiver toward the grip point against the layer mask 1 << 24, with a
            // length equal to the horizontal gap only. The grasp is cancelled only if the first
            // hit carries ObstacleEffectCtr.
            if (Physics.Raycast(gripRay, out gripCheck, Mathf.Abs(gripPos.transform.position.x - receiverChar.transform.position.x), 1 << 24) && gripCheck.collider.gameObject.GetComponent<ObstacleEffectCtr>() != null)
            {
                return;
            }
        }

        // Event parameter 0 is the skill ID and parameter 1 is the animation clip the receiver
        // plays.
        int skillId = info.GetEventParams<int>(0);
        string clipName = info.GetEventParams<string>(1);

        // The actor's current skill is broken using the grasp skill ID before the receiver is
        // taken over.
        actChar.GetComponent<CharSkillCtr>().SkillBreak(skillId, actChar.GetComponent<CharCtr>().GetCharStateParams().IsCharForword, 0, false);


        // Player and AI controllers are switched off so no input or AI logic moves the receiver
        // during the grasp.
        if (receiverChar.GetComponent<PlayerController>() != null)
        {
            receiverChar.GetComponent<PlayerController>().enabled = false;
        }
        if (receiverChar.GetComponent<AIContorller>() != null)
        {
            receiverChar.GetComponent<AIContorller>().enabled = false;
        }

        receiverChar.GetComponent<CharCtr>().GetCharStateParams().SetMoving(MoveType.None);

        //角色切换为非物理行进、禁用碰撞检测，
        //１角色免疫与地图检测Layers的碰撞影响
        //２禁用与子弹的碰撞检测
        //３角色顺滑移动到某些角色身体上Ｘ位置，抓取角色禁用贝塞尔流程中角色的所有碰撞检测
        //４释放完角色时候消去抓取系统特效、还原换父节点,反复处理后还原状态，　角色解除禁用，恢复到抓取前状态（这样能获取角色抓取前的状态）
        receiverChar.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Made kinematic after zeroing velocity so physics stops moving the body while it is
        // parented to the grip point.
        receiverChar.GetComponent<Rigidbody>().isKinematic = true;
        receiverChar.GetComponent<CharCtr>().IsStatic = true;

        receiverChar.GetComponent<CharCtr>().GetCharStateParams().TimeOutPlayStandBy = false;
        receiverChar.GetComponent<CharCtr>().GetCharStateParams().TimeOut = true;//禁用时间停止系统
        receiverChar.GetComponent<CharSkillCtr>().OnSkillEnds(null);

        receiverChar.GetComponent<CharCtr>().GetCharStateParams().m_IsDisable = true;//禁用监听鼠标按键
        // The receiver is turned by which side of the actor it stands on: to the right (positive x
        // difference) gives false, otherwise true.
        if (receiverChar.transform.position.x - actChar.transform.position.x > 0)
        {
            receiverChar.GetComponent<CharCtr>().SetCharForword(false, true, false, true);
        }
        else
        {
            receiverChar.GetComponent<CharCtr>().SetCharForword(true, true, false, true);
        }

        //禁用所有碰撞体
        Collider[] collids = receiverChar.GetComponentsInChildren<Collider>(true);
        foreach (var col in collids)
        {
            col.enabled = false;
        }
        receiverChar.GetComponent<CharCtr>().PlayAnimator(clipName);//播放一个技能动作
        receiverChar.GetComponent<CharCtr>().IsGrasped = true;


        if (gripPos != null)
        {
            // The skill entry is looked up only when a grip point exists; its ClipName is stored
            // on the actor for the grasp's later stages.
            ESkills curEskill = LBase.Get<ESkills>(skillId);

            // The receiver's old parent is saved before reparenting so it can be restored on
            // release.
            receiverChar.GetComponent<CharCtr>().GraspTheCastBeforeParent = receiverChar.transform.parent;
            actChar.GetComponent<CharCtr>().GraspTheCastTarget = receiverChar;
            actChar.GetComponent<CharCtr>().GraspTheCastSkillName = curEskill.ClipName;
            receiverChar.transform.parent = gripPos;
            // Sits 1.5 units below the grip point; the receiver's world z is reused as its local
            // z.
            receiverChar.transform.localPosition = new Vector3(0, -1.5f, receiverChar.transform.position.z);

            // The status added to the actor has one stack, a 100000 duration and a Tolerance of
            // 10000, and its map of function events is empty.
            CharStatusRes status = new CharStatusRes();
            status.MoldeID = Assets.Scripts.Model.Logic.Status.GetNewStatusID(actChar);
            status.m_AddBufferCount = 1;
            status.m_CurLastTime = 100000;
            status.SuccessScale = 100;
            status.MaxTriggerLayer = 1;
            status.FightAttribute = new EStatusFightAttribute()
            {
                Tolerance = 10000,
            };
            status.statusFuncEventList = new Dictionary<StatusFuncType, List<EStatusFuncEvent>>();

            // Attributes are rebuilt right after the add so the actor's FightAttribute reflects
            // the updated status list.
            actChar.GetComponent<CharInstanceModel>().m_CharStatusResList.Add(status);//如果状态绑定在角色实例则添加到角色实例的状态列表中
            //角色属性计算
            actChar.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute = LPlayerStatus.RecalculateRoleAttribute(actChar.GetComponent<CharInstanceModel>().RoleStatus, actChar.GetComponent<CharInstanceModel>(), 0);//计算当前实例的角色属性

            // The new status ID is kept on the actor so that exact status can be found later.
            actChar.GetComponent<CharCtr>().GraspStatusID = status.MoldeID;
        }

    }

    /// <summary>
    /// Applies one HP change in this order: redirect part hits to the owning character, bail out on
    /// coma, pick the attack type, compute damage, scale it for parts, apply it, then play sound,
    /// hit effect and HP UI. specify must contain '#', because both halves of the split are read.
    /// </summary>
    public static void AddHP(GameObject launcher, GameObject receiverChar, bool isLast, int change, float changeScale, int skillID, float volumeRatio, 
        string attMaterialType = "Blade", string specify = "Default#Default", GameObject ShootArea = null)
    {
        CharPartCtr partCtrl = null;
        var curTarget = receiverChar;
        // For a part hit, damage and HP use the owner (CharObj), while curTarget stays the part
        // for effects and number placement.
        if (receiverChar.GetComponent<CharPartCtr>() != null)
        {
            partCtrl = receiverChar.GetComponent<CharPartCtr>();
            receiverChar = partCtrl.CharObj;
        }

        bool isCritted = false;
        // A character in the "Coma" state on animator layer 0 takes no change unless it is flagged
        // as sleeping.
        if (receiverChar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Coma") && !receiverChar.GetComponent<CharCtr>().GetCharStateParams().m_bSleepStatus)
        {
            return;
        }
        CharInstanceModel charDefenseShell = receiverChar.GetComponent<CharInstanceModel>();
        CharInstanceModel charAttack = launcher.GetComponent<CharInstanceModel>();
        //预先处理：攻击方是否有功能性状态，改变攻击类型

        if(charAttack.IsHaveCurrentStatus(StatusFuncType.ChangeAttackType))
        {
            // A ChangeAttackType status on the attacker can replace the attack material type.
            // Either way, the final string must name an AttackType value, because Enum.Parse reads
            // it.
            string changeVolumeType = (string)Status.TriggerStatusByReturnValue(StatusFuncType.ChangeAttackType, launcher);
            if(string.IsNullOrEmpty(changeVolumeType) == false)
            {
                attMaterialType = changeVolumeType;
            }    
        }

        //攻击方式进入伤害计算流程得到伤害值
        int receiveHpChange = LFight.Damage(launcher, receiverChar, charAttack.RoleStatus,
            charDefenseShell.RoleStatus, change, changeScale, (AttackType)Enum.Parse(typeof(AttackType), attMaterialType), out isCritted, skillID);

        if (partCtrl != null)
        {
            partCtrl.ChangeLife(receiveHpChange);
            // The part takes the raw change and the owner takes it scaled. For example, -100 with
            // CurrentScale 0.5 gives the part -100 and the owner -50.
            receiveHpChange = (int)(receiveHpChange * partCtrl.CurrentScale);
        }
        string[] specfyArr = specify.Split('#');
        CharCtr receiverCtrl = receiverChar.GetComponent<CharCtr>();

        // Hostility toward the launcher is recorded before the zero-damage check, so even a zero
        // hit marks the AI as hostile.
        if (receiverChar.GetComponent<AIContorller>() != null)
        {
            receiverChar.GetComponent<AIContorller>().imNPC.AddToFightHostilityList(launcher);
        }

        if (receiverCtrl == null)
        {
            Debug.Log("HP Change Faild!");
            return;
        }
        else
        {
            // A zero change returns here and skips sound, effects, damage numbers and HP UI.
            if (receiveHpChange == 0)
            {
                return;
            }
            charDefenseShell.RoleStatus.AddCurHP(receiveHpChange);
        }
        if (charAttack.RoleStatus.CurHP <= 0)
        {
            launcher.GetComponent<CharCtr>().CharDead(launcher, Vector3.zero, 0);
        }


        // Hit sound plays only while the receiver is still alive; the sound tag is specify's first
        // half.
        if (charDefenseShell.RoleStatus.CurHP > 0)
        {
            if (partCtrl != null)
            {
                Sound.PlaySoundByTag(specfyArr[0], attMaterialType, partCtrl.CharPartEntity.MaterialType, curTarget, volumeRatio);
            }
            else
            {
                Sound.PlaySoundByTag(specfyArr[0], attMaterialType, receiverChar.GetComponent<CharCtr>().roleEntity.FightAttribute.ArmorType.ToString(), curTarget, volumeRatio);
            }
        }

        //命中特效
        Vector3 psnInWorld = Vector3.zero;

        // specify's second half picks the effect mode. "Default" uses the automatic hit effect,
        // "ShootHit<Name" traces along a shot area, "None" plays nothing, and any other text is
        // played as an effect name.
        if (specfyArr[1] == "Default")
        {
            Vector3 firePosition = AreaDetectionCtr.GetColliderMiddle(launcher);//攻击创建点

            //检测子弹轨迹
            Vector3 targetPoint = AreaDetectionCtr.GetColliderMiddle(curTarget);//目标位置
            Vector3 dirV3 = Vector3.Normalize(curTarget.transform.position - launcher.transform.position);//方向
            RaycastHit[] hits = new RaycastHit[0];

            // The ray runs from the launcher's collider middle toward the target, with the layer
            // mask 4352. The last hit on curTarget becomes the hit point.
            hits = Physics.RaycastAll(firePosition, dirV3, Vector3.Distance(firePosition, targetPoint), 4352);//subshoot对撞机检测

            Debug.DrawLine(firePosition, targetPoint);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == curTarget)
                {
                    psnInWorld = hits[i].point;
                }
            }
            // A zero vector serves as "no hit found", so the target's collider middle is used
            // instead.
            if (psnInWorld == Vector3.zero)
            {
                psnInWorld = AreaDetectionCtr.GetColliderMiddle(curTarget);
            }

            Vector3 colliderOffset = Vector3.zero;


            psnInWorld = psnInWorld + colliderOffset;
            // isPerDir is true when the target is to the right of the launcher or level with it on
            // x.
            float dirX = (curTarget.transform.position - launcher.transform.position).x;
            bool isPerDir = true;
            if (dirX < 0)
                isPerDir = false;

            Effect.AutoPlayOnHitEffect(attMaterialType, charDefenseShell.RoleStatus.FightAttribute.ArmorType.ToString(), psnInWorld, curTarget, isPerDir, false);
        }
        else if (specfyArr[1].Contains("ShootHit<"))
        {

            string[] eff = specfyArr[1].Split('<');
            string shootHitName = string.Empty;
            try
            {
                // The text after '<' names the effect; "Default" there selects the automatic hit
                // effect instead.
                shootHitName = eff[1];
            }
            catch
            {
                shootHitName = string.Empty;
                Debug.Log("Gain Shoot Effect name failed!");
            }

            if (ShootArea != null && ShootArea.GetComponent<BoxCollider>() != null)
            {
                BoxCollider box = ShootArea.GetComponent<BoxCollider>();
                // Half of the box's x size, scaled and rotated by its local z angle, gives the
                // offset from the centre to each end. For example, size.x 4, scale 1 and angle 0
                // give xsub 2 and ysub 0.
                float xsub = box.size.x * 0.5f * box.gameObject.transform.lossyScale.x * Mathf.Cos(box.gameObject.transform.localRotation.eulerAngles.z * Mathf.PI / 180);
                float ysub = box.size.x * 0.5f * box.gameObject.transform.lossyScale.y * Mathf.Sin(box.gameObject.transform.localRotation.eulerAngles.z * Mathf.PI / 180);

                Vector3 firstPoint = ShootArea.gameObject.transform.position - new Vector3(xsub, ysub, 0);
                Vector3 secondPoint = ShootArea.gameObject.transform.position + new Vector3(xsub, ysub, 0);

                Vector3 startPoint = firstPoint;
                Vector3 endPoint = secondPoint;
                // The end nearer the launcher becomes the ray start, so the trace follows the
                // shot's direction.
                if (Vector3.Distance(firstPoint, launcher.transform.position) > Vector3.Distance(secondPoint, launcher.transform.position))
                {
                    startPoint = secondPoint;
                    endPoint = firstPoint;
                }

                Vector3 direction = Vector3.Normalize(endPoint - startPoint);
                float distance = Vector3.Distance(endPoint, startPoint);


                float dirX = (curTarget.transform.position - launcher.transform.position).x;
                bool isPerDir = true;
                if (dirX < 0)
                    isPerDir = false;

                // An effect plays at every hit on curTarget along the shot line; with no such hit,
                // nothing plays and psnInWorld stays zero.
                RaycastHit[] hitArr = Physics.RaycastAll(startPoint, direction, distance, 4352);
                for (int i = 0; i < hitArr.Length; i++)
                {
                    if (hitArr[i].collider.gameObject == curTarget)
                    {
                        psnInWorld = hitArr[i].point;
                        if (shootHitName == "Default")
                        {
                            Effect.AutoPlayOnHitEffect(attMaterialType, charDefenseShell.RoleStatus.FightAttribute.ArmorType.ToString(), hitArr[i].point, curTarget, isPerDir, false);
                        }
                        else
                        {
                            Effect.PlayEffectByWorldPos(shootHitName, hitArr[i].point, curTarget, false, isPerDir);
                        }
                    }
                }
            }

        }
        else if (specfyArr[1] != "None")
        {
            //命中特效获取
            Vector3 firePosition = AreaDetectionCtr.GetColliderMiddle(launcher);

            //检测子弹轨迹
            Vector3 targetPoint = AreaDetectionCtr.GetColliderMiddle(curTarget);//目标位置 
            // Uses the same hit-point search as the Default branch, then plays the effect named by
            // specify's second half at that point.
            Vector3 dirV3 = Vector3.Normalize(curTarget.transform.position - launcher.transform.position);//方向
            RaycastHit[] hits = new RaycastHit[0];

            hits = Physics.RaycastAll(firePosition, dirV3, Vector3.Distance(firePosition, targetPoint), 4352);//subshoot对撞机检测

            Debug.DrawLine(firePosition, targetPoint);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject == curTarget)
                {
                    psnInWorld = hits[i].point;
                }
            }
            if (psnInWorld == Vector3.zero)
            {
                psnInWorld = AreaDetectionCtr.GetColliderMiddle(curTarget);
            }

            Vector3 colliderOffset = Vector3.zero;


            psnInWorld = psnInWorld + colliderOffset;

            float dirX = (curTarget.transform.position - launcher.transform.position).x;
            bool isPerDir = true;
            if (dirX < 0)
                isPerDir = false;

            //生成在离命中点最近的攻击flag上的命中效果
            Effect.PlayEffectByWorldPos(specfyArr[1], psnInWorld, curTarget, true, isPerDir);
        }

        // Non-Player, non-Boss receivers get their HP UI refreshed after every applied hit.
        if (receiverChar.tag != "Player" && receiverChar.tag != "Boss")
        {
            float curHP = charDefenseShell.RoleStatus.CurHP;
            float lifeLimit = charDefenseShell.RoleStatus.FightAttribute.LifeLimit;
            string name = receiverChar.name;
            EnemyHpUi(curHP, lifeLimit, name, receiverChar);
        }

        //显示掉血伤害值
        if (curTarget.GetComponent<CharPartCtr>() != null)
        {
            // A part hit shows its damage number at the hit point; other hits show it at the
            // owner's position.
            HpFace(3, psnInWorld, receiveHpChange, false,curTarget);
        }
        else
        {
            HpFace(3, receiverChar.transform.position, receiveHpChange, false, curTarget);
        }

        // On the last hit, the role is looked up by m_RoleName; a Boss-type role stops here, and
        // any other found role refreshes the HP UI again.
        if (isLast && receiverChar.tag != "Player" && receiverChar.tag != "Boss")
        {
            ERole role = LObjectIndex.GetRoleByRoleName(receiverCtrl.m_RoleName);
            if (role != null)
            {
                if (role.Type == CharType.Boss)
                {
                    return;
                }
                float curHP = receiverChar.GetComponent<CharInstanceModel>().RoleStatus.CurHP;
                float lifeLimit = receiverChar.GetComponent<CharInstanceModel>().RoleStatus.FightAttribute.LifeLimit;
                string name = receiverChar.name;
                EnemyHpUi(curHP, lifeLimit, name, receiverChar);
            }
        }
    }


    public static GameObject GetCasterObj(GameObject launcher, string objectName, float time = 100)
    {
        GameObject caster = new GameObject();
        caster.name = objectName;
        caster.transform.position =AreaDetectionCtr.GetColliderMiddle(launcher);
        CharInstanceModel charInstanceModel = caster.AddComponent<CharInstanceModel>();
        // RoleStatus is taken from the launcher's Copy() result and then renamed to objectName.
        charInstanceModel.RoleStatus = launcher.GetComponent<CharInstanceModel>().RoleStatus.Copy();
        charInstanceModel.RoleStatus.Name = caster.name;
        CharCtr casterCtrl = caster.AddComponent<CharCtr>();
        casterCtrl.m_RoleName = launcher.GetComponent<CharCtr>().m_RoleName;
        // Marked static, like the grasped receiver, and its facing matches the launcher at
        // creation time.
        casterCtrl.IsStatic = true;
        casterCtrl.GetCharStateParams().IsCharForword = launcher.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;
        LifeTimeCtr casterObj = caster.AddComponent<LifeTimeCtr>();
        // CreatGravity later replaces this lifetime when objectName contains "_Caster".
        casterObj.m_LifeTime = time;

        var casterBack = caster.AddComponent<CharActionCallBacks>();
        return caster;
    }

}
