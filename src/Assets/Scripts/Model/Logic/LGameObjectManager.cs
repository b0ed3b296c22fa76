/*
 * Spawns missile objects for a skill event. CreatObjectMultiple reads the event's positional
 * parameters and may take a spawn area from MissilesAreaPoolManager and attach it to a parent.
 * With a zero delay it spawns every missile in one call through CreateObject; otherwise
 * CoroutineCreateObject spreads them over time. Both spawners first collect nearby characters or
 * character parts on an opposing side, then loop over the missile count and pass each missile's
 * area point, target and vertical follow value to CreatObjectOne. CreatObjectOne works out the
 * world position and birth angle, takes an instance from MissilesPoolManager, fills its
 * GameObjectBase and records it on the caster's CharCtr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LGameObjectManager
    {
        /// <summary>
        /// Static, so every caller shares one list, and its contents outlive scene loads unless
        /// something clears them.
        /// </summary>
        public static List<GameObject> AllDoorList = new List<GameObject>();
        public static List<GameObject> AllSwitchList = new List<GameObject>();

        /// <summary>
        /// Entry point for a multi-missile skill event. Parameters 0 to 4 are always read, and
        /// parameters 5 to 10 only when the event has that many. With 7 parameters, for example,
        /// the area name and nearPlayerX are read, nearPlayerY stays false, effectName stays empty,
        /// pointName stays "None" and the offset stays zero.
        /// </summary>
        public static void CreatObjectMultiple(GameObject skillCaster, GameObject missileCaster, SkillEventAnalysisInfo info, MonoBehaviour behaviour,GameObject target = null)
        {
            var launchObjBind = info.GetEventParams<string>(0);
            var objectName = info.GetEventParams<string>(1);
            var maxMissileCount = info.GetEventParams<Int32>(2);
            var angle = info.GetEventParams<float>(3);
            var delay = info.GetEventParams<float>(4);
            var missileBronAreaName = "";
            if (info.EventParams.Count>5)
            {
                missileBronAreaName = info.GetEventParams<string>(5);
            }
            
           
            var nearPlayerX = false;
            if (info.EventParams.Count > 6)
            {
                nearPlayerX = info.GetEventParams<Boolean>(6);
            }

            var nearPlayerY = false;
            if (info.EventParams.Count > 7)
            {
                nearPlayerY = info.GetEventParams<Boolean>(7);
            }

            var effectName = "";
            if (info.EventParams.Count>8)
            {
                effectName = info.GetEventParams<string>(8);
            }
           
            var pointName = "None";
            if (info.EventParams.Count > 9)
            {
                pointName = info.GetEventParams<string>(9);
            }
            
            // Parameter 10 is a string that OneParamet.GetParametValue turns into a Vector3,
            // falling back to Vector3.zero. The offset is later added to every missile's position.
            var offset = Vector3.zero;
            if (info.EventParams.Count > 10)
            {
                var vector3str = info.GetEventParams<string>(10);
                offset = (Vector3) OneParamet.GetParametValue(vector3str, "vector3", Vector3.zero);
            }

            GameObject missileBronArea = null;
            // A spawn area exists only when parameter 5 names one. Without it, missiles spawn
            // relative to the caster or the named bind points, and nothing is destroyed
            // afterwards.
            if (!string.IsNullOrEmpty(missileBronAreaName))
            {
                missileBronArea = MissilesAreaPoolManager.CreateArea(missileBronAreaName);
                // Parent choice, in order: a child of missileCaster named effectName, looked up
                // only when missileCaster has a CharCtr; then the scene object named
                // launchObjBind; otherwise missileCaster itself. SetParent with false keeps the
                // area's local transform, so its pool position becomes an offset from the new
                // parent.
                if (!string.IsNullOrEmpty(effectName))
                {
                    Transform effectTransform = null;
                    var caster = missileCaster.GetComponent<CharCtr>();
                    if (caster)
                    {
                        effectTransform = Utility.FindChild(missileCaster.transform, effectName);
                    }
                    if (effectTransform == null)
                    {
                        missileBronArea.transform.SetParent(missileCaster.transform, false);
                    }
                    else
                    {
                        missileBronArea.transform.SetParent(effectTransform, false);
                    }
                }
                else if (!string.IsNullOrEmpty(launchObjBind))
                {
                    var find = GameObject.Find(launchObjBind);
                    if (find == null)
                    {
                        missileBronArea.transform.SetParent(missileCaster.transform, false);
                    }
                    else
                    {
                        missileBronArea.transform.SetParent(find.transform, false);
                    }
                }
                else
                {
                    missileBronArea.transform.SetParent(missileCaster.transform, false);
                }
            }
            
            // Exact comparison. Any non-zero delay, even a tiny one, takes the coroutine path,
            // which waits that many seconds after each missile.
            if (delay==0)
            {
                CreateObject(launchObjBind, maxMissileCount, missileBronArea, nearPlayerX, nearPlayerY, skillCaster, missileCaster,
                    objectName, info, angle, offset,target, effectName, pointName);
                return;
            }
            // The coroutine runs on the given MonoBehaviour, so it stops if that behaviour is
            // disabled or destroyed before all missiles are out.
            behaviour.StartCoroutine(CoroutineCreateObject(launchObjBind, maxMissileCount, missileBronArea, nearPlayerX, nearPlayerY, skillCaster, missileCaster,
                objectName,info,angle, delay, offset,target, effectName, pointName));
            
            
            
        }

        /// <summary>
        /// Delayed spawner. The target scan runs once before the first missile, so missiles fired
        /// after a wait still choose from that first snapshot of nearby targets. The wait comes
        /// after every missile, the last one included, so the spawn area is destroyed one delay
        /// after the final missile spawns.
        /// </summary>
        private static System.Collections.IEnumerator CoroutineCreateObject(string launchObjBind,int maxMissileCount,GameObject missileBronArea,
            bool nearPlayerX, bool nearPlayerY, GameObject skillCaster, GameObject missileCaster, string objectName,SkillEventAnalysisInfo info, float angle,
            float delay,Vector3 offset,GameObject target = null,string pointName="",string attackForward="")
        {
            var position = Vector3.zero;
            // When there is no skill caster, the missile caster serves as the reference character
            // for both self-exclusion and camp checks.
            GameObject caster = skillCaster == null ? missileCaster : skillCaster;
            List<GameObject> areaNPCs = new List<GameObject>();
            var allNPCs = GameObject.FindGameObjectsWithTag("NPC").ToList();
            // The current player is added to the NPC-tagged objects, so a caster on a side other
            // than the player's can pick the player as a target.
            allNPCs.Add(LPlayerStatus.GetCurrentPlayer());
            allNPCs.Remove(caster);
            // The camp model is read before caster may be swapped for the spawn area below. Sides
            // therefore come from the character, while distances are measured from the area's
            // position.
            var casterCharInstanceModel = caster.GetComponent<CharInstanceModel>();
            if (missileBronArea!=null)
            {
                caster = missileBronArea;
            }
            for (int i = 0; i < allNPCs.Count; i++)
            {
                var curNPCinstanceModel = allNPCs[i].GetComponent<CharInstanceModel>();
                if (curNPCinstanceModel != null)
                {
                    if (casterCharInstanceModel != null)
                    {
                        // Characters with no stand point on either side are never targeted, and
                        // neither are same-side characters or objects whose name contains
                        // "_Caster".
                        if (casterCharInstanceModel.RoleStatus.SideNum!=CampType.NonStandPoint
                        && curNPCinstanceModel.RoleStatus.SideNum!=CampType.NonStandPoint)
                        {
                            if (casterCharInstanceModel.RoleStatus.SideNum != curNPCinstanceModel.RoleStatus.SideNum
                                && curNPCinstanceModel.gameObject.GetComponent<CharCtr>().roleEntity!=null
                                && !allNPCs[i].name.Contains("_Caster"))
                            {
                                // A character whose main body can be hit counts once, measured
                                // from its collider middle. Otherwise each CharPartCtr child with
                                // CurrentScale above zero counts on its own, so one character can
                                // add several entries.
                                if (curNPCinstanceModel.gameObject.GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit)
                                {
                                    Vector3 closestVertex = AreaDetectionCtr.GetColliderMiddle(allNPCs[i]);
                                    var pos1 = new Vector3(closestVertex.x, closestVertex.y, 0);
                                    var pos2 = new Vector3(caster.transform.position.x, caster.transform.position.y, 0);
                                    // Distance uses only x and y, and the int cast truncates. A
                                    // distance of 11.9 becomes 11 and passes, while 12.0 becomes
                                    // 12 and fails, so in effect the distance must be under 12
                                    // units.
                                    if ((int)Vector3.Distance(pos1, pos2) < 12)
                                    {
                                        areaNPCs.Add(allNPCs[i]);
                                    }
                                }
                                else
                                {
                                    var NPCScaleObjects = allNPCs[i].GetComponentsInChildren<CharPartCtr>();
                                    if (NPCScaleObjects.Length != 0)
                                    {
                                        for (int j = 0; j < NPCScaleObjects.Length; j++)
                                        {
                                            var pos1 = new Vector3(NPCScaleObjects[j].transform.position.x, NPCScaleObjects[j].transform.position.y, 0);
                                            var pos2 = new Vector3(caster.transform.position.x, caster.transform.position.y, 0);
                                            if ((int)Vector3.Distance(pos2, pos1) < 12 && NPCScaleObjects[j].CurrentScale>0)
                                            {
                                                areaNPCs.Add(NPCScaleObjects[j].gameObject);
                                            }
                                        }
                                    }
                                }

                               
                                
                            }
                        }
                    }
                    
                }
               
            }
            int averageAngle = 0;
            if (missileCaster != null && missileCaster.GetComponent<CharCtr>()!=null)
            {
                // Status effects on the missile caster can raise the missile count for this skill.
                // This only applies when the missile caster has a CharCtr.
                maxMissileCount += Status.TriggerAddMissileNum(missileCaster, info.SkillID);
                if (Status.IsTriggerStatusBySkillID(missileCaster, StatusFuncType.AverageMissileInitAngle, info.SkillID))
                {
                    averageAngle = 180 / maxMissileCount;
                }
            }
            var index = 0;
            // Vertical follow values cycle through three entries: missiles 0, 1, 2 and 3 get 0.5,
            // 0, -0.5 and 0.5. The index wraps below, so it never goes past the array.
            var NoTargetMoveYs = new float[] { 0.5f, 0, -0.5f };
            for (int i = 0; i < maxMissileCount; i++)
            {
                if (missileBronArea != null)
                {
                    // For an area whose name has this marker, the area is moved before each
                    // missile to the object returned by the current player's GetRobotBall. Later
                    // missiles therefore spawn around where that object is at the time.
                    if (missileBronArea.name.Contains("Lachesis_1009"))  //拉刻西斯 创建弹道跟随怪物
                    {
                        var mpoint = LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().GetRobotBall();
                        missileBronArea.transform.position = mpoint.transform.position;
                    }
                    // Random point inside a box the size of the area's world scale, centred on the
                    // area. With a lossyScale of (4,2,1), x falls in [-2,2], y in [-1,1] and z in
                    // [-0.5,0.5]. The area's rotation is not applied.
                    position = new Vector3();
                    position.x = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.x / 2,missileBronArea.transform.lossyScale.x / 2);
                    position.y = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.y / 2, missileBronArea.transform.lossyScale.y / 2);
                    position.z = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.z / 2, missileBronArea.transform.lossyScale.z / 2);
                    
                }
                // Target assignment: missile i targets entry i while entries remain, and later
                // missiles pick one at random. With 5 missiles and 2 targets, missiles 0 and 1
                // take targets 0 and 1, and missiles 2 to 4 each pick randomly. With no targets,
                // the follow target is left null.
                if (areaNPCs.Count>0)
                {
                    if (i >= areaNPCs.Count)
                    {
                        var random = UnityEngine.Random.Range(0, areaNPCs.Count);
                        CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName,info,position, angle, nearPlayerX, nearPlayerY, offset,target,missileBronArea,areaNPCs[random],pointName,attackForward,0, NoTargetMoveYs[index]);
                    }
                    else
                    {
                        CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName,info,position, angle, nearPlayerX, nearPlayerY, offset,target,missileBronArea,areaNPCs[i],pointName,attackForward,0, NoTargetMoveYs[index]);
                    }
                }
                else
                {
                    CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName,info,position, angle, nearPlayerX, nearPlayerY, offset,target,missileBronArea,pointName:pointName,attackForward:attackForward, NoTargetMoveY:NoTargetMoveYs[index]);
                }
                index++;
                if (index >= NoTargetMoveYs.Length)
                {
                    index = 0;
                }
                yield return new WaitForSeconds(delay);
                // The area goes away only after the final missile's wait. If the count is zero or
                // less, the loop body never runs and this step is not reached.
                if (i == maxMissileCount - 1&&missileBronArea != null)
                {
                    Utility.Destroy(missileBronArea);
                }
            }
        }
        /// <summary>
        /// Same target scan, count adjustment and per-missile loop as the coroutine, but with no
        /// waits, so all missiles spawn in the same frame. The area is returned through
        /// MissilesAreaPoolManager.DestroyArea right after the last missile.
        /// </summary>
        private static void CreateObject(string launchObjBind, int maxMissileCount, GameObject missileBronArea,
            bool nearPlayerX, bool nearPlayerY, GameObject skillCaster, GameObject missileCaster, string objectName, SkillEventAnalysisInfo info, float angle, Vector3 offset,
            GameObject target=null, String pointName="", string attackForward = "")
        {
            var position = Vector3.zero;
            GameObject caster = skillCaster == null ? missileCaster : skillCaster;
            List<GameObject> areaNPCs = new List<GameObject>();
            var allNPCs = GameObject.FindGameObjectsWithTag("NPC").ToList();
            allNPCs.Add(LPlayerStatus.GetCurrentPlayer());
            // Removing the caster before any swap to the spawn area keeps the casting character
            // out of its own target list.
            allNPCs.Remove(caster);
            var casterCharInstanceModel = caster.GetComponent<CharInstanceModel>();
            if (missileBronArea != null)
            {
                caster = missileBronArea;
            }
            for (int i = 0; i < allNPCs.Count; i++)
            {
                var curNPCinstanceModel = allNPCs[i].GetComponent<CharInstanceModel>();
                if (curNPCinstanceModel != null)
                {
                    if (casterCharInstanceModel != null)
                    {
                        if (casterCharInstanceModel.RoleStatus.SideNum != CampType.NonStandPoint
                            && curNPCinstanceModel.RoleStatus.SideNum != CampType.NonStandPoint)
                        {
                            if (casterCharInstanceModel.RoleStatus.SideNum != curNPCinstanceModel.RoleStatus.SideNum
                                && curNPCinstanceModel.gameObject.GetComponent<CharCtr>().roleEntity!=null
                                && !allNPCs[i].name.Contains("_Caster"))
                            {
                                if (curNPCinstanceModel.gameObject.GetComponent<CharCtr>().roleEntity.MainBodyCanBeHit)
                                {
                                    Vector3 closestVertex = AreaDetectionCtr.GetColliderMiddle(allNPCs[i]);
                                    var pos1 = new Vector3(closestVertex.x, closestVertex.y, 0);
                                    var pos2 = new Vector3(caster.transform.position.x, caster.transform.position.y, 0);
                                    // Same truncated planar check as the delayed path: only x and
                                    // y count, and the distance must be under 12.
                                    if ((int) Vector3.Distance(pos1, pos2) < 12)
                                    {
                                        areaNPCs.Add(allNPCs[i]);
                                    }
                                }
                                else
                                {
                                    var NPCScaleObjects = allNPCs[i].GetComponentsInChildren<CharPartCtr>();
                                    if (NPCScaleObjects.Length != 0)
                                    {
                                        for (int j = 0; j < NPCScaleObjects.Length; j++)
                                        {
                                            var pos1 = new Vector3(NPCScaleObjects[j].transform.position.x, NPCScaleObjects[j].transform.position.y, 0);
                                            var pos2 = new Vector3(caster.transform.position.x, caster.transform.position.y, 0);
                                            if ((int) Vector3.Distance(pos2, pos1) < 12 && NPCScaleObjects[j].CurrentScale>0)
                                            {
                                                areaNPCs.Add(NPCScaleObjects[j].gameObject);
                                            }
                                        }
                                    }
                                }

                               
                            }
                        }
                    }
                }
              
            }
            int averageAngle = 0;
            if (missileCaster != null && missileCaster.GetComponent<CharCtr>()!=null)
            {
                // The extra missile count is added before the loop. It therefore also changes how
                // many missiles reuse targets at random.
                maxMissileCount += Status.TriggerAddMissileNum(missileCaster, info.SkillID);
                if (Status.IsTriggerStatusBySkillID(missileCaster, StatusFuncType.AverageMissileInitAngle, info.SkillID))
                {
                    averageAngle = 180 / maxMissileCount;
                }
            }
            var index = 0;
            var NoTargetMoveYs = new float[] { 0.5f, 0, -0.5f};
            for (int i = 0; i < maxMissileCount; i++)
            {
                if (missileBronArea != null)
                {
                    // For a marked area, the area is moved to the current player's GetRobotBall
                    // object before each missile is placed.
                    if (missileBronArea.name.Contains("Lachesis_1009"))  //拉刻西斯 创建弹道跟随怪物
                    {
                        var mpoint =  LPlayerStatus.GetCurrentPlayer().GetComponent<PlayerController>().GetRobotBall();
                        missileBronArea.transform.position = mpoint.transform.position;
                    }
                    position = new Vector3();
                    position.x = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.x / 2, missileBronArea.transform.lossyScale.x / 2);
                    position.y = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.y / 2, missileBronArea.transform.lossyScale.y / 2);
                    position.z = UnityEngine.Random.Range(-missileBronArea.transform.lossyScale.z / 2, missileBronArea.transform.lossyScale.z / 2);
                    
                }
                

                // Target entries are used in order while they last; after that each missile picks
                // an entry at random from the collected list.
                if (areaNPCs.Count > 0)
                {
                    if (i >= areaNPCs.Count)
                    {
                        var random = UnityEngine.Random.Range(0, areaNPCs.Count);
                        CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName, info, position, angle,
                            nearPlayerX, nearPlayerY, offset, target, missileBronArea, areaNPCs[random],pointName,attackForward,0, NoTargetMoveYs[index]);
                    }
                    else
                    {
                        CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName, info, position, angle,
                            nearPlayerX, nearPlayerY, offset, target, missileBronArea, areaNPCs[i],pointName,attackForward,0, NoTargetMoveYs[index]);
                    }
                }
                else
                {
                    CreatObjectOne(launchObjBind, skillCaster, missileCaster, objectName, info, position, angle,
                        nearPlayerX, nearPlayerY, offset, target, missileBronArea,pointName:pointName,attackForward:attackForward, NoTargetMoveY:NoTargetMoveYs[index]);
                }
                index++;
                if (index >= NoTargetMoveYs.Length)
                {
                    index = 0;
                }
                // In this path the area is returned to its pool as soon as the last missile has
                // been created in the loop.
                if (i == maxMissileCount - 1&&missileBronArea != null)
                {
                    MissilesAreaPoolManager.DestroyArea(missileBronArea);
                }
               
            }
        }

        /// <summary>
        /// Builds one missile. A missilePosition of exactly Vector3.zero means no area point was
        /// chosen, so the template's own position is used as an offset from the caster. Otherwise
        /// the point is added to the area's position, or to the caster's when there is no area. The
        /// nearPlayer flags then replace axes, and finally the offset is added.
        /// </summary>
        private static void CreatObjectOne(string launchObjBind, GameObject skillCaster, GameObject missileCaster, string objectName,SkillEventAnalysisInfo info, Vector3 missilePosition, float angle,bool nearPlayerX, bool nearPlayerY,Vector3 offset,GameObject target=null,GameObject missileBronArea = null,GameObject missleFollowTarget = null,string pointName="",string attackForward="",Int32 AddInitAngle=0, float NoTargetMoveY = 0)
        {
            // Without a missile caster there is no base position and no parent for bind-point
            // lookups, so the method only logs and returns.
            if (missileCaster == null)
            {
                Debug.Log("This one must be have father");
                return;
            }
           
            try
            {
                var templateObj = MissilesPoolManager.GetTemplate(objectName);
                Vector3 position = Vector3.zero;
                Vector3 startAngle = Vector3.zero;
                
                if (missilePosition == Vector3.zero)
                {
                    // For a CharCtr caster whose state does not report facing forward, the
                    // template offset is mirrored on x and the start rotation turned 180 degrees
                    // about y. For example, a caster at (10,0,0) with a template at (2,1,0) puts
                    // the missile at (8,1,0).
                    if (missileCaster.GetComponent<CharCtr>() && !missileCaster.GetComponent<CharCtr>().GetCharStateParams().IsCharForword)
                    {
                        position = missileCaster.transform.position + new Vector3(-templateObj.transform.position.x, templateObj.transform.position.y, templateObj.transform.position.z);
                        startAngle = new Vector3(templateObj.transform.localEulerAngles.x, templateObj.transform.localEulerAngles.y + 180f, templateObj.transform.localEulerAngles.z);
                        
                    }
                    else
                    {
                        position = missileCaster.transform.position + templateObj.transform.position;
                    }
                }
                else if (missileBronArea == null)
                {
                    position = missileCaster.transform.position + missilePosition;
                }
                else
                {
                    position = missileBronArea.transform.position + missilePosition;
                }
                // nearPlayerX keeps y and z but takes the current player's x.
                if (nearPlayerX)
                {
                    position = new Vector3(LPlayerStatus.GetCurrentPlayer().transform.position.x, position.y, position.z);
                }
                // nearPlayerY lifts the missile to half the player's box collider height above the
                // player's origin. With the player at y 3 and a collider size.y of 2, y becomes 4.
                // Without a BoxCollider, the player's origin y is used.
                if (nearPlayerY)
                {
                    var boxcollider = LPlayerStatus.GetCurrentPlayer().GetComponent<BoxCollider>();
                    if (boxcollider!=null)
                    {
                        position = new Vector3(position.x, LPlayerStatus.GetCurrentPlayer().transform.position.y + boxcollider.size.y*0.5f, position.z);
                    }
                    else
                    {
                        position = new Vector3(position.x, LPlayerStatus.GetCurrentPlayer().transform.position.y, position.z);
                    }
                   
                }
               position = position + offset;
               GameObject bullet = null;
               // If pool creation throws, the message is logged, bullet stays null and the
               // component access that follows throws. The outer catch then logs it, so no missile
               // is recorded.
               try
               {
                   Quaternion quaternion1 = Quaternion.identity;
                   quaternion1.eulerAngles = startAngle;
                   bullet = MissilesPoolManager.Create(objectName, position, quaternion1);
               }
               catch (Exception e)
               {
                   Debug.Log("LaunchMissile Invaild MissileObjs "+ objectName + " ex:" + e.Message);                    
               }


                // Pool instances may lack GameObjectBase, so one is added. Every spawned missile
                // then carries the fields set below.
                var missleHandle = bullet.GetComponent<GameObjectBase>();
                if (missleHandle == null)
                {
                    missleHandle = bullet.AddComponent<GameObjectBase>();
                }
                var missileData = LBase.Get<EGameObject>(missleHandle.MissileID);
                var casterObj = skillCaster == null ? missileCaster : skillCaster;

                missleHandle.SkillCaster = casterObj;
                missleHandle.MissleCaster = missileCaster;
                missleHandle.AttackTarget = target;
                // With no spawn area, a child of missileCaster named pointName sets both the spawn
                // position and the angle. For example, a point with z rotation 90 and an angle of
                // 15 gives a BirthAngle of 105, and the missile moves to that point plus the
                // offset.
                if (missileBronArea == null && !string.IsNullOrEmpty(pointName))
                {
                    var posTransform = Utility.FindChild(missileCaster.transform, pointName);
                    if (posTransform!=null)
                    {
                        missleHandle.BirthAngle = posTransform.transform.eulerAngles.z%360 + angle; 
                        missleHandle.transform.position = posTransform.transform.position+offset;
                    }
                    else
                    {
                        missleHandle.BirthAngle = angle;     
                    }
                    
                }
                // This check runs after the named-point one. When no bind object is set, the else
                // branch sets BirthAngle to the plain angle, unless the named-point block set it.
                if (missileBronArea == null && !string.IsNullOrEmpty(launchObjBind))
                {
                    // Looked up by name through GameObject.Find. A bind object that is found
                    // overrides any named-point position and angle set above; if it is missing,
                    // the angle falls back to the plain event angle.
                    var launchObj = GameObject.Find(launchObjBind);
                    
                    if (launchObj != null)
                    {
                        missleHandle.BirthAngle = launchObj.transform.eulerAngles.z % 360 + angle;
                        missleHandle.transform.position = launchObj.transform.position+offset;
                    }
                    else
                    {
                        missleHandle.BirthAngle = angle;
                    }
                }
                else if (missileBronArea != null || string.IsNullOrEmpty(pointName))
                {
                    missleHandle.BirthAngle = angle;
                }
                missleHandle.CastedSkillID = info.SkillID;
                missleHandle.FollowTarget = missleFollowTarget;
                // The string must name an AttackForwad value. An empty or unknown name makes
                // Enum.Parse throw, and the outer catch then skips the remaining assignments and
                // the caster's missile-list entry.
                missleHandle.attackForward = (AttackForwad)Enum.Parse(typeof(AttackForwad),attackForward);
                missleHandle.IsNearPlayerX = nearPlayerX;
                missleHandle.AddAngle = AddInitAngle;
                missleHandle.FollowY = NoTargetMoveY;
                missleHandle.OtherWeaponID = info.OtherWeaponID;
                // The missile is recorded on whichever object counts as the caster, the skill
                // caster when set, and only when that object has a CharCtr.
                if (casterObj.GetComponent<CharCtr>() != null)
                {
                    casterObj.GetComponent<CharCtr>().m_CastedMissileList.Add(bullet);
                }
            }
            catch (Exception e)
            {
                // Any failure above is logged with the missile name and stack trace instead of
                // being rethrown, so the calling loop goes on to spawn the rest.
                Debug.Log("弹道"+objectName + "创建失败！"+e.StackTrace);
            }

        }


        /// <summary>
        /// Casts a ray from startpos toward EndPos, limited to the distance between them and to the
        /// layer mask 8193. It returns true when any collider lies in between.
        /// </summary>
        private static bool IsHaveBox(Vector3 startpos, Vector3 EndPos)
        {
            Vector3 testpos = Vector3.Normalize(EndPos - startpos);
            float testdistance = Vector3.Distance(EndPos, startpos);
            Ray collray = new Ray();
            collray.origin = startpos;
            collray.direction = testpos;
            return Physics.Raycast(collray, out RaycastHit hit, testdistance, 8193);
        }

        
        
        
    }

    
    
}
