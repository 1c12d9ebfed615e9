using Evtaria.DataAccess.EA.Alerts;

namespace Evtaria.Modules.PushNotifications.Data
{
	/// <summary>
	/// The push services' reads from the MMEA database.
	/// </summary>
	public static class DataManager
	{
		/// <summary>
		/// The user's messages still "pushed" over the given device (e.g. "IOS", "ANDROID", "BB"),
		/// shown on the app as its badge.
		/// </summary>
		public static int GetUnreadPushCount(string strUsername, string strDevice)
		{
			return TicketDataManager.GetUnreadPushCount(strUsername, strDevice);
		}

		public static int GetUnreadPushCount(string strUsername, string strDevice, string strMediaType)
		{
			return TicketDataManager.GetUnreadPushCount(strUsername, strDevice, strMediaType);
		}
	}
}
