namespace MenuSystem
{
    // Every menu the game presents; each Menu in the scene serializes its own value.
    public enum MenuType
    {
        Main,
        InGame,
        Shop,
        Storage,
        Settings,
        Credits,
        StarterPack,
        BoosterPack,
        DailyChallenge,
        LevelUp,
        ItemInfo,
        ItemDiscovered,
        DecorationInfo,
        AnimalInfo,
        Building,
        RewardedBoost,
        CustomPopup,
        ScreenshotShare
    }

    // What a menu asks of the manager that presents it.
    public interface IMenuManager
    {
        Menu rootMenu { get; }
        void Pop();
        Menu PresentMenu(MenuType type);
    }
}
