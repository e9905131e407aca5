// What Entitas' code generator (0.35) would write for the Game pool: the matchers that the game uses.
using Entitas;

public partial class GameMatcher
{
    /// <summary>
    /// Holds the Angle matcher once it is built; null means nothing has read Angle yet.
    /// </summary>
    static IMatcher _matcherAngle;

    /// <summary>
    /// Matches any entity that has the Angle component, whatever else it carries, because AllOf
    /// over one index requires only that index.
    /// </summary>
    public static IMatcher Angle
    {
        get
        {
            // Builds the matcher on the first read only, so every later read returns the same
            // instance instead of a new matcher.
            if (_matcherAngle == null)
            {
                // GameComponentIds.Angle is the component's index in the Game pool, which is the
                // index Matcher.AllOf stores.
                _matcherAngle = Matcher.AllOf(GameComponentIds.Angle);
            }
            // Returns the cached instance on every call after the first.
            return _matcherAngle;
        }
    }

    static IMatcher _matcherAnimal;

    /// <summary>
    /// Animal matcher, built on first read and kept in _matcherAnimal from then on.
    /// </summary>
    public static IMatcher Animal
    {
        get
        {
            if (_matcherAnimal == null)
            {
                _matcherAnimal = Matcher.AllOf(GameComponentIds.Animal);
            }
            return _matcherAnimal;
        }
    }

    static IMatcher _matcherBuilding;

    /// <summary>
    /// Building matcher; the null check means its AllOf call runs once per process.
    /// </summary>
    public static IMatcher Building
    {
        get
        {
            if (_matcherBuilding == null)
            {
                _matcherBuilding = Matcher.AllOf(GameComponentIds.Building);
            }
            return _matcherBuilding;
        }
    }

    static IMatcher _matcherCompost;

    /// <summary>
    /// Compost matcher: accepts each entity holding Compost, built lazily and kept.
    /// </summary>
    public static IMatcher Compost
    {
        get
        {
            if (_matcherCompost == null)
            {
                _matcherCompost = Matcher.AllOf(GameComponentIds.Compost);
            }
            return _matcherCompost;
        }
    }

    static IMatcher _matcherCrop;

    /// <summary>
    /// Crop matcher, cached after its first read like the rest of this class.
    /// </summary>
    public static IMatcher Crop
    {
        get
        {
            if (_matcherCrop == null)
            {
                _matcherCrop = Matcher.AllOf(GameComponentIds.Crop);
            }
            return _matcherCrop;
        }
    }

    static IMatcher _matcherDecoration;

    /// <summary>
    /// Decoration matcher; handing out one instance lets callers reuse it without building another.
    /// </summary>
    public static IMatcher Decoration
    {
        get
        {
            if (_matcherDecoration == null)
            {
                _matcherDecoration = Matcher.AllOf(GameComponentIds.Decoration);
            }
            return _matcherDecoration;
        }
    }

    static IMatcher _matcherDestroy;

    /// <summary>
    /// Destroy matcher, created lazily; an entity matches as long as Destroy is present.
    /// </summary>
    public static IMatcher Destroy
    {
        get
        {
            if (_matcherDestroy == null)
            {
                _matcherDestroy = Matcher.AllOf(GameComponentIds.Destroy);
            }
            return _matcherDestroy;
        }
    }

    static IMatcher _matcherFlyingSeed;

    /// <summary>
    /// FlyingSeed matcher, created on first access and reused.
    /// </summary>
    public static IMatcher FlyingSeed
    {
        get
        {
            if (_matcherFlyingSeed == null)
            {
                _matcherFlyingSeed = Matcher.AllOf(GameComponentIds.FlyingSeed);
            }
            return _matcherFlyingSeed;
        }
    }

    static IMatcher _matcherGrid;

    /// <summary>
    /// Grid matcher; Pool.gridEntity asks for this group on every read to find the one grid entity.
    /// </summary>
    public static IMatcher Grid
    {
        get
        {
            if (_matcherGrid == null)
            {
                _matcherGrid = Matcher.AllOf(GameComponentIds.Grid);
            }
            return _matcherGrid;
        }
    }

    static IMatcher _matcherHarvestAccelerate;

    /// <summary>
    /// HarvestAccelerate matcher, read by the pool's harvestAccelerateEntity to find its single
    /// holder.
    /// </summary>
    public static IMatcher HarvestAccelerate
    {
        get
        {
            if (_matcherHarvestAccelerate == null)
            {
                _matcherHarvestAccelerate = Matcher.AllOf(GameComponentIds.HarvestAccelerate);
            }
            return _matcherHarvestAccelerate;
        }
    }

    static IMatcher _matcherHarvest;

    /// <summary>
    /// Harvest matcher; its index is separate from HarvestAccelerate, so each matcher accepts only
    /// its own component.
    /// </summary>
    public static IMatcher Harvest
    {
        get
        {
            if (_matcherHarvest == null)
            {
                _matcherHarvest = Matcher.AllOf(GameComponentIds.Harvest);
            }
            return _matcherHarvest;
        }
    }

    static IMatcher _matcherHarvestParticle;

    /// <summary>
    /// HarvestParticle matcher, built lazily and cached.
    /// </summary>
    public static IMatcher HarvestParticle
    {
        get
        {
            if (_matcherHarvestParticle == null)
            {
                _matcherHarvestParticle = Matcher.AllOf(GameComponentIds.HarvestParticle);
            }
            return _matcherHarvestParticle;
        }
    }

