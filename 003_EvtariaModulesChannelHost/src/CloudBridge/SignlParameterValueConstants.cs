/*
 * Lowercase values for the alerting scenario and incident status keys named in SignlParameterKeys:
 * three scenarios and four statuses.
 */
namespace Evtaria.Modules.ChannelHost.CloudBridge
{
	public class SignlParameterValueConstants
	{
		public const string S4AlertingScenario_Emergency = "emergency";
		public const string S4AlertingScenario_MultiAck = "multi_ack";
		public const string S4AlertingScenario_SingleAck = "single_ack";
		public const string S4Status_Discarded = "discarded";
		public const string S4Status_New = "new";
		public const string S4Status_Acknowledged = "acknowledged";
		public const string S4Status_Resolved = "resolved";
	}
}
