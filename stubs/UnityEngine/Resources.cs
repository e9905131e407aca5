// Stands in for Unity's engine: Resources.Load from the folder Resources beside the program. A TextAsset is
// <path>.json or <path>.txt; a prefab is <path>.prefab.json (a GameObject tree that stays outside the scene:
// Instantiate copies it in); a ScriptableObject is <path>.asset.json ({"type": ..., "fields": {...}}); any other
// asset (Sprite, Material, Font, ...) is a blank placeholder named after the path's last part. Loads are cached.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(file + ".prefab.json", path);
                return prefab == null || type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = LoadAsset(file + ".asset.json", path);
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (type == typeof(TextAsset))
            {
                return LoadText(file, path);
            }
            // A path with no file behind it still gives a new blank object of the asked type here,
            // unlike Unity, where Resources.Load returns null when nothing is found at the path.
            return Placeholder(type, path);
        }

        /// <summary>
        /// Any path gives a blank placeholder named after its file name without the extension,
        /// unlike Unity, which returns the engine's own built-in asset.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)Placeholder(typeof(T), Path.GetFileNameWithoutExtension(path));
        }

        internal static void ClearCache() { cache.Clear(); }

        private static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        private static Object Placeholder(Type type, string path)
        {
            Object placeholder;
            string key = "art:" + type.FullName + ":" + path;
            if (cache.TryGetValue(key, out placeholder)) return placeholder;
            if (type.IsAbstract) return null;
            placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.objectName = LastPart(path);
            cache[key] = placeholder;
            return placeholder;
        }

        private static TextAsset LoadText(string file, string path)
        {
            Object cached;
            if (cache.TryGetValue("text:" + path, out cached)) return (TextAsset)cached;
            string found = File.Exists(file + ".json") ? file + ".json" : File.Exists(file + ".txt") ? file + ".txt" : null;
            if (found == null) return null;
            TextAsset asset = new TextAsset(File.ReadAllText(found));
            asset.objectName = LastPart(path);
            cache["text:" + path] = asset;
            return asset;
        }

        private static ScriptableObject LoadAsset(string file, string path)
        {
            Object cached;
            if (cache.TryGetValue(file, out cached)) return (ScriptableObject)cached;
            if (!File.Exists(file)) return null;
            JObject json = JObject.Parse(File.ReadAllText(file));
            ScriptableObject asset = ScriptableObject.CreateInstance(Serialization.FindType((string)json["type"], typeof(ScriptableObject)));
            asset.objectName = LastPart(path);
            cache[file] = asset;
            JObject fields = json["fields"] as JObject;
            if (fields != null) Serialization.ApplyFields(asset, fields, null);
            return asset;
        }

        // The tree is built first, then the fields are set (so "#Child" references find their objects), then the
        // placeholders are filled in.
        private static GameObject LoadPrefab(string file, string path)
        {
            Object cached;
            if (cache.TryGetValue(file, out cached)) return (GameObject)cached;
            if (!File.Exists(file)) return null;
            List<KeyValuePair<Component, JObject>> jobs = new List<KeyValuePair<Component, JObject>>();
            GameObject root = BuildNode(JObject.Parse(File.ReadAllText(file)), null, jobs);
            cache[file] = root;
            foreach (KeyValuePair<Component, JObject> job in jobs)
            {
                Component target = job.Key is Transform ? job.Key.m_GameObject.m_Transform : job.Key;
                Serialization.ApplyFields(target, job.Value, root);
            }
            foreach (Component c in root.GetComponentsInChildren<Component>(true)) Serialization.FillDefaults(c);
            return root;
        }

        private static GameObject BuildNode(JObject node, Transform parent, List<KeyValuePair<Component, JObject>> jobs)
        {
            GameObject go = new GameObject(false, (string)node["name"] ?? "GameObject");
            if (parent != null) go.m_Transform.SetParentRaw(parent, false);
            JToken value;
            if (node.TryGetValue("active", out value)) go.m_ActiveSelf = (bool)value;
            if (node.TryGetValue("tag", out value)) go.tag = (string)value;
            if (node.TryGetValue("layer", out value)) go.layer = (int)value;
            JArray components = node["components"] as JArray;
            if (components != null)
            {
                foreach (JObject entry in components)
                {
                    Component c = go.AddComponentRaw(Serialization.FindType((string)entry["type"], typeof(Component)));
                    JObject fields = entry["fields"] as JObject;
                    if (fields != null) jobs.Add(new KeyValuePair<Component, JObject>(c, fields));
                }
            }
            Transform t = go.m_Transform;
            if (node.TryGetValue("position", out value)) t.m_LocalPosition = value.ToObject<Vector3>();
            if (node.TryGetValue("scale", out value)) t.m_LocalScale = value.ToObject<Vector3>();
            if (node.TryGetValue("rotation", out value)) t.m_LocalRotation = Quaternion.Euler(value.ToObject<Vector3>());
            JArray children = node["children"] as JArray;
            if (children != null)
            {
                foreach (JObject child in children) BuildNode(child, go.m_Transform, jobs);
            }
            return go;
        }
    }
}
