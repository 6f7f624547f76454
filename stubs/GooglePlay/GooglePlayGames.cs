// Stands in for the Google Play Games plugin (GooglePlayGames, Com.Google.Android.Gms): the empty types that src's plugin fragments name.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { }
	public enum Gravity { }
	public class PlayGamesClientConfiguration { }
	public class PlayerStats { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public interface GoogleApiClient { }
	public interface PendingResult<R> { }
	public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject { }
}

// Namespaces that src imports and uses nothing from.
namespace GooglePlayGames.OurUtils { }
namespace GooglePlayGames.BasicApi.Multiplayer { }
namespace GooglePlayGames.BasicApi.Nearby { }
namespace GooglePlayGames.BasicApi.SavedGame { }
namespace GooglePlayGames.Native.Cwrapper { }
