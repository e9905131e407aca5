using System.Collections.Generic;
using System.Linq;
using BrataRen.Farmest;
using Entitas;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The rules under the world jobs: offline progress, tile purchase, merging, the save round trip.
public class WorldRuleTests
{
	// Offline crops, on a start (InitializeGameSystem.AddCrop) and a resume (GameController.AddTimeForCrops, times the
	// time boost): a boosted seed grows two levels, full; a grown crop gets a yield for the first interval and one for
	// each whole interval after, capped at its capacity (timer 0), else the rest stays on its timer; before its
	// interval a crop only counts time.
	[Fact]
	public void OfflineCrops()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			game.Crop(5, 3, "tomato", 1).crop.data.hasSeedBoost = true;
			game.Crop(5, 4, "tomato", 3, 0, 4);
			game.Crop(5, 5, "tomato", 3, 3);
			game.Crop(2, 5, "pumpkin", 2, 0, 5);
			// The 23 s are counted from the saved time. The upper ends of the ranges allow for the
			// time the start itself runs.
			game.Away(23);

			CropGridData seed = game.ItemAt(5, 3).crop.data, rolled = game.ItemAt(5, 4).crop.data;
			CropGridData capped = game.ItemAt(5, 5).crop.data, waiting = game.ItemAt(2, 5).crop.data;
			Assert.Equal(new[] { 3, 6 }, new[] { seed.level, seed.fruitAmount });
			Assert.Equal(4, rolled.fruitAmount);
			Assert.InRange(rolled.timer, 7, 8.5f);
			Assert.Equal(6, capped.fruitAmount);
			Assert.Equal(0, capped.timer);
			Assert.Equal(0, waiting.fruitAmount);
			Assert.InRange(waiting.timer, 28, 29.5f);

