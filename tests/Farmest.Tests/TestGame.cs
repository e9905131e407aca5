using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Area730.Notifications;
using BrataRen.DataBinding.Core;
using BrataRen.Farmest;
using BrataRen.Framework.Services.StoreSystem;
using Entitas;
using Newtonsoft.Json;
using Suru.Analytics;
using UnityEngine;
using Xunit;

// The tests run one at a time: the game keeps static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as example/ does: the same scene, host and player loop, from a fresh persistent-data folder.
public class TestGame : IDisposable
{
	/// <summary>
	/// Each game gets a new folder. Start and Restart reuse it, so saved data carries over between
	/// starts of one game.
	/// </summary>
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "farmest-tests", Guid.NewGuid().ToString("N"));
	public Scene.Objects scene;
	public Host host;

	public TestGame()
	{
		Start();
	}

	// Starts the game on the current persistent data, as a new process would, and runs it for the settle time.
	public void Start(float settle = 0.5f)
	{
		PlayerLoop.Reset();
		// Cleared before the scene is built, so nothing from the previous game's pool, session or
		// handlers is seen by the new one.
		ForgetStaticState();
		PlayerLoop.SetPersistentDataPath(dataPath);
		scene = Scene.Build();
		host = new Host(scene);
		Wait(settle);
	}

	// Quits (the game saves) and starts again on the same data.
	public void Restart()
	{
		Run("quit");
		Start();
	}

	// A started game whose tutorial is done, with the given level and gold: the saved player is edited between two starts.
	public static TestGame Veteran(int xpLevel = 10, int gold = 5000)
	{
		TestGame game = new TestGame();
		game.Run("quit");
		PlayerData player = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("player", ""));
		player.xpLevel = xpLevel;
		player.softCurrency = gold;
		// The keys are copied first, because setting a value while enumerating a dictionary's keys
		// throws.
		foreach (string id in player.tutorialData.Keys.ToList())
			player.tutorialData[id] = true;
		// Flushed before Start, so the next start loads the edited player.
		PlayerPrefs.SetString("player", JsonConvert.SerializeObject(player));
		PlayerPrefs.Save();
		game.Start();
		return game;
	}

	public string Run(string line)
	{
		string output = host.Run(line);
		// Any reply starting with "error" fails the test, and the message includes the command.
		Assert.False(output.StartsWith("error"), line + ": " + output);
		return output;
	}

	public void Wait(float seconds)
	{
		// Invariant culture keeps the number format fixed whatever the machine's culture. The
		// reply goes through host.Run directly, so it is not checked for errors.
		host.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "wait {0}", seconds));
	}

	public void Tap(Vector2 world)
	{
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", world.x, world.y));
	}

	public void Drag(Vector2 from, Vector2 to)
	{
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
	}

	// A swipe from the harvester button to the world point.
	public void Harvest(Vector2 to)
	{
		Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "harvest {0} {1}", to.x, to.y));
	}

	// Clicks the button and lets the menus it opens or closes settle.
	public void Click(string name, int n = 1)
	{
		Run("click " + name + " " + n);
		Wait(0.1f);
	}

	public Pool pool { get { return Pools.sharedInstance.game; } }
	public PlayerData player { get { return PlayerUtils.game.player; } }
	public MenuSystem.MenuType activeMenu { get { return scene.menuManager.activeMenu.type; } }

	public object Ui(string path)
	{
		return ContextManager.Inst["ui"].GetValue(path);
	}

	// The world position of a grid cell (the centre of its tile).
	public Vector2 Cell(int x, int y)
	{
		return GridUtils.GetWorldGridPosition(pool.gridEntity.gridConfig, new IntVector2(x, y));
	}

	public Entity ItemAt(int x, int y)
	{
		return pool.gridEntity.grid.items[x, y];
	}

	public Entity[] Items(IMatcher matcher)
	{
		return pool.GetGroup(matcher).GetEntities().Where(e => !e.isDestroy).ToArray();
	}

	public IntVector2 EmptyBoughtCell()
	{
		return GridUtils.GetRandomEmptyTileFrom(pool.gridEntity);
	}

	public int Stored(string productId)
	{
		return ProductUtils.GetNumberOfProduct(productId);
	}

	public List<string> Events(string name)
	{
		return SuruAnalytics.events.Where(e => e.Key == name).Select(e => JsonConvert.SerializeObject(e.Value)).ToList();
	}

	public void Dispose()
	{
		// Quit is skipped if the test has already quit the game.
		if (!host.hasQuit)
			host.Run("quit");
		PlayerLoop.Reset();
		// A folder that cannot be deleted is left behind rather than failing the test.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	// What a new process would not carry over from the last test: the game's and the stand-ins' static state.
	static void ForgetStaticState()
	{
		Pools.sharedInstance = null;
		SessionUtils.sessionData = null;
		TutorialController.context.activeTriggers.Clear();
		ClearDelegates(TutorialController.context, typeof(TutorialContext));
		foreach (Type type in typeof(Main).Assembly.GetTypes().Concat(typeof(PlayerLoop).Assembly.GetTypes()))
		{
			// Open generic types are skipped, because their static fields cannot be set through
			// reflection.
			if (type.ContainsGenericParameters)
				continue;
			ClearDelegates(null, type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Readonly Entity fields are left alone; only assignable ones are reset.
				if (field.FieldType == typeof(Entity) && !field.IsInitOnly)
					field.SetValue(null, null);
			}
		}
		SuruAnalytics.events.Clear();
		AndroidNotifications.scheduled.Clear();
		NativeShare.sharedImages.Clear();
		AndroidStoreAdapter.testPurchasesSucceed = false;
		AdNetwork.rewardedShown = AdNetwork.interstitialsShown = AdNetwork.bannersShown = 0;
		AdNetwork.bannerVisible = false;
	}

	// Static (owner null) or instance event handlers, kept in delegate fields.
	static void ClearDelegates(object owner, Type type)
	{
		// With DeclaredOnly, an instance owner only loses the fields declared on the given type,
		// not inherited ones.
		BindingFlags flags = (owner == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (FieldInfo field in type.GetFields(flags))
		{
			// Const and readonly fields cannot be assigned, so they are skipped.
			if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral)
				field.SetValue(owner, null);
		}
	}
}
