// What Entitas' code generator (0.35) would write for the Game pool: the Entity members that the game calls.
// Add and Replace always set a new component.
using BrataRen.Farmest;
using UnityEngine;

namespace Entitas
{
    public partial class Entity
    {
        public AngleComponent angle { get { return (AngleComponent)GetComponent(GameComponentIds.Angle); } }

        public AnimalComponent animal { get { return (AnimalComponent)GetComponent(GameComponentIds.Animal); } }
        public bool hasAnimal { get { return HasComponent(GameComponentIds.Animal); } }

        public Entity AddAnimal(AnimalGridData newData)
        {
            var component = new AnimalComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Animal, component);
        }

        public BuildingComponent building { get { return (BuildingComponent)GetComponent(GameComponentIds.Building); } }
        public bool hasBuilding { get { return HasComponent(GameComponentIds.Building); } }

        public Entity AddBuilding(float newPreviousUIUpdate, BuildingGridData newData)
        {
            var component = new BuildingComponent();
            component.previousUIUpdate = newPreviousUIUpdate;
            component.data = newData;
            return AddComponent(GameComponentIds.Building, component);
        }

        static readonly CompostComponent compostComponent = new CompostComponent();

        public bool isCompost
        {
            get { return HasComponent(GameComponentIds.Compost); }
            set
            {
                if (value != isCompost)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Compost, compostComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Compost);
                    }
                }
            }
        }

        public Entity IsCompost(bool value)
        {
            isCompost = value;
            return this;
        }

        public CropComponent crop { get { return (CropComponent)GetComponent(GameComponentIds.Crop); } }
        public bool hasCrop { get { return HasComponent(GameComponentIds.Crop); } }

        public Entity AddCrop(CropGridData newData)
        {
            var component = new CropComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Crop, component);
        }

        public DecorationComponent decoration { get { return (DecorationComponent)GetComponent(GameComponentIds.Decoration); } }
        public bool hasDecoration { get { return HasComponent(GameComponentIds.Decoration); } }

        public Entity AddDecoration(DecorationGridData newData)
        {
            var component = new DecorationComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Decoration, component);
        }

        static readonly DestroyComponent destroyComponent = new DestroyComponent();

        public bool isDestroy
        {
            get { return HasComponent(GameComponentIds.Destroy); }
            set
            {
                if (value != isDestroy)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Destroy, destroyComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Destroy);
                    }
                }
            }
        }

        public Entity IsDestroy(bool value)
        {
            isDestroy = value;
            return this;
        }

        public FlyingSeedComponent flyingSeed { get { return (FlyingSeedComponent)GetComponent(GameComponentIds.FlyingSeed); } }
        public bool hasFlyingSeed { get { return HasComponent(GameComponentIds.FlyingSeed); } }

        public Entity AddFlyingSeed(bool newDirectionRight, bool newRotationDirection)
        {
            var component = new FlyingSeedComponent();
            component.directionRight = newDirectionRight;
            component.rotationDirection = newRotationDirection;
            return AddComponent(GameComponentIds.FlyingSeed, component);
        }

        public Entity RemoveFlyingSeed()
        {
            return RemoveComponent(GameComponentIds.FlyingSeed);
        }

        public GridComponent grid { get { return (GridComponent)GetComponent(GameComponentIds.Grid); } }

        public Entity AddGrid(Entity[,] newItems, Entity[,] newTiles)
        {
            var component = new GridComponent();
            component.items = newItems;
            component.tiles = newTiles;
            return AddComponent(GameComponentIds.Grid, component);
        }

        public GridConfigComponent gridConfig { get { return (GridConfigComponent)GetComponent(GameComponentIds.GridConfig); } }

        public Entity AddGridConfig(IntVector2 newGridSize, Vector2 newTileSize, Vector2 newSpacing, Vector2 newGridCenter)
        {
            var component = new GridConfigComponent();
            component.gridSize = newGridSize;
            component.tileSize = newTileSize;
            component.spacing = newSpacing;
            component.gridCenter = newGridCenter;
            return AddComponent(GameComponentIds.GridConfig, component);
        }

        public GridElementComponent gridElement { get { return (GridElementComponent)GetComponent(GameComponentIds.GridElement); } }

        public Entity AddGridElement(Entity newGridEntity, IntVector2 newOrigin, IntVector2 newSize)
        {
            var component = new GridElementComponent();
            component.gridEntity = newGridEntity;
            component.origin = newOrigin;
            component.size = newSize;
            return AddComponent(GameComponentIds.GridElement, component);
        }

        public HarvestAccelerateComponent harvestAccelerate { get { return (HarvestAccelerateComponent)GetComponent(GameComponentIds.HarvestAccelerate); } }

        public Entity AddHarvestAccelerate(float newTimer)
        {
            var component = new HarvestAccelerateComponent();
            component.timer = newTimer;
            return AddComponent(GameComponentIds.HarvestAccelerate, component);
        }

        public Entity ReplaceHarvestAccelerate(float newTimer)
        {
            var component = new HarvestAccelerateComponent();
            component.timer = newTimer;
            return ReplaceComponent(GameComponentIds.HarvestAccelerate, component);
        }

        static readonly HarvestComponent harvestComponent = new HarvestComponent();

        public bool isHarvest
        {
            get { return HasComponent(GameComponentIds.Harvest); }
            set
            {
                if (value != isHarvest)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Harvest, harvestComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Harvest);
                    }
                }
            }
        }

        public Entity IsHarvest(bool value)
        {
            isHarvest = value;
            return this;
        }

        public HarvestParticleComponent harvestParticle { get { return (HarvestParticleComponent)GetComponent(GameComponentIds.HarvestParticle); } }

        public Entity AddHarvestParticle(string newType)
        {
            var component = new HarvestParticleComponent();
            component.type = newType;
            return AddComponent(GameComponentIds.HarvestParticle, component);
        }

        public InputStatusComponent inputStatus { get { return (InputStatusComponent)GetComponent(GameComponentIds.InputStatus); } }

        public Entity AddInputStatus(string newStatus)
        {
            var component = new InputStatusComponent();
            component.status = newStatus;
            return AddComponent(GameComponentIds.InputStatus, component);
        }

        public Entity ReplaceInputStatus(string newStatus)
        {
            var component = new InputStatusComponent();
            component.status = newStatus;
            return ReplaceComponent(GameComponentIds.InputStatus, component);
        }

        public MergeComponent merge { get { return (MergeComponent)GetComponent(GameComponentIds.Merge); } }

        public Entity AddMerge(Entity newOtherEntity)
        {
            var component = new MergeComponent();
            component.otherEntity = newOtherEntity;
            return AddComponent(GameComponentIds.Merge, component);
        }

        public Entity RemoveMerge()
        {
            return RemoveComponent(GameComponentIds.Merge);
        }

        public ObjectNameComponent objectName { get { return (ObjectNameComponent)GetComponent(GameComponentIds.ObjectName); } }

        static readonly ParticleComponent particleComponent = new ParticleComponent();

        public bool isParticle
        {
            get { return HasComponent(GameComponentIds.Particle); }
            set
            {
                if (value != isParticle)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Particle, particleComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Particle);
                    }
                }
            }
        }

        public Entity IsParticle(bool value)
        {
            isParticle = value;
            return this;
        }

        public PlacementComponent placement { get { return (PlacementComponent)GetComponent(GameComponentIds.Placement); } }

        public Entity AddPlacement(Entity newGridEntity, IntVector2 newPosition)
        {
            var component = new PlacementComponent();
            component.gridEntity = newGridEntity;
            component.position = newPosition;
            return AddComponent(GameComponentIds.Placement, component);
        }

        public Entity RemovePlacement()
        {
            return RemoveComponent(GameComponentIds.Placement);
        }

        public PositionComponent position { get { return (PositionComponent)GetComponent(GameComponentIds.Position); } }

        public Entity AddPosition(Vector3 newValue)
        {
            var component = new PositionComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.Position, component);
        }

        public Entity ReplacePosition(Vector3 newValue)
        {
            var component = new PositionComponent();
            component.value = newValue;
            return ReplaceComponent(GameComponentIds.Position, component);
        }

        public PrefabComponent prefab { get { return (PrefabComponent)GetComponent(GameComponentIds.Prefab); } }

        public Entity AddPrefab(string newName)
        {
            var component = new PrefabComponent();
            component.name = newName;
            return AddComponent(GameComponentIds.Prefab, component);
        }

        public ScaleComponent scale { get { return (ScaleComponent)GetComponent(GameComponentIds.Scale); } }

        public Entity AddScale(Vector3 newValue)
        {
            var component = new ScaleComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.Scale, component);
        }

        public SeedBoostComponent seedBoost { get { return (SeedBoostComponent)GetComponent(GameComponentIds.SeedBoost); } }

        public Entity AddSeedBoost(float newTimer)
        {
            var component = new SeedBoostComponent();
            component.timer = newTimer;
            return AddComponent(GameComponentIds.SeedBoost, component);
        }

        public Entity ReplaceSeedBoost(float newTimer)
        {
            var component = new SeedBoostComponent();
            component.timer = newTimer;
            return ReplaceComponent(GameComponentIds.SeedBoost, component);
        }

        static readonly SelectedComponent selectedComponent = new SelectedComponent();

        public bool isSelected
        {
            get { return HasComponent(GameComponentIds.Selected); }
            set
            {
                if (value != isSelected)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Selected, selectedComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Selected);
                    }
                }
            }
        }

        public Entity IsSelected(bool value)
        {
            isSelected = value;
            return this;
        }

        public TickComponent tick { get { return (TickComponent)GetComponent(GameComponentIds.Tick); } }

        public Entity AddTick(ulong newValue)
        {
            var component = new TickComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.Tick, component);
        }

        public Entity ReplaceTick(ulong newValue)
        {
            var component = new TickComponent();
            component.value = newValue;
            return ReplaceComponent(GameComponentIds.Tick, component);
        }

        public TileComponent tile { get { return (TileComponent)GetComponent(GameComponentIds.Tile); } }
        public bool hasTile { get { return HasComponent(GameComponentIds.Tile); } }

        public Entity AddTile(TileData newData, Entity newGridEntity, IntVector2 newPosition)
        {
            var component = new TileComponent();
            component.data = newData;
            component.gridEntity = newGridEntity;
            component.position = newPosition;
            return AddComponent(GameComponentIds.Tile, component);
        }

        public UnidentifiedCropComponent unidentifiedCrop { get { return (UnidentifiedCropComponent)GetComponent(GameComponentIds.UnidentifiedCrop); } }
        public bool hasUnidentifiedCrop { get { return HasComponent(GameComponentIds.UnidentifiedCrop); } }

        public Entity AddUnidentifiedCrop(UnidentifiedCropData newData, bool newIsVisible)
        {
            var component = new UnidentifiedCropComponent();
            component.data = newData;
            component.isVisible = newIsVisible;
            return AddComponent(GameComponentIds.UnidentifiedCrop, component);
        }

        static readonly UnidentifiedSeedComponent unidentifiedSeedComponent = new UnidentifiedSeedComponent();

        public bool isUnidentifiedSeed
        {
            get { return HasComponent(GameComponentIds.UnidentifiedSeed); }
            set
            {
                if (value != isUnidentifiedSeed)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.UnidentifiedSeed, unidentifiedSeedComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.UnidentifiedSeed);
                    }
                }
            }
        }

        public Entity IsUnidentifiedSeed(bool value)
        {
            isUnidentifiedSeed = value;
            return this;
        }

        public ViewComponent view { get { return (ViewComponent)GetComponent(GameComponentIds.View); } }
        public bool hasView { get { return HasComponent(GameComponentIds.View); } }

        public Entity AddView(IViewController newController)
        {
            var component = new ViewComponent();
            component.controller = newController;
            return AddComponent(GameComponentIds.View, component);
        }
    }
}
