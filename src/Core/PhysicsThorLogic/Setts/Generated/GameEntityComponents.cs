// What Entitas' code generator (0.35) would write for the Game pool: the Entity members of each
// component in GameComponentIds (entity.x, hasX, AddX, ReplaceX, RemoveX; isX and IsX for flag components).
// Arguments follow the field order of each component class. Add and Replace always set a new component.
using BrataRen.Farmest;
using UnityEngine;

namespace Entitas
{
    public partial class Entity
    {
        // Angle
        public AngleComponent angle { get { return (AngleComponent)GetComponent(GameComponentIds.Angle); } }
        public bool hasAngle { get { return HasComponent(GameComponentIds.Angle); } }

        public Entity AddAngle(Vector3 newValue)
        {
            var component = new AngleComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.Angle, component);
        }

        public Entity ReplaceAngle(Vector3 newValue)
        {
            var component = new AngleComponent();
            component.value = newValue;
            return ReplaceComponent(GameComponentIds.Angle, component);
        }

        public Entity RemoveAngle()
        {
            return RemoveComponent(GameComponentIds.Angle);
        }

        // Animal
        public AnimalComponent animal { get { return (AnimalComponent)GetComponent(GameComponentIds.Animal); } }
        public bool hasAnimal { get { return HasComponent(GameComponentIds.Animal); } }

