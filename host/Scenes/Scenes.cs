// The scene builders: what each Unity scene file would hold, made in code, with the assets the code loads from Resources.
namespace Host
{
	public static class Scenes
	{
		public static void Register()
		{
			LoadingBuilder.Register();
			MenuBuilder.Register();
			MapBuilder.Register();
			GameBuilder.Register();
			LevelCreationBuilder.Register();
			MansionBuilder.Register();
			TrophyRoomBuilder.Register();
			TravelLogBuilder.Register();
		}
	}
}
