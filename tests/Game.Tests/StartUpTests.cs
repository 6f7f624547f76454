using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class StartUpTests : GameTest
	{
		[Fact]
		public void StartLoadsTheLoadingScene()
		{
			StartGame();
			Assert.False(Engine.QuitRequested);
		}
	}
}
