// Stand-in for UnityEngine's AssetBundle and AssetBundleRequest (engine not available): bundles of the absent art,
// so they hold no assets.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>An asset bundle file; the stand-in's bundles are empty, so every load finds nothing.</summary>
    public class AssetBundle : Object
    {
        /// <summary>The bundle of an existing file, else null.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? Create(Path.GetFileName(path)) : null;
        }

        internal static AssetBundle Create(string name)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = name ?? "";
            return bundle;
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.Complete();
            return request;
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>Result of AssetBundle.LoadAssetAsync.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
