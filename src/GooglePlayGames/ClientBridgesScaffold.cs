/*
 * Internal contracts for the Play Games native bridge. IClientImpl turns a client configuration
 * into a platform configuration, loads player stats through an API client pointer, sets where
 * popups appear and creates a TokenClient. The TokenClient collects sign-in options (auth code,
 * email, ID token, web client ID, account name, OAuth scopes, popup hiding) through its setters,
 * then fetches tokens and exposes them through its getters.
 */
using System;
using UnityEngine;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.Native;

namespace GooglePlayGames {
    /// <summary>
    /// Callback shape for progress reports: an id, a progress value and a bool result.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);

    internal interface IClientImpl {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Results arrive asynchronously as a status code paired with the stats.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes,
            GooglePlayGames.BasicApi.PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient,
            GooglePlayGames.BasicApi.Gravity gravity);

        /// <summary>
        /// The reset flag is passed to whichever implementation creates the client.
        /// </summary>
        GooglePlayGames.TokenClient CreateTokenClient(bool reset);
    }

    internal interface TokenClient {
        string GetEmail();

        string GetAuthCode();

        string GetIdToken();

        /// <summary>
        /// Returns the new code through the callback, not as a return value.
        /// </summary>
        void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback);

        void Signout();

        /// <summary>
        /// forceRefresh is passed alongside the request flag.
        /// </summary>
        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        bool NeedsToRun();

        /// <summary>
        /// Completion is reported through the callback as an int.
        /// </summary>
        void FetchTokens(Action<int> callback);
    }
}
