using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Two players on one device in turn (the Facebook stand-in logs in whoever FACEBOOK_USER names): cloud
	/// progress, friends' scores and gifts.</summary>
	public class SocialTests : GameTest
	{
		/// <summary>
		/// The part before the colon is the Facebook id used by gifts ("1", "2"); the leaderboard
		/// shows only the first name.
		/// </summary>
		const string Ann = "1:Ann Lee", Bob = "2:Bob Ray";

		static void Connect(string user, string friend)
		{
			Environment.SetEnvironmentVariable("FACEBOOK_USER", user);
			Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", friend);
			Program.Execute("click Connect");
			Engine.Run(3);
		}

		/// <summary>From the Menu's settings: the log-out popup, then its button.</summary>
		static void LogOutFromMenu()
		{
			Program.Execute("click Settings");
			Program.Execute("click Disconnect");
			Program.Execute("click LogOut");
			Engine.Run(2);
		}

		static void BackToMenu()
		{
			Program.Execute("click Settings");
			Program.Execute("click ReturnToMenu");
			// Waits up to 600 frames for the Menu, then one second more for its objects to start.
			for (int frame = 0; frame < 600 && Engine.ActiveSceneName != "Menu"; frame++)
				Engine.Frame();
			Engine.Run(1);
		}

		/// <summary>A level's details with its leaderboard; the new cells start on the next frame.</summary>
		static void OpenLevel(int level)
		{
			Program.Execute("click Level " + level);
			Engine.Run(0.5f);
		}

		/// <summary>
		/// Reads the named child's text from each leaderboard cell in cell order, e.g.
		/// Column("Score") gives "900", "700" with Ann first.
		/// </summary>
		static string[] Column(string name) =>
			FriendsLeaderboard.Instance.Cells.Select(c => c.transform.Find(name).GetComponent<Text>().text).ToArray();

		/// <summary>
		/// Any type other than the three named ones, Refill included, reads Energy.
		/// </summary>
		static int CountOf(string giftType) =>
			giftType == "GoldBars" ? GoldBars.Current : giftType == "Hints" ? Hints.Current : giftType == "TimeStops" ? TimeStop.Current : Energy.Current;

		[Fact]
		public void FriendsSeeEachOthersScoresAndAGiftIsClaimedOnce()
		{
			MapTests.ToMenu();
			Connect(Bob, Ann);
			// Bob's score is saved while logged in, so Ann's leaderboard can show it later.
			Grade.SetScoreAndStars(1, 700, 2);
			Engine.Run(1);
			LogOutFromMenu();

			Connect(Ann, Bob);
			Grade.SetScoreAndStars(1, 900, 3);
			MapTests.OpenMap();
			MapTests.WaitForInput();
			Program.Execute("click Close");
			OpenLevel(1);
			// Sorted by score, highest first, with ranks counted from 1.
			Assert.Equal(new[] { "Ann", "Bob" }, Column("Name"));
			Assert.Equal(new[] { "900", "700" }, Column("Score"));
			Assert.Equal(new[] { "1", "2" }, Column("Rank"));
			Program.Execute("click Send Gift");
			Engine.Run(1);
			// After one gift, Bob (id "2") cannot be sent another, and the button is gone.
			Assert.False(Gifts.IsSendingPossible("2"));
			Assert.Null(Program.Find("Send Gift"));
			BackToMenu();
			LogOutFromMenu();

			Connect(Bob, Ann);
			MapTests.OpenMap();
			OpenLevel(1);
			Assert.Equal(new[] { "900", "700" }, Column("Score"));
			Program.Execute("click Close");
			TGifts gift = Assert.Single(DynamoDBWrapper.PendingGifts);
			Assert.Equal("1", gift.SenderFacebookID);
			// Energy is set below five so a Refill gift shows a change.
			Energy.Current = 2;
			int before = CountOf(gift.Type);

			Program.Execute("click Messages");
			Program.Execute("click Claim");
			Engine.Run(1);

			// A Refill sets Energy to 5; any other gift adds its Amount, e.g. Hints 3 with Amount
			// "1" gives 4.
			Assert.Equal(gift.Type == "Refill" ? 5 : before + int.Parse(gift.Amount), CountOf(gift.Type));
			Assert.Empty(DynamoDBWrapper.PendingGifts);
			// Fetched again from the table, so the claim is checked in storage and not only in the
			// local list.
			DynamoDBWrapper.GetPendingGifts();
			Engine.Run(1);
			Assert.Empty(DynamoDBWrapper.PendingGifts);
		}

		[Fact]
		public void AGiftSentByOnePlayerOfTheDeviceLeavesTheOtherFreeToSendTheSameFriendOne()
		{
			MapTests.ToMenu();
			// Bob's friends are Ann and Cid, so both can send to him.
			Connect(Bob, Ann + ",3:Cid Fox");
			Grade.SetScoreAndStars(1, 700, 2);
			Engine.Run(1);
			LogOutFromMenu();
			Connect(Ann, Bob);
			MapTests.OpenMap();
			MapTests.WaitForInput();
			OpenLevel(1);
			Program.Execute("click Send Gift");
			Engine.Run(1);
			BackToMenu();
			LogOutFromMenu();

			Connect("3:Cid Fox", Bob);
			MapTests.OpenMap();
			OpenLevel(1);
			Program.Execute("click Send Gift");
			Engine.Run(1);

			// Cid's own sending state for Bob is spent, independent of Ann's earlier gift.
			Assert.False(Gifts.IsSendingPossible("2"));
			BackToMenu();
			LogOutFromMenu();
			Connect(Bob, Ann + ",3:Cid Fox");
			MapTests.OpenMap();
			Engine.Run(1);
			// Both gifts wait for Bob, sorted by sender id.
			Assert.Equal(new[] { "1", "3" }, DynamoDBWrapper.PendingGifts.Select(g => g.SenderFacebookID).OrderBy(id => id));
		}

		[Fact]
		public void LogOutResetsTheDeviceAndTheNextLoginMergesItWithTheCloud()
		{
			MapTests.ToMenu();
			int gold = GoldBars.Current;
			Connect(Ann, Bob);
			// The first login pays LOG_IN_REWARD gold bars.
			Assert.Equal(gold + FacebookManager.LOG_IN_REWARD, GoldBars.Current);
			Grade.SetScoreAndStars(1, 900, 3);
			Grade.SetScoreAndStars(2, 800, 2);
			Engine.Run(1);

			LogOutFromMenu();
			Assert.False(AmazonManager.FacebookManager.IsLoggedIn);
			// After logging out, counts return to defaults, levels read -1, cloud scores are
			// cleared and the connect button shows again.
			Assert.Equal(GoldBars.DEFAULT_AMOUNT, GoldBars.Current);
			Assert.Equal(-1, CognitoWrapper.GetLevelScore(1));
			Assert.Empty(DynamoDBWrapper.Scores);
			Assert.True(MenuUIManager.Instance.facebookButton.gameObject.activeSelf);

			// Signed out, the device keeps its own progress: one level and a trophy.
			CognitoWrapper.SetLevelScoreAndStars(1, 100, 1);
			CognitoWrapper.SetTrophy(Area.Type.Egypt, 1);
			Connect(Ann, Bob);

			// The cloud has more levels: its levels and counts win; the trophy joins them; no second reward.
			Assert.Equal(900, CognitoWrapper.GetLevelScore(1));
			Assert.Equal(800, CognitoWrapper.GetLevelScore(2));
			Assert.True(CognitoWrapper.WasTrophyCollected(Area.Type.Egypt, 1));
			Assert.Equal(gold + FacebookManager.LOG_IN_REWARD, GoldBars.Current);
		}

		[Fact]
		public void InvitingFriendsPaysFiftyGoldBarsOnce()
		{
			MapTests.ToMenu();
			Connect(Ann, Bob);
			MapTests.OpenMap();
			int gold = GoldBars.Current;
			OpenLevel(1);
			// The invite reward shown on the level details is 50 gold bars.
			Assert.Equal("50", Program.Find("Reward Amount").GetComponent<Text>().text);

			Program.Execute("click Invite Friends");
			// A second click pays nothing more; the reward object is removed after the first.
			Program.Execute("click Invite Friends");

			Assert.Equal(gold + 50, GoldBars.Current);
			Assert.Null(Program.Find("Invite Reward"));
		}

		[Fact]
		public void ALocalSaveWithMoreLevelsKeepsItsLevelsAndCountsInAMerge()
		{
			MapTests.ToMenu();
			var local = new Container();
			local.Levels[1] = new ScoreStars(500, 2);
			local.Levels[2] = new ScoreStars(400, 1);
			local.Inventory["GoldBarsCount"] = 10;
			local.FacebookConditions["ConnectedToFacebook"] = false;
			var cloud = new Container();
			cloud.Levels[1] = new ScoreStars(900, 3);
			cloud.Inventory["GoldBarsCount"] = 99;
			cloud.Inventory["HintsCount"] = 7;
			cloud.FacebookConditions["ConnectedToFacebook"] = true;
			cloud.Pets.Add(PetType.None);

			// Local has two levels to the cloud's one, so its levels and counts win (gold bars
			// stay 10, not 99). Keys only the cloud has join (HintsCount 7, the pet), and the
			// local Facebook flag stays false.
			local.Merge(cloud);

			Assert.Equal(new[] { 1, 2 }, local.Levels.Keys.OrderBy(k => k));
			Assert.Equal(10, local.Inventory["GoldBarsCount"]);
			Assert.Equal(7, local.Inventory["HintsCount"]);
			Assert.False(local.FacebookConditions["ConnectedToFacebook"]);
			Assert.Equal(new[] { PetType.None }, local.Pets);
		}

		[Fact]
		public void FilterBuilderExpressionsSelectTheMatchingItems()
		{
			var filters = new List<FilterBuilder>
			{
				new FilterBuilder("GiftStatus", FilterBuilder.PropertyType.String, FilterBuilder.ComparisonType.Equals, new List<string> { "Pending" }),
				new FilterBuilder("RecipientFacebookID", FilterBuilder.PropertyType.String, FilterBuilder.ComparisonType.In, new List<string> { "2", "3" }),
				new FilterBuilder("Type", FilterBuilder.PropertyType.String, FilterBuilder.ComparisonType.NotEquals, new List<string> { "Refill" }),
				new FilterBuilder("Amount", FilterBuilder.PropertyType.String, FilterBuilder.ComparisonType.Between, new List<string> { "1", "5" }),
				new FilterBuilder("Claimed", FilterBuilder.PropertyType.String, FilterBuilder.ComparisonType.AttributeNotExists),
			};
			Dictionary<string, AttributeValue> values;
			// Placeholders are numbered in filter order: In takes one per item, Between takes two,
			// and AttributeNotExists takes none.
			string expression = FilterBuilder.Create(filters, out values);

			Assert.Equal("GiftStatus = :val1  AND RecipientFacebookID IN (:val2, :val3)  AND Type <> :val4  AND Amount BETWEEN :val5 AND :val6 AND  attribute_not_exists(Claimed)", expression);
			// The values follow placeholder order, so the first value belongs to the first filter.
			Assert.Equal(new[] { "Pending", "2", "3", "Refill", "1", "5" }, values.Values.Select(v => v.S));

			Func<string, string, string, string, TGifts> gift = (id, status, to, type) =>
				new TGifts { GiftID = id, GiftStatus = status, RecipientFacebookID = to, Type = type, Amount = "1" };
			// The game is started so AmazonManager can run the insert and the scan.
			StartGame();
			// Only a and e match: b is Claimed, c goes to recipient 4, and d is a Refill; Amount
			// "1" lies between "1" and "5".
			TGifts.BatchInsertData(new List<TGifts> { gift("a", "Pending", "2", "Hints"), gift("b", "Claimed", "2", "Hints"),
				gift("c", "Pending", "4", "Hints"), gift("d", "Pending", "3", "Refill"), gift("e", "Pending", "3", "GoldBars") }, DataInsertPurpose.SendGift);
			Engine.Frame();
			// Two items a page: the scan goes on through pages where the filter kept nothing.
			AmazonDynamoDBClient.ScanPageSize = 2;
			AmazonManager.DynamoDBManager.ScanTable(DynamoDBWrapper.GIFTS_TABLE, expression, values);
			Engine.Run(0.2f);

			// The pages hold a and b, then c and d, then e; the middle page keeps nothing, yet the
			// scan reaches e.
			Assert.Equal(new[] { "a", "e" }, DynamoDBWrapper.GiftsTableScanResult.Cast<TGifts>().Select(g => g.GiftID));
		}
	}
}
