using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Module = Zone.Prefs;

/// <summary>
/// This is a container class for serializing user data to Cognito. SerializerFree can serialize all of this data to one json string
/// for easy storage.
/// </summary>
public class CognitoContainer {

    #region Private
    private const string LIVES_COUNT = "LivesCount"; //Do not change, user data already in the cloud will be lost

    private const string HINTS_COUNT = "HintsCount"; //Do not change, user data already in the cloud will be lost

    private const string TIME_STOPS_COUNT = "TimeStopsCount"; //Do not change, user data already in the cloud will be lost

    private const string GOLD_BARS_COUNT = "GoldBarsCount"; //Do not change, user data already in the cloud will be lost

    private const string SOUND_STATE = "SoundState"; //Do not change, user data already in the cloud will be lost

    private const string MUSIC_STATE = "MusicState"; //Do not change, user data already in the cloud will be lost

    private const string TUTORIAL_LEVEL_PLAYED_INDEX = "TutorialLevelPlayedIndex"; //Do not change, user data already in the cloud will be lost

    private const string FRIENDS_INVITED = "FriendsInvited"; //Do not change, user data already in the cloud will be lost

    private const string CONNECTED_TO_FACEBOOK = "ConnectedToFacebook"; //Do not change, user data already in the cloud will be lost

    private const string LEVELS = "Levels"; //Do not change, user data already in the cloud will be lost

    private const string TROPHIES = "Trophies"; //Do not change, user data already in the cloud will be lost

    private const string TROPHIES_TO_SHOW_IN_MANSION = "TrophiesToInit"; //Do not change, user data already in the cloud will be lost

    private const string OWNED_PETS = "OwnedPets"; //Do not change, user data already in the cloud will be lost

    #endregion

    #region Public Variables
    public static readonly string LOCAL_PREFS_KEY = "Data"; //Do not change, user data already in the cloud will be lost

    public const string COGNITO_KEY = "Data"; //Do not change, user data already in the cloud will be lost

    public const string LIVES_LAST_ADDED = "LivesLastAdded"; //Do not change, user data already in the cloud will be lost
 
