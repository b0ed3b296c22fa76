// Stand-in for UnityEngine's Resources and TextAsset (engine not available): text files from the Resources folders under
// the game's Assets folder; prefabs and other assets from the host's providers, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>Text or binary data of a file asset.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes;
            m_Name = name;
        }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                using (var r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }

        public override string ToString() { return text; }
    }

    /// <summary>Loads assets by path (relative to a Resources folder, no extension).</summary>
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static string[] s_Roots;

        internal static void ClearCache()
        {
            s_Cache.Clear();
            s_Roots = null;
        }

        private static string[] Roots
        {
            get
            {
                if (s_Roots == null)
                {
                    string assets = EngineHost.AssetsPath;
                    s_Roots = Directory.Exists(assets)
                        ? Directory.GetDirectories(assets, "*", SearchOption.AllDirectories)
                            .Where(d => Path.GetFileName(d).Equals("Resources", StringComparison.OrdinalIgnoreCase)).ToArray()
                        : new string[0];
                }
                return s_Roots;
            }
        }

        private static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        /// <summary>The directory under root matching rel (case-insensitive), or null.</summary>
        private static string ResolveDir(string root, string rel)
        {
            string dir = root;
            foreach (string part in rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => Path.GetFileName(d).Equals(part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return dir;
        }

        private static bool IsText(string file) { return s_TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        private static TextAsset LoadText(string path)
        {
            string dirPart = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : "";
            string name = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string root in Roots)
            {
                string dir = ResolveDir(root, dirPart);
                if (dir == null) continue;
                string file = Directory.GetFiles(dir).FirstOrDefault(f => IsText(f)
                    && Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
                if (file != null) return new TextAsset(File.ReadAllBytes(file), name);
            }
            return null;
        }

        /// <summary>
        /// When neither the text search nor the asset provider finds anything, this still yields a
        /// blank instance named after the path's last segment. The excluded kinds (abstract types,
        /// Object, GameObject, components and TextAsset) are the exception. Unity's Resources.Load
        /// returns null for a missing asset.
        /// </summary>
        private static Object Placeholder(Type type, string path)
        {
            if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)
                || type == typeof(TextAsset)) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (Exception)
            {
                o = (Object)RuntimeHelpers.GetUninitializedObject(type);
                o.NewInstanceID();
            }
            o.m_Name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }

        private static Object LoadPrefab(string path)
        {
            var provider = EngineHost.PrefabProvider;
            return provider == null ? null : EngineHost.BuildAsset(() => provider(path));
        }

        private static Object LoadOther(string path, Type type)
        {
            var provider = EngineHost.AssetProvider;
            return provider == null ? null : EngineHost.BuildAsset(() => provider(path, type));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            string key = type.FullName + "|" + path;
            Object result;
            if (s_Cache.TryGetValue(key, out result) && result != null) return result;
            result = null;
            if (type == typeof(Object) || type == typeof(TextAsset)) result = LoadText(path);
            if (result == null && type == typeof(Object)) result = LoadOther(path, type) ?? LoadPrefab(path);
            else if (result == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject prefab = (LoadPrefab(path) ?? LoadOther(path, typeof(GameObject))) as GameObject;
                result = prefab == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            else if (result == null) result = LoadOther(path, type) ?? Placeholder(type, path);
            if (result != null && !type.IsInstanceOfType(result)) result = null;
            if (result != null) s_Cache[key] = result;
            return result;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            var found = new List<Object>();
            // Only text files lying directly in a matching folder are gathered, and only when the
            // type is Object or TextAsset, so any other type gives an empty array. Unity's LoadAll
            // also returns other asset kinds, such as sprites, of the requested type.
            if (type == typeof(Object) || type == typeof(TextAsset))
                foreach (string root in Roots)
                {
                    string dir = ResolveDir(root, path);
                    if (dir == null) continue;
                    foreach (string f in Directory.GetFiles(dir).Where(IsText).OrderBy(f => f, StringComparer.Ordinal))
                        found.Add(Load(path + "/" + Path.GetFileNameWithoutExtension(f), typeof(TextAsset)));
                }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            // The asset is loaded synchronously and the request is completed before it is
            // returned. Unity's request may still be pending and finish on a later frame.
            request.m_Asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in s_Cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToArray())
                s_Cache.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // No assets are freed here; the operation is only marked complete. Unity unloads the
            // assets that nothing references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
