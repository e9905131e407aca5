/*
 * Switches a Button between named visual states. A bound string selects a State by id; that
 * State's enabled objects are activated, its disabled objects are deactivated, and its
 * interactable flag is applied to the Button.
 */
using BrataRen.DataBinding.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    /// <summary>
    /// Named set of objects to show and hide, shared by ButtonStateBinding and StateBinding.
    /// </summary>
    [System.Serializable]
    public class State
    {
        public string stateId;
        public bool isInteractable;
        public List<GameObject> enabledState = new List<GameObject>();
        public List<GameObject> disabledState = new List<GameObject>();
    }

    public class ButtonStateBinding : ComponentBinding<Button, string>
    {
        public List<State> buttonStates;
        protected override void OnValueChanged(string value)
        {
            // Null or empty ids are ignored, so the previous state stays in place.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            
            SetState(value);
        }
        private void SetActiveObjects(List<GameObject> targets, bool active)
        {
            foreach (GameObject target in targets)
            {
                target.SetActive(active);
            }
        }
        private void SetState(string stateId)
        {
            State state = GetStateData(stateId);

            if (state != null)
            {
                SetActiveObjects(state.enabledState, true);
                // Disabling runs after enabling, so an object listed in both lists ends up
                // inactive.
                SetActiveObjects(state.disabledState, false);
                component.interactable = state.isInteractable;
            }
        }

        private State GetStateData(string stateId)
        {
            // Find returns the first State with a matching id, or null, which leaves the button
            // unchanged.
            return buttonStates.Find(o => o.stateId == stateId);
        }
    }
}
