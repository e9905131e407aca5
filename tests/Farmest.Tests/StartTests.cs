/*
 * Checks the state a first start with no save builds: a full tile grid with its bought, unlocked
 * and price values, two level-2 tomatoes, active orders, and HUD values read through the "ui"
 * context.
 */
using System.Linq;
using BrataRen.Farmest;
using Xunit;

public class StartTests
{
	// Job 1: a start with no save makes the grid from the grid data, the two tomatoes, the orders and the HUD's values.
	[Fact]
	public void NewGame()
	{
		using (TestGame game = new TestGame())
		{
			GridConfigData grid = ConfigUtils.config.grid;
			Entitas.Entity[] tiles = game.Items(GameMatcher.Tile);
			Assert.Equal(grid.gridSize.x * grid.gridSize.y, tiles.Length);
			Assert.Equal(9, tiles.Count(t => t.tile.data.isBought));
			Assert.Equal(21, tiles.Count(t => t.tile.data.isUnlocked));
			Assert.Equal(grid.tierPrices[0], game.pool.gridEntity.grid.tiles[2, 4].tile.data.price);
			Assert.Equal(grid.tierPrices[1], game.pool.gridEntity.grid.tiles[1, 4].tile.data.price);

			Entitas.Entity[] crops = game.Items(GameMatcher.Crop);
			Assert.Equal(2, crops.Length);
			Assert.All(crops, c => Assert.Equal("tomato", c.crop.data.id));
			Assert.All(crops, c => Assert.Equal(2, c.crop.data.level));
			// The crop with origin (4, 4) must be the same entity the grid's items array holds at
			// that cell.
			Assert.Same(crops.Single(c => c.gridElement.origin.Equals(new IntVector2(4, 4))), game.ItemAt(4, 4));

			Assert.NotEmpty(game.player.orders.activeOrders);
			// The order list reads as a comma-separated string, one entry per active order.
			Assert.Equal(game.player.orders.activeOrders.Count, game.Ui("order.list.content").ToString().Split(',').Length);
			// The HUD is read after 1.1 more seconds of game time, on top of the 0.5-second settle
			// that Start runs.
			game.Wait(1.1f);
			Assert.Equal(game.player.softCurrency.ToString(), game.Ui("player.gold").ToString());
			Assert.Equal(1, game.Ui("player.xpLevel"));
			Assert.Contains("catalogue.item.0", game.Ui("catalogue.content").ToString());
		}
	}
}
