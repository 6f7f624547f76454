using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    public TextMeshProUGUI scoreText;
    public GameObject settingsButton;
    public GameObject levelSuccess;
    public GameObject levelSuccessLeaderboard;

    public GameObject questsMenu;
    
    public GameObject trophyFoundPopup;

    public GameObject[] stars;

    public GameObject skipButton;
    
    internal bool areThereTrophies;

    private FriendsLeaderboard _friendsLeaderboard;
    private GameCamera _gameCamera;
    private Image _fadeEffectImage;
    private Animator _levelPassedAnimator;
    private int _currentLevel;
    private Model.Level _selectedLevel;
    private AnimationsAndEffects _animAndEff = new AnimationsAndEffects();

    internal bool isFadingIn = true;
    
    internal UnityEvent GoldBarsPurchased = new UnityEvent();
    
    public static UIManager Instance { get; set; }

    public Model.Level GetNextModel(int level)
    {
        return ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(level));
    }

    void Awake()
    {
        // Only the first instance becomes Instance.
        if (Instance == null)
        {
            Instance = this;
        }
        
        // Subscribed in Awake, so score changes made during other components' Start reach the
        // label.
        Level.Instance.score.OnValueChange += ScoreChanged;
    }
    
    void Start()
    {
        areThereTrophies = CognitoWrapper.AreThereTrophies();
        _levelPassedAnimator = levelSuccess.GetComponent<Animator>();
        _currentLevel = ApplicationManager.Instance.selectedLevelIndex;
        _gameCamera = GameReferences.Instance.camera;

        GameReferences.Instance.fadeEffect.SetActive(true);
        _fadeEffectImage = GameReferences.Instance.fadeEffect.GetComponent<Image>();
        
        // Cleared first so listeners added by earlier loads of this scene do not remain.
        AmazonManager.StartUpCompleted.RemoveAllListeners();
        AmazonManager.StartUpCompleted.AddListener(result =>
        {
            GameReferences.Instance.loading.SetActive(false);
        });
        
        AmazonManager.FacebookManager.LogInFailed.RemoveAllListeners();

        GameManager.instance.DataPrepared.AddListener(GameOver);
         
        // Only the first play waits for the intro scroll; restarts mark scrolling complete at
        // once.
        if (ApplicationManager.TimesPlayedThisLevel == 1)
            _gameCamera.ScrollingFinished.OnValueChange += OnScrollingFinished;
        else
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.ScrollingComplete, true);
        
        ScoreChanged();

        if (ApplicationManager.Instance.selectedLevelIndex != 1 && ApplicationManager.Instance.selectedLevelIndex != 2 && ApplicationManager.Instance.selectedLevelIndex != 3)
        {
            // Value is 5 plus one per power-up already introduced; for example, both introduced
            // gives 7.
            GameReferences.Instance.uiAnimator.SetInteger(
                Strings.AnimatorParameters.PowerUpIntroduction,
                5 + (HintSystem.WasIntroduced ? 1 : 0) + (PressForTimeStop.WasIntroduced ? 1 : 0));
        }

        if (ShouldTurnOffSettingsButton)
            settingsButton.SetActive(false);
        
        // On the fourth play of a level outside this list, if hints were never introduced, this
        // level becomes the hint introduction level. This overrides the value set above.
        if (ApplicationManager.Instance.selectedLevelIndex != 1 && ApplicationManager.Instance.selectedLevelIndex != 2 && ApplicationManager.Instance.selectedLevelIndex != 3 &&
            ApplicationManager.Instance.selectedLevelIndex != 5 && ApplicationManager.Instance.selectedLevelIndex != 8 && ApplicationManager.Instance.selectedLevelIndex != 10 && ApplicationManager.Instance.selectedLevelIndex != 14 && ApplicationManager.Instance.selectedLevelIndex != 17 && 
            ApplicationManager.TimesPlayedThisLevel == 4 && !HintSystem.WasIntroduced)
        {
            HintSystem.IntroductionLevel = ApplicationManager.Instance.selectedLevelIndex;
            GameReferences.Instance.uiAnimator.SetInteger(Strings.AnimatorParameters.PowerUpIntroduction, 1);
        }

        GameManager.instance.LevelStarsValueChanged.AddListener(QuestsChanged);
        
        // Called once so the star display matches the current count before any change event.
        QuestsChanged();

        FadeIn();

        if (ApplicationManager.TimesPlayedThisLevel >= 4 && !HintSystem.shouldShowHints)
        {
            GameReferences.Instance.HintsAnimator.SetBool(Strings.AnimatorParameters.Pulse, true);
        }
        
        bool skippingIsPossible = ApplicationManager.Instance.selectedLevelIndex == 1;
        skipButton.SetActive(skippingIsPossible);
        skipButton.GetComponent<Button>().onClick.AddListener(() => SkipLevel());
    }

    private void OnDestroy()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }

    private void OnGoldBarsPurchased()
    {
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, false);
        if (Time.timeScale == 0)
            Time.timeScale = 1;
    }

    private void ScoreChanged()
    {
        scoreText.text = string.Empty + Level.Instance.score.Value;
    }
    
    private void QuestsChanged()
    {
        switch (GameManager.instance.CurrentLevelStars)
        {
            case 1:
                GameReferences.Instance.uiAnimator.SetTrigger(Strings.AnimatorParameters.QuestStar1);
                break;
            
            case 2:
                GameReferences.Instance.uiAnimator.SetTrigger(Strings.AnimatorParameters.QuestStar2);
                break;
            
            case 3:
                GameReferences.Instance.uiAnimator.SetTrigger(Strings.AnimatorParameters.QuestStar3);
                break;
        }
        
        Level.Instance.score.Value = Level.Instance.score.Value * 2;
    }

    private void GameOver(GameOverReason reason)
    {
        // Tutorial levels show neither the success panel nor the loss fade.
        if (GameTutorialManager.IsInTutorial) return;
        
        scoreText.gameObject.SetActive(false);
        
        if (reason == GameOverReason.Win)
        {
            _friendsLeaderboard = levelSuccessLeaderboard.GetComponent<FriendsLeaderboard>();
            _friendsLeaderboard.Level = ApplicationManager.Instance.selectedLevelIndex.ToString();
            levelSuccess.SetActive(true);
        }
        else if (reason == GameOverReason.Fail)
        {
            FadeOut();
        }
    }

    private void FadeIn()
    {
        _animAndEff.FadeInComplete.AddListener(OnFadeInComplete);
        StartCoroutine(_animAndEff.Fade(_fadeEffectImage, AnimationsAndEffects.FadeDirection.In));
    }
        
    private void FadeOut()
    {
        // A loss fades out and then reloads the Game scene through OnFadeComplete.
        _animAndEff.FadeComplete.AddListener(OnFadeComplete);
        StartCoroutine(_animAndEff.Fade(_fadeEffectImage, AnimationsAndEffects.FadeDirection.Out));
    }

    private void OnFadeComplete()
    {
        _animAndEff.FadeInComplete.RemoveListener(OpenQuestMenu);
        _animAndEff.FadeComplete.RemoveListener(OnFadeComplete);
        SceneManager.LoadScene("Game");
    }

    private void OnFadeInComplete()
    {
        isFadingIn = false;
        _animAndEff.FadeInComplete.RemoveListener(OpenQuestMenu);
    }

    public void CloseLevelPassedPopup()
    {
        if (TrophyManager.Current != null && TrophyManager.Current.IsPickedUp.Value)
        {
            _levelPassedAnimator.SetTrigger(Strings.AnimatorParameters.Hide);
            trophyFoundPopup.SetActive(true);
            TrophyManager.Current = null;
        }
        else
        {
            HandleLevelExitDelayed();
        }
    }

    public void HandleLevelExitDelayed()
    {
        // The string must match the method name. Invoke runs on scaled time, so the delay
        // stretches with Time.timeScale.
        Invoke("HandleLevelExit", 1);
    }

    public void HandleLevelExit()
    {
        SceneLoader.Load("Map", true);
    }

    public void FastLoadNextLevel()
    {
        // Advances the field itself, so repeated calls move further ahead.
        int nextLevel = ++_currentLevel;
        Zone.SetStoredInfo(Zone.Loaded, nextLevel);
        
        ApplicationManager.TimesPlayedThisLevel = 1;
        ApplicationManager.Instance.PlayLevel(GetNextModel(nextLevel), nextLevel);
        SceneLoader.Load("Game", false);
    }

    public void SkipTutorialLevel()
    {
        SkipLevel(_currentLevel == 1);
    }
    
    public void SkipLevel(bool fastLoadNext = false)
    {
        // Records the level as passed with 3 stars before returning to the map.
        CognitoWrapper.SetLevelScoreAndStars(_currentLevel, Level.DefaultScore(1), 3);

        CutsceneManager.Instance.gameObject.SetActive(false);
        SceneLoader.Load("Map", true);
    }

    public void GoToMenu()
    {
        SceneLoader.Load("Menu", true);
    }

    public void RestartLevel()
    {
        _animAndEff.FadeComplete.AddListener(OnFadeComplete);
        Image img = GameReferences.Instance.fadeEffect.GetComponent<Image>();
        StartCoroutine(_animAndEff.Fade(img, AnimationsAndEffects.FadeDirection.Out));
        
        if (HintSystem.hintsEnabled)
        {
            AnalyticsManager.SendRestartedWithHints(ApplicationManager.Instance.selectedLevelIndex);
        }
    }

    public void FadeInOnScrollingInterrupted()
    {
        // Second half of the chain started by FadeOutOnScrollInterrupted. It removes itself so
        // later fades do not restart it, and opens the quest menu once the fade-in ends.
        _animAndEff.FadeComplete.RemoveListener(FadeInOnScrollingInterrupted);
        _animAndEff.FadeInComplete.AddListener(OpenQuestMenu);
        _gameCamera.fadedInFromScrollInterruption = true;
        Image img = GameReferences.Instance.fadeEffect.GetComponent<Image>();
        StartCoroutine(_animAndEff.Fade(img, AnimationsAndEffects.FadeDirection.In));
    }

    public void FadeOutOnScrollInterrupted()
    {
        _animAndEff.FadeComplete.AddListener(FadeInOnScrollingInterrupted);
        Image img = GameReferences.Instance.fadeEffect.GetComponent<Image>();
        StartCoroutine(_animAndEff.Fade(img, AnimationsAndEffects.FadeDirection.Out));
    }
    
    public void NextLevel()
    {
        ApplicationManager.Instance.ShowLevelDetailsInMap(ApplicationManager.Instance.selectedLevelIndex + 1);
        SceneLoader.Load("Map", true);
    }

    public void OpenQuestsMenuClick()
    {
        GameManager.IsPaused = true;
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Quests, true);
    }

    public void OpenQuestMenu()
    {
        if (_currentLevel != 1 && _currentLevel != 2 && _currentLevel != 3)
        {
            // Past level 3, this only proceeds after an interrupted scroll. Clearing the flag
            // makes it act once.
            if (!ApplicationManager.ScrollingInterrupted) return;
            ApplicationManager.ScrollingInterrupted = false;
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Quests, true);
        }
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.ScrollingComplete, true);
    }

    public void CloseQuestsMenu()
    {
        GameManager.IsPaused = false;
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Quests, false);

        // The hint introduction (1) takes precedence over the time stop introduction (2). Only
        // when neither is shown does the game start here.
        if (ApplicationManager.Instance.selectedLevelIndex == HintSystem.IntroductionLevel && !HintSystem.WasIntroduced)
        {
            GameReferences.Instance.uiAnimator.SetInteger(Strings.AnimatorParameters.PowerUpIntroduction, 1);
        }
        else if (ApplicationManager.Instance.selectedLevelIndex == PressForTimeStop.INTRODUCTION_LEVEL && !PressForTimeStop.WasIntroduced)
        {
            GameReferences.Instance.uiAnimator.SetInteger(Strings.AnimatorParameters.PowerUpIntroduction, 2);
        }
        else
        {
            GameManager.instance.DidGameStart = true;
        }
    }

    public void CloseGoldBarShop()
    {
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, false);
    }

    public void CloseHintShop()
    {
        // Leaves time frozen if the time stop is active.
        if (!PressForTimeStop.IsActive)
            Time.timeScale = 1;
        
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.HintShop, false);
    }

    public void CloseTimeStopShop()
    {
        Time.timeScale = 1;
        GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.TimeStopShop, false);
    }

    public void ClosePowerUpIntroduction()
    {
        if (ApplicationManager.Instance.selectedLevelIndex == HintSystem.IntroductionLevel)
        {
            HintSystem.WasIntroduced = true;
        }
        
        // Not an else, so a level matching both marks both as introduced.
        if (ApplicationManager.Instance.selectedLevelIndex == PressForTimeStop.INTRODUCTION_LEVEL)
        {
            PressForTimeStop.WasIntroduced = true;
        }

        GameReferences.Instance.uiAnimator.SetInteger(Strings.AnimatorParameters.PowerUpIntroduction, 0);
        GameManager.instance.DidGameStart = true;
    }

    private void OnScrollingFinished()
    {
        // One-shot: unsubscribes before doing anything.
        _gameCamera.ScrollingFinished.OnValueChange -= OnScrollingFinished;

        if (_currentLevel != 1 && _currentLevel != 2 && _currentLevel != 3)
        {
            // An interrupted scroll opens the quests through the fade path instead.
            if (ApplicationManager.ScrollingInterrupted) return;
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Quests, true);
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.ScrollingComplete, true);
        }
        else
        {
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.ScrollingComplete, true);
            GameManager.instance.DidGameStart = true;

            if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnSceneLoaded))
                CutsceneManager.Play();
        }
    }

    bool ShouldTurnOffSettingsButton
    {
        get
        {
            int lvl = ApplicationManager.Instance.selectedLevelIndex;
            return lvl == 1;
        }
    }
}