    static IMatcher _matcherInputStatus;

    /// <summary>
    /// InputStatus matcher, used by the pool's inputStatusEntity lookup.
    /// </summary>
    public static IMatcher InputStatus
    {
        get
        {
            if (_matcherInputStatus == null)
            {
                _matcherInputStatus = Matcher.AllOf(GameComponentIds.InputStatus);
            }
            return _matcherInputStatus;
        }
    }

    static IMatcher _matcherMerge;

    /// <summary>
    /// Merge matcher, built once on first read.
    /// </summary>
    public static IMatcher Merge
    {
        get
        {
            if (_matcherMerge == null)
            {
                _matcherMerge = Matcher.AllOf(GameComponentIds.Merge);
            }
            return _matcherMerge;
        }
    }

    static IMatcher _matcherObjectName;

    /// <summary>
    /// ObjectName matcher, cached like the others.
    /// </summary>
    public static IMatcher ObjectName
    {
        get
        {
            if (_matcherObjectName == null)
            {
                _matcherObjectName = Matcher.AllOf(GameComponentIds.ObjectName);
            }
            return _matcherObjectName;
        }
    }

    static IMatcher _matcherParticle;

    /// <summary>
    /// Particle matcher; distinct from HarvestParticle, which has its own index.
    /// </summary>
    public static IMatcher Particle
    {
        get
        {
            if (_matcherParticle == null)
            {
                _matcherParticle = Matcher.AllOf(GameComponentIds.Particle);
            }
            return _matcherParticle;
        }
    }

    static IMatcher _matcherPlacement;

    /// <summary>
    /// Placement matcher, created on first access.
    /// </summary>
    public static IMatcher Placement
    {
        get
        {
            if (_matcherPlacement == null)
            {
                _matcherPlacement = Matcher.AllOf(GameComponentIds.Placement);
            }
            return _matcherPlacement;
        }
    }

    static IMatcher _matcherPosition;

    /// <summary>
    /// Position matcher; AnimalUtils gives each animal entity a Position, so those entities match
    /// it.
    /// </summary>
    public static IMatcher Position
    {
        get
        {
            if (_matcherPosition == null)
            {
                _matcherPosition = Matcher.AllOf(GameComponentIds.Position);
            }
            return _matcherPosition;
        }
    }

    static IMatcher _matcherPrefab;

    /// <summary>
    /// Prefab matcher; animal entities get the prefab "Animal" and so match as well.
    /// </summary>
    public static IMatcher Prefab
    {
        get
        {
            if (_matcherPrefab == null)
            {
                _matcherPrefab = Matcher.AllOf(GameComponentIds.Prefab);
            }
            return _matcherPrefab;
        }
    }

    static IMatcher _matcherScale;

    /// <summary>
    /// Scale matcher, built lazily and reused.
    /// </summary>
    public static IMatcher Scale
    {
        get
        {
            if (_matcherScale == null)
            {
                _matcherScale = Matcher.AllOf(GameComponentIds.Scale);
            }
            return _matcherScale;
        }
    }

    static IMatcher _matcherSeedBoost;

    /// <summary>
    /// SeedBoost matcher, looked up by the pool's seedBoostEntity.
    /// </summary>
    public static IMatcher SeedBoost
    {
        get
        {
            if (_matcherSeedBoost == null)
            {
                _matcherSeedBoost = Matcher.AllOf(GameComponentIds.SeedBoost);
            }
            return _matcherSeedBoost;
        }
    }

    static IMatcher _matcherSelected;

    /// <summary>
    /// Selected matcher, built once.
    /// </summary>
    public static IMatcher Selected
    {
        get
        {
            if (_matcherSelected == null)
            {
                _matcherSelected = Matcher.AllOf(GameComponentIds.Selected);
            }
            return _matcherSelected;
        }
    }

    static IMatcher _matcherTick;

    /// <summary>
    /// Tick matcher, which the pool's tickEntity uses to find the single tick holder.
    /// </summary>
    public static IMatcher Tick
    {
        get
        {
            if (_matcherTick == null)
            {
                _matcherTick = Matcher.AllOf(GameComponentIds.Tick);
            }
            return _matcherTick;
        }
    }

    static IMatcher _matcherTile;

    /// <summary>
    /// Tile matcher, cached after its first use.
    /// </summary>
    public static IMatcher Tile
    {
        get
        {
            if (_matcherTile == null)
            {
                _matcherTile = Matcher.AllOf(GameComponentIds.Tile);
            }
            return _matcherTile;
        }
    }

    static IMatcher _matcherUnidentifiedCrop;

    /// <summary>
    /// UnidentifiedCrop matcher, created lazily.
    /// </summary>
    public static IMatcher UnidentifiedCrop
    {
        get
        {
            if (_matcherUnidentifiedCrop == null)
            {
                _matcherUnidentifiedCrop = Matcher.AllOf(GameComponentIds.UnidentifiedCrop);
            }
            return _matcherUnidentifiedCrop;
        }
    }

    static IMatcher _matcherView;

    /// <summary>
    /// View matcher; AnimalUtils reads e.view on animal entities, which match once they have a
    /// View.
    /// </summary>
    public static IMatcher View
    {
        get
        {
            if (_matcherView == null)
            {
                _matcherView = Matcher.AllOf(GameComponentIds.View);
            }
            return _matcherView;
        }
    }
}
