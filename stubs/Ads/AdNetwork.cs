// Stands in for the ad network SDK behind the framework's ad manager: a rewarded video is always ready and is
// reported watched at once; interstitials are always ready and close at once; banners are shown and hidden.
// Each show is counted.
using System;

public static class AdNetwork
{
    public static int rewardedShown;
    public static int interstitialsShown;
    public static int bannersShown;
    public static bool bannerVisible;

    public static void LoadRewardedVideo()
    {
    }

    public static bool IsRewardedVideoReady()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onClosed)
    {
        rewardedShown++;
        onClosed(true);
    }

    public static void LoadInterstitial()
    {
    }

    public static bool IsInterstitialReady()
    {
        return true;
    }

    public static void ShowInterstitial(Action onClosed)
    {
        interstitialsShown++;
        onClosed();
    }

    public static void ShowBanner()
    {
        bannersShown++;
        bannerVisible = true;
    }

    public static void HideBanner()
    {
        bannerVisible = false;
    }
}
