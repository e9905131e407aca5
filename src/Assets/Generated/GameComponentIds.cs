/*
 * Gives each game component a fixed integer id, plus two lookup tables indexed by that id. The ids
 * run consecutively from zero, so an id doubles as an array index: componentNames[id] is its name
 * and componentTypes[id] is its type. The constants and both arrays follow one order and must
 * change together. Inserting a constant in the middle shifts every later id, so both arrays need
 * the matching entry at the same position.
 */
using System;
using BrataRen.Farmest;

public static class GameComponentIds
{
    /// <summary>
    /// The first id is zero and each later one is the previous plus one, so Angle is 0, Animal 1,
    /// Building 2, and so on up to View at 32.
    /// </summary>
    public const int Angle = 0;
    public const int Animal = Angle + 1;
    public const int Building = Animal + 1;
    public const int Compost = Building + 1;
    public const int Composter = Compost + 1;
    public const int Crop = Composter + 1;
    public const int Decoration = Crop + 1;
    public const int Destroy = Decoration + 1;
    public const int Draggable = Destroy + 1;
    public const int Dragged = Draggable + 1;
    public const int FlyingSeed = Dragged + 1;
    public const int GameStatus = FlyingSeed + 1;
    public const int Grid = GameStatus + 1;
    public const int GridConfig = Grid + 1;
    public const int GridElement = GridConfig + 1;
    public const int HarvestAccelerate = GridElement + 1;
    /// <summary>
    /// Harvest comes after HarvestAccelerate here (16 against 15), and both arrays list them in
    /// that same order.
    /// </summary>
    public const int Harvest = HarvestAccelerate + 1;
    public const int HarvestParticle = Harvest + 1;
    public const int InputStatus = HarvestParticle + 1;
    public const int Merge = InputStatus + 1;
    public const int ObjectName = Merge + 1;
    public const int Particle = ObjectName + 1;
    public const int Placement = Particle + 1;
    public const int Position = Placement + 1;
    public const int Prefab = Position + 1;
    public const int Scale = Prefab + 1;
    public const int SeedBoost = Scale + 1;
    public const int Selected = SeedBoost + 1;
    public const int Tick = Selected + 1;
    public const int Tile = Tick + 1;
    public const int UnidentifiedCrop = Tile + 1;
    public const int UnidentifiedSeed = UnidentifiedCrop + 1;
    public const int View = UnidentifiedSeed + 1;
    /// <summary>
    /// This is a count of ids rather than a component: View + 1 gives 33, which is also the length
    /// of each array and a fitting size for a per-component table.
    /// </summary>
    public const int TotalComponents = View + 1;

    /// <summary>
    /// Entry i is the name for the id whose value is i, for example componentNames[Crop] is "Crop".
    /// </summary>
    public static readonly string[] componentNames = {
        "Angle",
        "Animal",
        "Building",
        "Compost",
        "Composter",
        "Crop",
        "Decoration",
        "Destroy",
        "Draggable",
        "Dragged",
        "FlyingSeed",
        "GameStatus",
        "Grid",
        "GridConfig",
        "GridElement",
        "HarvestAccelerate",
        "Harvest",
        "HarvestParticle",
        "InputStatus",
        "Merge",
        "ObjectName",
        "Particle",
        "Placement",
        "Position",
        "Prefab",
        "Scale",
        "SeedBoost",
        "Selected",
        "Tick",
        "Tile",
        "UnidentifiedCrop",
        "UnidentifiedSeed",
        "View"
    };

    /// <summary>
    /// Entry i is the type for id i, for example componentTypes[View] is typeof(ViewComponent).
    /// </summary>
    public static readonly Type[] componentTypes = {
        typeof(AngleComponent),
        typeof(AnimalComponent),
        typeof(BuildingComponent),
        typeof(CompostComponent),
        typeof(ComposterComponent),
        typeof(CropComponent),
        typeof(DecorationComponent),
        typeof(DestroyComponent),
        typeof(DraggableComponent),
        typeof(DraggedComponent),
        typeof(FlyingSeedComponent),
        typeof(GameStatusComponent),
        typeof(GridComponent),
        typeof(GridConfigComponent),
        typeof(GridElementComponent),
        typeof(HarvestAccelerateComponent),
        typeof(HarvestComponent),
        typeof(HarvestParticleComponent),
        typeof(InputStatusComponent),
        typeof(MergeComponent),
        typeof(ObjectNameComponent),
        typeof(ParticleComponent),
        typeof(PlacementComponent),
        typeof(PositionComponent),
        typeof(PrefabComponent),
        typeof(ScaleComponent),
        typeof(SeedBoostComponent),
        typeof(SelectedComponent),
        typeof(TickComponent),
        typeof(TileComponent),
        typeof(UnidentifiedCropComponent),
        typeof(UnidentifiedSeedComponent),
        typeof(ViewComponent)
    };
}
