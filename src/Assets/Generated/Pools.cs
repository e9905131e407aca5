// What Entitas' code generator (0.35) would write for the game's one pool, "Game".
namespace Entitas
{
    public partial class Pools
    {
        /// <summary>
        /// Creates a pool sized for every Game component index, with metadata naming it Game.
        /// </summary>
        public static Pool CreateGamePool()
        {
            return new Pool(GameComponentIds.TotalComponents,
                new PoolMetaData("Game", GameComponentIds.componentNames, GameComponentIds.componentTypes));
        }

        public Pool game;

        public void SetAllPools()
        {
            game = CreateGamePool();
        }
    }
}
