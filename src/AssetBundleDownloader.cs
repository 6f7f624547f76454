using UnityEngine;

/// <summary>
/// The game ships every asset with the build, so there is nothing to download and the download
/// counts as done from the start.
/// </summary>
public class AssetBundleDownloader : MonoBehaviour
{
    public float DownloadProgress
    {
        get { return 1f; }
    }
}
