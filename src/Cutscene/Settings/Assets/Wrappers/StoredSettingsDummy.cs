/*
 * Concrete stored-settings asset type that closes StoredBase over Types and the scenario's ID
 * enum.
 */
using UnityEngine;

using Cutscene.Scenario.Stored;

namespace Cutscene.Settings.Assets.Wrappers
{
	public class StoredSettingsDummy : StoredBase<Types, StoredBase.ID> {}
}