        public Entity AddAnimal(AnimalGridData newData)
        {
            var component = new AnimalComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Animal, component);
        }

        public Entity ReplaceAnimal(AnimalGridData newData)
        {
            var component = new AnimalComponent();
            component.data = newData;
            return ReplaceComponent(GameComponentIds.Animal, component);
        }

        public Entity RemoveAnimal()
        {
            return RemoveComponent(GameComponentIds.Animal);
        }

        // Building
        public BuildingComponent building { get { return (BuildingComponent)GetComponent(GameComponentIds.Building); } }
        public bool hasBuilding { get { return HasComponent(GameComponentIds.Building); } }

        public Entity AddBuilding(float newPreviousUIUpdate, BuildingGridData newData)
        {
            var component = new BuildingComponent();
            component.previousUIUpdate = newPreviousUIUpdate;
            component.data = newData;
            return AddComponent(GameComponentIds.Building, component);
        }

        public Entity ReplaceBuilding(float newPreviousUIUpdate, BuildingGridData newData)
        {
            var component = new BuildingComponent();
            component.previousUIUpdate = newPreviousUIUpdate;
            component.data = newData;
            return ReplaceComponent(GameComponentIds.Building, component);
        }

        public Entity RemoveBuilding()
        {
            return RemoveComponent(GameComponentIds.Building);
        }

        // Compost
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

        // Composter
        static readonly ComposterComponent composterComponent = new ComposterComponent();

        public bool isComposter
        {
            get { return HasComponent(GameComponentIds.Composter); }
            set
            {
                if (value != isComposter)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Composter, composterComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Composter);
                    }
                }
            }
        }

        public Entity IsComposter(bool value)
        {
            isComposter = value;
            return this;
        }

        // Crop
        public CropComponent crop { get { return (CropComponent)GetComponent(GameComponentIds.Crop); } }
        public bool hasCrop { get { return HasComponent(GameComponentIds.Crop); } }

        public Entity AddCrop(CropGridData newData)
        {
            var component = new CropComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Crop, component);
        }

        public Entity ReplaceCrop(CropGridData newData)
        {
            var component = new CropComponent();
            component.data = newData;
            return ReplaceComponent(GameComponentIds.Crop, component);
        }

        public Entity RemoveCrop()
        {
            return RemoveComponent(GameComponentIds.Crop);
        }

        // Decoration
        public DecorationComponent decoration { get { return (DecorationComponent)GetComponent(GameComponentIds.Decoration); } }
        public bool hasDecoration { get { return HasComponent(GameComponentIds.Decoration); } }

        public Entity AddDecoration(DecorationGridData newData)
        {
            var component = new DecorationComponent();
            component.data = newData;
            return AddComponent(GameComponentIds.Decoration, component);
        }

        public Entity ReplaceDecoration(DecorationGridData newData)
        {
            var component = new DecorationComponent();
            component.data = newData;
            return ReplaceComponent(GameComponentIds.Decoration, component);
        }

        public Entity RemoveDecoration()
        {
            return RemoveComponent(GameComponentIds.Decoration);
        }

        // Destroy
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

        // Draggable
        static readonly DraggableComponent draggableComponent = new DraggableComponent();

        public bool isDraggable
        {
            get { return HasComponent(GameComponentIds.Draggable); }
            set
            {
                if (value != isDraggable)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Draggable, draggableComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Draggable);
                    }
                }
            }
        }

        public Entity IsDraggable(bool value)
        {
            isDraggable = value;
            return this;
        }

        // Dragged
        static readonly DraggedComponent draggedComponent = new DraggedComponent();

        public bool isDragged
        {
            get { return HasComponent(GameComponentIds.Dragged); }
            set
            {
                if (value != isDragged)
                {
                    if (value)
                    {
                        AddComponent(GameComponentIds.Dragged, draggedComponent);
                    }
                    else
                    {
                        RemoveComponent(GameComponentIds.Dragged);
                    }
                }
            }
        }

        public Entity IsDragged(bool value)
        {
            isDragged = value;
            return this;
        }

        // FlyingSeed
        public FlyingSeedComponent flyingSeed { get { return (FlyingSeedComponent)GetComponent(GameComponentIds.FlyingSeed); } }
        public bool hasFlyingSeed { get { return HasComponent(GameComponentIds.FlyingSeed); } }

        public Entity AddFlyingSeed(bool newDirectionRight, bool newRotationDirection)
        {
            var component = new FlyingSeedComponent();
            component.directionRight = newDirectionRight;
            component.rotationDirection = newRotationDirection;
            return AddComponent(GameComponentIds.FlyingSeed, component);
        }

        public Entity ReplaceFlyingSeed(bool newDirectionRight, bool newRotationDirection)
        {
            var component = new FlyingSeedComponent();
            component.directionRight = newDirectionRight;
            component.rotationDirection = newRotationDirection;
            return ReplaceComponent(GameComponentIds.FlyingSeed, component);
        }

        public Entity RemoveFlyingSeed()
        {
            return RemoveComponent(GameComponentIds.FlyingSeed);
        }

        // GameStatus
        public GameStatusComponent gameStatus { get { return (GameStatusComponent)GetComponent(GameComponentIds.GameStatus); } }
        public bool hasGameStatus { get { return HasComponent(GameComponentIds.GameStatus); } }

        public Entity AddGameStatus(GameStatus newValue)
        {
            var component = new GameStatusComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.GameStatus, component);
        }

        public Entity ReplaceGameStatus(GameStatus newValue)
        {
            var component = new GameStatusComponent();
            component.value = newValue;
            return ReplaceComponent(GameComponentIds.GameStatus, component);
        }

        public Entity RemoveGameStatus()
        {
            return RemoveComponent(GameComponentIds.GameStatus);
        }

        // Grid
        public GridComponent grid { get { return (GridComponent)GetComponent(GameComponentIds.Grid); } }
        public bool hasGrid { get { return HasComponent(GameComponentIds.Grid); } }

        public Entity AddGrid(Entity[,] newItems, Entity[,] newTiles)
        {
            var component = new GridComponent();
            component.items = newItems;
            component.tiles = newTiles;
            return AddComponent(GameComponentIds.Grid, component);
        }

        public Entity ReplaceGrid(Entity[,] newItems, Entity[,] newTiles)
        {
            var component = new GridComponent();
            component.items = newItems;
            component.tiles = newTiles;
            return ReplaceComponent(GameComponentIds.Grid, component);
        }

        public Entity RemoveGrid()
        {
            return RemoveComponent(GameComponentIds.Grid);
        }

        // GridConfig
        public GridConfigComponent gridConfig { get { return (GridConfigComponent)GetComponent(GameComponentIds.GridConfig); } }
        public bool hasGridConfig { get { return HasComponent(GameComponentIds.GridConfig); } }

        public Entity AddGridConfig(IntVector2 newGridSize, Vector2 newTileSize, Vector2 newSpacing, Vector2 newGridCenter)
        {
            var component = new GridConfigComponent();
            component.gridSize = newGridSize;
            component.tileSize = newTileSize;
            component.spacing = newSpacing;
            component.gridCenter = newGridCenter;
            return AddComponent(GameComponentIds.GridConfig, component);
        }

        public Entity ReplaceGridConfig(IntVector2 newGridSize, Vector2 newTileSize, Vector2 newSpacing, Vector2 newGridCenter)
        {
            var component = new GridConfigComponent();
            component.gridSize = newGridSize;
            component.tileSize = newTileSize;
            component.spacing = newSpacing;
            component.gridCenter = newGridCenter;
            return ReplaceComponent(GameComponentIds.GridConfig, component);
        }

        public Entity RemoveGridConfig()
        {
            return RemoveComponent(GameComponentIds.GridConfig);
        }

        // GridElement
        public GridElementComponent gridElement { get { return (GridElementComponent)GetComponent(GameComponentIds.GridElement); } }
        public bool hasGridElement { get { return HasComponent(GameComponentIds.GridElement); } }

        public Entity AddGridElement(Entity newGridEntity, IntVector2 newOrigin, IntVector2 newSize)
        {
            var component = new GridElementComponent();
            component.gridEntity = newGridEntity;
            component.origin = newOrigin;
            component.size = newSize;
            return AddComponent(GameComponentIds.GridElement, component);
        }

        public Entity ReplaceGridElement(Entity newGridEntity, IntVector2 newOrigin, IntVector2 newSize)
        {
            var component = new GridElementComponent();
            component.gridEntity = newGridEntity;
            component.origin = newOrigin;
            component.size = newSize;
            return ReplaceComponent(GameComponentIds.GridElement, component);
        }

        public Entity RemoveGridElement()
        {
            return RemoveComponent(GameComponentIds.GridElement);
        }

        // HarvestAccelerate
        public HarvestAccelerateComponent harvestAccelerate { get { return (HarvestAccelerateComponent)GetComponent(GameComponentIds.HarvestAccelerate); } }
        public bool hasHarvestAccelerate { get { return HasComponent(GameComponentIds.HarvestAccelerate); } }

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

        public Entity RemoveHarvestAccelerate()
        {
            return RemoveComponent(GameComponentIds.HarvestAccelerate);
        }

        // Harvest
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

        // HarvestParticle
        public HarvestParticleComponent harvestParticle { get { return (HarvestParticleComponent)GetComponent(GameComponentIds.HarvestParticle); } }
        public bool hasHarvestParticle { get { return HasComponent(GameComponentIds.HarvestParticle); } }

        public Entity AddHarvestParticle(string newType)
        {
            var component = new HarvestParticleComponent();
            component.type = newType;
            return AddComponent(GameComponentIds.HarvestParticle, component);
        }

        public Entity ReplaceHarvestParticle(string newType)
        {
            var component = new HarvestParticleComponent();
            component.type = newType;
            return ReplaceComponent(GameComponentIds.HarvestParticle, component);
        }

        public Entity RemoveHarvestParticle()
        {
            return RemoveComponent(GameComponentIds.HarvestParticle);
        }

        // InputStatus
        public InputStatusComponent inputStatus { get { return (InputStatusComponent)GetComponent(GameComponentIds.InputStatus); } }
        public bool hasInputStatus { get { return HasComponent(GameComponentIds.InputStatus); } }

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

        public Entity RemoveInputStatus()
        {
            return RemoveComponent(GameComponentIds.InputStatus);
        }

        // Merge
        public MergeComponent merge { get { return (MergeComponent)GetComponent(GameComponentIds.Merge); } }
        public bool hasMerge { get { return HasComponent(GameComponentIds.Merge); } }

        public Entity AddMerge(Entity newOtherEntity)
        {
            var component = new MergeComponent();
            component.otherEntity = newOtherEntity;
            return AddComponent(GameComponentIds.Merge, component);
        }

        public Entity ReplaceMerge(Entity newOtherEntity)
        {
            var component = new MergeComponent();
            component.otherEntity = newOtherEntity;
            return ReplaceComponent(GameComponentIds.Merge, component);
        }

        public Entity RemoveMerge()
        {
            return RemoveComponent(GameComponentIds.Merge);
        }

        // ObjectName
        public ObjectNameComponent objectName { get { return (ObjectNameComponent)GetComponent(GameComponentIds.ObjectName); } }
        public bool hasObjectName { get { return HasComponent(GameComponentIds.ObjectName); } }

        public Entity AddObjectName(string newName)
        {
            var component = new ObjectNameComponent();
            component.name = newName;
            return AddComponent(GameComponentIds.ObjectName, component);
        }

        public Entity ReplaceObjectName(string newName)
        {
            var component = new ObjectNameComponent();
            component.name = newName;
            return ReplaceComponent(GameComponentIds.ObjectName, component);
        }

        public Entity RemoveObjectName()
        {
            return RemoveComponent(GameComponentIds.ObjectName);
        }

        // Particle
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

        // Placement
        public PlacementComponent placement { get { return (PlacementComponent)GetComponent(GameComponentIds.Placement); } }
        public bool hasPlacement { get { return HasComponent(GameComponentIds.Placement); } }

        public Entity AddPlacement(Entity newGridEntity, IntVector2 newPosition)
        {
            var component = new PlacementComponent();
            component.gridEntity = newGridEntity;
            component.position = newPosition;
            return AddComponent(GameComponentIds.Placement, component);
        }

        public Entity ReplacePlacement(Entity newGridEntity, IntVector2 newPosition)
        {
            var component = new PlacementComponent();
            component.gridEntity = newGridEntity;
            component.position = newPosition;
            return ReplaceComponent(GameComponentIds.Placement, component);
        }

        public Entity RemovePlacement()
        {
            return RemoveComponent(GameComponentIds.Placement);
        }

        // Position
        public PositionComponent position { get { return (PositionComponent)GetComponent(GameComponentIds.Position); } }
        public bool hasPosition { get { return HasComponent(GameComponentIds.Position); } }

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

        public Entity RemovePosition()
        {
            return RemoveComponent(GameComponentIds.Position);
        }

        // Prefab
        public PrefabComponent prefab { get { return (PrefabComponent)GetComponent(GameComponentIds.Prefab); } }
        public bool hasPrefab { get { return HasComponent(GameComponentIds.Prefab); } }

        public Entity AddPrefab(string newName)
        {
            var component = new PrefabComponent();
            component.name = newName;
            return AddComponent(GameComponentIds.Prefab, component);
        }

        public Entity ReplacePrefab(string newName)
        {
            var component = new PrefabComponent();
            component.name = newName;
            return ReplaceComponent(GameComponentIds.Prefab, component);
        }

        public Entity RemovePrefab()
        {
            return RemoveComponent(GameComponentIds.Prefab);
        }

        // Scale
        public ScaleComponent scale { get { return (ScaleComponent)GetComponent(GameComponentIds.Scale); } }
        public bool hasScale { get { return HasComponent(GameComponentIds.Scale); } }

        public Entity AddScale(Vector3 newValue)
        {
            var component = new ScaleComponent();
            component.value = newValue;
            return AddComponent(GameComponentIds.Scale, component);
        }

        public Entity ReplaceScale(Vector3 newValue)
        {
            var component = new ScaleComponent();
            component.value = newValue;
            return ReplaceComponent(GameComponentIds.Scale, component);
        }

        public Entity RemoveScale()
        {
            return RemoveComponent(GameComponentIds.Scale);
        }

        // SeedBoost
        public SeedBoostComponent seedBoost { get { return (SeedBoostComponent)GetComponent(GameComponentIds.SeedBoost); } }
        public bool hasSeedBoost { get { return HasComponent(GameComponentIds.SeedBoost); } }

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

        public Entity RemoveSeedBoost()
        {
            return RemoveComponent(GameComponentIds.SeedBoost);
        }

        // Selected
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

        // Tick
        public TickComponent tick { get { return (TickComponent)GetComponent(GameComponentIds.Tick); } }
        public bool hasTick { get { return HasComponent(GameComponentIds.Tick); } }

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

        public Entity RemoveTick()
        {
            return RemoveComponent(GameComponentIds.Tick);
        }

        // Tile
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

        public Entity ReplaceTile(TileData newData, Entity newGridEntity, IntVector2 newPosition)
        {
            var component = new TileComponent();
            component.data = newData;
            component.gridEntity = newGridEntity;
            component.position = newPosition;
            return ReplaceComponent(GameComponentIds.Tile, component);
        }

        public Entity RemoveTile()
        {
            return RemoveComponent(GameComponentIds.Tile);
        }

        // UnidentifiedCrop
        public UnidentifiedCropComponent unidentifiedCrop { get { return (UnidentifiedCropComponent)GetComponent(GameComponentIds.UnidentifiedCrop); } }
        public bool hasUnidentifiedCrop { get { return HasComponent(GameComponentIds.UnidentifiedCrop); } }

        public Entity AddUnidentifiedCrop(UnidentifiedCropData newData, bool newIsVisible)
        {
            var component = new UnidentifiedCropComponent();
            component.data = newData;
            component.isVisible = newIsVisible;
            return AddComponent(GameComponentIds.UnidentifiedCrop, component);
        }

        public Entity ReplaceUnidentifiedCrop(UnidentifiedCropData newData, bool newIsVisible)
        {
            var component = new UnidentifiedCropComponent();
            component.data = newData;
            component.isVisible = newIsVisible;
            return ReplaceComponent(GameComponentIds.UnidentifiedCrop, component);
        }

        public Entity RemoveUnidentifiedCrop()
        {
            return RemoveComponent(GameComponentIds.UnidentifiedCrop);
        }

        // UnidentifiedSeed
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

        // View
        public ViewComponent view { get { return (ViewComponent)GetComponent(GameComponentIds.View); } }
        public bool hasView { get { return HasComponent(GameComponentIds.View); } }

        public Entity AddView(IViewController newController)
        {
            var component = new ViewComponent();
            component.controller = newController;
            return AddComponent(GameComponentIds.View, component);
        }

        public Entity ReplaceView(IViewController newController)
        {
            var component = new ViewComponent();
            component.controller = newController;
            return ReplaceComponent(GameComponentIds.View, component);
        }

        public Entity RemoveView()
        {
            return RemoveComponent(GameComponentIds.View);
        }
    }
}
