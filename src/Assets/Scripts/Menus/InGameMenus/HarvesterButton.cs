/*
 * Hides collectorImage while the pointer is held down on this button and shows it again on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BrataRen.Farmest
{
    public class HarvesterButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public GameObject collectorImage;

        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            collectorImage.SetActive(false);
        }

        #endregion
        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData eventData)
        {
            collectorImage.SetActive(true);
        }

        #endregion
    }
}
