/*
 * Groups the notifications and responses for one alert destination and tells whether any
 * notification already has a response.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using System.Linq;

namespace Evtaria.Models.Alerts
{
	[DataContract]
	[Serializable()]
	public class AlertUserNotification
	{
		#region Serialization

		[DataMember]
		public int AlertDestinationId { get; set; }

		[DataMember]
		public Entity Destination { get; set; }

		[DataMember]
		public List<AlertNotification> Notifications { get; set; }

		[DataMember]
		public List<AlertUserResponse> Responses { get; set; }

		#endregion

		#region Properties

		/// <summary>
		/// False when Notifications is null or empty; otherwise true as soon as one notification's
		/// IsResponseAvailable is true.
		/// </summary>
		public bool IsAnyResponseAvailable
		{
			get
			{
				return (Notifications != null) ? Notifications.Any(n => n.IsResponseAvailable) : false;
			}
		}

		#endregion

		/// <summary>
		/// Omits each null part rather than printing zero, e.g. only Notifications with 3 items
		/// gives "Notifications: 3"; with all three null it falls back to object.ToString, the type
		/// name.
		/// </summary>
		public override string ToString()
		{
			var strDataDescription = "";
			if (Destination != null)
			{
				strDataDescription = Destination.ToString();
			}

			if (Notifications != null)
			{
				if (!string.IsNullOrEmpty(strDataDescription))
					strDataDescription += ", ";
				strDataDescription += string.Format("Notifications: {0}", Notifications.Count);
			}

			if (Responses != null)
			{
				if (!string.IsNullOrEmpty(strDataDescription))
					strDataDescription += ", ";
				strDataDescription += string.Format("Responses: {0}", Responses.Count);
			}

			return (!string.IsNullOrEmpty(strDataDescription)) ? strDataDescription : base.ToString();
		}
	}
}
