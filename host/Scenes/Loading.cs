using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>The scene "Loading", as its scene file would hold it.</summary>
	public static class LoadingBuilder
	{
		/// <summary>Start option: GAME_START_LEVEL=n enables the scene's LoadLevelHelper, so the start goes straight into level n.</summary>
		public const string StartLevelSetting = "GAME_START_LEVEL";

		public static void Register()
		{
			Engine.RegisterScene("Loading", Build);
		}

		static void Build()
		{
			Make.Camera();

			// The cloud managers come first: LoadingScene's Awake listens to the Facebook manager they build.
			AmazonManager amazon = Make.Add<AmazonManager>("AmazonManager");
			amazon.dynamoDB = true;
			amazon.identityPoolID = "local-identity-pool";

			// Kept across scenes: the loading steps still count when a player logs in from the Menu, Map or Game.
			GameObject manager = Make.Object("ApplicationManager");
			// Start option: GAME_EDITION=Halloween (or Christmas) builds the scene as that edition's build holds it.
			manager.AddComponent<ApplicationManager>().edition = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_EDITION"), out BuildEdition edition) ? edition : BuildEdition.Regular;
			manager.AddComponent<LoadingHelper>();

			// FyberManager asks for its first video seconds after it starts: it sits on the Purchaser's kept object.
			FyberManager fyber = Make.Add<Purchaser>("Purchaser").gameObject.AddComponent<FyberManager>();
			Make.Add<AnalyticsManager>("AnalyticsManager");
			fyber.appID = "local-app";
			fyber.securityToken = "local-token";

			Transform canvas = Make.Canvas();
			LoadingBar bar = Make.Add<LoadingBar>("LoadingBar", canvas);
			bar.barImage = Make.Image("Bar", bar.transform);

			GameObject loading = Make.Object("LoadingScene");
			loading.AddComponent<AssetBundleDownloader>();
			LoadLevelHelper helper = loading.AddComponent<LoadLevelHelper>();
			string startLevel = Environment.GetEnvironmentVariable(StartLevelSetting);
			helper.enabled = !string.IsNullOrEmpty(startLevel);
			if (helper.enabled)
			{
				helper.levelIndex = int.Parse(startLevel);
				helper.graphicsSet = Area.FromLevelNumber(helper.levelIndex);
			}
			loading.AddComponent<LoadingScene>().sceneLoadingBar = bar;
		}
	}
}
