using System.Linq;
using BrataRen.Farmest;
using Entitas;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The world on the grid: save and load, offline progress, moving, merging, growing, harvesting, tiles, camera, flying seeds.
public class WorldTests
{
	// Job 2: the autosave (every 30 s) and a pause keep the world and the player; the next start puts them back (what
	// a quit saves, item by item: WorldRuleTests.SaveRoundTrip).
	[Fact]
	public void SaveAndLoad()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			game.Building(1, 1, new BuildingGridData { level = 2 });
			// The autosave interval is 30 s. The world holds no bakery at 28 s and holds it by 31
			// s.
			game.Wait(28);
			Assert.DoesNotContain("bakery", PlayerPrefs.GetString("worlddatakey", ""));
			game.Wait(3);
			Assert.Contains("bakery", PlayerPrefs.GetString("worlddatakey", ""));

			game.player.softCurrency = 1234;
			game.Run("pause");
			Assert.Contains("\"softCurrency\":1234", PlayerPrefs.GetString("player", ""));
			game.Run("resume");
			game.Restart();
			Assert.Equal(1234, game.player.softCurrency);
			Assert.Equal(2, game.ItemAt(2, 2).building.data.level);
			// A 2x2 building fills all four of its cells in items, so (2,2) returns the same
			// entity as its origin (1,1).
			Assert.Same(game.ItemAt(1, 1), game.ItemAt(2, 2));

