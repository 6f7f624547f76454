/*
 * Keeps the level's current trophy on Level.Instance and tracks whether it was picked up during
 * play apart from whether it was stored as collected. SetCurrent builds a TrophyItem for the
 * level's area, and Collect marks it picked up unless a level is being created. HandleLevelPassed
 * saves a picked-up trophy through CognitoWrapper, advances the tutorial state and reports
 * analytics.
 */
using UnityEngine;

public class TrophyManager : MonoBehaviour {

	public class TrophyItem {
		public ObservedValue<bool> IsPickedUp = new ObservedValue<bool>(false);

		public Area.Type area;

		public int style;

		public TrophyItem(int style) {
			this.style = style;
			// The area is captured once, when the item is built, from the current level's graphics
			// set.
			this.area = Level.Instance.graphicsSet.area;
		}

		//shortcuts
		public GraphicsSet.Trophies GS_Trophies {
			get {
				return Level.Instance.graphicsSet.trophies;
			}
		}

		public GraphicsSet.TrophyMeshes GS_Meshes {
			get {
				// Style is 1-based: style 1 maps to meshes[0].
				return GS_Trophies.meshes [style - 1];
			}
		}

		public bool IsCollected {
			get {
				return CognitoWrapper.WasTrophyCollected(area, style);
			}
		}

		public string AreaName {
			get {
				// GetName returns null when the area value is not a defined member.
				return System.Enum.GetName(typeof(Area.Type), (int) area);
			}
		}
			
	}

	public static void SetCurrent(int style) {
		Level.Instance.CurrentTrophy = new TrophyItem(style);
	}

	public static TrophyItem Current {
		get {
			return Level.Instance.CurrentTrophy;
		}
		set {
			Level.Instance.CurrentTrophy = value;
		}
	}

	public static bool IsCurrentCollected {
		get {
			return Current != null && Current.IsCollected;
		}
	}

	public static void Collect() {
		if (!LevelCreator.isCreating) {
			// Current must already be set; a null Current throws here.
			Current.IsPickedUp.Value = true;
		}
	}

	//Called when level is passed, to update cognito
	public static void HandleLevelPassed() {
		if (IsCurrentPickedUp) {
			CognitoWrapper.SetTrophy (Current.area, Current.style);

			// Only the BeforePickedUp state is advanced; any later state is left as it is.
			if (CognitoWrapper.TrophiesTutorialState == TrophiesTutorialState.BeforePickedUp) {
				// New player, treat state as seen tutorial but not seen map
				CognitoWrapper.TrophiesTutorialState = TrophiesTutorialState.BeforeOpenedMap;
			}

			AnalyticsManager.SendTrophyCollected(Current.area, Current.style);
		}
	}

	public static bool IsCurrentPickedUp {
		get {
			return Current != null && Current.IsPickedUp.Value;
		}
	}

	public static bool IsTrophyCollected (string area, int style) {
		// Looks up the given area by its enum name.
		return CognitoWrapper.WasTrophyCollected((Area.Type) System.Enum.Parse(typeof(Area.Type), area), style);

	}
}
