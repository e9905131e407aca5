/*
 * Builds a tutorial overlay on the menu canvas and turns touches into tutorial events. Show
 * instantiates the panel from Resources under the MenuManager's transform. Callers then place the
 * popup, highlights, button, arrow, character and finger with rectangles and points given as
 * fractions of a canvas rectangle, which ToCanvas and Place scale into anchored positions and
 * sizes. LeanTouch touches drive the events: a finger lifted inside a highlight raises
 * OnClickHighlight, and one lifted anywhere else raises OnClickOther. Destroy removes the object,
 * and OnDestroy then unhooks the LeanTouch handlers.
 */
using System;
using System.Collections.Generic;
using Lean;
using MenuSystem;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.Farmest
{
    // The children are anchored at the centre of the panel, which covers the canvas.
    public class TutorialPanel : MonoBehaviour
    {
        private const float FINGER_DRAG_TIME = 1.5f;

        public RectTransform popup;
        public Text popupText;
        public Image background;
        public RectTransform highlight;
        public RectTransform finger;
        public RectTransform arrow;
        public RectTransform character;
        public Button button;
        public Text buttonText;

        public event Action OnClickOther;
        public event Action OnClickHighlight;
        public event Action OnFingerDown;
        public event Action OnButtonClick;

        /// <summary>
        /// Holds highlight rectangles in screen fractions for hit-testing in FingerUp. SetHighlight
        /// only ever adds to this list, so each highlight stays clickable for the panel's whole
        /// life.
        /// </summary>
        private readonly List<Rect> highlightRects = new List<Rect>();
        private bool isFingerDragging;
        private Vector2 fingerStart;
        private Vector2 fingerEnd;

        public static TutorialPanel Show()
        {
            Transform canvas = FindObjectOfType<MenuManager>().transform;
            GameObject panel = Instantiate(Resources.Load<GameObject>("TutorialPanel"), canvas);
            return panel.GetComponent<TutorialPanel>();
        }

        void Awake()
        {
            button.onClick.AddListener(ButtonClicked);
            // LeanTouch events are static, so these handlers stay attached until OnDestroy removes
            // them.
            LeanTouch.OnFingerDown += FingerDown;
            LeanTouch.OnFingerUp += FingerUp;
        }

        void OnDestroy()
        {
            button.onClick.RemoveListener(ButtonClicked);
            LeanTouch.OnFingerDown -= FingerDown;
            LeanTouch.OnFingerUp -= FingerUp;
        }

        void Update()
        {
            if (isFingerDragging)
            {
                // Loops the finger from start to end every FINGER_DRAG_TIME seconds of unscaled
                // time, so it keeps moving even when Time.timeScale is 0. For example, at 2.25 s,
                // t = 0.75 / 1.5 = 0.5, which is halfway.
                float t = (Time.unscaledTime % FINGER_DRAG_TIME) / FINGER_DRAG_TIME;
                finger.anchoredPosition = Vector2.Lerp(fingerStart, fingerEnd, t);
            }
        }

        public void SetTutorialData(TutorialData data)
        {
        }

        public void SetPopupText(string text)
        {
            popupText.text = text;
        }

        public void SetPopupPosition(Rect popupRect, Rect canvasRect)
        {
            Place(popup, popupRect, canvasRect);
        }

        public void SetHighlight(Rect highlightRect, Rect canvasRect, float transparency)
        {
            // Each call clones the highlight template as a new child and activates only the copy.
            // The background alpha takes the latest transparency given.
            RectTransform newHighlight = Instantiate(highlight, transform);
            newHighlight.gameObject.SetActive(true);
            Place(newHighlight, highlightRect, canvasRect);
            highlightRects.Add(highlightRect);
            background.color = new Color(0f, 0f, 0f, transparency);
        }

        public void SetAnimationActive(bool value)
        {
            finger.gameObject.SetActive(value);
        }

        /// <summary>
        /// Once SetFingerAnimation has set isFingerDragging, Update overwrites this position every
        /// frame.
        /// </summary>
        public void SetAnimationPosition(Vector2 position, Rect canvasRect)
        {
            finger.anchoredPosition = ToCanvas(position, canvasRect);
        }

        public void SetAnimationRotation(float rotation)
        {
            finger.localEulerAngles = new Vector3(0f, 0f, rotation);
        }

        public void SetFingerAnimation(Vector2 start, Vector2 end, Rect canvasRect)
        {
            fingerStart = ToCanvas(start, canvasRect);
            fingerEnd = ToCanvas(end, canvasRect);
            finger.anchoredPosition = fingerStart;
            isFingerDragging = true;
        }

        /// <summary>
        /// A negative scale component mirrors the arrow along that axis.
        /// </summary>
        public void SetArrow(Vector2 position, Vector2 scale, Rect canvasRect)
        {
            arrow.gameObject.SetActive(true);
            arrow.anchoredPosition = ToCanvas(position, canvasRect);
            arrow.localScale = new Vector3(scale.x, scale.y, 1f);
        }

        public void SetCharacter(Vector2 position, Vector2 scale, Rect canvasRect)
        {
            character.gameObject.SetActive(true);
            character.anchoredPosition = ToCanvas(position, canvasRect);
            character.localScale = new Vector3(scale.x, scale.y, 1f);
        }

        public void SetButtonText(string text)
        {
            buttonText.text = text;
        }

        public void SetButtonSizeAndPosition(Rect buttonRect, Rect canvasRect)
        {
            Place(button.GetComponent<RectTransform>(), buttonRect, canvasRect);
        }

        public void SetButtonState(bool value)
        {
            button.gameObject.SetActive(value);
        }

        public void Destroy()
        {
            // Destroy(gameObject) resolves to UnityEngine.Object.Destroy, because this
            // parameterless method can't take an argument. Unity destroys the object after the
            // current frame's update.
            Destroy(gameObject);
        }

        void ButtonClicked()
        {
            if (OnButtonClick != null)
            {
                OnButtonClick();
            }
        }

        /// <summary>
        /// Fires for any touch, wherever it lands.
        /// </summary>
        void FingerDown(LeanFinger leanFinger)
        {
            if (OnFingerDown != null)
            {
                OnFingerDown();
            }
        }

        void FingerUp(LeanFinger leanFinger)
        {
            // Turns the touch into screen fractions, the same space as highlightRects. For
            // example, a touch at (540, 960) on a 1080x1920 screen gives (0.5, 0.5).
            Vector2 position = new Vector2(leanFinger.ScreenPosition.x / Screen.width, leanFinger.ScreenPosition.y / Screen.height);
            foreach (Rect highlightRect in highlightRects)
            {
                // The first highlight that contains the point raises OnClickHighlight once and
                // ends the method, so OnClickOther fires only when no highlight contains it.
                if (highlightRect.Contains(position))
                {
                    if (OnClickHighlight != null)
                    {
                        OnClickHighlight();
                    }
                    return;
                }
            }

            if (OnClickOther != null)
            {
                OnClickOther();
            }
        }

        /// <summary>
        /// Gives canvasRect.x plus the fraction times the width, and the same for y. For example,
        /// canvasRect (-540, -960, 1080, 1920) maps (0.5, 0.5) to (0, 0), the centre the children
        /// are anchored at.
        /// </summary>
        static Vector2 ToCanvas(Vector2 position, Rect canvasRect)
        {
            return new Vector2(canvasRect.x + position.x * canvasRect.width, canvasRect.y + position.y * canvasRect.height);
        }

        /// <summary>
        /// Uses the rectangle's centre as the anchored position and scales its size by the canvas
        /// size. For example, Rect(0.25, 0.4, 0.5, 0.2) on a 1080x1920 canvas gives a size of
        /// 540x384.
        /// </summary>
        static void Place(RectTransform target, Rect rect, Rect canvasRect)
        {
            target.anchoredPosition = ToCanvas(rect.center, canvasRect);
            target.sizeDelta = new Vector2(rect.width * canvasRect.width, rect.height * canvasRect.height);
        }
    }
}
