// Stands in for Unity's engine: its serialization. Which fields Unity keeps (public or [SerializeField], not
// [NonSerialized]); Instantiate's copy of an object tree; the blank placeholders for references the absent scene
// would have set; and the field values read from the JSON forms of prefabs and assets (see Resources.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Declared by this stand-in of the engine or of TextMesh Pro.
        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace;
            return t.Assembly == typeof(Object).Assembly && ns != null
                && (ns == "UnityEngine" || ns == "TMPro" || (ns.StartsWith("UnityEngine.") && !ns.StartsWith("UnityEngine.UI.Extensions")));
        }

        internal static bool IsUnitySerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // The types Unity serializes: primitives, strings, enums, engine structs, UnityEngine.Object references,
        // [Serializable] classes and structs, and arrays or lists of these.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            // Arrays of arrays and lists of lists pass this check; Unity does not serialize nested
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsEngineType(t)) return t.IsValueType;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
        }

        // A new component: its null references to GameObjects or engine components get blank placeholders (a new
        // child named after the field, with that component), its null serialized arrays and lists become empty.
        internal static void FillDefaults(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (IsEngineType(f.DeclaringType) || !IsUnitySerialized(f) || !ReferenceEquals(f.GetValue(c), null)) continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject) || IsPlaceholderComponent(ft)) f.SetValue(c, Placeholder(c, f.Name, ft));
                else if (ft.IsArray && IsSerializableType(ft)) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft) && IsSerializableType(ft)) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        private static bool IsPlaceholderComponent(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && IsEngineType(t) && !t.IsAbstract
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        private static Object Placeholder(Component owner, string name, Type type)
        {
            GameObject go = owner.m_GameObject;
            GameObject child = new GameObject(go.inScene, name);
            child.m_Transform.SetParentRaw(go.m_Transform, false);
            Object value = child;
            if (type != typeof(GameObject))
            {
                Component c = type == typeof(Transform) ? child.m_Transform : child.AddComponent(type);
                UI.Graphic graphic = c as UI.Graphic;
                if (graphic != null) graphic.raycastTarget = false;
                value = c;
            }
            if (child.inScene) Engine.Refresh(child);
            return value;
        }

        // Instantiate: the object's tree is copied into the scene (serialized fields copied, references inside the
        // tree pointing to the copies); other objects (a ScriptableObject, ...) get a copy of their serialized fields.
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Component srcComponent = original as Component;
            GameObject srcRoot = srcComponent != null ? srcComponent.m_GameObject : original as GameObject;
            if (srcRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null);
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcRoot, map);
            foreach (KeyValuePair<object, object> p in map.ToArray())
            {
                if (p.Key is Component) CopyFields(p.Key, p.Value, map);
            }
            root.objectName = srcRoot.objectName + "(Clone)";
            if (parent != null) root.m_Transform.SetParentRaw(parent, worldPositionStays);
            EnterScene(root);
            Engine.Refresh(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(false, src.objectName);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            if (src.m_Transform is RectTransform) go.MakeRectTransform();
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                Transform t = CloneTree(child.m_GameObject, map).m_Transform;
                t.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(t);
            }
            return go;
        }

        private static void EnterScene(GameObject go)
        {
            go.inScene = true;
            Engine.objects.Add(go);
            foreach (Component c in go.components) Engine.Register(c);
            foreach (Transform child in go.m_Transform.m_Children) EnterScene(child.m_GameObject);
        }

        // Engine types keep all their fields but [NonSerialized] ones; other types their serialized fields.
        // UnityEvents are not copied: listeners added at run time stay with the original, as in Unity.
        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                if (!IsEngineType(f.DeclaringType) && !(IsUnitySerialized(f) && IsSerializableType(f.FieldType))) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (uo != null)
            {
                object mapped;
                return map != null && map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || !IsSerializableType(t) || (IsEngineType(t) && t.IsValueType)) return v;
            if (depth >= 10) return t.IsValueType ? v : null;
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            object result = t.IsValueType ? v : CreateObject(t);
            foreach (FieldInfo f in Fields(t))
            {
                if (IsUnitySerialized(f) && IsSerializableType(f.FieldType)) f.SetValue(result, CopyValue(f.GetValue(v), map, depth + 1));
            }
            return result;
        }

        private static object CreateObject(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // A type by full name, or by simple name when that is not ambiguous, among the loaded assemblies.
        internal static Type FindType(string name, Type baseType)
        {
            Type found;
            string key = baseType.FullName + ":" + name;
            if (types.TryGetValue(key, out found)) return found;
            List<Type> candidates = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in all)
                {
                    if (t.FullName == name && baseType.IsAssignableFrom(t))
                    {
                        types[key] = t;
                        return t;
                    }
                    if (t.Name == name && baseType.IsAssignableFrom(t) && !t.IsGenericTypeDefinition) candidates.Add(t);
                }
            }
            if (candidates.Count != 1)
            {
                throw new InvalidOperationException(candidates.Count == 0
                    ? "No " + baseType.Name + " type named '" + name + "'."
                    : "The " + baseType.Name + " type name '" + name + "' is ambiguous: " + string.Join(", ", candidates.Select(t => t.FullName)) + ".");
            }
            types[key] = candidates[0];
            return candidates[0];
        }

        private static readonly UnityContractResolver resolver = new UnityContractResolver();

        // Sets the named fields (public or [SerializeField]; else a public property) from JSON values. References to
        // GameObjects and components are "#" (root) or "#Child/Grandchild" in the tree of root, or a prefab path;
        // other UnityEngine.Object fields are Resources paths.
        internal static void ApplyFields(object target, JObject fields, GameObject root)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.ContractResolver = resolver;
            settings.ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor;
            settings.Converters.Add(new UnityObjectConverter(root));
            JsonSerializer serializer = JsonSerializer.Create(settings);
            Type type = target.GetType();
            foreach (JProperty p in fields.Properties())
            {
                FieldInfo field = Fields(type).FirstOrDefault(f => f.Name == p.Name && IsUnitySerialized(f));
                if (field != null)
                {
                    field.SetValue(target, p.Value.ToObject(field.FieldType, serializer));
                    continue;
                }
                // Unity's serialization never sets properties; here a name with no serialized
                // field falls back to a public property, and its setter code runs.
                PropertyInfo property = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == p.Name);
                if (property != null && property.GetSetMethod() != null)
                {
                    property.SetValue(target, p.Value.ToObject(property.PropertyType, serializer));
                }
                else if (property != null && p.Value is JObject)
                {
                    // A module such as ParticleSystem.main: its members are set through the value it gives.
                    ApplyFields(property.GetValue(target), (JObject)p.Value, root);
                }
                else
                {
                    // Unity silently skips stored data for a field that does not exist; here it is
                    // logged as an error and the other names are still applied.
                    Debug.LogError(type.Name + " has no field or property '" + p.Name + "' to set.");
                }
            }
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if ((objectType.Namespace != null && objectType.Namespace.StartsWith("System")) || objectType.IsDefined(typeof(JsonObjectAttribute), true))
                    return base.GetSerializableMembers(objectType);
                return Fields(objectType).Where(IsUnitySerialized).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo)
                {
                    property.Readable = true;
                    property.Writable = true;
                }
                return property;
            }
        }

        private sealed class UnityObjectConverter : JsonConverter
        {
            private readonly GameObject root;

            public UnityObjectConverter(GameObject root) { this.root = root; }

            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType != JsonToken.String)
                    throw new JsonSerializationException("A " + objectType.Name + " is given as a string (a path), at " + reader.Path + ".");
                string s = (string)reader.Value;
                // Assets are found by Resources path; Unity's serialized references point to
                // assets by GUID and file id instead.
                if (objectType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(objectType)) return Resources.Load(s, objectType);
                GameObject go;
                if (s.StartsWith("#"))
                {
                    string path = s.Substring(1).Trim('/');
                    Transform t = root == null ? null : path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
                    if (t == null)
                    {
                        Debug.LogError("No object '" + s + "' in '" + (root == null ? "" : root.objectName) + "'.");
                        return null;
                    }
                    go = t.m_GameObject;
                }
                else
                {
                    go = (GameObject)Resources.Load(s, typeof(GameObject));
                    if (go == null) return null;
                }
                return objectType == typeof(GameObject) ? (Object)go : go.GetComponent(objectType);
            }
        }
    }
}
