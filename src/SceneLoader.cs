/*
 * Shared scene switcher that shows a loading canvas, runs subclass-specific preparation, then
 * loads the target scene asynchronously while a loading bar reads its combined progress. Only one
 * load runs at a time per instance, and the most recently awakened loader becomes the static
 * Instance. Preparation sees the old scene in CurrentScene and the target in _sceneToLoad, because
 * CurrentScene changes only after the new scene has loaded.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour, LoadingBar.IProgressComponent {

    public GameObject[] deleteBeforeLoad;

    public GameObject loadingCanvas;
    public LoadingBar bar;

    internal bool reloadMap;

    static string _currentScene;
    string _sceneToLoad;

    bool _shouldWait;
    float _beforeLoadProgress;
    private AsyncOperation loadingOperation;
    
    public static string CurrentScene {
        // Until a load through this class completes, the active Unity scene name is reported.
        get {
            if (_currentScene == null)
                return SceneManager.GetActiveScene().name;
            return _currentScene;
        }
        private set {
            _currentScene = value;
        }
    }

    public static void Load(string scene, bool handleBeforeLoad = true)
    {
        if (!Instance.IsLoading)
        {
            Instance._sceneToLoad = scene;
            Instance.StartCoroutine(Instance.LoadingCoroutine(scene, handleBeforeLoad));
        }
        else
            Debug.LogError("Already loading a scene");
    }

    public static void ReloadScene()
    {
        Load(CurrentScene);
    }

    public bool ShouldWaitWithLoading {
        get { return _shouldWait; }
        // While a load is running, true holds the finished scene back from activating and false
        // releases it.
        set {
            _shouldWait = value;
            if (loadingOperation != null)
            {
                loadingOperation.allowSceneActivation = !value;
            }
        }
    }

    public static SceneLoader Instance { get; private set; }

    public bool IsLoading { get { return loadingOperation != null; } }

    void Awake()
    {
        Instance = this;
        bar.AddComponent(this);
    }

    public float Progress
    {
        get
        {
            // Preparation counts 0.4, the start marker 0.1 and scene loading up to 0.5: at
            // preparation 1 and scene 0.9 the sum is 0.4 + 0.1 + 0.5 = 1.
            var progress = BeforeLoadProgress * 0.4f + this.progress;
            if (loadingOperation != null)
            {
                return (progress += (loadingOperation.progress + 0.1f) / 2f);
            }

            return progress;

        }
    }

    public virtual float BeforeLoadProgress
    {
        get
        {
            return _beforeLoadProgress;
        }
    }

    IEnumerator LoadingCoroutine(string scene, bool handleBeforeLoad)
    {
        loadingCanvas.SetActive(true);
        if(Time.timeScale != 1)
            Time.timeScale = 1;
        
        // One frame passes so the canvas is drawn before preparation starts.
        yield return new WaitForEndOfFrame();
        if (handleBeforeLoad)
        {
            yield return StartCoroutine(BeforeLoad());
            // Assets freed by BeforeLoad are unloaded and collected before the new scene adds its
            // own.
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        progress += 0.1f;
        loadingOperation = SceneManager.LoadSceneAsync(scene);

        loadingOperation.allowSceneActivation = false;

        while (loadingOperation.progress < 0.89f || !bar.IsAnimationFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        // Activation stays blocked if a caller asked to wait; loading then finishes only when
        // ShouldWaitWithLoading is set to false.
        loadingOperation.allowSceneActivation = !ShouldWaitWithLoading;
        yield return loadingOperation;
        CurrentScene = scene;
    }

    private float progress;

    #region Before Load
    internal virtual IEnumerator BeforeLoad()
    {
        foreach (GameObject obj in deleteBeforeLoad)
            Destroy(obj);

        _beforeLoadProgress = 1;

        // Map area prefabs are loaded only from a map scene to a map scene (the special maps
        // included). Leaving the maps unloads them instead.
        if (Strings.IsMapScene(CurrentScene))
        {
            if (Strings.IsMapScene(_sceneToLoad))
            {
                // A new MapZone.Resource, sized by the queued area count, is filled from Resources
                // at Map Zones/<zone type>/AreaPrefab<area>.
                _beforeLoadProgress = 0;

                Map.ForceUpdateInfo();

                MapZone itemToLoad = MapZone.GetFromAsset(Zone.Loaded);

                Queue<Area.Type> areasToLoad = new Queue<Area.Type>(itemToLoad.GetAreaPrefabsToLoad());

                // Each area adds the clamped increment: with 4 areas it is 0.25 - 0.2 = 0.05, with
                // 10 it becomes 0; progress is set to 1 afterwards either way.
                float progressIncrement = 1f / itemToLoad.areas.Length - 0.2f;

                ApplicationManager.Instance.mapZoneResource = new MapZone.Resource(areasToLoad.Count);

                while (areasToLoad.Any())
                {
                    Area.Type area = areasToLoad.Dequeue();

                    string path = string.Format("{0}{1}/{2}", "Map Zones/", itemToLoad.type.ToString(), "AreaPrefab" + area.ToString());

                    ResourceRequest request = Resources.LoadAsync<MapAreaResource>(path);
                    yield return request;

                    MapAreaResource item = (MapAreaResource)request.asset;

                    ApplicationManager.Instance.mapZoneResource.AddItem(item, area);
                   

                    _beforeLoadProgress += Mathf.Clamp01(progressIncrement);
                }

                _beforeLoadProgress = 1;
            }
            else
            {
                MapZone.Resource.Unload();
            }
        }

        // Leaving the Game scene drops the level graphics reference so the later unused-asset pass
        // can free the set.
        if (CurrentScene.Equals("Game"))
        {
            ApplicationManager.Instance.LevelGraphics = null;
        }

        yield return new WaitForEndOfFrame();
    }
    #endregion
}
