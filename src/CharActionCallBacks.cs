/*
 * Receives string-parameter calls from animator events on a character and turns them into physics
 * forces, spawned prefabs and skill events. SkillHitRange, AddForce, AddRelativeForce and
 * LaunchMissile first pass their parameter through RemoveEventIDFromParamStr to drop the event ID
 * after a colon; the two force handlers then split the rest on commas. A timed AddForce also
 * queues an UnceasingForceInfo in m_UnceasingForceAdding. FixedUpdate reapplies each live entry
 * every physics step, and Update counts their time down and removes them once expired or once the
 * owner's CharSkillCtr reports it has left its skill. Skill, boss and area events are parsed and
 * run by SkillEventsAct, and area events also spawn and configure an AreaDetectionCtr.
 */
using Assets.Scripts;
using Assets.Scripts.Model;
using Assets.Scripts.Model.Logic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One queued force, which FixedUpdate reapplies as Dir * ForcePow on each physics step until
/// lasttime runs out.
/// </summary>
public class UnceasingForceInfo
{
    

    /// <summary>
    /// Remaining seconds. Update subtracts Time.deltaTime each frame and clamps the value at -1,
    /// and the entry is removed once it reaches zero or below.
    /// </summary>
    public float lasttime;
    public int ForcePow;
    public Vector3 Dir = Vector3.zero;
    /// <summary>
    /// Object whose CharSkillCtr gates the force. AddForce sets it to the character itself, and if
    /// that component exists and reports it is not in a skill, Update removes the entry early.
    /// </summary>
    public GameObject Powerobj;
}

/// <summary>
/// Animator 引擎通过该脚本进行游戏状态的管理
/// </summary>
public class CharActionCallBacks : MonoBehaviour
{
    /// <summary>
    /// Untyped list holding only UnceasingForceInfo entries, which are cast back on each read.
    /// AddForce adds entries, Update removes them and FixedUpdate applies them.
    /// </summary>
    public ArrayList m_UnceasingForceAdding = new ArrayList();

    private void Update()
    {
        if (LGame.IsStop)
        {
            return;
        }

        // Objects whose name contains "_Caster" neither age nor prune their queued forces here,
        // and FixedUpdate skips them too.
        if (this.name.Contains("_Caster"))
            return;
        // Aging runs as its own pass because the removal pass below stops at its first expired
        // entry, so entries after that one still lose this frame's time.
        for (int i = 0; i < m_UnceasingForceAdding.Count; i++)
        {
            UnceasingForceInfo info = (UnceasingForceInfo)m_UnceasingForceAdding[i];
            info.lasttime = info.lasttime - Time.deltaTime;
            info.lasttime = Mathf.Max(-1, info.lasttime);
        }
        for (int i = 0; i < m_UnceasingForceAdding.Count; i++)
        {
            UnceasingForceInfo info = (UnceasingForceInfo)m_UnceasingForceAdding[i];
            // The break means only one expired entry is removed per frame. With two expired
            // entries, the second goes on the next frame, and FixedUpdate ignores it meanwhile
            // because it only applies entries whose lasttime is above zero.
            if (info.lasttime <= 0)
            {
                m_UnceasingForceAdding.RemoveAt(i);
                break;
            } else if (info.Powerobj != null && info.Powerobj.GetComponent <CharSkillCtr>() != null && info.Powerobj.GetComponent<CharSkillCtr>().GetIsInSkill() == false)
            {
                m_UnceasingForceAdding.RemoveAt(i); 
            }
        }
    }

