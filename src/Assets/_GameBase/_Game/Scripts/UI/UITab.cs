/*
 * Implements one tab button. Its clicks are passed on through OnClickEvent with the tab itself as
 * the argument. SetTab applies the active or inactive colours and makes the active tab
 * non-interactable, so it cannot be clicked again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BrataRen.Farmest
{
    public class UITab : MonoBehaviour
    {
        public string id;
        public Image background;
        public Text text;
        public Color activeTextColor;
        public Color deactiveTextColor;
        public Color activeBackgroundColor;
        public Color deactiveBackgroundColor;

        public delegate void OnClickDelegate(UITab tab);
        public event OnClickDelegate OnClickEvent;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnClick()
        {
            // The event is null when nothing has subscribed, so the check avoids invoking a
            // missing delegate.
            if (OnClickEvent != null)
            {
                OnClickEvent(this);
            }
        }

        public void SetTab(bool value)
        {
            // The active tab is made non-interactable; the inactive tabs stay clickable.
            GetComponent<Button>().interactable = !value;

            if (value)
            {
                background.color = activeBackgroundColor;
                text.color = activeTextColor;
            }
            else
            {
                background.color = deactiveBackgroundColor;
                text.color = deactiveTextColor;
            }
        }
    }
}
