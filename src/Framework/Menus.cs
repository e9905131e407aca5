/*
 * Declares the kinds of menu the game can show and the contract of a menu manager, which presents
 * a menu by its kind and returns the Menu it made, pops a menu and exposes a root menu.
 */
namespace MenuSystem
{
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

    public interface IMenuManager
    {
        Menu rootMenu { get; }
        void Pop();
        Menu PresentMenu(MenuType type);
    }
}
