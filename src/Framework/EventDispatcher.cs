/*
 * A process-wide event bus keyed by event type string. Each type holds one multicast listener,
 * which DispatchEvent calls with the payload.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Core.EventSystem
{
    public delegate void EventListener(string eventType, Dictionary<string, object> payload);

    public static class EventDispatcher
    {
        private static readonly Dictionary<string, EventListener> listeners = new Dictionary<string, EventListener>();

        public static void AddEventListener(string eventType, EventListener listener)
        {
            EventListener current;
            listeners.TryGetValue(eventType, out current);
            // Listeners run in the order they were added, and a listener added twice runs twice.
            listeners[eventType] = current + listener;
        }

        public static void DispatchEvent(string eventType, Dictionary<string, object> payload)
        {
            EventListener current;
            // Dispatching a type with no listeners does nothing.
            if (listeners.TryGetValue(eventType, out current) && current != null)
            {
                current(eventType, payload);
            }
        }
    }
}
