using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Farmest
{
    // Rects, positions and scales are fractions of the canvas (0..1, origin at the bottom left).
    public class TutorialData
    {
        public string id;
        public string type;
        public int step;
        public bool isCompleted;
        // triggers that must all be set before the step starts
        public string[] conditions;
        public float delay;
        [JsonIgnore]
        public IEnumerator loop;
        public bool pauseGame;

        public string popupText;
        public Rect popupRect;

        public bool showHighlight;
        public Rect[] highlightRects;
        public float highlightTransparency;

        public bool showAnimation;
        // "pointing_finger" or "dragging_finger"
        public string animation;
        public Vector2 animationPosition;
        public Vector2 endAnimationPosition;
        public float animationRotation;

        public bool showArrow;
        public Vector2 arrowPosition;
        public Vector2 arrowScale;

        public bool showCharacter;
        public Vector2 characterPosition;
        public Vector2 characterScale;

        public string[] hideUI;

        // "tap_anywhere", "tap_highlight", "finger_down", "button_click", "merge" or "harvest"
        public string dismissWhen;
        public string buttonText;
        public Rect buttonRect;
        // trigger that completes the step after dismissal; null: completed at dismissal
        public string completeWhen;
    }
}
