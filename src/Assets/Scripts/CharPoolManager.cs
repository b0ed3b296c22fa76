/*
 * Pools character objects taken from a gate's CharResourcePool node and resets their runtime state
 * on the way out and back in. LoadGateCharToPool feeds that node's children to CharsPool and
 * destroys the node. CreateChar only draws from the pool and never loads a prefab. DestroyChar
 * undoes what CreateChar switches on, stops physics, cleans the object through PreparingToDestroy
 * and despawns it. PreparingToDestroy, PreparingToDestroy2 and ClearScripts strip a role suffix
 * from the name and destroy every MonoBehaviour outside a keep list; they differ in that list and
 * in how much other state they reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.UI;


namespace Assets.Scripts
{
    /// <summary>
    /// 角色对象池类
    /// 替代类ObjectPool
    /// </summary>
    public class CharPoolManager
    {
        private static int CharPoolSize = 4;
        private static string CharPoolName = "CharPoolManager";
        private static ObjectPoolManager CharsPool = new ObjectPoolManager();

        public static GameObject CreateChar(string name)
        {
            // A pool miss returns null; there is no fallback load here.
            GameObject obj = CharsPool.SpawnObject(name);
            if (obj != null)
            {
                Transform change = obj.transform;
                // Physics, animation speed, the skinned mesh and the colliders on the root object
                // are switched back on, undoing what DestroyChar set before despawning.
                Rigidbody rigd = change.gameObject.GetComponent<Rigidbody>();
                if (rigd != null)
                {
                    rigd.isKinematic = false;
                }
                Animator ani = change.GetComponent<Animator>();
                if (ani != null)
                    ani.speed = 1;
                if(change.GetComponent<CharCtr>()!=null)
                {
                    change.GetComponent<CharCtr>().VisiableSkinnedMesh();
                    change.GetComponent<CharCtr>().ClearHitMaterial();//这个也有临时性逻辑
                }
                foreach (var item in obj.GetComponents<Collider>())
                {
                    item.enabled = true;
                }
                return change.gameObject;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// 销毁角色临时对象
        /// </summary>
        /// <param name="charObj"></param>
        public static void DestroyChar(GameObject charObj)
        {
            // If the pool already reports the object as pooled, none of the cleanup below runs.
            if (CharsPool.IsInPool(charObj))
                return;
            // Zeroing velocity and making the body kinematic keeps a pooled character still;
            // CreateChar sets isKinematic back to false.
            if (charObj.GetComponent<Rigidbody>() != null)
            {
                charObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                charObj.GetComponent<Rigidbody>().isKinematic = true;
            }
            if (charObj.GetComponent<CharCtr>() != null)
            {
                charObj.GetComponent<CharCtr>().VisiableSkinnedMesh();
                charObj.GetComponent<CharCtr>().ClearHitMaterial();
                charObj.GetComponent<CharCtr>().Visable(true);
            }
            // Cleanup runs before DespawnObject, whose boolean result is ignored: nothing is
            // destroyed here when the pool does not take the object.
            PreparingToDestroy(charObj);
            CharsPool.DespawnObject(charObj);
        }

        /// <summary>
        /// 销毁之前先将脚本清除
        /// </summary>
        public static void PreparingToDestroy(GameObject charObj)
        {
            // Only the second '_' segment is checked, and the name is cut down to the first
            // segment. "Wolf_Goust" and "Wolf_Goust_2" both become "Wolf", while "Wolf_Big_Goust"
            // keeps its name.
            var splitObjName = charObj.gameObject.name.Split('_');
            if (splitObjName.Length > 1)
            {
                if (splitObjName[1] == "Goust" || splitObjName[1] == "Caster")
                {
                    charObj.gameObject.name = splitObjName[0];
                }
            }

            if (charObj.GetComponent<CharCtr>() != null)
            {
                charObj.GetComponent<CharCtr>().RemoveAllEffect();
                charObj.GetComponent<CharCtr>().RemoveAllSoundEffect();
                charObj.GetComponent<CharCtr>().ClearHitMaterial();//这个也有临时性逻辑
            }

            // Children switched off during play are turned back on so the next spawn starts with
            // its full hierarchy. The test uses activeInHierarchy, so when the root itself is
            // inactive every child gets SetActive(true).
            for (int j = 0; j < charObj.transform.childCount; j++)
            {
                if (charObj.transform.GetChild(j).gameObject.activeInHierarchy != true)
                    charObj.transform.GetChild(j).gameObject.SetActive(true);
            }

            //还原材质参数，以免影响下一次创建
            if (charObj.GetComponent<CutoffCtr>() != null)
            {
                // index runs across all skinned mesh renderers and all of their materials that
                // have _Cutoff, in GetComponentsInChildren order. StartCutoff must list start
                // values in that order and hold at least that many entries. For example, two
                // renderers with 2 and 1 such materials read StartCutoff[0] to StartCutoff[2].
                int index = 0;
                foreach (var smr in charObj.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    var m = smr.materials;
                    for (int i = 0; i < m.Length; ++i)
                    {
                        if (m[i].HasProperty("_Cutoff"))
                        {
                            m[i].SetFloat("_Cutoff", charObj.GetComponent<CutoffCtr>().StartCutoff[index]);
                            ++index;
                        }
                    }
                }
            }

            //备份一份 要移除的脚本列表
            List<MonoBehaviour> remove_scripts = new List<MonoBehaviour>(charObj.GetComponentsInChildren<MonoBehaviour>());

            
            //移除所有临时性脚本
            foreach (var script in remove_scripts)
            {
                //临时脚本除了触发器脚本，其它的脚本不能缓存

                if (script is TouchWallTriggerCtr ||
                    script is LandingTriggerCtr ||
                    script is ClimbTriggerCtr ||
                    script is DynamicBoneCollider ||
                    script is DynamicBone ||
                    script is CharPartCtr ||
                    script is Outline ||
                    script is CharHeadTriggerCtr)
                {
                    continue;
                }
                // Every MonoBehaviour in the hierarchy outside the keep list, CharCtr included, is
                // destroyed. The list was copied first so the loop does not walk a collection that
                // changes as scripts go.
                Utility.Destroy(script);
            }
            //大地图上s开头的角色没有这个脚本
            GateController c = Assets.Scripts.Model.Logic.LMapStatus.GetCurrentGateController();
            // The entry is removed by the name already stripped of its suffix above; with no
            // current gate controller this step is skipped.
            if (c)
            {
                c.allObjList.Remove(charObj.name);
            }
        }


        /// <summary>
        /// 销毁之前先将脚本清除
        /// 此方法仅用于Boss销毁前
        /// </summary>
        public static void PreparingToDestroy2(GameObject charObj)
        {
            // Runs the same steps as PreparingToDestroy; the keep list below is what differs.
            var splitObjName = charObj.gameObject.name.Split('_');
            if (splitObjName.Length > 1)
            {
                if (splitObjName[1] == "Goust" || splitObjName[1] == "Caster")
                {
                    charObj.gameObject.name = splitObjName[0];
                }
            }

            if (charObj.GetComponent<CharCtr>() != null)
            {
                charObj.GetComponent<CharCtr>().RemoveAllEffect();
                charObj.GetComponent<CharCtr>().RemoveAllSoundEffect();
                charObj.GetComponent<CharCtr>().ClearHitMaterial();//这个也有临时性逻辑
            }

            for (int j = 0; j < charObj.transform.childCount; j++)
            {
                if (charObj.transform.GetChild(j).gameObject.activeInHierarchy != true)
                    charObj.transform.GetChild(j).gameObject.SetActive(true);
            }

            //还原材质参数，以免影响下一次创建
            if (charObj.GetComponent<CutoffCtr>() != null)
            {
                int index = 0;
                foreach (var smr in charObj.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    var m = smr.materials;
                    for (int i = 0; i < m.Length; ++i)
                    {
                        if (m[i].HasProperty("_Cutoff"))
                        {
                            m[i].SetFloat("_Cutoff", charObj.GetComponent<CutoffCtr>().StartCutoff[index]);
                            ++index;
                        }
                    }
                }
            }

            //备份一份 要移除的脚本列表
            List<MonoBehaviour> remove_scripts = new List<MonoBehaviour>(charObj.GetComponentsInChildren<MonoBehaviour>());


            //移除所有临时性脚本
            foreach (var script in remove_scripts)
            {
                //临时脚本除了触发器脚本，其它的脚本不能缓存

                if (script is TouchWallTriggerCtr ||
                    script is LandingTriggerCtr ||
                    script is ClimbTriggerCtr ||
                    script is DynamicBoneCollider ||
                    script is DynamicBone ||
                    script is CharPartCtr ||
                    script is CharCtr ||
                    script is CharSkillCtr ||
                    script is AreaDetectionCtr ||
                    script is CharInstanceModel ||
                    script is CharActionCallBacks ||
                    script is Outline ||
                    script is CharHeadTriggerCtr)
                {
                    continue;
                }
                // Besides the shared trigger and bone scripts, this list keeps CharCtr,
                // CharSkillCtr, AreaDetectionCtr, CharInstanceModel and CharActionCallBacks, so
                // the object keeps its controller and skill scripts after cleanup.
                Utility.Destroy(script);
            }
            //大地图上s开头的角色没有这个脚本
            Assets.Scripts.Model.Logic.LMapStatus.GetCurrentGateController().allObjList.Remove(charObj.name);
        }

        /// <summary>
        /// 销毁Goust和Casta前先将脚本清除
        /// </summary>
        /// <param name="charObj"></param>
        public static void ClearScripts(GameObject charObj)
        {
            // Uses EndsWith, so only a trailing suffix is cut, and "Wolf_Goust_2" keeps its name
            // here, unlike in PreparingToDestroy. Both checks run in turn: "Wolf_Caster_Goust"
            // loses "_Goust" and then "_Caster", ending as "Wolf", while "Wolf_Goust_Caster" only
            // loses "_Caster".
            if (charObj.gameObject.name.EndsWith("_Goust"))
                charObj.gameObject.name = charObj.gameObject.name.Substring(0, charObj.gameObject.name.Length - "_Goust".Length);
            if (charObj.gameObject.name.EndsWith("_Caster"))
                charObj.gameObject.name = charObj.gameObject.name.Substring(0, charObj.gameObject.name.Length - "_Caster".Length);

            // Only scripts are touched here: no effect, material, child-activation or gate
            // cleanup. Compared with PreparingToDestroy2, the keep list adds PhysicsBoneController
            // and leaves out AreaDetectionCtr.
            List<MonoBehaviour> remove_scripts = new List<MonoBehaviour>(charObj.GetComponentsInChildren<MonoBehaviour>());
            //移除所有临时性脚本
            foreach (var script in remove_scripts)
            {
                //临时脚本除了触发器脚本，其它的脚本不能缓存

                if (script is TouchWallTriggerCtr ||
                    script is LandingTriggerCtr ||
                    script is ClimbTriggerCtr ||
                    script is DynamicBoneCollider ||
                    script is PhysicsBoneController ||
                    script is DynamicBone ||
                    script is CharPartCtr ||
                    script is CharCtr ||
                    script is CharInstanceModel ||
                    script is CharActionCallBacks ||
                    script is Outline ||
                    script is CharSkillCtr ||
                    script is CharHeadTriggerCtr)
                {
                    continue;
                }
                Utility.Destroy(script);
            }
        }

        /// <summary>
        /// 销毁所有角色动态创建的临时对象
        /// </summary>
        public static void DestroyAll()
        {
            // Entries that compare equal to null, as destroyed Unity objects do, are skipped.
            foreach (var item in CharsPool.ListAllNotDespawnObject())
            {
                if (item == null)
                    continue;
                DestroyChar(item);
            }
        }


        /// <summary>
        /// 当加载新的副本时
        /// </summary>
        /// <param name="gateController"></param>
        public static void LoadGateCharToPool(GateController gateController)
        {
            // Transform.Find with a plain name only checks direct children of the gate root;
            // without that node the pool is left unchanged.
            Transform resRoot = gateController.GateRoot.transform.Find("CharResourcePool");
            if (resRoot == null)
            {
                return;
            }

            CharsPool.LoadPools(CharPoolName, CharPoolSize, resRoot);

            Utility.Destroy(resRoot.gameObject);
        }
    }
}
