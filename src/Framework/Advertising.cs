/*
 * Ad hooks over AdNetwork. AdService keeps one multicast listener per AdEvent and dispatches each
 * event with a fresh empty AdEventData. AdManager loads and shows interstitials, banners and
 * rewarded videos. Interstitials and banners are skipped once the store manager reports
 * hasRemoveAds, but rewarded videos are not. After a rewarded video or an interstitial is shown
 * the next one is requested, and REWARDED_LOADED goes out only when a video is ready right after a
 * load request.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public enum AdEvent
    {
        REWARDED_LOADED
    }

    public class AdEventData
    {
    }

    public class AdService
    {
        private readonly Dictionary<AdEvent, Action<AdEvent, AdEventData>> listeners = new Dictionary<AdEvent, Action<AdEvent, AdEventData>>();

        public void AddListener(AdEvent adEvent, Action<AdEvent, AdEventData> listener)
        {
            Action<AdEvent, AdEventData> current;
            // A missing entry leaves current null, and null plus the listener is just the
            // listener. Adding the same listener twice makes it run twice.
            listeners.TryGetValue(adEvent, out current);
            listeners[adEvent] = current + listener;
        }

        public void RemoveListener(AdEvent adEvent, Action<AdEvent, AdEventData> listener)
        {
            Action<AdEvent, AdEventData> current;
            if (listeners.TryGetValue(adEvent, out current))
            {
                // Removing the last listener can leave a null entry, which Dispatch skips.
                listeners[adEvent] = current - listener;
            }
        }

        internal void Dispatch(AdEvent adEvent)
        {
            Action<AdEvent, AdEventData> current;
            if (listeners.TryGetValue(adEvent, out current) && current != null)
            {
                current(adEvent, new AdEventData());
            }
        }
    }

    public class AdManager
    {
        private readonly AdService adService;

        public AdManager(AdService adService)
        {
            this.adService = adService;
        }

        // The ad network stand-in needs no start-up.
        public void Initialize()
        {
        }

        public void OnNewSession()
        {
            PrepareInterstitial();
            PrepareRewardedVideo();
        }

        public void PrepareInterstitial()
        {
            // Nothing is loaded when ads are removed or when an interstitial is already waiting.
            if (!GameServices.GetStoreManager().hasRemoveAds && !AdNetwork.IsInterstitialReady())
            {
                AdNetwork.LoadInterstitial();
            }
        }

        public void PrepareRewardedVideo()
        {
            AdNetwork.LoadRewardedVideo();
            if (AdNetwork.IsRewardedVideoReady())
            {
                adService.Dispatch(AdEvent.REWARDED_LOADED);
            }
        }

        public void ShowBanner()
        {
            if (!GameServices.GetStoreManager().hasRemoveAds)
            {
                AdNetwork.ShowBanner();
            }
        }

        public void ShowInterstitialFromStore()
        {
            ShowInterstitial();
        }

        public void ShowInterstitialFromOrder()
        {
            ShowInterstitial();
        }

        public bool CanShowRewardedVideo()
        {
            return AdNetwork.IsRewardedVideoReady();
        }

        public void ShowRewardedVideo(Action onRewarded)
        {
            // onRewarded runs only when the network reports the video as watched; a new video is
            // requested either way.
            AdNetwork.ShowRewardedVideo(watched =>
            {
                if (watched)
                {
                    onRewarded();
                }
                PrepareRewardedVideo();
            });
        }

        private void ShowInterstitial()
        {
            if (!GameServices.GetStoreManager().hasRemoveAds && AdNetwork.IsInterstitialReady())
            {
                // PrepareInterstitial is passed as the completion, so the next interstitial loads
                // after this one.
                AdNetwork.ShowInterstitial(PrepareInterstitial);
            }
        }
    }
}
