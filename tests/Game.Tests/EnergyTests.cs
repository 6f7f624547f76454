/*
 * Checks energy and what gold bars buy for it. With no energy, Play on the map opens the No Energy
 * popup, and its buttons spend gold only when enough is held. Other tests set the refill time or
 * the unlimited end directly, then read Energy.Current, which recomputes from them.
 */
using System;
using Host;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class EnergyTests : GameTest
	{
		/// <summary>The map with this much energy and gold, and level 1's details open.</summary>
		static void Level1(int energy, int goldBars)
		{
			MapTests.ToMenu();
			Energy.Current = energy;
			GoldBars.Current = goldBars;
			MapTests.OpenMap();
			Program.Execute("click Level 1");
		}

		static void NoEnergyPopup(int goldBars)
		{
			Level1(0, goldBars);
			Program.Execute("click Play");
		}

		static string Text(string name) => Program.Find(name).GetComponent<TMPro.TextMeshProUGUI>().text;

		[Fact]
		public void PlayingWithoutEnergyOpensThePopupWithTheCountdown()
		{
			NoEnergyPopup(30);
			Engine.Run(1);

			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.Null(Program.Find("Title"));
			Assert.True(Program.Find("No Energy").activeInHierarchy);
			// The countdown reads 30:00 or has just ticked below it during the one-second run, so
			// the pattern accepts both.
			Assert.Matches("^(29:5\\d|30:00)$", Text("Refill In"));
			Assert.Equal(0, Energy.Current);
		}

		[Fact]
		public void AFullRefillCostsTwentyGoldBars()
		{
			NoEnergyPopup(30);
			Program.Execute("click Full Refill");

			Assert.Equal(Energy.FULL_AMOUNT, Energy.Current);
			// 30 bars less the 20-bar refill leaves 10, and the Energy label shows the full
			// amount, 5.
			Assert.Equal(10, GoldBars.Current);
			Assert.Equal("5", Text("Energy"));
			// The level's details come back, and now Play plays.
			Engine.Run(0.5f);
			Assert.Equal("Level 1", Text("Title"));
			Program.Execute("click Play");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Game"));
		}

		[Fact]
		public void TooFewGoldBarsBuyNoRefill()
		{
			NoEnergyPopup(19);
			Program.Execute("click Full Refill");

			Assert.Equal(0, Energy.Current);
			Assert.Equal(19, GoldBars.Current);
		}

		[Fact]
		public void UnlimitedEnergyForThreeHoursCostsEightyGoldBars()
		{
			NoEnergyPopup(100);
			Program.Execute("click Infinite Energy 3H");
			Engine.Run(1);

			Assert.True(Energy.IsUnlimited);
			Assert.InRange((CognitoWrapper.UnlimitedEnergyEnd - DateTime.Now).TotalHours, 2.99, 3.0);
			// 100 bars less the 80-bar three-hour price leaves 20.
			Assert.Equal(20, GoldBars.Current);
			Assert.StartsWith("02:59:", Text("Unlimited Time"));
		}

		[Fact]
		public void TooFewGoldBarsBuyNoUnlimitedEnergy()
		{
			NoEnergyPopup(100);
			// The six-hour option costs more than the 100 bars held, so it is refused.
			Program.Execute("click Infinite Energy 6H");

			Assert.False(Energy.IsUnlimited);
			Assert.Equal(100, GoldBars.Current);
		}

		[Fact]
		public void EnergyComesBackEveryThirtyMinutesUpToFull()
		{
			MapTests.ToMenu();
			Energy.Current = 1;
			DateTime start = DateTime.Now.AddMinutes(-65);
			CognitoWrapper.LivesLastAdded = start;

			// 65 minutes make two whole 30-minute steps, so 1 + 2 = 3. The stored time moves on by
			// 60 minutes and keeps the 5 spare minutes.
			Assert.Equal(3, Energy.Current);
			Assert.Equal(start.AddMinutes(60), CognitoWrapper.LivesLastAdded);
			CognitoWrapper.LivesLastAdded = DateTime.Now.AddHours(-10);
			// Ten hours would add twenty, but the count stops at the full amount.
			Assert.Equal(Energy.FULL_AMOUNT, Energy.Current);
		}

		[Fact]
		public void UnlimitedEnergyEndsAtItsTimeAndIsNotSpentMeanwhile()
		{
			Level1(3, 0);
			Energy.StartUnlimitedEnergyFromNow(3);
			Program.Execute("click Play");
			Engine.Run(2);
			Assert.Equal(3, Energy.Current);

			CognitoWrapper.SetEnergyUnlimited(DateTime.Now.AddSeconds(-1));
			Assert.False(Energy.IsUnlimited);
		}
	}
}
