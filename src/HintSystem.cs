/*
 * Guides the player through a level's recorded dig hints. ActivateHintSystem either spends a hint
 * and reloads the Game scene with the static shouldShowHints flag raised, or pauses the game and
 * opens the hint shop. In the reloaded scene, Start copies the level's hints, groups them into
 * bunches and places a hidden indicator. LateUpdate freezes time and shows the indicator once the
 * stopwatch reaches the first bunch's time. CanDig then limits which cell can be dug, and
 * LevelChanged consumes each dug hint and restarts the stopwatch.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class HintSystem : MonoBehaviour
{
	public GameObject hintIndicatorPrefab;

	/// <summary>
	/// Reset to false in every Start and raised only after a level's hints are loaded, so it stays
	/// false in levels without hints.
	/// </summary>
	static internal bool hintsEnabled;

	HintIndicatorHandler _hintIndicatorHandler;

	GameObject hintIndicator;

	readonly List<Model.Level.TimedHints> _timedHints = new List<Model.Level.TimedHints> ();

	/// <summary>
	/// Hints grouped by closeness in time; index 0 is always the bunch in play, and emptied bunches
	/// are removed from the front.
	/// </summary>
	readonly List<List<Model.Level.TimedHints>> _hintBunches = new List<List<Model.Level.TimedHints>> ();

	AnimationsAndEffects _animationAndEffects = new AnimationsAndEffects ();

	static internal HintSystem Instance { get; set; }

	internal System.Diagnostics.Stopwatch Stopwatch;

	bool LostFocus { get; set; }

	bool GoToMap { get; set; }

	public static bool WasIntroduced {
		get {
			// True once the introduction level has a score of zero or more, or once the setter has
			// written the key with any value.
			return CognitoWrapper.GetLevelScore (IntroductionLevel) >= 0 || PlayerPrefs.HasKey ("HINTSYSTEM");
		}
		set {
			PlayerPrefs.SetInt ("HINTSYSTEM", value ? 1 : 0);
		}
	}

	public void ActivateHintSystem ()
	{
		// Does nothing while hints are already requested, so repeated presses neither charge twice
		// nor start a second fade.
		if (!shouldShowHints) {
			if (Hints.Current > 0 || ApplicationManager.Instance.selectedLevelIndex == IntroductionLevel) {

				shouldShowHints = true;

				// A hint is only deducted when the player has one and is either past an
				// introduction level that has a score, or in a special area; otherwise it is free.
				if (Hints.Current > 0 && ((ApplicationManager.Instance.selectedLevelIndex >= IntroductionLevel && CognitoWrapper.GetLevelScore (IntroductionLevel) != -1) || Area.IsSpecial (Level.Instance.graphicsSet.area))) {
					Hints.Current--;
				}

				// The Game scene reload happens in OnFadeComplete, and shouldShowHints is static,
				// so it is still set when the new scene's Start reads it.
				_animationAndEffects.FadeComplete.AddListener (OnFadeComplete);
				Image fadeImage = GameReferences.Instance.fadeEffect.GetComponent<Image> ();
				StartCoroutine (_animationAndEffects.Fade (fadeImage, AnimationsAndEffects.FadeDirection.Out));

				AnalyticsManager.SendHintUsed (ApplicationManager.Instance.selectedLevelIndex);

			} else {
				// With no hints outside the introduction level, the game is frozen and the shop
				// opens on its hints section.
				Time.timeScale = 0f;
				ShopManager.OpenWithSection (ShopSection.Hints);
				GameReferences.Instance.uiAnimator.SetBool (Strings.AnimatorParameters.Shop, true);
			}
		}

	}

	void OnFadeComplete ()
	{
		_animationAndEffects.FadeComplete.RemoveListener (OnFadeComplete);
		SceneManager.LoadScene ("Game");
	}

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	void Start ()
	{
		hintsEnabled = false;
		LostFocus = false;

		if (!LevelCreator.isCreating) {
			SettingsUIManager.Instance.GoToMapPressed.AddListener (OnGoToMapPressed);
		}

		// Hints are set up only when requested, when this is not the first play of the level, and
		// when the level model has at least one hint.
		if (shouldShowHints && ApplicationManager.TimesPlayedThisLevel != 1) {	
			if (Level.Instance.model.hint != null && Level.Instance.model.hint.Length > 0) {
				// Order matters: InstantiateHintIndicator reads _hintBunches[0][0], which only
				// exists after InstantiateHints has filled the bunches.
				InstantiateHints ();
				InstantiateHintIndicator ();
				UnityStopwatch.Instance.Run ();
			}
		}
	}

	void LateUpdate ()
	{
		// The timeScale check stops this from firing again while the game is already frozen on a
		// hint.
		if (!GoToMap && hintsEnabled && _hintBunches.Count > 0 && Time.timeScale != 0f) {
			if (UnityStopwatch.Instance.Elapsed >= _hintBunches [0] [0].ElapsedTime) {
				Time.timeScale = 0f;
				UnityStopwatch.Instance.Stop ();
				hintIndicator.SetActive (true);
			}
		}
	}



	void OnGoToMapPressed ()
	{
		GoToMap = true;
	}

	/// <summary>
	/// Neighbouring hints whose times differ by at most 0.15 share a bunch; i is the start of the
	/// current run and j its length. Example with times 1.0, 1.1, 1.2, 3.0: j reaches 3, the 1.8
	/// gap saves GetRange(0,3), and the last hint becomes its own bunch. An empty list gives no
	/// bunches.
	/// </summary>
	void FillHintBunches ()
	{
		int i = 0;
		int j = 1;

		for (int k = 0; k < _timedHints.Count; k++) {
			if (k + 1 <= _timedHints.Count - 1) {
				if (_timedHints [k + 1].ElapsedTime - _timedHints [k].ElapsedTime <= 0.15f) {
					j++;	
				} else {
					List<Model.Level.TimedHints> hintList = _timedHints.GetRange (i, j);
					_hintBunches.Add (hintList);
					i = k + 1;
					j = 1;
				}

			} else {
				if (j > 1) {
					_hintBunches.Add (_timedHints.GetRange (i, j));
				} else {
					_hintBunches.Add (new List<Model.Level.TimedHints> () { _timedHints [k] });
				}
			}
		}
	}


	public static bool shouldShowHints = false;



	public static int IntroductionLevel {
		get {
			// Defaults to 9 when no value is stored.
			return PlayerPrefs.GetInt ("INTRODUCTIONLEVEL", 9);
		}
		set {
			PlayerPrefs.SetInt ("INTRODUCTIONLEVEL", value);
		}
	}

	public bool CanDig (Ground g)
	{
		// Outside hint mode any cell may be dug; in hint mode only the first hint's cell of the
		// current bunch, and only while time is frozen.
		return !hintsEnabled || (_hintBunches.Count > 0 && g.Location == _hintBunches [0] [0].Coordinates && Time.timeScale == 0);
	}

	void InstantiateHints ()
	{
		_timedHints.Clear ();
		_timedHints.AddRange (Level.Instance.model.hint);
		hintsEnabled = true;
		FillHintBunches ();

		Level.Instance.OnLevelChange.AddListener (LevelChanged);
	}

	void InstantiateHintIndicator ()
	{
		// Starts hidden at the first hint's cell; LateUpdate shows it when its time comes.
		hintIndicator = Instantiate (hintIndicatorPrefab, _hintBunches [0] [0].Coordinates.ToPos (), Quaternion.identity);
		_hintIndicatorHandler = hintIndicator.GetComponent<HintIndicatorHandler> ();

		_hintIndicatorHandler.Bunch = _hintBunches [0];

		hintIndicator.SetActive (false);
	}

	void LevelChanged (Ground g, DigInitiator initiator)
	{
		if (initiator == DigInitiator.Player && hintsEnabled) {
			if (g.Type == GroundType.Regular || g.Type == GroundType.Cracked) {
				// First throws if the dug cell does not belong to the current bunch.
				Model.Level.TimedHints ithint = _hintBunches [0].First (h => h.Coordinates == g.Location);

				// A consumed hint resumes time; an emptied bunch is dropped, the handler moves to
				// the next one, and the stopwatch runs on toward that bunch's time.
				if (_hintBunches [0].Remove (ithint)) {
					_hintIndicatorHandler.Bunch = _hintBunches [0];
					Time.timeScale = 1;

					if (_hintBunches [0].Count == 0) {
						_hintBunches.RemoveAt (0);
						if (_hintBunches.Count > 0) {
							_hintIndicatorHandler.Bunch = _hintBunches [0];
						}

						hintIndicator.SetActive (true);
					}

					hintIndicator.SetActive (false);

					UnityStopwatch.Instance.Run ();
				}

				// With no bunches left, hint mode ends, so CanDig allows any cell and LateUpdate
				// stops checking.
				if (_hintBunches.Count == 0) {
					hintsEnabled = false;
				}
			}
		}
	}
}