    private void FixedUpdate()
    {
        if (LGame.IsStop)
        {
            return;
        }

        // While SharedBattleCtr.FixWaitTime is positive, queued forces act only on objects tagged
        // "Player". Other objects keep their entries, and Update still runs their time down.
        if (SharedBattleCtr.FixWaitTime > 0 && this.gameObject.tag != "Player")
        {
            return;
        }
        if (this.name.Contains("_Caster"))
            return;
        for (int i = 0; i < m_UnceasingForceAdding.Count; i++)
        {
            UnceasingForceInfo info = (UnceasingForceInfo)m_UnceasingForceAdding[i];
            if (info.lasttime > 0)
            {
                Rigidbody rigidbody = null;
                try
                {
                    rigidbody = this.gameObject.GetComponent<Rigidbody>();
                    CharCtr charctr = this.gameObject.GetComponent<CharCtr>();

                }
                catch
                {
                    Debug.Log("Get Rigidbody or CharCtr Faild in GameObject: " + gameObject.name);
                }

                // Velocity is zeroed before each force, so the resulting motion comes from the
                // queued forces and not from leftover momentum. Example: Dir (1,0,0) with ForcePow
                // 200 adds a force of (200,0,0) on every physics step while lasttime stays above
                // zero.
                rigidbody.velocity = Vector3.zero;
                rigidbody.AddForce(info.Dir * info.ForcePow);
                
            }
        }
    }


    /// <summary>
    /// 解析Params里面的前两段字符，这两段字符用户给动画播放器确定EventID
    /// </summary>
    /// <param name="paramstr"></param>
    /// <returns></returns>
    private string RemoveEventIDFromParamStr(string paramstr)
    {

        // The string is split on ':' only. Text without a colon comes back unchanged, and text
        // with a single colon returns the part before it, so "Prefabs/Hit:2" gives "Prefabs/Hit".
        // Two or more colons log a message and yield string.Empty.
        string[] EventStrArray = paramstr.Split(':');
        if (EventStrArray.Length < 2)
        {
            return paramstr;
        }
        else if (EventStrArray.Length == 2)
        {

            return EventStrArray[0];
        }
        else
        {
            UnityEngine.Debug.Log("Invalid Params in Event with params of " + paramstr);
            return string.Empty;
        }
    }


    // 控制技能具有范围伤害的预制体加载
    public void SkillHitRange(string RangeObj)
    {
        // The stripped text is used directly as the resource path.
        RangeObj = RemoveEventIDFromParamStr(RangeObj);

        GameObject rangeObject = null;
        try
        {
            // Instantiate throws when the load returns null, so a missing resource ends in the
            // log-and-return below.
            rangeObject = UnityEngine.Object.Instantiate(RENNETIXResource.Load(RangeObj)) as GameObject;

        }
        catch
        {
            Debug.Log("RangeObj loading failed!");
            return;
        }

        // worldPositionStays is false, so the prefab's own position, rotation and scale become
        // local values under the character, and the range object moves with it.
        rangeObject.transform.SetParent(gameObject.transform, false);
    }

