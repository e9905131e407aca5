/*
 * Info menu for a placed decoration, with close and sell actions. Selling asks for confirmation
 * through a custom popup built from the decoration's name and sell price in config. Only the
 * confirm callback sells the current decoration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class DecorationInfoMenu : MenuSystem.Menu
    {
        public Button CloseButton;
        public Button SellButton;

        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            SellButton.onClick.AddListener(onSellButtonClicked);
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "decorationinfo_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            UiUtils.Decoration.SetCurrentDecoration(Pools.sharedInstance.game.gridEntity);
            _menuManager.Pop();
        }

        public void onSellButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("sell", "decorationinfo_menu");
            GameServices.GetAudioService().PlayEffect("uitap");

            var decoration = UiUtils.Decoration.GetCurrentDecoration();

            // Config is looked up by the decoration's id. A sellPrice of 40 gives a button label
            // of "SELL", a coin sprite and "+40" in yellow.
            var decorationConfig = ConfigUtils.config.decoration[decoration.decoration.data.id];

            var decorationName = decorationConfig.name;

            var decorationSellPrice = decorationConfig.sellPrice;

            UiUtils.ShowCustomPopup(
                String.Format("Sell\n{0}?", decorationName), 
                "Selling an item removes it\nfrom the grid, permanently", 
                "no", () =>
                {
                    // Declining pops one menu and sells nothing.
                    _menuManager.Pop();
                },
                 
                 String.Format("SELL<sprite name=\"coin\"><color=#FCDB52FF>+{0}</color>", decorationSellPrice),          
                () =>
                {
                    // The current decoration is read again when the player confirms, not captured
                    // when the popup opened.
                    DecorationUtils.SellDecoration(UiUtils.Decoration.GetCurrentDecoration());
                    _menuManager.Pop();
                    // Two pops against the decline path's one, so confirming closes one more menu
                    // than declining.
                    _menuManager.Pop();
                }, 500,
                true
            );
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            // Input status is "none" while this menu is shown.
            Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void Present(Action onComplete)
        {
            onComplete();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();
        }

        void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            SellButton.onClick.RemoveListener(onSellButtonClicked);
        }
    }
}
