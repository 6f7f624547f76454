using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes. Remembers the level chosen to play and hands it, with the area's graphics
/// set, to the Level of the Game scene when that scene loads.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public class MapDetails
    {
        public int? openLevelDetails;
        public LevelStarsChanged starsChanged;
    }

    public BuildEdition edition;

    public static ApplicationManager Instance { get; set; }

    public static BuildEdition Edition { get; set; }

    /// <summary>
    /// Counts loads of the Game scene since the level was chosen, so a restart makes it 2.
    /// </summary>
    public static int TimesPlayedThisLevel { get; set; }

    public static bool ScrollingInterrupted { get; set; }

    public static bool LoadedWithWeakInternet { get; set; }

    public int selectedLevelIndex;
    public string selectedLevelTitle;

    public MapZone.Resource mapZoneResource;
    public TrophyRoom.ZoneLoadInfo trophyRoomPreviousZone;

    public Model.Level CurrentLevel { get; private set; }

    public GraphicsSet LevelGraphics { get; set; }

    public LevelStarsChanged StarsChanged { get; set; }

    private int? _levelDetailsToShow;

    internal virtual void Awake()
    {
        // A manager in a later scene gives way to the one already kept.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        Edition = edition;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += SceneLoaded;
    }

    /// <summary>
    /// Runs after the scene's Awake calls and before its Start calls, where Level builds the model.
    /// </summary>
    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != Strings.Scenes.GAME && scene.name != Strings.Scenes.GAME_LC)
        {
            return;
        }

        Level level = FindObjectOfType<Level>();
        level.model = CurrentLevel;
        // Without a loaded set the scene keeps the one it was built with.
        if (LevelGraphics != null)
        {
            level.graphicsSet = LevelGraphics;
        }

        TimesPlayedThisLevel++;
    }

    /// <summary>
    /// Only remembers the level; the caller loads the scene. Choosing another level restarts the
    /// play count.
    /// </summary>
    public void PlayLevel(Model.Level level, int levelIndex)
    {
        if (levelIndex != selectedLevelIndex)
        {
            TimesPlayedThisLevel = 0;
        }

        CurrentLevel = level;
        selectedLevelIndex = levelIndex;
    }

    /// <summary>
    /// A level entered from inside another one keeps the level index.
    /// </summary>
    public void PlayNextLevel(Model.Level level)
    {
        CurrentLevel = level;
        TimesPlayedThisLevel = 0;
    }

    /// <summary>
    /// Resources/Levels/&lt;level&gt;, or null when there is no such file.
    /// </summary>
    public static TextAsset LoadLevelXML(int level)
    {
        return Resources.Load<TextAsset>("Levels/" + level);
    }

    public static Model.Level GetLevel(TextAsset levelXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Model.Level));
        using (StringReader reader = new StringReader(levelXml.text))
        {
            return (Model.Level)serializer.Deserialize(reader);
        }
    }

    public static IEnumerator LoadLevelAsync(int level, Action<Model.Level> onLoaded)
    {
        ResourceRequest request = Resources.LoadAsync<TextAsset>("Levels/" + level);
        yield return request;
        onLoaded(GetLevel((TextAsset)request.asset));
    }

    /// <summary>
    /// Reads the file the level creator saves; throws FileNotFoundException when there is none.
    /// </summary>
    public static Model.Level GetLevelEditor(int level)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Model.Level));
        using (FileStream file = new FileStream(LevelCreator.GetPath(level), FileMode.Open))
        {
            return (Model.Level)serializer.Deserialize(file);
        }
    }

    /// <summary>
    /// The map opens this level's details the next time it reads its details.
    /// </summary>
    public void ShowLevelDetailsInMap(int level)
    {
        _levelDetailsToShow = level;
    }

    /// <summary>
    /// Hands over the pending star change and level details once: null when there is neither, and
    /// both are cleared after the call.
    /// </summary>
    public MapDetails GetMapDetails()
    {
        if (_levelDetailsToShow == null && StarsChanged == null)
        {
            return null;
        }

        MapDetails details = new MapDetails
        {
            openLevelDetails = _levelDetailsToShow,
            starsChanged = StarsChanged
        };

        _levelDetailsToShow = null;
        StarsChanged = null;

        return details;
    }
}
