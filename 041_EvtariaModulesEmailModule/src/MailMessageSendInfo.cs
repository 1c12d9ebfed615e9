using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using Evtaria.Modules.EmailModule.Common;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The mail that goes out for one message (or, in direct sending, for one recipient domain),
	/// with the message it was made from. Disposing it closes the attachment files.
	/// </summary>
	public class MailMessageSendInfo : IDisposable
	{
		public XMLExtendedMessage XMLMessage { get; private set; }
		public MailMessage Message { get; private set; }

		/// <param name="strInvalidAttachments">what could not be attached; sent as a Text.txt
		/// attachment when not empty</param>
		public MailMessageSendInfo(EmailLogger logger, XMLExtendedMessage xemsg, List<XMLExtendedMessageAttachment> listAttachments,
			string strBody, bool bIsHtml, string strInvalidAttachments, string strFrom, MailDestinations destinations,
			SendWithHighPriority sendWithHighPriority, Encoding subjectEncoding, Encoding bodyEncoding)
		{
			XMLMessage = xemsg;
			Message = new MailMessage();
			try
			{
				Message.From = ToMailAddress(new EmailAddress(strFrom));
				foreach (EmailAddress to in destinations.ToList)
				{
					Message.To.Add(ToMailAddress(to));
				}
				foreach (EmailAddress cc in destinations.CcList)
				{
					Message.CC.Add(ToMailAddress(cc));
				}
				foreach (EmailAddress bcc in destinations.BccList)
				{
					Message.Bcc.Add(ToMailAddress(bcc));
				}

				Message.SubjectEncoding = subjectEncoding;
				Message.Subject = xemsg.Subject ?? string.Empty;
				Message.BodyEncoding = bodyEncoding;
				Message.Body = strBody ?? string.Empty;
				Message.IsBodyHtml = bIsHtml;

				// Only the highest priority goes out with high importance.
				Message.Priority = xemsg.GetMessagePriority(sendWithHighPriority) == Evtaria.Xml.XMLMessagePriorities.MessagePriority.High
					? MailPriority.High : MailPriority.Normal;
				if (xemsg.DeliveryNotification)
				{
					Message.DeliveryNotificationOptions = DeliveryNotificationOptions.OnSuccess | DeliveryNotificationOptions.OnFailure;
				}

				if (listAttachments != null)
				{
					foreach (XMLExtendedMessageAttachment attachment in listAttachments)
					{
						logger.LogDebug("Attachment: {0}", attachment.FilePath);
						Message.Attachments.AddAttachment(attachment);
					}
				}
				if (!string.IsNullOrEmpty(strInvalidAttachments))
				{
					logger.LogWarn("Attachments not sent: {0}", strInvalidAttachments);
					Message.Attachments.AddAttachment("Text.txt", strInvalidAttachments, bodyEncoding);
				}
			}
			catch
			{
				Message.Dispose();
				throw;
			}
		}

		private static MailAddress ToMailAddress(EmailAddress address)
		{
			return string.IsNullOrEmpty(address.DisplayName) ? new MailAddress(address.Address) : new MailAddress(address.Address, address.DisplayName);
		}

		public void Dispose()
		{
			Message.Dispose();
		}
	}
}
