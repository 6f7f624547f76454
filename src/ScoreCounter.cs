using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The score of a passed level, and its count-up on the level passed popup.
/// </summary>
public static class ScoreCounter
{
    public const int STAR_BONUS = 1000;
    public const int TIME_BONUS = 3000;
    public const float TIME_BONUS_SECONDS = 300f;

    /// <summary>
    /// The level's score before CalculateScore added the bonuses.
    /// </summary>
    public static int baseScore;

    /// <summary>
    /// The level score plus STAR_BONUS per star plus a time bonus that starts at TIME_BONUS and
    /// runs out evenly over TIME_BONUS_SECONDS. For example 2000 points, 2 stars and 60 seconds
    /// give 2000 + 2000 + 2400 = 6400.
    /// </summary>
    public static int CalculateScore(int score, int stars, float seconds)
    {
        int timeBonus = Mathf.RoundToInt(TIME_BONUS * Mathf.Clamp01(1f - seconds / TIME_BONUS_SECONDS));
        return score + stars * STAR_BONUS + timeBonus;
    }

    /// <summary>
    /// Counts the text up from baseScore to the level's final score over the given number of
    /// seconds, with the counting sound.
    /// </summary>
    public static IEnumerator IncreaseScore(float seconds, TextMeshProUGUI scoreText)
    {
        int finalScore = Level.Instance.score.Value;

        GameAudio.Instance.PlayScoreCount();
        for (float t = 0; t < seconds; t += Time.unscaledDeltaTime)
        {
            scoreText.text = Mathf.RoundToInt(Mathf.Lerp(baseScore, finalScore, t / seconds)).ToString();
            yield return null;
        }
        scoreText.text = finalScore.ToString();
        GameAudio.Instance.StopScoreCount();
        GameAudio.Instance.PlayScoreCountEnd();
    }
}
