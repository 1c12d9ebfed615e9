namespace Evtaria.Web.UI
{
    /// <summary>
    /// IMPORTANT: Do not change the order of this enumeration !!!
    /// </summary>
	public enum ShortCutTypes
	{
		AlertCenter,
		AlertFilter,
		MessageCenter,
		CreateTicket,
		Messenger,
		Events,	
		
		SystemStatus,
		SwitchTicketAvailability,	

		ManageUsers,
		ManageGroups,
		ManageEscalations,
		ManageSchedules,		
		ManageMyAccount,

		SendFF,
		SendFM,
		SendEmail,
		SendSMS,
		SendMMS,

		ConfigureSMSC,
		ConfigureAD,
		ConfigureDatabase,
		ConfigureRouting,

        /// <summary>
        /// New shortcuts go at the end, since existing values may be stored as their numbers.
        /// </summary>
        MySubscriptions,
        ManageTeams,
        ManageRemoteActions,
	}
}
