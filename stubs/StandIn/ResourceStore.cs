// Stand-in engine internals (not Unity API): Resources.Load's file lookup (case-insensitive, path without extension,
// under Engine.ResourcesRoot) and per-path asset cache. ".prefab" -> asset GameObject (PrefabLoader), ".asset" ->
// ScriptableObject (JSON {"type","fields"}), other files -> TextAsset; art types with no file -> a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class ResourceStore
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Art and sound types: Resources.Load of one with no file answers a blank instance ("art is a blank placeholder").</summary>
        internal static readonly HashSet<string> ArtTypeNames = new HashSet<string>
        {
            "Sprite", "Texture", "Texture2D", "Material", "AudioClip", "Font", "Mesh", "Shader", "RuntimeAnimatorController", "AnimationClip"
        };

        internal static void Clear() { s_Cache.Clear(); }

        internal static void Cache(string key, Object o) { s_Cache[key] = o; }

        internal static Object Load(string path, Type type)
        {
            if (path == null) return null;
            type = type ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            var files = FindFiles(path);

            bool wantsObjectTree = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            if (wantsObjectTree)
            {
                var prefab = files.FirstOrDefault(f => f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase));
                if (prefab != null)
                {
                    var go = LoadPrefab(path, prefab);
                    if (go == null) return null;
                    if (type == typeof(Object) || type == typeof(GameObject)) return go;
                    return go.GetComponent(type);
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var asset = files.FirstOrDefault(f => f.EndsWith(".asset", StringComparison.OrdinalIgnoreCase));
                if (asset != null)
                {
                    var so = LoadScriptableObject(path, asset);
                    if (so != null && type.IsInstanceOfType(so)) return so;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var text = files.FirstOrDefault(f => !f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)
                                                     && !f.EndsWith(".asset", StringComparison.OrdinalIgnoreCase)
                                                     && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase));
                if (text != null)
                {
                    string key = "text:" + path;
                    if (!s_Cache.TryGetValue(key, out var ta))
                    {
                        ta = new TextAsset(File.ReadAllBytes(text), Path.GetFileName(path));
                        s_Cache[key] = ta;
                    }
                    return ta;
                }
            }
            // When no file matches, an art type still yields a blank instance here, named after
            // the path's last part and cached per type and path. Unity's Resources.Load returns
            // null for a path with no asset.
            if (typeof(Object).IsAssignableFrom(type) && ArtTypeNames.Contains(type.Name) && !type.IsAbstract)
            {
                string key = "art:" + type.FullName + ":" + path;
                if (!s_Cache.TryGetValue(key, out var art))
                {
                    art = (Object)Serialization.New(type);
                    art.name = Path.GetFileName(path);
                    s_Cache[key] = art;
                }
                return art;
            }
            return null;
        }

        /// <summary>Files whose name without extension matches the path's last part, directories matched case-insensitively.</summary>
        static List<string> FindFiles(string path)
        {
            var result = new List<string>();
            string root = Engine.ResourcesRoot;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return result;
            var parts = path.Split('/');
            var dirs = new List<string> { root };
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var next = new List<string>();
                foreach (var d in dirs)
                    foreach (var sub in Directory.EnumerateDirectories(d))
                        if (string.Equals(Path.GetFileName(sub), parts[i], StringComparison.OrdinalIgnoreCase)) next.Add(sub);
                dirs = next;
                if (dirs.Count == 0) return result;
            }
            string last = parts[parts.Length - 1];
            foreach (var d in dirs)
                foreach (var f in Directory.EnumerateFiles(d))
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) result.Add(f);
            // exact-case matches first
            result.Sort((a, b) => (Path.GetFileNameWithoutExtension(a) == last ? 0 : 1).CompareTo(Path.GetFileNameWithoutExtension(b) == last ? 0 : 1));
            return result;
        }

        static GameObject LoadPrefab(string path, string file)
        {
            string key = "prefab:" + path;
            if (s_Cache.TryGetValue(key, out var cached)) return cached as GameObject;
            try
            {
                return PrefabLoader.Load(file, Path.GetFileName(path), go => s_Cache[key] = go);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\"): bad prefab file " + file + ": " + e.Message);
                Engine.ReportException(e);
                return null;
            }
        }

        static ScriptableObject LoadScriptableObject(string path, string file)
        {
            string key = "asset:" + path;
            if (s_Cache.TryGetValue(key, out var cached)) return cached as ScriptableObject;
            try
            {
                return PrefabLoader.LoadScriptableObject(file, Path.GetFileName(path), so => s_Cache[key] = so);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\"): bad asset file " + file + ": " + e.Message);
                Engine.ReportException(e);
                return null;
            }
        }
    }
}