    // 技能动作标识结束
    public void SkillActionEnd()
    {
        // Sets the Animator integer "StandBy" to 1; what that changes depends on the Animator
        // controller's transitions.
        GetComponent<Animator>().SetInteger("StandBy", 1);
    }

  
    /// <summary>
    /// AddForce方法，用于使物体添加向量力
    /// </summary>
    /// <param name="StrParam">包含参数信息的字符串</param>
    ///  argvs [0] [1] [2] x y z force value
    /// argvs[3] for type  [Forword , Backword , World] Foword and Backword
    public void AddForce(string StrParam)
    {

        // Expected fields after stripping are x,y,z,power[,mode[,seconds]]. Mode Forword or
        // Backword mirrors x according to facing, World or any other word leaves the vector as
        // given, and a sixth field makes the force persist.
        StrParam = RemoveEventIDFromParamStr(StrParam);

        Rigidbody rigidbody;
        bool rightFacingNess = true;
        try
        {
            rigidbody = this.gameObject.GetComponent<Rigidbody>();

            // IsCharForword is true when the character faces right. A missing CharCtr throws on
            // this dereference, so such objects log and return without any force.
            rightFacingNess = this.gameObject.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;
        }
        catch
        {
            Debug.Log("There's no Rididbody component on item: " + gameObject.name + " !!");
            return;
        }
        try
        {
            // Too few fields throw IndexOutOfRangeException, which the outer catch turns into a
            // log line with no force applied.
            string[] forceFields = StrParam.Split(',');
            Vector3 forceVector = new Vector3(Utility.ToFloat(forceFields[0]), Utility.ToFloat(forceFields[1]), Utility.ToFloat(forceFields[2]));
            int forcepow = Utility.ToInt(forceFields[3]);

            if (forceFields.Length > 4)
            {
                // Forword keeps x pointing where the character faces, so facing left flips its
                // sign. Example: "2,1,0,100,Forword" while facing left gives (-2,1,0) and a force
                // of (-200,100,0).
                if (forceFields[4] == "Forword")
                {
                    if (!rightFacingNess)
                    {
                        forceVector = new Vector3(-1 * Utility.ToFloat(forceFields[0]), Utility.ToFloat(forceFields[1]), Utility.ToFloat(forceFields[2]));
                    }
                }
                else if (forceFields[4] == "Backword")
                {
                    // Backword is the mirror case: x flips when the character faces right, pushing
                    // it behind itself.
                    if (rightFacingNess)
                    {
                        forceVector = new Vector3(-1 * Utility.ToFloat(forceFields[0]), Utility.ToFloat(forceFields[1]), Utility.ToFloat(forceFields[2]));
                    }
                }
                else if (forceFields[4] == "World")
                {
                    forceVector = new Vector3(forceVector.x, forceVector.y, forceVector.z);
                }


            }


            // With a duration field, the same vector and power are also queued, so FixedUpdate
            // keeps pushing for that many seconds unless the character leaves its skill first. The
            // immediate push below happens either way. Example: a sixth field of 0.5 keeps the
            // force for half a second of Update time.
            if (forceFields.Length > 5)
            {

                float lastTime = Utility.ToFloat(forceFields[5]);
               

                UnceasingForceInfo unceasingForce = new UnceasingForceInfo();
                unceasingForce.ForcePow = Utility.ToInt(forceFields[3]);
                unceasingForce.Dir = forceVector;
                unceasingForce.lasttime = lastTime;
                unceasingForce.Powerobj = gameObject;
              
                m_UnceasingForceAdding.Add(unceasingForce);
            }

                // Velocity is zeroed so the push replaces the current motion instead of adding to
                // it.
                rigidbody.velocity = Vector3.zero;
                rigidbody.AddForce(forceVector * forcepow);
        }
        catch
        {
            Debug.Log("Invalid params in animator event!");
        }
    }


    /// <summary>
    /// 通过相对于非等比例缩放的向量方向对物体进行施加推力
    /// </summary>
    /// <param name="StrParam"></param>
    public void AddRelativeForce(string StrParam)
    {
        // Expected fields are direction,power, where direction is Forword or Backword relative to
        // the character's facing. Only world right or left is ever produced.
        StrParam = RemoveEventIDFromParamStr(StrParam);

        Rigidbody rigidbody;
        bool facingright;
        try
        {
            rigidbody = this.gameObject.GetComponent<Rigidbody>();
            facingright = this.gameObject.GetComponent<CharCtr>().GetCharStateParams().IsCharForword;
        }
        catch
        {
            Debug.Log("There's no Rididbody component on item: " + gameObject.name + " !!");
            return;
        }
        try
        {
            string[] forceFields = StrParam.Split(',');
            string forceDirection = forceFields[0];
            int forcepow = Utility.ToInt(forceFields[1]);
            // In World coordinate , the vector3.Right stay on the direction of Right ( Not relative to the charcter's body ).
            Vector3 forceVector = Vector3.zero;
            // Any other direction word leaves the vector at zero, so the call still zeroes
            // velocity and simply stops the body. Example: "Backword,300" while facing right
            // yields Vector3.left * 300.
            if (forceDirection == "Forword")
            {
                if (facingright)
                {
                    forceVector = Vector3.right;
                }
                else if (!facingright)
                {
                    forceVector = Vector3.left;
                }
            }
            else if (forceDirection == "Backword")
            {
                if (!facingright)
                {
                    forceVector = Vector3.right;
                }
                else if (facingright)
                {
                    forceVector = Vector3.left;
                }
            }
                rigidbody.velocity = Vector3.zero;
                rigidbody.AddForce(forceVector * forcepow);
          
        }
        catch
        {
            Debug.Log("Invalid params in animator event!");
        }
    }

