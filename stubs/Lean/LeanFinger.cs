// Stands in for Lean Touch's LeanFinger (old API, namespace Lean): the finger that LeanTouch makes of the mouse.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 StartScreenPosition;
        public Vector2 ScreenPosition;

        public bool IsOverGui
        {
            get { return EventSystem.current.IsOverGameObject(ScreenPosition); }
        }
    }
}
