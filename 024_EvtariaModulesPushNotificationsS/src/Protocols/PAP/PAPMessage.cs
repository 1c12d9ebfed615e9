using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace Evtaria.Modules.PushNotifications.Protocols.PAP
{
	/// <summary>
	/// The delivery-method of a PAP push: whether the device's receipt is confirmed.
	/// </summary>
	public enum PAPQualityOfService
	{
		NotSpecified,
		Confirmed,
		PreferConfirmed,
		Unconfirmed
	}

	/// <summary>
	/// One part of a PAP push: the content for the device with its content type.
	/// </summary>
	public class PAPMessageContent
	{
		public PAPMessageContent(string strContent) : this("application/xml", strContent)
		{
		}

		public PAPMessageContent(string strContentType, string strContent)
		{
			ContentType = strContentType;
			Content = strContent;
		}

		public string ContentType { get; private set; }

		public string Content { get; private set; }
	}

	/// <summary>
	/// A Push Access Protocol (PAP 2.1) push request: a multipart/related body of the PAP control
	/// XML (push id, recipients, delivery limit and method) and the content.
	/// </summary>
	public class PAPMessage
	{
		public PAPMessage()
		{
			PushId = Guid.NewGuid().ToString("N");
			Boundary = "pap-" + PushId;
			QualityOfService = PAPQualityOfService.NotSpecified;
		}

		public string PushId { get; private set; }

		public string Boundary { get; private set; }

		public List<string> Recipients { get; } = new List<string>();

		public PAPMessageContent Content { get; set; }

		public string SourceReference { get; set; }

		public PAPQualityOfService QualityOfService { get; set; }

		public DateTime DeliverBeforeTimestamp { get; set; }

		public string BuildPayloadString()
		{
			var sb = new StringBuilder();
			sb.Append("--").Append(Boundary).Append("\r\n");
			sb.Append("Content-Type: application/xml; charset=UTF-8\r\n\r\n");
			sb.Append("<?xml version=\"1.0\"?>\r\n");
			sb.Append("<!DOCTYPE pap PUBLIC \"-//WAPFORUM//DTD PAP 2.1//EN\" \"http://www.openmobilealliance.org/tech/DTD/pap_2.1.dtd\">\r\n");
			sb.Append("<pap>\r\n");
			sb.AppendFormat("<push-message push-id=\"{0}\" source-reference=\"{1}\" deliver-before-timestamp=\"{2}\">\r\n",
				PushId, SecurityElement.Escape(SourceReference), DeliverBeforeTimestamp.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
			foreach (string strRecipient in Recipients)
				sb.AppendFormat("<address address-value=\"{0}\"/>\r\n", SecurityElement.Escape(strRecipient));
			sb.AppendFormat("<quality-of-service delivery-method=\"{0}\"/>\r\n", QualityOfService.ToString().ToLowerInvariant());
			sb.Append("</push-message>\r\n");
			sb.Append("</pap>\r\n");
			sb.Append("--").Append(Boundary).Append("\r\n");
			sb.AppendFormat("Content-Type: {0}\r\n", Content.ContentType);
			sb.AppendFormat("Push-Message-ID: {0}\r\n\r\n", PushId);
			sb.Append(Content.Content).Append("\r\n");
			sb.Append("--").Append(Boundary).Append("--\r\n");
			return sb.ToString();
		}
	}
}
