/*
 * Describes one travel card as a Resources asset: static helpers decide which zone cards exist and
 * load them by name, and InitializeItem binds an asset to a scroll item, caching its background
 * and glow animator and filling level and star text for unlocked zone cards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TravelLogCardSettings : ScriptableObject
{
	public TravelLog.CardType type;
	public string displayName = "TravelCard";
	public MapZone mapZone;
	public Sprite sprite;

	[HideInInspector] public RectTransform parent;
	private Image background;
	private Animator glow;

	private TextMeshProUGUI levels;
	private TextMeshProUGUI stars;

	private bool? _isLocked;

	public bool IsLocked
	{
		get 
		{
			if(!_isLocked.HasValue)
			{
				// Computed once and cached on the asset; a card with no map zone counts as locked.
				_isLocked = mapZone != null ? !Zone.HasBeenVisited(mapZone.type) : true;
			}

			return _isLocked.Value;
		}
	}

	public bool CanBeVisited
	{
		// Mansion cards are visitable regardless of lock state; other cards must be neither
		// current nor locked.
		get { return type == TravelLog.CardType.Mansion || (!IsCurrent && !IsLocked); }
	}

	public bool IsCurrent
	{
		get { return mapZone != null && mapZone.type == Zone.Loaded; }
	}

	public string StarsText
	{
		get { return FormatText(mapZone.Info.StarsCurrent, mapZone.Info.StarsMaximum, "<i>1</i>  "); }
	}

	public string LevelsText
	{
		get { return 
				!Zone.IsSpecial(mapZone.type) ?
				FormatText(mapZone.Info.FirstLevel, mapZone.Info.LastLevel, "-") :
				"1 - 10";}
	}

	private string FormatText(int left, int right, string separator)
	{
		return string.Format("{0} {1} {2}", left, separator, right);
	}

	public RectTransform InitializeItem(RectTransform rect)
	{
		parent = rect;

		// Cache Needed Components
		background = parent.Find("Main/Background").GetComponent<Image>();
		glow = parent.GetComponentInChildren<Animator>();

		if(!IsLocked)
		{
			background.sprite = sprite;
		}

		// Frames stay as in the prefab for locked or zoneless cards, since their text reads
		// mapZone.Info.
		if (mapZone != null && !IsLocked)
		{
			// Set Frame Values
			Transform used = parent.Find("Main/Frames");
			used.gameObject.SetActive(true);
			levels = used.Find("LevelsText").GetComponent<TextMeshProUGUI>();
			stars = used.Find("StarsText/Data").GetComponent<TextMeshProUGUI>();
			levels.text = LevelsText;
			stars.text = StarsText;
		}

		return parent;
	}

	public void Glow(bool enable)
	{
		glow.SetBool(Strings.AnimatorParameters.Active, enable);
	}

	public static TravelLogCardSettings GetFromAsset(TravelLog.CardType type, Zone.Type? zoneType = null)
	{
		// Zone cards given a zone type load the asset named after that type; any other call loads
		// the asset named after the card type.
		string name = type == TravelLog.CardType.Zone && zoneType != null ? zoneType.Value.ToString() : type.ToString();
		return Resources.Load<TravelLogCardSettings>("Travel Log Cards/" + name);
	}

	public static bool ShouldLoadZoneCardAsset(Zone.Type zoneType)
	{
		return Zone.HasBeenVisited(zoneType) && (
			(!Zone.IsSpecial(zoneType)) ||
			(Zone.IsSpecial(zoneType) && ApplicationManager.Edition != BuildEdition.Regular)
		);
	}
}
