/*
 * Scenario component whose setup only defers to the empty base hook.
 */
using UnityEngine;

namespace Cutscene.Component
{
	public class Actors : ComponentBase
	{
		public override void OnSetup()
		{
			base.OnSetup();
		}
	}
}
