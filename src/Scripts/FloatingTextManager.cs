/*
 * Spawns short-lived UI text labels that grow, rise, fade and then destroy themselves. Start
 * copies the Inspector values into static defaults shared by every caller, so CreateFloatingText
 * can be called without an instance and any argument left null falls back to them. Start must run
 * before the first call, or CANVAS_TRANSFORM is still null. ContinuousFloatingText and
 * StopFloatingText toggle a repeat mode that Update drives, spawning the stored text once per
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating text.
/// </summary>
public class FloatingTextManager : MonoBehaviour
{

    [SerializeField] private Font editorFont;
    [SerializeField] private Color editorColor = Color.white;
    [SerializeField] private int editorFontSize = 50;
    [SerializeField] private Vector2 editorRectSize;
    [SerializeField] private Vector3 editorPosition = Vector3.zero;
    [SerializeField] private float editorTranslation = 50;
    [SerializeField] private Transform canvasTransform;
    
    /// <summary>
    /// Used with Resources.GetBuiltinResource only when neither an argument nor an Inspector font
    /// supplies a font.
    /// </summary>
    private static readonly string DEFAULT_FONT_NAME = "Arial.ttf";
    private static Color DEFAULT_COLOR = Color.white;
    private static int DEFAULT_FONT_SIZE = 50;
    private static Vector2 DEFAULT_RECT_SIZE = new Vector2(100, 100);
    private static Vector3 DEFAULT_POSITION = Vector3.zero;
    private static float DEFAULT_TRANSLATION = 0f;
    private static Font DEFAULT_FONT;
    /// <summary>
    /// The repeat-mode state is static so the static methods can set it; only one text repeats at a
    /// time, and a second ContinuousFloatingText call replaces the first.
    /// </summary>
    private static bool continuous = false;
    private static float timer = 0f;
    private static string _textToShow = string.Empty;
    private static Vector3 _popupPosition = Vector3.zero;
    private static Transform CANVAS_TRANSFORM;

    public void Start()
    {
        // Each Inspector value overrides its default only when it differs; a zero font size,
        // translation or rect size keeps the default instead.
        if (editorColor != DEFAULT_COLOR)
        {
            DEFAULT_COLOR = editorColor;
        }

        if (editorFontSize != 0 && editorFontSize != DEFAULT_FONT_SIZE)
        {
            DEFAULT_FONT_SIZE = editorFontSize;
        }

        if (editorPosition != DEFAULT_POSITION)
        {
            DEFAULT_POSITION = editorPosition;
        }

        if (editorTranslation != 0 && editorTranslation != DEFAULT_TRANSLATION)
        {
            DEFAULT_TRANSLATION = editorTranslation;
        }

        if (editorFont && editorFont != DEFAULT_FONT)
        {
            DEFAULT_FONT = editorFont;
        }

        if (editorRectSize != Vector2.zero && editorRectSize != DEFAULT_RECT_SIZE)
        {
            DEFAULT_RECT_SIZE = editorRectSize;
        }

        // Assigned unconditionally, so when several managers run Start, the last one sets the
        // canvas for every caller.
        CANVAS_TRANSFORM = canvasTransform;
    }

    private void Update()
    {
        if (continuous)
        {
            // Subtracting one rather than zeroing keeps the leftover time: a timer of 1.03 becomes
            // 0.03, so the next text appears 0.97 s later and the one-second rhythm holds.
            timer += Time.deltaTime;
            if (timer >= 1f)
            {
                // Repeated texts stay one second on screen and rise 8 units.
                CreateFloatingText(_textToShow, _popupPosition, 1f, 8);
                timer--;
            }
        }
    }

    public static void ContinuousFloatingText(string textToShow, Vector3 popupPosition)
    {
        continuous = true;
        _textToShow = textToShow;
        _popupPosition = popupPosition;
    }

    public static void StopFloatingText()
    {
        continuous = false;
        // Zeroing the timer makes the next ContinuousFloatingText wait a full second before its
        // first text.
        timer = 0f;
        _textToShow = string.Empty;
    }

    public static void CreateFloatingText(string textToShow,
                                          Vector3? popupPosition = null,
                                          float timeOnScreen = 1.0f,
                                          int? translation = null,
                                          float scaleFactor = 3f,
                                          Vector2? rectTransformSize = null,
                                          Font fontToUse = null,
                                          Color? fontColor = null,
                                          GameObject parent = null,
                                          TextAnchor alignment = TextAnchor.MiddleCenter)
    {
	    // Adding the Text component also gives the object a RectTransform, which the following
	    // lines size and position.
	    var newObj = new GameObject("tempTextGC", typeof(CanvasRenderer), typeof(UnityEngine.UI.Text));

        newObj.transform.SetParent(CANVAS_TRANSFORM);
        // Resets the scale after parenting, so the scale tween below always starts from 1.
        newObj.transform.localScale = Vector3.one;

        newObj.GetComponent<RectTransform>().sizeDelta = (rectTransformSize ?? DEFAULT_RECT_SIZE);
        newObj.transform.position = (popupPosition ?? DEFAULT_POSITION);
        Text objText = newObj.GetComponent<Text>();
        // The font is chosen in order: the argument, then the Inspector default, then the built-in
        // font.
        objText.font = fontToUse ?? DEFAULT_FONT ?? Resources.GetBuiltinResource<Font>(DEFAULT_FONT_NAME);
        objText.color = (fontColor ?? DEFAULT_COLOR);
        // Best fit lets the text shrink to 14 or grow to 250 to fill the rect.
        objText.resizeTextForBestFit = true;
        objText.resizeTextMaxSize = 250;
        objText.resizeTextMinSize = 14;
        if (objText.font == null)
        {
            Debug.LogError("ERROR: Could not load font '" + DEFAULT_FONT_NAME + "' from resources for floating text: " + textToShow);
        }
        // Null or empty text shows "ERROR", so a missing string is still visible on screen.
        objText.text = (string.IsNullOrEmpty(textToShow) ? "ERROR" : textToShow);
        objText.alignment = alignment;
        objText.raycastTarget = false;

        // The fade starts halfway and lasts half the time minus 0.1 s. With timeOnScreen 1, it
        // starts at 0.5 s and runs 0.4 s, so the text is transparent 0.1 s before the move ends.
        // The null check skips the fade if the object is already gone.
        LeanTween.delayedCall((timeOnScreen/2), () =>
        {
            if (newObj != null)
            {
                objText.CrossFadeAlpha(0, timeOnScreen/2-0.1f, false);
            }
        });
        // Grows from 1 to scaleFactor (3 by default) over the whole display time.
        LeanTween.scale(newObj, scaleFactor * Vector3.one, timeOnScreen);
        // The rise is measured in local units from the current local y, and the translation is
        // truncated to an int. With translation 8, the text eases up 8 units. Completion destroys
        // the object, so its lifetime equals timeOnScreen.
        LeanTween.moveLocalY(newObj, newObj.transform.localPosition.y + (int)(translation ?? DEFAULT_TRANSLATION), timeOnScreen).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            if (newObj != null)
            {
                Destroy(newObj);
            }
        });
    }
}
