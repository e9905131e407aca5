/*
 * Switches groups of GameObjects by a bound state id. The matching State's enabled objects are
 * activated and its disabled objects are deactivated; unlike ButtonStateBinding, its interactable
 * flag is not used.
 */
using BrataRen.DataBinding.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.DataBinding.UnityComponents
{
    public class StateBinding : ComponentBinding<GameObject,string>
    {
        public List<State> states;

        protected override void OnValueChanged(string value)
        {
            // Null or empty ids are ignored, leaving the objects as they were.
            if(string.IsNullOrEmpty(value))
            {
                return;
            }
            SetState(value);
        }
        private void SetActiveObjects(List<GameObject> targets, bool active)
        {
            foreach(GameObject gameObject in targets)
            {
                gameObject.SetActive(active);
            }
        }
        private void SetState(string stateId)
        {

            State state  = GetStateData(stateId);

            if (state != null)
            {
                SetActiveObjects(state.enabledState, true);
                // Disabling runs last, so an object listed in both lists ends up inactive.
                SetActiveObjects(state.disabledState, false);
            }
        }

        private State GetStateData(string stateId)
        {
           // Takes the first State with a matching id; unknown ids change nothing.
           return  states.Find(o => o.stateId == stateId);
        }
    }
}
