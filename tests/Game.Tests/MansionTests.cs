using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The mansion: pets bought with gold bars and taken along, trophies revealed once.</summary>
	public class MansionTests : GameTest
	{
		/// <summary>From the start to the Menu, then into the mansion as the map's button does.</summary>
		void OpenMansion(System.Action beforeLoad = null)
		{
			StartGame();
			for (int i = 0; i < 60 * 60 && Engine.ActiveSceneName != "Menu"; i++)
				Engine.Frame();
			Assert.Equal("Menu", Engine.ActiveSceneName);
			beforeLoad?.Invoke();
			SceneLoader.Load("Mansion");
			for (int i = 0; i < 60 * 30 && Engine.ActiveSceneName != "Mansion"; i++)
				Engine.Frame();
			Assert.Equal("Mansion", Engine.ActiveSceneName);
			Engine.Run(1f);
		}

		[Fact]
		public void PetBoughtAndUsedIsTakenIntoTheLevel()
		{
			// A fresh run: no level has been played before the pet is chosen.
			OpenMansion();
			GoldBars.Current = 100;
			Program.Execute("click Pets");
			Program.Execute("drag 2 0 -2 0");
			Engine.Run(2f);
			Assert.Null(Program.Find("Pets 1"));
			Assert.NotNull(Program.Find("Pet Bundle"));
			Program.Execute("click Right");
			Engine.Run(2f);
			Assert.NotNull(Program.Find("Pets 1"));

			Program.Execute("click Buy Bat");
			Program.Execute("click Use Bat");

			Assert.Equal(100 - MansionBuilder.Price(PetType.Bat), GoldBars.Current);
			Assert.True(CognitoWrapper.IsPetOwned(PetType.Bat));
			Assert.Equal("Bat", PlayerPrefs.GetString(PetRoomButton.PP_USED_PET));
			Assert.False(Program.Find("Use Bat").GetComponent<Toggle>().interactable);

			Program.Execute("click Back");
			Program.Execute("click Exit Mansion");
			Engine.Run(3f);
			Assert.Equal("Map", Engine.ActiveSceneName);

			// The level reads the choice when it wakes.
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(4)), 2);
			SceneLoader.Load("Game");
			Engine.Run(2f);
			Assert.Equal("Game", Engine.ActiveSceneName);
			Assert.Equal(PetType.Bat, Level.Instance.prefabs.pet);

			// The bat flies in beside the player, and follows it down into the pit the player digs.
			PetFlyingBuzzer bat = Object.FindObjectOfType<PetFlyingBuzzer>();
			Assert.True(Vector2.Distance(bat.transform.position, Player.instance.transform.position) < 1.5f);
			float batY = bat.transform.position.y;
			Program.Tap(new Vector2(1, 4));
			for (int i = 0; i < 100 && Player.instance.Location.y != 4; i++)
				Engine.Run(0.1f);
			Engine.Run(3f);
			Assert.Equal(4, Player.instance.Location.y);
			Assert.True(bat.transform.position.y < batY - 0.5f);
			Assert.True(Vector2.Distance(bat.transform.position, Player.instance.transform.position + Vector3.up) < 0.5f);
		}

		[Fact]
		public void EveryPetPageStaysWhenThePetRoomReopensWithAllPetsOwned()
		{
			OpenMansion(() =>
			{
				for (PetType pet = PetType.Butterfly; pet <= PetType.Dog; pet++)
					CognitoWrapper.SetPetOwned(pet);
			});
			// The bundle page goes once; leaving and reopening the room keeps the rest.
			for (int i = 0; i < 2; i++)
			{
				Program.Execute("click Pets");
				Engine.Run(1f);
				Program.Execute("click Back");
				Engine.Run(1f);
			}
			Program.Execute("click Pets");
			Program.Execute("click Left");
			Engine.Run(2f);

			Assert.NotNull(Program.Find("Pets 4"));
		}

		[Fact]
		public void TooFewGoldBarsOpenTheShopInsteadOfBuying()
		{
			OpenMansion();
			GoldBars.Current = 5;
			Program.Execute("click Pets");
			Program.Execute("click Buy Butterfly");

			Assert.Equal(5, GoldBars.Current);
			Assert.False(CognitoWrapper.IsPetOwned(PetType.Butterfly));
			Engine.Frame();
			Assert.NotNull(Program.Find("Gold Bar Shop"));
			Assert.Null(Program.Find("Use Butterfly"));
		}

		[Fact]
		public void PendingTrophiesAreClearedOnceShown()
		{
			OpenMansion(() => CognitoWrapper.SetTrophy(Area.Type.Egypt, 2));
			Assert.True(Program.Find("Trophy Room Particles").activeSelf);

			Program.Execute("click Trophies");
			Engine.Run(2f);

			Assert.Equal(0, CognitoWrapper.PendingTrophies);
			Assert.True(Program.Find("Egypt/Artefacts/Trophies/Trophy 2").GetComponent<Animator>().GetBool(Strings.AnimatorParameters.Appear));
			Engine.Run(7f);
			Program.Execute("click Back");
			Assert.Null(Program.Find("Trophy Room Particles"));
		}
	}
}
