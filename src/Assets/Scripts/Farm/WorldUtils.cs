/*
 * Persists the farm world as JSON in the game's key-value store and rebuilds it on load. Save
 * collects the grid data of every crop, unidentified crop, building, decoration, animal and tile
 * entity not flagged for destruction. It then writes the result to the game context and to the
 * store. Load reads the data back and fills any lists missing from older saves. If the configured
 * grid size differs from the saved one, ResizeGrid recentres every position and adds tiles for the
 * new cells.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class WorldUtils
    {
        /// <summary>
        /// Reads the GameData object registered in the framework context; Save stores the collected
        /// world into it.
        /// </summary>
        public static GameData game
        {
            get { return (GameData)Framework.Context.Context.GetInstance().GetData("game_context", "game_data"); }
        }

        /// <summary>
        /// Returns null when nothing is stored or the V2 migration flag is unset; the caller must
        /// then build a new world.
        /// </summary>
        public static WorldData Load()
        {
            WorldData result = new WorldData();

            bool migrated = GameServices.GetDB().GetBool("didWorldDataMigrateToV2", false);
            if (!GameServices.GetDB().HasKey("worlddatakey") || !migrated)
            {
                Debug.Log("Creating empty world");
                // The flag is set right away, so the next Load reads whatever is stored under the
                // world key by then.
                GameServices.GetDB().SetBool("didWorldDataMigrateToV2", true, true);
                result = null;
            }
            else
            {
                string jsonString = GameServices.GetDB().GetString("worlddatakey", string.Empty);
                Debug.Log("Loaded world: " + jsonString);
                result = JsonConvert.DeserializeObject<WorldData>(jsonString);
                // Saves made without decoration or animal lists deserialize to null; empty lists
                // let later loops run.
                if (result.decorations == null)
                {
                    result.decorations = new List<DecorationGridData>();
                    Debug.Log("Added decorations for saved user data");
                }
                if (result.animals == null)
                {
                    result.animals = new List<AnimalGridData>();
                    Debug.Log("Added animals for saved user data");
                }
            }

            if (result != null)
            {
                // Resizing applies only to loaded data, never to the null result.
                result = ResizeGrid(result);
            }

            return result;
        }

        public static void Save()
        {
            WorldData result = new WorldData();

            List<TileData> tiles = new List<TileData>();
            List<CropGridData> crops = new List<CropGridData>();
            List<UnidentifiedCropData> unidentifiedCrops = new List<UnidentifiedCropData>();
            List<BuildingGridData> buildings = new List<BuildingGridData>();
            List<DecorationGridData> decorations = new List<DecorationGridData>();
            List<AnimalGridData> animals = new List<AnimalGridData>();

            // Entities flagged for destruction are left out, so pending removals are not saved.
            Entity[] cropEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Crop).NoneOf(GameMatcher.Destroy)).GetEntities();
            Entity[] unidentifiedCropEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.UnidentifiedCrop).NoneOf(GameMatcher.Destroy)).GetEntities();
            Entity[] buildingEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Building).NoneOf(GameMatcher.Destroy)).GetEntities();
            Entity[] decorationEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Decoration).NoneOf(GameMatcher.Destroy)).GetEntities();
            Entity[] tileEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Tile).NoneOf(GameMatcher.Destroy)).GetEntities();
            Entity[] animalEntities = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Animal).NoneOf(GameMatcher.Destroy)).GetEntities();

            foreach (Entity cropEntity in cropEntities)
            {
                CropGridData data = new CropGridData();
                // Because ResizeGrid assigns fields of these objects inside a foreach, they are
                // classes. The freshly allocated object is discarded, and gridPosition is written
                // into the component's own data.
                data = cropEntity.crop.data;
                // The saved position is always the entity's grid element origin.
                data.gridPosition = cropEntity.gridElement.origin;
                crops.Add(data);
            }

            foreach (Entity unidentifiedCropEntity in unidentifiedCropEntities)
            {
                UnidentifiedCropData data = new UnidentifiedCropData();
                data = unidentifiedCropEntity.unidentifiedCrop.data;
                data.gridPosition = unidentifiedCropEntity.gridElement.origin;
                unidentifiedCrops.Add(data);
            }

            foreach (Entity buildingEntity in buildingEntities)
            {
                BuildingGridData data = new BuildingGridData();
                data = buildingEntity.building.data;
                data.gridPosition = buildingEntity.gridElement.origin;
                buildings.Add(data);
            }

            foreach (Entity decorationEntity in decorationEntities)
            {
                DecorationGridData data = new DecorationGridData();
                data = decorationEntity.decoration.data;
                data.gridPosition = decorationEntity.gridElement.origin;
                decorations.Add(data);
            }

            foreach (Entity animalEntity in animalEntities)
            {
                AnimalGridData data = new AnimalGridData();
                data = animalEntity.animal.data;
                data.gridPosition = animalEntity.gridElement.origin;
                animals.Add(data);
            }

            foreach (Entity tileEntity in tileEntities)
            {
                TileData data = new TileData();
                // Tiles keep their own position field; there is no gridElement origin to copy.
                data = tileEntity.tile.data;
                tiles.Add(data);
            }

            result.crops = crops;
            result.unidentifiedCrops = unidentifiedCrops;
            result.tiles = tiles;
            result.buildings = buildings;
            result.decorations = decorations;
            // Stamped with the local clock time.
            result.savedTime = DateTime.Now;
            result.animals = animals;

            // The in-memory game data is updated before the JSON string is written to the store.
            game.world = result;

            string json = JsonConvert.SerializeObject(result);
            Debug.Log("Saving World Data: " + json);
            GameServices.GetDB().SetString("worlddatakey", json, true);
        }

        private static WorldData ResizeGrid(WorldData data)
        {
            // The saved size is inferred from the largest tile coordinates, not from a stored
            // value.
            IntVector2 oldGridSize = GetSizeOfSavedGrid(data.tiles);
            IntVector2 newGridSize = ConfigUtils.config.grid.gridSize;
            if (oldGridSize.Equals(newGridSize))
            {
                return data;
            }

            Debug.Log("[WorldUtils] Resizing grid!");
            // Example: an old size of 6x6 and a new size of 10x8 give a shift of (2,1), so old
            // tile (0,0) moves to (2,1) and the old farm ends up centred.
            IntVector2 shift = GetShiftAmount(oldGridSize, ConfigUtils.config.grid.gridSize);

            // Writing shifted tiles into this array needs every shifted position inside the new
            // size in both axes; otherwise indexing throws IndexOutOfRangeException.
            TileData[,] tileGrid = new TileData[newGridSize.x, newGridSize.y];
            foreach (TileData tile in data.tiles)
            {
                // Tiles are moved in place, and the same objects go into the lookup grid.
                tile.position = tile.position + shift;
                tileGrid[tile.position.x, tile.position.y] = tile;
            }

            foreach (CropGridData crop in data.crops)
            {
                crop.gridPosition = crop.gridPosition + shift;
            }

            foreach (BuildingGridData building in data.buildings)
            {
                building.gridPosition = building.gridPosition + shift;
            }

            foreach (DecorationGridData decoration in data.decorations)
            {
                decoration.gridPosition = decoration.gridPosition + shift;
            }

            foreach (UnidentifiedCropData unidentifiedCrop in data.unidentifiedCrops)
            {
                unidentifiedCrop.gridPosition = unidentifiedCrop.gridPosition + shift;
            }

            foreach (AnimalGridData animal in data.animals)
            {
                animal.gridPosition = animal.gridPosition + shift;
            }

            // Every cell still empty after shifting gets a new tile that is not bought, appended
            // to data.tiles.
            for (int x = 0; x < newGridSize.x; x++)
            {
                for (int y = 0; y < newGridSize.y; y++)
                {
                    if (tileGrid[x, y] == null)
                    {
                        tileGrid[x, y] = new TileData();
                        tileGrid[x, y].position = new IntVector2(x, y);
                        tileGrid[x, y].isBought = false;
                        // New tiles created earlier in this scan are never bought, so a new cell
                        // is unlocked only when it borders a saved tile that was bought.
                        tileGrid[x, y].isUnlocked = IsTileUnlocked(newGridSize, tileGrid, new IntVector2(x, y));
                        data.tiles.Add(tileGrid[x, y]);
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// A tile is unlocked when any of its four orthogonal neighbours exists and is bought; each
        /// bounds check comes before the matching array read.
        /// </summary>
        private static bool IsTileUnlocked(IntVector2 size, TileData[,] grid, IntVector2 position)
        {
            if (GridUtils.IsInBounds(size,position + new IntVector2(1, 0) ) &&
                grid[position.x + 1, position.y] != null && grid[position.x + 1, position.y].isBought)
            {
                return true;
            }
            if (GridUtils.IsInBounds(size, position + new IntVector2(0, 1)) &&
                grid[position.x, position.y + 1] != null && grid[position.x, position.y + 1].isBought)
            {
                return true;
            }
            if (GridUtils.IsInBounds(size, position - new IntVector2(1, 0)) &&
                grid[position.x - 1, position.y] != null && grid[position.x - 1, position.y].isBought)
            {
                return true;
            }
            if (GridUtils.IsInBounds(size, position - new IntVector2(0, 1)) &&
                grid[position.x, position.y - 1] != null && grid[position.x, position.y - 1].isBought)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the largest x and y among the tile positions, plus one in each axis; tiles
        /// spanning (0..5, 0..3) give (6,4), and an empty list gives (1,1).
        /// </summary>
        public static IntVector2 GetSizeOfSavedGrid(List<TileData> tiles)
        {
            IntVector2 size = new IntVector2(0,0);
            foreach (TileData tile in tiles)
            {
                if (tile.position.x > size.x)
                {
                    size.x = tile.position.x;
                }
                
                if (tile.position.y > size.y)
                {
                    size.y = tile.position.y;
                }
            }

            return size + new IntVector2(1, 1);
        }

        /// <summary>
        /// Half the size difference in each axis, which centres the old grid inside the new one.
        /// </summary>
        public static IntVector2 GetShiftAmount(IntVector2 oldGridSize, IntVector2 newGridSize)
        {
            return (newGridSize - oldGridSize) / 2;
        }

    }
}
