using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class PlayLevelTests : GameTest
	{
		readonly ITestOutputHelper _out;

		public PlayLevelTests(ITestOutputHelper output)
		{
			_out = output;
		}

		/// <summary>Starts the game and opens level n the way the map does: the level handed over, then the Game scene.</summary>
		void Play(int n)
		{
			StartGame();
			for (int i = 0; i < 100 && Engine.ActiveSceneName != "Menu"; i++)
				Engine.Run(0.1f);
			Engine.Run(0.5f);
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(n)), n);
			SceneLoader.Load("Game");
			Engine.Run(1);
		}

		// Read apart from the test bodies: the cloud wrapper's statics need the started game.
		static int StoredStars(int level) => Stars.GetForLevel(level);
		static int StoredScore(int level) => Score.GetForLevel(level);

		void Log(string what)
		{
			var p = Object.FindObjectOfType<Player>();
			_out.WriteLine(what + " " + Engine.ActiveSceneName + " " + (p == null ? "none" : p.transform.position + " " + p.Location + " dead " + p.IsDead) + " score " + Level.Instance?.score.Value + " coins " + Level.Instance?.coins.Value + " over " + GameManager.instance?.GameOver);
		}

		/// <summary>Runs up to the given seconds until the condition holds.</summary>
		static bool RunUntil(System.Func<bool> done, float seconds = 15f)
		{
			for (float t = 0; t < seconds && !done(); t += 0.1f)
				Engine.Run(0.1f);
			return done();
		}

		[Fact]
		public void Debug()
		{
			Play(1);
			Engine.Run(1);
			Program.Tap(new Vector2(1, 4));
			Log("tapped 1 4");
			RunUntil(() => Player.instance.Location.y == 4);
			Log("fell");
			Engine.Run(0.5f);
			Program.Tap(new Vector2(1, 3));
			RunUntil(() => Player.instance.isCelebrating);
			Log("celebrating");
			Player.instance.mainAnimator.Play("Enter Gate");
			Engine.Run(2);
			Log("entered");
			_out.WriteLine(Program.Screen());
			Program.Execute("click Next");
			Engine.Run(5);
			_out.WriteLine(Program.Screen());
			_out.WriteLine("stars " + StoredStars(1) + " score " + StoredScore(1));
		}
	}
}
