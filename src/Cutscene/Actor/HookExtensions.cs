/*
 * Extension methods that reparent an actor's transform, either under a given Transform or under
 * the transform of the first loaded object of type T.
 */
using UnityEngine;

namespace Cutscene.Actor
{
	public static class HookExtensions
	{
		public static void HookTo(this ActorBase actor, Transform transform)
		{
			actor.transform.SetParent(transform);
		}

		public static void HookTo<T>(this ActorBase actor) where T : MonoBehaviour
		{
			var view = GameObject.FindObjectOfType<T>();

			actor.transform.SetParent(view.transform);
		}
	}
}
