// Stands in for Lean Touch's LeanFinger (old API, namespace Lean): the finger that LeanTouch makes of the mouse.
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 StartScreenPosition;
        public Vector2 ScreenPosition;

        // The host taps and drags on the world, never on the UI (it clicks buttons by name).
        public bool IsOverGui
        {
            get { return false; }
        }
    }
}
