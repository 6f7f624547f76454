/*
 * Component that, when its scenario stops, marks its owner settings as played through
 * Utils.SetPlayed before running the base stop hook.
 */
using UnityEngine;

using Cutscene.Settings.Stored;

namespace Cutscene.Component
{
	public class Stored : ComponentBase
	{
		/// <summary>
		/// Public so the owning scenario can replace it with the settings it picked to play.
		/// </summary>
		public Cutscene.Settings.Stored.IOwner owner;

		public Stored(Cutscene.Settings.Stored.IOwner owner)
		{
			this.owner = owner;
		}

		public override void OnStop()
		{
			Utils.SetPlayed(owner);

			base.OnStop();
		}
	}
}
