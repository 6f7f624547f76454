// The scene builders: what each Unity scene file would hold, made in code.
using UnityEngine.StandIn;

namespace Host
{
	public static class Scenes
	{
		public static void Register()
		{
		}
	}
}
