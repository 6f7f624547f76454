using System;
using UnityEngine;

using Cutscene.Component;
using Cutscene.Settings;
using Cutscene.Settings.Stored;
using Cutscene.Settings.Assets.Wrappers;

namespace Cutscene.Scenario.Stored
{
	public class StoredBase : Story<StoredBase.StoredBaseSettings>
	{
		[Serializable]
		public class StoredBaseSettings : Cutscene.Settings.StoredBase<Types, ID> {}

		public Types type;

        public enum ID
        {
            Base
        }

		Cutscene.Component.Stored stored;

		protected override void Awake()
		{
			// The Stored component marks as played the settings that GetSettings picks from allSettings.
			Components.Add(stored = new Cutscene.Component.Stored(settings));
            Components.Add(new Cutscene.Component.Actors());

            // The scene-wide type is copied onto each settings asset, so their stored IDs depend on
            // it.
            foreach (var s in allSettings)
                s.Type = type;
		}

		protected override StoredBaseSettings GetSettings()
		{
			var chosen = base.GetSettings();
			stored.owner = chosen;
			return chosen;
		}
	}
}
