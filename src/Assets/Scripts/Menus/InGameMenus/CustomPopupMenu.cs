/*
 * Generic popup menu whose close button logs a UI event, plays the close sound and pops the menu;
 * while it is shown the game's input status is "none".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class CustomPopupMenu : MenuSystem.Menu
    {
        public Button CloseButton;

        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "custompopup_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");

            _menuManager.Pop();
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void Present(Action onComplete)
        {
            // No transition: onComplete is called immediately.
            onComplete();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();
        }

        void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);    
        }
    }
}
