/*
 * Builds the game world at startup. It first creates the input-status entity, then either lays out
 * a fresh grid with two starter crops or rebuilds the saved world, aging saved crops, buildings,
 * animals and boost timers by the seconds that passed since the save. Both paths create one grid
 * entity, whose item and tile arrays are sized from config, and one entity per tile registered
 * into the tile array. Once the world exists, it initializes orders, increments the stored start
 * counter, sends a start event, fires a tutorial trigger and sets up session data.
 */
namespace BrataRen.Farmest {
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;
	using Entitas;


	public class InitializeGameSystem : IInitializeSystem, ISetPool {
		Pool pool;

		public InitializeGameSystem () {
		}

		public void SetPool (Pool pool) {
			this.pool = pool;
		}

		public void Initialize () {
			// This is created before the world, so the single input-status entity exists in
			// grid-selecting mode from the start.
			pool.CreateEntity().AddInputStatus (InputStatus.GRID_SELECTING);

			// A game with no saved world gets a fresh grid and starter crops; otherwise the saved
			// world is rebuilt.
			if (PlayerUtils.game.world == null) {
				CreateNewGame ();
			}
			else {
				LoadGame ();
			}

			// Orders are set up after either path, once the grid and items exist.
			GameServices.GetOrders ().Init ();

			// Reads the stored start counter, with 0 when it is absent, adds one and writes it
			// back, so the first start stores 1.
			int gameIndex = GameServices.GetDB ().GetInt ("game_index", 0);
			gameIndex++;
			GameServices.GetDB ().SetInt ("game_index", gameIndex, true);
            AnalyticsUtils.SendStartEvent ("newg");
			TutorialController.context.AddTrigger ("first_game_started");

			SessionUtils.InitSessionData ();
		}

		void LoadGame() {
			GameData game = PlayerUtils.game;
			GridConfigData gridConfigData = ConfigUtils.config.grid;

			// Grid
			Entity gridEntity = pool.CreateEntity ();
			// Both arrays are indexed [x, y] and sized from the grid config; the tile array is
			// filled in the loop below.
			gridEntity.AddGrid (new Entity[gridConfigData.gridSize.x, gridConfigData.gridSize.y],
				new Entity[gridConfigData.gridSize.x, gridConfigData.gridSize.y]);
			gridEntity.AddGridConfig(gridConfigData.gridSize, gridConfigData.tileSize, gridConfigData.spacing, gridConfigData.gridCenter);
			gridEntity.AddPrefab ("Grid");
			gridEntity.AddPosition (gridConfigData.gridCenter);

			IntVector2 gridSize = gridConfigData.gridSize;
			foreach (TileData tileData in WorldUtils.game.world.tiles) {
				IntVector2 position = tileData.position;

				// Create tile
				Entity tileEntity = pool.CreateEntity();
				// The tier is the tile's larger axis distance from the center, minus 2, clamped to
				// the price table. For example, on a 9x9 grid, tile (8,4) has distances 4 and 0,
				// giving 4 - 2 = 2 (clamped to 1 if the table has only two tiers). Tile (5,5)
				// gives 1 - 2 = -1, which is clamped to tier 0, so the 5x5 block around the center
				// costs the tier-0 price.
				int t = Mathf.Clamp (Mathf.Max(new int[]{ Mathf.Abs(tileData.position.x - gridSize.x/2),
					Mathf.Abs(tileData.position.y - gridSize.y/2)}) - 2, 0, ConfigUtils.config.grid.tierPrices.Length - 1);
				// The price is read from the current tier table, not from the saved tile.
				tileData.price = ConfigUtils.config.grid.tierPrices [t];
				// Selection is reset, so no tile comes back selected.
				tileData.isSelected = false;
				tileEntity.AddTile(tileData, gridEntity, position);
				Vector3 p = GridUtils.GetWorldGridPosition(gridEntity.gridConfig, position);
				tileEntity.AddPosition(p);
				tileEntity.AddScale(gridConfigData.tileSize);
				tileEntity.AddPrefab("Tile");

				// Register tile to grid
				gridEntity.grid.tiles[position.x, position.y] = tileEntity;
			}

			// Calculate time difference
			float timeDiff = (float)(System.DateTime.Now - game.world.savedTime).TotalSeconds;
			// timeDiff, the seconds from the saved time to now, drives every catch-up step below.
			Debug.Log ("Game starts with: " + timeDiff + " extra seconds");

			// Load crops 
			foreach (CropGridData itemData in PlayerUtils.game.world.crops) {
				// Each saved crop is aged by timeDiff before its entity is made.
				AddCrop (itemData, timeDiff);
			}

			// Load unidentifiedCrop
			foreach (UnidentifiedCropData itemData in PlayerUtils.game.world.unidentifiedCrops) {
				// Unidentified crops are recreated as saved, with no time catch-up.
				CropUtils.CreateUnidentifiedCropEntity(pool, itemData.gridPosition, itemData, true);
			}

			// Load buildings
			foreach (BuildingGridData buildingData in PlayerUtils.game.world.buildings) {
				AddBuilding (buildingData, timeDiff);
			}

			// Load animals
			foreach (AnimalGridData animalData in PlayerUtils.game.world.animals) {
				AddAnimal (animalData, timeDiff);
			}

			// Load Decorations
			foreach (DecorationGridData decorationData in PlayerUtils.game.world.decorations) {
				// Decorations carry no timers, so they are recreated as they are.
				AddDecoration (decorationData);
			}

			// The remaining boost time carries over; for example, a saved timer of 300 with
			// timeDiff 120 creates an entity with 180.
			if (game.player.harvestAccelerateTimer > timeDiff) {
				Pools.sharedInstance.game.CreateEntity ().AddHarvestAccelerate (game.player.harvestAccelerateTimer - timeDiff);
			}
			// A negative saved timer is carried over as -1, whatever its value. A timer from 0 up
			// to timeDiff has run out and creates no entity.
			if (game.player.harvestAccelerateTimer < 0) {
				Pools.sharedInstance.game.CreateEntity ().AddHarvestAccelerate (-1);
			}

			if (game.player.seedBoostTimer > timeDiff) {
				Pools.sharedInstance.game.CreateEntity ().AddSeedBoost (game.player.seedBoostTimer - timeDiff);
			}
			if (game.player.seedBoostTimer < 0) {
				Pools.sharedInstance.game.CreateEntity ().AddSeedBoost (-1);
			}


			// The UI is updated last, after every entity is in place.
			UiUtils.UpdateContext ();
		}

