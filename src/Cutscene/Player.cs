/*
 * Singleton that collects every ScenarioBase among its children on Awake and answers whether any
 * of them accepts a given timing.
 */
using UnityEngine;
using System.Linq;

namespace Cutscene
{
	public class Player : MonoBehaviour
	{
		public static Player Instance { get; private set; }

		ScenarioBase[] scenarios;

		void Awake()
		{
			// A later Player leaves the first as Instance but still gathers its own scenarios.
			if (Instance == null)
				Instance = this;

			scenarios = transform.GetComponentsInChildren<ScenarioBase>();
		}

		void OnDestroy()
		{
			Instance = null;
		}

		public static bool ShouldPlay(Timing timing)
		{
			// Stops at the first match; because Story.ShouldPlay sets Active when it returns true,
			// that first match becomes the active scenario.
			return Instance.scenarios.FirstOrDefault(s => s.ShouldPlay(timing)) != null;
		}
	}
}
