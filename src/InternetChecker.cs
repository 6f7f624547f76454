using System.Collections;
using UnityEngine;

public static class InternetChecker
{
    public static bool HasInternet { get; private set; }

    /// <summary>
    /// Sets HasInternet from the device's reachability; run as a coroutine before reading it.
    /// </summary>
    public static IEnumerator CheckInternet()
    {
        HasInternet = Application.internetReachability != NetworkReachability.NotReachable;
        yield break;
    }
}
