// Stands in for Lean Touch's LeanTouch component (old API, namespace Lean): each frame it turns the engine's
// mouse (Input.GetMouseButton(0), Input.mousePosition; set by the host) into one finger and raises the static
// finger events: OnFingerDown when it goes down, OnFingerSet every frame it is down, OnSoloDrag (the pixels it
// moved) on the frames it moves while down, OnFingerUp on the frame it is released.
using System;
using UnityEngine;

namespace Lean
{
    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;
        public static event Action<Vector2> OnSoloDrag;

        private LeanFinger finger;

        private void Update()
        {
            Vector2 position = Input.mousePosition;

            if (Input.GetMouseButton(0))
            {
                if (finger == null)
                {
                    finger = new LeanFinger();
                    finger.StartScreenPosition = position;
                    finger.ScreenPosition = position;
                    if (OnFingerDown != null)
                    {
                        OnFingerDown(finger);
                    }
                }

                Vector2 delta = position - finger.ScreenPosition;
                finger.ScreenPosition = position;
                if (OnFingerSet != null)
                {
                    OnFingerSet(finger);
                }
                if (delta != Vector2.zero && OnSoloDrag != null)
                {
                    OnSoloDrag(delta);
                }
            }
            else if (finger != null)
            {
                finger.ScreenPosition = position;
                if (OnFingerUp != null)
                {
                    OnFingerUp(finger);
                }
                finger = null;
            }
        }
    }
}