		/// <summary>
		/// Levels are 1-based, so each config array is read at level - 1. When the timer plus the
		/// elapsed time passes one yield interval, a level-1 crop grows and any other crop yields
		/// fruit; otherwise the elapsed time is simply added to the timer. The entity is created
		/// from the aged data.
		/// </summary>
		void AddCrop(CropGridData itemData, float timeDiff) {
			string id = itemData.id;
			int itemLevel = itemData.level - 1;
			int yield = CropUtils.GetCropConfig (id).yield [itemLevel];
			int yieldInterval = CropUtils.GetCropConfig (id).yieldInterval [itemLevel];
			int capacity = CropUtils.GetCropConfig (id).capacity [itemLevel];

			if (itemData.timer + timeDiff > yieldInterval) {
				if (itemData.level == 1) {
					// A level-1 crop jumps to level 2, or to level 3 with seed boost, and is
					// filled to the capacity of its new level; for example, a boosted crop reads
					// capacity[2].
					itemData.level += itemData.hasSeedBoost ? 2 : 1;
					capacity = CropUtils.GetCropConfig (id).capacity [itemData.level - 1];
					itemData.fruitAmount = capacity;
					itemData.timer = 0;

				} else {
					// Worked example: with interval 60, yield 2, timer 50 and timeDiff 100,
					// extraTimeDiff is 90. Production is 2 plus 1 full extra interval times 2,
					// which is 4. Fruit 1 becomes 5 (below capacity 10), and the timer becomes 90
					// % 60 = 30.
					float extraTimeDiff = itemData.timer + timeDiff - yieldInterval;
					int productionAmount = yield + (int)(extraTimeDiff / yieldInterval) * yield;
					itemData.fruitAmount = Mathf.Clamp (itemData.fruitAmount + productionAmount, 0, capacity);
					// A crop that reaches capacity restarts its timer at 0 instead of keeping the
					// leftover time.
					if (itemData.fruitAmount == capacity) {
						itemData.timer = 0.0f;
					} else {
						itemData.timer = extraTimeDiff % yieldInterval;
					}
				}

			} else {
				itemData.timer += timeDiff;
			}

			CropUtils.CreateCropEntity (pool, itemData.gridPosition, itemData);
		}

