/*
 * The root of the game data pairs the world's grid contents with the player's progress. The world
 * also records the time it was saved.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public class GameData
    {
        public WorldData world;
        public PlayerData player;
    }

    public class WorldData
    {
        public List<TileData> tiles;
        public List<CropGridData> crops;
        public List<UnidentifiedCropData> unidentifiedCrops;
        public List<BuildingGridData> buildings;
        public List<DecorationGridData> decorations;
        public List<AnimalGridData> animals;
        public DateTime savedTime;
    }
}
