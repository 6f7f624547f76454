// Stands in for the Rate Box plugin (PaperPlaneTools.RateBox): logs that it would ask for a rating.
using UnityEngine;

namespace PaperPlaneTools
{
	public class RateBox
	{
		public static RateBox Instance { get; } = new RateBox();

		public void Show()
		{
			Debug.Log("RateBox: would ask the player to rate the game");
		}
	}
}
