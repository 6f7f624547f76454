/// <summary>
/// Object that can be shut down through a single call.
/// </summary>
public interface IDisablable
{
	void ShutDown();
}
