namespace Evtaria.DataAccess.EA.Alerts
{
	/// <summary>
	/// Values are combined as bits. UserNotifications is 6, so it also sets the AlertResponses bit
	/// (2). A check for AlertResponses is therefore true whenever UserNotifications is requested.
	/// </summary>
	public enum AlertsLoadWith
	{
		/// <summary>
		/// Load no additional data.
		/// </summary>
		None = 0,

		/// <summary>
		/// Loads basic information about the event. 
		/// </summary>
		GeneralDetails = 1,
		
		/// <summary>
		/// Loads alert response data of an alert.
		/// </summary>
		AlertResponses = 2,

		/// <summary>
		/// Loads individual notification statuses of participants.
		/// </summary>
		UserNotifications = 6,

		/// <summary>
		/// Loads the destinations & responses of the escalation workflow
		/// </summary>
		AlertDestinations = 8,

		/// <summary>
		/// Loads the event data of the alert.
		/// </summary>
		EventDetails = 16,

		/// <summary>
		/// Also load profile information (id, senders of responses
		/// </summary>
		ProfileInfos = 32,
	}
}
