// Stands in for Unity's engine: scenes, built by the builders the host registered.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex => Engine.sceneOrder.IndexOf(name);
		public bool IsValid() => !string.IsNullOrEmpty(name);
		public override string ToString() => name;
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName };

		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, null);

		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < Engine.sceneOrder.Count) LoadScene(Engine.sceneOrder[sceneBuildIndex]);
			else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
		}

		// Null when the scene is unknown, as in Unity.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation load = new AsyncOperation();
			return Engine.RequestScene(sceneName, load) ? load : null;
		}

		internal static void RaiseLoaded(Scene previous)
		{
			Scene scene = GetActiveScene();
			foreach (UnityAction<Scene, Scene> a in activeSceneChanged?.GetInvocationList() ?? new System.Delegate[0])
				Call(() => a(previous, scene));
			foreach (UnityAction<Scene, LoadSceneMode> a in sceneLoaded?.GetInvocationList() ?? new System.Delegate[0])
				Call(() => a(scene, LoadSceneMode.Single));
		}

		static void Call(System.Action a)
		{
			try { a(); }
			catch (System.Exception e) { Debug.LogException(e); }
		}

		internal static void Reset()
		{
			sceneLoaded = null;
			activeSceneChanged = null;
		}
	}
}
