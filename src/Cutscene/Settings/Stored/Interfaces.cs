/*
 * Contracts for stored settings: a numeric ID for the played record, a settable type, a typed ID
 * and a link to another owner.
 */
namespace Cutscene.Settings.Stored
{
	public interface IOwner
	{
		int GetID();
	}

	public interface IOwnerType<TType>
	{
		TType Type { get; set; }
	}

	public interface IOwnerID<TID>
	{
		TID ID { get; }
	}

    public interface IPartial
    {
        IOwner Other { get; }
    }
}