    public const string ENERGY_UNLIMITED = "ENERGY_UNLIMITED_1"; //Do not change, user data already in the cloud will be lost
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="CognitoContainer"/> class.
    /// </summary>
    public CognitoContainer() {
        // The Container is static, so every new instance replaces the shared data. It starts empty
        // and is overwritten only if stored data is found, so a first run keeps the empty record.
        Container = new Container();

        UpdateContainer();
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// This is shared by all instances and reached through Instance, which creates the first
    /// instance lazily.
    /// </summary>
    private static Container Container { get; set; }

    private static string JsonData { get; set; }

    private static CognitoContainer _instance;
    public static CognitoContainer Instance {
        get {
            if (_instance == null) {
                _instance = new CognitoContainer();
            }

            return _instance;
        }
    }

    public int GoldBarsCount {
        get {
            // -1 means the count was never stored, which tells it apart from a real 0. The same
            // applies to the other counts.
            return GetItem<string, int>(Container.Inventory, GOLD_BARS_COUNT, -1);
        }
        set {
            SetItem<string, int>(Container.Inventory, GOLD_BARS_COUNT, value);
        }
    }

    /// <summary>
    /// This changes memory only. The value is persisted by the next call that runs UpdateDataset.
    /// </summary>
    public void SetGoldBarsSilently(int value) {
        SetItemSilently<string, int>(Container.Inventory, GOLD_BARS_COUNT, value);
    }

    public int LivesCount {
        get {
            return GetItem<string, int>(Container.Inventory, LIVES_COUNT, -1);
        }
        set {
            SetItem<string, int>(Container.Inventory, LIVES_COUNT, value);
        }
    }

    public void SetLivesSilently(int value) {
        SetItemSilently<string, int>(Container.Inventory, LIVES_COUNT, value);
    }

    public int HintsCount {
        get {
            return GetItem<string, int>(Container.Inventory, HINTS_COUNT, -1);
        }
        set {
            SetItem<string, int>(Container.Inventory, HINTS_COUNT, value);
        }
    }

    public void SetHintsSilently(int value) {
        SetItemSilently<string, int>(Container.Inventory, HINTS_COUNT, value);
    }

    public int TimeStopsCount {
        get {
            return GetItem<string, int>(Container.Inventory, TIME_STOPS_COUNT, -1);
        }
        set {
            SetItem<string, int>(Container.Inventory, TIME_STOPS_COUNT, value);
        }
    }

    public void SetTimeStopsSilently(int value) {
        SetItemSilently<string, int>(Container.Inventory, TIME_STOPS_COUNT, value);
    }

    public DateTime LivesLastAdded {
        get {
            return GetItem<string, DateTime>(Container.Timers, LIVES_LAST_ADDED, DateTime.MinValue);
        }
        set {
            SetItem(Container.Timers, LIVES_LAST_ADDED, value);
        }
    }

    public DateTime UnlimitedEnergyEnd {
        get {
            return GetItem<string, DateTime>(Container.Timers, ENERGY_UNLIMITED, DateTime.MinValue);
        }
    }

    /// <summary>
    /// A time at or before now removes the entry instead of storing an expired end, so
    /// UnlimitedEnergyEnd then returns DateTime.MinValue.
    /// </summary>
    public void SetEnergyUnlimited(DateTime until) {
        if (until > DateTime.Now)
        {
            SetItem(Container.Timers, ENERGY_UNLIMITED, until);
        }
        else
        {
            RemoveItem<string, DateTime>(Container.Timers, ENERGY_UNLIMITED);
        }
    }

    public bool IsEnergyUnlimited {
        get {
            // The time check is still needed because a stored end lapses as time passes. It
            // compares against local DateTime.Now.
            return Container.Timers.ContainsKey(ENERGY_UNLIMITED) && Container.Timers[ENERGY_UNLIMITED] > DateTime.Now;
        }
    }

    public bool AreFriendsInvited {
        get {
            return GetItem<string, bool>(Container.FacebookConditions, FRIENDS_INVITED, false);
        }
        set {
            SetItem(Container.FacebookConditions, FRIENDS_INVITED, value);
        }
    }

    public bool HasConnectedToFacebook {
        get {
            return GetItem<string, bool>(Container.FacebookConditions, CONNECTED_TO_FACEBOOK, false);
        }
        set {
            SetItem(Container.FacebookConditions, CONNECTED_TO_FACEBOOK, value);
        }
    }

    /// <summary>
    /// The getter returns the live dictionary, so edits made through it are not saved until another
    /// write runs UpdateDataset.
    /// </summary>
    public Dictionary<int, ScoreStars> Scores {
        get {
            return Container.Levels;
        }
        set {
            Container.Levels = value;
            UpdateDataset();
        }
    }

    public int GetScoreForLevel(int level) {
        // The -1 default tells an unplayed level apart from one scored 0. Setters create missing
        // entries as (0, 0).
        ScoreStars scoreStars = GetItem<int, ScoreStars>(Container.Levels, level, new ScoreStars(-1, 0));
        return scoreStars.score;
    }

    public void SetScoreForLevel(int level, int score) {
        ScoreStars old_scoreStars = GetItem<int, ScoreStars>(Container.Levels, level, new ScoreStars(0, 0));
        old_scoreStars.score = score;
        // This is written back so the change is stored whether ScoreStars is a value or a
        // reference type, and it also saves.
        SetItem<int, ScoreStars>(Container.Levels, level, old_scoreStars);
    }

    public int GetStarsForLevel(int level) {
        ScoreStars scoreStars = GetItem<int, ScoreStars>(Container.Levels, level, new ScoreStars(0, 0));
        return scoreStars.stars;
    }

    public void SetStarsForLevel(int level, int stars) {
        ScoreStars old_scoreStars = GetItem<int, ScoreStars>(Container.Levels, level, new ScoreStars(0, 0));
        old_scoreStars.stars = stars;
        SetItem<int, ScoreStars>(Container.Levels, level, old_scoreStars);
    }

    public void ClearLevels() {
        RemoveItems<int, ScoreStars>(Container.Levels);
    }

    public bool WasAreaUnlocked(Area.Type area) {
        // On an empty list this seeds Egypt and saves, so this query can write. After ClearAreas
        // the next call re-adds Egypt.
        if (Container.Areas.Count == 0) {
            SetAreaUnlocked(Area.Type.Egypt);
        }

        return Container.Areas.Contains(area);
    }

    public void SetAreaUnlocked(Area.Type area) {
        SetItem(Container.Areas, area);
    }

    /// <summary>
    /// How many areas have been unlocked. 
    /// </summary>
    
    public int UnlockedAreasCount
    {
        // This does not seed Egypt, so it is 0 until an area is stored or WasAreaUnlocked runs.
        get { return Container.Areas.Count; }
    }

    public void ClearAreas() {
        RemoveItems<Area.Type>(Container.Areas);
    }

    public bool IsPetOwned(PetType pet) {
        return Container.Pets.Contains(pet);
    }

    public bool AreAllPetsOwned {
        get {
            // This is true only when exactly 10 pets are stored. SetPetOwned never adds a
            // duplicate.
            return Container.Pets.Count == 10;
        }
    }

    public void SetPetOwned(PetType pet) {
        if (!IsPetOwned(pet)) {
            SetItem(Container.Pets, pet);
        }
    }

    public bool AreThereTrophies() {
        return Container.Trophies.Count > 0;
    }

    public bool WasTrophyCollected(Area.Type area, int trophy) {
        // The empty default list is not stored, so changing it has no effect on the record.
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.Trophies, area, new List<int>());
        return trophies.Contains(trophy);
    }
    
