/*
 * Gender values for analytics, with Undefined as the first member.
 */
namespace GameAnalyticsSDK
{
	public enum GAGender
	{
		Undefined,
		male,
		female
	}
}
