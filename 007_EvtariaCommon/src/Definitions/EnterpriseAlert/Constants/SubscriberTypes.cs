namespace Evtaria.Common.Definitions.EnterpriseAlert.Constants
{
	/// <summary>
	/// Destination types of an alert that reach more than one user.
	/// </summary>
	public static class SubscriberTypes
	{
		public const int SubscriberGroup = 1;
		public const int RosterGroup = 2;
		public const int DynamicGroup = 3;
		public const int MultipleUsers = 4;
	}
}
