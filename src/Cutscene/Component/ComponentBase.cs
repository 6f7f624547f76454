/*
 * Base for scenario components: empty hooks a scenario calls on setup, play and stop.
 */
using UnityEngine;

namespace Cutscene.Component
{
	public class ComponentBase
	{
		public virtual void OnSetup() { }
		public virtual void OnPlay() { }
		public virtual void OnStop() { }
	}
}
