/*
 * Picks a trophy room cutscene using the last level passed. Outside the TrophyRoom scene,
 * ActiveCutscene is not changed and the result reflects what was set before.
 */
using System.Linq;
using UnityEngine.SceneManagement;

public class CutsceneManagerTrophyRoom : CutsceneManager
{
	public override bool ShouldPlayInScene(CutsceneOld.Timing timing)
	{
		if (SceneManager.GetActiveScene().name == "TrophyRoom")
		{
			var availableMuseums = Instance.GetComponentsInChildren<CutsceneOld>();
		
			Instance.ActiveCutscene = availableMuseums.FirstOrDefault(m => m.ShouldPlay(timing, CognitoWrapper.GetLastLevelPassed()));
		}



		return Instance.ActiveCutscene != null;
	}
}
