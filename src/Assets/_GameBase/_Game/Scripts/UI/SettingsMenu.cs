/*
 * Drives the settings screen: sound, music and notification toggles, plus buttons for credits,
 * privacy settings, the store rating page and restoring purchases. Each toggle plays a tap, flips
 * the setting on its service, reports the new state to analytics, and then UpdateUI redraws the
 * on/off images from the services. The images therefore mirror the service state and keep no copy
 * of it. Restore purchases shows a progress popup, fetches the product list first if the store has
 * not yet done so, and ends in a result popup whose button pops the menu stack.
 */
using BrataRen.Framework.Services.StoreSystem;
using MenuSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BrataRen.Farmest
{
    public class SettingsMenu : Menu
    {
        public Button CloseButton;
        public Button SoundButton;
        public Button MusicButton;
        public Button NotificationsButton;
        public Button CreditsButton;
        public Button PrivacyPolicyButton;
        public Button RateUsButton;
        public Button RestorePurchasesButton;

        public GameObject SoundOnImage;
        public GameObject SoundOffImage;

        public GameObject MusicOnImage;
        public GameObject MusicOffImage;

        public GameObject NotificationOnImage;
        public GameObject NotificationOffImage;

        // Use this for initialization
        void Start()
        {
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            SoundButton.onClick.AddListener(onSoundButtonClicked);
            MusicButton.onClick.AddListener(onMusicButtonClicked);
            NotificationsButton.onClick.AddListener(onNotificationsButtonClicked);
            CreditsButton.onClick.AddListener(onCreditsButtonClicked);
            PrivacyPolicyButton.onClick.AddListener(onPrivacyPolicyButtonClicked);
            RateUsButton.onClick.AddListener(onRateUsButtonClicked);
            RestorePurchasesButton.onClick.AddListener(onRestorePurchasesButtonClicked);

            // The restore button is wired and then hidden, so its handler works only if something
            // else activates the button.
            RestorePurchasesButton.gameObject.SetActive(false);

            // Sets the toggle images to the services' current state before the menu is first seen.
            UpdateUI();
        }

        void onPrivacyPolicyButtonClicked()
        {
            GameServices.GetGDPRClientService().ShowPrivacyPolicySettings();
            AnalyticsUtils.SendUIEvent("privacy_settings", "settings_menu");
        }

        public void onRestorePurchasesButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("restore_purchase", "settings_menu");
            GameServices.GetAudioService().PlayEffect("uitap");

            // The progress popup has no buttons, so it stays up until the restore callbacks push
            // their own popup.
            UiUtils.ShowCustomPopup(string.Empty, @"Transaction in Progress", string.Empty, null, string.Empty, null, 400);

            // A restore needs fetched products: if they are already fetched, the restore runs at
            // once; otherwise it runs only after a successful fetch.
            if (GameServices.GetStore().didFetchProducts)
            {
                GameServices.GetStore().RestorePurchases(RestorePurchases);
            }
            else
            {
                GameServices.GetStore().FetchProducts((success) =>
                {
                    if (success)
                    {
                        GameServices.GetStore().RestorePurchases(RestorePurchases);
                    }
                    else
                    {
                        // A failed fetch never reaches the restore and shows an error popup
                        // instead, whose button pops the menu stack.
                        UiUtils.ShowCustomPopup("Restore purchases", "Could not fetch data from store.", "okay", () =>
                        {
                            _menuManager.Pop();
                        }, string.Empty, null);
                    }
                });
            }

            UpdateUI();
        }

        /// <summary>
        /// Callback for the store restore. On success, the returned products go to the store
        /// manager before the success popup is shown. Both outcomes end with a popup whose button
        /// pops the menu stack.
        /// </summary>
        void RestorePurchases(bool success, Product[] products)
        {
            if (success)
            {
                GameServices.GetStoreManager().RestorePurchases(products);
                UiUtils.ShowCustomPopup("Restore purchases", "Restore purchases successful!", string.Empty, null, "okay", () =>
                {
                    _menuManager.Pop();
                });
            }
            else
            {
                UiUtils.ShowCustomPopup("Restore purchases", "Restore purchases failed!", "okay", () =>
                {
                    _menuManager.Pop();
                }, string.Empty, null);
            }
        }

        public void onSoundButtonClicked()
        {
            GameServices.GetAudioService().PlayEffect("uitap");
            ToggleSettingsBool(SettingsType.SFX);
            UpdateUI();
        }

        public void onMusicButtonClicked()
        {
            GameServices.GetAudioService().PlayEffect("uitap");
            ToggleSettingsBool(SettingsType.MUSIC);
            UpdateUI();
        }

        public void onNotificationsButtonClicked()
        {
            GameServices.GetAudioService().PlayEffect("uitap");
            ToggleSettingsBool(SettingsType.NOTIFICATIONS_ENABLED);
            UpdateUI();
        }

        public void onCloseButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("close", "settings_menu");
            GameServices.GetAudioService().PlayEffect("uiclose");
            _menuManager.Pop();
        }

        public void onCreditsButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("credits", "settings_menu");
            GameServices.GetAudioService().PlayEffect("uitap");
            _menuManager.PresentMenu(MenuType.Credits);
        }

        public void onRateUsButtonClicked()
        {
            AnalyticsUtils.SendUIEvent("rating", "settings_menu");
            GameServices.GetAudioService().PlayEffect("uitap");

            // Only Android and iPhone open a store page. Android builds its URL from the running
            // app's identifier, iOS uses a fixed listing URL, and any other platform does nothing
            // beyond the analytics and the sound.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                break;
                case RuntimePlatform.IPhonePlayer:
                    Application.OpenURL("https://itunes.apple.com/ca/app/farmest/id1236833677?ls=1&mt=8");
                break;
            }
        }

        /// <summary>
        /// Each analytics event name is chosen by reading the state after the toggle. For example,
        /// with notifications enabled, isEnabled becomes false and "notifications_off" is sent. An
        /// unknown type changes nothing and sends nothing.
        /// </summary>
        void ToggleSettingsBool(SettingsType type)
        {
            switch (type)
            {
                case SettingsType.SFX:
                    GameServices.GetAudioService().ToggleAudio();
                    AnalyticsUtils.SendUIEvent(GameServices.GetAudioService().IsMuted() ? "sound_off" : "sound_on", "settings_menu");
                break;
                case SettingsType.MUSIC:
                    GameServices.GetAudioService().ToggleMusic();
                    AnalyticsUtils.SendUIEvent(GameServices.GetAudioService().IsMusicMuted() ? "music_off" : "music_on", "settings_menu");
                break;
                case SettingsType.NOTIFICATIONS_ENABLED:
                    GameServices.GetNotifications().isEnabled = !GameServices.GetNotifications().isEnabled;
                    AnalyticsUtils.SendUIEvent(GameServices.GetNotifications().isEnabled ? "notifications_on" : "notifications_off", "settings_menu");
                break;
                default:
                break;
            }
        }

        void UpdateUI()
        {
            // Each on/off pair is driven by the same query, one image negated, so exactly one
            // image per pair is active. For notifications the negation is on the Off image.
            SoundOffImage.gameObject.SetActive(GameServices.GetAudioService().IsMuted());
            SoundOnImage.gameObject.SetActive(!GameServices.GetAudioService().IsMuted());

            MusicOffImage.gameObject.SetActive(GameServices.GetAudioService().IsMusicMuted());
            MusicOnImage.gameObject.SetActive(!GameServices.GetAudioService().IsMusicMuted());

            NotificationOffImage.gameObject.SetActive(!GameServices.GetNotifications().isEnabled);
            NotificationOnImage.gameObject.SetActive(GameServices.GetNotifications().isEnabled);
        }

        internal override void OnMenuWillAppear()
        {
            base.OnMenuWillAppear();

            // Redraws on every appearance, so changes made while the menu was hidden show up here
            // as well.
            UpdateUI();

            // Each appearance replaces the shared input status on the Entitas game pool with
            // "none".
            Entitas.Pools.sharedInstance.game.ReplaceInputStatus("none");
        }

        internal override void OnMenuDidAppear()
        {
            base.OnMenuDidAppear();

        }

        // how the menu should transition into view
        internal override void Present(System.Action onComplete)
        {
            // Calls the completion callback synchronously, so the menu appears with no transition.
            onComplete();
        }

        internal override void OnMenuWillDisappear()
        {
            base.OnMenuWillDisappear();
        }

        internal override void OnMenuDidDisappear()
        {
            base.OnMenuDidDisappear();
        }

        private void OnDestroy()
        {
            // Unhooks the click handlers from the close, sound, music, credits and rate buttons
            // before the component is destroyed.
            CloseButton.onClick.RemoveListener(onCloseButtonClicked);
            SoundButton.onClick.RemoveListener(onSoundButtonClicked);
            MusicButton.onClick.RemoveListener(onMusicButtonClicked);
            CreditsButton.onClick.RemoveListener(onCreditsButtonClicked);
            RateUsButton.onClick.RemoveListener(onRateUsButtonClicked);
        }
    }
}
