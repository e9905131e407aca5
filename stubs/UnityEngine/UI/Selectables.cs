// Stands in for Unity's engine: the UI controls (Button, Toggle, ScrollRect) and the layout group. Button.onClick
// works; the rest are plain holders.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        private bool m_IsOn;

        /// <summary>
        /// Setting isOn here fires no onValueChanged event, unlike Unity's Toggle.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1 }

        private RectTransform m_Content;
        private MovementType m_MovementType = MovementType.Elastic;
        private float m_DecelerationRate = 0.135f;
        private Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        /// <summary>
        /// The drag handlers are empty here, while Unity's ScrollRect moves content with the
        /// pointer and sets velocity.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
