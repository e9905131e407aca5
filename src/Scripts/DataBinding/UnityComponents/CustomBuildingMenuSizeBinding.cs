/*
 * Binds a float to a RectTransform's height. The popup is hidden, and one frame later the height
 * is set from the value or from the content height. The parent layout is then refreshed and the
 * popup shown again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.DataBinding.UnityComponents
{
    public class CustomBuildingMenuSizeBinding : ComponentBinding<RectTransform, float>
    {
        public CanvasGroup popupGroup;

        [Tooltip("if value is less than zero, then takes the size of content")]
        public RectTransform content;
        
        protected override void OnValueChanged(float newValue)
        {
            // The popup stays hidden until the resize has been applied a frame later, so the old
            // height is not seen.
            popupGroup.alpha = 0;
            StartCoroutine(PerformAfterFrame(1, () =>
            {
                if (newValue > 0)
                {
                    component.sizeDelta = new Vector2(component.sizeDelta.x, newValue);
                }
                else
                {
                    // A value of zero or less sizes from the content plus 150, clamped to 0–1000.
                    // For example, content 400 gives 550, and content 900 gives 1000.
                    component.sizeDelta = new Vector2(component.sizeDelta.x, Mathf.Clamp(content.sizeDelta.y + 150f, 0, 1000));
                }

                if (GetComponentInParent<LayoutGroup>() != null)
                {
                    // Turning the parent LayoutGroup off and on makes it lay out its children
                    // again with the new height.
                    GetComponentInParent<LayoutGroup>().enabled = false;
                    GetComponentInParent<LayoutGroup>().enabled = true;
                }
                popupGroup.alpha = 1;
            }
            ));   
        }

        /// <summary>
        /// Waits count frames before running work; with a count of 0 the work runs at once.
        /// </summary>
        IEnumerator PerformAfterFrame(int count, System.Action work)
        {
            for (int i = 0; i < count; i++)
            {
                yield return null;
            }
            work();
        }

    }
}
