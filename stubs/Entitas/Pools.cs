// Stands in for the Entitas 0.3x runtime: the shared Pools instance. The game's pools (pools.game,
// SetAllPools) are generated: src/Assets/Generated/Pools.cs in the game.
namespace Entitas
{
    public partial class Pools
    {
        static Pools _sharedInstance;

        // Settable, so that a test can drop the shared pools.
        public static Pools sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new Pools();
                }
                return _sharedInstance;
            }
            set { _sharedInstance = value; }
        }
    }
}
