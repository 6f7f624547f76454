using System.Linq;
using UnityEngine;

using Cutscene.Actor;
using Cutscene.Component;
using Cutscene.Settings;

namespace Cutscene.Scenario
{
	public class Story<TSettings> : ScenarioBase where TSettings : SettingsBase
	{
		[Tooltip("Should not be assigned if the scenario is multiple")]
		public TSettings settings;
		public TSettings[] allSettings;

		protected override void Awake()
		{
		}

		public override bool ShouldPlay(Timing timing)
		{
			if (!base.ShouldPlay(timing))
				return false;

			var param = GetSettings();

			// Active is only ever set here, never cleared; the result depends only on whether
			// this scenario has settings that may play.
			if (param != null)
				ScenarioBase.Active = this;

			return param != null;
		}

		protected virtual TSettings GetSettings()
		{
			// Throws if allSettings is unassigned; first settings that may play wins.
			return allSettings.FirstOrDefault(p => p.ShouldPlay());
		}
	}
}
