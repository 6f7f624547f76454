/*
 * Drives the popup shown after a level is passed. OnEnable fills the score and energy labels, sets
 * animator parameters for stars and buttons, clears the hint request and starts listening for a
 * Cognito sync. Start tracks two back-end confirmations in Steps, offers the rating box, and
 * grants the cat pet in the Egypt area when levels 1 to 20 all have three stars. The public
 * methods handle the next-level, replay and Facebook buttons, and the Play methods forward sound
 * cues to GameAudio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPassed : GamePopup
{

	public TextMeshProUGUI score;

	public Button nextButton, closeButton;

	public GameObject nextButtonText;

	public TextMeshProUGUI currentEnergy, previousEnergy;

	public GameObject energyTab;

	AnimationsAndEffects _animationAndEffects = new AnimationsAndEffects ();

	Animator _animator;

	int _currentLevel;

	public static LevelPassed Instance { get; set; }

	/// <summary>
	/// The two back-end confirmations tracked in Steps; CheckSteps shows the buttons only when both
	/// are true.
	/// </summary>
	enum Step
	{
		CognitoSync,
		DynamoDBUpdate,
	}

	ObservedDictionary<Step, bool> Steps { get; set; }

	UnityEvent SyncComplete { get; set; }

	bool NewHighScore { get; set; }

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
		}

		// Hides the loading overlay that ConnectToFacebook turned on when the login fails.
		AmazonManager.FacebookManager.LogInFailed.AddListener (() => {
			GameReferences.Instance.loading.SetActive (false);
		});
	}

	void Start ()
	{

		CommonModelObject.DataInsertComplete.AddListener (OnLevelScoresUpdated);

		Steps = new ObservedDictionary<Step, bool> ();
		Steps [Step.CognitoSync] = false;
		Steps [Step.DynamoDBUpdate] = false;

		SyncComplete = new UnityEvent ();

		NewHighScore = false;

		_currentLevel = ApplicationManager.Instance.selectedLevelIndex;

		// The rating box is offered only from level 30 on and only for a three-star result.
		if (_currentLevel >= 30 && GameManager.instance.CurrentLevelStars == 3) {
			PaperPlaneTools.RateBox.Instance.Show ();
		}

		AnalyticsManager.SendPopupOpened (Popup.LevelPassed);

		if (Level.Instance.graphicsSet.area == Area.Type.Egypt && !CognitoWrapper.IsPetOwned (PetType.Cat)) {
			bool cond = true;

			// Stops at the first of levels 1 to 20 with fewer than three stars; the cat is granted
			// only if none has fewer.
			for (int i = 1; i <= 20; i++) {

				if (Stars.GetForLevel (i) < 3) {
					cond = false;
					break;
				}
			}

			if (cond) {
				CognitoWrapper.SetPetOwned (PetType.Cat);
			}

		}
	
	}

	void OnEnable ()
	{

		AmazonManager.CognitoManager.SyncComplete.AddListener (OnCognitoSync);

		GameReferences.Instance.uiAnimator.SetBool (Strings.AnimatorParameters.LevelFinished, true);
		// Cleared so the next Game scene load does not set up hints unless ActivateHintSystem is
		// called again.
		HintSystem.shouldShowHints = false;

		base.OnEnable ();

		_animator = GetComponent<Animator> ();

		score.text = Level.Instance.score.Value.ToString ();

		if (Energy.IsUnlimited) {
			energyTab.SetActive (false);
		} else {
			currentEnergy.text = Energy.Current.ToString ();

			// Energy was spent at the start of this game, so the old value is shown as one more;
			// for example, 4 remaining shows 5 before the update animation.
			if (Energy.DidSpendEnergyInThisGame) {
				previousEnergy.text = (Energy.Current + 1).ToString ();
				_animator.SetTrigger ("energy update");
			} else {
				previousEnergy.text = Energy.Current.ToString ();
			}
		}

		_animator.SetInteger ("stars", GameManager.instance.CurrentLevelStars);

		_animator.SetTrigger ("show stars");

		AnimateScore ();

		ShowButtons ();

		TrophyManager.HandleLevelPassed ();
	}

	void OnCognitoSync ()
	{
		// Unsubscribes itself so later syncs do not touch Steps again.
		AmazonManager.CognitoManager.SyncComplete.RemoveListener (OnCognitoSync);
		Steps [Step.CognitoSync] = true;
	}

	void OnLevelScoresUpdated (DataInsertPurpose purpose, ActionResult result)
	{

		CommonModelObject.DataInsertComplete.RemoveListener (OnLevelScoresUpdated);

		// Only an UpdateLevelScores insert counts toward the DynamoDBUpdate step.
		if (purpose != DataInsertPurpose.UpdateLevelScores) {
			return;
		}

		Steps [Step.DynamoDBUpdate] = true;
	}

	public void ShowButtons ()
	{		
		_animator.SetTrigger (Strings.AnimatorParameters.Show);
	}

	void CheckSteps ()
	{
		// Returns early while either step is still false.
		if (Steps.ContainsValue (false)) {
			return;
		}

		ShowButtons ();
	}

	public void ConnectToFacebook ()
	{
		// The overlay is hidden by OnCognitoSyncComplete after a sync, by the LogInFailed listener
		// from Awake, or in the no-internet branch of ConnectToFBCoroutine.
		AmazonManager.CognitoManager.SyncComplete.AddListener (OnCognitoSyncComplete);
		GameReferences.Instance.loading.SetActive (true);
		StartCoroutine (ConnectToFBCoroutine ());
	}

	void OnCognitoSyncComplete ()
	{
		AmazonManager.CognitoManager.SyncComplete.RemoveListener (OnCognitoSyncComplete);
		GameReferences.Instance.loading.SetActive (false);
	}

	IEnumerator ConnectToFBCoroutine ()
	{
		// Waits for the connectivity check to finish before reading HasInternet.
		yield return InternetChecker.CheckInternet ();

		if (InternetChecker.HasInternet) {
			AmazonManager.FacebookManager.HandleLogIn ();
		} else {
			GameReferences.Instance.loading.SetActive (false);
			GameReferences.Instance.noInternet.SetActive (true);
		}
	}

	public void PlayNextLevel ()
	{
		PressForTimeStop._shouldSubtractOne = true;

		// A picked-up trophy hides this popup and opens the trophy popup instead of loading the
		// map; in both cases the map is told which level to show next.
		if (TrophyManager.Current != null && TrophyManager.Current.IsPickedUp.Value) {
			PrepareNextLevel ();
			_animator.SetTrigger (Strings.AnimatorParameters.Hide);
			UIManager.Instance.trophyFoundPopup.SetActive (true);
		} else {
			PrepareNextLevel ();
			// Invoke looks the method up by name, so renaming LoadMap stops the map from loading.
			Invoke ("LoadMap", 1f);
		}
	}

	bool ShouldFastLoad {
		get {
			// True after level 1 while level 2 is unpassed, or after level 2 while level 3 is
			// unpassed; false for every other level.
			if (_currentLevel == 1) {
				return !CognitoWrapper.HasLevelBeenPassed (2);
			} else if (_currentLevel == 2) {
				return !CognitoWrapper.HasLevelBeenPassed (3);
			}

			return false;
		}
	}

	void PrepareNextLevel ()
	{
		// When this level is the one that unlocks an area, the next level is shown only if that
		// area is already unlocked; any other level shows the next one directly.
		if (Area.Info.RequiredLevel.ContainsValue (ApplicationManager.Instance.selectedLevelIndex)) {

			Area.Type area = Area.Info.RequiredLevel.First (l => l.Value == ApplicationManager.Instance.selectedLevelIndex).Key;

			if (CognitoWrapper.WasAreaUnlocked (area)) {
				ApplicationManager.Instance.ShowLevelDetailsInMap (ApplicationManager.Instance.selectedLevelIndex + 1);
			} 

		} else {
			ApplicationManager.Instance.ShowLevelDetailsInMap (ApplicationManager.Instance.selectedLevelIndex + 1);
		}
	}

	void LoadMap ()
	{
		SceneLoader.Load ("Map", true);
	}

	public void ReplayThisLevel ()
	{
		// The listener is removed in OnFadeComplete, so replaying again adds it only once per
		// fade.
		_animationAndEffects.FadeComplete.AddListener (OnFadeComplete);
		Image fadeImage = GameReferences.Instance.fadeEffect.GetComponent<Image> ();
		StartCoroutine (_animationAndEffects.Fade (fadeImage, AnimationsAndEffects.FadeDirection.Out));
	}

	void OnFadeComplete ()
	{
		_animationAndEffects.FadeComplete.RemoveListener (OnFadeComplete);
		SceneManager.LoadScene ("Game");
	}

	void AnimateScore ()
	{
		float newscore = 0;

		// One to three stars map to 1.0 to 3.0; any other star count leaves 0.
		switch (GameManager.instance.CurrentLevelStars) {
		case 1:
			newscore = 1.0f;
			break;
		case 2:
			newscore = 2.0f;
			break;
		case 3:
			newscore = 3.0f;
			break;
		}

		StartCoroutine (ScoreCounter.IncreaseScore (newscore, score));
	}

	void PlayPopupOpen ()
	{
		GameAudio.Instance.PlayPopupOpen ();
	}

	void PlayPopupClose ()
	{
		GameAudio.Instance.PlayPopupClose ();
	}

	void PlayStarHit1 ()
	{
		GameAudio.Instance.PlayStarHit1 ();
	}

	void PlayStarHit2 ()
	{
		GameAudio.Instance.PlayStarHit2 ();
	}

	void PlayStarHit3 ()
	{
		GameAudio.Instance.PlayStarHit3 ();
	}


}
