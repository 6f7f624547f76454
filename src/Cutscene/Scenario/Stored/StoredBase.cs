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

		protected override void Awake()
		{
			// Reads the single settings field, so it must be assigned even though Story picks from
			// allSettings.
			Components.Add(new Cutscene.Component.Stored(settings));
            Components.Add(new Cutscene.Component.Actors());

            // The scene-wide type is copied onto the settings asset, so its stored ID depends on
            // it.
            settings.Type = type;
		}
	}
}
