/*
 * Static wrapper around one shared object pool for UI objects. Load registers templates found
 * under a parent object and only does so the first time it is called. After that, Spawn takes an
 * object by name, optionally under a parent, and Despawn hands it back.
 */
using UnityEngine;
using Lemon;

public class MultiObjectManager 
{

    static ObjectPoolManager UIMultiObjectManager = new ObjectPoolManager();

    static bool IsLoaded = false;
    /// <summary>
    /// 加载物体池
    /// </summary>
    /// <param name="templateParent"></param>
    public static void Load(GameObject templateParent)
    {
        // The static flag makes later Load calls no-ops, even when they pass a different template
        // parent.
        if (IsLoaded)
        {
            return;
        }
        IsLoaded = true;
        UIMultiObjectManager.LoadPools("UIMultiObjectManager", 20, templateParent.transform);
    }

    /// <summary>
    /// 得到一个物体
    /// </summary>
    /// <param name="objName"></param>
    /// <returns></returns>
    public static Transform Spawn(string objName, Transform parent = null)
    {
        // Returns the spawned object's Transform, not its GameObject. Despawn expects such a
        // Transform and releases its GameObject.
        return UIMultiObjectManager.SpawnObject(objName, parent).transform;
    }

    /// <summary>
    /// 释放物体
    /// </summary>
    /// <param name="obj"></param>
    public static void Despawn(Transform obj)
    {
        UIMultiObjectManager.DespawnObject(obj.gameObject);
    }


}
