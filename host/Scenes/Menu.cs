using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "Menu", as its scene file would hold it.</summary>
	public static class MenuBuilder
	{
		public static void Register()
		{
			Engine.RegisterScene("Menu", Build);
		}

		static void Build()
		{
			Make.Camera();

			MenuAudio audio = Make.Add<MenuAudio>("MenuAudio");
			audio.mixer = new AudioMixer { name = "MenuMixer" };
			audio.bigButtonSound = Make.Sound("BigButton", audio.transform);
			audio.smallButtonSound = Make.Sound("SmallButton", audio.transform);
			audio.closeButtonSound = Make.Sound("CloseButton", audio.transform);
			audio.settingsOpenSound = Make.Sound("SettingsOpen", audio.transform);
			audio.settingsCloseSound = Make.Sound("SettingsClose", audio.transform);
			audio.popupOpenSound = Make.Sound("PopupOpen", audio.transform);
			audio.popupCloseSound = Make.Sound("PopupClose", audio.transform);
			audio.music = Make.Sound("Music", audio.transform);

			Transform canvas = Make.Canvas();
			GameObject loading = Make.Object("Loading", canvas, false);

			MenuUIManager ui = canvas.gameObject.AddComponent<MenuUIManager>();
			ui.loading = loading;
			Make.Button("Play", canvas, ui.PlayButtonPressed).onClick.AddListener(audio.PlayBigButton);
			ui.facebookButton = Make.Button("Connect", canvas, ui.ConnectToFacebook);
			ui.facebookButtonText = Make.Text("Text", ui.facebookButton.transform, "Connect");
			Make.Button("FacebookPage", canvas, ui.OpenFacebookPage);

			MenuReferences references = canvas.gameObject.AddComponent<MenuReferences>();
			references.loading = loading;
			references.credits = AddCredits(canvas);
			references.logOut = AddLogOut(canvas);
			references.noInternet = AddNoInternet(canvas);
			AddSettings(canvas);
			AddUnlockPanel(canvas);

			Make.Loader<MapSceneLoader>(canvas.gameObject, canvas);
		}


		/// <summary>The settings corner: the gear toggle opens the panel (an animator's trigger), with music, sound, credits and log-out.</summary>
		public static void AddSettings(Transform canvas)
		{
			SettingsUIManager settings = Make.Add<SettingsUIManager>("SettingsPanel", canvas);
			settings.settingsToggle = Make.Toggle("Settings", settings.transform);
			settings.settingsSuboptions = Make.Object("SettingsSuboptions", settings.transform, false);
			SettingsAnimator(settings);
			Transform options = settings.settingsSuboptions.transform;
			settings.musicToggle = Make.Toggle("Music", options, true);
			settings.soundToggle = Make.Toggle("Sound", options, true);
			Make.Button("Credits", options, settings.OpenCredits);
			settings.disconnectFromFacebookButton = Make.Button("Disconnect", options, settings.DisconnectFromFacebook);
			settings.returnToMapButton = Make.Button("ReturnToMap", options, settings.GoToMap).gameObject;
			settings.returnToMenuButton = Make.Button("ReturnToMenu", options, settings.GoToMenu).gameObject;
		}

		/// <summary>The settings' controller: the trigger Open opens the suboptions, Close closes them.</summary>
		public static void SettingsAnimator(SettingsUIManager settings)
		{
			Animator animator = settings.gameObject.AddComponent<Animator>();
			var shown = ScriptableObject.CreateInstance<Make.ShownInState>();
			shown.panel = settings.settingsSuboptions;
			Presentation.AddState(animator, "Closed");
			Presentation.AddState(animator, "Open");
			Presentation.AddTransition(animator, "Closed", "Open", "Open");
			Presentation.AddTransition(animator, "Open", "Closed", "Close");
			Presentation.AddBehaviour(animator, shown, "Open");
		}

		static GameObject AddCredits(Transform canvas)
		{
			Credits credits = Make.Add<Credits>("CreditsPopup", canvas);
			Make.PopupAnimator(credits.gameObject);
			Make.Text("Title", credits.transform, "Credits");
			Make.Button("CloseCredits", credits.transform, credits.ClosePopup).onClick.AddListener(credits.PlayCloseButtonSound);
			Make.Button("ComposerWebsite", credits.transform, credits.OpenComposerWebsite);
			Make.Button("CompanyWebsite", credits.transform, credits.OpenCompanyWebsite);
			Make.Button("GameWebsite", credits.transform, credits.OpenGameWebsite);
			credits.gameObject.SetActive(false);
			return credits.gameObject;
		}

		static GameObject AddLogOut(Transform canvas)
		{
			LogOut logOut = Make.Add<LogOut>("LogOutPopup", canvas);
			Make.PopupAnimator(logOut.gameObject);
			Make.Button("LogOut", logOut.transform, logOut.LogOutFromFacebook);
			Make.Button("CloseLogOut", logOut.transform, logOut.ClosePopup);
			logOut.gameObject.SetActive(false);
			return logOut.gameObject;
		}

		static GameObject AddNoInternet(Transform canvas)
		{
			NoInternet noInternet = Make.Add<NoInternet>("NoInternetPopup", canvas);
			Make.PopupAnimator(noInternet.gameObject);
			Make.Text("Message", noInternet.transform, "No internet connection");
			Make.Button("CloseNoInternet", noInternet.transform, noInternet.Close).onClick.AddListener(noInternet.PlayCloseSound);
			noInternet.gameObject.SetActive(false);
			return noInternet.gameObject;
		}

		/// <summary>The developer panel: wipes progress, or unlocks the levels up to the number typed, with 3 stars, trophies, areas and zone info.</summary>
		public static UnlockLevelsInGame AddUnlockPanel(Transform canvas)
		{
			GameObject panel = Make.Object("DeveloperPanel", canvas);
			UnlockLevelsInGame unlock = panel.AddComponent<UnlockLevelsInGame>();
			unlock.input = Make.Add<InputField>("LevelNumber", panel.transform);
			unlock.ok = Make.Button("UnlockLevels", panel.transform);
			unlock.clearPrefs = Make.Button("ClearPrefs", panel.transform);
			unlock.collectTrophies = Make.Toggle("CollectTrophies", panel.transform, true);
			unlock.enableSkip = Make.Toggle("EnableSkip", panel.transform);
			return unlock;
		}
	}
}
