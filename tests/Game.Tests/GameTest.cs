using System;
using System.IO;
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
			Engine.Reset();
		}

		/// <summary>Starts the game as the host does: scenes registered, "Loading" loaded.</summary>
		protected void StartGame()
		{
			Host.Program.Start();
		}

		public void Dispose()
		{
			Engine.Reset();
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}
	}
}
