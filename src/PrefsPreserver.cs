/*
 * Copies a Cognito Sync dataset's active records into Unity PlayerPrefs and back. StorePrefs saves
 * a pipe-joined list of keys plus one identity-prefixed entry per key, and LoadPrefs splits that
 * list to put each stored value back into the dataset before calling the wrapper's update.
 */
using Amazon.CognitoSync.SyncManager;
using System.Linq;

public class PrefsPreserver
{

    /// <summary>
    /// Built once when the class is first used, so the identity ID must already be available by
    /// then.
    /// </summary>
    private static readonly string PREFIX = AmazonManager.Credentials.GetIdentityId() + "_";
    private const string COGNITO_KEYS = "CognitoKeys";

    public PrefsPreserver()
    {

    }


    public static void StorePrefs(Dataset gameProgress)
    {
        string records = string.Join("|", gameProgress.ActiveRecords.Keys.ToArray());
        UnityEngine.PlayerPrefs.SetString(COGNITO_KEYS, records);

        foreach (string key in gameProgress.ActiveRecords.Keys)
        {
            UnityEngine.PlayerPrefs.SetString(PREFIX + key, gameProgress.ActiveRecords[key]);
        }

    }


    public static void LoadPrefs(Dataset gameProgress)
    {
        string[] records = UnityEngine.PlayerPrefs.GetString(COGNITO_KEYS).Split('|');
        foreach (string key in records)
        {
            gameProgress.Put(key, UnityEngine.PlayerPrefs.GetString(PREFIX + key));
        }

        CognitoWrapper.UpdateInitial();
    }
}
