// Stands in for Unity's engine: the scene's registry and the lifecycle of its components. MonoBehaviour messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit) are found by
// reflection, private or inherited; an exception in one is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Type[] boolArg = { typeof(bool) };

        internal static void Register(Component c)
        {
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) behaviours.Add(b);
        }

        private static MethodInfo FindMessage(Type type, string name, Type[] args)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messages.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                messages[type] = byName;
            }
            MethodInfo method;
            if (byName.TryGetValue(name, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (method != null) break;
            }
            byName[name] = method;
            return method;
        }

        internal static void Send(MonoBehaviour b, string name)
        {
            MethodInfo method = FindMessage(b.GetType(), name, Type.EmptyTypes);
            if (method == null) return;
            object result = Invoke(b, method, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && name == "Start") b.StartCoroutine(routine);
        }

        internal static void Send(MonoBehaviour b, string name, bool value)
        {
            MethodInfo method = FindMessage(b.GetType(), name, boolArg);
            if (method != null) Invoke(b, method, new object[] { value });
        }

        private static object Invoke(MonoBehaviour b, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // Brings the object (and, when its state changes, its children) in line with its place in the scene:
        // Awake/OnEnable when it becomes active, OnDisable when it stops being active.
        internal static void Refresh(GameObject go)
        {
            bool shouldLive = go.inScene && !go.destroyed && go.activeInHierarchy;
            if (shouldLive == go.live) return;
            go.live = shouldLive;
            foreach (Component c in go.components.ToArray())
            {
                if (go.live != shouldLive) return;
                if (shouldLive) ActivateComponent(c);
                else DeactivateComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.live != shouldLive) return;
                Refresh(child.m_GameObject);
            }
        }

        internal static void ActivateComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            if (c.destroyed || !go.live) return;
            MonoBehaviour b = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (b != null) Send(b, "Awake");
            }
            Behaviour behaviour = c as Behaviour;
            if (behaviour != null && behaviour.enabled && !behaviour.enableCalled && go.live && !c.destroyed) EnableBehaviour(behaviour);
        }

        private static void EnableBehaviour(Behaviour behaviour)
        {
            behaviour.enableCalled = true;
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null) return;
            Send(b, "OnEnable");
            if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        private static void DeactivateComponent(Component c)
        {
            Behaviour behaviour = c as Behaviour;
            if (behaviour != null && behaviour.enableCalled) DisableBehaviour(behaviour);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) StopCoroutines(b);
        }

        private static void DisableBehaviour(Behaviour behaviour)
        {
            behaviour.enableCalled = false;
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b != null) Send(b, "OnDisable");
        }

        // Behaviour.enabled changed. Disabling does not stop coroutines, as in Unity.
        internal static void RefreshEnabled(Behaviour behaviour)
        {
            if (behaviour.destroyed || !behaviour.m_GameObject.live) return;
            if (behaviour.enabled && !behaviour.enableCalled)
            {
                if (!behaviour.awoken) ActivateComponent(behaviour);
                else EnableBehaviour(behaviour);
            }
            else if (!behaviour.enabled && behaviour.enableCalled)
            {
                DisableBehaviour(behaviour);
            }
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    if (b.destroyed || !b.enableCalled || b.started) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        internal static void RunUpdate(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enableCalled && !b.destroyed) Send(b, message);
            }
        }

        internal static void Broadcast(string message, bool value)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enableCalled && !b.destroyed) Send(b, message, value);
            }
        }

        internal static void BroadcastQuit()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enableCalled && !b.destroyed) Send(b, "OnApplicationQuit");
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            Component c = obj as Component;
            GameObject go = obj as GameObject ?? (c != null ? c.m_GameObject : null);
            if (go != null && !go.inScene)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (immediate) DestroyNow(obj);
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void RunDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go.m_Transform, tree);
                foreach (GameObject g in tree)
                {
                    if (!g.live) continue;
                    g.live = false;
                    foreach (Component comp in g.components.ToArray()) DeactivateComponent(comp);
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component comp in g.components.ToArray())
                    {
                        MonoBehaviour b = comp as MonoBehaviour;
                        if (b != null && b.awoken && !b.destroyed) Send(b, "OnDestroy");
                    }
                }
                foreach (GameObject g in tree)
                {
                    if (g.destroyed) continue;
                    foreach (Component comp in g.components) Forget(comp);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
            }
            else if (c != null)
            {
                DeactivateComponent(c);
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken) Send(b, "OnDestroy");
                Forget(c);
                c.m_GameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void CollectTree(Transform t, List<GameObject> tree)
        {
            tree.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children.ToArray()) CollectTree(child, tree);
        }

        private static void Forget(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            components.Remove(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                behaviours.Remove(b);
                pendingStart.Remove(b);
                StopCoroutines(b);
            }
        }

        // Every root object is destroyed with its callbacks (PlayerLoop.Quit).
        internal static void DestroyScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            }
            pendingDestroy.Clear();
        }

        // Every scene object is dropped with no callback; references to them now equal null (PlayerLoop.Reset).
        internal static void ForgetScene()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
        }
    }
}
