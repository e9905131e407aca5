// Stands in for TextMesh Pro: its text components, plain holders of their text and sorting.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value; } }
    }

    // Text in the world, sorted like a renderer.
    public class TextMeshPro : TMP_Text
    {
        private int m_sortingOrder;
        private int m_sortingLayerID;

        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public int sortingLayerID { get { return m_sortingLayerID; } set { m_sortingLayerID = value; } }
    }

    // Text on a Canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
