/*
 * Pushes game state into the "ui" data-binding context as string-keyed values, so that bound
 * menus, lists and panels show it. Lists are written in two steps: first a comma-joined string of
 * item key prefixes goes under the list's content key, then each item's fields go under
 * "prefix.N.field". The info panels for crops, animals, decorations and buildings each keep the
 * selected entity in a static field. Their Enable method stores that entity, fills the panel and
 * presents the menu; their Update methods reread the stored entity and write nothing while it is
 * null. Refreshes run through static methods with no instance state, apart from those selections,
 * the current tabs, activeOrder and two tween GameObjects that are looked up by name.
 * UpdateContext refreshes most of the shared widgets in one pass.
 */
namespace BrataRen.Farmest
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DataBinding.Common;
	using DataBinding.Core;
	using Framework.Context;
	using Framework.Services.StoreSystem;
	using UnityEngine;
	using UnityEngine.UI;
	using Entitas = global::Entitas;

	public static class UiUtils
	{
		/// <summary>
		/// Starts as null, which GetCurrentCatalogueTab reports as "none"; it is set only by
		/// SetCurrentCatalogueTab, which UpdateCatalogueItems calls.
		/// </summary>
		private static string currentCatalogueTab = null;
		/// <summary>
		/// Half-transparent black tint given to the images of locked shop items, locked catalogue
		/// items and undiscovered crop levels.
		/// </summary>
		private static Color lockedImageColor = new Color(0f, 0f, 0f, 0.5f);

		/// <summary>
		/// The order whose tooltip is open. UpdateOrders sets or clears it, and compares each row
		/// against it to pick the "notReadyActive" state.
		/// </summary>
		public static OrderData activeOrder;

		/// <summary>
		/// Nothing is cached: each read goes back to the Context singleton and casts the stored
		/// "game_data" object, so callers always see whatever object is stored there now.
		/// </summary>
		public static GameData game
		{
			get
			{
                BrataRen.Framework.Context.Context playerContext = BrataRen.Framework.Context.Context.GetInstance();
                return (GameData)playerContext.GetData("game_context", "game_data");
            }
        }

		/// <summary>
		/// Every SetValue and GetValue in this class goes through this context, which is looked up
		/// by the "ui" key on each access.
		/// </summary>
		public static BrataRen.DataBinding.Core.Context uiContext
		{
			get{ return ContextManager.Inst["ui"]; } 
		}

		// SHOP

		public static class Shop
		{
			/// <summary>
			/// Content key of the shop list. Its value is the comma-joined item prefixes built from
			/// SHOP_ITEM_KEY, for example "shop.popup.list.item.0,shop.popup.list.item.1".
			/// </summary>
			private const string SHOP_CONTENT_KEY = "shop.popup.list.content";
			private const string SHOP_ITEM_KEY = "shop.popup.list.item.{0}";

			/// <summary>
			/// Handlers receive the tab id that was passed to UpdateTabs.
			/// </summary>
			public delegate void OnTabChangedDelegate(string tabId);
			public static event OnTabChangedDelegate OnTabChanged;

			/// <summary>
			/// Kept apart from currentCatalogueTab. Only SetCurrentTab writes it, and
			/// UpdateShopList calls SetCurrentTab.
			/// </summary>
			private static string currentTab = null;

			public static void SetCurrentTab(string type)
			{
				currentTab = type;
			}

			/// <summary>
			/// Only raises OnTabChanged and leaves currentTab alone. The null check skips the raise
			/// when nothing is subscribed.
			/// </summary>
			public static void UpdateTabs(string type)
			{
				if (OnTabChanged != null)
				{
					OnTabChanged(type);
				}
			}

			/// <summary>
			/// Returns "none" until a tab has been set.
			/// </summary>
			public static string GetCurrentTab()
			{
				return currentTab == null ? "none" : currentTab;
			}

			/// <summary>
			/// Stores the tab before rebuilding the list. A type other than "building",
			/// "decoration" or "animal" only stores the tab and leaves the list as it was. A null
			/// type throws at type.Equals.
			/// </summary>
			public static void UpdateShopList(string type)
			{
				SetCurrentTab(type);

				if (type.Equals("building"))
				{
					UpdateBuildingList();
				}
				else if (type.Equals("decoration"))
				{
					UpdateDecorationList();
				}
				else if (type.Equals("animal"))
				{
					UpdateAnimalList();
				}
			}

			/// <summary>
			/// Rebuilds the shop list from the building config. One prefix is made per entry,
			/// numbered 0..Count-1; with 3 buildings the content becomes
			/// "shop.popup.list.item.0,shop.popup.list.item.1,shop.popup.list.item.2". An empty
			/// config returns before anything is written, so the previous list stays visible.
			/// </summary>
			private static void UpdateBuildingList()
			{
				var buildings = ConfigUtils.config.buildings;

				List<string> refStrings = new List<string>();
				for (int i = 0; i < buildings.Count; i++)
				{
					refStrings.Add(string.Format(SHOP_ITEM_KEY, i));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				// The content string is written before the item fields. The fields loop numbers
				// entries in the dictionary's enumeration order, so prefix N matches the Nth
				// entry.
				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue(SHOP_CONTENT_KEY, refString);

				//iterate
				int count = 0;
				foreach (var kvp in buildings)
				{
					// Shop entries always show the level 1 sprite of the building.
					Sprite currentImage = BuildingVisualFactory.Instance.GetBuildingSprite(kvp.Key, 1);

					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.id", count), kvp.Key);
					// For buildings the display name is the config key itself. The decoration and
					// animal lists use the config's name field instead.
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.name", count), kvp.Key);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image", count), currentImage);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.type", count), "building");

					// Each branch writes only its own keys. Keys written by the other branch on an
					// earlier refresh (desc and unlockLevel, or price) stay in the context.
					if (BuildingUtils.IsBuildingUnlocked(kvp.Key) == true)
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.price", count), BuildingUtils.GetBuildingConfig(kvp.Key).purchaseCost);
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "unlocked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), Color.white);
					}
					else
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.desc", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), lockedImageColor);
						// The unlockLevel shown comes from the dictionary entry. The unlocked
						// branch reads its price through BuildingUtils.GetBuildingConfig.
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.unlockLevel", count), kvp.Value.unlockLevel);
					}

					count++;
				}
			}

			/// <summary>
			/// Same two-step list build as UpdateBuildingList, driven by the decoration config. It
			/// also returns early, without writing, when the config is empty.
			/// </summary>
			private static void UpdateDecorationList()
			{
				var decoration = ConfigUtils.config.decoration;

				List<string> refStrings = new List<string>();
				for (int i = 0; i < decoration.Count; i++)
				{
					refStrings.Add(string.Format(SHOP_ITEM_KEY, i));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue(SHOP_CONTENT_KEY, refString);

				//iterate
				int count = 0;
				foreach (var kvp in decoration)
				{
					// Decoration sprites are looked up by id alone, with no level.
					Sprite currentImage = DecorationVisualFactory.Instance.GetDecorationSprite(kvp.Key);

					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.id", count), kvp.Key);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.name", count), kvp.Value.name);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image", count), currentImage);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.type", count), "decoration");

					if (DecorationUtils.IsDecorationUnlocked(kvp.Key) == true)
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.price", count), DecorationUtils.GetDecorationConfig(kvp.Key).purchaseCost);
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "unlocked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), Color.white);
					}
					else
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.desc", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), lockedImageColor);
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.unlockLevel", count), kvp.Value.unlockLevel);
					}

					count++;
				}
			}

			/// <summary>
			/// Same two-step list build, driven by the animal config. It reuses the shared shop
			/// keys, so whichever tab was filled last owns the item slots.
			/// </summary>
			private static void UpdateAnimalList()
			{
				var animals = ConfigUtils.config.animals;

				List<string> refStrings = new List<string>();
				for (int i = 0; i < animals.Count; i++)
				{
					refStrings.Add(string.Format(SHOP_ITEM_KEY, i));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue(SHOP_CONTENT_KEY, refString);

				//iterate
				int count = 0;
				foreach (var kvp in animals)
				{
					// The shop image is the first preview sprite of the animal's fence set.
					Sprite currentImage = AnimalVisualFactory.Instance.GetFence(kvp.Key).previewSprites[0];

					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.id", count), kvp.Key);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.name", count), kvp.Value.name);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image", count), currentImage);
					uiContext.SetValue(string.Format("shop.popup.list.item.{0}.type", count), "animal");

					if (AnimalUtils.IsAnimalUnlocked(kvp.Key) == true)
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.price", count), AnimalUtils.GetAnimalConfig(kvp.Key).purchaseCost);
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "unlocked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), Color.white);
					}
					else
					{
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.desc", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.state", count), "locked");
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.image.color", count), lockedImageColor);
						uiContext.SetValue(string.Format("shop.popup.list.item.{0}.unlockLevel", count), kvp.Value.unlockLevel);
					}

					count++;
				}
			}
		}


		// CROP

		public static class Crop
		{
			/// <summary>
			/// The crop entity whose info panel is shown. It stays null until SetCurrentCrop or
			/// EnableItemInfoPanel stores one, and every Crop panel method reads it.
			/// </summary>
			private static Entitas.Entity currentCrop = null;

			public static void SetCurrentCrop(Entitas.Entity e)
			{
				currentCrop = e;
			}

			public static Entitas.Entity GetCurrentCrop()
			{
				return currentCrop;
			}

            /// <summary>
            /// Writes the countdown until the selected crop reaches capacity. It returns early for
            /// no selection or an entity without a crop component, which leaves the "??:??" that
            /// the unidentified panel writes. Example: capacity 10, yield 3, interval 20, 6 fruit,
            /// timer 5 gives spawns 6/3=2, full at ceil(10/3)*20=80, passed 2*20+5=45, so 35 s is
            /// shown as "00:35".
            /// </summary>
            public static void UpdateItemInfoPanelTimer()
            {
                Entitas.Entity e = GetCurrentCrop();

                if (e == null || !e.hasCrop)
                {
                    return;
                }

				CropGridData cropData = e.crop.data;
                CropConfigData cropConfig = CropUtils.GetCropConfig(cropData.id);
				// Config arrays are indexed by level-1, so crop levels start at 1.
				int maxCapacity = cropConfig.capacity[cropData.level - 1];
				int currentFruit = cropData.fruitAmount;
				int yield = cropConfig.yield[cropData.level - 1];
				int yieldInterval = cropConfig.yieldInterval[cropData.level - 1];

				// Integer division: only whole spawns count, and each adds one interval of elapsed
				// time.
				int fruitSpawnTimes = currentFruit / yield;
				// Float division before rounding up, so a last spawn that overshoots capacity
				// still costs a full interval.
				float timeUntilCapacity = (Mathf.Ceil(((float)maxCapacity / yield)) * yieldInterval);
				float passedTime = (fruitSpawnTimes * yieldInterval) + cropData.timer;
				float timerValue = timeUntilCapacity - passedTime;

				// Level 1 plants count down one interval only: yieldInterval minus timer. Example:
				// interval 20, timer 5 shows "00:15".
				if (cropData.level == 1)
				{
					timeUntilCapacity = yieldInterval;
					passedTime = cropData.timer;
					timerValue = timeUntilCapacity - passedTime;
				}

				uiContext.SetValue("itemInfoPanel.timer", FormatTime(TimeSpan.FromSeconds(timerValue)));
			}

			/// <summary>
			/// Builds the crop catalogue with the same two-step pattern, using "catalogue.item.N"
			/// keys. Stock state decides between price/unlocked and desc/locked/unlockLevel. An
			/// empty crop config returns without writing.
			/// </summary>
			public static void UpdateCropCatalogue()
			{
				var crops = ConfigUtils.config.crops;

				List<string> refStrings = new List<string>();
				for (int i = 0; i < crops.Count; i++)
				{
					refStrings.Add(string.Format("catalogue.item.{0}", i));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue("catalogue.content", refString);

				//iterate
				int count = 0;
				foreach (var kvp in crops)
				{
					Sprite currentImage = CropVisualFactory.Instance.GetFruitImage(kvp.Key);

					uiContext.SetValue(string.Format("catalogue.item.{0}.id", count), kvp.Key);
					uiContext.SetValue(string.Format("catalogue.item.{0}.image", count), currentImage);
					uiContext.SetValue(string.Format("catalogue.item.{0}.type", count), "crop");

					if (CropUtils.IsCropInStock(kvp.Key) == true)
					{
						// The catalogue always shows the first purchaseCost entry and, for locked
						// crops, the first stockLevel entry.
						uiContext.SetValue(string.Format("catalogue.item.{0}.price", count), CropUtils.GetCropConfig(kvp.Key).purchaseCost[0]);
						uiContext.SetValue(string.Format("catalogue.item.{0}.state", count), "unlocked");
						uiContext.SetValue(string.Format("catalogue.item.{0}.image.color", count), Color.white);
					}
					else
					{
						uiContext.SetValue(string.Format("catalogue.item.{0}.desc", count), "locked");
						uiContext.SetValue(string.Format("catalogue.item.{0}.state", count), "locked");
						uiContext.SetValue(string.Format("catalogue.item.{0}.image.color", count), lockedImageColor);
						uiContext.SetValue(string.Format("catalogue.item.{0}.unlockLevel", count), kvp.Value.stockLevel[0]);
					}

					// Every item also carries a two-element payload: the literal "crop" and the
					// crop id.
					uiContext.SetValue(string.Format("catalogue.item.{0}.data", count), new string[] {"crop", crops[kvp.Key].id});
					count++;
				}
			}

			/// <summary>
			/// SetCurrentCrop has to run first, because both update calls read the stored entity
			/// rather than the argument. The panel is filled before the menu is presented.
			/// </summary>
			public static void EnableItemInfoPanel(Entitas.Entity item)
			{
				SetCurrentCrop(item);

				UpdateItemInfoPanel();
				UpdateItemInfoPanelTimer();

				AnalyticsUtils.SendUIEvent("plant_info", "ingame_menu");

				Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.ItemInfo);
			}

			/// <summary>
			/// A crop component takes priority over an unidentified-crop component. An entity with
			/// neither leaves the panel untouched.
			/// </summary>
			public static void UpdateItemInfoPanel()
			{
				Entitas.Entity e = GetCurrentCrop();

				if (e == null)
				{
					return;
				}

				if (e.hasCrop == true)
				{
					UpdateItemInfoPanelForCrop();
				}
				else if (e.hasUnidentifiedCrop == true)
				{
					UpdateItemInfoPanelForUnidentifiedCrop();
				}
			}

			/// <summary>
			/// Has no null check of its own; it relies on UpdateItemInfoPanel having confirmed the
			/// selection. It hides the accelerate and harvest sections, shows the timer section
			/// only for an unidentified seed, and fixes the timer text at "??:??".
			/// </summary>
			public static void UpdateItemInfoPanelForUnidentifiedCrop()
			{
				Entitas.Entity e = GetCurrentCrop();
				UnidentifiedCropData unidentifiedData = e.unidentifiedCrop.data;

				Sprite currentPlantImage = CropVisualFactory.Instance.GetCropImage(unidentifiedData.id, unidentifiedData.level, false);

				uiContext.SetValue("itemInfoPanel.accelerateButtonContainer", false);
				uiContext.SetValue("itemInfoPanel.harvestInfoContainer", false);
				if (e.isUnidentifiedSeed)
				{
					uiContext.SetValue("itemInfoPanel.timerContainer", true);
				}
				else
				{
					uiContext.SetValue("itemInfoPanel.timerContainer", false);
				}
				uiContext.SetValue("itemInfoPanel.imageContainer.single", true);
				uiContext.SetValue("itemInfoPanel.imageContainer.multiple", false);
				// The title comes from the unidentified-crop config's plantNames, indexed by
				// level-1.
				uiContext.SetValue("itemInfoPanel.title", ConfigUtils.config.unidentifiedCrop.plantNames[unidentifiedData.level - 1]);
				uiContext.SetValue("itemInfoPanel.plantImage", currentPlantImage);
				uiContext.SetValue("itemInfoPanel.sellButtonContainer", true);
				// The sell button is relabelled, and its reward shows 0.
				uiContext.SetValue("itemInfoPanel.sellText", "destroy");
				uiContext.SetValue("itemInfoPanel.rewardInfo", false);
                uiContext.SetValue("itemInfoPanel.timer", "??:??");
				uiContext.SetValue("itemInfoPanel.backgroundSize", new Vector2(599f, 600f));

				uiContext.SetValue("itemInfoPanel.yieldInfo", "A strange seed. Merge it and maybe something will happen?");
				uiContext.SetValue("itemInfoPanel.reward", 0);
				// A tab character is written into the fruit and harvest texts instead of an empty
				// value.
				uiContext.SetValue("itemInfoPanel.fruitInfo", "\t");
				uiContext.SetValue("itemInfoPanel.harvestInfo", "\t");
			}

			/// <summary>
			/// Assumes the selected entity has a crop component, which UpdateItemInfoPanel checks.
			/// An unidentified seed shows the generic "unidentified" level 3 image in the single
			/// container. Other crops use the single container at level 1 and the multiple
			/// container from level 2 up.
			/// </summary>
			public static void UpdateItemInfoPanelForCrop()
			{
				Entitas.Entity e = GetCurrentCrop();

				CropGridData cropData = e.crop.data;
				CropConfigData cropConfig = CropUtils.GetCropConfig(cropData.id);

				Sprite currentFruitImage = CropVisualFactory.Instance.GetFruitImage(cropData.id);
				Sprite currentPlantImage;
				if (e.isUnidentifiedSeed)
				{
					currentPlantImage = CropVisualFactory.Instance.GetCropImage("unidentified", 3, false);
					uiContext.SetValue("itemInfoPanel.imageContainer.single", true);
					uiContext.SetValue("itemInfoPanel.imageContainer.multiple", false);
				}
				else
				{
					currentPlantImage = CropVisualFactory.Instance.GetCropImage(cropData.id, cropData.level, false);
					uiContext.SetValue("itemInfoPanel.imageContainer.single", (cropData.level < 2));
					uiContext.SetValue("itemInfoPanel.imageContainer.multiple", (cropData.level >= 2));
				}

				// Only plants above level 1 can count as full. When full, the accelerate and timer
				// sections are hidden and the panel shrinks to height 606. Otherwise the timer
				// shows, and the accelerate button, with the taller 758 panel, appears only when a
				// rewarded video can be shown.
				if (cropData.fruitAmount >= cropConfig.capacity[cropData.level - 1] && cropData.level > 1)
				{
					uiContext.SetValue("itemInfoPanel.accelerateButtonContainer", false);
					uiContext.SetValue("itemInfoPanel.timerContainer", false);
					uiContext.SetValue("itemInfoPanel.backgroundSize", new Vector2(600f, 606f));
				}
				else
				{
					if (GameServices.GetAdManager().CanShowRewardedVideo())
					{
						uiContext.SetValue("itemInfoPanel.accelerateButtonContainer", true);
						uiContext.SetValue("itemInfoPanel.backgroundSize", new Vector2(600f, 758f));
					}
					else
					{
						uiContext.SetValue("itemInfoPanel.accelerateButtonContainer", false);
						uiContext.SetValue("itemInfoPanel.backgroundSize", new Vector2(600f, 606f));
					}

					uiContext.SetValue("itemInfoPanel.timerContainer", true);
				}

				// An unidentified seed gets the shared "while identifying" title and a fixed
				// description. Other crops get their level name, and from level 2 a
				// "fruit/capacity" count such as "4/10".
				if (e.isUnidentifiedSeed)
				{
					uiContext.SetValue("itemInfoPanel.title", ConfigUtils.config.unidentifiedCrop.plantNameWhileIdentifying);
					uiContext.SetValue("itemInfoPanel.fruitInfo", "A budding, unknown plant. What could it be?");
					uiContext.SetValue("itemInfoPanel.yieldInfo", "\t");
				}
				else
				{
					uiContext.SetValue("itemInfoPanel.title", cropConfig.plantNames[cropData.level - 1]);
					if (cropData.level >= 2)
					{
						uiContext.SetValue("itemInfoPanel.fruitInfo", string.Format("{0}/{1}", cropData.fruitAmount, cropConfig.capacity[cropData.level - 1]));
					}
					else
					{
						uiContext.SetValue("itemInfoPanel.fruitInfo", " ");
					}
					
					// Example: yield 3 with interval 20 reads "3 <id> per 20 sec", where <id> is
					// the crop id string.
					uiContext.SetValue("itemInfoPanel.yieldInfo", cropConfig.yield[cropData.level - 1] + " " + cropData.id + " per " + cropConfig.yieldInterval[cropData.level - 1] + " sec");
				}

				// The checks run in order. Any fruit shows "Harvestable!", even on a seed. After
				// that come known crops at level 2+, then known level 1 crops. Only an
				// unidentified seed with no fruit falls through, and it also blanks the fruit text
				// written above.
				if (cropData.fruitAmount > 0)
				{
					uiContext.SetValue("itemInfoPanel.harvestInfo", "Harvestable!");
				}
				else if (!e.isUnidentifiedSeed && cropData.level >= 2)
				{
					uiContext.SetValue("itemInfoPanel.harvestInfo", "Wait for harvest!");
				}
				else if (!e.isUnidentifiedSeed)
				{
					uiContext.SetValue("itemInfoPanel.harvestInfo", "Your plant is growing,\nplease wait...");
				}
				else
				{
					uiContext.SetValue("itemInfoPanel.fruitInfo", " ");
					uiContext.SetValue("itemInfoPanel.harvestInfo", " ");
				}

				uiContext.SetValue("itemInfoPanel.plantImage", currentPlantImage);
				uiContext.SetValue("itemInfoPanel.reward", cropConfig.sellReward[cropData.level - 1]);

				// The level strip is refreshed last. It reads the same selected entity.
				UpdateCropLevelsForInfoPanel();
			}

			/// <summary>
			/// Reads e.crop with no hasCrop check, so it is only valid while a crop entity is
			/// selected; its caller guarantees this. Items 1..maxLevel-1 are always listed. A
			/// spacer item 0 is added in front at levels 1 and 2, and a spacer item maxLevel is
			/// added at the end at the top level. Example with maxLevel 5: level 1 lists items 0-4,
			/// level 5 lists items 1-5.
			/// </summary>
			public static void UpdateCropLevelsForInfoPanel()
			{
				Entitas.Entity e = GetCurrentCrop();

				if (e == null)
				{
					return;
				}

				string currentId = e.crop.data.id;
				int currentLevel = e.crop.data.level;

				CropConfigData cropConfig = ConfigUtils.config.crops[currentId];
				int maxLevel = cropConfig.maxLevel;
				int discoveredLevel = CropUtils.GetDiscoveredLevel(currentId);
				bool isZeroLevelAdded = false;

				List<string> refStrings = new List<string>();
				for (int i = 1; i < maxLevel; i++)
				{
					refStrings.Add(string.Format("itemInfoPanel.cropLevels.item.{0}", i));
				}

				if (currentLevel == 2 || currentLevel == 1)
				{
					refStrings.Insert(0, "itemInfoPanel.cropLevels.item.0");
					isZeroLevelAdded = true;
				}

				// When currentLevel equals maxLevel, neither spacer branch in the first loop adds
				// to the other, so the list keeps maxLevel-1 real items plus one spacer.
				if (currentLevel == maxLevel)
				{
					refStrings.Add(string.Format("itemInfoPanel.cropLevels.item.{0}", maxLevel));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue("itemInfoPanel.cropLevels.content", refString);

				//iterate
				for (int i = 0; i < maxLevel + 1; i++)
				{
					string prefix = string.Format("itemInfoPanel.cropLevels.item.{0}", i);
					if (i == 0 || i == maxLevel)
					{
						// Slots 0 and maxLevel are fully transparent spacers marked "unlocked".
						uiContext.SetValue(prefix + ".image.color", new Color(0f, 0f, 0f, 0f));
						uiContext.SetValue(prefix + ".state", "unlocked");
					}
					else
					{
						uiContext.SetValue(prefix + ".image.color", Color.white);

						// Slot i shows level i+1, with the plant name at index i and the label i.
						// At level 1 no slot matches currentLevel, so every slot keeps scale 1.
						int thisLevel = i + 1;
						Sprite plantImage = CropVisualFactory.Instance.GetCropImage(currentId, thisLevel, false);
						String name = cropConfig.plantNames[i];
						if (thisLevel == currentLevel)
						{
							uiContext.SetValue(prefix + ".image.scale", new Vector3(1.4f, 1.4f, 1f));
							uiContext.SetValue(prefix + ".state", "active");
						}
						else
						{
							uiContext.SetValue(prefix + ".image.scale", new Vector3(1f, 1f, 1f));
							// Levels other than the current one show as unlocked up to the
							// discovered level. Beyond it they are locked and tinted.
							if (thisLevel <= discoveredLevel)
							{
								uiContext.SetValue(prefix + ".state", "unlocked");
							}
							else
							{
								uiContext.SetValue(prefix + ".state", "locked");
								uiContext.SetValue(prefix + ".image.color", lockedImageColor);
							}
						}
						uiContext.SetValue(prefix + ".image", plantImage);
						uiContext.SetValue(prefix + ".text", i.ToString());
					}
				}

				// Slots are 190 units apart. The shift is (level-2)*-190 when the front spacer
				// exists and (level-3)*-190 otherwise. Example: level 2 gives 0, level 1 gives
				// +190, level 4 gives -190.
				float xContentPosition = (isZeroLevelAdded ? (e.crop.data.level - 2) * -190 : (e.crop.data.level - 3) * -190);
				uiContext.SetValue("itemInfoPanel.cropLevels.contentPosition", new Vector2(xContentPosition, 0f));
			}
		}

		// ANIMAL

		public static class Animal
		{
			/// <summary>
			/// The animal entity whose info panel is shown. It stays null until EnableInfoPanel or
			/// SetCurrentAnimal stores one.
			/// </summary>
			private static Entitas.Entity currentAnimal = null;

			public static void SetCurrentAnimal(Entitas.Entity e)
			{
				currentAnimal = e;
			}

			public static Entitas.Entity GetCurrentAnimal()
			{
				return currentAnimal;
			}

			/// <summary>
			/// Stores the entity before UpdateInfoPanel reads it, then presents the menu. No
			/// analytics event is sent here, unlike the crop panel.
			/// </summary>
			public static void EnableInfoPanel(Entitas.Entity item)
			{
				SetCurrentAnimal(item);
				UpdateInfoPanel();

				Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.AnimalInfo);
			}

			/// <summary>
			/// Fills the animal panel from the selected entity and its config. animalConfig and
			/// productConfig are read with the same id, so both come from the same lookup.
			/// </summary>
			public static void UpdateInfoPanel()
			{
				Entitas.Entity e = GetCurrentAnimal();

                if (e == null)
                {
                    return;
                }

                AnimalGridData animalData = e.animal.data;
				AnimalConfigData animalConfig = AnimalUtils.GetAnimalConfig(animalData.id);
				AnimalConfigData productConfig = AnimalUtils.GetAnimalConfig(animalData.id);

				Sprite fence = AnimalVisualFactory.Instance.GetFence(animalData.id).penBase;
				Sprite foodImage = ProductVisualFactory.Instance.GetProductImage(animalConfig.animalFeed);
				Sprite productImage = ProductVisualFactory.Instance.GetProductImage(productConfig.productId);
				Sprite animalImage = AnimalVisualFactory.Instance.GetPreviewSprite(e.animal.data.id, animalData.level);

				string yieldInfo = "Out of food";
				// Remaining feed time is activeInterval minus generalTimer. Example: interval 120
				// with timer 30 leaves 90 s and a meter of 0.75.
				float foodTime = (animalConfig.activeInterval[animalData.level - 1] - e.animal.data.generalTimer);
				TimeSpan foodTimeSpan = TimeSpan.FromSeconds(foodTime);
				float foodTimePercentage = foodTime / (float)animalConfig.activeInterval[animalData.level - 1];

				// A timer at (approximately) zero reads as an empty meter. That sends the panel
				// down the feed-button branch below.
				if (Mathf.Approximately(e.animal.data.generalTimer, 0f))
				{
					foodTimePercentage = 0f;
				}

				float productTime = (animalConfig.productInterval[animalData.level - 1] - e.animal.data.productTimer);
				TimeSpan productTimeSpan = TimeSpan.FromSeconds(productTime);
				// Example for an integer interval of 150: "2 minutes " plus "30 seconds". 60 gives
				// "1 minutes " with no seconds part, and 45 gives only "45 seconds".
				string minutesString = animalConfig.productInterval[animalData.level - 1] >= 60 ? animalConfig.productInterval[animalData.level - 1] / 60 + " minutes " : string.Empty;
				string secondsString = animalConfig.productInterval[animalData.level - 1] % 60 != 0 ? animalConfig.productInterval[animalData.level - 1] % 60 + " seconds" : string.Empty;
				// The yield text replaces "Out of food" only while feed time remains.
				if (foodTime > 0)
				{
					yieldInfo = "1 " + animalConfig.productId + " every " + minutesString + secondsString;
				}

				// Calculating background size
				Vector2 backgroundSize = new Vector2(599, 880);

				// A full pen shrinks the panel to 685 and hides both buttons. Otherwise the height
				// is 880 and one of three states applies: under construction (accelerate only if
				// an ad is available), out of food (feed only), or fed (accelerate only if an ad
				// is available).
				if (animalData.productAmount >= animalConfig.capacity[animalData.level - 1])
				{
					backgroundSize.y = 600f + 85;
					
					uiContext.SetValue("animalInfoPanel.feedButtonContainer", false);
					uiContext.SetValue("animalInfoPanel.accelerateButtonContainer", false);
				}
				else
				{
					backgroundSize.y = 600f + 280;

					if (animalData.isUnderConstruction)
					{
						uiContext.SetValue("animalInfoPanel.feedButtonContainer", false);

						uiContext.SetValue("animalInfoPanel.accelerateButtonContainer", GameServices.GetAdManager().CanShowRewardedVideo());
					}
					else if (foodTimePercentage <= 0f)
					{
						uiContext.SetValue("animalInfoPanel.feedButtonContainer", true);
						uiContext.SetValue("animalInfoPanel.accelerateButtonContainer", false);
					}
					else
					{
						uiContext.SetValue("animalInfoPanel.feedButtonContainer", false);

						uiContext.SetValue("animalInfoPanel.accelerateButtonContainer", GameServices.GetAdManager().CanShowRewardedVideo());
					}
				}

				uiContext.SetValue("animalInfoPanel.backgroundSize", backgroundSize);

				uiContext.SetValue("animalInfoPanel.title", productConfig.penNames[animalData.level - 1]);
				// During construction generalTimer is read as construction progress, so the timer
				// shows constructionTime minus generalTimer. Otherwise the timer shows while the
				// animal is active and below capacity, and the text counts down to the next
				// product.
				if (animalData.isUnderConstruction)
				{
					uiContext.SetValue("animalInfoPanel.harvestableText.active", true);
					uiContext.SetValue("animalInfoPanel.productinfo.active", false);
					uiContext.SetValue("animalInfoPanel.harvestableText.text", "Under Construction");
					yieldInfo = " ";

					uiContext.SetValue("animalInfoPanel.timerContainer", true);
					uiContext.SetValue("animalInfoPanel.produceTimeLeftText", FormatTime(TimeSpan.FromSeconds(ConfigUtils.config.animals[animalData.id].constructionTime - animalData.generalTimer)));
				}
				else
				{
					uiContext.SetValue("animalInfoPanel.harvestableText.active", animalData.productAmount > 0);
					uiContext.SetValue("animalInfoPanel.productinfo.active", true);
					uiContext.SetValue("animalInfoPanel.harvestableText.text", "Harvestable");
					uiContext.SetValue("animalInfoPanel.timerContainer", animalData.isActive && animalData.productAmount < animalConfig.capacity[animalData.level - 1]);
					uiContext.SetValue("animalInfoPanel.produceTimeLeftText", FormatTime(productTimeSpan));
				}

				uiContext.SetValue("animalInfoPanel.image", animalImage);
				// The reward is shown with a leading plus sign; the amount comes from sellReward,
				// indexed by level-1.
				uiContext.SetValue("animalInfoPanel.reward", "+" + productConfig.sellReward[animalData.level - 1]);
				uiContext.SetValue("animalInfoPanel.infotext", productConfig.description);
				uiContext.SetValue("animalInfoPanel.productAmountText", string.Format("{0}/{1}", animalData.productAmount, animalConfig.capacity[animalData.level - 1]));
				uiContext.SetValue("animalInfoPanel.yieldInfo", yieldInfo);
				uiContext.SetValue("animalInfoPanel.foodTypeImage", foodImage);
				uiContext.SetValue("animalInfoPanel.productTypeImage", productImage);
				uiContext.SetValue("animalInfoPanel.foodCostText", productConfig.feedCost[animalData.level - 1]);
				uiContext.SetValue("animalInfoPanel.foodMeter", foodTimePercentage);
			}
		}


		public static class Decoration
		{
			/// <summary>
			/// The decoration entity whose info panel is shown. It stays null until EnableInfoPanel
			/// or SetCurrentDecoration stores one.
			/// </summary>
			private static Entitas.Entity currentDecoration = null;

			public static void SetCurrentDecoration(Entitas.Entity e)
			{
				currentDecoration = e;
			}

			public static Entitas.Entity GetCurrentDecoration()
			{
				return currentDecoration;
			}

			/// <summary>
			/// Stores the entity, fills the popup, then presents the menu.
			/// </summary>
			public static void EnableInfoPanel(Entitas.Entity item)
			{
				SetCurrentDecoration(item);
				UpdateInfoPanel();

				Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.DecorationInfo);
			}

			/// <summary>
			/// Writes the decoration popup's title, sprite, "+sellPrice" reward and description.
			/// Decorations have no level, so no per-level arrays are read.
			/// </summary>
			public static void UpdateInfoPanel()
			{
				Entitas.Entity e = GetCurrentDecoration();

				if (e == null)
				{
					return;
				}

				// Get Config and Inventory Data
				DecorationGridData decorationData = e.decoration.data;
				DecorationConfigData decorationConfig = DecorationUtils.GetDecorationConfig(decorationData.id);

				// Get Sprites
				Sprite decorationImage = DecorationVisualFactory.Instance.GetDecorationSprite(decorationData.id);

				// Set UI
				uiContext.SetValue("decoration.popup.title", decorationConfig.name);
				uiContext.SetValue("decoration.popup.image", decorationImage);
				uiContext.SetValue("decoration.popup.reward", "+" + decorationConfig.sellPrice);
				uiContext.SetValue("decoration.popup.infotext", decorationConfig.description);
			}
		}


		// BUILDING

		public static class Building
		{
			/// <summary>
			/// The building entity whose panel is open. The update methods use it to ignore
			/// refreshes for any other building.
			/// </summary>
			private static Entitas.Entity currentBuilding = null;

			public static void SetCurrentBuilding(Entitas.Entity e)
			{
				currentBuilding = e;
			}

			public static Entitas.Entity GetCurrentBuilding()
			{
				return currentBuilding;
			}

			/// <summary>
			/// Unlike the other panels, the menu is presented before it is filled. The refresh
			/// still runs, because the entity passed in is the one just stored.
			/// </summary>
			public static void EnableBuildingPanel(Entitas.Entity item)
			{
				SetCurrentBuilding(item);

				AnalyticsUtils.SendUIEvent("building_info", "ingame_menu");

				Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.Building);

				UpdateBuildingMenu(item);
			}

			/// <summary>
			/// Callers can pass any building; only the selected one rewrites the panel. Recipes
			/// form a grid of [level-1, slot], and each slot is checked by its first input id.
			/// </summary>
			public static void UpdateBuildingMenu(Entitas.Entity building)
			{
				Entitas.Entity current = GetCurrentBuilding();
				if (current == null || current != building)
				{
					return;
				}

				BuildingGridData buildingData = building.building.data;
				string buildingId = buildingData.id;
				RecipeData[,] recipes = ConfigUtils.config.buildings[buildingId].recipes;

				uiContext.SetValue("building.reward", ConfigUtils.config.buildings[buildingData.id].sellPrice[buildingData.level - 1]);
				uiContext.SetValue("building.popup.title", ConfigUtils.config.buildings[buildingId].names[buildingData.level - 1]);

				// The accelerate button needs an available rewarded video and either construction
				// or an active recipe.
				if (GameServices.GetAdManager().CanShowRewardedVideo() && (building.building.data.isUnderConstruction || building.building.data.activeRecipe != null))
				{
					uiContext.SetValue("building.accelerateButtonContainer", true);
				}
				else
				{
					uiContext.SetValue("building.accelerateButtonContainer", false);
				}

				// While under construction the panel uses size 1150 and the level 1 sprite, and
				// returns before the recipe list is touched.
				if (building.building.data.isUnderConstruction == true)
				{
					uiContext.SetValue("building.popup.panelSize", 1150);
					uiContext.SetValue("building.popup.state", "construction");

					Sprite rawImage = BuildingVisualFactory.Instance.GetBuildingSprite(building.building.data.id, 1);
					uiContext.SetValue("building.popup.image", rawImage);

					return;
				}

				uiContext.SetValue("building.popup.state", "ready");

				List<string> refStrings = new List<string>();
				// Only slots whose first input crop is in stock are listed. Prefixes keep the slot
				// index, so gaps are possible: if slots 0 and 2 qualify, the content is
				// "building.popup.list.item.0,building.popup.list.item.2".
				for (int i = 0; i < recipes.GetLength(1); i++)
				{
					if (CropUtils.IsCropInStock(recipes[buildingData.level - 1, i].inputId[0]) == true)
					{
						refStrings.Add(string.Format("building.popup.list.item.{0}", i));
					}
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue("building.popup.list", refString);

				//iterate
				for (int i = 0; i < recipes.GetLength(1); i++)
				{
					if (CropUtils.IsCropInStock(recipes[buildingData.level - 1, i].inputId[0]) == true)
					{
						RecipeData currentRecipe = recipes[buildingData.level - 1, i];
						ProductConfigData outputProductData = ProductUtils.GetProductConfig(currentRecipe.outputId[0]);

						uiContext.SetValue(string.Format("building.popup.list.item.{0}.title", i), outputProductData.name);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.inputAmount", i), currentRecipe.inputAmount[0]);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.createText", i), string.Format("Create x{0}", currentRecipe.outputAmount[0]));
						Sprite inputImage = ProductVisualFactory.Instance.GetProductImage(currentRecipe.inputId[0]);
						Sprite outputImage = ProductVisualFactory.Instance.GetProductImage(currentRecipe.outputId[0]);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.inputImage", i), inputImage);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.outputImage", i), outputImage);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.recipe", i), currentRecipe);

						int amountInInventory = ProductUtils.GetNumberOfProduct(currentRecipe.inputId[0]);
						// The craftable state is the string "true" or "false": inventory of the
						// first input compared with its required amount.
						if (amountInInventory >= currentRecipe.inputAmount[0])
						{
							uiContext.SetValue(string.Format("building.popup.list.item.{0}.craftableState", i), "true");
						}
						else
						{
							uiContext.SetValue(string.Format("building.popup.list.item.{0}.craftableState", i), "false");
						}

						// While a recipe is active, its slot shows "crafting" and gets a timer
						// refresh. Every other listed slot is marked not selectable. With no
						// active recipe, all listed slots are selectable.
						if (buildingData.activeRecipe != null)
						{
							if (buildingData.activeRecipe.id == currentRecipe.id)
							{
								uiContext.SetValue(string.Format("building.popup.list.item.{0}.state", i), "crafting");

								UpdateBuildingMenuTimer(building, buildingData.activeRecipe);
							}
							else
							{
								uiContext.SetValue(string.Format("building.popup.list.item.{0}.isSelectable", i), false);
								uiContext.SetValue(string.Format("building.popup.list.item.{0}.state", i), "selectable");
							}
						}
						else
						{
							uiContext.SetValue(string.Format("building.popup.list.item.{0}.isSelectable", i), true);
							uiContext.SetValue(string.Format("building.popup.list.item.{0}.state", i), "selectable");
						}
					}
					else
					{
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.isSelectable", i), true);
						uiContext.SetValue(string.Format("building.popup.list.item.{0}.state", i), "selectable");
					}
				}

				// A "bakery" with fewer than 3 listed recipes uses the short 770 panel. Every
				// other case uses 1400.
				if (building.building.data.id == "bakery")
				{
					if (refStrings.Count < 3)
					{
						uiContext.SetValue("building.popup.panelSize", 770);
					}
					else
					{
						uiContext.SetValue("building.popup.panelSize", 1400);
					}
				}
				else
				{
					uiContext.SetValue("building.popup.panelSize", 1400);
				}
			}

			/// <summary>
			/// Uses the same selection guard as UpdateBuildingMenu. During construction it writes
			/// the remaining time and timer/constructionTime as progress. Otherwise a null recipe
			/// writes nothing.
			/// </summary>
			public static void UpdateBuildingMenuTimer(Entitas.Entity building, RecipeData recipe)
			{
				Entitas.Entity current = GetCurrentBuilding();
				if (current == null || building != current)
				{
					return;
				}

				BuildingGridData buildingData = current.building.data;

				if (building.building.data.isUnderConstruction)
				{
					BuildingConfigData config = BuildingUtils.GetBuildingConfig(buildingData.id);
					float timerValue = config.constructionTime - buildingData.timer;

					string timerText = FormatTime(TimeSpan.FromSeconds(timerValue));
					uiContext.SetValue("building.popup.timer", timerText);
					uiContext.SetValue("building.popup.timerProgress", buildingData.timer / config.constructionTime);
				}
				else
				{
					if (recipe == null)
					{
						return;
					}

					// Looks for the slot holding this recipe id in the current level's row. If no
					// slot matches, the index stays at 0.
					int index = 0;
					RecipeData[,] recipes = ConfigUtils.config.buildings[buildingData.id].recipes;
					for (int i = 0; i < recipes.GetLength(1); i++)
					{
						if (recipes[buildingData.level - 1, i].id == recipe.id)
						{
							index = i;
							break;
						}
					}

					// Example: outputAmount 3, requiredTime 10, activeAmount 1, timer 4 gives
					// amountLeft 2, timeLeft 2*10+4=24, timeMax 30, total 30-24=6, shown as
					// "00:06".
					int amountLeft = recipe.outputAmount[0] - buildingData.activeAmount;
					float timeLeft = (amountLeft * recipe.requiredTime) + buildingData.timer;
					int timeMax = (recipe.requiredTime * recipe.outputAmount[0]);
					float total = timeMax - timeLeft;
					
					string timerText = FormatTime(TimeSpan.FromSeconds(total));
					uiContext.SetValue(string.Format("building.popup.list.item.{0}.timer", index), timerText);
					// Progress is the timer divided by one item's requiredTime, not by the whole
					// batch time.
					uiContext.SetValue(string.Format("building.popup.list.item.{0}.timerProgress", index), buildingData.timer / recipe.requiredTime);
				}

			}
		}

		// Order

		public static class Order
		{
			/// <summary>
			/// @param {int} isTooltipOn - 1 = Tooltip On, 2 = Turn Tooltip Off, 0 = don't set the tooltip
			/// </summary>
			public static void UpdateOrders(int isTooltipOn = 0, OrderData _activeOrder = null)
			{
				// A code other than 1 or 2 leaves activeOrder as it is.
				if(isTooltipOn == 1)
				{
					activeOrder = _activeOrder;
				}
				else if(isTooltipOn == 2)
				{
					activeOrder = null;
				}

				List<OrderData> orders = game.player.orders.activeOrders;

				// With no orders the content becomes the string "null". Item keys from an earlier
				// refresh are left in place.
				if (orders.Count == 0)
				{
					uiContext.SetValue("order.list.content", "null");
					return;
				}

				List<string> refStrings = new List<string>();

				for (int i = 0; i < orders.Count; i++)
				{
					refStrings.Add(string.Format("order.list.item.{0}", i));
				}

				if (refStrings.Count == 0)
				{
					return;
				}

				string refString = string.Join(",", refStrings.ToArray());
				uiContext.SetValue("order.list.content", refString);

				var count = 0;

				// A ready order always shows "ready", even when it is the active tooltip order.
				// Only an active order that is not ready gets "notReadyActive".
				foreach (OrderData order in orders)
				{
					Sprite _sprite = CustomerVisualFactory.Instance.GetCustomer(order.customer).image;
					uiContext.SetValue(string.Format("order.list.item.{0}.customerImage", count), _sprite);
					uiContext.SetValue(string.Format("order.list.item.{0}.data", count), order);

					// Gold is shortened by FormatGold, for example 1500 shows as "1.5k".
					uiContext.SetValue(string.Format("order.list.item.{0}.reward", count), FormatGold(order.rewardGold));

					if (GameServices.GetOrders().IsOrderReady(order) ){
						uiContext.SetValue(string.Format("order.list.item.{0}.state", count), "ready");
					}
					else if (activeOrder != null && activeOrder.Equals(order))
					{
						uiContext.SetValue(string.Format("order.list.item.{0}.state", count), "notReadyActive");
					}
					else
					{
						uiContext.SetValue(string.Format("order.list.item.{0}.state", count), "notReady");
					}

					// Writes every slot up to OrderProvider.MaxRequirements for each row. Slots
					// beyond the order's requirement count are hidden, so images left by an
					// earlier order in that row do not show. Slot x takes the xth key in the
					// requirements dictionary's enumeration order.
					for (int x = 0; x < OrderProvider.MaxRequirements; x++)
					{
						if (x < order.requirements.Count)
						{
							uiContext.SetValue(string.Format("order.list.item.{0}.requirement.{1}.active", count, x), true);

							Sprite image = ProductVisualFactory.Instance.GetProductImage(order.requirements.Keys.ElementAt(x));
							uiContext.SetValue(string.Format("order.list.item.{0}.requirement.{1}.image", count, x), image);
						} else
						{
							uiContext.SetValue(string.Format("order.list.item.{0}.requirement.{1}.active", count, x), false);
						}
					}
					count++;
				}

				// The rewarded-order button depends on the order count, so it is refreshed after
				// each list rebuild.
				UpdateOrderRewarded();
			}

			/// <summary>
			/// If the story contains "{", it is used as a format string with the customer name as
			/// {0}. Otherwise the name is put directly in front of the story text.
			/// </summary>
			public static void UpdateTooltip(OrderData order)
			{
				string customer = CustomerVisualFactory.Instance.GetCustomer(order.customer).name;
				string story;

				if (order.story.Contains("{"))
				{
					story = String.Format(order.story, customer);
				}
				else
				{
					story = customer + order.story;
				}

				uiContext.SetValue("order.tooltip.text", story);
				uiContext.SetValue("order.tooltip.reward", order.rewardGold);

				if (GameServices.GetOrders().IsOrderReady(order))
				{
					uiContext.SetValue("order.tooltip.state", "ready");
				}
				else
				{
					uiContext.SetValue("order.tooltip.state", "notReady");
				}

				// Each requirement slot shows the required amount (the dictionary value) in green
				// (101,176,61) when completed or brown (81,56,38) when not. The matching storage
				// slot shows the same image, the current inventory count and a ready or notReady
				// state.
				for (int x = 0; x < OrderProvider.MaxRequirements; x++)
				{
					if (x < order.requirements.Count)
					{
						if (GameServices.GetOrders().IsOrderRequirementCompleted(order, order.requirements.Keys.ElementAt(x)))
						{
							uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.text.color", x), new Color(101 / 255.0F, 176 / 255.0F, 61 / 255.0F));
							uiContext.SetValue(string.Format("order.tooltip.storage.{0}.state", x), "ready");
						}
						else
						{
							uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.text.color", x), new Color(81 / 255.0F, 56 / 255.0F, 38 / 255.0F));
							uiContext.SetValue(string.Format("order.tooltip.storage.{0}.state", x), "notReady");
						}

						Sprite image = ProductVisualFactory.Instance.GetProductImage(order.requirements.Keys.ElementAt(x));
						uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.text", x), order.requirements.Values.ElementAt(x));
						uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.image", x), image);
						uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.active", x), true);
						uiContext.SetValue(string.Format("order.tooltip.storage.{0}.image", x), image);
						uiContext.SetValue(string.Format("order.tooltip.storage.{0}.text", x), ProductUtils.GetNumberOfProduct(order.requirements.Keys.ElementAt(x)));
					}
					else
					{
						uiContext.SetValue(string.Format("order.tooltip.requirement.{0}.active", x), false);
					}
				}
			}

            /// <summary>
            /// With no cooldown the timer is hidden. Otherwise it stays active while the whole
            /// seconds are 0 or more; the cast truncates toward zero, so -0.5 s still counts as
            /// active.
            /// </summary>
            public static void UpdateOrderTimer()
            {
                TimeSpan? timerValue = GameServices.GetOrders().getCooldownUntilNextOrNull();
                if (!timerValue.HasValue)
                {
                    uiContext.SetValue("order.timer.active", false);
                }
                else
                {
                    uiContext.SetValue("order.timer.active", (int)timerValue.Value.TotalSeconds >= 0);
                    uiContext.SetValue("order.timer.text", FormatTime(timerValue.Value));
                }
            }

            /// <summary>
            /// Reset to hidden first, then shown only when more than 4 order slots are free, a
            /// rewarded video can be shown and tutorials[4] is completed. With 5 free slots it
            /// shows; with 4 it does not.
            /// </summary>
            public static void UpdateOrderRewarded()
            {
                uiContext.SetValue("order.rewarded.active", false);

                if ((OrderProvider.MaxOrders - PlayerUtils.game.player.orders.activeOrders.Count) > 4 && GameServices.GetAdManager().CanShowRewardedVideo() && ConfigUtils.config.tutorials[4].isCompleted)
                {
                    uiContext.SetValue("order.rewarded.active", true);
                }
            }

            /// <summary>
            /// Flips the stored flag on each call, so the offer's visibility alternates.
            /// </summary>
            public static void UpdateOffer()
            {
                uiContext.SetValue("order.offer.active", !uiContext.GetValue<bool>("order.offer.active"));
            }
		}

		// Player

		public static class Player
		{
			/// <summary>
			/// Writes the level right away and animates the bar from the currently bound progress
			/// toward xpAfterCurrentLevel / xpForNextLevel. One named GameObject is reused, and any
			/// running tween on it is cancelled first, so quick repeated calls do not stack.
			/// </summary>
			public static void UpdateXp()
			{
				uiContext.SetValue("player.xpLevel", game.player.xpLevel);
				double xpPercentage = (double)game.player.xpAfterCurrentLevel / PlayerUtils.xpForNextLevel();

				float newXpPercentage = (float)xpPercentage;
				float oldXpPercentage = uiContext.GetValue<float>("player.xpProgress");

				GameObject xpTweenGameObject = GameObject.Find("XpTweenGameObject") ?? new GameObject("XpTweenGameObject");

				LeanTween.cancel(xpTweenGameObject);
				
				float tweenTime = 1f;

				// A drop in the fraction is treated as a level wrap: the bar fills to 1, then runs
				// from 0 to the new value. Both legs move at 1 unit per second. Example: 0.8 to
				// 0.3 takes 0.2 s to fill, then 0.3 s to reach 0.3.
				if (newXpPercentage < oldXpPercentage)
				{
					LeanTween.value(xpTweenGameObject, oldXpPercentage, 1f, (1 - oldXpPercentage) * tweenTime).setOnUpdate((float f1) => {
						uiContext.SetValue("player.xpProgress", f1);
					}).setOnComplete(() => {
                        LeanTween.value(xpTweenGameObject, 0, newXpPercentage, newXpPercentage * tweenTime).setOnUpdate((float f2) => {
                            uiContext.SetValue("player.xpProgress", f2);
                        });
                    });
				}
				else
				{
					// Without a wrap, the bar moves straight to the new value over one second,
					// whatever the distance.
					LeanTween.value(xpTweenGameObject, oldXpPercentage, newXpPercentage, tweenTime).setOnUpdate((float f) => {
						uiContext.SetValue("player.xpProgress", f);
					});
				}
			}

			/// <summary>
			/// Tweens the shown gold from its current bound value to softCurrency over one second.
			/// It has its own named GameObject, separate from the XP tween, and writes the
			/// truncated int each frame.
			/// </summary>
			public static void UpdateGold()
			{
				float startValue = (float)uiContext.GetValue<int>("player.gold");
				float endValue = game.player.softCurrency;
				GameObject goldTweenGameObject = GameObject.Find("GoldTweenGameObject") ?? new GameObject("GoldTweenGameObject");
				LeanTween.cancel(goldTweenGameObject);

				LeanTween.value(goldTweenGameObject, startValue, endValue, 1f).setOnUpdate((float f) => {
					uiContext.SetValue("player.gold", (int)f);
				});
			}
		}

		// IAP

		public static class IAP
		{
			/// <summary>
			/// value is true when products are already fetched, or carries the fetch callback's
			/// result. The bar shows only if the product also exists. Showing it moves the popup
			/// container up 125 units; hiding it resets the container to 0.
			/// </summary>
			public static void RewardedBoostMenu_IAPBar(bool value, string productId)
			{
				IStore store = GameServices.GetStore();
				if (value)
				{
					if (store.GetProductWithID(productId) != null)
					{
						uiContext.SetValue("rewardedboost.popup.container.position", new Vector2(0f, 125f));

						// The product is read again from the store, and its Value is passed to
						// FormatPrice, which returns the store's localised price string.
						uiContext.SetValue("rewardedboost.iap.price", UiUtils.FormatPrice(store.GetProductWithID(productId).Value));
						uiContext.SetValue("rewardedboost.iap.active", true);
					}
					else
					{
						uiContext.SetValue("rewardedboost.popup.container.position", new Vector2(0f, 0f));
						uiContext.SetValue("rewardedboost.iap.active", false);
					}
				} else { 
					uiContext.SetValue("rewardedboost.popup.container.position", new Vector2(0f, 0f));
					uiContext.SetValue("rewardedboost.iap.active", false);
				}
			}

			public static void OnPermanentSeedBoostButtonClicked()
			{
				AnalyticsUtils.SendUIEvent("permanent_seed_boost", "boost_seed_menu");
				IStore store = GameServices.GetStore();
				// Both actions are null, so both buttons stay hidden. showCloseButton is false, so
				// this "in progress" popup cannot be dismissed until a callback pops it.
				ShowCustomPopup(string.Empty, "Transaction in Progress", string.Empty, null, string.Empty, null, 400f, false);
				store.PurchaseProductWithID("farmest_permanentseedboost", OnPermanentSeedBoostPurchaseSuccess, OnPermanentSeedBoostPurchaseFailure);
			}

			/// <summary>
			/// Pops the progress popup first, records the purchase under the fixed seed-boost id,
			/// then shows a thank-you popup. Its "Okay" is the second button; it pops two menus,
			/// the popup and the one under it.
			/// </summary>
			public static bool OnPermanentSeedBoostPurchaseSuccess(Product product)
			{
                Main.GetInstance().menuManager.Pop();
                GameServices.GetStoreManager().BuyProduct("farmest_permanentseedboost");
				ShowCustomPopup("Permanent Double Seed", "Purchase successful. Thank you very much!", "", null, "Okay", delegate
				{
					Main.GetInstance().menuManager.Pop();
					Main.GetInstance().menuManager.Pop();
				}, 500f);
				return true;
			}

			/// <summary>
			/// Pops the progress popup, then shows the mapped error text. Here "Okay" is the first
			/// button and pops only the error popup.
			/// </summary>
			public static void OnPermanentSeedBoostPurchaseFailure(StoreError error)
			{
                Main.GetInstance().menuManager.Pop();
                ShowCustomPopup("Permanent Double Seed", GetStoreErrorMessage(error), "Okay", delegate
				{
					Main.GetInstance().menuManager.Pop();
				}, string.Empty, null, 500f);
			}

			public static void OnPermanentHarvestBoostButtonClicked()
			{
                // A permanent multiplier of exactly 2 selects the tier-2 product and tier-2
                // analytics names. Any other value selects the base product.
                bool toX4 = PlayerUtils.game.player.permanentHarvestMultiplier == 2;
				AnalyticsUtils.SendUIEvent(toX4 ? "permanent_harvest_boost_tier2" : "permanent_harvest_boost", toX4 ? "quad_production_menu" : "double_production_menu");
				IStore store = GameServices.GetStore();
				ShowCustomPopup(string.Empty, "Transaction in Progress", string.Empty, null, string.Empty, null, 400f, false);
				store.PurchaseProductWithID(toX4 ? "farmest_permanentharvestboost_tier2" : "farmest_permanentharvestboost", OnPermanentHarvestBoostPurchaseSuccess, OnPermanentHarvestBoostPurchaseFailure);
			}
            
			/// <summary>
			/// Records product.id rather than a fixed id, so one handler serves both tiers.
			/// </summary>
			public static bool OnPermanentHarvestBoostPurchaseSuccess(Product product)
			{
                Main.GetInstance().menuManager.Pop();
                GameServices.GetStoreManager().BuyProduct(product.id);
				ShowCustomPopup("Permanent Double Harvest", "Purchase successful. Thank you very much!", "", null, "Okay", delegate
				{
					Main.GetInstance().menuManager.Pop();
					Main.GetInstance().menuManager.Pop();
				}, 500f);
				return true;
			}
            
			public static void OnPermanentHarvestBoostPurchaseFailure(StoreError error)
			{
                Main.GetInstance().menuManager.Pop();
				ShowCustomPopup("Permanent Double Harvest", GetStoreErrorMessage(error), "Okay", delegate
				{
					Main.GetInstance().menuManager.Pop();
				}, string.Empty, null, 500f);
			}
		}

		// REWARDED

		public static class Rewarded
		{
			/// <summary>
			/// Only "seed" and "harvest" do anything; any other type returns without opening a
			/// menu. In both branches the IAP bar fills immediately when products are already
			/// fetched. Otherwise it fills later from the fetch callback, which can run after the
			/// menu has opened.
			/// </summary>
			public static void ShowRewardedBoostMenu(string type)
			{
				IStore store = GameServices.GetStore();
				if (type.Equals("seed"))
				{
					uiContext.SetValue("rewardedboost.rewarded.title", "Upgrade all seeds?");
					uiContext.SetValue("rewardedboost.rewarded.description", "WATCH A SHORT VIDEO TO UPGRADE ALL FUTURE SEEDS TO  <color=#FD7A28FF>level 2</color> FOR <color=#FD7A28FF> 5 minutes</color> ?");
					uiContext.SetValue("rewardedboost.rewarded.button.text", "YEAH");

					Sprite from = UtilVisualFactory.Instance.GetSprite("rewardedseedfrom");
					Sprite to = UtilVisualFactory.Instance.GetSprite("rewardedseedto");
					uiContext.SetValue("rewardedboost.rewarded.from.image", from);
					uiContext.SetValue("rewardedboost.rewarded.to.image", to);
					uiContext.SetValue("rewardedboost.rewarded.button.listener", (Action)delegate
					{
						OnRewardedSeedBoostButtonClicked();
					});

					if (store.didFetchProducts)
					{
						IAP.RewardedBoostMenu_IAPBar(true, "farmest_permanentseedboost");
					}
					else
					{
						store.FetchProducts(delegate(bool value)
						{
							IAP.RewardedBoostMenu_IAPBar(value, "farmest_permanentseedboost");
						});
					}
					Sprite productSprite = UtilVisualFactory.Instance.GetSprite("iap_doubleseed");
					uiContext.SetValue("rewardedboost.iap.image", productSprite);
					uiContext.SetValue("rewardedboost.iap.text", "<size=38><color=#D9864AFF>PERMANENT</color></size>\nDOUBLE SEED");
					uiContext.SetValue("rewardedboost.iap.button.listener", (Action)delegate
					{
						IAP.OnPermanentSeedBoostButtonClicked();
					});

					Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.RewardedBoost);
				}
				else if (type.Equals("harvest"))
				{
                    // Evaluated once when the menu opens. Each listener recomputes its own flag
                    // when clicked.
                    bool toX4 = PlayerUtils.game.player.permanentHarvestMultiplier == 2;
					uiContext.SetValue("rewardedboost.rewarded.title", "Upgrade harvest?");
					uiContext.SetValue("rewardedboost.rewarded.description", "WATCH A SHORT VIDEO TO" + "<size=54>" + (toX4 ? "<color=#3F27A4FF>\nquadruple" : "<color=#66AB44FF>\ndouble") + " your\nharvests\n" + "</color></size>" + "for the next 5 minutes?");
                    uiContext.SetValue("rewardedboost.rewarded.button.text", "Watch");

                    Sprite from = UtilVisualFactory.Instance.GetSprite(toX4 ? "rewardedharvestX2" : "rewardedharvestX1");
                    Sprite to = UtilVisualFactory.Instance.GetSprite(toX4 ? "rewardedharvestX4" : "rewardedharvestX2");
					uiContext.SetValue("rewardedboost.rewarded.from.image", from);
					uiContext.SetValue("rewardedboost.rewarded.to.image", to);
					uiContext.SetValue("rewardedboost.rewarded.button.listener", (Action)delegate
					{
						OnRewardedHarvestBoostButtonClicked();
					});
					if (store.didFetchProducts)
					{
						IAP.RewardedBoostMenu_IAPBar(true, toX4 ? "farmest_permanentharvestboost_tier2" : "farmest_permanentharvestboost");
					}
					else
					{
						store.FetchProducts(delegate(bool value)
						{
							IAP.RewardedBoostMenu_IAPBar(value, toX4 ? "farmest_permanentharvestboost_tier2" : "farmest_permanentharvestboost");
						});
					}
                    Sprite productSprite = UtilVisualFactory.Instance.GetSprite(toX4 ? "iap_harvestX4" : "iap_harvestX2");
					uiContext.SetValue("rewardedboost.iap.image", productSprite);
					uiContext.SetValue("rewardedboost.iap.text", "<size=34>" + (toX4 ? "<color=#3F27A4FF>" : "<color=#D9864AFF>") + "PERMANENT</color></size>\n<size=38>" + (toX4 ? "QUADRUPLE" : "DOUBLE") + "\nHARVEST</size>");
					uiContext.SetValue("rewardedboost.iap.button.listener", (Action)delegate
					{
                        IAP.OnPermanentHarvestBoostButtonClicked();
					});

					Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.RewardedBoost);
				}
			}

            /// <summary>
            /// The close event, sound and Pop run right after the video is requested, whether or
            /// not one could be shown. The boost entity, with a 300 s timer, is only created in the
            /// video's reward callback.
            /// </summary>
            private static void OnRewardedSeedBoostButtonClicked()
            {
                if (GameServices.GetAdManager().CanShowRewardedVideo())
                {
                    GameServices.GetAdManager().ShowRewardedVideo(() =>
                    {
                        // Adding SeedBoost to a new entity is what UpdateSeedBoost then sees
                        // through hasSeedBoost.
                        Entitas.Pools.sharedInstance.game.CreateEntity().AddSeedBoost(300);
                        UiUtils.UpdateSeedBoost();
                        AnalyticsUtils.SendUIEvent("rewarded_boost_seed", "boost_seed_menu");
                    });
                }

                AnalyticsUtils.SendUIEvent("close", "boost_seed_menu");
                GameServices.GetAudioService().PlayEffect("uiclose");
                Main.GetInstance().menuManager.Pop();
            }

            private static void OnRewardedHarvestBoostButtonClicked()
            {
                // Read before the video, so all analytics names use the multiplier from the moment
                // of the click.
                bool toX4 = PlayerUtils.game.player.permanentHarvestMultiplier == 2;
                if (GameServices.GetAdManager().CanShowRewardedVideo())
                {
                    GameServices.GetAdManager().ShowRewardedVideo(() =>
                    {
                        Entitas.Pools.sharedInstance.game.CreateEntity().AddHarvestAccelerate(300);
                        UiUtils.UpdateHarvestAccelerate();
                        AnalyticsUtils.SendUIEvent(toX4 ? "rewarded_quad_production" : "rewarded_double_production", toX4 ? "quad_production_menu" : "double_production_menu");
                    });
                }

                AnalyticsUtils.SendUIEvent("close", toX4 ? "quad_production_menu" : "double_production_menu");
                GameServices.GetAudioService().PlayEffect("uiclose");
                Main.GetInstance().menuManager.Pop();
            }
		}

		// POPUPS

		public static void SetCurrentCatalogueTab(string type)
		{
			// Only stores the tab id; the list is rebuilt in UpdateCatalogueItems.
			currentCatalogueTab = type;
		}

		public static string GetCurrentCatalogueTab()
		{
			return currentCatalogueTab == null ? "none" : currentCatalogueTab;
		}

		/// <summary>
		/// Refreshes the shared widgets in one pass. Crop locks are updated first so that the crop
		/// catalogue reads current stock. The crop panel steps do nothing when no crop is selected.
		/// The catalogue tab is forced to the crop tab.
		/// </summary>
		public static void UpdateContext()
		{
			CropUtils.UpdateCropLocks();
			UpdateStorage();
			Player.UpdateXp();
			Player.UpdateGold();
			Crop.UpdateItemInfoPanel();
			Crop.UpdateItemInfoPanelTimer();
			UpdateCatalogueItems("catalogue_cropTab");
			UpdateHarvestAccelerate();
			UpdateSeedBoost();
			UpdateDailyChallengeButton();
		}

		/// <summary>
		/// Any value not listed falls back to the same text as STORE_ERROR.
		/// </summary>
		public static string GetStoreErrorMessage(StoreError error)
		{
			switch (error)
			{
			case StoreError.ALREADY_OWNED:
				return "You have already purchased this item!";
			case StoreError.PRODUCTS_NOT_FETCHED:
				return "Something went wrong connecting to the store! Please try again later.";
			case StoreError.PRODUCT_NOT_AVAILABLE:
				return "This product is not available at this time.";
			case StoreError.PURCHASE_CANCELLED:
				return "Purchase cancelled.";
			case StoreError.STORE_ERROR:
				return "Something went wrong with the purchase. Please try again later.";
			default:
				return "Something went wrong with the purchase. Please try again later.";
			}
		}

		/// <summary>
		/// Basic-type products are inserted at the front and others appended, so basic items lead
		/// the list in reverse enumeration order.
		/// </summary>
		public static void UpdateStorage()
		{
			Dictionary<string, ProductData> products = game.player.products;

			// Load the config of the product and sort if if it's a crop
			List<ProductData> productDataList = new List<ProductData>();
			foreach (KeyValuePair<string, ProductData> entry in products)
			{
				ProductConfigData savedProduct = ProductUtils.GetProductConfig(entry.Value.id);
				if (savedProduct.type.Equals("basic"))
				{
					productDataList.Insert(0, entry.Value);
				}
				else
				{
					productDataList.Add(entry.Value);
				}
			}

			// count advances for every product, but only products with a positive amount are
			// listed. Prefixes therefore match positions in productDataList: for [A:0, B:5] the
			// content is "storage.popup.list.item.1".
			int count = 0;
			List<string> refStrings = new List<string>();
			foreach (ProductData entry in productDataList)
			{
				if (entry.amount > 0)
				{
					refStrings.Add(string.Format("storage.popup.list.item.{0}", count));
				}
				count++;
			}

			// When nothing is in stock the content is the string "null", and no item fields are
			// written.
			if (refStrings.Count == 0)
			{
				uiContext.SetValue("storage.popup.list.content", "null");
				return;
			}

			string refString = string.Join(",", refStrings.ToArray());
			uiContext.SetValue("storage.popup.list.content", refString);

			// Fields are written for every entry, including ones with zero amount that are left
			// out of the content list.
			for (int i = 0; i < productDataList.Count; i++)
			{
				ProductData product = productDataList[i];
				ProductConfigData productData = ProductUtils.GetProductConfig(product.id);
				uiContext.SetValue(string.Format("storage.popup.list.item.{0}.name", i), productData.name);
				uiContext.SetValue(string.Format("storage.popup.list.item.{0}.value", i), product.amount);
				Sprite sprite = ProductVisualFactory.Instance.GetProductImage(product.id);
				uiContext.SetValue(string.Format("storage.popup.list.item.{0}.sprite", i), sprite);
			}
		}


		
		/// <summary>
		/// Writes the name and image, then presents the popup.
		/// </summary>
		public static void ShowItemDiscoveredPopup(string name, Sprite image)
		{
			uiContext.SetValue("itemdiscovered.text", name);
			uiContext.SetValue("itemdiscovered.image", image);

			Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.ItemDiscovered);
		}

		/// <summary>
		/// Stores the tab every time, but only "catalogue_cropTab" triggers a rebuild.
		/// </summary>
		public static void UpdateCatalogueItems(string type)
		{
			SetCurrentCatalogueTab(type);

			if (type.Equals("catalogue_cropTab"))
			{
				Crop.UpdateCropCatalogue();
			}
        }

        

        /// <summary>
        /// .id is read directly on each lookup result. A null or empty id means nothing of that
        /// kind unlocks at this level. The outer container is hidden only when all three are empty;
        /// otherwise each kind's sub-container shows or hides on its own.
        /// </summary>
        public static void UpdateLevelUpInfoPanel()
        {
            PlayerData player = PlayerUtils.game.player;

            string unlockedCrop = CropUtils.GetUnlockedCrop(player.xpLevel).id;
            string unlockedBuilding = BuildingUtils.GetUnlockedBuilding(player.xpLevel).id;
            string unlockedAnimal = AnimalUtils.GetUnlockedAnimal(player.xpLevel).id;


            if (string.IsNullOrEmpty(unlockedBuilding) && string.IsNullOrEmpty(unlockedCrop) && string.IsNullOrEmpty(unlockedAnimal))
            {
                uiContext.SetValue("levelup.unlockedcontainer", false);
            }
            else
            {
                uiContext.SetValue("levelup.unlockedcontainer", true);

                if (!string.IsNullOrEmpty(unlockedCrop))
                {
                    uiContext.SetValue("levelup.plantcontainer", true);
                    uiContext.SetValue("levelup.plantimage", CropVisualFactory.Instance.GetCropImage(unlockedCrop, 1, false));
					uiContext.SetValue("levelup.plantname", unlockedCrop + " seed");
                }
                else
                {
                    uiContext.SetValue("levelup.plantcontainer", false);
                }
                if (!string.IsNullOrEmpty(unlockedBuilding))
                {
                    uiContext.SetValue("levelup.buildingcontainer", true);

                    uiContext.SetValue("levelup.buildingimage", BuildingVisualFactory.Instance.GetBuildingSprite(unlockedBuilding, 1));
                    uiContext.SetValue("levelup.buildingname", unlockedBuilding);
                }
                else
                {
                    uiContext.SetValue("levelup.buildingcontainer", false);
                }
                if (!string.IsNullOrEmpty(unlockedAnimal))
                {
                    uiContext.SetValue("levelup.animalcontainer", true);

                    uiContext.SetValue("levelup.animalimage", AnimalVisualFactory.Instance.GetPreviewSprite(unlockedAnimal, 1));
                    uiContext.SetValue("levelup.animalname", unlockedAnimal);
                }
                else
                {
                    uiContext.SetValue("levelup.animalcontainer", false);
                }
            }

            uiContext.SetValue("levelup.level", "Level " + player.xpLevel);
            uiContext.SetValue("levelup.goldamount", PlayerUtils.CalculateLevelUpBonusForLevel().ToString());
        }

        /// <summary>
        /// At one hour or more the format is "H:MM:SS" with unpadded hours; below that it is
        /// "MM:SS". Only the Hours component is read, so days are dropped: 90 s gives "01:30", 3725
        /// s gives "1:02:05" and 25 h gives "1:00:00".
        /// </summary>
        public static string FormatTime(TimeSpan timeSpan)
        {
            string timerText = string.Empty;

            if (timeSpan.Hours > 0)
            {
                timerText += string.Format("{0:D1}:", timeSpan.Hours);

                timerText += string.Format("{0:D2}:", timeSpan.Minutes);

                timerText += string.Format("{0:D2}", timeSpan.Seconds);
            }
            else
            {
                timerText += string.Format("{0:D2}:", timeSpan.Minutes);

                timerText += string.Format("{0:D2}", timeSpan.Seconds);
            }

            return timerText;
        }

        /// <summary>
        /// Both the whole part and the single decimal are truncated, and a fraction below 0.1 is
        /// dropped. Examples: 2,345,678 gives "2.3m", 1,050,000 gives "1m", 1,999 gives "1.9k", 999
        /// gives "999". Negative values fall through to the plain number.
        /// </summary>
        public static string FormatGold(long num)
        {
            string result = string.Empty;

            if (num >= 1000000)
            {
                double millions = num / 1000000d;
                result += ((int)millions).ToString();
                double fraction = millions - (int)millions;
                if (fraction >= 0.1)
                {
                    result = result + "." + (int)(fraction * 10d);
                }
                result += "m";
                return result;
            }

            if (num >= 1000)
            {
                double thousands = num / 1000d;
                result += ((int)thousands).ToString();
                double fraction = thousands - (int)thousands;
                if (fraction >= 0.1)
                {
                    result = result + "." + (int)(fraction * 10d);
                }
                result += "k";
                return result;
            }

            result += (num).ToString();
            return result;
        }


        public static void UpdateSeedBoost()
		{
			bool exists = false;
			// An exception while reading the boost flag is logged and treated as no active boost.
			try
			{
				exists = Entitas.Pools.sharedInstance.game.hasSeedBoost;
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}

			// Owners of the permanent boost always get "disabled". Otherwise an active timed boost
			// shows its countdown, and "ready" needs an available video, loaded config and
			// tutorials, and tutorials[4] completed.
			if (exists && !game.player.hasPermanentSeedBoost)
			{
				uiContext.SetValue("catalogue.boostbutton.state", "active");
				uiContext.SetValue("catalogue.boostbutton.timer", FormatTime(TimeSpan.FromSeconds(Entitas.Pools.sharedInstance.game.seedBoost.timer)));
			}
			else
			{
				if (GameServices.GetAdManager().CanShowRewardedVideo() && ConfigUtils.config != null && ConfigUtils.config.tutorials != null && ConfigUtils.config.tutorials[4].isCompleted && !game.player.hasPermanentSeedBoost)
				{
					uiContext.SetValue("catalogue.boostbutton.state", "ready");
				}
				else
				{
					uiContext.SetValue("catalogue.boostbutton.state", "disabled");
				}
			}
		}
        
		public static void UpdateHarvestAccelerate()
		{
			bool exists = false;
			// An exception is logged and treated as no active harvest boost, as in
			// UpdateSeedBoost.
			try
			{
				exists = Entitas.Pools.sharedInstance.game.hasHarvestAccelerate;
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}

			// An active boost shows "activeX4" when the permanent multiplier is 2 and "activeX2"
			// for any other multiplier.
			if (exists)
			{
                if (game.player.permanentHarvestMultiplier == 2)
                {
                    uiContext.SetValue("harvest.accelerate", "activeX4");
                    uiContext.SetValue("harvest.accelerate.timer", FormatTime(TimeSpan.FromSeconds(Entitas.Pools.sharedInstance.game.harvestAccelerate.timer)));
                }
                else
                {
                    uiContext.SetValue("harvest.accelerate", "activeX2");
                    uiContext.SetValue("harvest.accelerate.timer", FormatTime(TimeSpan.FromSeconds(Entitas.Pools.sharedInstance.game.harvestAccelerate.timer)));
                }
			}
			else
			{
				// With no active boost, the checks run in order: missing video, config or tutorial
				// progress gives "disabled"; a permanent 4 gives "disabled"; a permanent 2 offers
				// "readyX4"; anything else offers "readyX2".
				if (!GameServices.GetAdManager().CanShowRewardedVideo() || ConfigUtils.config == null || ConfigUtils.config.tutorials == null || !ConfigUtils.config.tutorials[4].isCompleted)
				{
					uiContext.SetValue("harvest.accelerate", "disabled");
				}
                else if (game.player.permanentHarvestMultiplier == 4)
				{
					uiContext.SetValue("harvest.accelerate", "disabled");
                }
                else if (game.player.permanentHarvestMultiplier == 2)
                {
                    uiContext.SetValue("harvest.accelerate", "readyX4");
                }
				else
				{
					uiContext.SetValue("harvest.accelerate", "readyX2");
				}
			}
            
            // The collect icon shows the effective multiplier, capped at 4. A permanent 4 gives
            // X4. A permanent 2 gives X4 with a boost and X2 without. Any other value gives X2
            // with a boost and X1 without.
            if (game.player.permanentHarvestMultiplier == 4)
            {
                uiContext.SetValue("harvest.collect.icon", UtilVisualFactory.Instance.GetSprite("collectX4"));
            }
            else if (game.player.permanentHarvestMultiplier == 2)
            {
                if (exists)
                {
                    uiContext.SetValue("harvest.collect.icon", UtilVisualFactory.Instance.GetSprite("collectX4"));
                }
                else
                {
                    uiContext.SetValue("harvest.collect.icon", UtilVisualFactory.Instance.GetSprite("collectX2"));
                }
            }
            else
            {
                if (exists)
                {
                    uiContext.SetValue("harvest.collect.icon", UtilVisualFactory.Instance.GetSprite("collectX2"));
                }
                else
                {
                    uiContext.SetValue("harvest.collect.icon", UtilVisualFactory.Instance.GetSprite("collectX1"));
                }
			}
		}

		/// <summary>
		/// A button shows only when its action is non-null, and its text and listener are written
		/// only then, so the text argument for an absent button is ignored. Each listener plays the
		/// tap sound before running the action. All values are set before the popup is presented.
		/// </summary>
		public static void ShowCustomPopup(string title, string text, string button1Text, Action option1, string button2Text, Action option2, float popupHeight = 0f, bool showCloseButton = true)
		{
			uiContext.SetValue("custompopup.title", title);
			uiContext.SetValue("custompopup.text", text);
			uiContext.SetValue("custompopup.closebutton.active", showCloseButton);
			uiContext.SetValue("custompopup.button1.active", option1 != null);
			if (option1 != null)
			{
				uiContext.SetValue("custompopup.button1.text", button1Text);
				Action uiListener = delegate
				{
					GameServices.GetAudioService().PlayEffect("uitap");
					option1();
				};
				uiContext.SetValue("custompopup.button1.listener", uiListener);
			}
			uiContext.SetValue("custompopup.button2.active", option2 != null);
			if (option2 != null)
			{
				uiContext.SetValue("custompopup.button2.text", button2Text);
				Action uiListener = delegate
				{
					GameServices.GetAudioService().PlayEffect("uitap");
					option2();
				};
				uiContext.SetValue("custompopup.button2.listener", uiListener);
			}
			uiContext.SetValue("custompopup.size", popupHeight);

			Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.CustomPopup);
		}

		public static void ShowScreenshotSharePopup(Sprite screenshot, Action shareAction)
		{
			uiContext.SetValue("screenshotshare.image", screenshot);

			// The width is the menu root's width minus 200. The height keeps the screenshot's
			// aspect ratio, adds 280 and is capped at 1450. Example: a width of 880 with a
			// 1080x1920 shot gives 880*1.78+280, about 1844, which is clamped to 1450.
			float imageAspectRatio = screenshot.textureRect.size.y / screenshot.textureRect.size.x;
			float newImageWidth = Main.GetInstance().menuManager.GetComponent<RectTransform>().sizeDelta.x - 200;
			float newImageHeight = newImageWidth * imageAspectRatio + 280;
			newImageHeight = Mathf.Clamp(newImageHeight, 0f, 1450f);

			uiContext.SetValue("screenshotshare.size", new Vector2(newImageWidth, newImageHeight));

			Action uiListener = delegate
			{
				GameServices.GetAudioService().PlayEffect("uitap");
				shareAction();
			};
			// The share listener plays the tap sound before the share action.
			uiContext.SetValue("screenshotshare.sharebutton", uiListener);

			Main.GetInstance().menuManager.PresentMenu(MenuSystem.MenuType.ScreenshotShare);
		}

		public static string FormatPrice(Product product)
		{
			// Returns the store's localised price string unchanged.
			return product.localPrice;
		}

		public static void UpdateDailyChallengeButton()
		{
			// Picks the completed or normal background and timer sprites from one
			// CanCompleteChallenge result.
			bool canCompleteChallenge = GameServices.GetDailyChallenge().CanCompleteChallenge();

			uiContext.SetValue("dailychallenge.button.bg", UtilVisualFactory.Instance.GetSprite(canCompleteChallenge ? "dailychallenge_bg_completed" : "dailychallenge_bg_normal"));
			uiContext.SetValue("dailychallenge.button.timer", UtilVisualFactory.Instance.GetSprite(canCompleteChallenge ? "dailychallenge_timer_completed" : "dailychallenge_timer_normal"));
		}

		/// <summary>
		/// Builds the challenge list with the same two-step pattern. An empty order list returns
		/// before anything is written, so the previous list stays.
		/// </summary>
		public static void UpdateDailyChallengeMenu(DailyChallenge dailyChallenge)
		{
			List<DailyChallengeOrder> orders = dailyChallenge.orders;

			List<string> refStrings = new List<string>();
			for (int i = 0; i < orders.Count; i++)
			{
				refStrings.Add(string.Format("dailychallenge.item.{0}", i));
			}

			if (refStrings.Count == 0)
			{
				return;
			}

			string refString = string.Join(",", refStrings.ToArray());
			uiContext.SetValue("dailychallenge.list", refString);
			bool canCompleteChallenge = GameServices.GetDailyChallenge().CanCompleteChallenge();

			//iterate
			int count = 0;
			foreach (DailyChallengeOrder combination in orders)
			{
				// A crop counts as obtained when CropUtils.GetCrop finds one of that type and
				// level. If not, its image and background use the greyscale material and the
				// checkmark is hidden.
				bool isCropUnlocked = CropUtils.GetCrop(combination.type, combination.level) != null;
				Sprite cropImage = CropVisualFactory.Instance.GetCropImage(combination.type, combination.level, false);
				// The name is looked up by level-1 in the crop type's plantNames.
				string cropName = CropUtils.GetCropConfig(combination.type).plantNames[combination.level - 1];

				uiContext.SetValue(string.Format("dailychallenge.item.{0}.image", count), cropImage);
				uiContext.SetValue(string.Format("dailychallenge.item.{0}.name", count), cropName);
				uiContext.SetValue(string.Format("dailychallenge.item.{0}.checkmark.enabled", count), isCropUnlocked);
				uiContext.SetValue(string.Format("dailychallenge.item.{0}.product.material", count), MaterialFactory.Instance.GetMaterial(isCropUnlocked ? "default" : "greyscale"));
				uiContext.SetValue(string.Format("dailychallenge.item.{0}.bg.material", count), MaterialFactory.Instance.GetMaterial(isCropUnlocked ? "default" : "greyscale"));
				count++;
			}

			// The sell button's materials and its paired enabled/disabled text flags all follow
			// CanCompleteChallenge. Exactly one text of each pair is active.
			uiContext.SetValue("dailychallenge.button.material", MaterialFactory.Instance.GetMaterial(canCompleteChallenge ? "default" : "greyscale"));
			uiContext.SetValue("dailychallenge.button.coin.material", MaterialFactory.Instance.GetMaterial(canCompleteChallenge ? "default" : "greyscale"));
			uiContext.SetValue("dailychallenge.button.sellTextEnabled", canCompleteChallenge);
			uiContext.SetValue("dailychallenge.button.sellTextDisabled", !canCompleteChallenge);
			uiContext.SetValue("dailychallenge.button.priceTextEnabled", canCompleteChallenge);
			uiContext.SetValue("dailychallenge.button.priceTextDisabled", !canCompleteChallenge);
		}
	}
}
