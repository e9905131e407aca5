// Stands in for Unity's engine: UnityEngine.Object, the base of what the engine owns. A destroyed object equals null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objectName = "";
        [NonSerialized] private readonly int instanceId = ++nextInstanceId;

        public string name
        {
            get { Component c = this as Component; return c != null ? c.gameObject.objectName : objectName; }
            set { Component c = this as Component; if (c != null) c.gameObject.objectName = value; else objectName = value; }
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Serialization.Instantiate(original, null, true); }

        // Keeps the original's local position, rotation and scale under the parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Serialization.Instantiate(original, parent, false); }

        // Deferred to the end of the frame.
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

        // There is one scene and it is never unloaded.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Objects of the scene on active GameObjects only, as Unity.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            // Only T exactly GameObject lists GameObjects; any other T, even Object, looks only
            // through components, so GameObjects and ScriptableObjects are never found that way
            // here, unlike Unity, which searches every loaded object of the type.
            if (typeof(T) == typeof(GameObject))
            {
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy) result.Add((T)(Object)go);
            }
            else
            {
                foreach (Component c in Engine.components)
                    if (c is T && c.gameObject.activeInHierarchy) result.Add((T)(Object)c);
            }
            return result.ToArray();
        }
    }
}
