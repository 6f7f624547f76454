/*
 * Tracks four startup steps in an observed dictionary and moves on once all of them are true.
 * Start subscribes one handler per service and builds the dictionary, and each handler sets its
 * step to true. After AddListener is called, every update runs OnLoadingStepStateChanged; when no
 * step is false it unsubscribes, cancels the timeout and either loads Menu or reports startup
 * success. LoadMenuDelayed starts a 12-second fallback that does the same scene work whether or
 * not the steps finished.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LoadingHelper : MonoBehaviour {
	#region Singleton implementation
		/// <summary>
		/// Gets instance
		/// </summary>
		public static LoadingHelper Instance {
			get;
			set;
		}

		private void Awake() {
			// Only the first instance is stored; later instances leave Instance unchanged.
			if(Instance == null) {
				Instance = this;
			}
		}
	#endregion

	public ObservedDictionary<LoadingStep, bool> LoadingSteps {
		get;
		set;
	}

	public bool DidFinishLoading {
		get {
			// True only when every step is true; an empty dictionary would also count as finished.
			return !LoadingSteps.ContainsValue(false);
		}
	}

	private void Start() {
		AmazonManager.CognitoManager.SyncComplete.AddListener(OnCognitoSyncComplete);
		AmazonManager.DynamoDBManager.TablesLoaded.AddListener(OnDynamoDBLoadingComplete);
		// A failed table load also marks the DynamoDB step done, so the failure does not hold up
		// loading.
		AmazonManager.DynamoDBManager.TableLoadingFailed.AddListener(OnDynamoDBLoadingComplete);
		Purchaser.InitComplete.AddListener(OnPurchaserInitComplete);

		InitializeLoadingSteps();
	}

	/// <summary>
	/// Initializes the loading steps.
	/// </summary>
	public void InitializeLoadingSteps() {
		// Purchaser is seeded from its current state because its InitComplete may already have
		// fired before Start subscribed.
		LoadingSteps = new ObservedDictionary<LoadingStep, bool>() {
			{ LoadingStep.Facebook, false },
			{ LoadingStep.DynamoDB, false },
			{ LoadingStep.Cognito, false },
			{ LoadingStep.Purchaser, Purchaser.IsInitComplete }
		};
	}

	/// <summary>
	/// Handles loading next scene
	/// </summary>
	private void OnLoadingStepStateChanged() {
		// This runs on every dictionary update, so any step still false means keep waiting.
		if(LoadingSteps.ContainsValue(false)) {
			return;
		}

		// After this, AddListener must be called again before the next round of steps can trigger
		// it.
		LoadingSteps.Updated -= OnLoadingStepStateChanged;

		// Cancelling the pending timeout stops the fallback from repeating the same load or event
		// later.
		if(loadMenuDelayedRoutine != null) {
			StopCoroutine(loadMenuDelayedRoutine);
			loadMenuDelayedRoutine = null;
		}

		var scene = SceneLoader.CurrentScene;
		if(scene.Equals("Loading")) {
			LoadingScene.Instance.LoadScene("Menu");
		}
		// Needed if last scene was Map, Menu or Game
		else if(scene.Equals("Menu") || Strings.IsMapScene(scene) || scene.Equals("Game")) {
			AmazonManager.StartUpCompleted.Invoke(ActionResult.Success);
			// Purchaser stays true, and the other three steps are reset so the next sync round
			// starts unfinished.
			LoadingSteps.ReplaceSilently(LoadingStep.Facebook, false);
			LoadingSteps.ReplaceSilently(LoadingStep.Cognito, false);
			LoadingSteps.ReplaceSilently(LoadingStep.DynamoDB, false);
		}
	}

	public void OnFacebookLoadingComplete() {
		LoadingSteps[LoadingStep.Facebook] = true;
	}

	private void OnCognitoSyncComplete() {
		LoadingSteps[LoadingStep.Cognito] = true;

		// The flag makes the 30 gold bars a one-time grant on the first successful sync.
		if(!CognitoWrapper.HasConnectedToFacebook) {
			GoldBars.Current += 30;
			CognitoWrapper.HasConnectedToFacebook = true;
		}
	}

	private void OnDynamoDBLoadingComplete() {
		LoadingSteps[LoadingStep.DynamoDB] = true;
	}


	private void OnPurchaserInitComplete() {
		LoadingSteps[LoadingStep.Purchaser] = true;
	}

	public void AddListener() {
		LoadingSteps.Updated += OnLoadingStepStateChanged;
	}

	#region Loading Timeout
		private delegate void LoadingDelegate();

		private Coroutine loadMenuDelayedRoutine;

		/// <summary>
		/// Loads the menu delayed.
		/// </summary>
		public void LoadMenuDelayed() {
			LoadingDelegate handleLoading = null;
			var scene = SceneLoader.CurrentScene;
			if(scene.Equals("Loading")) {
				handleLoading = HandleLoadingScene;
			} else if(scene.Equals("Menu") || Strings.IsMapScene(scene) || scene.Equals("Game")) {
				handleLoading = HandleOtherScenes;
			}

			loadMenuDelayedRoutine = StartCoroutine(LoadMenuDelayedCoroutine(handleLoading));
		}

		IEnumerator LoadMenuDelayedCoroutine(LoadingDelegate handleLoading) {
			// After 12 seconds the load is flagged as weak-internet and the handler runs
			// regardless of which steps are still false.
			yield return new WaitForSeconds(12f);

			ApplicationManager.LoadedWithWeakInternet = true;
			handleLoading();
		}

		private void HandleLoadingScene() {
			SceneManager.LoadScene("Menu");
		}

		private void HandleOtherScenes() {
			AmazonManager.StartUpCompleted.Invoke(ActionResult.Success);
			LoadingSteps.ReplaceSilently(LoadingStep.Facebook, false);
			LoadingSteps.ReplaceSilently(LoadingStep.Cognito, false);
			LoadingSteps.ReplaceSilently(LoadingStep.DynamoDB, false);
		}
	#endregion
}
