// Stands in for Unity's engine: the host's side of it (Unity has no such API): frames, scenes, assets, reset.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static partial class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static List<Action> posts = new List<Action>();
		static readonly object postsLock = new object();
		static string pendingScene;
		static AsyncOperation pendingLoad;

		public static event Action Resetting;
		public static event Action<string> Logged;

		public static bool QuitRequested { get; internal set; }
		public static string ActiveSceneName { get; private set; } = "";

		// Destroys every object at once without messages and forgets everything the engine holds.
		public static void Reset()
		{
			foreach (Component c in components) { c.m_Destroyed = true; c.m_GameObject.m_Destroyed = true; }
			roots.Clear();
			components.Clear();
			fixedUpdaters.Clear();
			updaters.Clear();
			lateUpdaters.Clear();
			startQueue.Clear();
			deferredAssets.Clear();
			destroys.Clear();
			invokes.Clear();
			coroutines.Clear();
			lock (postsLock) posts.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			assets.Clear();
			pendingScene = null;
			pendingLoad = null;
			building = 0;
			inFrame = false;
			Time.Reset();
			InputState.Reset();
			Physics2D.Reset();
			PlayerPrefs.Forget();
			UnityEngine.SceneManagement.SceneManager.Reset();
			Screen.SetResolution(1080, 1920, true);
			QuitRequested = false;
			ActiveSceneName = "";
			Resetting?.Invoke();
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		public static void RegisterAsset(string path, Object asset) => assets[path] = asset;

		// Runs build as a scene builder does: scripts get no messages until it ends, then Awake and OnEnable
		// run on what is active; listeners added meanwhile are kept by Instantiate and RemoveAllListeners, as wired ones.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0) WakeAll();
		}

		// Makes go a prefab: outside the scene, so it gets no messages and is not found; Instantiate puts copies in the scene.
		public static GameObject Prefab(GameObject go)
		{
			go.transform.Detach();
			go.m_IsAsset = true;
			Sync(go);
			return go;
		}

		public static void Post(Action action)
		{
			lock (postsLock) posts.Add(action);
		}

		public static void Run(float seconds)
		{
			double end = Time.s_UnscaledTime + seconds - 1e-6;
			while (Time.s_UnscaledTime < end) Frame();
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				List<Action> due;
				lock (postsLock) { due = posts; posts = new List<Action>(); }
				foreach (Action a in due)
				{
					try { a(); }
					catch (Exception e) { Debug.LogException(e); }
				}
				InputState.BeginFrame();
				Time.s_UnscaledDeltaTime = deltaTime;
				Time.s_UnscaledTime += deltaTime;
				Time.s_DeltaTime = deltaTime * Time.timeScale;
				Time.s_Time += Time.s_DeltaTime;
				RunStarts();
				while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
				{
					Time.s_FixedTime += Time.fixedDeltaTime;
					Time.s_InFixedStep = true;
					try
					{
						RunStarts();
						RunPhase(fixedUpdaters, m => m.FixedUpdate);
						Physics2D.Step();
					}
					finally { Time.s_InFixedStep = false; }
				}
				RunStarts();
				RunPhase(updaters, m => m.Update);
				RunInvokes();
				RunCoroutines(false);
				RunPhase(lateUpdaters, m => m.LateUpdate);
				RunCoroutines(true);
				RunDestroys();
				RunSceneLoad();
				InputState.EndFrame();
				Compact();
			}
			finally { inFrame = false; }
		}

		// Every live object in the scene: the roots first, then their children, level by level.
		public static List<GameObject> AllGameObjects(bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots)
				if (!root.m_Destroyed && (includeInactive || root.activeSelf)) list.Add(root);
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.m_Children)
					if (includeInactive || child.m_GameObject.m_ActiveSelf) list.Add(child.m_GameObject);
			return list;
		}

		internal static void Log(string line)
		{
			line = line.Replace("\r", "").Replace('\n', ' ');
			Console.WriteLine(line);
			Logged?.Invoke(line);
		}

		// A load asked for outside a frame happens at once; inside one, at the frame's end, as in Unity.
		internal static bool RequestScene(string name, AsyncOperation load)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			if (load == null && !inFrame) { LoadNow(name); return true; }
			pendingScene = name;
			pendingLoad = load;
			return true;
		}

		// An asynchronous load holds at 0.9 until its activation is allowed.
		static void RunSceneLoad()
		{
			if (pendingScene == null) return;
			AsyncOperation load = pendingLoad;
			if (load != null)
			{
				load.progress = 0.9f;
				if (!load.allowSceneActivation) return;
			}
			string name = pendingScene;
			pendingScene = null;
			pendingLoad = null;
			LoadNow(name);
			if (load != null) { load.progress = 1f; load.isDone = true; }
		}

		static void LoadNow(string name)
		{
			UnityEngine.SceneManagement.Scene previous = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
			foreach (GameObject root in roots.ToArray())
				if (!root.m_KeepOnLoad) DestroyNow(root, true);
			ActiveSceneName = name;
			building++;
			try { scenes[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building--; }
			WakeAll();
			UnityEngine.SceneManagement.SceneManager.RaiseLoaded(previous);
		}
	}
}
