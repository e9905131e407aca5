// Stands in for Unity's engine: the UI Graphics (Graphic, Image, Text), plain holders of what is set on them.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        public virtual void SetNativeSize() { }

        // A fade of what is drawn: nothing is drawn here.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The rectangle takes the sprite's size in pixels.
        public override void SetNativeSize()
        {
            // Unity divides the size by the sprite's pixels per unit over the canvas' reference
            // pixels per unit, and this stub does not; when those two values are equal, the
            // results match.
            if (m_Sprite != null) ((RectTransform)transform).sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        private Font m_Font;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private bool m_ResizeTextForBestFit;
        private int m_ResizeTextMinSize = 10;
        private int m_ResizeTextMaxSize = 40;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool resizeTextForBestFit { get { return m_ResizeTextForBestFit; } set { m_ResizeTextForBestFit = value; } }
        public int resizeTextMinSize { get { return m_ResizeTextMinSize; } set { m_ResizeTextMinSize = value; } }
        public int resizeTextMaxSize { get { return m_ResizeTextMaxSize; } set { m_ResizeTextMaxSize = value; } }
    }
}
