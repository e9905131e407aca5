/*
 * Builds the game's Entitas system pipeline and drives it each frame, while adding frame time to
 * the session duration. Awake creates a SaveManager on a new object, and Start builds and
 * initializes the systems and starts the Android store adapter. When the app is paused it saves
 * player and world data and, for some end-game types, sends an end event and marks the session
 * resumable. On resume it fast-forwards crops, buildings, animals and boost timers by the time
 * spent away, scaled by the player's permanent time boost. OnDestroy saves, tears the systems down
 * and resets the game pool.
 */
using System.Collections;
using BrataRen.Framework.Services.AudioService;
using Entitas;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace BrataRen.Farmest{
    public class GameController : MonoBehaviour {       
		
        /// <summary>
        /// Root feature built in Start; Update, OnDestroy and the reactive clear all use it, so
        /// they rely on Start having run first.
        /// </summary>
        Systems _systems;

	    float duration;

        

		//Awake is always called before any Start functions
        void Awake()
        {
            // Awake runs before Start, so saveManager already exists when the systems initialize,
            // and OnDestroy can save through it.
            GameObject saveManagerObject = new GameObject("SaveManager");
            saveManager = saveManagerObject.AddComponent<SaveManager>();
        }

        public SaveManager saveManager { get; private set; }
			
        // Use this for initialization
        void Start () {
			Pools pools = Pools.sharedInstance;
			// The systems must be built and initialized before the first Update calls Execute on
			// them.
			_systems = createSystems(pools);
		    _systems.Initialize();
    		
			((BrataRen.Framework.Services.StoreSystem.AndroidStoreAdapter)GameServices.GetStore()).Init();
        }
			
		/// <summary>
		/// Systems run in the order they are added here, so tick increment runs first in each
		/// Execute and DestroyEntitySystem runs after every other system.
		/// </summary>
		Systems createSystems(Pools pools) {
			var feature = new Feature("Systems");
		    feature.Add(pools.game.CreateSystem(new IncrementTickSystem()));
		    feature.Add(pools.game.CreateSystem(new InitializeGameSystem()));
		    feature.Add(pools.game.CreateSystem(new ViewSystem(transform)));

		    feature.Add(pools.game.CreateSystem(new AddObjectNameSystem()));

            feature.Add(pools.game.CreateSystem(new SelectionSystem()));

            feature.Add(pools.game.CreateSystem(new MergeHighlightSystem()));
            feature.Add(pools.game.CreateSystem(new PositionSystem()));
            feature.Add(pools.game.CreateSystem(new ScaleSystem()));
            feature.Add(pools.game.CreateSystem(new AngleSystem()));
            feature.Add(pools.game.CreateSystem(new PlacementSystem()));
            feature.Add(pools.game.CreateSystem(new MergeSystem()));

            feature.Add(pools.game.CreateSystem(new CropSystem()));
		    feature.Add(pools.game.CreateSystem(new BuildingSystem()));
			feature.Add(pools.game.CreateSystem(new AnimalSystem()));

			feature.Add(pools.game.CreateSystem(new HarvestAccelerateSystem()));
			feature.Add(pools.game.CreateSystem(new SeedBoostSystem()));

			feature.Add(pools.game.CreateSystem(new HarvestSystem()));
			feature.Add(pools.game.CreateSystem(new ComposterSystem()));
            feature.Add(pools.game.CreateSystem(new HarvestParticleSystem()));
            feature.Add(pools.game.CreateSystem(new ParticleDestroySystem()));


     		feature.Add(pools.game.CreateSystem(new FlyingSeedSystem()));
		    
            feature.Add(pools.game.CreateSystem(new DailyChallengeSystem()));

            feature.Add(pools.game.CreateSystem(new DestroyEntitySystem()));

            return feature;
		}
					
        // Update is called once per frame
        void Update () {
		    float deltaTime = Time.deltaTime;
		    SessionUtils.IncreaseDuration(deltaTime);
			// Execute runs every system for this frame, and Cleanup runs after it so cleanup work
			// sees the frame's results.
			_systems.Execute();
		    _systems.Cleanup();
        }


        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                if (SessionUtils.sessionData != null)
                {
                    PlayerUtils.Save();
                    WorldUtils.Save();
                   
                }

                // Only the "endg" and "rewarded" types send the end event and set
                // canResumeFromBackground here.
                if (SessionUtils.sessionData != null && (SessionUtils.sessionData.endGameType.Equals("endg") || SessionUtils.sessionData.endGameType.Equals("rewarded")))
                {
                    AnalyticsUtils.SendEndEvent(SessionUtils.sessionData.endGameType);
                    SessionUtils.sessionData.canResumeFromBackground = true;
                }
            }
            else
            {
                // Without the resumable flag, returning from background does no time catch-up and
                // starts no new session data.
                if (SessionUtils.sessionData != null && SessionUtils.sessionData.canResumeFromBackground)
                {
                    if (SessionUtils.sessionData.endGameType.Equals("endg"))
                    {
                        // For a finished game, the persisted game index is advanced by one and the
                        // ad manager is told a new session began.
                        int gameIndex = GameServices.GetDB().GetInt("game_index", 0);
                        gameIndex++;
                        GameServices.GetDB().SetInt("game_index", gameIndex, true);
                        GameServices.GetAdManager().OnNewSession();
                    }

                    // The start analytics event is sent one frame later rather than inside the
                    // pause callback.
                    StartCoroutine(SendEventsAfterOneFrame(SessionUtils.sessionData.endGameType));

                    // Wall-clock seconds since the world was saved, multiplied by the boost; for
                    // example, 100 s away with a boost of 1.5 gives 150 extra seconds.
                    float extraSeconds = (float) (System.DateTime.Now - PlayerUtils.game.world.savedTime).TotalSeconds;
                    extraSeconds *= PlayerUtils.game.player.permanentTimeBoost;

                    // Only entities that also have a View are caught up, because the crop catch-up
                    // refreshes each one through its view controller.
                    var cropCache = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Crop, GameMatcher.View)).GetEntities();
                    var buildingCache = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Building, GameMatcher.View)).GetEntities();
                    var animalCache = Pools.sharedInstance.game.GetGroup(Matcher.AllOf(GameMatcher.Animal, GameMatcher.View)).GetEntities();

                    Debug.Log("Game continue with: " + extraSeconds + " extra seconds (Time Boost: " + PlayerUtils.game.player.permanentTimeBoost + ")");

                    foreach (Entity entity in cropCache)
                    {
                        AddTimeForCrops(entity, extraSeconds);
                    }

                    foreach (Entity entity in buildingCache)
                    {
                        BuildingUtils.AddTimeForBuildings(entity, extraSeconds);
                    }

                    foreach (Entity entity in animalCache)
                    {
                        AnimalUtils.AddTimeForAnimals(entity, extraSeconds);
                    }

                    if (Pools.sharedInstance.game.hasHarvestAccelerate)
                    {
                        // Active boost timers lose the same boosted time; nothing here stops the
                        // result from going below zero.
                        Pools.sharedInstance.game.ReplaceHarvestAccelerate(Pools.sharedInstance.game.harvestAccelerate.timer - extraSeconds);
                    }

                    if (Pools.sharedInstance.game.hasSeedBoost)
                    {
                        Pools.sharedInstance.game.ReplaceSeedBoost(Pools.sharedInstance.game.seedBoost.timer - extraSeconds);
                    }
                    

                    if (ConfigUtils.config.tutorials[4].isCompleted)
                    {
                        UiUtils.UpdateContext();
                    }

                    // Fresh session data is created only after the catch-up has used the old data.
                    SessionUtils.InitSessionData();
                }
            }
        }

        /// <summary>
        /// Waits one frame and then maps the end type to a start event; any other end type sends
        /// nothing.
        /// </summary>
        IEnumerator SendEventsAfterOneFrame(string endGameType)
        {
            yield return null;

            if (endGameType.Equals("endg"))
            {
                AnalyticsUtils.SendStartEvent("newg");
            }
            else if (endGameType.Equals("rewarded"))
            {
                AnalyticsUtils.SendStartEvent("from_rewarded");
            }
            else if (endGameType.Equals("interstitial"))
            {
                AnalyticsUtils.SendStartEvent("from_interstitial");
            }
        }

        /// <summary>
        /// Level is 1-based, so the config arrays are indexed with level-1. Example: level 2, yield
        /// 3, interval 10, capacity 12, timer 4, fruit 2, timeDiff 27: timer becomes 21, new fruit
        /// is 3+2*3=9, fruit is clamped to 11, and the timer keeps 21%10=1.
        /// </summary>
        void AddTimeForCrops(Entity entity, float timeDiff)
        {
            string cropId = entity.crop.data.id;
            int level = entity.crop.data.level-1;

            int yield = CropUtils.GetCropConfig(cropId).yield[level];
            int yieldInterval = CropUtils.GetCropConfig(cropId).yieldInterval[level];
            int capacity = CropUtils.GetCropConfig(cropId).capacity[level];

            // Growth happens only when the total is strictly past the interval; reaching it
            // exactly just adds to the timer.
            if (entity.crop.data.timer+timeDiff > yieldInterval)
            {
                if (entity.crop.data.level == 1)
                {
                    // A level-1 crop grows one level, or two with a seed boost, and fills to that
                    // level's capacity; any time left over is dropped.
                    entity.crop.data.level += entity.crop.data.hasSeedBoost ? 2 : 1;
                    entity.crop.data.timer = 0;
                    capacity = CropUtils.GetCropConfig(cropId).capacity[entity.crop.data.level-1];
                    entity.crop.data.fruitAmount = capacity;
                    
                }
                else
                {
                    float timer = entity.crop.data.timer + timeDiff - yieldInterval;
                    int newFruitAmount = yield + (int) (timer/yieldInterval)*yield;
                    entity.crop.data.fruitAmount = Mathf.Clamp(entity.crop.data.fruitAmount + newFruitAmount, 0, capacity);

                    if (entity.crop.data.fruitAmount == capacity)
                    {
                        // At capacity the timer is reset, so time spent full does not carry over.
                        entity.crop.data.timer = 0;
                    }
                    else
                    {
                        entity.crop.data.timer = timer % yieldInterval;
                    }    
                }
                
            }
            else
            {
                entity.crop.data.timer += timeDiff;
            }
            // Refreshes the crop's visual after any change to its data.
            entity.view.controller.gameObject.GetComponent<CropViewController>().UpdateVisual();
        }

        void OnDestroy()
        {
            // Saves before the pool is torn down and reset, while entity data still exists.
            saveManager.Save();
            _systems.TearDown ();
            LeanTween.cancelAll(true);
            _systems.ClearReactiveSystems();
            Pools.sharedInstance.game.ClearComponentPools();
            Pools.sharedInstance.game.Reset();
        }
    }
}
