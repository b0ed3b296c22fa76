/*
 * Spawns pooled visual effects through EffectPoolManager.CreateEffect at a screen, viewport, world
 * or object-bound position and wires each one into the battle systems. Most entry points follow
 * the same order: create the effect, register it in the owner's CharCtr effect list with a skill
 * ID, delay and type, set CasterId, particle speed and the player flag on its EffectCtr, then hand
 * it to the shared EffectMgr. The player flag comes from IsPlayerEffect, which checks only the
 * Player tag. When the shared EffectMgr is missing the methods return null, although the effect
 * was already created and possibly registered.
 */
using Assets.Scripts;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Effect
{
    /// <summary>
    /// 在屏幕的指定位置，按照屏幕坐标系播放特效。XY为屏幕坐标，从左下角开始计算。Z为和摄像机的距离
    /// </summary>
    public static GameObject PlayEffectByScreenPos(string EffPrefabName, Vector3 ScreenPos, GameObject Obj,bool IsUnScale,int skillID,float delayTime)
    {
        //按照玩家坐标系放置特效
        Camera camera = LWeather.GetGateCamera().GetComponent<Camera>();

        if (camera == null)
        {
            Debug.Log("Can not find Camera Component in Main Camera");
            return null;
        }

        // ScreenToWorldPoint treats ScreenPos.z as the distance from the camera, so (0, 0, 10)
        // lands 10 units in front of the camera at the bottom-left corner of the view.
        Vector3 worldPos = camera.ScreenToWorldPoint(ScreenPos);

        //Effect 存在Cache目录中，材料类
        GameObject result = EffectPoolManager.CreateEffect(EffPrefabName, null, worldPos,IsPlayerEffect(Obj));

        if (result == null)
        {
            Debug.Log("Can not Create Effect from prefab: " + EffPrefabName);
            return null;
        }
        // Without an owning object the effect is neither registered on a character nor given a
        // CasterId, particle speed scale or player flag.
        if(Obj != null)
        {
            CharCtr ctr = Obj.GetComponent<CharCtr>();
            //添加到控制脚本的特效列表中
            if(ctr != null) 
            {
                // Every effect spawned here registers with type 1; only PlayEffectByWorldPos uses
                // type 2, for status effects.
                ctr.AddEffect(skillID,delayTime,result,1);
            }
            //IP记录 检查碰撞的技能ID  在被攻击中检查这个事件
            if (result.GetComponent<EffectCtr>() != null)
            {
                result.GetComponent<EffectCtr>().CasterId = skillID;
                result.GetComponent<EffectCtr>().SetParticleSpeedScale(Obj);
                result.GetComponent<EffectCtr>().SetPlayerEffect(IsPlayerEffect(Obj));

            }
        }
        //加入特效管理统一控制
        EffectMgr effMgr = SharedBattleCtr.GetSharedEffectMgr();
        // Returning null here still leaves the effect spawned and, when Obj has a CharCtr, already
        // in its effect list.
        if (effMgr == null)
        {
            Debug.Log("Can not find EffectMar in SharedBattleCtr:" + EffPrefabName);
            return null;
        }
        // The manager receives the inverse of IsUnScale, so an effect marked unscaled is added
        // with false.
        effMgr.AddEffToManager(result, !IsUnScale);
        return result;

       
    }

    /// <summary>
    /// 在视口的指定位置，按照视口坐标系播放特效。XY为视口坐标（0到1），从左下角开始计算。Z为和摄像机的距离
    /// </summary>
    public static GameObject PlayEffectByViewPos(string EffPrefabName, Vector3 viewPos, GameObject Obj = null, bool IsUnScale = true, int skillID = 0, float delayTime = 0f)
    {
        //按照玩家坐标系放置特效
        Camera camera = LWeather.GetGateCamera().GetComponent<Camera>();

        if (camera == null)
        {
            Debug.Log("Can not find Camera Component in Main Camera");
            return null;
        }

        // Viewport X and Y run from 0 to 1, so (0.5, 0.5, 10) is the centre of the view, 10 units
        // from the camera.
        Vector3 worldPos = camera.ViewportToWorldPoint(viewPos);

        //Effect 存在Cache目录中，材料类
        GameObject result = EffectPoolManager.CreateEffect(EffPrefabName, null, worldPos, IsPlayerEffect(Obj));

        if (result == null)
        {
            Debug.Log("Can not Create Effect from prefab: " + EffPrefabName);
            return null;
        }
        // Same registration as the screen-position variant; with the defaults the skill ID and
        // delay are both 0.
        if (Obj != null)
        {
            CharCtr ctr = Obj.GetComponent<CharCtr>();
            //添加到控制脚本的特效列表中
            if (ctr != null)
            {
                ctr.AddEffect(skillID, delayTime, result,1);
            }
            //IP记录 检查碰撞的技能ID  在被攻击中检查这个事件
            if (result.GetComponent<EffectCtr>() != null)
            {
                result.GetComponent<EffectCtr>().CasterId = skillID;
                result.GetComponent<EffectCtr>().SetParticleSpeedScale(Obj);
                result.GetComponent<EffectCtr>().SetPlayerEffect(IsPlayerEffect(Obj));
            }
        }
        //加入特效管理统一控制
        EffectMgr effMgr = SharedBattleCtr.GetSharedEffectMgr();
        if (effMgr == null)
        {
            Debug.Log("Can not find EffectMar in SharedBattleCtr:" + EffPrefabName);
            return null;
        }
        // IsUnScale defaults to true for this method, so by default the manager is given false.
        effMgr.AddEffToManager(result, !IsUnScale);
        return result;
    }

    /// <summary>
    /// 播放绑定在Obj上的特效
    /// IP记录 IP值顺便记下了
    /// </summary>
    public static GameObject PlayEffectByBindObj(string EffPrefabName, GameObject GameObjectPos, bool IsFollow = true, bool IsUnScale = false,string pointName=null,int effType=0,int CasterID = 0,float delayTime =0.0f,bool showBoxTop = false,bool skillEndDestroy = false)
    {
        // @Run is a placeholder resolved per character and ground: role Knight on ground type
        // Grass first tries Prefabs/Effects/Knight_Run_Grass and falls back to Knight_Run_Default
        // when that prefab does not load. Without a CharCtr the placeholder name is passed on
        // unchanged.
        if (EffPrefabName == "@Run")
        {
            if (GameObjectPos.GetComponent<CharCtr>() != null)
            {
                string effectName = GameObjectPos.GetComponent<CharCtr>().m_RoleName + "_Run_" + GameObjectPos.GetComponent<CharCtr>().CurrentGroundType;
                if (RENNETIXResource.Load("Prefabs/Effects/" + effectName) != null)
                {
                    EffPrefabName = effectName;
                }
                else
                {
                    EffPrefabName = GameObjectPos.GetComponent<CharCtr>().m_RoleName + "_Run_Default";
                }
            }
        }

        // While the character is in water these landing, run and jump prefabs are suppressed, and
        // the method returns null without creating anything.
        if (GameObjectPos.GetComponent<CharCtr>() != null && GameObjectPos.GetComponent<CharCtr>().InWater)
        {
            if (EffPrefabName == "Erza_landing_1" ||
                EffPrefabName == "Erza_run_1" ||
                EffPrefabName == "erza_jumpS23" ||
                EffPrefabName == "Erza_jump2" ||
                EffPrefabName == "Erza_jump1"
                )
            {
                return null;
            }
        }
        //按照 玩家坐标系 放置特效
        Vector3 targetPos = Vector3.zero;
        
        Transform transform = null;
        // A following effect is created under a parent transform, the named child if one is found,
        // otherwise the object itself, and starts at that parent's position.
        if (IsFollow)
        {
            if (String.IsNullOrEmpty(pointName))
            {
                transform = GameObjectPos.transform;
            }
            else
            {
                Transform tempTransform = GameObjectPos.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.gameObject.name == pointName);
                // A named child that carries its own ParticleSystem is not used as parent; the
                // object's root transform is used instead.
                if (tempTransform != null && tempTransform.gameObject.GetComponent<ParticleSystem>() == null)
                {
                    transform = tempTransform;
                }
                else
                {
                    transform = GameObjectPos.transform;
                }
            }
            targetPos = transform.transform.position;
        }
        else
        {
            // A non-following effect gets no parent, since transform stays null; only its start
            // position is taken from the named child or the object.
            if (String.IsNullOrEmpty(pointName))
            {
                targetPos = GameObjectPos.transform.position;
            }
            else
            {
                Transform tempTransform = GameObjectPos.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.gameObject.name == pointName);
                if (tempTransform != null)
                {
                    targetPos = tempTransform.position;
                }
                else
                {
                    targetPos = GameObjectPos.transform.position;
                }
            }
        }
        //Effect 存在Cache目录中，材料类
        GameObject result = EffectPoolManager.CreateEffect(EffPrefabName, transform, targetPos,IsPlayerEffect(GameObjectPos));
       
        if (result == null)
        {
            Debug.Log("No Effect Res: " + EffPrefabName);
            return null;
        }
        else if (result.GetComponent<EffectCtr>() == null)
        {
            // Every later step relies on EffectCtr, so an effect without one returns null before
            // it is registered with the character or the manager.
            Debug.Log("No Effect Ctr Script in Effect: " + EffPrefabName);
            return null;
        }

		
        //IP记录 记录下effect的ip和上下文id,方便条件检查释放
		CharCtr ctr = GameObjectPos.GetComponent<CharCtr>();
        //添加到控制脚本的特效列表中
        if (ctr != null && effType > 0)
        {

            // Registration happens only for a positive effType, which is passed through with
            // skillEndDestroy; the default 0 keeps the effect out of the character's list.
            ctr.AddEffect(CasterID,delayTime,result,effType,skillEndDestroy);
        }

        if (result.GetComponent<EffectCtr>() != null)
        {
            result.GetComponent<EffectCtr>().CasterId = CasterID;
            result.GetComponent<EffectCtr>().SetParticleSpeedScale(GameObjectPos);
            result.GetComponent<EffectCtr>().SetPlayerEffect(IsPlayerEffect(GameObjectPos));
        }
        
        if (IsFollow)
        {
            //不支持被跟随对象的缩放   如果需要缩放，则把被跟随对象作为特效的第二个父节点
            Vector3 targetTransform = result.transform.localPosition;
            // A following effect keeps the local position CreateEffect gave it under the parent;
            // showBoxTop lifts it by the BoxCollider's height plus 0.2, so height 1.8 raises it by
            // 2.0. This reads the collider through ctr, so showBoxTop expects a CharCtr on the
            // object.
            if (showBoxTop && ctr.GetComponent<BoxCollider>() != null)
            {
                result.transform.localPosition = new Vector3(targetTransform.x, targetTransform.y + ctr.GetComponent<BoxCollider>().size.y + 0.2f, targetTransform.z);
            }
            else
            {
                result.transform.localPosition = targetTransform;
            }
			
        }
        else
        {
            Vector3 targetTransform;

            // The position is looked up again the same way as above; as the effect has no parent,
            // its localPosition equals its world position.
            if (String.IsNullOrEmpty(pointName))
            {
                targetTransform = GameObjectPos.transform.position;
            }
            else
            {
                Transform tempTransform = GameObjectPos.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.gameObject.name == pointName);
                if (tempTransform != null)
                {
                    targetTransform = tempTransform.position;
                }
                else
                {
                    targetTransform = GameObjectPos.transform.position;
                }
            }
           // Unlike the following case, the lift here is the collider height alone, with no 0.2
           // added.
           if (showBoxTop && ctr.GetComponent<BoxCollider>() != null)
            {
                result.transform.localPosition = new Vector3(targetTransform.x, targetTransform.y + ctr.GetComponent<BoxCollider>().size.y, targetTransform.z);
            }
            else
            {
                result.transform.localPosition = targetTransform;
            }

            // Player and NPC effects grow with the owner's Y scale: a character with Y scale 1.5
            // turns a unit-scale effect into scale 1.5.
            if (GameObjectPos.tag == "Player" || GameObjectPos.tag == "NPC")
                result.transform.localScale = result.transform.localScale * GameObjectPos.transform.localScale.y;

            // The Unity object converts to true only when a CharCtr component exists.
            if (GameObjectPos.GetComponent<CharCtr>() == true)
            {
                // Adding 720 before the modulo keeps the yaw between 0 and 360 even when the input
                // is negative.
                float roleEulerAnglesY = (GameObjectPos.transform.localRotation.eulerAngles.y + 720) % 360;

                // The effect faces only one of two directions: yaw below 90 or above 270 maps to
                // 0, so 300 gives 0, while 90 through 270 inclusive maps to 180, so 90 gives 180.
                if ((roleEulerAnglesY >= 0 && roleEulerAnglesY < 90) || (roleEulerAnglesY > 270 && roleEulerAnglesY <= 360))
                {
                    result.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
                else
                {
                    result.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                
            }
            else
            {
                // Objects without a CharCtr pass their full world rotation on to the effect.
                result.transform.rotation = GameObjectPos.transform.rotation;
            }
            
        }

        //重力特效联动
        if (GameObjectPos.GetComponent<GravityDamageCtr>() != null)
        {
            GameObjectPos.GetComponent<GravityDamageCtr>().list.Add(result);
        }
        //加入特效管理统一控制
        EffectMgr effMgr = SharedBattleCtr.GetSharedEffectMgr();
        if (effMgr == null)
        {
            Debug.Log("Can not find EffectMar in SharedBattleCtr:" + EffPrefabName);
            return null;
        }
        effMgr.AddEffToManager(result, !IsUnScale);
        return result;
        
    }

    /// <summary>
    /// 在三维场景中的特定位置播放特效
    /// </summary>
    public static GameObject PlayEffectByWorldPos(string EffPrefabName, Vector3 worldPos = default, GameObject targetObj = null, bool IsUnScale = false, bool forword = true, int skillID = 0, float delayTime = 0f, bool isStatus = false)
    {
        // An unscaled effect is always treated as a player effect; otherwise the flag follows
        // targetObj's Player tag, and a null targetObj gives false.
        bool isPlayerEffect = IsUnScale;

        if (isPlayerEffect == false)
        {
            isPlayerEffect = IsPlayerEffect(targetObj);
        }


        //Effect 存在Cache目录中，材料类
        GameObject result = EffectPoolManager.CreateEffect(EffPrefabName, null, worldPos, isPlayerEffect);

		// Unlike the screen and viewport variants, a missing EffectCtr is rejected here, so the
		// EffectCtr calls below always have a component to work on.
		if (result == null || result.GetComponent<EffectCtr>() == null)
        {
            
			Debug.Log("Can not Create Effect from prefab: " + EffPrefabName);
            return null;
        }
        //IP记录 检查碰撞的技能ID  在被攻击中检查这个事件

        if (targetObj != null)
        {
            CharCtr ctr = targetObj.GetComponent<CharCtr>();
            //添加到控制脚本的特效列表中
            if (ctr != null)
            {
                // Status effects register with type 2 and all others with type 1; a targetObj
                // without CharCtr registers nothing but still gets the EffectCtr setup below.
                if (isStatus)
                {
                    ctr.AddEffect(skillID, delayTime, result,2);
                }
                else
                {
                    ctr.AddEffect(skillID, delayTime, result,1);
                }

            }
        }
        result.GetComponent<EffectCtr>().SetParticleSpeedScale(targetObj);
        result.GetComponent<EffectCtr>().SetPlayerEffect(isPlayerEffect);

        // CasterId is set on every call, so an effect spawned without a skill carries 0.
        result.GetComponent<EffectCtr>().CasterId = skillID;

        // With forword false the effect is turned 180 degrees of yaw away from the rotation
        // CreateEffect gave it.
        if (!forword)
        {
            //特效反向
            result.transform.localEulerAngles -= new Vector3(0, 180f, 0);
        }
        //加入特效管理统一控制
        EffectMgr effMgr = SharedBattleCtr.GetSharedEffectMgr();

        if (effMgr == null)
        {
            Debug.Log("Can not find EffectMar in SharedBattleCtr:" + EffPrefabName);
            return null;
        }

        effMgr.AddEffToManager(result, !IsUnScale);
        return result;
       
    }
    /// <summary>
    /// 角色被攻击上时自动播放受击特效
    /// </summary>
    public static void AutoPlayOnHitEffect(string AttMaterial, string HitMaterial,Vector3 effpos, GameObject hitObj,bool forword = true,bool isHeavyBlow = false)
    {
        // The prefab name is built from both materials: Metal hitting Flesh gives HitMetalToFlesh,
        // or HitMetalToFlesh_big for a heavy blow.
        string effectName = AttMaterial + "To" + HitMaterial;

        if (isHeavyBlow)
        {
            effectName += "_big";
        }

        // The hit effect is played scaled and with skill ID 0, so its player flag depends only on
        // hitObj's Player tag.
        Effect.PlayEffectByWorldPos("Hit" + effectName, effpos, hitObj, false, forword);
    }

    /// <summary>
    /// 角色被攻击死亡自动播放受击特效
    /// </summary>
    public static void AutoPlayOnHitDeadEffect(string AttMaterial, string HitMaterial, Vector3 effpos, GameObject hitObj, bool forword = true)
    {
    }

    /// <summary>
    /// 播放者否是玩家
    /// </summary>
    private static bool IsPlayerEffect(GameObject obj)
    {
        // Only the Player tag counts; NPC objects and a null obj both give false.
        if (null != obj && obj.tag == "Player")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 玩家特定的角色的身体部位增加特效
    /// </summary>
    public static void PlayEffectbyCharPart(string EffPrefabName, GameObject targetObj, bool IsUnScale, int layer,int skillID = 0, float delayTime = 0f, bool isStatus = false)
    {
       
        // targetObj must not be null; a missing CharCtr is only logged and nothing is spawned.
        CharCtr cctr = targetObj.GetComponent<CharCtr>();
        if (cctr == null)
        {
            Debug.Log("对象" + targetObj.name + "缺少CharCtr!");
            return;
        }

        // Each configured part of the role that exists under targetObj and has a
        // SkinnedMeshRenderer gets its own effect instance, so three matching parts spawn three
        // effects.
        List<EFBX> fbxeffectList = LObjectIndex.ListFBXEffectByCharName(cctr.m_RoleName);
        //根据配置生成需要的特效
        foreach (EFBX fbxeffect in fbxeffectList)
        {
            //找到特定的角色部位

            Transform transform = targetObj.transform.Find(fbxeffect.PartName);
			
            // Transform.Find takes PartName as a path relative to targetObj rather than searching
            // all descendants by name.
            if (transform == null)
            {
                continue;
            }

            SkinnedMeshRenderer partSmr = transform.GetComponent<SkinnedMeshRenderer>();
            if (partSmr == null)
            {
                continue;
            }

            //播放特效

            GameObject result =  Effect.PlayEffectByWorldPos(EffPrefabName, Vector3.zero, targetObj, IsUnScale, true, skillID, delayTime, isStatus);
            // A null result, from a failed spawn or a missing EffectMgr, skips only this part and
            // the loop goes on.
            if (result == null)
            {
                continue;
            }
            
            // Every particle system in the effect, children included, is switched to emit from the
            // part's skinned mesh, and its start size is multiplied by ParticleSizeScale, so 0.4
            // with a scale of 2 becomes 0.8.
            ParticleSystem[] psArray = result.GetComponentsInChildren<ParticleSystem>();

            if(psArray != null)
            {
                foreach (ParticleSystem ps in psArray)
                {
                    //修改特效的粒子类型为指定SkinnedMeshRender影响的区域
                    ParticleSystem.ShapeModule shape = ps.shape;
                    shape.shapeType = ParticleSystemShapeType.SkinnedMeshRenderer;
                    shape.skinnedMeshRenderer = partSmr;

                    //修改特效的粒子大小

                    ps.startSize = ps.startSize * fbxeffect.ParticleSizeScale;
                }

                //修改特效初始化的粒子大小的缩放比例
                EffectCtr ectr = result.GetComponent<EffectCtr>();
                // EffectCtr is always present here because PlayEffectByWorldPos returns null for
                // an effect without one.
                ectr.ParticleScale = fbxeffect.ParticleScale;
                //修改特效的渲染层级
                ectr.SetLayer(layer);
            }
        }

       
    }
}
