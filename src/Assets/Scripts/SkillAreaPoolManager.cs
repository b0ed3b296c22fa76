/*
 * Keeps a pool of skill area effect objects built from the prefabs under Prefabs/SkillArea.
 * LoadToPools runs once: CreateAllSourceManager turns each prefab into a disabled template with an
 * AreaDetectionCtr and every script off. The shared ObjectPoolManager then builds pools of size 7
 * from the holder's children, and the temporary holder is destroyed. Create spawns from the pool,
 * falls back to a fresh copy of the prefab, and turns detection on. Destroy and DestroyAll hand
 * objects back to the pool, and ReloadToPools deletes the pool manager and builds it again.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// 技能范围纹理管理器
    /// </summary>
    public class SkillAreaPoolManager
    {
        /// <summary>
        /// Guards LoadToPools; only ReloadToPools clears it.
        /// </summary>
        public static bool IsLoadComplated = false;
        static int SkillAreaPoolSize = 7;
        static string SkillAreaPoolName= "SkillAreaPoolManager";
        static ObjectPoolManager SkillAreaPool = new ObjectPoolManager();

        /// <summary>
        /// 创建对象池实例
        /// </summary>
        public static GameObject CreateAllSourceManager()
        {
            GameObject objManager = new GameObject();
            objManager.name = "TempSkillAreaResourcePool";

            // 获取地图技能范围类型资源文件夹下的所有资源
            UnityEngine.Object[] allSources = RENNETIXResource.LoadAll("Prefabs/SkillArea");
            for (int i = 0; i < allSources.Length; i++)
            {
                // 读入所有的技能范围资源
                UnityEngine.Object go = UnityEngine.Object.Instantiate(allSources[i], objManager.transform);
                go.name = allSources[i].name;
                GameObject itemGo = go as GameObject;

                if (!itemGo.GetComponent<AreaDetectionCtr>())
                {
                    // 添加技能区域检测控制器
                    itemGo.AddComponent<AreaDetectionCtr>();
                }

                // Templates are kept inactive with every script disabled, including scripts on
                // inactive children, so Create must turn back on the scripts it needs.
                itemGo.SetActive(false);
                foreach (MonoBehaviour monoScript in itemGo.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    if(monoScript != null)
                    {
                        // 禁用所有脚本组件
                        monoScript.enabled = false;
                    }
                }
            }

            return objManager;
        }

        /// <summary>
        /// 创建技能范围区域
        /// </summary>
        /// <param name="name">范围标识名称</param>
        public static GameObject Create(string name)
        {
            GameObject SkillArea = null;
            try
            {
                // An exception from the pool is logged and treated like an empty result, so the
                // code falls through to loading the prefab directly.
                SkillArea = SkillAreaPool.SpawnObject(name);
            }
            catch (Exception e)
            {
                Debug.Log("创建技能范围" + name + "失败！" + e.StackTrace);
            }
            
            // A direct instance made here is not taken from the pool.
            if (!SkillArea)
            {
                GameObject go = RENNETIXResource.Load<GameObject>("Prefabs/SkillArea/" + name);
                if (!go)
                {
                    Debug.Log("没找到技能范围" + name);
                    // Unknown names give null, which callers have to handle.
                    return null;
                }

                SkillArea = UnityEngine.Object.Instantiate(go);
            }

            if (!SkillArea.GetComponent<AreaDetectionCtr>())
            {
                // 添加技能区域检测控制器
                SkillArea.AddComponent<AreaDetectionCtr>();
            }

            // 开启技能区域检测
            SkillArea.GetComponent<AreaDetectionCtr>().enabled = true;

            // 防止特效父物体翻转导致特效随之翻转,开启特效的角度保持组件
            if (SkillArea.GetComponent<KeepTheAngleUnchanged>())
            {
                SkillArea.GetComponent<KeepTheAngleUnchanged>().enabled = true;
            }

            return SkillArea;
        }

        /// <summary>
        /// 销毁所有技能范围对象
        /// </summary>
        public static void DestroyAll()
        {
            // Only objects still spawned are listed; destroyed entries are skipped.
            foreach (GameObject item in SkillAreaPool.ListAllNotDespawnObject())
            {
                if (item == null)
                {
                    continue;
                }

                SkillAreaPoolManager.Destroy(item.transform);
            }
        }

        /// <summary>
        /// 销毁技能范围对象
        /// </summary>
        public static void Destroy(Transform skillArea)
        {
            // Objects already back in the pool are ignored, so a second Destroy on the same object
            // does nothing.
            if (SkillAreaPool.IsInPool(skillArea.gameObject))
            {
                return;
            }

            // 防止Update时还在检测导致延迟特效无法被销毁的问题，将其放入特定层
            skillArea.gameObject.layer = 9;
            // A failed despawn is logged as an error rather than thrown.
            try
            {
                SkillAreaPool.DespawnObject(skillArea.gameObject);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// 将技能范围资源，放入对象池中
        /// </summary>
        public static void LoadToPools()
        {
            if(IsLoadComplated)
            {
                return;
            }

            GameObject objManager = CreateAllSourceManager();
            SkillAreaPool.LoadPools(SkillAreaPoolName, SkillAreaPoolSize,objManager.transform);
            Utility.Destroy(objManager);
            IsLoadComplated = true;
        }

        public static void ReloadToPools()
        {
            // The flag is cleared after the old manager is deleted so that LoadToPools runs again
            // instead of returning early.
            SkillAreaPool.DeleteManager();
            IsLoadComplated = false;
            LoadToPools();
        }

        /// <summary>
        /// 获取模板
        /// </summary>
        public static GameObject GetTemplate(string name)
        {
            return SkillAreaPool.GetTemplate(name);
        }

        /// <summary>
        /// 获取池管理者
        /// </summary>
        public static GameObject GetPoolManager()
        {
            return SkillAreaPool.GetManager();
        }
    }
}
