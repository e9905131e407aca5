/*
 * Shows the active daily challenge with its coin reward, a live countdown, and a button that
 * completes it. The challenge is fetched each time the menu will appear and cleared when the menu
 * disappears or the service reports expiry. A null currentDailyChallenge is what stops the
 * countdown and disables completion. A decorative image spins every frame.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Entitas;

namespace BrataRen.Farmest
{
    public class DailyChallengeMenu : MenuSystem.Menu
    {
        /// <summary>
        /// Null while the menu is not showing or after expiry; Update and OnCompleteButtonClicked
        /// both check it.
        /// </summary>
        private DailyChallenge currentDailyChallenge;

        public Button CloseButton;
        public Transform AnimatedImage;
        public TextMeshProUGUI timer;
        public Button sellButton;
        public TextMeshProUGUI priceText;
        public TextMeshProUGUI priceTextDisabled;

        // Use this for initialization
        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            sellButton.onClick.AddListener(OnCompleteButtonClicked);
            // Subscribed in Start and removed in OnDestroy, so the handler runs for every expiry
            // raised while this object exists, visible or not.
            GameServices.GetDailyChallenge().OnDailyChallengeExpired += Handle_OnDailyChallengeExpired;
        }

        void OnCompleteButtonClicked()
        {
            // Completion needs both a held challenge and the service's CanCompleteChallenge;
            // otherwise the click is ignored.
            if (this.currentDailyChallenge != null)
            {
                if (GameServices.GetDailyChallenge().CanCompleteChallenge())
                {
                    this._menuManager.Pop();
                    GameServices.GetDailyChallenge().CompleteChallenge();
                }
            }
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "daily_challenge_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            this._menuManager.Pop();
        }
        
        void Handle_OnDailyChallengeExpired()
        {
            Debug.Log("Daily Challenge Expired");
            this.timer.text = "EXPIRED";
            // Nulling the challenge stops Update from overwriting "EXPIRED" and makes the sell
            // button inert.
            this.currentDailyChallenge = null;
            this.sellButton.gameObject.SetActive(false);
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();
            this.currentDailyChallenge = GameServices.GetDailyChallenge().GetActiveChallenge();
            //set up controller
            UiUtils.UpdateDailyChallengeMenu(this.currentDailyChallenge);
            // The enabled and disabled price texts both show the same coin amount.
            var payoffCoins = DailyChallengeUtils.GetCoinReward(this.currentDailyChallenge).ToString();
            this.priceTextDisabled.text = payoffCoins;
            this.priceText.text = payoffCoins;
            // Re-shows the sell button that a previous expiry may have hidden.
            this.sellButton.gameObject.SetActive(true);
        }

        internal override void Present(Action onComplete)
        {
            onComplete();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();
            this.currentDailyChallenge = null;
        }

        void Update()
        {
            // Adds 0.35 degrees per frame, so speed follows frame rate: 21 degrees per second at
            // 60 frames per second.
            AnimatedImage.transform.eulerAngles += new Vector3(0,0,0.35f);

            if (this.currentDailyChallenge != null)
            {
                // At zero remaining time the timer keeps its last text until the expiry event
                // replaces it with "EXPIRED".
                if (this.currentDailyChallenge.GetRemainingTime().TotalSeconds > 0)
                {
                    var remainingTime = this.currentDailyChallenge.GetRemainingTime();
                    var time = UiUtils.FormatTime(remainingTime);
                    this.timer.text = time;
                }
            }
        }

        void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            this.sellButton.onClick.RemoveListener(OnCompleteButtonClicked);
            GameServices.GetDailyChallenge().OnDailyChallengeExpired -= Handle_OnDailyChallengeExpired;
        }
    }
}