			// Paused and resumed in its first frame, before the session has started.
			game.Run("quit");
			// A settle of 0.01 s keeps the game in its first frame for the pause and resume below.
			game.Start(0.01f);
			Assert.DoesNotContain("Exception", ServicesHelp.Log(() => { game.Run("pause"); game.Run("resume"); }));
		}
	}

	// Job 3: time away advances crops, buildings, animals and boosts, on a start and on a resume.
	[Fact]
	public void OfflineProgress()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			game.Crop(5, 3, "tomato", 1);
			game.Building(1, 1, new BuildingGridData { isUnderConstruction = true });
			game.Animal(5, 5, new AnimalGridData { isActive = true });
			game.pool.CreateEntity().AddHarvestAccelerate(300);
			// 100 s away grows the seed, finishes the site, fills the coop to 5, and takes 100 s
			// off the 300 s harvest boost.
			game.Away(100);

			Assert.Equal(2, game.ItemAt(5, 3).crop.data.level);
			Assert.Equal(3, game.ItemAt(5, 3).crop.data.fruitAmount);
			Assert.False(game.ItemAt(1, 1).building.data.isUnderConstruction);
			Assert.Equal(5, game.ItemAt(5, 5).animal.data.productAmount);
			// 300 - 100 = 200, less whatever the game has run since the start.
			Assert.InRange(game.pool.harvestAccelerate.timer, 190, 201);

			game.Crop(5, 4, "tomato", 1);
			game.Run("pause");
			PlayerUtils.game.world.savedTime = PlayerUtils.game.world.savedTime.AddSeconds(-100);
			game.Run("resume");
			Assert.Equal(2, game.ItemAt(5, 4).crop.data.level);
			Assert.Equal(5, game.ItemAt(5, 5).animal.data.productAmount); // fed for 120 s, 100 gone: no egg in the rest
			// 200 - 100 = 100, less the time run since.
			Assert.InRange(game.pool.harvestAccelerate.timer, 90, 101);
		}
	}

	// Job 5: an item dragged to a free cell moves there; dragged onto an item of its size, the two swap.
	[Fact]
	public void MoveAndSwap()
	{
		using (TestGame game = World.Farmer())
		{
			Entity a = game.ItemAt(3, 3);
			game.Drag(game.Cell(3, 3), game.Drop(5, 3));
			Assert.Same(a, game.ItemAt(5, 3));
			Assert.Null(game.ItemAt(3, 3));
			// The entity's position must follow its new cell, not only the items array.
			Assert.Equal((Vector3)game.Cell(5, 3), a.position.value);

			Entity b = game.Crop(5, 5, "tomato", 3);
			game.Drag(game.Cell(5, 3), game.Drop(5, 5));
			game.Wait(0.5f);
			Assert.Same(a, game.ItemAt(5, 5));
			Assert.Same(b, game.ItemAt(5, 3));
			Assert.Equal((Vector3)game.Cell(5, 3), b.position.value);
		}
	}

	// Job 6: a crop dragged onto an equal one: the target goes up a level, the dragged one is gone, the merge effect
	// plays and the new level is shown as discovered; while dragging, only the equal items stay lit.
	[Fact]
	public void Merge()
	{
		using (TestGame game = World.Farmer())
		{
			Entity target = game.ItemAt(4, 4);
			Entity dragged = game.ItemAt(3, 3);
			Entity other = game.Crop(5, 5, "wheat", 2);
			// Held over a free cell, so the highlight can be read before the drop.
			game.Hold(game.Cell(3, 3), game.Drop(5, 3));
			// White means lit: the equal target stays white while the wheat is dimmed.
			Assert.Equal(Color.white, Visual(target).color);
			Assert.NotEqual(Color.white, Visual(other).color);
			game.Release(game.Drop(4, 4));

			Assert.Equal(3, target.crop.data.level);
			Assert.DoesNotContain(dragged, game.Items(GameMatcher.Crop));
			Assert.Null(game.ItemAt(3, 3));
			Assert.Contains(game.Items(GameMatcher.Prefab), e => e.prefab.name == "Merge");
			Assert.Equal(MenuSystem.MenuType.ItemDiscovered, game.activeMenu);
			Assert.Equal(Color.white, Visual(other).color);
		}
	}

	// Job 7: a seed grows to level 2 full of fruit (capacity[1]) after its crop's yieldInterval; a grown crop gains
	// yield[level-1] each interval up to capacity[level-1]; a seed planted during the seed boost skips a level.
	[Fact]
	public void CropsGrowAndYield()
	{
		using (TestGame game = World.Farmer())
		{
			CropGridData seed = game.Crop(5, 3, "wheat", 1).crop.data;
			CropGridData grown = game.Crop(5, 4, "tomato", 4).crop.data;
			// At 10.5 s the wheat seed is still level 1 while the tomato has its first yield. By
			// 15.5 s the wheat has grown.
			game.Wait(10.5f);
			Assert.Equal(1, seed.level);
			Assert.Equal(4, grown.fruitAmount);
			game.Wait(5);
			Assert.Equal(2, seed.level);
			Assert.Equal(3, seed.fruitAmount);
			game.Wait(25);
			Assert.Equal(12, grown.fruitAmount);
			// The wheat keeps the 3 it was full with when it grew.
			Assert.Equal(3, seed.fruitAmount);

			game.pool.CreateEntity().AddSeedBoost(300);
			// Bought while the seed boost runs, so the new seed skips level 2.
			CropUtils.BuyCrop("tomato", 1, true);
			// The only level-1 crop here is the one just bought.
			Entity boosted = game.Items(GameMatcher.Crop).Single(c => c.crop.data.level == 1);
			game.Wait(10.5f);
			Assert.Equal(3, boosted.crop.data.level);
			Assert.Equal(6, boosted.crop.data.fruitAmount);
		}
	}

	// Job 8: a swipe from the harvester over a ripe crop puts its fruit in storage times the multiplier, with the
	// harvest particles, and the order that asked for it becomes ready.
	[Fact]
	public void Harvest()
	{
		using (TestGame game = World.Farmer())
		{
			// (3,3) is emptied so that only (4,4)'s fruit can reach storage.
			game.ItemAt(3, 3).crop.data.fruitAmount = 0;
			game.ItemAt(4, 4).crop.data.fruitAmount = 3;
			game.player.permanentHarvestMultiplier = 2;
			int stored = game.Stored("tomato");
			// The requirement is exactly what this harvest brings: 3 fruit times multiplier 2 = 6.
			game.player.orders.activeOrders[0].requirements = new System.Collections.Generic.Dictionary<string, int> { { "tomato", stored + 6 } };

			game.Harvest(game.Cell(4, 4));

			Assert.Equal(stored + 6, game.Stored("tomato"));
			Assert.Equal(0, game.ItemAt(4, 4).crop.data.fruitAmount);
			Assert.Contains(game.Items(GameMatcher.HarvestParticle), e => e.harvestParticle.type == "tomato");
			Assert.Equal("ready", game.Ui("order.list.item.0.state"));
		}
	}

	// Job 10: two taps on an unlocked tile buy it for its price and unlock the tiles around it.
	[Fact]
	public void BuyTile()
	{
		using (TestGame game = World.Farmer(500))
		{
			TileData tile = game.pool.gridEntity.grid.tiles[2, 4].tile.data;
			game.Tap(game.Cell(2, 4));
			Assert.True(tile.isSelected);
			game.Tap(game.Cell(2, 4));
			Assert.True(tile.isBought);
			// 500 - 450 = 50, which is the price of tile (2,4).
			Assert.Equal(450, game.player.softCurrency);
			Assert.True(game.pool.gridEntity.grid.tiles[1, 4].tile.data.isUnlocked);
		}
	}

	// Job 11: a drag on empty ground pans the camera sideways, never past the board's edge.
	[Fact]
	public void CameraPan()
	{
		using (TestGame game = World.Farmer())
		{
			// The camera's x must stay within ±limit, where limit is half the board width less 5.
			float limit = GridUtils.GetBoardWidth(game.pool.gridEntity.gridConfig) / 2f - 5f;
			// Dragging one cell left moves the camera right, to a positive x.
			game.Drag(game.Cell(6, 7), game.Cell(5, 7));
			game.Wait(0.5f);
			Assert.InRange(Camera.main.transform.position.x, 0.1f, limit);
			// Three cells right would pass the left limit, so x must equal -limit to 3 decimals.
			game.Drag(game.Cell(3, 7), game.Cell(6, 7));
			game.Wait(0.5f);
			Assert.Equal(-limit, Camera.main.transform.position.x, 3);
		}
	}

	// Job 12: a seed flies in within a minute; a tap on it lands an unidentified crop on a free tile.
	[Fact]
	public void FlyingSeeds()
	{
		using (TestGame game = World.Farmer())
		{
			// Polled one second at a time, for up to 70 s.
			for (int i = 0; i < 70 && game.Items(GameMatcher.FlyingSeed).Length == 0; i++)
				game.Wait(1);
			Entity seed = game.Items(GameMatcher.FlyingSeed).Single();
			game.Wait(6);
			// Tapped at its view's current world position.
			game.Tap(seed.view.controller.gameObject.transform.position);
			game.Wait(1);

			Entity crop = game.Items(GameMatcher.UnidentifiedCrop).Single();
			Assert.Equal(1, crop.unidentifiedCrop.data.level);
			Assert.True(crop.unidentifiedCrop.isVisible);
			Assert.Same(crop, game.ItemAt(crop.gridElement.origin.x, crop.gridElement.origin.y));
			Assert.Empty(game.Items(GameMatcher.FlyingSeed));
		}
	}

	static SpriteRenderer Visual(Entity crop)
	{
		return crop.view.controller.gameObject.GetComponent<CropViewController>().visual;
	}
}

