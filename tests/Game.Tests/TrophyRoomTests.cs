using System.Linq;
using Host;
using TrophyRoom;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class TrophyRoomTests : GameTest
	{
		/// <summary>Starts the game, waits for the Menu, stores progress as the levels and the mansion would, and
		/// opens the trophy room.</summary>
		void OpenTrophyRoom(System.Action progress)
		{
			StartGame();
			RunUntil("Menu");
			// A fresh player's progress: the game's statics outlive the engine reset between tests.
			CognitoWrapper.ResetToInitial();
			progress();
			SceneLoader.Load("TrophyRoom");
			RunUntil("TrophyRoom");
			Engine.Run(1f);
		}

		static void RunUntil(string scene)
		{
			for (int i = 0; i < 60 && SceneManager.GetActiveScene().name != scene; i++)
				Engine.Run(0.5f);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
		}

		/// <summary>Trophies found in levels and already seen in the mansion.</summary>
		static void Collect(Area.Type area, params int[] trophies)
		{
			foreach (int trophy in trophies)
				CognitoWrapper.SetTrophy(area, trophy);
			CognitoWrapper.RemovePendingTrophiesForArea(area);
		}

		static void VisitZone2()
		{
			CognitoWrapper.ZoneSetCurrentLevel(Zone.Type.Zone2, 121);
			CognitoWrapper.SetAreaUnlocked(Area.Type.Egypt);
			CognitoWrapper.SetAreaUnlocked(Area.Type.Goldmine);
		}

		internal static Statue StatueOf(Area.Type area)
		{
			return Object.FindObjectsOfType<Statue>().Single(s => s.name.StartsWith("Statue " + area));
		}

		/// <summary>Lit pieces keep their own colour; the others share the statue's dark tint.</summary>
		internal static bool[] Lit(Statue statue)
		{
			return statue.pieces.Select(p => p.components.main.GetComponent<Renderer>().material.GetColor("_TintColor") == Color.white).ToArray();
		}

		static int EnteredFrom()
		{
			return Cycle.Instance.GetComponent<Animator>().GetInteger(Strings.AnimatorParameters.Direction);
		}

		[Fact]
		public void TrophyRoomShowsStatuesSwitchesZoneAndGoesBack()
		{
			OpenTrophyRoom(() =>
			{
				CognitoWrapper.SetAreaUnlocked(Area.Type.Egypt);
				CognitoWrapper.SetAreaUnlocked(Area.Type.Templars);
				Collect(Area.Type.Egypt, 1, 3);
				VisitZone2();
			});

			Assert.Contains("text ZoneTitle: Zone 1", Program.Screen());
			Assert.Equal(2, Object.FindObjectsOfType<Statue>().Length);
			Assert.Equal(new[] { true, false, true, false, false }, Lit(StatueOf(Area.Type.Egypt)));
			Assert.Equal(new[] { false, false, false, false, false }, Lit(StatueOf(Area.Type.Templars)));

			Program.Execute("click NextZone");
			Engine.Run(1.5f);
			Assert.Contains("text ZoneTitle: Zone 2", Program.Screen());
			Assert.NotNull(StatueOf(Area.Type.Goldmine));

			Program.Execute("click Close");
			RunUntil("Map");
			Assert.Null(ApplicationManager.Instance.trophyRoomPreviousZone);
		}

		[Fact]
		public void PiecesFollowTheTrophiesCollected()
		{
			OpenTrophyRoom(() =>
			{
				Collect(Area.Type.Egypt, 2, 5);
				// Just found in a level: shown only once the statue lights it up.
				CognitoWrapper.SetTrophy(Area.Type.Egypt, 4);
			});

			Assert.Equal(new[] { false, true, false, false, true }, Lit(StatueOf(Area.Type.Egypt)));
			Assert.Contains(4, CognitoWrapper.GetPendingTrophiesForArea(Area.Type.Egypt));

			// Once the room has appeared, the focused statue names its area, lights the new piece up and gives input back.
			Statue egypt = StatueOf(Area.Type.Egypt);
			Assert.True(RunUntil(() => egypt.status == Status.Initialized && Cycle.Instance.eventSystem.activeSelf, 5));
			Assert.Contains("text AreaTitle: " + Area.Type.Egypt.DisplayName(), Program.Screen());
			Assert.Empty(CognitoWrapper.GetPendingTrophiesForArea(Area.Type.Egypt));
		}

		[Fact]
		public void TheLastPieceFoundAssemblesTheStatue()
		{
			OpenTrophyRoom(() =>
			{
				Collect(Area.Type.Egypt, 1, 2, 3, 4);
				CognitoWrapper.SetTrophy(Area.Type.Egypt, 5);
			});

			// The pieces light up, swirl into place and the whole statue glosses over.
			Statue egypt = StatueOf(Area.Type.Egypt);
			Assert.False(egypt.components.main.activeSelf);
			Assert.True(RunUntil(() => egypt.status == Status.Final && Cycle.Instance.eventSystem.activeSelf, 10));
			Assert.True(egypt.components.main.activeSelf);
			Assert.True(egypt.components.main.transform.Find("glitter").gameObject.activeSelf);
		}

		[Fact]
		public void StatueCompletesWhenAllItsPiecesAreFound()
		{
			OpenTrophyRoom(() =>
			{
				CognitoWrapper.SetAreaUnlocked(Area.Type.Egypt);
				CognitoWrapper.SetAreaUnlocked(Area.Type.Templars);
				Collect(Area.Type.Egypt, 1, 2, 3, 4, 5);
				Collect(Area.Type.Templars, 1, 2, 3, 4);
			});

			Statue egypt = StatueOf(Area.Type.Egypt);
			Assert.True(egypt.components.main.activeSelf);
			Assert.True(egypt.components.main.transform.Find("glitter").gameObject.activeSelf);
			Assert.False(StatueOf(Area.Type.Templars).components.main.activeSelf);
		}

		[Fact]
		public void ZoneSwitchingKeepsTheDirection()
		{
			OpenTrophyRoom(VisitZone2);
			Assert.Equal((int)Direction.Down, EnteredFrom());
			Assert.DoesNotContain("PreviousZone", Program.Screen());

			// Leaving downwards, the next zone comes in from above.
			Program.Execute("click NextZone");
			Engine.Run(1.5f);
			Assert.Contains("text ZoneTitle: Zone 2", Program.Screen());
			Assert.Equal((int)Direction.Up, EnteredFrom());
			Assert.Equal(Zone.Type.Zone1, ApplicationManager.Instance.trophyRoomPreviousZone.previouslyLoaded);

			Program.Execute("click PreviousZone");
			Engine.Run(1.5f);
			Assert.Contains("text ZoneTitle: Zone 1", Program.Screen());
			Assert.Equal((int)Direction.Down, EnteredFrom());
		}
	}
}
