namespace Evtaria.DataAccess.EA.Policies
{
	/// <summary>
	/// Negative values are non-account destinations, and positive values are account kinds. Unknown
	/// is 0.
	/// </summary>
	public enum PolicyDestinationTypes
	{
		CalloutEvent = -4,
		RemoteAction = -3,
		Script = -2,
		EventParam = -1,
		Unknown = 0,

		User = 1,
		Group = 2,
		SuperGroup = 3,
		EscalationChain = 4,
		SuperEscalationChain = 5,
		SubscriptionFeed = 6,
		SubscriptionUser = 7,
		CloudTeam = 8
	}
}
