/*
 * Keeps a level's best score and stars and, for Facebook users, copies all level scores to remote
 * tables; Score and Stars read per-level values by passing a CognitoWrapper getter to GetForLevel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public abstract class Grade
{
    public delegate int ReturnMethodDelegate(int value);
    public static UnityEvent SettingComplete = new UnityEvent();

    protected Grade() { }

    /// <summary>
    /// Runs the given getter on the level, so each subclass picks which stored value is read.
    /// </summary>
    public static int GetForLevel(int level, ReturnMethodDelegate returnMethod)
    {
        return returnMethod(level);
    }

    /// <summary>
    /// Each value is raised only if the new one is higher: stored 100 and 2 stars with input 80 and
    /// 3 yields 100 and 3, adds 1 to the star total, and writes both once; equal or lower input
    /// writes nothing.
    /// </summary>
    public static void SetScoreAndStars(int level, int score, int stars)
    {
        bool hasChanged = false;

        int actualScore = Score.GetForLevel(level);
        int actualStars = Stars.GetForLevel(level);

        if (actualScore < score)
        {
            actualScore = score;
            hasChanged = true;
        }

        if (actualStars < stars)
        {
            Stars._total += stars - actualStars;

            actualStars = stars;
            hasChanged = true;
        }

        if (hasChanged)
        {
            CognitoWrapper.SetLevelScoreAndStars(level, actualScore, actualStars);

            // Logged-in players have all level scores sent under their Facebook ID; others only
            // get the level-passed buttons shown.
            if (AmazonManager.FacebookManager.IsLoggedIn)
            {
                var LevelScores = CognitoWrapper.Scores.ToDictionary(l => l.Key.ToString(), l => l.Value.score.ToString());

                DynamoDBWrapper.Scores.AddOrUpdate(AmazonManager.FacebookManager.ThisUser.ID, LevelScores);
	
				UpdateLevelScores();
            }
            else
            {

               GameManager.instance.ShowLevelPassedButtons = true;
            }
        }
    }
    public static void UpdateLevelScores()
    {
        TUsers levelScores = new TUsers()
        {
            UserID = AmazonManager.Credentials.GetIdentityId(),
            FacebookID = AmazonManager.FacebookManager.ThisUser.ID,
            FirstName = AmazonManager.FacebookManager.ThisUser.FirstName,
            LastName = AmazonManager.FacebookManager.ThisUser.LastName,
            LevelScores = CognitoWrapper.Scores.ToDictionary(k => k.Key.ToString(), k => k.Value.score.ToString())
        };

        levelScores.InsertData(DataInsertPurpose.UpdateLevelScores);

    }
    
}