			// With permanentTimeBoost 2, the 10 s moved back below count as 20 s.
			game.player.permanentTimeBoost = 2;
			game.Run("pause");
			// Moving savedTime back between pause and resume makes the resume see 10 s away.
			PlayerUtils.game.world.savedTime = PlayerUtils.game.world.savedTime.AddSeconds(-10);
			game.Run("resume");
			// waiting had 28 to 29.5 s on its timer. The 20 s more passes its interval, giving one
			// fruit, and the rest stays on its timer.
			Assert.Equal(1, waiting.fruitAmount);
			Assert.InRange(waiting.timer, 8, 10);
			// The extra time brings rolled to 6, the cap, so its timer drops to 0.
			Assert.Equal(6, rolled.fruitAmount);
			Assert.Equal(0, rolled.timer);
		}
	}

	// Offline buildings (InitializeGameSystem.AddBuilding, BuildingUtils.AddTimeForBuildings): construction ends once
	// its time is past; an active recipe moves one unit from active to ready per requiredTime, keeps the rest of
	// the time, and ends (timer 0) when nothing is left to make.
	[Fact]
	public void OfflineBuildings()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			RecipeData bread = ConfigUtils.config.buildings["bakery"].recipes[0, 0];
			// Timer 10 plus 25 s away is past the construction time. The site at (5,1), starting
			// from 0, is not.
			game.Building(2, 1, new BuildingGridData { isUnderConstruction = true, timer = 10 });
			game.Building(5, 1, new BuildingGridData { isUnderConstruction = true });
			game.Building(1, 5, new BuildingGridData { activeRecipe = bread, activeAmount = 3, timer = 10 });
			// One unit is left to bake and two are ready. Once that unit is done, nothing is left,
			// so the recipe clears and the timer is 0.
			game.Building(5, 5, new BuildingGridData { activeRecipe = bread, activeAmount = 1, readyRecipe = bread, readyAmount = 2, timer = 20 });
			game.Away(25);

			BuildingGridData built = game.ItemAt(2, 1).building.data, building = game.ItemAt(5, 1).building.data;
			BuildingGridData baking = game.ItemAt(1, 5).building.data, done = game.ItemAt(5, 5).building.data;
			Assert.False(built.isUnderConstruction);
			Assert.Equal(0, built.timer);
			Assert.True(building.isUnderConstruction);
			Assert.InRange(building.timer, 25, 26.5f);
			Assert.Equal(new[] { 2, 1 }, new[] { baking.activeAmount, baking.readyAmount });
			Assert.Equal("bread", baking.readyRecipe.id);
			Assert.InRange(baking.timer, 5, 6.5f);
			Assert.Equal(new[] { 0, 3 }, new[] { done.activeAmount, done.readyAmount });
			Assert.Null(done.activeRecipe);
			Assert.Equal(0, done.timer);

			game.Run("pause");
			// 30 s more finishes the site at (5,1) and moves one more bread from active to ready.
			PlayerUtils.game.world.savedTime = PlayerUtils.game.world.savedTime.AddSeconds(-30);
			game.Run("resume");
			Assert.False(building.isUnderConstruction);
			Assert.Equal(new[] { 1, 2 }, new[] { baking.activeAmount, baking.readyAmount });
		}
	}

	// Offline animals (InitializeGameSystem.AddAnimal, AnimalUtils.AddTimeForAnimals): a fed animal makes one product
	// per productInterval, up to its capacity, until activeInterval has passed (then it is hungry, timers 0); a
	// hungry one makes nothing; a pen under construction is finished once its time is past.
	[Fact]
	public void OfflineAnimals()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			game.Animal(2, 1, new AnimalGridData { isActive = true });
			// Not active: a hungry coop keeps its single product however long the player is away.
			game.Animal(5, 1, new AnimalGridData { productAmount = 1 });
			// 80 s fed plus 50 s away passes activeInterval. The coop goes hungry with one more
			// product and both timers at 0.
			game.Animal(1, 5, new AnimalGridData { isActive = true, generalTimer = 80, productAmount = 5 });
			game.Animal(5, 5, new AnimalGridData { isUnderConstruction = true });
			game.Away(50);

			AnimalGridData fed = game.ItemAt(2, 1).animal.data, hungry = game.ItemAt(5, 1).animal.data;
			AnimalGridData full = game.ItemAt(1, 5).animal.data, pen = game.ItemAt(5, 5).animal.data;
			Assert.True(fed.isActive);
			Assert.InRange(fed.productTimer, 10, 11.5f);
			Assert.Equal(1, hungry.productAmount);
			Assert.False(full.isActive);
			Assert.Equal(6, full.productAmount);
			Assert.Equal(new[] { 0f, 0f }, new[] { full.generalTimer, full.productTimer });
			Assert.False(pen.isUnderConstruction);

			game.Run("pause");
			// 100 s more takes the fed coop past its activeInterval as well.
			PlayerUtils.game.world.savedTime = PlayerUtils.game.world.savedTime.AddSeconds(-100);
			game.Run("resume");
			Assert.False(fed.isActive);
			Assert.Equal(1, hungry.productAmount);
		}
	}

	// Tiles: a locked tile cannot be bought, nor an unlocked one without the gold (a popup says so); a tile costs its
	// ring's price and unlocks its neighbours, at every edge (the left column as the bottom row).
	[Fact]
	public void TilePurchase()
	{
		using (TestGame game = World.Farmer(180))
		{
			Entity[,] tiles = game.pool.gridEntity.grid.tiles;
			// (1,4) is tapped twice before (2,4) is bought and twice after. The first time it is
			// locked; the second time the gold is short.
			foreach (int x in new[] { 1, 2, 1 })
			{
				game.Tap(game.Cell(x, 4));
				game.Tap(game.Cell(x, 4));
			}
			Assert.False(tiles[1, 4].tile.data.isBought);
			// Only (2,4) was bought: 180 - 50 = 130.
			Assert.Equal(130, game.player.softCurrency);
			Assert.Equal(MenuSystem.MenuType.CustomPopup, game.activeMenu);
			game.Wait(0.5f);
			game.Click("Button2");

			game.player.softCurrency = 1000;
			foreach (Vector2 cell in new[] { game.Cell(1, 4), game.Cell(4, 2), game.Cell(4, 1) })
			{
				game.Tap(cell);
				game.Tap(cell);
			}
			Assert.True(tiles[1, 4].tile.data.isBought);
			// Three tiles cost 350 in all: 1000 - 350 = 650.
			Assert.Equal(650, game.player.softCurrency);
			// (0,4) is in the left column and (4,0) in the bottom row. Each was unlocked by buying
			// the cell next to it.
			Assert.True(tiles[0, 4].tile.data.isUnlocked && tiles[4, 0].tile.data.isUnlocked);
			Assert.Equal(400, tiles[0, 4].tile.data.price);
		}
	}

	// No merge (nor merge highlight while dragging) of crops at the top level or seeds, or with a building under
	// construction, no merge with a building at work (a popup says so): items of a size swap instead; a crop dropped
	// on another id swaps, on a bigger item goes back.
	[Fact]
	public void MergeRefusals()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			// Row 7 uses level 5 (the top-level case) and row 6 uses level 1 (the seed case).
			// Neither pair may merge, so each pair swaps.
			foreach (int y in new[] { 7, 6 })
			{
				Entity crop = game.Crop(2, y, "tomato", y == 7 ? 5 : 1), other = game.Crop(6, y, "tomato", crop.crop.data.level);
				game.Hold(game.Cell(2, y), game.Drop(6, y));
				// Not white means the would-be target is not lit while dragging.
				Assert.NotEqual(Color.white, other.view.controller.gameObject.GetComponent<CropViewController>().visual.color);
				game.Release(game.Drop(6, y));
				game.Wait(0.5f);
				Assert.Same(crop, game.ItemAt(6, y));
				Assert.Same(other, game.ItemAt(2, y));
			}

			Entity site = game.Building(2, 1, new BuildingGridData { isUnderConstruction = true });
			Entity bakery = game.Building(5, 1, new BuildingGridData());
			// Drop is given size 2 because a bakery covers 2x2 cells.
			game.Hold(game.Cell(2, 1), game.Drop(5, 1, 2));
			Assert.NotEqual(Color.white, bakery.view.controller.gameObject.GetComponent<BuildingViewController>().visual.color);
			game.Release(game.Drop(5, 1, 2));
			game.Wait(0.5f);
			// The site and the bakery swapped places, and neither one levelled up.
			Assert.Same(site, game.ItemAt(5, 1));
			Assert.Equal(new[] { 1, 1 }, new[] { site.building.data.level, bakery.building.data.level });

			site.building.data.isUnderConstruction = false;
			bakery.building.data.activeRecipe = ConfigUtils.config.buildings["bakery"].recipes[0, 0];
			// The bakery now has an active recipe, so dropping it on the finished site only opens
			// the popup.
			game.Drag(game.Cell(5, 1), game.Drop(2, 1, 2));
			Assert.Equal(MenuSystem.MenuType.CustomPopup, game.activeMenu);
			Assert.Equal(2, game.Items(GameMatcher.Building).Count(b => b.building.data.level == 1));
			game.Wait(0.5f);
			game.Click("Button2");

			Entity tomato = game.ItemAt(4, 4), wheat = game.Crop(5, 4, "wheat", 2);
			game.Drag(game.Cell(4, 4), game.Drop(5, 4));
			game.Wait(0.5f);
			Assert.Same(tomato, game.ItemAt(5, 4));
			Assert.Same(wheat, game.ItemAt(4, 4));
			// (5,2) lies inside the 2x2 site at (5,1), which is bigger than the tomato. The tomato
			// goes back to (5,4), position included.
			game.Drag(game.Cell(5, 4), game.Drop(5, 2));
			Assert.Same(tomato, game.ItemAt(5, 4));
			Assert.Equal((Vector3)game.Cell(5, 4), tomato.position.value);
		}
	}

	// Buildings, animals and unidentified crops merge too; an unidentified crop past its top level becomes a seed of
	// a crop in stock that still looks unidentified, also after a reload.
	[Fact]
	public void MergeKinds()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			Entity bakery = game.Building(2, 1, new BuildingGridData());
			game.Building(5, 1, new BuildingGridData());
			Entity chicken = game.Animal(2, 5, new AnimalGridData());
			game.Animal(5, 5, new AnimalGridData());
			// Two level-1 unidentified crops should merge to level 2. Two at the top level should
			// merge past it.
			int top = ConfigUtils.config.unidentifiedCrop.maxLevel;
			Entity leaf = CropUtils.CreateUnidentifiedCropEntity(game.pool, new IntVector2(2, 3), CropUtils.CreateUnidentifiedCropData(1), true);
			CropUtils.CreateUnidentifiedCropEntity(game.pool, new IntVector2(2, 4), CropUtils.CreateUnidentifiedCropData(1), true);
			CropUtils.CreateUnidentifiedCropEntity(game.pool, new IntVector2(6, 3), CropUtils.CreateUnidentifiedCropData(top), true);
			CropUtils.CreateUnidentifiedCropEntity(game.pool, new IntVector2(6, 4), CropUtils.CreateUnidentifiedCropData(top), true);
			game.Wait(0.1f);

			game.Drag(game.Cell(5, 1), game.Drop(2, 1, 2));
			game.Drag(game.Cell(5, 5), game.Drop(2, 5, 2));
			game.Drag(game.Cell(2, 4), game.Drop(2, 3));
			// The top-level pair becomes a level-1 seed on the target cell (6,3).
			game.Drag(game.Cell(6, 4), game.Drop(6, 3));

			Assert.Equal(2, bakery.building.data.level);
			Assert.Equal(2, chicken.animal.data.level);
			Assert.Equal(2, leaf.unidentifiedCrop.data.level);
			Assert.Single(game.Items(GameMatcher.Building));
			Assert.Single(game.Items(GameMatcher.Animal));
			Entity seed = game.ItemAt(6, 3);
			Assert.Equal(1, seed.crop.data.level);
			Assert.True(seed.isUnidentifiedSeed);
			Assert.Single(game.Items(GameMatcher.UnidentifiedCrop));
			// After the restart, the seed must still carry the unidentified-seed flag read from
			// the save.
			game.Restart();
			Assert.True(game.ItemAt(6, 3).isUnidentifiedSeed);
		}
	}

	// What a quit saves comes back as it was: every item's data on its cell, the tiles, and the boost timers (less
	// the seconds the game has run since).
	[Fact]
	public void SaveRoundTrip()
	{
		using (TestGame game = World.Farmer())
		{
			game.Own();
			RecipeData bread = ConfigUtils.config.buildings["bakery"].recipes[1, 0];
			foreach (Entity starter in game.Items(GameMatcher.Crop))
				starter.crop.data.fruitAmount = 3;
			game.Crop(5, 3, "tomato", 3, 2, 4.5f).crop.data.hasSeedBoost = true;
			CropUtils.CreateUnidentifiedCropEntity(game.pool, new IntVector2(5, 4), CropUtils.CreateUnidentifiedCropData(2), true);
			game.Building(1, 1, new BuildingGridData { level = 2, activeRecipe = bread, activeAmount = 2, readyRecipe = bread, readyAmount = 1, timer = 3 });
			game.Animal(5, 5, new AnimalGridData { level = 2, isActive = true, generalTimer = 10, productTimer = 5, productAmount = 3 });
			DecorationUtils.CreateDecorationEntity(game.pool, new IntVector2(2, 6), new DecorationGridData { id = "flowers" });
			game.pool.CreateEntity().AddSeedBoost(200);
			game.pool.CreateEntity().AddHarvestAccelerate(100);
			game.Wait(0.1f);

			game.Run("quit");
			Dictionary<string, JToken> saved = SavedWorld();
			JObject player = JObject.Parse(PlayerPrefs.GetString("player", ""));
			// The second start is paused so it writes its own save, which is then compared with
			// the first one.
			game.Start();
			game.Run("pause");
			Dictionary<string, JToken> loaded = SavedWorld();
			JObject again = JObject.Parse(PlayerPrefs.GetString("player", ""));

			Assert.Equal(saved.Keys.OrderBy(k => k), loaded.Keys.OrderBy(k => k));
			foreach (string key in saved.Keys)
				AssertSame(saved[key], loaded[key], key);
			AssertSame(player["seedBoostTimer"], again["seedBoostTimer"], "seedBoostTimer");
			AssertSame(player["harvestAccelerateTimer"], again["harvestAccelerateTimer"], "harvestAccelerateTimer");
			// 81 tiles make a 9 x 9 grid, since Own buys 1 to 7 and leaves the outer ring. The 7
			// items are the two starter tomatoes, the tomato at (5,3), the unidentified crop, the
			// bakery, the coop and the flowers.
			Assert.Equal(81 + 7, saved.Count);
		}
	}

	// The saved world's tiles and items by list and cell (the save time left out).
	static Dictionary<string, JToken> SavedWorld()
	{
		Dictionary<string, JToken> items = new Dictionary<string, JToken>();
		// Only array properties are kept, so savedTime and other single values drop out.
		foreach (JProperty list in JObject.Parse(PlayerPrefs.GetString("worlddatakey", "")).Properties().Where(p => p.Value is JArray))
			foreach (JToken item in list.Value)
				items.Add(list.Name + (item["gridPosition"] ?? item["position"]).ToString(Newtonsoft.Json.Formatting.None), item);
		return items;
	}

	// Equal, but for timers, which may differ by the second the game ran between the two saves.
	static void AssertSame(JToken expected, JToken actual, string path)
	{
		// Floats may differ by up to 1, which covers a second of timer drift.
		if (expected.Type == JTokenType.Float)
			Assert.True(System.Math.Abs((double)expected - (double)actual) <= 1, path + ": " + expected + " / " + actual);
		else if (expected is JContainer)
		{
			// Counts are checked first because Zip stops at the shorter side. Children are
			// compared in order, so property order matters too.
			Assert.Equal(expected.Children().Count(), actual.Children().Count());
			foreach (var pair in expected.Children().Zip(actual.Children(), (e, a) => new { e, a }))
				AssertSame(pair.e, pair.a, path + "/" + (pair.e is JProperty ? ((JProperty)pair.e).Name : "[]"));
		}
		else
			Assert.True(JToken.DeepEquals(expected, actual), path + ": " + expected + " / " + actual);
	}
}