    /// <summary>
    /// 用于控制前跳的向量推力
    /// </summary>
    /// <param name="id"></param>
    public void AddJumpForce(string id)
    {
        // The argument is not read; the force comes from CharCtr.m_JumpPower. Unlike the other
        // force handlers, this one does not zero velocity, so the jump adds to the current motion.
        Rigidbody rigidbody;
        CharCtr charctr;
        try
        {
            rigidbody = this.gameObject.GetComponent<Rigidbody>();
            charctr = this.gameObject.GetComponent<CharCtr>();
        }
        catch
        {
            Debug.Log("There's no Rididbody or CharCtr component on Player: " + gameObject.name + " !!");
            return;
        }

        rigidbody.AddForce(Vector3.up * charctr.m_JumpPower);
    }

    /// <summary>
    /// 控制技能产生投掷物
    /// </summary>
    /// <param name="PrefabName"></param>
    public void LaunchMissile(string PrefabName)
    {
        // The stripped parameter names the missile prefab to load.
        PrefabName = RemoveEventIDFromParamStr(PrefabName);
        GameObject MissileObj = null;
        try
        {
            MissileObj = UnityEngine.Object.Instantiate(RENNETIXResource.Load(PrefabName)) as GameObject;
        }
        catch
        {

            UnityEngine.Debug.Log("MissileObj loading failed!");
            return;
        }

        
        // Stores this character as the missile's m_MissileMaster. The loaded prefab must carry a
        // Missile component for this line to succeed.
        MissileObj.GetComponent<Missile>().m_MissileMaster = gameObject;
    }

    /// <summary>
    /// Parses the raw string, event ID included, with SkillEventsAct, then runs it with no explicit
    /// target list, this object as the source and this component passed along.
    /// </summary>
    public void SkillEvent(string EventParams)
    {
        SkillEventAnalysisInfo info = SkillEventsAct.EventParamsAnalysis(EventParams);
        if (info == null)
        {
            Debug.Log("Faild to analysis params with str: " + EventParams);
            return;
        }
        SkillEventsAct.ExecuteEvent(info, null, gameObject, this);
    }

