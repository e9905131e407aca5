namespace BrataRen.Farmest
{
    public class TileData
    {
        public IntVector2 position;
        public int price;
        public bool isBought;
        public bool isUnlocked;
        public bool isSelected;
    }

    public class CropGridData
    {
        public string id;
        public int level;
        public float timer;
        public int fruitAmount;
        public bool hasSeedBoost;
        public bool isUnidentifiedSeed;
        public IntVector2 gridPosition;
    }

    public class UnidentifiedCropData
    {
        public string id;
        public int level;
        public IntVector2 gridPosition;
    }

    public class BuildingGridData
    {
        public string id;
        public int level;
        public float timer;
        public bool isUnderConstruction;
        // the recipe being crafted (activeAmount units still to make) and the one whose readyAmount units wait to be collected
        public RecipeData activeRecipe;
        public RecipeData readyRecipe;
        public int activeAmount;
        public int readyAmount;
        public IntVector2 gridPosition;
    }

    public class AnimalGridData
    {
        public string id;
        public int level;
        public bool isUnderConstruction;
        // isActive: fed; generalTimer counts the fed time (activeInterval), productTimer the next product (productInterval)
        public bool isActive;
        public float generalTimer;
        public float productTimer;
        public int productAmount;
        public IntVector2 gridPosition;
    }

    public class DecorationGridData
    {
        public string id;
        public IntVector2 gridPosition;
    }
}
