/*
 * Bootstraps the game scene. Awake configures the device, stores the static instance, listens for
 * consent changes and starts GameServices with InitialCall as its callback. InitialCall prepares
 * pools and tweening, then StartGame builds the config and game contexts, initializes ads and
 * analytics, and starts two coroutines. One frame later Play instantiates the game module, opens
 * the in-game menu and creates the tutorial controller, which Update then ticks every frame.
 * GameOver and BackToTheMenu both destroy the instantiated module and return to the main menu.
 */
using UnityEngine;
using System;
using System.Linq;
using Entitas;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Model;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.DataPolicy;
using Suru.Analytics.Enums;
using Suru.Analytics.Events;
using UnityEngine.Assertions;

namespace BrataRen.Farmest
{
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Read by OrderBalance to force the 10-second order cooldown.
        /// </summary>
        public static bool DEBUG_MODE = false;
        
        /// <summary>
        /// Set in Awake; GetInstance returns null before that. OrderBalance reaches menuManager
        /// through it.
        /// </summary>
        private static Main instance = null;

        public Main() {}

        private readonly GDPRManager gdprManager = new GDPRManager();
        
        /// <summary>
        /// Stays null until Play runs, which is why Update checks it before ticking.
        /// </summary>
        public static TutorialController tutorialController { get; private set; }
        
        public GameObject inputDisabler;
        public MenuSystem.MenuManager menuManager;
        
        /// <summary>
        /// The instantiated GameModule, created in Play. GetSaveManager and SetInputDisabler need
        /// Play to have run first.
        /// </summary>
        private GameObject game;
        private Entitas.Systems _systems;

        public static Main GetInstance()
        {
            return Main.instance;
        }

        private void Awake()
        {
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            // Unity then reports only one touch at a time.
            Input.multiTouchEnabled = false;
            
            // Assigned before services start, so code reached from InitialCall onward can use
            // GetInstance.
            instance = this;

            EventDispatcher.AddEventListener("gdpr-consent-change", GdprConsentChanged);
            
            ContextInitializer.Initialize();
            // The rest of startup runs only from this callback.
            GameServices.Initialize(InitialCall);
        }

        private void InitialCall()
        {
            Pools pools = Pools.sharedInstance;
            
            pools.SetAllPools();

            initializeObjectPool();
            
            // Sets LeanTween's capacity for simultaneous tweens.
            LeanTween.init(2000);

            StartGame();
        }

        public SaveManager GetSaveManager()
        {
            return game.GetComponent<GameController>().saveManager;
        }

        private void StartGame()
        {
            // The stored variant string is passed to ConfigFactory, so the config depends on it.
            string abtest = GameServices.GetDB().GetString("data_ab", string.Empty);
            
            // Play later reads config_data back from config_context under these same names.
            ContextBuilder.Create()
                .BeginContext("config_context")
                    .PutData("config_data", ConfigFactory.Create(abtest))
                .EndContext();
            
            ContextBuilder.Create()
                .BeginContext("game_context")
                .PutData("game_data", GameFactory.Create())
                .EndContext();

            GameServices.GetAdManager().Initialize();

            // On a first run there are no metrics yet, so they are created with the session start
            // set to now.
            if (PlayerUtils.game.player.metrics == null)
            {
                PlayerUtils.game.player.metrics = new InnerMetrics();
                PlayerUtils.game.player.metrics.FirstSession = DateTime.Now;
            }

            AdjustEvents.OnLaunch();

            AnalyticsUtils.InitializeConstantEvents();

            UiUtils.UpdateContext();
            
            StartCoroutine(PlayAfterOneFrame());
            StartCoroutine(loadAdsCoroutine(60));

            Camera.main.backgroundColor = new Color(0.4140625f, 0.73828125f, 0.875f);

            PlayerUtils.MigratePermanentHarvestBoost();
        }

        /// <summary>
        /// Re-prepares an interstitial and a rewarded video every waitTime seconds (60 from
        /// StartGame). The loop never exits on its own and ends only when Unity stops the coroutine
        /// with this component.
        /// </summary>
        private System.Collections.IEnumerator loadAdsCoroutine(float waitTime)
        {
            bool forever = true;
            while (forever)
            {
                GameServices.GetAdManager().PrepareInterstitial();
                GameServices.GetAdManager().PrepareRewardedVideo();
                yield return new WaitForSeconds(waitTime);
            }
        }
        
        private System.Collections.IEnumerator PlayAfterOneFrame()
        {
            yield return null;
            //this is called in the next frame, after context is ready and systems are ready, its very important as systems may react to the contexts and systems will react to it in the next step
            ConfigUtils.InitTutorialData();
            GameServices.GetAudioService().PlayMusic(1, 1);
            Play();
        }
        
        private void Play()
        {
            // Loads the game module prefab by its Resources path.
            GameObject prefab = Resources.Load<GameObject>("Modules/GameModule");
            game = Instantiate(prefab);
            
            menuManager.PresentMenu(MenuSystem.MenuType.InGame);
            
            ConfigData config = (ConfigData)Context.GetInstance().GetData("config_context", "config_data");
            // Only tutorials whose type is "game" are handed to the controller.
            tutorialController = new TutorialController(config.tutorials.Where(t => t.type.Equals("game")).ToArray());
            tutorialController.isEnabled = true;
            
            // Fires the tomato trigger in two cases: tutorial data exists, Order1 is not yet done
            // and tomato has been discovered past level 2; or tutorial 3 is completed while
            // tutorial 4 is not.
            if ((PlayerUtils.game.player.tutorialData != null && !PlayerUtils.game.player.tutorialData["Order1"] &&
            CropUtils.GetDiscoveredLevel("tomato") > 2) || (ConfigUtils.config.tutorials[3].isCompleted && !ConfigUtils.config.tutorials[4].isCompleted))
            {
                TutorialController.context.AddTrigger("discovered_level2_tomato");
            }
            
            // With tutorial 4 done the banner shows at once. Otherwise showing it waits for the
            // Plant1 step through the handler below.
            if (ConfigUtils.config.tutorials[4].isCompleted)
            {
                GameServices.GetAdManager().ShowBanner();
            }
            else
            {
                tutorialController.OnStepComplete += TutorialController_OnStepComplete;
            }
        }

