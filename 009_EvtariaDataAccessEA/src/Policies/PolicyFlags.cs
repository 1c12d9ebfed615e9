/*
 * Each value is a distinct power of two, so several can be combined with bitwise OR.
 */
namespace Evtaria.DataAccess.EA.Policies
{
	public enum PolicyFlags
	{
		None = 0,
		ConditionIgnoreCase = 1,
		StopIfRuleApplies = 2,
		ApplyOnceUntilAutoReset = 4,
		ApplyOnceSendAutoResetEvent = 8,
		ApplyOnceIgnoreExternalId = 16
	}
}
