namespace BrataRen.Framework.Services
{
    // A service GameServices creates and starts (Awake, then Start) and destroys when the application quits.
    public interface IProvider
    {
        void Awake();
        void Start();
        void Destroy();
    }

    public interface IService
    {
        void Awake();
        void Start();
    }

    // The local notifications service: switched on and off by the player, set going by Init.
    public interface INotification
    {
        bool isEnabled { get; set; }
        void Init();
    }
}
