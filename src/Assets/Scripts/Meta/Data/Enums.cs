/*
 * Enumerations for game status, the kind of input being handled, the pointer's phase and the
 * settings toggles.
 */
namespace BrataRen.Farmest
{
    public enum GameStatus
    {
        NONE
    }

    public enum InputType
    {
        NONE,
        GRID_DRAGGING,
        FLOATING_OBJ,
        CAMERA,
        HARVESTER
    }

    public enum InputState
    {
        NONE,
        DOWN,
        DRAG
    }

    public enum SettingsType
    {
        SFX,
        MUSIC,
        NOTIFICATIONS_ENABLED
    }
}
