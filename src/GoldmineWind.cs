/*
 * Plays wind animations on the cactus and caravan animators, with the screen portion setting what
 * moves.
 */
using UnityEngine;

public class GoldmineWind : MonoBehaviour
{
	[System.Serializable]
	public enum ScreenPortion
	{
		Lower = 0,
		Upper = 1
	}

	[Header("Goldmine")]
	public ScreenPortion where;

	public Animator cactuses;

	public Animator caravan;

	public GameObject goldmineWind;

	public void Blow(ScreenPortion portion)
	{
		// A lower gust sets "upper" false on the cactuses and also blows the caravan, while an
		// upper gust moves only the cactuses.
		if (portion == ScreenPortion.Lower)
		{
			cactuses.SetBool("upper", value: false);
			cactuses.SetTrigger("wind");
			caravan.SetTrigger("wind");
		}
		else
		{
			cactuses.SetBool("upper", value: true);
			cactuses.SetTrigger("wind");
		}
	}
}
