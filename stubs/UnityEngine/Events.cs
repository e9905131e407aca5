// Stands in for Unity's engine: UnityEngine.Events. A UnityEvent calls its listeners, in the order they were added,
// when it is invoked.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// A listener added more than once loses only its first copy here, unlike Unity, which
        /// removes every matching copy.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