    /// <summary>
    /// 产生与地面接触的技能作用效果
    /// </summary>
    /// <param name="EventParams"></param>
    public void SkillEventBaseOnArea(string EventParams)
    {
        // Objects on layer 10 ignore area events entirely.
        if (this.gameObject.layer == 10)
            return;
        SkillEventAnalysisInfo eventInfo = SkillEventsAct.EventParamsAnalysis(EventParams);
        if (eventInfo == null)
        {
            Debug.Log("Faild to analysis params with str: " + EventParams);
            return;
        }

        // Area events require area parameters, so a parse without them stops here.
        if (eventInfo.AreaParams == null)
        {
            Debug.Log("There's no AreaParams in EventParams: " + EventParams);
            return;
        }

        // Area prefabs are looked up by name under Prefabs/SkillArea/.
        GameObject AreaSkill = RENNETIXResource.Load("Prefabs/SkillArea/" + eventInfo.AreaParams.m_AreaName) as GameObject;

        
        if (AreaSkill == null)
        {
            Debug.Log("Can not Load Area Obj: " + eventInfo.AreaParams.m_AreaName);
            return;
        }
        
        GameObject AreaSkillObj = GameObject.Instantiate<GameObject>(AreaSkill);

        if (AreaSkillObj == null)
        {
            Debug.Log("Can not find SkillArea Object named: " + eventInfo.AreaParams.m_AreaName);
            return;
        }



        // 将技能效果区域安插到可控制的游戏对象下
        Vector3 areaLocalPosition = AreaSkillObj.transform.position;
        
        // The position captured above is the prefab's authored position, because the instance has
        // no parent yet. It is reapplied as localPosition after parenting, so it becomes an offset
        // from the chosen parent.
        Transform _ParentTransform = this.gameObject.transform;
        // When m_ParentNode is set, the area goes under the child of that name found by
        // Utility.FindChild; otherwise it goes directly under this character.
        if (!string.IsNullOrEmpty(eventInfo.AreaParams.m_ParentNode))
        {
           _ParentTransform = Utility.FindChild(_ParentTransform, eventInfo.AreaParams.m_ParentNode);
        }

        AreaSkillObj.transform.SetParent(_ParentTransform);
        AreaSkillObj.transform.localPosition = areaLocalPosition;


        // The detector is added at runtime and receives this character through Init before the
        // parsed area settings are copied onto it. The parsed event itself is stored in
        // m_FullEventInfoList.
        AreaDetectionCtr areaDetector = AreaSkillObj.AddComponent<AreaDetectionCtr>();
        areaDetector.Init(gameObject, false);
        areaDetector.m_LifeTime = eventInfo.AreaParams.m_LifeTime;
        areaDetector.m_EffCountLimit = eventInfo.AreaParams.m_LimitEffCount;
        areaDetector.m_EffInterval = eventInfo.AreaParams.m_EffInterval;
        areaDetector.m_SceneBreakID = eventInfo.AreaParams.m_SceneBreakParam;
        areaDetector.m_TriggerCountLimit = eventInfo.AreaParams.m_TriggerCountLimit;
        areaDetector.m_IsFriendlyEvent = eventInfo.AreaParams.m_IsFriendlyEvent;
        areaDetector.m_IsContainsSelfByFriendly = eventInfo.AreaParams.m_IsContainsSelfByFriendly;
        areaDetector.m_IsOneObjTriggerOnce = eventInfo.AreaParams.m_IsOneObjTriggerOnce;
        areaDetector.m_UnscaledTime = eventInfo.AreaParams.m_UnscaledTime;
        areaDetector.m_FullEventInfoList.Add(eventInfo);
    }

    public void BossEventBaseOnPart(string Param)
    {
        // The area is put under the part named by the area's parent node.
        SkillEventBaseOnArea(Param);
    }

    /// <summary>
    /// Boss events take the same path as SkillEvent.
    /// </summary>
    public void BossEvent(string EventParams)
    {
        SkillEvent(EventParams);
    }

    public void BossPartEvent(string EventParams)
    {
        SkillEventAnalysisInfo info = SkillEventsAct.EventParamsAnalysis(EventParams);
        if (info == null)
        {
            Debug.Log("Faild to analysis params with str: " + EventParams);
            return;
        }
        // The boss's living parts receive the event.
        List<GameObject> parts = new List<GameObject>();
        // Without includeInactive, GetComponentsInChildren checks this object and its active
        // children only. Parts flagged IsDead are dropped, so if every part is dead, an empty list
        // is passed.
        foreach (CharPartCtr part in GetComponentsInChildren<CharPartCtr>())
        {
            if (!part.IsDead)
            {
                parts.Add(part.gameObject);
            }
        }
        SkillEventsAct.ExecuteEvent(info, parts, gameObject, this);
    }

  
    /// <summary>
    /// 接受玩家任务成功的结果
    /// </summary>
    public void MissionSuccess()
    {
        // Enables the gate camera's CameraEffect, adding one if absent, then spawns the
        // MissionSuccess UI prefab without a parent.
        CameraEffect cameraEffect = LWeather.GetGateCamera().GetComponent<CameraEffect>();

        if (cameraEffect == null)
        {
            // A newly added component starts enabled, so only the existing-component branch needs
            // to set the flag.
            LWeather.GetGateCamera().AddComponent<CameraEffect>(); 
        }
        else
        {
            cameraEffect.enabled = true;
        }
        // This prefab is loaded through GameResource rather than RENNETIXResource, and a null
        // result is only logged.
        GameObject successEffect = UnityEngine.Object.Instantiate(GameResource.Load("Prefabs/UI/MissionSuccess")) as GameObject;

        if (successEffect == null)
        {
            UnityEngine.Debug.Log("This GameObject can not null");
        }
    }

}
