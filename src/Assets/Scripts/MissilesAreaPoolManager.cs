/*
 * Pools the range indicator objects shown where missiles appear. LoadAreaToPool takes a source
 * root, either a scene object named MissilesAreaResourcePool or, in the editor only, one built
 * from the prefabs directly in Resources/Prefabs/Missiles/MissileBornArea. It passes that root's
 * children to MissilesAreaPool.LoadPools and destroys the root. CreateArea draws from the pool or
 * instantiates the prefab, while DestroyArea and DestroyAll give objects back or destroy the ones
 * the pool refuses.
 */
using System.IO;
using UnityEngine;


namespace Assets.Scripts
{
    /// <summary>
    /// 范围指示器对象池类
    /// </summary>
    public class MissilesAreaPoolManager
    {
        private static int MissilesAreaPoolSize = 15;
        private static string MissilesAreaPoolName = "MissilesAreaPoolManager";
        private static ObjectPoolManager MissilesAreaPool = new ObjectPoolManager();
        private const string PoolSourceName = "MissilesAreaResourcePool";


        public static GameObject CreateArea(string name)
        {
            // On a pool miss the prefab is instantiated with no position or parent and keeps
            // Unity's "(Clone)" name suffix; a missing prefab is logged and gives null.
            GameObject obj = MissilesAreaPool.SpawnObject(name);
            if (obj != null)
            {
                return obj;
            }
            else
            {
                GameObject areaObj = null;

                UnityEngine.Object resource = RENNETIXResource.Load("Prefabs/Missiles/MissileBornArea/" + name);
                if (resource == null)
                {
                    Debug.Log("LaunchMissile Invaild MissileBornArea" + name);
                    return areaObj;
                }
                areaObj = Object.Instantiate(resource) as GameObject;
                return areaObj;
            }
        }
    

        /// <summary>
        /// 销毁所有范围指示器
        /// </summary>
        public static void DestroyAll()
        {
            foreach (var item in MissilesAreaPool.ListAllNotDespawnObject())
            {
                if (item == null)
                    continue;
                DestroyArea(item);
            }
        }

        /// <summary>
        /// 销毁范围指示器
        /// </summary>
        /// <param name="obj"></param>
        public static void DestroyArea(GameObject obj)
        {
            // Already-pooled objects are left alone; anything DespawnObject refuses is destroyed.
            if (MissilesAreaPool.IsInPool(obj))
                return;
            if (MissilesAreaPool.DespawnObject(obj) == false)
            {
                Utility.Destroy(obj);
            }
        }

        //创建对象并将实体化对象添加到物体池
        public static void LoadAreaToPool()
        {
            // Unlike the audio pool there is no check for an already loaded pool, so each call
            // that finds or builds a source root passes it to LoadPools again.
            GameObject resRoot = CreateOrGetPoolSourceObjects();
            if (resRoot == null)
            {
                return;
            }
            MissilesAreaPool.LoadPools(MissilesAreaPoolName, MissilesAreaPoolSize, resRoot.transform);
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
                string dirPath = parentDir + "\\Resources\\Prefabs\\Missiles\\MissileBornArea";

                resRoot = new GameObject();
                resRoot.name = PoolSourceName;
                DirectoryInfo raw = new DirectoryInfo(dirPath);
                // Only files directly in the folder are read; subfolders are not searched.
                foreach (FileInfo file in raw.GetFiles())
                {
                    if (file.Extension == ".meta")
                        continue;
                    string resName = ((file.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(file.Name)).Replace(resourceDir,"")).Replace("\\", "/");
                    GameObject prefab = Resources.Load<GameObject>(resName);
                    if (prefab == null)
                        continue;
                    // Children are real prefab instances that are switched off, not empty objects
                    // built by hand as in the audio pool.
                    GameObject tempObj = Object.Instantiate(prefab);//实体化对象
                    tempObj.SetActive(false); ;//隐藏它
                    // The child name is the file name with its extension removed, so ring.prefab
                    // becomes ring; the Resources path is only used for loading.
                    tempObj.name = file.Name.Replace(file.Extension, "");
                    tempObj.transform.SetParent(resRoot.transform); ;//将新对象添加到资源池中展现用的根节点
                }
            }
            return resRoot;
        }
    }

}
