// Stands in for ScrollRectWithEvents (from the UI Extensions scripts; the game sees it in the global namespace):
// a ScrollRect that raises OnDragEvent while it is dragged.
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectWithEvents : ScrollRect
{
    public event Action OnDragEvent;

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (OnDragEvent != null)
        {
            OnDragEvent();
        }
    }
}
