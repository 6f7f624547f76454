/*
 * Keeps, across sessions, when a run of attempts began and how many of them failed, both in
 * PlayerPrefs. OnEnable reads the stored start time or stores the current time. When the game
 * finishes, a failure adds a try, while a win or a user exit clears both keys. A win also records
 * the elapsed time as a clock string.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

public class TimeTracker : MonoBehaviour
{
    public static TimeTracker Instance { get; set; }

    private const string STARTING_TIME = "StartingTime";
    private const string NUMBER_OF_TRIES = "NumberOfTries";

    private void Awake()
    {
        // The first instance keeps the static reference.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Reads and writes PlayerPrefs directly with a default of 0, so NumberOfTries++ is a read and
    /// then a write.
    /// </summary>
    public int NumberOfTries
    {
        get
        {
            return PlayerPrefs.GetInt(NUMBER_OF_TRIES, 0);
        }
        set
        {
            PlayerPrefs.SetInt(NUMBER_OF_TRIES, value);
        }
    }

    private DateTime StartingTime { get; set; }
    private TimeSpan TotalTimeSpent { get; set; }
    public string LevelPassingTime { get; set; }
    public float LevelPassingTimeInSeconds {
        get {
            // Reads the stored clock string back as seconds: "00:02:05" gives 125. When no win has
            // been recorded, the null string converts to DateTime.MinValue and gives 0.
            return (float)Convert.ToDateTime(LevelPassingTime).TimeOfDay.TotalSeconds;
        }
    } 

    void Start()
    {
        GameManager.instance.GameFinished.AddListener(OnGameFinished);
    }

    private void OnEnable()
    {
        // Keeping the stored start time across failed attempts makes the total cover every retry
        // until a win or exit.
        if (PlayerPrefs.HasKey(STARTING_TIME))
        {
            StartingTime = Convert.ToDateTime(PlayerPrefs.GetString(STARTING_TIME));
        }
        else
        {
            StartingTime = DateTime.Now;
            // Saved as text in the current culture's format and read back with Convert.ToDateTime.
            PlayerPrefs.SetString(STARTING_TIME, StartingTime.ToString());
        }
    }

    private void OnGameFinished(GameOverReason reason)
    {
        // The elapsed time is computed for every reason, but it is only shown after a win.
        TotalTimeSpent = DateTime.Now - StartingTime;
        switch (reason)
        {
            case GameOverReason.Fail:
                NumberOfTries++;
                break;
            case GameOverReason.UserExit:
                DeleteTrackingPrefs();
                break;
            case GameOverReason.Win:
                DeleteTrackingPrefs();
                // The elapsed ticks become a time counted from year 1 so they can be formatted: 1
                // h 5 min 3 s gives "01:05:03".
                LevelPassingTime = new DateTime(TotalTimeSpent.Ticks).ToString("HH:mm:ss");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With both keys gone, the next OnEnable starts a fresh timer and the try count reads 0.
    /// </summary>
    private void DeleteTrackingPrefs()
    {
        PlayerPrefs.DeleteKey(STARTING_TIME);
        PlayerPrefs.DeleteKey(NUMBER_OF_TRIES);
    }
}
