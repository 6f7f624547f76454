// Stands in for Unity's engine: the application, its folders and platform.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder;

		// The repository's Assets folder: GAME_ASSETS, else found beside Game.csproj above the program.
		public static string dataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
				if (!string.IsNullOrEmpty(env)) return env;
				if (dataFolder != null) return dataFolder;
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return dataFolder = Path.Combine(d.FullName, "Assets");
				return dataFolder = Path.Combine(AppContext.BaseDirectory, "Assets");
			}
		}

		// GAME_DATA, else a folder under the system's temp folder.
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_DATA");
				string path = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string identifier => "com.company.game";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static NetworkReachability internetReachability =>
			Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		// Sends OnApplicationQuit to the scripts, saves the preferences and tells the host to stop.
		public static void Quit()
		{
			if (StandIn.Engine.QuitRequested) return;
			StandIn.Engine.QuitRequested = true;
			foreach (Component c in StandIn.Engine.LiveComponents<Component>())
				StandIn.ScriptMessages.Send(c, c.m_Messages.OnApplicationQuit);
			PlayerPrefs.Save();
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
}
