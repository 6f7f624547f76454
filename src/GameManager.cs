/*
 * Runs one level's game state as a scene-wide singleton: it starts the session, handles pausing,
 * and settles the level's outcome once. FinishGame is the single exit point. On a win it first
 * decides whether this is the level's first pass, then raises GameFinished, saves improved stars
 * and score, sends analytics, and finally raises DataPrepared. Listeners that need the saved
 * results should therefore use DataPrepared. The static IsPaused reads and writes through the
 * instance set in Awake, so it requires a live GameManager. Quest changes are forwarded as
 * LevelStarsValueChanged so star displays can refresh.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour, Quest.QuestValueChangedDelegate
{
    public static GameManager instance;

    private bool _gameOver = false;
    private bool _isGamePaused;

    internal UnityEvent TrophyPickedUp = new UnityEvent();

    public GameFinishedEvent GameFinished = new GameFinishedEvent();
    public GameFinishedEvent DataPrepared = new GameFinishedEvent();
    public UnityEvent OnGamePaused = new UnityEvent();

    public float gameTimeScale = 1f;

    public bool DidGameStart { get; set; } 
    public bool ShowLevelPassedButtons { get; set; } 
    public bool FirstTimePassedLevel { get; set; } 

    public UnityEvent LevelStarsValueChanged = new UnityEvent();

    void Awake()
    {
        instance = this;

        Energy.GameStarted();
        Time.timeScale = gameTimeScale;

        GameCamera gameCamera = GameReferences.Instance.camera;

        // A nonzero play count for this level means the player has already played it, so the game
        // counts as started.
        DidGameStart = ApplicationManager.TimesPlayedThisLevel != 0;
        ShowLevelPassedButtons = false;
    }

    void OnDestroy()
    {
        if (instance != null)
        {
            instance = null;
        }
    }

    public bool GameOver
    {
        get { return _gameOver; }
    }

    /// <summary>
    /// The _gameOver guard means only the first call has any effect; later calls, including ones
    /// with a different outcome, are ignored.
    /// </summary>
    public void FinishGame(bool success)
    {
        if (!_gameOver)
        {
            _gameOver = true;
            
            if (success)
            {
                // A stored score of -1 marks a level that has never been passed. Levels being
                // built in the level creator never count as a first pass.
                if (!LevelCreator.isCreating && CognitoWrapper.GetLevelScore(ApplicationManager.Instance.selectedLevelIndex) == -1)
                {
                    FirstTimePassedLevel = true;
                }
                else
                {
                    FirstTimePassedLevel = false;
                }
                
                GameFinished.Invoke(GameOverReason.Win);

                // Level-creator runs raise the events but skip saving stars and score.
                if (!LevelCreator.isCreating)
                {
                    GameWon();
                }
                if (FirstTimePassedLevel)
                {
                    AnalyticsManager.SendLevelPassed(ApplicationManager.Instance.selectedLevelIndex,
                        Level.Instance.score.Value,
                        Stars.Level[ApplicationManager.Instance.selectedLevelIndex],
                        TimeTracker.Instance.NumberOfTries, TimeTracker.Instance.LevelPassingTime);
                }
                DataPrepared.Invoke(GameOverReason.Win);
            }
            else
            {
                GameLost();
                GameFinished.Invoke(GameOverReason.Fail);
                DataPrepared.Invoke(GameOverReason.Fail);
            }
        }
    }

    /// <summary>
    /// Setting the current value again returns early, so OnGamePaused fires once per pause.
    /// Resuming restores gameTimeScale rather than 1.
    /// </summary>
    public static bool IsPaused
    {
        get { return instance._isGamePaused; }

        set
        {
            if(value == instance._isGamePaused) return;
            
            instance._isGamePaused = value;

            if (value)
            {
                Time.timeScale = 0;
                instance.OnGamePaused.Invoke();
            }
            else
            {
                Time.timeScale = instance.gameTimeScale;
            }
        }
    }

    public class GameFinishedEvent : UnityEvent<GameOverReason> {}

    /// <summary>
    /// Compares this run with the stored best and saves stars and score together when either one
    /// improved. For example, stored 2 stars and 500 points against this run's 2 stars and 650
    /// points saves 2 and 650, but records no StarsChanged.
    /// </summary>
    private void GameWon()
    {
        int oldStars = Stars.GetForLevel(ApplicationManager.Instance.selectedLevelIndex);
        int oldScore = Score.GetForLevel(ApplicationManager.Instance.selectedLevelIndex);
        
        int stars = CurrentLevelStars;
        ScoreCounter.baseScore = Level.Instance.score.Value;
        int score = ScoreCounter.CalculateScore(Level.Instance.score.Value, stars, TimeTracker.Instance.LevelPassingTimeInSeconds);
        // Stores the bonus-adjusted score without notifying score listeners.
        Level.Instance.score.SetSilently(score);

        if (stars > oldStars || score > oldScore)
        {
            Grade.SetScoreAndStars(ApplicationManager.Instance.selectedLevelIndex, score, stars);

            if (stars > oldStars)
            {
                ApplicationManager.Instance.StarsChanged = new LevelStarsChanged(oldStars, stars,
                    ApplicationManager.Instance.selectedLevelIndex);
            }
        }
        else
        {
            // Reached only when neither stars nor score improved.
            ShowLevelPassedButtons = true;
        }


        #region Cloud
        if(AmazonManager.DynamoDBManager.AreTablesLoaded.Value)
        {
            // The cloud copy is updated only when the score beats the locally stored one, and only
            // after the tables have loaded.
            if (score > oldScore)
            {
                var scores = DynamoDBWrapper.Scores[AmazonManager.FacebookManager.ThisUser.ID];
                scores.AddOrUpdate(ApplicationManager.Instance.selectedLevelIndex.ToString(), score.ToString());
            }
        }
        #endregion
    }

    /// <summary>
    /// Counts the current level's completed quests, so two of three complete gives 2 stars.
    /// </summary>
    public int CurrentLevelStars
    {
        get
        {
            int stars = 0;

            foreach (Quest quest in ApplicationManager.Instance.CurrentLevel.quests)
            {
                if (quest.IsComplete)
                {
                    stars++;
                }
            }

            return stars;
        }
    }

    private void GameLost()
    {

    }


    public void QuestValueChanged(Quest q)
    {
        LevelStarsValueChanged.Invoke();
    }
}
