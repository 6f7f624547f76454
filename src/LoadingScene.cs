/*
 * Startup screen that waits for the Facebook manager to initialise, then either logs the player in
 * or goes straight to the menu, loading the next scene in the background. A coroutine holds scene
 * activation until the loading bar animation ends and, for online logged-in players, until
 * LoadingHelper reports all steps finished. Progress merges those steps, asset download and scene
 * loading into one fraction for the bar.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour, LoadingBar.IProgressComponent
{

    public class InternetCheckedEvent : UnityEvent<bool> { }

    public LoadingBar sceneLoadingBar;

    private InternetCheckedEvent InternetChecked = new InternetCheckedEvent();
    private AssetBundleDownloader assetDownloader;
    private AsyncOperation loadingOperation;

    public static LoadingScene Instance{ get; set; }



    
    #region Unity Functions

    /// <summary>
    /// The first instance keeps the static reference; StartUp runs only once the Facebook manager
    /// signals InitComplete, and not at all if no manager exists.
    /// </summary>
    private void Awake()
    {
        if(Instance == null)
            Instance = this;

        assetDownloader = GetComponent<AssetBundleDownloader>();
        sceneLoadingBar.AddComponent(this);

        if(AmazonManager.FacebookManager != null)
        AmazonManager.FacebookManager.InitComplete.AddListener(()=>
                                   StartCoroutine(StartUp())    
                                  
                                                       );
    }

    private void OnDestroy()
    {
       
        Instance = null;
    }

    void Start()
    {
		// In level-creator mode the startup flow is skipped and the creator scene opens at once.
		if (LevelCreator.isCreating)
		{
			SceneManager.LoadScene ("Game LC");
			return;
		}

    }
    #endregion





    IEnumerator StartUp()
    {
        // Every branch without a logged-in player or without internet ends in the menu; otherwise
        // login waits for initialisation, and a loading failure also falls back to the menu.
        if(AmazonManager.FacebookManager.IsLoggedIn_Core) {
            yield return StartCoroutine(InternetChecker.CheckInternet());

            if (InternetChecker.HasInternet)
            {
                if(AmazonManager.FacebookManager.DidInit)
                    OnInit();
                else {
                    AmazonManager.FacebookManager.InitComplete.AddListener(OnInit);
                    AmazonManager.LoadingFailed.AddListener(()=>LoadScene("Menu"));
                }
            }
            else 
            {
                LoadScene("Menu");
            }

        }
        else
        {
            LoadScene("Menu");
        }

    }

    void OnInit() {
        if(!AmazonManager.FacebookManager.IsLoggedIn_Core)
            LoadScene("Menu");
        else
            AmazonManager.FacebookManager.HandleLogIn();
    }

    public void LoadScene(string sceneName)
    {
        // Needs a LoadLevelHelper on this object; when it is enabled, sceneName is ignored and the
        // helper's level index and graphics set open the Game scene directly.
        LoadLevelHelper helper = GetComponent<LoadLevelHelper>();
        if (helper.enabled)
        {
            if (LevelCreator.isCreating)
            {
                SceneManager.LoadScene("Game LC");
                return;
            }

            ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(helper.levelIndex)), helper.levelIndex);
            ApplicationManager.Instance.LevelGraphics = Resources.Load<GraphicsSet>("Graphic Sets/" + helper.graphicsSet);
            SceneManager.LoadScene("Game");
            return;
        }

        StartCoroutine(LoadingCoroutine(sceneName));
    }

    public float Progress
    {
        get
        {
            // Each finished loading step adds 1 to both sums, while download and scene loading
            // weigh 5 each: 2 finished steps, download 0.5 and scene 0.9 give (2 + 2.5 + 5) / 12 ≈
            // 0.79.
            float progress = 0;
            int steps = 0;

            if (AmazonManager.FacebookManager.IsLoggedIn_Core)
                foreach(LoadingStep step in LoadingHelper.Instance.LoadingSteps.Keys)
                {
                    if (LoadingHelper.Instance.LoadingSteps[step])
                    {
                        progress++;
                        steps++;
                    }
                }

            progress += (assetDownloader.DownloadProgress * 5f);
            steps += 5;

            if(loadingOperation != null)
            {
                progress += (loadingOperation.progress + 0.1f) * 5f;
            }
            steps += 5;

            return progress / ((float)(steps)) ;

        }
    }

    public IEnumerator LoadingCoroutine(string sceneName)
    {
        loadingOperation = SceneManager.LoadSceneAsync(sceneName);
        loadingOperation.allowSceneActivation = false;

        // Unity stops progress near 0.9 while activation is disallowed, so 0.89 means the scene is
        // ready and only the bar is awaited.
        while (loadingOperation.progress < 0.89f || !sceneLoadingBar.IsAnimationFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        if (AmazonManager.FacebookManager != null)
            if (AmazonManager.FacebookManager.IsLoggedIn_Core)
                if (InternetChecker.HasInternet)
                {
                    while (!LoadingHelper.Instance.DidFinishLoading)
                        yield return new WaitForEndOfFrame();
                }

        loadingOperation.allowSceneActivation = true;
    }

}
