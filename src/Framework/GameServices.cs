/*
 * Global service locator. Initialize builds the storage, audio, analytics, ad, store, privacy and
 * provider objects, then calls onReady, and the getters hand these objects out. The getters return
 * null until Initialize has run. Audio and the store manager share one PlayerPrefsDB, and the ad
 * manager dispatches through the shared AdService.
 */
using System;
using BrataRen.Framework.GGAnalytics.SDK;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.AnalyticsService;
using BrataRen.Framework.Services.AudioService;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.Framework.Services.DBService;
using BrataRen.Framework.Services.StoreSystem;

public static class GameServices
{
    private static PlayerPrefsDB db;
    private static Audio audio;
    private static Analytics analytics;
    private static AdService adService;
    private static AdManager adManager;
    private static IStore store;
    private static StoreManager storeManager;
    private static GDPRClientService gdprClientService;

    private static OrderProvider orders;
    private static DailyChallengeProvider dailyChallenge;
    private static OfferProvider offers;
    private static NotificationProvider notifications;
    private static IProvider[] providers;

    public static void Initialize(Action onReady)
    {
        // DestroyProviders is handed to SceneAttachment, so the providers can be torn down through
        // it.
        SceneAttachment.Attach(DestroyProviders);
        // Payload additions left over from an earlier Initialize are dropped.
        GA.config.PayloadAdditions.Clear();

        db = new PlayerPrefsDB();
        audio = new Audio(db);
        analytics = new Analytics();
        adService = new AdService();
        adManager = new AdManager(adService);
        store = new AndroidStoreAdapter();
        storeManager = new StoreManager(db);
        gdprClientService = new GDPRClientService();

        orders = new OrderProvider();
        dailyChallenge = new DailyChallengeProvider();
        offers = new OfferProvider();
        notifications = new NotificationProvider();
        providers = new IProvider[] { orders, dailyChallenge, offers, notifications };

        // Every provider's Awake runs before any provider's Start, both in array order, and
        // notifications.Init comes after both passes.
        foreach (IProvider provider in providers)
        {
            provider.Awake();
        }
        foreach (IProvider provider in providers)
        {
            provider.Start();
        }
        notifications.Init();

        // onReady is called only after every service and provider exists.
        onReady();
    }

    private static void DestroyProviders()
    {
        // Providers are destroyed in the same order they were created.
        foreach (IProvider provider in providers)
        {
            provider.Destroy();
        }
    }

    public static PlayerPrefsDB GetDB() { return db; }
    public static IAudio GetAudioService() { return audio; }
    public static Analytics GetAnalytics() { return analytics; }
    public static AdService GetAdService() { return adService; }
    public static AdManager GetAdManager() { return adManager; }
    public static IStore GetStore() { return store; }
    public static StoreManager GetStoreManager() { return storeManager; }
    public static GDPRClientService GetGDPRClientService() { return gdprClientService; }
    public static OrderProvider GetOrders() { return orders; }
    public static DailyChallengeProvider GetDailyChallenge() { return dailyChallenge; }
    public static OfferProvider GetOffers() { return offers; }
    public static INotification GetNotifications() { return notifications; }
}
