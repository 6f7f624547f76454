/*
 * Exposes the player's saved game progress as static members. Most members pass through to
 * CognitoContainer.Instance: inventory counts, level scores, unlocked areas, trophies, pets,
 * cutscenes and zone positions. Sound and music switches are kept directly in PlayerPrefs instead.
 * The static constructor opens the GameProgress dataset and refreshes the container, so both are
 * ready before any other member runs. Several progress setters then push the change with
 * AmazonManager.CognitoManager.Synchronize on that dataset. MergeData folds any cloud copy into
 * the local container, syncs, and raises DataReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.CognitoSync.SyncManager;
using uCPf;
using UnityEngine;
using UnityEngine.Events;

public class CognitoWrapper {
    private const string LIVES_COUNT = "LivesCount";
    private const string HINTS_COUNT = "HintsCount";
    private const string TIME_STOPS_COUNT = "TimeStopsCount";
    private const string GOLD_BARS = "GoldBars";
    private const string LIVES_LAST_ADDED = "LivesLastAdded";
    private const string SOUND_STATE = "SoundState";
    private const string MUSIC_STATE = "MusicState";
    private const string TUTORIAL_LEVEL_PLAYED_INDEX = "TutorialLevelPlayedIndex";
    private const string ENERGY_UNLIMITED = "ENERGY_UNLIMITED_1";
    private const string FRIENDS_INVITED = "FriendsInvited";
    private const string CONNECTED_TO_FACEBOOK = "ConnectedToFacebook";
    private const string LEVELS = "Levels";
    private const string TROPHIES = "Trophies";
    private const string TROPHIES_TO_SHOW_IN_MANSION = "TrophiesToInit";
    /// <summary>
    /// Name under which OpenOrCreateDatasets opens the cloud dataset held in GameProgressDataset.
    /// </summary>
    public const string GAME_PROGRESS = "GameProgress";
    /// <summary>
    /// Fallback PlayerPrefs key that LocalPrefsKey returns when "HasDisconnected" is stored as
    /// exactly -1.
    /// </summary>
    public const string LOCAL_DATA = "LocalData";
    private const string OWNED_PETS = "OwnedPets";

    /// <summary>
    /// Invoked only at the end of MergeData, after the dataset has been updated and a synchronize
    /// requested, so listeners run once merged data is in place.
    /// </summary>
    public static UnityEvent DataReady = new UnityEvent();

    #region Datasets save/load

    /// <summary>
    /// Set by OpenOrCreateDatasets from the static constructor; every Synchronize call here,
    /// MergeData and CurrentData use this instance.
    /// </summary>
    public static Dataset GameProgressDataset { get; set; }

    public static Dataset Achievements { get; set; }

    #endregion

    #region Public properties

    /// <summary>
    /// The container uses -1 for a count that was never set; the getter then reports 30, otherwise
    /// the stored value unchanged.
    /// </summary>
    public static int GoldBarsCount {
        get {
            return CognitoContainer.Instance.GoldBarsCount == -1 ? 30 : CognitoContainer.Instance.GoldBarsCount;
        }
        set {
            CognitoContainer.Instance.GoldBarsCount = value;
        }
    }
    
    public static void SetGoldBarsSilently(int amount) {
        CognitoContainer.Instance.SetGoldBarsSilently(amount);
    }

    /// <summary>
    /// A stored -1 is reported as 25 lives; any other value, including 0, is returned as is.
    /// </summary>
    public static int LivesCount {
        get {
            var value = CognitoContainer.Instance.LivesCount == -1 ? 25 : CognitoContainer.Instance.LivesCount;
            return value;
        }
        set {
            CognitoContainer.Instance.LivesCount = value;
        }
    }
    
    public static void SetLivesSilently(int amount) {
        CognitoContainer.Instance.SetLivesSilently(amount);
    }

    /// <summary>
    /// A stored -1 is reported as 3 hints.
    /// </summary>
    public static int HintsCount {
        get {
            var value = CognitoContainer.Instance.HintsCount == -1 ? 3 : CognitoContainer.Instance.HintsCount;
            return value;
        }
        set {
            CognitoContainer.Instance.HintsCount = value;
        }
    }
    
    public static void SetHintsSilently(int amount) {
        CognitoContainer.Instance.SetHintsSilently(amount);
    }
    
    /// <summary>
    /// A stored -1 is reported as 3 time stops.
    /// </summary>
    public static int TimeStopsCount {
        get {
            var value = CognitoContainer.Instance.TimeStopsCount == -1 ? 3 : CognitoContainer.Instance.TimeStopsCount;
            return value;
        }
        set {
            CognitoContainer.Instance.TimeStopsCount = value;
        }
    }
    
    public static void SetTimeStopsSilently(int amount) {
        CognitoContainer.Instance.SetTimeStopsSilently(amount);
    }

    public static DateTime LivesLastAdded {
        get {
            return CognitoContainer.Instance.LivesLastAdded;
        }
        set {
            CognitoContainer.Instance.LivesLastAdded = value;
        }
    }

    /// <summary>
    /// Stored as the enum's name string. A missing key defaults to On, and any stored text other
    /// than On's name is read back as Off.
    /// </summary>
    public static Audio.AudioState SoundState {
        get {
            string soundState = PlayerPrefs.GetString(SOUND_STATE, Audio.AudioState.On.ToString());
            if (soundState.Equals(Audio.AudioState.On.ToString())) {
                return Audio.AudioState.On;
            }
            return Audio.AudioState.Off;
        }
        set {
            PlayerPrefs.SetString(SOUND_STATE, value.ToString());
        }
    }

    /// <summary>
    /// Same storage rule as SoundState under its own key: missing means On, anything else but On's
    /// name means Off.
    /// </summary>
    public static Audio.AudioState MusicState {
        get {
            string musicState = PlayerPrefs.GetString(MUSIC_STATE, Audio.AudioState.On.ToString());
            if (musicState.Equals(Audio.AudioState.On.ToString())) {
                return Audio.AudioState.On;
            }
            return Audio.AudioState.Off;
        }
        set {
            PlayerPrefs.SetString(MUSIC_STATE, value.ToString());
        }
    }

    public static bool AreFriendsInvited {
        get {
            return CognitoContainer.Instance.AreFriendsInvited;
        }
        set {
            CognitoContainer.Instance.AreFriendsInvited = value;
        }
    }

    public static bool HasConnectedToFacebook {
        get {
            return CognitoContainer.Instance.HasConnectedToFacebook;
        }
        set {
            CognitoContainer.Instance.HasConnectedToFacebook = value;
        }
    }

    /// <summary>
    /// Hands out the container's own dictionary, keyed by level number; the level-score methods
    /// below read its keys.
    /// </summary>
    public static Dictionary<int, ScoreStars> Scores {
        get {
            return CognitoContainer.Instance.Scores;
        }
        set {
            CognitoContainer.Instance.Scores = value;
        }
    }

    #endregion

    /// <summary>
    /// Runs once, before the first use of any static member, opening the dataset first and then
    /// refreshing the container from stored data.
    /// </summary>
    static CognitoWrapper() {
        OpenOrCreateDatasets();
        UpdateInitial();
    }

    #region Local prefs

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so unless "HasDisconnected" holds exactly -1
    /// the key comes from the stored "CognitoIdentity" string.
    /// </summary>
    public static string LocalPrefsKey {
        get {
            var key = LOCAL_DATA;
            if (PlayerPrefs.GetInt("HasDisconnected") != -1)
                key = PlayerPrefs.GetString("CognitoIdentity");
            return key;
        }
    }

    #endregion
    public static TrophiesTutorialState TrophiesTutorialState {
        get { return CognitoContainer.Instance.TrophiesTutorialState; }
        set { CognitoContainer.Instance.TrophiesTutorialState = value; }
    }

    public static bool IsEnergyUnlimited {
        get { return CognitoContainer.Instance.IsEnergyUnlimited; }
    }

    public static DateTime UnlimitedEnergyEnd {
        get { return CognitoContainer.Instance.UnlimitedEnergyEnd; }
    }

    #region Public methods
    public static void UpdateInitial() {
        CognitoContainer.UpdateContainer();
    }

    public static void UpdateDataset() {
        CognitoContainer.UpdateDataset();
    }

    /// <summary>
    /// Rebuilds the container from a fixed JSON snapshot: 3 hints, 3 time stops, 25 lives, 50 gold
    /// bars and empty levels, areas, pets, trophies and cutscenes, with zone info set to 1. No
    /// synchronize is requested here.
    /// </summary>
    public static void ResetToInitial() {
        var data = "{ \"Inventory\": { \"HintsCount\": 3, \"TimeStopsCount\": 3, \"LivesCount\": 25, \"GoldBarsCount\": 50 }, \"Timers\": { }, \"FacebookConditions\": { }, \"Levels\": { }, \"Areas\": [], \"Pets\": [], \"Trophies\": { }, \"TrophiesToShowInMansion\": { }, \"TrophyTutorialState\": 0, \"PlayedCutscenes\": [], \"ZonesInfo\": { \"returnTo\": 1, \"loaded\": 1, \"currentLevels\": { } } }";
        CognitoContainer.UpdateContainer(data);
    }

    public static void ClearUnlockedAreas() {
        CognitoContainer.Instance.ClearAreas();
    }

    public static void ClearLevels() {
        CognitoContainer.Instance.ClearLevels();
    }

    public static void HandleEnergyUnlimited() {
    }
    #endregion

    #region Open/Create datasets
    public static void OpenOrCreateDatasets() {
        GameProgressDataset = CognitoManager.OpenOrCreateDataset(GAME_PROGRESS);
    }
    #endregion

    #region Level scores methodssor
    public static int GetLastLevelPassed() {
        // An empty dictionary returns 0 at once; if every key is 0 or below, LastOrDefault also
        // yields 0.
        if (Scores.Count == 0)
            return 0;
        // Keys of 0 or below are skipped (special levels alone count as none passed). Last takes the
        // final key in the dictionary's enumeration order, not the largest level number.
        var level =
            Scores.Where(s => s.Key > 0)
                .Select(s => s.Key)
                .LastOrDefault();

        return level;
    }

    /// <summary>
    /// Unlike GetLastLevelPassed, keys of 0 or below are included and the last key in enumeration
    /// order is returned. The empty check matters because Last throws on an empty sequence.
    /// </summary>
    public static int GetLastStoredLevelPassed() {
        if (Scores.Count == 0)
            return 0;
        return Scores.Keys.Last();
    }

    public static bool HasLevelBeenPassed(int level) {
        // Shortcut only; Contains would also give false on an empty dictionary.
        if (Scores.Count == 0)
            return false;
        return Scores.Keys.Contains(level);
    }

    public static int GetLevelScore(int level) {
        return CognitoContainer.Instance.GetScoreForLevel(level);
    }

    /// <summary>
    /// Score and stars are both written before the synchronize, so one sync carries the pair.
    /// </summary>
    public static void SetLevelScoreAndStars(int level, int score, int stars) {
        CognitoContainer.Instance.SetScoreForLevel(level, score);
        CognitoContainer.Instance.SetStarsForLevel(level, stars);

        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }

    public static int GetLevelStars(int level) {
        return CognitoContainer.Instance.GetStarsForLevel(level);
    }
    #endregion

    #region Areas
    /// <summary>
    /// The container is always updated, but a sync is only requested when the end time lies after
    /// the local DateTime.Now. A past or current time is stored without pushing.
    /// </summary>
    public static void SetEnergyUnlimited(DateTime until) {
        CognitoContainer.Instance.SetEnergyUnlimited(until);
        if (until > DateTime.Now) {
            AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
        }
    
    }

    /// <summary>
    /// Marks the area in the container and syncs immediately.
    /// </summary>
    public static void SetAreaUnlocked(Area.Type type) {
        CognitoContainer.Instance.SetAreaUnlocked(type);

        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }

    public static bool WasAreaUnlocked(Area.Type type) {
        return CognitoContainer.Instance.WasAreaUnlocked(type);
    }

    public static int UnlockedAreasCount {
        get {
            return CognitoContainer.Instance.UnlockedAreasCount;
        }
    }
    #endregion

    #region Trophies
    /// <summary>
    /// Read straight from the container; the trophy getters here request no sync.
    /// </summary>
    public static List<int> GetTrophiesForArea(Area.Type area) {
        return CognitoContainer.Instance.GetTrophiesForArea(area);
    }

    /// <summary>
    /// Changes only the container; no synchronize follows, so the change reaches the cloud with a
    /// later sync.
    /// </summary>
    public static void RemovePendingTrophiesForArea(Area.Type area) {
        CognitoContainer.Instance.RemovePendingTrophies(area);
    }

    public static List<int> GetPendingTrophiesForArea(Area.Type area) {
        return CognitoContainer.Instance.GetPendingTrophiesForArea(area);
    }

    public static bool WasTrophyCollected(Area.Type area, int trophy) {
        return CognitoContainer.Instance.WasTrophyCollected(area, trophy);
    }

    public static bool AreThereTrophies() {
        return CognitoContainer.Instance.AreThereTrophies();
    }

    /// <summary>
    /// Records the trophy both as collected for the area and as one to show in the mansion. Syncing
    /// is skipped while the container is in local-prefs mode.
    /// </summary>
    public static void SetTrophy(Area.Type area, int trophy) {
        CognitoContainer.Instance.SetTrophyForArea(area, trophy);
        CognitoContainer.Instance.SetTrophyToShowInMansion(area, trophy);
        if (!CognitoContainer.ShouldUseLocalPrefs) {
            AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
        }
    }

    public static int PendingTrophies {
        get { return CognitoContainer.Instance.PendingTrophies; }
    }

    public static int PendingTrophiesForArea(Area.Type area) {
        return CognitoContainer.Instance.PendingTrophiesForArea(area);
    }

    /// <summary>
    /// Checks against 5 unless the caller passes another count.
    /// </summary>
    public static bool AreTrophiesCollected(Area.Type area, int count = 5) {
        return CognitoContainer.Instance.AreTrophiesCollected(area, count);
    }
    #endregion

    #region Pets

    public static bool IsPetOwned(PetType pet) {
        return CognitoContainer.Instance.IsPetOwned(pet);
    }

    public static bool AreAllPetsOwned() {
        return CognitoContainer.Instance.AreAllPetsOwned;
    }

    /// <summary>
    /// Records ownership and syncs straight away.
    /// </summary>
    public static void SetPetOwned(PetType pet) {
        CognitoContainer.Instance.SetPetOwned(pet);
        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }

    #endregion
    #region Cutscenes

    public static bool WasCutscenePlayed(int level) {
        return CognitoContainer.Instance.WasCutscenePlayed(level);
    }

    /// <summary>
    /// Updates the container only, without a synchronize.
    /// </summary>
    public static void SetCutscenePlayed(int level) {
        CognitoContainer.Instance.SetCutscenePlayed(level);
    }
    #endregion

    #region Zones Info
    public static KeyValuePair<Zone.Type, int> ZoneGetCurrentLevel(Zone.Type zoneType)
    {
        return CognitoContainer.Instance.ZoneGetCurrentLevel(zoneType);
    }

    /// <summary>
    /// Each zone setter and ZonesInfoReset writes to the container and then syncs the dataset.
    /// </summary>
    public static void ZoneSetCurrentLevel(Zone.Type zoneType, int level)
    {
        CognitoContainer.Instance.ZoneSetCurrentLevel(zoneType, level);
        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }
   
    public static Zone.Type ZoneGetToReturnTo()
    {
        return CognitoContainer.Instance.ZoneGetToReturnTo();
    }

    public static void ZoneSetToReturnTo(Zone.Type zoneType)
    {
        CognitoContainer.Instance.ZoneSetToReturnTo(zoneType);
        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }

    public static Zone.Type ZoneGetLoaded()
    {
        return CognitoContainer.Instance.ZoneGetLoaded();
    }

    public static void ZoneSetLoaded(Zone.Type zoneType)
    {
        CognitoContainer.Instance.ZoneSetLoaded(zoneType);
        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }

    public static void ZonesInfoReset()
    {
        CognitoContainer.Instance.ZonesInfoReset();
        AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
    }
    #endregion

    #region Merging with old data
    /// <summary>
    /// Both branches finish by writing the container into the dataset and synchronizing. They
    /// differ only in whether a cloud copy is merged in first. HandleEnergyUnlimited and DataReady
    /// follow in either case.
    /// </summary>
    public static void MergeData() {

        if (GameProgressDataset.ActiveRecords.Count > 0) {
            // objekat iz clouda
            Container cloudContainer = CognitoContainer.Deserialize(GameProgressDataset.Get("Data"));
            CognitoContainer.Instance.MergeData(cloudContainer);
            CognitoContainer.UpdateDataset();
            AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
        }
        else {
            // With no active records the local container is written into the dataset as is,
            // seeding the cloud copy.
            CognitoContainer.UpdateDataset();
            AmazonManager.CognitoManager.Synchronize(GameProgressDataset);
        }

        HandleEnergyUnlimited();
        DataReady.Invoke();
    }

    /// <summary>
    /// Builds a readable description of the active storage. In local mode it shows the key and the
    /// raw PlayerPrefs string; otherwise it shows the dataset's raw "Data" record.
    /// </summary>
    public static string CurrentData {
        get {
            string text = "Currently using ";
            if (CognitoContainer.ShouldUseLocalPrefs) {
                text += "LOCAL prefs. (" + LocalPrefsKey + ") *** ";
                return text + PlayerPrefs.GetString(LocalPrefsKey);
            }
            else {
                text += "COGNITO prefs. *** ";
                return text + GameProgressDataset.Get("Data");
            }
        }
    }

    /// <summary>
    /// Only int and string values are copied, chosen by T; the old key is deleted after that check
    /// whatever T is. For example, RenameKey&lt;int&gt;("A", "B") with A holding 7 leaves B = 7 and
    /// removes A. A missing old key leaves everything untouched.
    /// </summary>
    public static void RenameKey<T>(string oldKey, string newKey) {
        if (PlayerPrefs.HasKey(oldKey)) {
            Type type = typeof(T);
            if (type == typeof(Int32)) {
                int amount = PlayerPrefs.GetInt(oldKey);
                PlayerPrefs.SetInt(newKey, amount);
            }
            else if (type == typeof(string)) {
                string value = PlayerPrefs.GetString(oldKey);
                PlayerPrefs.SetString(newKey, value);
            }
            PlayerPrefs.DeleteKey(oldKey);
        }
    }
    #endregion
}
