/*
 * Drives the main menu. It keeps a static instance and hides the loading overlay when start-up
 * completes, refreshing the Facebook button on success. It quits on the back key and routes button
 * presses to scene loads or a Facebook login. The login path first awaits an internet check;
 * without connectivity it hides the overlay and shows the no-internet panel instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MenuUIManager : MonoBehaviour
{
	public static MenuUIManager Instance { get; set; }

    // *** UI ***
    private const string CONNECT = "Connect";

    public GameObject loading;
    public Button facebookButton;
    public TextMeshProUGUI facebookButtonText;

    // *** AWAKE AND START ***
    private void Awake()
    {
        // Only the first instance registers itself; a later one still runs but is not reachable
        // through Instance.
        if (Instance == null)     // Singleton Pattern
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Listeners left by an earlier load of the menu are dropped, so only this instance's
        // handler reacts when start-up completes.
        AmazonManager.StartUpCompleted.RemoveAllListeners();
        AmazonManager.StartUpCompleted.AddListener(r =>
        {
            loading.SetActive(false);
            if (r == ActionResult.Success)
            {
                SetFacebookButtonState();
            }
        });
        ApplicationManager.Instance.selectedLevelIndex = 0;
        // The button is set now from the current login state and set again by the listener above
        // once start-up succeeds.
        SetFacebookButtonState();
    }

    // *** CHECK FOR QUIT ON BACK BUTTON ***
    private void Update()
    {
        // In Unity the Android back key arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

	private void OnDestroy()
	{
		if (Instance != null)
		{
			Instance = null;
		}
	}

	// *** BUTTONS ***
	public void PlayButtonPressed()
    {
        SceneLoader.Load(scene: "Map");
    }

    public void ConnectToFacebook()
    {
        loading.SetActive(true);
        StartCoroutine(ConnectToFBCoroutine());
    }

    public void OpenFacebookPage()
    {
        Application.OpenURL("fb://page/000000000000000/");
    }

    private IEnumerator ConnectToFBCoroutine()
    {
        // Yielding the check lets it finish, so HasInternet is current on the next line.
        yield return InternetChecker.CheckInternet();

        if (InternetChecker.HasInternet)
        {
            AmazonManager.FacebookManager.HandleLogIn();
        }
        else
        {
            loading.SetActive(false);
            MenuReferences.Instance.noInternet.SetActive(true);
        }
    }

    public void SetFacebookButtonState()
    {
        if (AmazonManager.FacebookManager.IsLoggedIn)
        {
            facebookButton.gameObject.SetActive(false);
        }
        else
        {
            facebookButton.gameObject.SetActive(true);
        }
    }

    private IEnumerator LoadGraphicsSet()
    {
        // The flag is raised before the asynchronous load starts and lowered only after the asset
        // is stored, so it brackets the whole load.
        SceneLoader.Instance.ShouldWaitWithLoading = true;
        Debug.Log("Loading graphic set.");
        // The enum name is appended to the folder, giving the resource path "Graphic Sets/Egypt".
        var request = Resources.LoadAsync<GraphicsSet>("Graphic Sets/" + Area.Type.Egypt.ToString());
        yield return request;
        Debug.Log("Graphic set loaded.");
        ApplicationManager.Instance.LevelGraphics = (GraphicsSet)request.asset;
        SceneLoader.Instance.ShouldWaitWithLoading = false;
    }

    public void LoadMansionScene()
    {
        SceneManager.LoadScene("Mansion");
    }
}
