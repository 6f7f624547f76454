/*
 * Abstract ScriptableObject actor that carries a Transform and leaves starting and stopping to
 * each concrete role.
 */
using UnityEngine;
using Gamelogic.Extensions;

using Cutscene;
using Cutscene.Actor;

namespace Cutscene.Actor
{
	public abstract class ActorBase : ScriptableObject
	{
		internal Transform transform;

		public abstract void Setup();
		public abstract void Stop();
	}
}
