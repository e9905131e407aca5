/*
 * Declares lifecycle contracts: providers and services get Awake and Start, providers also get
 * Destroy, and notifications get Init and an enabled switch.
 */
namespace BrataRen.Framework.Services
{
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

    public interface INotification
    {
        bool isEnabled { get; set; }
        void Init();
    }
}
