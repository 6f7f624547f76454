using System;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts from a reset engine with a data folder of its own.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataFolder;

		protected GameTest()
		{
			DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("GAME_DATA", DataFolder);
			Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
			Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null);
			// The game's web requests (the shop's offer file) go to a closed port on this machine, not the internet.
			Environment.SetEnvironmentVariable("GAME_WEB", "http://127.0.0.1:9");
			ResetGameStatics();
			Engine.Reset();
		}

		/// <summary>As in a new process: the game's static state that outlives its scenes (saved data, the store,
		/// the current scene, the loading steps, the ad SDK's start, the loaded cloud tables, the creator and hint modes) back to unset; the stand-ins clear theirs on Engine.Reset.</summary>
		protected static void ResetGameStatics()
		{
			Clear(typeof(CognitoContainer), "_instance", "<Container>k__BackingField", "<JsonData>k__BackingField");
			Clear(typeof(Purchaser), "m_StoreController", "m_StoreExtensionProvider");
			Clear(typeof(SceneLoader), "_currentScene");
			Clear(typeof(LoadingHelper), "<Instance>k__BackingField");
			Clear(typeof(FyberManager), "<Settings>k__BackingField", "_interstitial", "_rewardVideo");
			typeof(Purchaser).GetField("InitComplete").SetValue(null, new UnityEngine.Events.UnityEvent());
			DynamoDBWrapper.TablesLoaded = 0;
			DynamoDBWrapper.Scores?.Clear();
			DynamoDBWrapper.PendingGifts?.Clear();
			LevelCreator.isCreating = false;
			LevelImages.isCreating = false;
			LevelImagesUIManager.lastSortingLayerID = 0;
			HintSystem.shouldShowHints = false;
		}

		static void Clear(Type type, params string[] fields)
		{
			foreach (string name in fields)
				type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>Runs frames until done holds, for at most that many seconds.</summary>
		protected static bool RunUntil(Func<bool> done, float seconds = 15f)
		{
			for (float t = 0; t < seconds && !done(); t += 0.1f)
				Engine.Run(0.1f);
			return done();
		}

		/// <summary>Starts the game as the host does: scenes registered, "Loading" loaded.</summary>
		protected void StartGame()
		{
			Host.Program.Start();
		}

		public virtual void Dispose()
		{
			// The engine's reset sends no messages: the level is left first, so its quests stop listening to the static pickup events.
			if (Level.Instance != null)
				UnityEngine.Object.DestroyImmediate(Level.Instance.gameObject);
			Engine.Reset();
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}
	}
}
