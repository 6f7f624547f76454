/*
 * Starts the game into the menu and checks two things. Turning music off in Settings persists
 * through a quit and a fresh start. The offline Connect popup opens without the loading indicator
 * and closes again.
 */
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests : GameTest
	{
		static void StartToMenu()
		{
			Program.Start();
			Engine.Run(5);
			Assert.Equal("Menu", Engine.ActiveSceneName);
		}

		static float MusicVolume()
		{
			float volume;
			// The volume is read straight from the mixer's exposed parameter, -5 by default and
			// -80 when switched off.
			MenuAudio.Instance.mixer.GetFloat("MusicVolume", out volume);
			return volume;
		}

		[Fact]
		public void MusicSwitchedOffInSettingsStaysOffInTheNextRun()
		{
			StartToMenu();
			Assert.Equal(-5f, MusicVolume());
			Program.Execute("click Settings");
			Program.Execute("click Music");
			Assert.Equal(-80f, MusicVolume());
			// Escape in the menu requests a quit; the next StartToMenu then restarts the program
			// with the stored setting.
			Program.Execute("key Escape");
			Assert.True(Engine.QuitRequested);

			StartToMenu();
			Assert.Equal(Audio.AudioState.Off, CognitoWrapper.MusicState);
			Assert.Equal(-80f, MusicVolume());
			Assert.Null(Program.Find("SettingsSuboptions"));
			Program.Execute("click Settings");
			Assert.False(Program.Find("Music").GetComponent<Toggle>().isOn);
			// A second Settings click closes the suboptions, which are gone one frame later.
			Program.Execute("click Settings");
			Engine.Frame();
			Assert.Null(Program.Find("SettingsSuboptions"));
		}

		[Fact]
		public void ConnectOfflineOpensTheNoInternetPopupAndItCloses()
		{
			// The variable is set for the whole process and this test does not clear it.
			System.Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
			StartToMenu();
			Program.Execute("click Connect");
			Assert.True(MenuReferences.Instance.noInternet.activeSelf);
			Assert.False(MenuReferences.Instance.loading.activeSelf);
			Program.Execute("click CloseNoInternet");
			Engine.Run(0.5f);
			Assert.False(MenuReferences.Instance.noInternet.activeSelf);
		}
	}
}
