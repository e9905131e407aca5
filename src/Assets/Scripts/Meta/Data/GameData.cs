using System;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    // The running game: the world on the grid and the player (framework context "game_context"/"game_data").
    public class GameData
    {
        public WorldData world;
        public PlayerData player;
    }

    // The saved grid (DB "worlddatakey"); savedTime is when it was saved, for offline progress.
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
