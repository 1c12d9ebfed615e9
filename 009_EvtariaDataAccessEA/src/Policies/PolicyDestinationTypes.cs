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
		CloudTeam = 8,
		Address = 9,
		Category = 10,
		CloudLocation = 11,
		CloudSchedule = 12,
		CloudService = 13,
		Composition = 14,
		Custom = 15,
		Feed = 16,
		Location = 17,
		None = 18,
		OnShift = 19,
		PHONERESPONSE = 20,
		Param = 21,
		Parameter = 22,
		Profile = 23,
		Schedule = 24,
		ScheduleIndirect = 25,
		ScriptingHost = 26,
		ServiceSchedule = 27,
		ServiceTeam = 28,
		SubscriptionTag = 29,
		Team = 30,
		TeamIndirect = 31,
		Undefined = 32,
		WEBRESPONSE = 33,
	}
}
