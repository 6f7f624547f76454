/*
 * Whether a resource amount is gained (Source) or spent (Sink).
 */
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}
}
