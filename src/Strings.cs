/*
 * Groups string constants used across the game: scene names, audio mixer paths, tags, resource
 * folder prefixes, shader property names, player-prefs keys and separator characters. It also
 * holds animator parameter IDs, which are hashed once when the class loads. Three static arrays
 * group the scene names into special maps, all maps and creator scenes. The Is... helpers test a
 * name against these arrays with LINQ Contains, which compares strings exactly and
 * case-sensitively.
 */
using System.Linq;

public class Strings {
    /// <summary>
    /// These names must match scene names exactly, since the helpers below compare them
    /// case-sensitively.
    /// </summary>
    public struct Scenes {
        public const string 
            SPLASH_SCREEN = "Splash Screen",
            GAME = "Game",
            MAP = "Map",
            HALLOWEEN_MAP = "Halloween Map",
            XMAS_MAP = "Christmas Map",
            MANSION = "Mansion",
            MENU = "Menu",
            LOADING = "Loading",
            TRAVEL_LOG = "TravelLog",
            LC = "Level Creation",
            LEVEL_IMAGES = "Level Images",
            GAME_LC = "Game LC",
            LOADING_LC = "Loading LC",
            TROPHY_ROOM = "TrophyRoom";
    }

    /// <summary>
    /// The special map scenes also appear in MapScenes, so IsMapScene returns true for them too.
    /// </summary>
    public static string[] SpecialMapScenes = new string[] {
        Scenes.HALLOWEEN_MAP,
        Scenes.XMAS_MAP
    };
    /// <summary>
    /// A scene name absent from these arrays gives false from every helper.
    /// </summary>
    public static string[] MapScenes = new string[] {
        Scenes.MAP,
        Scenes.HALLOWEEN_MAP,
        Scenes.XMAS_MAP
    };
    public static string[] CreatorScenes = new string[] {
        Scenes.LC,
        Scenes.LOADING_LC,
        Scenes.GAME_LC,
        Scenes.LEVEL_IMAGES
    };
    /// <summary>
    /// A null name returns false, because no array entry is null.
    /// </summary>
    public static bool IsSpecialMapScene(string sceneName) {
        return SpecialMapScenes.Contains(sceneName);
    }
    public static bool IsMapScene(string sceneName) {
        return MapScenes.Contains(sceneName);
    }
    public static bool IsCreatorScene(string sceneName) {
        return CreatorScenes.Contains(sceneName);
    }
    public struct Audio {
        /// <summary>
        /// Mixer group paths, written as slash-separated names from the master group down.
        /// </summary>
        public struct AudioMixerGroups {
            public const string
                FX = "Master/FX",
                MUSIC = "Master/Music";
        }
        /// <summary>
        /// Exposed mixer parameter names, which the mixer looks up by exact name.
        /// </summary>
        public struct ExposedParameters {
            public const string
                FX_VOLUME = "FXVolume",
                MUSIC_VOLUME = "MusicVolume";
        }
    }
    /// <summary>
    /// Animator.StringToHash runs once when the class is first used, and the int IDs are then
    /// passed to the animator setters. CollectibleLetters uses Moving, Jump and Push this way. Some
    /// fields hash a different text than their name, such as GoldBars hashing "Diamond", so the
    /// quoted text must match the controller's parameter or state name.
    /// </summary>
    public class AnimatorParameters {
        public static readonly int
            Open = UnityEngine.Animator.StringToHash("Open"),
            Close = UnityEngine.Animator.StringToHash("Close"),
            MusicPressed = UnityEngine.Animator.StringToHash("Music Pressed"),
            Normal = UnityEngine.Animator.StringToHash("Normal"),
            Hide = UnityEngine.Animator.StringToHash("Hide"),
            Show = UnityEngine.Animator.StringToHash("Show"),
            ThreeStars = UnityEngine.Animator.StringToHash("Three Stars"),
            Unlock = UnityEngine.Animator.StringToHash("Unlock"),
            Shop = UnityEngine.Animator.StringToHash("diamond shop"),
            LevelDetails = UnityEngine.Animator.StringToHash("level details"),
            BuyEnergy = UnityEngine.Animator.StringToHash("no energy"),
            UnlockZone = UnityEngine.Animator.StringToHash("Unlock Zone"),
            Messages = UnityEngine.Animator.StringToHash("Messages"),
            WatchAnAd = UnityEngine.Animator.StringToHash("Watch An Ad"),
            UnlockedAreas = UnityEngine.Animator.StringToHash("unlocked areas"),
            SetSize = UnityEngine.Animator.StringToHash("set size"),
            Pulse = UnityEngine.Animator.StringToHash("Pulse"),
            Point = UnityEngine.Animator.StringToHash("Point"),
            Tap = UnityEngine.Animator.StringToHash("Tap"),
            Swipe = UnityEngine.Animator.StringToHash("Swipe"),
            ShouldShow = UnityEngine.Animator.StringToHash("ShouldShow"),
            LevelPassed = UnityEngine.Animator.StringToHash("Level Passed"),
            HintShop = UnityEngine.Animator.StringToHash("Hint Shop"),
            TimeStopShop = UnityEngine.Animator.StringToHash("Time Stop Shop"),
            Quests = UnityEngine.Animator.StringToHash("Quests"),
            ScrollingComplete = UnityEngine.Animator.StringToHash("Scrolling Complete"),
            LevelFinished = UnityEngine.Animator.StringToHash("Level Finished"),
            GoldBars = UnityEngine.Animator.StringToHash("Diamond"),
            Hint = UnityEngine.Animator.StringToHash("Hint"),
            TimeStop = UnityEngine.Animator.StringToHash("Time Stop"),
            Energy = UnityEngine.Animator.StringToHash("Energy"),
            QuestStar1 = UnityEngine.Animator.StringToHash("Quest Star 1"),
            QuestStar2 = UnityEngine.Animator.StringToHash("Quest Star 2"),
            QuestStar3 = UnityEngine.Animator.StringToHash("Quest Star 3"),
            PowerUpIntroduction = UnityEngine.Animator.StringToHash("Introduce Power Up"),
            OnIndestructible = UnityEngine.Animator.StringToHash("On Indestructible"),
            SidebarScoreReact = UnityEngine.Animator.StringToHash("Sidebar Score React"),
            LevelPassedScoreReact = UnityEngine.Animator.StringToHash("LevelPassed Score React"),
            Increase = UnityEngine.Animator.StringToHash("Increase"),
            Decrease = UnityEngine.Animator.StringToHash("Decrease"),
            React = UnityEngine.Animator.StringToHash("React"),
            PickedUp = UnityEngine.Animator.StringToHash("Picked Up"),
            Appear = UnityEngine.Animator.StringToHash("Appear"),
            Disappear = UnityEngine.Animator.StringToHash("Disappear"),
            Cutscene = UnityEngine.Animator.StringToHash("Cutscene"),
            CutsceneDialogue = UnityEngine.Animator.StringToHash("Cutscene Dialogue"),
            CutsceneDialogueIsShown = UnityEngine.Animator.StringToHash("Cutscene Dialogue Is Shown"),
            OnSwipe = UnityEngine.Animator.StringToHash("On Swipe"),
            HasAppeared = UnityEngine.Animator.StringToHash("HasAppeared"),
            HasDisappeared = UnityEngine.Animator.StringToHash("HasDisappeared"),
            IsHidden = UnityEngine.Animator.StringToHash("IsHidden"),
            Switch = UnityEngine.Animator.StringToHash("Switch"),
            EndStars = UnityEngine.Animator.StringToHash("end stars"),
            CurrentStars = UnityEngine.Animator.StringToHash("current stars"),
            Congratulations = UnityEngine.Animator.StringToHash("Congratulations"),
            EndMessage = UnityEngine.Animator.StringToHash("End Message"),
            Moving = UnityEngine.Animator.StringToHash("moving"),
            Jump = UnityEngine.Animator.StringToHash("jump"),
            Smash = UnityEngine.Animator.StringToHash("smash"),
            Push = UnityEngine.Animator.StringToHash("push"),
            Active = UnityEngine.Animator.StringToHash("Active"),
            LightUp = UnityEngine.Animator.StringToHash("LightUp"),
            HasLitUp = UnityEngine.Animator.StringToHash("HasLitUp"),
            Gloss = UnityEngine.Animator.StringToHash("Gloss"),
            HasGlossedOver = UnityEngine.Animator.StringToHash("HasGlossedOver"),
            Glow = UnityEngine.Animator.StringToHash("Glow"),
            IsShaking = UnityEngine.Animator.StringToHash("IsShaking"),
            IsInPlace = UnityEngine.Animator.StringToHash("IsInPlace"),
            Swirl = UnityEngine.Animator.StringToHash("Swirl"),
            Churn = UnityEngine.Animator.StringToHash("Churn"),
            ChurnSpeed = UnityEngine.Animator.StringToHash("ChurnSpeed"),
            Stopped = UnityEngine.Animator.StringToHash("Stopped"),
            Direction = UnityEngine.Animator.StringToHash("Direction"),
            Speed = UnityEngine.Animator.StringToHash("Speed");
    }
    /// <summary>
    /// Tag names, which Unity compares by exact string.
    /// </summary>
    public struct Tags {
        public const string
            SwipeManager = "Swipe Manager",
            Main = "Main",
            Level = "Level",
            Star = "Star";
    }
    public struct Gifts {
        public const string
            REFILL = "Refill",
            GOLDBARS = "GoldBars",
            HINTS = "Hints";
    }
    /// <summary>
    /// Each prefix ends in '/', so a file name can be appended directly to form a resource path.
    /// </summary>
    public struct DirPaths {
        public const string
            MapZones = "Map Zones/",
            DialogueWindow = "Cutscene/Dialogue/Windows/",
            DialogueAvatar = "Cutscene/Dialogue/Avatars/",
            TravelLogCardSettings = "Travel Log Cards/",
            TrophyRoomZones = "TrophyRoom/Zones/",
            TrophyRoomStatues = "TrophyRoom/Statues/";
    }
    /// <summary>
    /// Shader property names, following Unity's leading-underscore convention.
    /// </summary>
    public struct MaterialProps {
        public const string
            MAIN_TEX = "_MainTex",
            LERP_AMOUNT = "_LerpAmount",
            TINT_COLOR = "_TintColor";
    }
    /// <summary>
    /// Outbound addresses. The app-page entry uses an app-specific scheme instead of https.
    /// </summary>
    public struct HTTPLinks {
        public const string
            GARVEREL_WEBSITE = "https://www.studio.example/",
            DIGGYLOOT_WEBSITE = "https://www.game.example/",
            COMPOSER_WEBSITE = "https://www.composer.example/",
            FACEBOOK_APP_PAGE = "fb://profile/100000000000000/",
            FACEBOOK_WEB_PAGE = "https://www.facebook.com/examplegame/";
    }
    /// <summary>
    /// Keys for saved player preferences. Changing a value leaves data stored under the old key
    /// unread.
    /// </summary>
    public struct PlayerPrefsKeys {
        public const string
            HasDisconnected = "HasDisconnected",
            CognitoIdentity = "CognitoIdentity";
    }

    /// <summary>
    /// Several separators share a character. SEPARATOR, LEVEL_DATA_SEPARATOR and TROPHY_SEPARATOR
    /// are all '_', and LEVEL_SEPARATOR, AREA_SEPARATOR and PET_SEPARATOR are all '|'.
    /// </summary>
    public struct Characters {
        public const char
            SEPARATOR = '_',
            LEVEL_SEPARATOR = '|',
            LEVEL_DATA_SEPARATOR = '_',
            AREA_SEPARATOR = '|',
            TROPHY_SEPARATOR = '_',
            PET_SEPARATOR = '|';
    }
}
