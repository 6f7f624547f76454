/*
 * Stored settings asset that may play while it is not recorded as played, and builds its record ID
 * from the current scene, its Type and its serialized id.
 */
using UnityEngine;

using Cutscene.Settings.Stored;

namespace Cutscene.Settings
{
	[System.Serializable]
	public class StoredBase<TType, TID> : SettingsBase, IOwner, IOwnerType<TType>, IOwnerID<TID>
	{
		public TID id;

		/// <summary>
		/// An auto-property that Unity does not serialize; the stored scenario copies its own type
		/// into it on Awake.
		/// </summary>
		public TType Type { get; set; }
		public TID ID { get { return id; } }

		public override bool ShouldPlay()
		{
			return !Utils.WasPlayed(this);
		}
		public virtual int GetID()
		{
			return Utils.ID.Get<TType, TID>(Type, ID);
		}
	}
}
