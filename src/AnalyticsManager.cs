/*
 * Sends game events to Unity Analytics, GameAnalytics and DevToDev. Most static Send methods build
 * a parameter dictionary for Unity and a parallel CustomEventParams for DevToDev with the same
 * keys, then post the event to both. Some also report a GameAnalytics resource, progression,
 * design or business event, and a few methods talk to GameAnalytics or DevToDev alone. Start
 * initializes GameAnalytics when the component starts in a scene; the other backends are not set
 * up here.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using CustomEventParams = DevToDev.CustomEventParams;
using AccrualType = DevToDev.AccrualType;
using GameAnalyticsSDK;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Event names shared by the Unity and DevToDev custom events, and reused as GameAnalytics
    /// design event names in two methods.
    /// </summary>
    private const string GOLD_BARS_BOUGHT = "Gold Bars Bought";
    private const string HINTS_BOUGHT = "Hints Bought";
    private const string TIME_STOPS_BOUGHT = "Time Stops Bought";
    private const string LEVEL_PASSED = "Level Passed";
    private const string LEVEL_FAILED = "Level Failed";
    private const string LEVEL_QUIT = "Level Quit";
    private const string HINT_USED = "Hint Used";
    private const string ENERGY_BOUGHT = "Energy Bought";
    private const string TOTAL_GAME_TIME = "Total Game Time";
    private const string PURCHASE_TRIED = "Purchase Tried";
    private const string PURCHASE_FAILED = "Purchase Failed";
    private const string PURCHASE_SUCCESSFUL = "Purchase Successful";
    private const string POPUP_OPENED = "Popup Opened";
    private const string SCENE_OPENED = "Scene Opened";
    private const string ENERGY_REFILLED = "Energy Refilled";
    private const string WATCHED_AD_FOR_GOLD_BARS = "Watched Ad For Gold Bars";
    private const string CONNECTED_TO_FACEBOOK = "Connected To Facebook";
    private const string PET_BOUGHT = "Pet Bought";
    private const string TROPHY_COLLECTED = "Trophy Collected";
    private const string RESTARTED_WITH_HINTS = "Restarted With Hints";
    private const string DIED_WITH_HINTS = "Died With Hints";

    /// <summary>
    /// Runs once when the component starts, so GameAnalytics is ready only after this object has
    /// been active in a scene.
    /// </summary>
    void Start()
    {
        GameAnalytics.Initialize();
    }

    /// <summary>
    /// GameAnalytics gets a Source flow of amount in the GoldBars currency, item type Hints,
    /// alongside the two custom events.
    /// </summary>
    public static void SendHintsBought(int amount)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Amount", amount);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Amount", amount);

        Analytics.CustomEvent(HINTS_BOUGHT, parameters);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "GoldBars", amount, "Hints", "item_hints");
        DevToDev.Analytics.CustomEvent(HINTS_BOUGHT, D2DParameters);
    }

    /// <summary>
    /// Same shape as SendHintsBought, with item type Time Stops.
    /// </summary>
    public static void SendTimeStopsBought(int amount)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Amount", amount);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Amount", amount);

        Analytics.CustomEvent(TIME_STOPS_BOUGHT, parameters);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "GoldBars", amount, "Time Stops", "item_time_stops");
        DevToDev.Analytics.CustomEvent(TIME_STOPS_BOUGHT, D2DParameters);
    }

    /// <summary>
    /// Unity receives Level as a string plus Number Of Tries; DevToDev receives Level as an int and
    /// no tries count. The GameAnalytics progression pads the level to five digits, so 42 becomes
    /// 00042, puts the score string in the third part and sends the star count as the numeric
    /// score.
    /// </summary>
    public static void SendLevelPassed(int level, int score, int numberOfStars, int numberOfTries, string timeSpent)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());
        parameters.Add("Score", score);
        parameters.Add("Number Of Stars", numberOfStars);
        parameters.Add("Number Of Tries", numberOfTries);
        parameters.Add("Time Spent", timeSpent);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);
        D2DParameters.AddParam("Score", score);
        D2DParameters.AddParam("Number Of Stars", numberOfStars);
        D2DParameters.AddParam("Time Spent", timeSpent);

        Analytics.CustomEvent(LEVEL_PASSED, parameters);
        DevToDev.Analytics.CustomEvent(LEVEL_PASSED, D2DParameters);

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", level.ToString().PadLeft(5, '0'), score.ToString(), numberOfStars);
    }

    /// <summary>
    /// Coordinates are flattened to x-y, so (3, 7) gives 3-7. The GameAnalytics progression uses
    /// the level as plain digits, the death type as the third part and -1 as the score.
    /// </summary>
    public static void SendLevelFailed(int level, DeathType deathType, Coordinates coordinates)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());
        parameters.Add("Death Reason", deathType.ToString());
        parameters.Add("Coordinates", coordinates.x + "-" + coordinates.y);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);
        D2DParameters.AddParam("Death Reason", deathType.ToString());
        D2DParameters.AddParam("Coordinates", coordinates.x + "-" + coordinates.y);

        Analytics.CustomEvent(LEVEL_FAILED, parameters);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level", level.ToString(), deathType.ToString(), -1);
        DevToDev.Analytics.CustomEvent(LEVEL_FAILED, D2DParameters);
    }

    /// <summary>
    /// GameAnalytics logs status Undefined with Quit as the third part and -1 as the score.
    /// </summary>
    public static void SendLevelQuit(int level)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);


        Analytics.CustomEvent(LEVEL_QUIT, parameters);
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, "Level", level.ToString(), "Quit", -1);
        DevToDev.Analytics.CustomEvent(LEVEL_QUIT, D2DParameters);
    }

    /// <summary>
    /// GameAnalytics records a Sink of 1 GoldBars for hints whatever the level; the level only
    /// reaches Unity and DevToDev.
    /// </summary>
    public static void SendHintUsed(int level)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);

        Analytics.CustomEvent(HINT_USED, parameters);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "GoldBars", 1, "Hints", "item_hints");
        DevToDev.Analytics.CustomEvent(HINT_USED, D2DParameters);
    }

    /// <summary>
    /// GameAnalytics gets a Source of amount GoldBars with item type Energy.
    /// </summary>
    public static void SendEnergyBought(int amount)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Amount", amount);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Amount", amount);

        Analytics.CustomEvent(ENERGY_BOUGHT, parameters);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "GoldBars", amount, "Energy", "item_energy");
        DevToDev.Analytics.CustomEvent(ENERGY_BOUGHT, D2DParameters);
    }

    /// <summary>
    /// The time since startup is formatted through a DateTime as HH:mm:ss, so whole days are
    /// dropped: 90061 seconds (1 day, 1 h, 1 min, 1 s) reads 01:01:01. Only Unity and DevToDev
    /// receive it.
    /// </summary>
    public static void SentTotalGameTime()
    {
        TimeSpan t = TimeSpan.FromSeconds(Time.realtimeSinceStartup);
        string time = new DateTime(t.Ticks).ToString("HH:mm:ss");

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Time Spent In Game", time);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Time Spent In Game", time);

        Analytics.CustomEvent(TOTAL_GAME_TIME, parameters);
        DevToDev.Analytics.CustomEvent(TOTAL_GAME_TIME, D2DParameters);
    }

    /// <summary>
    /// Unity gets the receipt with a null signature, GameAnalytics gets an amount of 1 with
    /// productID as both item type and item id, and DevToDev gets the price cast to float with the
    /// transaction ID.
    /// </summary>
    public static void SendProductBought(string productID, decimal price, string currency, string receiptData, string transactionID)
    {
        Analytics.Transaction(productID, price, currency, receiptData, null);
        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(currency, 1, productID, productID, string.Empty);
        DevToDev.Analytics.RealPayment(transactionID, (float)price, productID, currency);
    }

    /// <summary>
    /// The tried, successful and failed purchase events go only to Unity and DevToDev, keyed by
    /// Product.
    /// </summary>
    public static void SendPurchaseTried(string productID)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Product", productID);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Product", productID);

        Analytics.CustomEvent(PURCHASE_TRIED, parameters);
        DevToDev.Analytics.CustomEvent(PURCHASE_TRIED, D2DParameters);
    }

    public static void SendPurchaseSuccessful(string productID)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Product", productID);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Product", productID);

        Analytics.CustomEvent(PURCHASE_SUCCESSFUL, parameters);
        DevToDev.Analytics.CustomEvent(PURCHASE_SUCCESSFUL, D2DParameters);
    }

    /// <summary>
    /// reason is passed through unchanged to both backends.
    /// </summary>
    public static void SendPurchaseFailed(string productID, string reason)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Product", productID);
        parameters.Add("Reason", reason);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Product", productID);
        D2DParameters.AddParam("Reason", reason);

        Analytics.CustomEvent(PURCHASE_FAILED, parameters);
        DevToDev.Analytics.CustomEvent(PURCHASE_FAILED, D2DParameters);
    }

    /// <summary>
    /// The GameAnalytics design event id is Popup Opened: followed directly by the popup enum name,
    /// with no space.
    /// </summary>
    public static void SendPopupOpened(Popup name)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Name", name.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Name", name.ToString());

        Analytics.CustomEvent(POPUP_OPENED, parameters);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Popup Opened:" + name);
        DevToDev.Analytics.CustomEvent(POPUP_OPENED, D2DParameters);
    }

    /// <summary>
    /// Only Unity and DevToDev receive scene openings.
    /// </summary>
    public static void SendSceneOpened(string sceneName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Scene Name", sceneName);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Scene Name", sceneName);

        Analytics.CustomEvent(SCENE_OPENED, parameters);
        DevToDev.Analytics.CustomEvent(SCENE_OPENED, D2DParameters);
    }

    /// <summary>
    /// Unity gets the length as text with an h suffix, so 4 gives 4h and the default gives -1h;
    /// DevToDev gets the raw int. GameAnalytics logs a Source of 1 GoldBars with item type Refill -
    /// followed by the type name.
    /// </summary>
    public static void SendEnergyRefilled(RefillType type, int length = -1)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", type.ToString());
        parameters.Add("Length", length.ToString() + "h");

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Type", type.ToString());
        D2DParameters.AddParam("Length", length);

        Analytics.CustomEvent(ENERGY_REFILLED, parameters);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "GoldBars", 1, "Refill - " + type.ToString(), "item_refill");
        DevToDev.Analytics.CustomEvent(ENERGY_REFILLED, D2DParameters);
    }

    /// <summary>
    /// Sent without parameters, under the same name, as a Unity custom event, a GameAnalytics
    /// design event and a DevToDev custom event.
    /// </summary>
    public static void SendWatchedAdForGoldBars()
    {
        Analytics.CustomEvent(WATCHED_AD_FOR_GOLD_BARS);
        GameAnalytics.NewDesignEvent(WATCHED_AD_FOR_GOLD_BARS);
        DevToDev.Analytics.CustomEvent(WATCHED_AD_FOR_GOLD_BARS);
    }

    /// <summary>
    /// Same three-way, parameterless pattern as SendWatchedAdForGoldBars.
    /// </summary>
    public static void SendConnectedToFacebook()
    {
        Analytics.CustomEvent(CONNECTED_TO_FACEBOOK);
        GameAnalytics.NewDesignEvent(CONNECTED_TO_FACEBOOK);
        DevToDev.Analytics.CustomEvent(CONNECTED_TO_FACEBOOK);
    }

    /// <summary>
    /// The pet type name goes only to Unity and DevToDev.
    /// </summary>
    public static void SendPetBought(PetType type)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", type.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Type", type.ToString());

        Analytics.CustomEvent(PET_BOUGHT, parameters);
        DevToDev.Analytics.CustomEvent(PET_BOUGHT, D2DParameters);
    }

    /// <summary>
    /// Area is sent by name and trophy as an int, to Unity and DevToDev only.
    /// </summary>
    public static void SendTrophyCollected(Area.Type area, int trophy)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Area", area.ToString());
        parameters.Add("Trophy", trophy);

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Area", area.ToString());
        D2DParameters.AddParam("Trophy", trophy);

        Analytics.CustomEvent(TROPHY_COLLECTED, parameters);
        DevToDev.Analytics.CustomEvent(TROPHY_COLLECTED, D2DParameters);
    }

    //USER IDs
    public static void SetFacebookID(string id)
    {
        // Only GameAnalytics receives the user ID.
        GameAnalytics.SetFacebookId(id);
    }

    //HINTS EVENTS
    public static void SendRestartedWithHints(int level)
    {
        // Unity receives Level as a string and DevToDev as an int; GameAnalytics is not told.
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);

        Analytics.CustomEvent(RESTARTED_WITH_HINTS, parameters);
        DevToDev.Analytics.CustomEvent(RESTARTED_WITH_HINTS, D2DParameters);
    }

    /// <summary>
    /// Same shape as SendRestartedWithHints, under the died event name.
    /// </summary>
    public static void SendDiedWithHints(int level)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Level", level.ToString());

        CustomEventParams D2DParameters = new CustomEventParams();
        D2DParameters.AddParam("Level", level);

        Analytics.CustomEvent(DIED_WITH_HINTS, parameters);
        DevToDev.Analytics.CustomEvent(DIED_WITH_HINTS, D2DParameters);
    }

    public static void SendErrorEvent(GAErrorSeverity severity, string message)
    {
        // The message gets a fixed prefix and goes to GameAnalytics only, at the given severity.
        GameAnalytics.NewErrorEvent(severity, "Garverel Error Message: " + message);
    }

    //Direct SDK calls to be used sparingly
    public static class D2D
    {
        /// <summary>
        /// Pass-through to DevToDev alone, with no Unity or GameAnalytics event.
        /// </summary>
        public static void SendCurrencyAccural(int amount, string currencyName, AccrualType accrualType)
        {
            DevToDev.Analytics.CurrencyAccrual(amount, currencyName, accrualType);
        }

        public static void SendInAppPurchase(string purchaseID, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            // Arguments are forwarded in the same order, including the price as an int.
            DevToDev.Analytics.InAppPurchase(purchaseID, purchaseType, purchaseAmount, purchasePrice, purchaseCurrency);
        }
    }
}
