namespace BrataRen.Farmest
{
    // GameStatusComponent.value; no value is read anywhere.
    public enum GameStatus
    {
        NONE
    }

    // What a finger started on (InputController.GetInputType).
    public enum InputType
    {
        NONE,
        GRID_DRAGGING,
        FLOATING_OBJ,
        CAMERA,
        HARVESTER
    }

    // The finger's state between down, drag and up (InputController).
    public enum InputState
    {
        NONE,
        DOWN,
        DRAG
    }

    // The settings that SettingsMenu toggles.
    public enum SettingsType
    {
        SFX,
        MUSIC,
        NOTIFICATIONS_ENABLED
    }
}
