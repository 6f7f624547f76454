/*
 * A panel that resets saved progress and then marks every level up to a typed number as completed.
 * Unlock first wipes PlayerPrefs and resets CognitoWrapper state through ClearPrefs. It then
 * writes scores and stars, optionally trophies, unlocks areas whose required level has been
 * reached, and finally sets which map zones load next. The skip-button toggle is kept in a static
 * field, so its state outlives this panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UnlockLevelsInGame : MonoBehaviour {
	public InputField input;
	public Button ok;
	public Button clearPrefs;
	public Toggle collectTrophies;
	public Toggle enableSkip;

	public static bool enableSkipButton = false;

	private void Awake()
	{
		ok.onClick.AddListener(Unlock);
		clearPrefs.onClick.AddListener(ClearPrefs);

		enableSkip.isOn = enableSkipButton;
		enableSkip.onValueChanged.AddListener(b => enableSkipButton = b);
	}

	private void Unlock() {
		ClearPrefs();

		// int.Parse throws on empty or non-numeric text, which stops Unlock after the prefs have
		// already been cleared.
		int selected = int.Parse(input.text);
		int nextTrophyId = 1;

		// Intro cutscenes are marked as played only past thresholds: more than 4 levels for the
		// trophy room and more than 160 for the travel log.
		if (collectTrophies.isOn && selected > 4) {
			StoredCutscene.SetPlayed(CutsceneOld.ScenarioOld.TrophyRoomIntroMain, 0);
		}

		if (selected > 160) {
			StoredCutscene.SetPlayed(CutsceneOld.ScenarioOld.TravelLogIntroMain, 0);
		}

		#region Levels unlocking (+score and stars) and trophies collection
		// Every level gets score 5000 and 3 stars. Trophy ids run 1 to 5 across all areas and then
		// wrap, so the sixth trophy level found gets id 1 again.
		for (int level = 1; level <= selected; level++)
		{
			CognitoWrapper.SetLevelScoreAndStars(level, 5000, 3);
			if (collectTrophies.isOn)
			{
				var area = Area.FromLevelNumber(level);
				bool hasTrophy = Area.Info.TrophyLevels[area].Contains(level);
				if (hasTrophy)
				{
					CognitoWrapper.SetTrophy(area, nextTrophyId);
					nextTrophyId = nextTrophyId < 5 ? nextTrophyId + 1 : 1;
				}
			}
		}

		if (collectTrophies.isOn && Zone.HasBeenVisited(Zone.Type.Halloween))
		{
			// Halloween trophies get ids 1 to n by list position, regardless of the typed level,
			// but only if that zone has been visited.
			var trophyLevels = Area.Info.TrophyLevels[Area.Type.Halloween].ToArray();
			for(int i = 0; i < trophyLevels.Length; i++)
			{
				CognitoWrapper.SetTrophy(Area.Type.Halloween, i + 1);
			}
		}
		#endregion

		#region Unlocking areas that are no available on the map, but have required levels already passed
		foreach (var info in Area.Info.RequiredLevel)
		{
			// For example, an area whose required level is 30 unlocks once the typed value is 30
			// or more.
			if (
				!Area.IsSpecial(info.Key)                                       //Special areas
			 && !Area.Group.Exceptions.Contains(info.Key)                       //Areas that must be unlocked by trophy check
			 &&  selected >= info.Value                                         //Level reached
			)
			{
				CognitoWrapper.SetAreaUnlocked(info.Key);
			}
		}
		#endregion

		#region Last loaded zone

		var zones = MapZone.GetGroupFromAssets(Zone.Group.Regular);
		MapZone nextZone = zones.FirstOrDefault((z)              => z.areas.IsInLevelRangeOf(selected));  //Zone to be loaded on next shown start

		Zone.SetStoredInfo(nextZone.type, selected);        //Loading "next" zone
		Zone.Loaded = nextZone.type;

		// The previous zone is the one that contains the level just before nextZone's first level;
		// it is stored at its own last level.
		MapZone prevZone = zones.FirstOrDefault((z) => z.areas.IsInLevelRangeOf(nextZone.Info.FirstLevel - 1));// Zone to be loaded on prev shown start

		if(prevZone != null)
		{//Loading "prev" zone if possible
			int firstLevel = prevZone.areas.LastLevelOf();
			Zone.SetStoredInfo(prevZone.type, firstLevel);
		}

		#endregion
	}

	private void ClearPrefs() {
		PlayerPrefs.DeleteAll();
		CognitoWrapper.ResetToInitial();
		CognitoWrapper.ZonesInfoReset();
	}
}