        /// <summary>
        /// Handles tutorial step completion: only the Plant1 step shows the banner and reports
        /// tutorial completion.
        /// </summary>
        private void TutorialController_OnStepComplete(string stepId)
        {
            if (stepId.Equals("Plant1")){
                GameServices.GetAdManager().ShowBanner();
                AdjustEvents.OnTutorialComplete();
            }
        }

        private void Update()
        {
            if (tutorialController != null)
            {
                tutorialController.Update(Time.deltaTime);
            }
        }
        
        /// <summary>
        /// Behaves the same as BackToTheMenu.
        /// </summary>
        public void GameOver()
        {
            destroyGame();
            menuManager.PresentMenu(MenuSystem.MenuType.Main);
        }

        public void BackToTheMenu()
        {
            destroyGame();
            menuManager.PresentMenu(MenuSystem.MenuType.Main);
        }

        private void destroyGame()
        {
            Destroy(game);
        }

        /// <summary>
        /// Runs in InitialCall after SetAllPools and before StartGame, so the pool is registered
        /// before the game module is instantiated.
        /// </summary>
        private void initializeObjectPool()
        {
            ObjectPool.GetInstance().Init(transform);
            ObjectPool.GetInstance().RegisterObject("Tile", "Tile", 5);
            ObjectPool.GetInstance().RegisterObject("Grid", "Grid", 5);
            ObjectPool.GetInstance().RegisterObject("Bakery", "bakery", 5);
            ObjectPool.GetInstance().RegisterObject("Juicery", "juicery", 5);
            ObjectPool.GetInstance().RegisterObject("Crop", "Crop", 25);
            ObjectPool.GetInstance().RegisterObject("UnidentifiedCrop", "UnidentifiedCrop", 5);
            ObjectPool.GetInstance().RegisterObject("Building", "Building", 2);
            ObjectPool.GetInstance().RegisterObject("Decoration", "Decoration", 3);
            ObjectPool.GetInstance().RegisterObject("Composter", "Composter", 1);
            ObjectPool.GetInstance().RegisterObject("Particles/MergeFX", "Merge", 2);
            ObjectPool.GetInstance().RegisterObject("Particles/HarvestFX", "HarvestFx", 10);
            ObjectPool.GetInstance().RegisterObject("Particles/x2FX", "x2FX", 3);
            ObjectPool.GetInstance().RegisterObject("Particles/x4FX", "x4FX", 3);
            ObjectPool.GetInstance().RegisterObject("Fruit", "Fruit", 10);
            ObjectPool.GetInstance().RegisterObject("FlyingSeed", "FlyingSeed", 5);
            ObjectPool.GetInstance().RegisterObject("Coin", "Coin", 10);
            ObjectPool.GetInstance().RegisterObject("Animal", "Animal", 10);
            
            ObjectPool.GetInstance().RegisterObject("Chicken1", "chicken1", 1);
            ObjectPool.GetInstance().RegisterObject("Chicken2", "chicken2", 2);
            ObjectPool.GetInstance().RegisterObject("Chicken3", "chicken3", 3);
            ObjectPool.GetInstance().RegisterObject("Chicken4", "chicken4", 4);
            ObjectPool.GetInstance().RegisterObject("Chicken5", "chicken5", 5);

            ObjectPool.GetInstance().RegisterObject("Cow1", "cow1", 1);
            ObjectPool.GetInstance().RegisterObject("Cow2", "cow2", 2);
            ObjectPool.GetInstance().RegisterObject("Cow3", "cow3", 3);
            ObjectPool.GetInstance().RegisterObject("Cow4", "cow4", 4);
            ObjectPool.GetInstance().RegisterObject("Cow5", "cow5", 5);

            ObjectPool.GetInstance().RegisterObject("HarvestIndicator", "harvestIndicator", 1);
        }

        /// <summary>
        /// Turns the input-blocking overlay on or off and sets grid dragging, when present, to the
        /// opposite state.
        /// </summary>
        public void SetInputDisabler(bool val)
        {
            inputDisabler.gameObject.SetActive(val);
            if (game.GetComponent<InputController>().gridDraggingController != null)
            {
                game.GetComponent<InputController>().gridDraggingController.SetActive(!val);
            }
        }
        
        /// <summary>
        /// Ignores events without the status key. ACCEPT grants consent, DENY revokes it, and any
        /// other status leaves consent unchanged.
        /// </summary>
        private void GdprConsentChanged(string i_eventtype, System.Collections.Generic.Dictionary<string, object> i_eventpayload)
        {
            if(!i_eventpayload.ContainsKey("gdpr-consent-change-payload-concent-status"))
            {
                return;
            }
            var status = (ConsentStatus)i_eventpayload["gdpr-consent-change-payload-concent-status"];
            Debug.Log("Consent Status Changed To : "+status);
            if(status == ConsentStatus.ACCEPT)
            {
                gdprManager.GrantConsent();
            }
            else if(status == ConsentStatus.DENY)
            {
                gdprManager.RevokeConsent();
            }
        }

    }
}
