/*
 * Places, removes and finds multi-cell items on a tile grid held by an Entitas grid entity, and
 * converts cell coordinates to positions in space. An item covers the rectangle that
 * GetGridPositions builds from its origin and size. Every covered cell of grid.items holds the
 * same entity reference, and its gridElement stores the origin and owning grid, so Remove can
 * clear the whole footprint starting from any one cell. A cell accepts an item only when it is in
 * bounds, empty and on a tile whose data is bought. PurchaseTile spends soft currency to buy a
 * tile, unlocks its orthogonal neighbours and refreshes their visuals.
 */
using System.Collections.Generic;
using BrataRen.Framework.Context;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class GridUtils
    {
        /// <summary>
        /// Fetched from the Context on every access rather than cached, so it always reflects the
        /// game data currently registered; here only PurchaseTile reads it.
        /// </summary>
        private static GameData game { get { return Context.GetInstance().GetData("game_context", "game_data") as GameData; } }

        /// <summary>
        /// Checks every cell that the entity's size would cover from newPosition, and fails on the
        /// first one that is out of bounds, already occupied or on an unbought tile. The bounds
        /// test comes first, so the two array reads never index outside the grid.
        /// </summary>
        public static bool CanPlace(Entitas.Entity gridEntity, Entitas.Entity entity, IntVector2 newPosition)
        {
            var gridConfigComponent = gridEntity.gridConfig;
            var items = gridEntity.grid.items;
            var tiles = gridEntity.grid.tiles;
            var gridElementComponent = entity.gridElement;

            List<IntVector2> containingCells = GetGridPositions(newPosition, gridElementComponent.size);

            foreach (var position in containingCells)
            {
                //Check if location is inbounds
                if(!IsInBounds(gridConfigComponent.gridSize, position))
                {
                    return false;
                }

                //Check if items placement is empty
                if (items[position.x, position.y] != null)
                {
                    return false;
                }

                if(!tiles[position.x, position.y].tile.data.isBought)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing when CanPlace rejects the position, so a failed call is visible only
        /// because gridElement.gridEntity is left unchanged.
        /// </summary>
        public static void Place(Entitas.Entity gridEntity, Entitas.Entity entity, IntVector2 newPosition)
        {
            var items = gridEntity.grid.items;
            var gridConfigComponent = gridEntity.gridConfig;
            if (CanPlace(gridEntity, entity, newPosition))
            {
                var gridElementComponent = entity.gridElement;

                List<IntVector2> containingNodes = GetGridPositions(newPosition, gridElementComponent.size);

                foreach (var position in containingNodes)
                {
                    items[position.x, position.y] = entity;
                }

                // The origin and owning grid are recorded so that Remove can rebuild the footprint
                // later.
                gridElementComponent.origin = newPosition;
                gridElementComponent.gridEntity = gridEntity;
            }
        }

        /// <summary>
        /// Clears the whole footprint of whatever entity occupies position, which may be any
        /// covered cell and not only the origin. An empty cell returns without any change.
        /// </summary>
        public static void Remove(Entitas.Entity gridEntity, IntVector2 position)
        {
            var items = gridEntity.grid.items;
            var gridConfigComponent = gridEntity.gridConfig;

            var entity = gridEntity.grid.items[position.x, position.y];
            if (entity == null)
            {
                return;
            }

            var gridElementComponent = entity.gridElement;


            // Uses the stored origin rather than the given position, so a position on the far
            // corner of a 2x2 item still clears all four cells.
            List<IntVector2> containingNodes = GetGridPositions(gridElementComponent.origin, gridElementComponent.size);

            foreach (var pos in containingNodes)
            {
                items[pos.x, pos.y] = null;
            }
            // (-1,-1) marks the element as not being on any grid. GetRandomEmptyTileWithSize
            // returns the same value when nothing fits.
            gridElementComponent.origin = IntVector2.one * -1;
            gridElementComponent.gridEntity = null;
        }

        /// <summary>
        /// Lists the cells of the size.x by size.y rectangle starting at origin, with x in the
        /// outer loop and y in the inner one: size (2,1) at (4,3) gives (4,3) then (5,3). A zero or
        /// negative size gives an empty list, and no bounds check is done here.
        /// </summary>
        static List<IntVector2> GetGridPositions(IntVector2 origin, IntVector2 size)
        {
            var containingNodes = new List<IntVector2>();
            for(int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    containingNodes.Add(new IntVector2(origin.x + x, origin.y + y));
                }
            }
            return containingNodes;
        }

        /// <summary>
        /// Averages the world position of each covered cell to get the centre of the footprint; for
        /// a 2x2 item this is the point between its four cell centres.
        /// </summary>
        public static Vector3 GetWorldCenterOfNodes(GridConfigComponent config, IntVector2 origin, IntVector2 size)
        {
            var gridPositions = GetGridPositions(origin, size);
            Vector3 posSum = Vector2.zero;

            foreach (var gridPos in gridPositions)
            {
                Vector3 pos = GetWorldGridPosition(config, gridPos);
                posSum += pos;
            }
            posSum /= (float)gridPositions.Count;
            return posSum;
        }

        /// <summary>
        /// Same averaging as GetWorldCenterOfNodes but without the gridCenter offset, so the result
        /// is relative to the grid's own centre.
        /// </summary>
        public static Vector3 GetLocalCenterOfNodes(GridConfigComponent config, IntVector2 origin, IntVector2 size)
        {
            var gridPositions = GetGridPositions(origin, size);
            Vector3 posSum = Vector2.zero;

            foreach (var gridPos in gridPositions)
            {
                Vector3 pos = GetLocalGridPosition(config, gridPos);
                posSum += pos;
            }
            posSum /= (float)gridPositions.Count;
            return posSum;
        }

        /// <summary>
        /// The cell pitch is tileSize plus spacing. Adding half a tile gives the cell centre, and
        /// subtracting half the board width centres the board on gridCenter. With tileSize.x 1,
        /// spacing.x 0.1 and gridSize.x 3, the board width is 3.2, so cell 0 maps to -1.1 and cell
        /// 2 to 1.1 before gridCenter.x is added.
        /// </summary>
        public static Vector3 GetWorldGridPosition(GridConfigComponent config, IntVector2 position)
        {
            // Convert from tile to world
            var x = (config.tileSize.x + config.spacing.x) * position.x + config.tileSize.x * 0.5f - GetBoardWidth(config) * 0.5f + config.gridCenter.x;
            var y = (config.tileSize.y + config.spacing.y) * position.y + config.tileSize.y * 0.5f - GetBoardHeight(config) * 0.5f + config.gridCenter.y;
            return new Vector3(x, y, 0);
        }

        public static Vector3 GetLocalGridPosition(GridConfigComponent config, IntVector2 position)
        {
            // Convert from tile to local
            var x = (config.tileSize.x + config.spacing.x) * position.x + config.tileSize.x * 0.5f - GetBoardWidth(config) * 0.5f;
            var y = (config.tileSize.y + config.spacing.y) * position.y + config.tileSize.y * 0.5f - GetBoardHeight(config) * 0.5f;
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// Counts one spacing fewer than tiles, since spacing lies only between neighbours: three
        /// tiles of width 1 with spacing 0.1 give 3.2.
        /// </summary>
        public static float GetBoardWidth(GridConfigComponent config)
        {
            return config.gridSize.x * (config.tileSize.x + config.spacing.x) - config.spacing.x;
        }

        public static float GetBoardHeight(GridConfigComponent config)
        {
            return config.gridSize.y * (config.tileSize.y + config.spacing.y) - config.spacing.y;
        }

        /// <summary>
        /// Returns the neighbours of cell that lie inside grid and hold a non-null value, using the
        /// array's own dimensions as bounds. With diagonal false only the four edge neighbours
        /// count; with diagonal true up to eight do. A Manhattan distance of 2 marks a corner cell.
        /// </summary>
        public static List<IntVector2> GetAdjacentCells<TType>(TType[,] grid, IntVector2 cell, bool diagonal)
        {
            var cells = new List<IntVector2>();
            for (int x = cell.x - 1; x <= cell.x + 1; x++)
            {
                for (int y = cell.y - 1; y <= cell.y + 1; y++)
                {
                    if (x == cell.x && y == cell.y)
                    {
                        continue;
                    }
                    if (!diagonal && Mathf.Abs(cell.x - x) + Mathf.Abs(cell.y - y) > 1)
                    {
                        continue;
                    }
                    if (IsInBounds(new IntVector2(grid.GetLength(0), grid.GetLength(1)), new IntVector2(x, y)))
                    {
                        if(grid[x,y] != null)
                        {
                            cells.Add(new IntVector2(x, y));
                        }
                    }
                }
            }
            return cells;
        }

        /// <summary>
        /// Bounds are exclusive upper limits: for bounds (3,3), valid coordinates run from 0 to 2
        /// on each axis.
        /// </summary>
        public static bool IsInBounds(IntVector2 bounds, IntVector2 vector)
        {
            if (vector.x >= 0 &&
                vector.y >= 0 &&
                vector.x < bounds.x &&
                vector.y < bounds.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads a TextAsset from a Resources path and deserializes its text into grid
        /// configuration with Newtonsoft.Json.
        /// </summary>
        public static GridConfigData CreateGridConfigData(string path)
        {
            var configFile = Resources.Load<TextAsset>(path);
            return JsonConvert.DeserializeObject<GridConfigData>(configFile.text);
        }

        /// <summary>
        /// Returns true on the first null cell, so the result says whether at least one item slot
        /// is free, whether or not its tile is bought.
        /// </summary>
        public static bool IsGridEmpty(Entitas.Entity gridEntity)
        {
            for (int x = 0; x < gridEntity.grid.items.GetLength(0); x++)
            {
                for (int y = 0; y < gridEntity.grid.items.GetLength(1); y++)
                {
                    if (gridEntity.grid.items[x, y] == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same cell test as GetRandomEmptyTileFrom, a free item slot on a bought tile,
        /// but stops at the first match.
        /// </summary>
        public static bool HasEmptyTile(Entitas.Entity gridEntity)
        {

            var items = gridEntity.grid.items;
            var tiles = gridEntity.grid.tiles;
            var tileCollection = new List<IntVector2>();
            for (int x = 0; x < items.GetLength(0); x++)
            {
                for (int y = 0; y < items.GetLength(1); y++)
                {
                    if (items[x, y] == null && tiles[x, y].tile.data.isBought)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every free cell on a bought tile and picks one uniformly. Random.Range with int
        /// arguments excludes its upper bound, so the index stays below Count.
        /// </summary>
        public static IntVector2 GetRandomEmptyTileFrom(Entitas.Entity gridEntity)
        {
            var items = gridEntity.grid.items;
            var tiles = gridEntity.grid.tiles;
            var tileCollection = new List<IntVector2>();
            for (int x = 0; x < items.GetLength(0); x++)
            {
                for (int y = 0; y < items.GetLength(1); y++)
                {
                    if (items[x, y] == null && tiles[x, y].tile.data.isBought)
                    {
                        tileCollection.Add(new IntVector2(x, y));
                    }
                }
            }
            var randomTile = Random.Range(0, tileCollection.Count);
            return tileCollection[randomTile];
        }

        public static void PurchaseTile(Entitas.Entity entity)
        {
            // Acts only on a tile that is unlocked and not yet bought; a price equal to the
            // current soft currency is enough.
            if (!entity.tile.data.isBought && entity.tile.data.isUnlocked)
            {
                if (entity.tile.data.price <= game.player.softCurrency)
                {
                    // Currency is spent before the tile is marked bought and its neighbours are
                    // unlocked. The session counters and the analytics event then record the
                    // purchase.
                    PlayerUtils.SpendSoftCurrency(entity.tile.data.price);
                    entity.tile.data.isBought = true;
                    UnlockNeighbours(entity);
                    SessionUtils.IncreaseBoardSize();
                    SessionUtils.IncreaseTilesBought();
                    AnalyticsUtils.SendEconSpendEvent("expand_grid", entity.tile.data.price);
                    GameServices.GetAudioService().PlayEffect("productpurchased", 1f, 1f, false);
                    entity.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                }
                else
                {
                    // On insufficient funds a popup is shown, and its button callback pops the
                    // menu manager.
                    UiUtils.ShowCustomPopup("Info", "not enough gold!", string.Empty, null, "okay", () => { Main.GetInstance().menuManager.Pop();}, 500f, true);
                    Debug.Log("Don't have enough currency.");
                }
            }
        }

        /// <summary>
        /// Tries every cell as an origin, keeps those whose whole footprint is inside the grid,
        /// free and on bought tiles, and then picks one at random. Returns (-1,-1) when no origin
        /// qualifies, so callers must test for that value.
        /// </summary>
        public static IntVector2 GetRandomEmptyTileWithSize(Entitas.Entity gridEntity, IntVector2 size)
        {
            var items = gridEntity.grid.items;
            var tiles = gridEntity.grid.tiles;
            var gridDimensions = new IntVector2(items.GetLength(0), items.GetLength(1));
            var tileCollection = new List<IntVector2>();
            for (int x = 0; x < gridDimensions.x; x++)
            {
                for (int y = 0; y < gridDimensions.y; y++)
                {
                    bool allEmpty = true;

                    var gridPositions = GetGridPositions(new IntVector2(x,y), size);
                    foreach(var position in gridPositions)
                    {
                        // The bounds test short-circuits the other checks, so cells past the edge
                        // are never indexed; with a 2x2 size, no origin in the last row or column
                        // qualifies.
                        if(!IsInBounds(gridDimensions, position) || items[position.x, position.y] != null || !tiles[position.x, position.y].tile.data.isBought)
                        {
                            allEmpty = false;
                            break;
                        }
                    }

                    if (allEmpty)
                    {
                        tileCollection.Add(new IntVector2(x, y));
                    }
                }
            }
            if (tileCollection.Count == 0)
            {
                return IntVector2.one * -1;
            }
            var randomTile = Random.Range(0, tileCollection.Count);
            return tileCollection[randomTile];
        }

        /// <summary>
        /// Unlocks the neighbours above, below, right and left that exist and refreshes each one's
        /// visual. It reads the grid from the shared pool and the size from the global config, not
        /// from the entity's own grid entity.
        /// </summary>
        public static void UnlockNeighbours(Entitas.Entity entity)
        {
            var gridComponent = Entitas.Pools.sharedInstance.game.grid;
            IntVector2 dimension = ConfigUtils.config.grid.gridSize;
            IntVector2 cellPos = entity.tile.position;

            if (cellPos.y + 1 < dimension.y)
            {
                gridComponent.tiles[cellPos.x, cellPos.y + 1].tile.data.isUnlocked = true;
                gridComponent.tiles[cellPos.x, cellPos.y + 1].view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
            }
            if (cellPos.y - 1 >= 0)
            {
                gridComponent.tiles[cellPos.x, cellPos.y - 1].tile.data.isUnlocked = true;
                gridComponent.tiles[cellPos.x, cellPos.y - 1].view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();

            }
            if (cellPos.x + 1 < dimension.x)
            {
                gridComponent.tiles[cellPos.x + 1, cellPos.y].tile.data.isUnlocked = true;
                gridComponent.tiles[cellPos.x + 1, cellPos.y].view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();

            }
            if (cellPos.x - 1 >= 0)
            {
                gridComponent.tiles[cellPos.x - 1, cellPos.y].tile.data.isUnlocked = true;
                gridComponent.tiles[cellPos.x - 1, cellPos.y].view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
            }
        }


        /// <summary>
        /// Refreshes the TileViewController of every entity currently in the pool's Tile group.
        /// </summary>
        public static void UpdateAllTileVisuals()
        {
            var group =  Entitas.Pools.sharedInstance.game.GetGroup(GameMatcher.Tile);
            foreach(var entity in group.GetEntities())
            {
                entity.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
            }
        }
    }
}
