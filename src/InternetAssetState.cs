/// <summary>
/// Download and update state of an asset fetched over the internet.
/// </summary>
public enum InternetAssetState
{
	NotDownloaded,
	DownloadedNoInternet,
	DownloadedNeedsUpdating,
	UpToDate,
	Updating
}
