/*
 * Pools missile objects by name through the static pool, loading the source root like the other
 * pools but from Resources/Prefabs/Missiles/MissileObjs. Destroy strips every script from a
 * missile's root before despawning. Create rebuilds those scripts from the pool's template when it
 * takes the object out again, so the two have to stay in step. Templates built in the editor lose
 * their EffectCtr. GetTemplate returns the pool's template, or the prefab when the pool has none.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts
{
    /// <summary>
    /// 弹道对象池类
    /// 替代类ObjectPool
    /// </summary>
    public class MissilesPoolManager
    {
        private static int poolSize = 15;
        private static String poolName = "MissilesPoolManager";
        private static ObjectPoolManager pool = new ObjectPoolManager();

        private const string PoolSourceName = "MissilesResourcePool";

        public static GameObject Create(String name, Vector3 p, Quaternion q)
        {
			// SpawnObjectNotInit is used; position, rotation, parent and active state are all set
			// below before the object is returned.
			GameObject obj = pool.SpawnObjectNotInit(name);
			if (obj != null)
			{
				// A pooled missile without a GameObjectBase gets each MonoBehaviour type on the
				// template added again, with its public fields copied by reflection. Properties
				// and non-public fields are not copied, and reference-typed fields end up pointing
				// at the same objects as the template's.
				if (!obj.GetComponent<GameObjectBase>())
				{
					GameObject temp = pool.GetTemplate(name);
					Component[] arr = temp.GetComponents<MonoBehaviour>();
					foreach (MonoBehaviour com in arr)
					{
						Component c = obj.AddComponent(com.GetType());
						foreach (FieldInfo fi in com.GetType().GetFields())
						{
							if (fi.IsPublic)
								fi.SetValue(c, fi.GetValue(com));
						}
					}
				}
				// Trails, including those on inactive children, are cleared so the reused missile
				// does not draw a streak from where it last was.
				TrailRenderer[] trails = obj.GetComponentsInChildren<TrailRenderer>(true);
				foreach (var v in trails)
				{
					v.Clear();
				}
				obj.transform.position = p;
				obj.transform.rotation = q;
				// Detaching keeps the world pose just set and leaves the missile at the top level
				// of the scene.
				obj.transform.SetParent(null);
				obj.SetActive(true);
				return obj;
			}
            {
                GameObject missileObj = null;
                {
                    // On a pool miss the prefab is instantiated at p and q; a missing prefab is
                    // logged and gives null.
                    GameObject resource = (GameObject)RENNETIXResource.Load("Prefabs/Missiles/MissileObjs/" + name);
                    if (resource == null)
                    {
                        Debug.Log("LaunchMissile Invaild MissileObjs " + name);
                        return missileObj;
                    }
                    missileObj = GameObject.Instantiate(resource, p,q) as GameObject;
					return missileObj;
                }
            }
        }

        /// <summary>
        /// 获取要生成的弹道对象的模板
        /// </summary>
        public static GameObject GetTemplate(String name)
        {
            GameObject template = pool.GetTemplate(name);
            if (template == null)
                template = (GameObject)RENNETIXResource.Load("Prefabs/Missiles/MissileObjs/" + name);
            return template;
        }

        /// <summary>
        /// 销毁所有弹道
        /// </summary>
        public static void DestroyAll()
        {
            foreach (var item in pool.ListAllNotDespawnObject())
            {
                if (item == null)
                    continue;
                Destroy(item);
            }
        }


        public static void Destroy(GameObject obj)
        {
            if (pool.IsInPool(obj))
                return;
			//销毁前 直接清除挂在上面的所有脚本
			MonoBehaviour[] arr = obj.GetComponents<MonoBehaviour>();
			// Only scripts on the root object are destroyed; scripts on children stay.
			foreach (MonoBehaviour mb in arr)
			{
				Utility.Destroy(mb);
			}
			TrailRenderer[] trails = obj.GetComponentsInChildren<TrailRenderer>(true);
			foreach (var v in trails)
			{
				v.Clear();
			}
            // Objects the pool will not take back are destroyed.
            if (pool.DespawnObject(obj) == false)
            {
                Utility.Destroy(obj);
            }
        }


        
        //创建对象并将实体化对象添加到对象池
        public static void LoadToPool()
        {
            // As with the area pool, no already-loaded check is made before LoadPools.
            GameObject resRoot = CreateOrGetPoolSourceObjects();
            if (resRoot == null)
            {
                return;
            }

            //传入实体化物体列表
            pool.LoadPools(poolName, poolSize, resRoot.transform);
            //销毁展示用的物体列表
            Utility.Destroy(resRoot);

        }

        public static GameObject CreateOrGetPoolSourceObjects()
        {
            GameObject resRoot = (GameObject)GameObject.Find(PoolSourceName);
            if (resRoot == null)
            {
                if (Application.isEditor == false)//只有编辑器里才实例化
                    return resRoot;//那么返回空
                string assetsPath = Application.streamingAssetsPath;
                string parentDir = System.IO.Path.GetDirectoryName(assetsPath);
                string resourceDir = parentDir + "\\Resources\\";
                string dirPath = parentDir + "\\Resources\\Prefabs\\Missiles\\MissileObjs";

                resRoot = new GameObject();
                resRoot.name = PoolSourceName;
                DirectoryInfo raw = new DirectoryInfo(dirPath);
                foreach (FileInfo file in raw.GetFiles())
                {
                    if (file.Extension == ".meta")
                        continue;
                    string resName = ((file.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(file.Name)).Replace(resourceDir, "")).Replace("\\", "/");
                    GameObject prefab = Resources.Load<GameObject>(resName);
                    if (prefab == null)
                        continue;
                    GameObject tempObj = GameObject.Instantiate(prefab);//实体化对象
                    tempObj.SetActive(false); ;//隐藏它
                    tempObj.name = file.Name.Replace(file.Extension, "");
                    //添加弹道展现对象的缓存时特效的逻辑都会通过这里被删除
                    EffectCtr ctr = tempObj.GetComponent<EffectCtr>();
                    // DestroyImmediate removes EffectCtr at once, before LoadPools sees the
                    // templates, so the script copying in Create finds no EffectCtr to bring
                    // across from templates built here.
                    if (ctr)
                        GameObject.DestroyImmediate(ctr);
                    tempObj.transform.SetParent(resRoot.transform); ;//将新对象添加到资源池中展现用的根节点
                }
            }
            return resRoot;
        }
    }
}
