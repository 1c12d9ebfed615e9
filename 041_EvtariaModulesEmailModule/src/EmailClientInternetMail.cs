using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.EmailModule.Clients;
using Evtaria.Modules.EmailModule.Common;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The internet mail client: sends over SMTP (through a relay or straight to each recipient
	/// domain) and receives over POP3 or IMAP, handing each new mail on to the server.
	/// </summary>
	public class EmailClientInternetMail : EmailClient
	{
		private InternetMailClientSMTP m_clientSending;
		private InternetMailClient m_clientReceiving;

		#region Configuration

		[ConfigurationParam]
		public string InternetMailAddress { get; set; }

		[ConfigurationParam]
		public string InternetMailUserName { get; set; }

		[ConfigurationParam(Encrypt = true)]
		public string InternetMailPassword { get; set; }

		/// <summary>
		/// Milliseconds to wait for each answer of a server; 0 or less keeps the socket's default.
		/// </summary>
		[ConfigurationParam]
		public int ServerResponseTimeout { get; set; }

		[ConfigurationParam]
		public InternetSendTypes SmtpSendingType { get; set; }

		/// <summary>
		/// The relay server, "host" or "host:port".
		/// </summary>
		[ConfigurationParam]
		public string SmtpServer { get; set; }

		[ConfigurationParam]
		public bool SmtpUseSSL { get; set; }

		[ConfigurationParam]
		public bool SmtpAuthenticationRequired { get; set; }

		/// <summary>
		/// The domain added to a recipient without one.
		/// </summary>
		[ConfigurationParam]
		public string SmtpDefRcptDomain { get; set; }

		[ConfigurationParam]
		public string SmtpDefaultBodyEncoding { get; set; }

		[ConfigurationParam]
		public string SmtpDefaultSubjectEncoding { get; set; }

		[ConfigurationParam]
		public int SmtpNumResendAttempts { get; set; }

		/// <summary>
		/// Seconds between two attempts to send a message.
		/// </summary>
		[ConfigurationParam]
		public int SmtpResendInterval { get; set; }

		[ConfigurationParam]
		public SendWithHighPriority SmtpSendMailWithHighPriority { get; set; }

		[ConfigurationParam]
		public MailProtocols InternetMailReceivingProtocol { get; set; }

		/// <summary>
		/// The POP3 or IMAP server, "host" or "host:port".
		/// </summary>
		[ConfigurationParam]
		public string InternetMailReceivingServer { get; set; }

		[ConfigurationParam]
		public bool InternetMailReceivingUseSSL { get; set; }

		[ConfigurationParam]
		public bool InternetMailReceivingDeleteFromServer { get; set; }

		[ConfigurationParam]
		public bool InternetMailReceivingIncludeAttachments { get; set; }

		[ConfigurationParam]
		public bool InternetMailReceivingUseHTMLContent { get; set; }

		/// <summary>
		/// Minutes between two readings of the POP3 mailbox.
		/// </summary>
		[ConfigurationParam]
		public int POP3Interval { get; set; }

		/// <summary>
		/// Minutes between two readings of the IMAP folder where the server has no IDLE.
		/// </summary>
		[ConfigurationParam]
		public int IMAPInterval { get; set; }

		[ConfigurationParam]
		public string IMAPFolder { get; set; }

		#endregion

		/// <summary>
		/// Formats the text of outgoing mails; none here, so the text goes out as it is.
		/// </summary>
		public MailTextFormatter MailTextFormatter { get; private set; }

		public override MessageProcessingType MessageProcessingType
		{
			get
			{
				MessageProcessingType type = MessageProcessingType.None;
				if (SmtpSendingType != InternetSendTypes.Off)
				{
					type |= MessageProcessingType.Sending;
				}
				if (InternetMailReceivingProtocol == MailProtocols.POP3 || InternetMailReceivingProtocol == MailProtocols.IMAP)
				{
					type |= MessageProcessingType.Receiving;
				}
				return type;
			}
		}

		protected override void InitializeClient()
		{
			if (SmtpSendingType != InternetSendTypes.Off)
			{
				m_clientSending = new InternetMailClientSMTP(this);
				m_clientSending.InitializeClient();
			}
			switch (InternetMailReceivingProtocol)
			{
				case MailProtocols.POP3:
					m_clientReceiving = new InternetMailClientPOP3(this);
					break;
				case MailProtocols.IMAP:
					m_clientReceiving = new InternetMailClientIMAP(this);
					break;
			}
			if (m_clientReceiving != null)
			{
				m_clientReceiving.InitializeClient();
			}
			if (m_clientSending == null && m_clientReceiving == null)
			{
				SetStatus(ServiceStatuses.SendingAndReceivingOff);
			}
		}

		protected override void UninitializeClient()
		{
			if (m_clientReceiving != null)
			{
				m_clientReceiving.UninitializeClient();
				m_clientReceiving = null;
			}
			if (m_clientSending != null)
			{
				m_clientSending.UninitializeClient();
				m_clientSending = null;
			}
		}

		protected override void TestClientConnection()
		{
			m_clientSending?.TestClientConnection();
			m_clientReceiving?.TestClientConnection();
		}

		protected override SendStatus HandleSendMessage(CXMLMessage xmlMessage)
		{
			InternetMailClientSMTP clientSending = m_clientSending;
			if (clientSending == null)
			{
				return new SendStatus(SendStatus.SendStatusTypes.ConnectionShuttingDown, "failed", StringTable.SEND_ERR_UNINITIALIZING);
			}
			return clientSending.HandleSendMessage(xmlMessage);
		}

		/// <summary>
		/// Hands a received mail on to the server as an inbound message; its HTML text and, where
		/// wanted, its attachments go with it as files of the attachment folder.
		/// </summary>
		public void ProcessIncomingEmail(MailMessage mail, MailInfo mailInfo, bool bIncludeAttachments, Attachment attachmentHtmlBody)
		{
			string strFrom = mail.From == null ? string.Empty : mail.From.Address;
			string strTo = string.Join(";", mail.To.Select(a => a.Address).Where(a => !string.IsNullOrEmpty(a)));

			List<Attachment> listParts = new List<Attachment>();
			if (attachmentHtmlBody != null)
			{
				listParts.Add(attachmentHtmlBody);
			}
			if (bIncludeAttachments)
			{
				listParts.AddRange(mail.Attachments);
			}

			List<XmlAttachment> attachments = new List<XmlAttachment>();
			string strSubFolderPath = null;
			string strSubFolderRelPath = null;
			foreach (Attachment part in listParts)
			{
				if (strSubFolderPath == null)
				{
					strSubFolderPath = ClientContext.CreateNewAttachmentsSubFolder(out strSubFolderRelPath);
				}
				string strFileName = string.IsNullOrEmpty(part.Name) ? Guid.NewGuid().ToString() : part.Name;
				byte[] content;
				using (MemoryStream ms = new MemoryStream())
				{
					part.ContentStream.Position = 0;
					part.ContentStream.CopyTo(ms);
					content = ms.ToArray();
				}
				string strFileValue;
				ClientContext.SaveAttachment(strSubFolderPath, strFileName, content, strSubFolderRelPath, out strFileValue);
				attachments.Add(new XmlAttachment
				{
					Name = strFileName,
					ContentID = part.ContentId,
					Flags = part == attachmentHtmlBody ? XmlAttachment.XmlAttachmentFlags.IsMessageBody : XmlAttachment.XmlAttachmentFlags.None,
					Format = XmlAttachment.XmlAttachmentFormats.Path,
					MimeType = part.ContentType == null ? null : part.ContentType.MediaType,
					Value = strFileValue
				});
			}

			XMLExtendedMessage xmlMessage = XMLExtendedMessage.CreateInboundMessage(ClientContext.ServiceFrom, strFrom, strTo, mail.Subject, mail.Body, attachments);
			xmlMessage.XMLMessage.PutNode("mm_message/mm_header/@service_from_guid", ClientContext.ServiceID.ToString());
			Logger.LogDebugFormat("Email read: UID {0}, from {1}, subject {2}", mailInfo.UID, strFrom, mail.Subject);
			ClientContext.SendMessage(xmlMessage.XMLMessage);
			UpdateServerResponse();
		}
	}
}
