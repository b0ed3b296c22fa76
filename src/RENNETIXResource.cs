/*
 * Loads assets from asset bundles in the streaming assets folder and falls back on Resources. Each
 * Load overload turns the path into an asset name with GetFileName, picks a bundle by path prefix
 * in LoadAssetBundle, and tries that bundle first. If the bundle file is missing or lacks the
 * asset, Resources gets the same path. Opened bundles stay in a static dictionary keyed by file
 * path until UnLoadAllAssetBundle clears it. The Create methods read named bundles directly and
 * instantiate the loaded prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Model.Logic;

public class RENNETIXResource
{
    /// <summary>
    /// Keyed by full bundle file path; each file is opened once and reused by every later load
    /// until the cache is cleared.
    /// </summary>
    private static Dictionary<string, AssetBundle> AssetBundleDic = new Dictionary<string, AssetBundle>();

    public static UnityEngine.Object Load(string path)
    {
        // An empty name, for example from a path ending in a slash, makes this overload return
        // null without trying Resources.
        string fileName = GetFileName(path);

        if (String.IsNullOrEmpty(fileName))
        {
            return null;
        }

        AssetBundle assetBundle = LoadAssetBundle(path);
        if (assetBundle != null)
        {
            var loadObj = assetBundle.LoadAsset(fileName);
            if (loadObj != null)
            {
                return loadObj;
            }
        }
        // Reached when no bundle file exists or the bundle has no asset with that name.
        return Resources.Load(path);
    }

    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        string fileName = GetFileName(path);

        if (String.IsNullOrEmpty(fileName))
        {
            return null;
        }

        AssetBundle assetBundle = LoadAssetBundle(path);
        if (assetBundle != null)
        {
            T loadObj = assetBundle.LoadAsset<T>(fileName);
            if (loadObj != null)
            {
                return loadObj;
            }
        }
        return Resources.Load<T>(path);
    }

    public static UnityEngine.Object Load(string path, Type systemTypeInstance)
    {
        string fileName = GetFileName(path);

        if (String.IsNullOrEmpty(fileName))
        {
            return null;
        }

        AssetBundle assetBundle = LoadAssetBundle(path);
        if (assetBundle != null)
        {
            var loadObj = assetBundle.LoadAsset(fileName, systemTypeInstance);
            if (loadObj != null)
            {
                return loadObj;
            }
        }
        return Resources.Load(path, systemTypeInstance);
    }

    /// <summary>
    /// Coroutine: the caller must start it, and the callback fires once with the asset or null.
    /// Unlike Load, when a bundle exists it does not fall back on Resources if the bundle lacks the
    /// asset.
    /// </summary>
    public static IEnumerator LoadAsync(string path, Type systemTypeInstance, Action<UnityEngine.Object> onComplated)
    {
        string fileName = GetFileName(path);

        if (String.IsNullOrEmpty(fileName))
        {
            onComplated(null);
            yield break;
        }

        AssetBundle assetBundle = LoadAssetBundle(path);

        AsyncOperation request;
        if (assetBundle != null)
        {
            request = assetBundle.LoadAssetAsync(fileName, systemTypeInstance);
        }
        else
        {
            request = Resources.LoadAsync(path, systemTypeInstance);
        }
        // Yields once per frame until the request finishes.
        while (!request.isDone)
        {
            yield return false;
        }
        UnityEngine.Object loadObj = null;
        if (request is AssetBundleRequest)
        {
            loadObj = ((AssetBundleRequest)request).asset;
        }
        else
        {
            loadObj = ((ResourceRequest)request).asset;
        }

        onComplated(loadObj);
    }

    public static UnityEngine.Object[] LoadAll(string path)
    {
        string fileName = GetFileName(path);

        if (String.IsNullOrEmpty(fileName))
        {
            return null;
        }

        AssetBundle assetBundle = LoadAssetBundle(path);
        if (assetBundle != null)
        {
            // LoadAllAssets returns every asset in the bundle, whatever folder the path names.
            var objs = assetBundle.LoadAllAssets();
            var Oldobjs = Resources.LoadAll(path);

            var list = new List<UnityEngine.Object>();

            // A Resources asset is kept only when no bundle asset has the same name, so bundle
            // versions replace it. For example, bundle A, B and Resources B, C give C, A, B.
            for (int i = 0; i < Oldobjs.Length; i++)
            {
                if (!objs.Any(c => c.name == Oldobjs[i].name))
                {
                    list.Add(Oldobjs[i]);
                }
            }
            for (int i = 0; i < objs.Length; i++)
            {
                list.Add(objs[i]);
            }

            return list.ToArray();
        }
        return Resources.LoadAll(path);
    }


    public static GameObject CreateChar(string charName)
    {
        AssetBundle assetBundle = LoadAssetBundleByPath(Utility.GetStramingAssetsPath() + LConfig.Version + "/char");
        if (assetBundle == null)
        {
            return null;
        }
        UnityEngine.Object obj = assetBundle.LoadAsset(charName);
        if (obj == null)
        {
            return null;
        }
        // The cast throws if the named asset is not a GameObject.
        return (GameObject)MonoBehaviour.Instantiate(obj);
    }

    public static GameObject CreateGateDesignUpdate(string gateName)
    {
        string name = gateName + ("_Design");
        // The bundle file name is lowercased but the asset name keeps its case, so gate "Gate1"
        // reads bundle "gate1_design" and loads asset "Gate1_Design".
        AssetBundle assetBundle = LoadAssetBundleByPath(Utility.GetStramingAssetsPath() + LConfig.Version + "/" + name.ToLower());
        if (assetBundle == null)
        {
            return null;
        }
        UnityEngine.Object obj = assetBundle.LoadAsset(name);
        if (obj == null)
        {
            return null;
        }
        return (GameObject)MonoBehaviour.Instantiate(obj);
    }

    public static GameObject CreateGateSceneUpdate(string gateName)
    {
        string name = gateName + ("_Scene");
        AssetBundle assetBundle = LoadAssetBundleByPath(Utility.GetStramingAssetsPath() + LConfig.Version + "/" + name.ToLower());
        if (assetBundle == null)
        {
            return null;
        }
        UnityEngine.Object obj = assetBundle.LoadAsset(name);
        if (obj == null)
        {
            return null;
        }
        return (GameObject)MonoBehaviour.Instantiate(obj);
    }

    private static AssetBundle LoadAssetBundle(string path)
    {
        // Prefix tests are case-sensitive and run in order; any path that matches none of them
        // goes to the "other" bundle.
        string type = "";
        if (path.StartsWith("SoundClips"))
        {
            type = "sound";
        }
        else if (path.StartsWith("Prefabs/Effects"))
        {
            type = "effects";
        }
        else if (path.StartsWith("Prefabs/Missiles"))
        {
            type = "missiles";
        }
        else if (path.StartsWith("Prefabs/SkillArea"))
        {
            type = "skillarea";
        }
        else if (path.StartsWith("csv"))
        {
            type = "csv";
        }
        else
        {
            type = "other";
        }
        return LoadAssetBundleByPath(Utility.GetStramingAssetsPath() + LConfig.Version + "/" + type);
    }

    private static AssetBundle LoadAssetBundleByPath(string assetBundlePath)
    {
        // A missing file returns null without being cached, so a file added later is still found.
        if (!File.Exists(assetBundlePath))
        {
            return null;
        }

        if (!AssetBundleDic.ContainsKey(assetBundlePath))
        {
            // Whatever LoadFromFile returns is stored, so the file is read from disk only on its
            // first request.
            AssetBundleDic.Add(assetBundlePath, AssetBundle.LoadFromFile(assetBundlePath));
        }

        return AssetBundleDic[assetBundlePath];
    }

    private static string GetFileName(string path)
    {
        // Backslashes become forward slashes. "csv/items" becomes
        // "Assets/Csv/Resources/csv/items.csv", the full path used as asset name; any other path
        // keeps only its last segment, so "Prefabs/Effects/Fire" gives "Fire".
        string fileName = path.Replace("\\", "/");
        if (fileName.StartsWith("csv/"))
        {
            fileName = "Assets/Csv/Resources/" + fileName + ".csv";
        }
        else
        {
            fileName = Path.GetFileName("Assets/Resources/" + fileName);
        }
        return fileName;
    }

    public static void UnLoadAllAssetBundle()
    {
        foreach (var bundle in AssetBundleDic.Values)
        {
            // Unload(false) frees the bundle but leaves assets already loaded from it alive;
            // clearing the dictionary makes the next load reopen the files.
            bundle.Unload(false);
        }
        AssetBundleDic.Clear();
    }
}
