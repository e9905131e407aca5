// Stands in for Unity's engine: Component, Behaviour and MonoBehaviour (the game's scripts; their messages are called by
// reflection, see Lifecycle.cs; coroutines in Coroutines.cs).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool awoken;

        /// <summary>
        /// Unlike Unity, which throws MissingReferenceException once the component is destroyed,
        /// this stub still returns the stored object.
        /// </summary>
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        [NonSerialized] internal bool enableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshEnabled(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }
}
