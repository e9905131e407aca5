// Stands in for Unity's engine: UnityEngine.EventSystems. EventSystem.current is the enabled EventSystem of the scene;
// RaycastAll asks every enabled raycaster (a GraphicRaycaster on a Canvas) for the UI under a screen point, topmost
// first.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        // The place of the graphic in its canvas' hierarchy: a higher one is drawn on top.
        public int depth;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    EventSystem system = c as EventSystem;
                    if (system != null && system.enableCalled) return system;
                }
                return null;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Canvas.UpdateCanvases();
            List<RaycastResult> found = new List<RaycastResult>();
            foreach (Component c in Engine.components.ToArray())
            {
                BaseRaycaster raycaster = c as BaseRaycaster;
                if (raycaster != null && raycaster.enableCalled) raycaster.Raycast(eventData, found);
            }
            raycastResults.AddRange(found.OrderByDescending(r => r.depth));
        }

        // The pointer (the finger) is over UI that takes raycasts.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        public bool IsPointerOverGameObject(int pointerId) { return IsOverGameObject(Input.mousePosition); }

        internal bool IsOverGameObject(Vector2 screenPosition)
        {
            PointerEventData data = new PointerEventData(this);
            data.position = screenPosition;
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Count > 0;
        }
    }
}
