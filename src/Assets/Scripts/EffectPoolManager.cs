/*
 * Creates and releases effect objects through the static EffectPool, which LoadGateEffectToPool
 * fills from a gate's EffectResourcePool node. CreateEffect tries the pool first and falls back to
 * instantiating the prefab under Prefabs/Effects, with Utility.EffectBegin called on either path.
 * DestroyEffect hands objects back to the pool, and DestroyAllEffect asks every live object that
 * has an EffectCtr to end itself.
 */
using System;
using Assets.Scripts;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// 特效类函数库
    /// </summary>
    public class EffectPoolManager
    {
        public static int EffectPoolSize = 2;
        public static string EffectPoolManagerName = "EffectPoolManager";
       
        private static ObjectPoolManager EffectPool = new ObjectPoolManager();

        public static GameObject CreateEffect(string name, Transform parent, Vector3 position, bool isPlayerEffect = false)
        {
            // If starting a pooled effect throws, the error is logged and a new instance is made
            // instead; the pooled object is not despawned here.
            GameObject obj = EffectPool.SpawnObject(name, parent);
            if (obj != null)
            {
                //初始化特效时，存在特效对象找不到引起报错的情况，而编辑器下对地图的操作不需要特效，可将这种情况收集起来。
                try
                {
                    Transform change = obj.transform;
                    Utility.EffectBegin(change.gameObject, isPlayerEffect);
                    change.position = position;
                    return change.gameObject;
                }
                catch (Exception e)
                {
                    Debug.Log("创建特效" + name + "失败！" + e.StackTrace);
                    return CreateObj(name, parent, position, isPlayerEffect);

                }

            }
            return CreateObj(name, parent, position, isPlayerEffect);
        }


        private static GameObject CreateObj(string name, Transform parent, Vector3 position, bool isPlayerEffect)
        {
            UnityEngine.Object resource = RENNETIXResource.Load("Prefabs/Effects/" + name);
            try
            {
                // The new instance takes the parent's rotation, or identity when there is no
                // parent.
                Quaternion rot = Quaternion.identity;
                rot.eulerAngles = Vector3.zero;
                if (parent != null)
                {
                    rot = parent.rotation;
                }

                GameObject obj = UnityEngine.Object.Instantiate(resource, position, rot, parent) as GameObject;
                // Renaming to the prefab name drops the "(Clone)" suffix that Instantiate adds.
                obj.name = resource.name;
                Utility.EffectBegin(obj, isPlayerEffect);
                return obj;
            }
            catch
            {
                // Any failure, a missing prefab included, is logged and gives null.
                Debug.Log("create effect error:"+name);
                return null;
            }
        }

        public static bool DestroyEffect(Transform effectTransform)
        {
            // Returns true for objects already pooled, otherwise DespawnObject's result; nothing
            // is destroyed when that result is false.
            if (EffectPool.IsInPool(effectTransform.gameObject))
                return true;
            return EffectPool.DespawnObject(effectTransform.gameObject);
        }

        public static void DestroyAllEffect()
        {
            foreach (var item in EffectPool.ListAllNotDespawnObject())
            {
                if (item==null )
                    continue;
                // Objects without an EffectCtr are left as they are.
                if(item.GetComponent<EffectCtr>() != null)//如果是特效类，立即销毁它
                    item.GetComponent<EffectCtr>().DestoryThisEff();
            }
        }


        /// <summary>
        /// 切换地图时将当前副本使用到的特效对象缓存进特效对象池
        /// </summary>
        /// <param name="gateController"></param>
        public static void LoadGateEffectToPool(GateController gateController)
        {
            Transform resRoot = gateController.GateRoot.transform.Find("EffectResourcePool");
            if (resRoot == null)
            {
                return;
            }
            EffectPool.LoadPools(EffectPoolManagerName, EffectPoolSize, resRoot);

            Utility.Destroy(resRoot.gameObject);
        }
    }

}