    public List<int> GetTrophiesForArea(Area.Type area) {
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.Trophies, area, new List<int>());
        return trophies;
    }

    public Dictionary<Area.Type, List<int>> GetTrophiesToShowInMansion() {
        Dictionary<Area.Type, List<int>> areasWithTrophies = new Dictionary<Area.Type, List<int>>();
        // Every Area.Type value gets an entry, with an empty list for areas that have nothing
        // pending.
        List<Area.Type> areas = Enum.GetValues(typeof(Area.Type)).Cast<Area.Type>().ToList();
        foreach (var area in areas)
        {
            areasWithTrophies.AddOrUpdate(area,GetItem(Container.TrophiesToShowInMansion, area, new List<int>()));
        }
        return areasWithTrophies;
    }

    public List<int> GetPendingTrophiesForArea(Area.Type area) {
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area, new List<int>());
        return trophies;
    }

    public void SetTrophyForArea(Area.Type area, int trophy) {
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.Trophies, area, new List<int>());
        
        // A duplicate is ignored and nothing is saved. SetItem stores the list for a new area and
        // saves.
        if (!trophies.Contains(trophy)) {
            trophies.Add(trophy);
            SetItem<Area.Type, List<int>>(Container.Trophies, area, trophies);
        }
    }

    public void SetTrophyToShowInMansion(Area.Type area, int trophy) {
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area, new List<int>());
        
        if (!trophies.Contains(trophy)) {
            trophies.Add(trophy);
            SetItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area, trophies);
        }
    }

    public void RemovePendingTrophy(Area.Type area, int trophy) {
        List<int> trophies = GetItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area, new List<int>());
        
        // The list removal does not save; the SetItem below stores and saves once. An area with no
        // entry ends up holding an empty list.
        RemoveItem(trophies, trophy);
        SetItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area, trophies);
    }

    public void RemovePendingTrophies(Area.Type area) {
        RemoveItem<Area.Type, List<int>>(Container.TrophiesToShowInMansion, area);
    }

    public int PendingTrophies
    {
        get
        {
            // This counts areas with an entry, not trophies. An area whose list is emptied still
            // counts until RemovePendingTrophies.
            return Container.TrophiesToShowInMansion.Count;
        }
    }

    /// <summary>
    /// Retrieves the number of trophies pending to show for <paramref name="area"/>.
    /// </summary>
    /// <returns>The number of trophies pending to show for <paramref name="area"/>.</returns>
    /// <param name="area">The area this method is going to get the pending trophies from.</param>
    public int PendingTrophiesForArea(Area.Type area)
    {
        if (!Container.TrophiesToShowInMansion.ContainsKey(area))
            return 0;

        return Container.TrophiesToShowInMansion[area].Count;
    }

    public bool AreTrophiesCollected(Area.Type area, int count = 5) {
        if(!Container.Trophies.ContainsKey(area))
            return false;
        // This requires exactly count trophies, 5 by default.
        return Container.Trophies[area].Count == count;
    }

    /// <summary>
    /// The level trophies tutorial state.
    /// </summary>
    public TrophiesTutorialState TrophiesTutorialState {
        get {
            return Container.TrophyTutorialState;
        }
        set {
            Container.TrophyTutorialState = value;
            UpdateDataset();
        }
    }

    public bool WasCutscenePlayed(int level) {
        return Container.PlayedCutscenes.Contains(level);
    }

    public void SetCutscenePlayed(int level) {
        if (!WasCutscenePlayed(level)) {
            SetItem(Container.PlayedCutscenes, level);
        }
    }

    public KeyValuePair<Zone.Type, int> ZoneGetCurrentLevel(Zone.Type zoneType) {
        if (Container.ZonesInfo.currentLevels.ContainsKey(zoneType)) {
            return new KeyValuePair<Zone.Type, int>(zoneType, Container.ZonesInfo.currentLevels[zoneType]);
        }
        // Module.DefaultKey is returned when no level is recorded for the zone.
        return Module.DefaultKey;
    }

    /// <summary>
    /// The zone setters do not save. Their values persist on the next UpdateDataset.
    /// </summary>
    public void ZoneSetCurrentLevel(Zone.Type zoneType, int level) {
        if (!Container.ZonesInfo.currentLevels.ContainsKey(zoneType)) {
            Container.ZonesInfo.currentLevels.Add(zoneType, level);
        }
        else {
            Container.ZonesInfo.currentLevels[zoneType] = level;
        }
    }

    public Zone.Type ZoneGetToReturnTo() {
        return Container.ZonesInfo.returnTo;
    }

    public void ZoneSetToReturnTo(Zone.Type zoneType) {
        Container.ZonesInfo.returnTo = zoneType;
    }

    public Zone.Type ZoneGetLoaded() {
        return Container.ZonesInfo.loaded;
    }

    public void ZoneSetLoaded(Zone.Type zoneType) {
        Container.ZonesInfo.loaded = zoneType;
    }

    public void ZonesInfoReset() {
        // This replaces all zone info at once and does not save.
        Container.ZonesInfo = new Module.Cognito();
    }

    /// <summary>
    /// Gets a value indicating whether we should use local prefs.
    /// </summary>
    /// <value><c>true</c> if should use local prefs; otherwise, <c>false</c>.</value>
    public static bool ShouldUseLocalPrefs {
        get {
            // Any nonzero value selects device storage; a missing key reads as 0 and selects the
            // cloud dataset.
            return (PlayerPrefs.GetInt("HasDisconnected") == 0) ? false : true;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Push local Container Data Object to Dataset
    /// </summary>
    public static void UpdateDataset() {
        // Every save serializes the whole Container. The store is chosen by ShouldUseLocalPrefs at
        // the moment of saving, so switching mode does not copy data between device and cloud.
        // The shared Container is loaded with the first instance, which may not exist yet.
        if (_instance == null) _instance = new CognitoContainer();
        JsonData = SerializerFree.Serializer.Serialize(Container);

        //if we are keeping the user local, just save to PlayerPrefs, otherwise save remotely
        if (ShouldUseLocalPrefs) {
            PlayerPrefs.SetString(CognitoWrapper.LocalPrefsKey, JsonData);
        }
        else {
            // Dataset.Put only records the value in the local dataset; it reaches the cloud on the
            // next synchronisation.
            CognitoWrapper.GameProgressDataset.Put(COGNITO_KEY, JsonData);
        }
    }

    /// <summary>
    /// Retrieve Cloud Data and Update local container Object
    /// </summary>
    public static void UpdateContainer() {
        string jsonString = null;
        //if we are keeping the user local, just load user data from PlayerPrefs, otherwise load their data from Cognito
        if (ShouldUseLocalPrefs) {
            jsonString = PlayerPrefs.GetString(CognitoWrapper.LocalPrefsKey);
        }
        else {
            jsonString = CognitoWrapper.GameProgressDataset.Get(COGNITO_KEY);
        }

        // Missing or empty data keeps the current Container instead of replacing it with nothing.
        if (!string.IsNullOrEmpty(jsonString)) {
            Container = SerializerFree.Serializer.Deserialize<Container>(jsonString);
        }
    }

    public static void UpdateContainer(string dataString) {
        // This replaces the whole shared Container and does not save it.
        Container = SerializerFree.Serializer.Deserialize<Container>(dataString);
    }

    /// <summary>
    /// Used to update Container manually
    /// </summary>
    public static Container Deserialize(string jsonString) {
        // This only parses; the shared Container is left untouched.
        return SerializerFree.Serializer.Deserialize<Container>(jsonString);
    }

	/// <summary>
	/// Merges container data with existing.
	/// </summary>
	/// <param name="container">Container.</param>
	public void MergeData(Container container) {
		// The merge rules live in Container.Merge. The result is not saved here.
		Container.Merge(container);
	}
	#endregion

	#region Private Methods

	//Generic getter and setter to reduce code bloat
	private T1 GetItem<T0,T1>(Dictionary<T0, T1> dictionary, T0 key, T1 defaultValue) {
		// On a missing key the default is returned but not stored.
		T1 value;
		if (dictionary.TryGetValue(key, out value)) {
			return value;
		}
		
		return defaultValue;
	}

	private void SetItem<T0,T1>(Dictionary<T0, T1> dictionary, T0 key, T1 value) {
		// Every non-silent write re-serializes and saves the whole Container.
		dictionary.AddOrUpdate(key, value);
		UpdateDataset();
	}

	public void SetItemSilently<T0, T1>(Dictionary<T0, T1> dictionary, T0 key, T1 value) {
		dictionary.AddOrUpdate(key, value);
	}

	private void SetItem<T>(List<T> list, T item) {
		list.Add(item);
		UpdateDataset();
	}

	public void SetItemSilently<T>(List<T> list, T item) {
		list.Add(item);
	}

	private void RemoveItem<T0,T1>(Dictionary<T0, T1> dictionary, T0 key) {
		if (dictionary.ContainsKey(key)) {
			dictionary.Remove(key);
			UpdateDataset();
		}
	}

	/// <summary>
	/// The save is off by default so a caller can batch it with a later write.
	/// </summary>
	private void RemoveItem<T>(List<T> list, T item, bool updateDataset = false) {
		if (list.Contains(item)) {
			list.Remove(item);
			if(updateDataset) UpdateDataset();
		}
	}

	/// <summary>
	/// This clears and saves even when the list is already empty.
	/// </summary>
	private void RemoveItems<T>(List<T> list) {
		list.Clear();
		UpdateDataset();
	}

	private void RemoveItems<T0,T1>(Dictionary<T0, T1> dictionary) {
        dictionary.Clear();
        UpdateDataset();
    }

    #endregion
}
