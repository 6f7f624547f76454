/*
 * Sets up AWS access when the scene wakes. It configures the AWS Unity SDK, builds Cognito
 * identity credentials from the inspector pool ID and selected region, and shares them with the
 * Cognito, Facebook and optional DynamoDB managers exposed as static properties. It also creates
 * the static loading events, so other code can use them only after this Awake has run.
 */
using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using Amazon.CognitoSync.Model;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using UnityEngine.SceneManagement;

public class AmazonManager : MonoBehaviour
{
    #region Fields
    [Header("Amazon Web Services")]
    public bool dynamoDB;

    [Header("Credentials")]
    public string identityPoolID;
    public AmazonManager.Regions regionEndpoint;

    [Header("Analytics")]
    public string analyticsAppID;

    [Header("Simple Push Notifications")]
    public string androidPlatformApplicationArn;
    public string iOSPlatformApplicationArn;
    public string googleConsoleProjectID;
    #endregion

    #region Properties
    public static AmazonManager Instance { get; set; }

    internal static UnityEngine.Events.UnityEvent LoadingCompleted { get; set; }
    internal static UnityEngine.Events.UnityEvent LoadingFailed { get; set; }
    internal static StartUpCompletedEvent StartUpCompleted { get; set; }

    public static CognitoAWSCredentials Credentials { get; set; }
    public static CognitoManager CognitoManager { get; set; }
    public static DynamoDBManager DynamoDBManager { get; set; }
    public static FacebookManager FacebookManager { get; set; }

    internal static RegionEndpoint Endpoint = RegionEndpoint.USEast1;

    /// <summary>
    /// Maps the inspector enum to an SDK endpoint; any value outside the four cases, such as a
    /// serialized 7, falls back to USEast1.
    /// </summary>
    private RegionEndpoint RegionEndpoint
    {
        get
        {
            switch (regionEndpoint)
            {
                case Regions.USEast1:
                    return RegionEndpoint.USEast1;
                case Regions.USWest1:
                    return RegionEndpoint.USWest1;
                case Regions.USWest2:
                    return RegionEndpoint.USWest2;
                case Regions.EUCentral1:
                    return RegionEndpoint.EUCentral1;
                default:
                    return RegionEndpoint.USEast1;
            }
        }
    }

    internal class StartUpCompletedEvent : UnityEngine.Events.UnityEvent<ActionResult> { }

    /// <summary>
    /// The explicit values matter because Unity stores the inspector choice as its integer, so
    /// renumbering would change the region of objects already saved.
    /// </summary>
    public enum Regions
    {
        USEast1 = 0,
        USWest1 = 1,
        USWest2 = 2,
        EUCentral1 = 3,
    }
    #endregion

    #region Unity Functions
    private void Awake()
    {
        // The first instance to wake becomes the singleton, but later ones still run the rest of
        // Awake and replace the static events, credentials and managers.
        if (Instance == null)
        {
            Instance = this;
        }

        //Just to reset disconnected state
        if (!PlayerPrefs.HasKey("HasDisconnected"))
        {
            PlayerPrefs.SetInt("HasDisconnected", -1);
        }

        // These replace any earlier events, so listeners have to subscribe after this Awake runs.
        LoadingCompleted = new UnityEngine.Events.UnityEvent();
        LoadingFailed = new UnityEngine.Events.UnityEvent();
        StartUpCompleted = new StartUpCompletedEvent();

        // A loading failure is forwarded as a failed start-up result, so start-up listeners also
        // hear about it.
        LoadingFailed.AddListener(delegate { StartUpCompleted.Invoke(ActionResult.Failure); });

        // The SDK is configured before the credentials and managers below are created, so they are
        // built under these settings.
        Amazon.UnityInitializer.AttachToGameObject(this.gameObject);
        AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

        Credentials = new CognitoAWSCredentials(identityPoolID, RegionEndpoint);
        CognitoManager = new CognitoManager(Credentials, RegionEndpoint);
        FacebookManager = new FacebookManager();


        // When the flag is off, DynamoDBManager is not assigned here, so callers need to check it
        // before use.
        if (dynamoDB)
        {
            DynamoDBManager = new DynamoDBManager(Credentials, RegionEndpoint);
        }
    }
    #endregion
}
