using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class TravelLogTests : GameTest
	{
		/// <summary>Starts the game, waits for the menu, then opens the travel log with these zones visited too.</summary>
		void OpenTravelLog(params Zone.Type[] visited)
		{
			StartGame();
			Engine.Run(5);
			Assert.Equal("Menu", Engine.ActiveSceneName);
			CognitoWrapper.ZonesInfoReset();
			foreach (Zone.Type zone in visited)
				Zone.SetStoredInfo(zone, 0);
			SceneLoader.Load("TravelLog");
			Engine.Run(3);
			Assert.Equal("TravelLog", Engine.ActiveSceneName);
		}

		/// <summary>A finger moved dx pixels across the carousel (the host's drag), then three seconds to settle.</summary>
		static void Swipe(float dx)
		{
			Host.Program.Execute("drag 0 0 " + (dx / 192f).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
			Engine.Run(3);
		}

		/// <summary>The card shown in the title, after checking that its item sits in the carousel's centre.</summary>
		static string Centred()
		{
			TravelLog log = TravelLog.Instance;
			string title = log.cardTitle.text;
			string asset = title == "Locked" ? "Locked" : "Zone" + title.Substring(5);
			Assert.InRange(Resources.Load<TravelLogCardSettings>("Travel Log Cards/" + asset).parent.position.x, log.transform.position.x - 1, log.transform.position.x + 1);
			return title;
		}

		[Fact]
		public void SwipingCentresTheNextAndPreviousCardsWithWrapAround()
		{
			OpenTravelLog(Zone.Type.Zone2, Zone.Type.Zone3);
			Assert.Equal("Zone 1", Centred());
			Assert.Equal("You are here", TravelLog.Instance.message.text);

			Swipe(-500);
			Assert.Equal("Zone 2", Centred());
			Swipe(500);
			Swipe(500);
			Assert.Equal("Locked", Centred());
			Swipe(500);
			Assert.Equal("Zone 3", Centred());
			Swipe(-500);
			Assert.Equal("Locked", Centred());
		}

		[Fact]
		public void VisitingACardGoesToItsPlace()
		{
			OpenTravelLog(Zone.Type.Zone2);
			Assert.Null(Host.Program.Find("Travel"));

			Swipe(-500);
			Assert.Equal("Zone 2", TravelLog.Instance.cardTitle.text);
			Host.Program.Execute("click Travel");
			Engine.Run(3);

			Assert.Equal(Zone.Type.Zone2, Zone.Loaded);
			Assert.Equal(Zone.Type.Zone1, Zone.ReturnTo);
			Assert.Equal("Map", Engine.ActiveSceneName);
		}

		[Fact]
		public void OnZone2TheFirstOpeningPlaysTheIntroThenTheCarouselRuns()
		{
			StartGame();
			Engine.Run(5);
			Zone.SetStoredInfo(Zone.Type.Zone2, 0);
			Zone.Loaded = Zone.Type.Zone2;
			SceneLoader.Load("TravelLog");
			Engine.Run(3);
			Assert.Contains("text Dialogue: Your travel log", Host.Program.Screen());

			// The line is written in full: a tap moves on past the last line and the intro ends.
			Host.Program.Execute("tap 0 0");
			Engine.Run(0.5f);
			Assert.DoesNotContain("text Dialogue:", Host.Program.Screen());
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.TravelLogIntroMain, (int) CutsceneTravelLogIntroMain.ID.TravelLogIntroMain));
			Swipe(500);
			Assert.Equal("Zone 1", Centred());
		}

		[Fact]
		public void AFingerStoppingTheGlideStillCentresACard()
		{
			OpenTravelLog(Zone.Type.Zone2, Zone.Type.Zone3);
			Host.Program.Execute("drag 0 0 -2.6 0");
			Engine.Run(0.1f);
			// Pressed and released on the spot: the carousel stops between two cards.
			Host.Program.Execute("drag 0 0 0 0");
			Engine.Run(3);
			Assert.Equal("Zone 2", Centred());
		}

		[Fact]
		public void ALockedCardCannotBeVisited()
		{
			OpenTravelLog();
			Swipe(500);
			Assert.Equal("Locked", Centred());
			Assert.Null(Host.Program.Find("Travel"));

			TravelLog.Instance.Visit();
			Engine.Run(3);

			Assert.Equal("TravelLog", Engine.ActiveSceneName);
			Assert.Equal(Zone.Type.Zone1, Zone.Loaded);
		}
	}
}
