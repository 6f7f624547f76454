/*
 * Picks a map cutscene for a timing. Each timing takes its level from a different source: the
 * active zone's last or selected level, the zone being returned to, the last stored passed level,
 * or the selected level index. Timings not listed give no level and return false without changing
 * ActiveCutscene.
 */
using System.Linq;
using UnityEngine;

public class CutsceneManagerMap : CutsceneManager
{
	public override bool ShouldPlayInScene(CutsceneOld.Timing timing)
	{
		int? level = null;
		switch (timing)
		{
			
			case CutsceneOld.Timing.OnZoneExitReached:
				level = Zone.Active.LastLevel;
				break;
			case CutsceneOld.Timing.OnZonePassed:
				level = Map.ZoneToReturnTo.LastLevel; 
				break;
			case CutsceneOld.Timing.OnLevelButtonReached:
			case CutsceneOld.Timing.OnSceneLoaded:
				level = Zone.Active.SelectedLevel;
				break;
			case CutsceneOld.Timing.OnLevelPassed:
				level = CognitoWrapper.GetLastStoredLevelPassed();
				break;
			case CutsceneOld.Timing.OnLevelBegin:
				level = ApplicationManager.Instance.selectedLevelIndex;
				break;
		}
		if (!level.HasValue) return false;
		
		var availableMuseums = CutsceneManager.Instance.GetComponentsInChildren<CutsceneOld>();
		
		// The first child cutscene whose ShouldPlay accepts the timing and level becomes active,
		// or null if none does.
		CutsceneManager.Instance.ActiveCutscene = availableMuseums.FirstOrDefault(m => m.ShouldPlay(timing, level.Value));
		return Instance.ActiveCutscene != null;
	}


	public static void WorldEndShowNoMoreLevelsDialogueCutscene()
	{
		// Plays the world end dialogue only when it has no Active settings and accepts
		// OnLevelPassed for the selected level.
		var cs = Instance.GetComponentInChildren<CutsceneMapWorldEndNoMoreLevelsDialogue>();
		if(cs.Active==null)
			if (cs.ShouldPlay(CutsceneOld.Timing.OnLevelPassed, Zone.Active.SelectedLevel) == true)
				cs.Play();
	}
}