// Set-ups and steps the world tests share.
static class World
{
	// A veteran (tutorial done, level 10) past the starter-pack offer that greets them on their second start.
	public static TestGame Farmer(int gold = 5000)
	{
		return Economy.Start(10, gold);
	}

	// Where the finger lets go to drop a dragged item of size x size cells with its origin on the cell: the game holds
	// the item 0.75 above the finger and finds the origin from the item's centre.
	public static Vector2 Drop(this TestGame game, int x, int y, int size = 1)
	{
		// A 1x1 drop at (5,3) is that cell's centre moved 0.75 down. For size 2 it is the centre
		// of the 2x2 block.
		Vector2 centre = GridUtils.GetWorldCenterOfNodes(game.pool.gridEntity.gridConfig, new IntVector2(x, y), new IntVector2(size, size));
		return centre - new Vector2(0, 0.75f);
	}

	public static Entity Crop(this TestGame game, int x, int y, string id, int level, int fruit = 0, float timer = 0)
	{
		CropGridData data = new CropGridData { id = id, level = level, fruitAmount = fruit, timer = timer };
		Entity crop = CropUtils.CreateCropEntity(game.pool, new IntVector2(x, y), data);
		game.Wait(0.1f);
		return crop;
	}

	// Every tile but the outer ring bought, room for the 2x2 items.
	public static void Own(this TestGame game)
	{
		for (int x = 1; x < 8; x++)
			for (int y = 1; y < 8; y++)
				game.pool.gridEntity.grid.tiles[x, y].tile.data.isBought = true;
	}

	// A bakery (level 1 unless the data says otherwise) with its origin on the cell.
	public static Entity Building(this TestGame game, int x, int y, BuildingGridData data)
	{
		data.id = "bakery";
		// A level of 0, the default, becomes 1.
		data.level = Mathf.Max(data.level, 1);
		Entity building = BuildingUtils.CreateBuildingEntity(game.pool, new IntVector2(x, y), data);
		game.Wait(0.1f);
		return building;
	}

	// A chicken coop (level 1 unless the data says otherwise) with its origin on the cell.
	public static Entity Animal(this TestGame game, int x, int y, AnimalGridData data)
	{
		data.id = "chicken";
		data.level = Mathf.Max(data.level, 1);
		Entity animal = AnimalUtils.CreateAnimalEntity(game.pool, new IntVector2(x, y), data);
		game.Wait(0.1f);
		return animal;
	}

	// Quits, moves the saved time back by the seconds away, starts again.
	public static void Away(this TestGame game, double seconds)
	{
		game.Run("quit");
		JObject world = JObject.Parse(PlayerPrefs.GetString("worlddatakey", ""));
		// savedTime is shifted in the saved JSON, so the next start sees the gap as time away.
		world["savedTime"] = ((System.DateTime)world["savedTime"]).AddSeconds(-seconds);
		PlayerPrefs.SetString("worlddatakey", world.ToString(Newtonsoft.Json.Formatting.None));
		// Flushed before Start, so the start reads the shifted time.
		PlayerPrefs.Save();
		game.Start();
	}

	// A drag that has not let go yet: down on from, moved to over, still held.
	public static void Hold(this TestGame game, Vector2 from, Vector2 over)
	{
		PlayerLoop.SetPointer(Camera.main.WorldToScreenPoint(from), true);
		game.Wait(0.05f);
		// Still pressed, so this call moves the finger instead of lifting it.
		PlayerLoop.SetPointer(Camera.main.WorldToScreenPoint(over), true);
		game.Wait(0.05f);
	}

	public static void Release(this TestGame game, Vector2 at)
	{
		// The finger moves to the point while still pressed and is lifted there, so the drop
		// happens where the last move ended.
		PlayerLoop.SetPointer(Camera.main.WorldToScreenPoint(at), true);
		game.Wait(0.05f);
		PlayerLoop.SetPointer(Camera.main.WorldToScreenPoint(at), false);
		game.Wait(0.05f);
	}
}