		/// <summary>
		/// Level 0 marks old data to migrate: it becomes level 1, and a running recipe is finished
		/// at once, with its first output amount moved to ready. Because activeRecipe is then null,
		/// the production branch below is skipped for a migrated building.
		/// </summary>
		void AddBuilding(BuildingGridData building, float timeDiff) {
			// Migration
			if (building.level == 0) {
				Debug.Log ("MIGRATE");
				building.level = 1;
				if (building.activeRecipe != null) {
					building.timer = 0.0f;
					building.readyAmount = building.activeRecipe.outputAmount [0];
					building.readyRecipe = building.activeRecipe;

					building.activeRecipe = null;
					building.activeAmount = 0;
				}
			}


		
			// Construction and production are exclusive. A building still under construction gains
			// no products, and the time past the construction time is dropped when it completes.
			if (building.isUnderConstruction) {
				// Building construction logic.
				float t = building.timer + timeDiff;
				if (t > ConfigUtils.config.buildings[building.id].constructionTime) {
					building.isUnderConstruction = false;
					building.timer = 0.0f;
				} else {
					building.timer += timeDiff;
				}
			}
			else if (building.activeRecipe != null && building.activeAmount > 0) {
				float t = building.timer + timeDiff;
				float requiredTime = building.activeRecipe.requiredTime;
				// Worked example: with requiredTime 30, timer 10 and timeDiff 75, t is 85 and the
				// production count is 2. Active 3 and ready 0 become active 1 and ready 2, and the
				// timer becomes 85 % 30 = 25.
				int productionCount = (int)(t / requiredTime);
				int activeAmount = building.activeAmount;
				int readyAmount = building.readyAmount;

				if (t > requiredTime) {
					// Both counts are clamped to active plus ready, so no more items finish than
					// were queued. For example, active 1, ready 0 and count 2 give active 0 and
					// ready 1.
					building.activeAmount = Mathf.Clamp (building.activeAmount - productionCount, 0, activeAmount + readyAmount);
					building.readyAmount = Mathf.Clamp (building.readyAmount + productionCount, 0, activeAmount + readyAmount);
					building.readyRecipe = building.activeRecipe;
					building.timer = t % requiredTime;

					// Once the queue is empty, the recipe is cleared and the timer restarts at 0.
					if (building.activeAmount <= 0) {
						building.activeRecipe = null;
						building.timer = 0.0f;
					}
				} else {
					building.timer += timeDiff;
				}
			}


			// Create entity
			BuildingUtils.CreateBuildingEntity (pool, building.gridPosition, building);
		}

		void AddAnimal(AnimalGridData animal, float timeDiff) {
			// Construction works as for buildings, but it uses generalTimer and the animal's
			// construction time.
			if (animal.isUnderConstruction) {
				if (animal.generalTimer + timeDiff > ConfigUtils.config.animals[animal.id].constructionTime) {
					animal.isUnderConstruction = false;
					animal.generalTimer = 0.0f;
				} else {
					animal.generalTimer += timeDiff;
				}

			} else if (animal.isActive) {
				// Config arrays are indexed at level - 1.
				int animalLevel = animal.level;
				string id = animal.id;
				int yieldInterval = AnimalUtils.GetAnimalConfig (id).productInterval [animalLevel - 1];
				int activeInterval = AnimalUtils.GetAnimalConfig (id).activeInterval [animalLevel - 1];
				int maxYield = AnimalUtils.GetAnimalConfig (id).capacity [animalLevel - 1];

				int productionAmount = 0;
				animal.generalTimer += timeDiff;
				// Only time inside the active window counts toward products. For example, with
				// generalTimer 400, activeInterval 600 and timeDiff 350, generalTimer reaches 750,
				// and 150 is cut, leaving 200.
				timeDiff -= Mathf.Max (0f, animal.generalTimer - activeInterval);

				if (timeDiff > yieldInterval) {
					// This is the number of whole intervals, with the remainder kept; with
					// interval 100, the 200 left above gives 2 products and a remainder of 0.
					productionAmount = (int)timeDiff / yieldInterval;
					timeDiff = timeDiff - productionAmount * yieldInterval;
				}

				// The remainder is added to the product timer. Crossing one interval adds one more
				// product and keeps the overshoot; otherwise the timer just grows, so productTimer
				// 30 plus 0 stays 30.
				if (animal.productTimer + timeDiff > yieldInterval) {
					animal.productTimer += timeDiff - yieldInterval;
					productionAmount++;
				} else {
					animal.productTimer += timeDiff;
				}
				if (productionAmount > 0) {
					// The product total is capped at the level's capacity.
					animal.productAmount = Mathf.Clamp (animal.productAmount + productionAmount, 0, maxYield);
				}

				// An animal whose active window has passed becomes inactive with both timers at 0;
				// in the example above, 750 > 600 ends its activity.
				if (animal.generalTimer > activeInterval) {
					animal.isActive = false;
					animal.generalTimer = 0.0f;
					animal.productTimer = 0.0f;
				}
			}
				
			// Create entity
			AnimalUtils.CreateAnimalEntity (pool, animal.gridPosition, animal);
		}

		void AddDecoration(DecorationGridData decoration) {
			// Create entity
			DecorationUtils.CreateDecorationEntity (pool, decoration.gridPosition, decoration);
		}

