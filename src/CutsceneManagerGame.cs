/*
 * Picks the cutscene to play in the game scene. Only OnSceneLoaded gives a level, the selected
 * level index. Any other timing returns false and leaves ActiveCutscene unchanged.
 */
using System.Linq;
using UnityEngine;

public class CutsceneManagerGame : CutsceneManager
{
	public override bool ShouldPlayInScene(CutsceneOld.Timing timing)
	{
		int? level = null;
		switch (timing)
		{
			case CutsceneOld.Timing.OnSceneLoaded:
				level = ApplicationManager.Instance.selectedLevelIndex;
				break;
		}
		if (!level.HasValue) return false;

		var availableMuseums = CutsceneManager.Instance.GetComponentsInChildren<CutsceneOld>();

		// The first child cutscene that accepts this timing and level wins, and it is null if none
		// does.
		CutsceneManager.Instance.ActiveCutscene = availableMuseums.FirstOrDefault(m => m.ShouldPlay(timing, level.Value));
		return Instance.ActiveCutscene != null;
	}
}
