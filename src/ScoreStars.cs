/// <summary>
/// Class that saves the values of the score of the player and number of stars obtained in a level.
/// </summary>
[System.Serializable]
public class ScoreStars
{
	/// <summary>
	/// The score of the player at the end of the level.
	/// </summary>
	public int score;

	/// <summary>
	/// The stars the player achived.
	/// </summary>
	public int stars;

	/// <summary>
	/// Called when initializing the class.
	/// </summary>
	public ScoreStars(int score, int stars)
	{
		// Values are stored as given; no range is checked for score or stars.
		this.score = score;
		this.stars = stars;
	}
}