		/// <summary>
		/// Builds a fresh grid in which every tile gets its bought, unlocked and price state from
		/// its distance to the center, then adds two level-2 tomato crops near the center.
		/// </summary>
		void CreateNewGame() {
			GameData game = PlayerUtils.game;
			GridConfigData gridConfigData = ConfigUtils.config.grid;

			// Grid
			List<TileData> tileDataList = new List<TileData> ();
			IntVector2 gridSize = gridConfigData.gridSize;

			// Create grid entity
			Entity gridEntity = pool.CreateEntity ();
			gridEntity.AddGrid (new Entity[gridConfigData.gridSize.x, gridConfigData.gridSize.y],
				new Entity[gridConfigData.gridSize.x, gridConfigData.gridSize.y]);
			gridEntity.AddGridConfig(gridConfigData.gridSize, gridConfigData.tileSize, gridConfigData.spacing, gridConfigData.gridCenter);
			gridEntity.AddPrefab ("Grid");
			gridEntity.AddPosition (gridConfigData.gridCenter);

			// Create grid data instances and add to list
			for (int x = 0; x < gridSize.x; x++) {
				for (int y = 0; y < gridSize.y; y++) {
					TileData tileData = new TileData ();
					// Tiles within 1 cell of the center (size - 1) / 2 on both axes are bought; on
					// a 9x9 grid the center is 4, so the 3x3 block from 3 to 5 is bought.
					if (x <= (gridSize.x - 1) / 2 + 1 && x >= (gridSize.x - 1) / 2 - 1 &&
						y <= (gridSize.y - 1) / 2 + 1 && y >= (gridSize.y - 1) / 2 - 1) {
						tileData.isBought = true;
					} else {
						tileData.isBought = false;
					}
					// Tiles within 2 cells of the center are unlocked, except the four corners of
					// that 5x5 block. On a 9x9 grid this is x and y from 2 to 6, minus (2,2),
					// (2,6), (6,2) and (6,6), which leaves 21 tiles.
					if (x <= (gridSize.x - 1) / 2 + 2 && x >= (gridSize.x - 1) / 2 - 2 &&
					    y <= (gridSize.y - 1) / 2 + 2 && y >= (gridSize.y - 1) / 2 - 2 &&
					    !(x == (gridSize.x - 1) / 2 + 2 && y == (gridSize.y - 1) / 2 + 2) &&
					    !(x == (gridSize.x - 1) / 2 + 2 && y == (gridSize.y - 1) / 2 - 2) &&
					    !(x == (gridSize.x - 1) / 2 - 2 && y == (gridSize.y - 1) / 2 + 2) &&
					    !(x == (gridSize.x - 1) / 2 - 2 && y == (gridSize.y - 1) / 2 - 2)) {
						tileData.isUnlocked = true;
					} else {
						tileData.isUnlocked = false;
					}

					tileData.position = new IntVector2 (x, y);

					// The price tier uses the same distance rule as LoadGame.
					int t = Mathf.Clamp (Mathf.Max(new int[]{ Mathf.Abs(x-gridSize.x/2), Mathf.Abs(y-gridSize.y/2)}) - 2, 0, ConfigUtils.config.grid.tierPrices.Length - 1);
					tileData.price = ConfigUtils.config.grid.tierPrices [t];
					tileDataList.Add (tileData);
				}
			}

			// Create entities from tile data instances
			foreach (TileData tileData in tileDataList) {
				IntVector2 position = tileData.position;

				// Create tile
				Entity tileEntity = pool.CreateEntity ();
				tileEntity.AddTile(tileData, gridEntity, position);
				Vector3 p = GridUtils.GetWorldGridPosition(gridEntity.gridConfig, position);
				tileEntity.AddPosition(p);
				tileEntity.AddScale(gridConfigData.tileSize);
				tileEntity.AddPrefab("Tile");

				// Register tile to grid
				gridEntity.grid.tiles[position.x, position.y] = tileEntity;
			}

			// Create starter crop
			CropGridData tomatoData1 = new CropGridData ();
			tomatoData1.fruitAmount = 0;
			tomatoData1.level = 2;
			tomatoData1.timer = 0.0f;
			tomatoData1.id = "tomato";

			CropGridData tomatoData2 = new CropGridData ();
			tomatoData2.fruitAmount = 0;
			tomatoData2.level = 2;
			tomatoData2.timer = 0.0f;
			tomatoData2.id = "tomato";
			// This holds the full grid size and is halved where it is used. On a 9x9 grid the two
			// tomatoes land at (4,4) and (3,3), both inside the bought block.
			IntVector2 centerPosition = gridEntity.gridConfig.gridSize;

			CropUtils.CreateCropEntity (pool, new IntVector2(centerPosition.x/2, centerPosition.y/2), tomatoData1);
			CropUtils.CreateCropEntity (pool, new IntVector2(centerPosition.x/2 - 1, centerPosition.y/2 - 1), tomatoData2);
		}
	}
}
