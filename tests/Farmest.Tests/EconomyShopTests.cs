using System.Linq;
using BrataRen.Farmest;
using Entitas;
using MenuSystem;
using Xunit;

public class EconomyShopTests
{
	// Job 13: a bakery from the shop (refused while the tomatoes leave no 2x2 room) is built, bakes bread from stored
	// wheat over time, and the bread is collected into storage.
	[Fact]
	public void Building()
	{
		using (TestGame game = Economy.Start(3, 200))
		{
			game.Click("ShopButton");
			Assert.Equal("building", UiUtils.Shop.GetCurrentTab());
			game.Click("ShopItemButton");
			// The tomatoes leave no 2x2 room: refused with a popup, the shop stays open.
			Assert.Equal("not enough room!", game.Ui("custompopup.text"));
			game.Click("Button2");
			Assert.Equal(MenuType.Shop, game.activeMenu);
			game.Click("CloseButton");
			// Dragging the crop at (4,4) onto (5,5) frees the room the bakery needs.
			game.Drag(game.Cell(4, 4), game.Cell(5, 5));
			game.Click("ShopButton");
			game.Click("ShopItemButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			// 200 - 150: the bakery costs 150 gold.
			Assert.Equal(50, game.player.softCurrency);
			Entity bakery = game.Items(GameMatcher.Building).Single();
			BuildingGridData data = bakery.building.data;
			Assert.Equal("bakery", data.id);
			Assert.True(data.isUnderConstruction);

			IntVector2 at = bakery.gridElement.origin;
			game.Tap(game.Cell(at.x, at.y));
			game.Wait(0.1f);
			Assert.Equal(MenuType.Building, game.activeMenu);
			Assert.Equal("construction", game.Ui("building.popup.state"));
			// Construction ends within 30 s.
			game.Wait(30f);
			Assert.False(data.isUnderConstruction);
			Assert.Equal("ready", game.Ui("building.popup.state"));
			Assert.Equal("building.popup.list.item.0", game.Ui("building.popup.list"));

			ProductUtils.AddRemoveProduct("wheat", 4);
			game.Click("RecipeButton");
			// Bread takes three of the four wheat.
			Assert.Equal(1, game.Stored("wheat"));
			Assert.Equal("bread", data.activeRecipe.id);
			// Baking ends within 30.5 s; one loaf waits to be harvested.
			game.Wait(30.5f);
			Assert.Null(data.activeRecipe);
			Assert.Equal(1, data.readyAmount);
			game.Click("CloseButton");
			game.Harvest(game.Cell(at.x, at.y));
			Assert.Equal(0, data.readyAmount);
			Assert.Equal(1, game.Stored("bread"));

			// A tomato's drag dims and then restores every item: the built bakery keeps its construction sprite hidden.
			game.Drag(game.Cell(3, 3), game.Drop(3, 3));
			Assert.Equal(0f, bakery.view.controller.gameObject.GetComponent<BuildingViewController>().visual.color.a);
		}
	}

	// Job 14: a chicken from the shop (refused while the gold is short): its coop is built; fed with wheat it lays an
	// egg every productInterval for its active period (120 s), then stops; a harvester swipe collects the eggs into storage.
	[Fact]
	public void Animal()
	{
		using (TestGame game = Economy.Start(4, 150))
		{
			// Room is made first, so that only the gold is short.
			game.Drag(game.Cell(4, 4), game.Cell(5, 5));
			game.Click("ShopButton");
			game.Click("AnimalTab");
			Assert.Equal("animal", UiUtils.Shop.GetCurrentTab());
			game.Click("ShopItemButton");
			Assert.Equal("not enough gold!", game.Ui("custompopup.text"));
			game.Click("Button2");
			PlayerUtils.EarnSoftCurrency(150);
			game.Click("ShopItemButton");
			// 150 + 150 - 200: the chicken costs 200 gold.
			Assert.Equal(100, game.player.softCurrency);
			Entity chicken = game.Items(GameMatcher.Animal).Single();
			AnimalGridData data = chicken.animal.data;
			Assert.True(data.isUnderConstruction);
			game.Wait(30.5f);
			Assert.False(data.isUnderConstruction);

			IntVector2 at = chicken.gridElement.origin;
			game.Tap(game.Cell(at.x, at.y));
			game.Wait(0.1f);
			Assert.Equal(MenuType.AnimalInfo, game.activeMenu);
			Assert.Equal(true, game.Ui("animalInfoPanel.feedButtonContainer"));
			ProductUtils.AddRemoveProduct("wheat", 3);
			game.Click("FeedButton");
			Assert.True(data.isActive);
			// Feeding takes all three wheat.
			Assert.Equal(0, game.Stored("wheat"));
			// 20.5 s after feeding: one egg, so productInterval is at most 20.5 s.
			game.Wait(20.5f);
			Assert.Equal(1, data.productAmount);
			game.Click("CloseButton");

			game.Harvest(game.Cell(at.x, at.y));
			Assert.Equal(1, game.Stored("egg"));
			Assert.Equal(0, data.productAmount);
			// 80.5 s after feeding: three more eggs since the harvest.
			game.Wait(60f);
			Assert.True(data.isActive);
			Assert.Equal(3, data.productAmount);
			// 120.5 s after feeding, past the 120 s active period: no more eggs.
			game.Wait(40f);
			Assert.False(data.isActive);
			int eggs = data.productAmount;
			game.Wait(25f);
			Assert.Equal(eggs, data.productAmount);
		}
	}

	// Job 15: a bench from the shop (refused while the gold is short) is placed on the grid; its info menu sells it
	// back for its sellPrice.
	[Fact]
	public void Decoration()
	{
		using (TestGame game = Economy.Start(3, 30))
		{
			game.Click("ShopButton");
			game.Click("DecorationTab");
			Assert.Equal("decoration", UiUtils.Shop.GetCurrentTab());
			Assert.Equal("Bench", game.Ui("shop.popup.list.item.0.name"));
			game.Click("ShopItemButton");
			Assert.Equal("not enough gold!", game.Ui("custompopup.text"));
			game.Click("Button2");
			PlayerUtils.EarnSoftCurrency(70);
			game.Click("ShopItemButton");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			// 30 + 70 - 40: the bench costs 40 gold.
			Assert.Equal(60, game.player.softCurrency);
			Entity bench = game.Items(GameMatcher.Decoration).Single();
			IntVector2 at = bench.gridElement.origin;
			Assert.Same(bench, game.ItemAt(at.x, at.y));
			Assert.True(game.pool.gridEntity.grid.tiles[at.x, at.y].tile.data.isBought);

			game.Tap(game.Cell(at.x, at.y));
			game.Wait(0.1f);
			Assert.Equal(MenuType.DecorationInfo, game.activeMenu);
			Assert.Equal("+10", game.Ui("decoration.popup.reward"));
			game.Click("SellButton");
			game.Click("Button2");
			Assert.Equal(MenuType.InGame, game.activeMenu);
			// 60 + 10: the bench sells back for its sellPrice of 10.
			Assert.Equal(70, game.player.softCurrency);
			Assert.Null(game.ItemAt(at.x, at.y));
			Assert.Empty(game.Items(GameMatcher.Decoration));
		}
	}
}
