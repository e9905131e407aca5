// Stands in for Unity's engine: GameObject, a named node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool inScene;
        // Active in the scene: its components got Awake/OnEnable and are not disabled since.
        [NonSerialized] internal bool live;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;

        public GameObject(string name) : this(true, name)
        {
            Engine.Refresh(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        // A GameObject of the scene, or (inScene false) part of a loaded prefab asset, which gets no lifecycle calls.
        internal GameObject(bool inScene, string name)
        {
            objectName = name;
            this.inScene = inScene;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        /// <summary>
        /// Any tag is accepted; Unity throws when the tag is not defined in the Tag Manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentRaw(componentType);
            // Unity's AddComponent leaves unassigned GameObject and component fields null; here
            // FillDefaults gives them placeholder objects before the component is activated.
            Serialization.FillDefaults(c);
            if (live) Engine.ActivateComponent(c);
            return c;
        }

        // Creates and attaches the component (and the ones its [RequireComponent] names) with no lifecycle call.
        internal Component AddComponentRaw(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: '" + componentType.Name + "' is not a component type that can be added.");
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform)) MakeRectTransform();
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(rc.m_Type0) == null) AddComponentRaw(rc.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            if (inScene) Engine.Register(c);
        }

        // UI components live on a RectTransform: the plain Transform is replaced, keeping its place and children.
        internal RectTransform MakeRectTransform()
        {
            RectTransform rt = m_Transform as RectTransform;
            if (rt != null) return rt;
            Transform old = m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            if (inScene)
            {
                Engine.components[Engine.components.IndexOf(old)] = rt;
            }
            old.destroyed = true;
            m_Transform = rt;
            return rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface)
                throw new ArgumentException("GetComponent requires that the requested component '" + type.Name + "' derives from MonoBehaviour or Component or is an interface.");
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        // Depth first, this object first; inactive objects only when includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(m_Transform, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> result)
        {
            GameObject go = t.m_GameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T) result.Add((T)(object)c);
            foreach (Transform child in t.m_Children.ToArray()) CollectInChildren(child, includeInactive, result);
        }

        // Searches this object and its parents; active objects only, as Unity.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                foreach (Component c in t.m_GameObject.components)
                    if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        // An active GameObject by name, or by a path of names ("Canvas/Menu/Button") from a root object.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.objectName != path[path.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = t != null && t.m_GameObject.objectName == path[i];
                }
                if (match && (path.Length == 1 || !name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }
    }
}
