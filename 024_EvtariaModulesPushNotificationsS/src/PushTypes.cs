namespace Evtaria.Modules.PushNotifications.Services
{
	/// <summary>
	/// What a push tells the app: a plain notification, an alert (ticket), or that an alert was
	/// deleted.
	/// </summary>
	public enum PushTypes
	{
		NOTIFICATION = 0,
		TICKET = 1,
		TICKET_DELETED = 2
	}
}
