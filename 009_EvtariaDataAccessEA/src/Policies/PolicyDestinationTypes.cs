/*
 * Negative values from −4 to −1 sit below Unknown at zero, and the positive values leave gaps such
 * as 16, 18, 21 to 24, 26 to 30 and 32, so they are not contiguous.
 */
namespace Evtaria.DataAccess.EA.Policies
{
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
		Location = 17,
		OnShift = 19,
		PHONERESPONSE = 20,
		ScheduleIndirect = 25,
		TeamIndirect = 31,
		WEBRESPONSE = 33,
	}
}
