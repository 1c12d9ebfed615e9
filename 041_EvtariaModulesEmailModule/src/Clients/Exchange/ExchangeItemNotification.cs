/*
 * Carries one item change from ExchangePoller to ExchangeEmailReader: the item id wrapped as an
 * ItemId, whether the item entered or left the watched folder, and an optional tag.
 */
using Microsoft.Exchange.WebServices.Data;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	#region class ExchangeItemNotification

	public class ExchangeItemNotification
	{
		#region ** enum NotificationTypes **

		public enum NotificationTypes
		{
			/// <summary>
			/// None marks an event the poller decided not to forward.
			/// </summary>
			None = 0,
			NewMailInFolder = 1,
			RemoveMailFromFolder = 2
		}

		#endregion

		#region ** constructor **

		public ExchangeItemNotification(string strID, NotificationTypes notificationType, object objTag)
		{
			ID = new ItemId(strID); NotificationType = notificationType; Tag = objTag;
		}

		#endregion
		#region ** properties **
		public ItemId ID { get; set; }
		public NotificationTypes NotificationType { get; set; }
		public object Tag { get; set; }
		#endregion
	}

	#endregion
}
