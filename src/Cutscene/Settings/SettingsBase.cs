/*
 * Settings asset base whose ShouldPlay defaults to false, so Story never picks plain settings.
 */
using UnityEngine;

namespace Cutscene.Settings
{
	[System.Serializable]
	public class SettingsBase : ScriptableObject
	{
		public virtual bool ShouldPlay()
		{
			return false;
		}
	}
}
