/*
 * Keeps a set of named triggers and raises an event on each add or remove; TutorialController
 * shares one static instance to decide when tutorials may start or complete.
 */
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public class TutorialContext
    {

        public delegate void UpdateHandler(string triggerName);

        public event UpdateHandler OnTriggerAdd;

        public event UpdateHandler OnTriggerRemove;

        public readonly HashSet<string> activeTriggers = new HashSet<string>();

        public bool HasTrigger(string triggerName)
        {
            return activeTriggers.Contains(triggerName);
        }

        public void AddTrigger(string triggerName)
        {
            // The event fires even when the name was already present and the set did not change.
            activeTriggers.Add(triggerName);
            if (OnTriggerAdd != null)
            {
                OnTriggerAdd(triggerName);
            }
        }

        public void RemoveTrigger(string triggerName)
        {
            activeTriggers.Remove(triggerName);
            if (OnTriggerRemove != null)
            {
                OnTriggerRemove(triggerName);
            }
        }
    }
}
