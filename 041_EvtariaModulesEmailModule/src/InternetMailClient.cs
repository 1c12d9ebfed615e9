using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// One protocol of the internet mail client (SMTP, POP3 or IMAP), working with its settings,
	/// log, service and mailbox.
	/// </summary>
	public abstract class InternetMailClient
	{
		protected InternetMailClient(EmailClientInternetMail mailClient)
		{
			MailClient = mailClient;
		}

		public EmailClientInternetMail MailClient { get; private set; }

		public EmailClientContext ClientContext
		{
			get { return MailClient.ClientContext; }
		}

		public CTraceLogger Logger
		{
			get { return MailClient.Logger; }
		}

		public ClientMailBox ClientMailBox
		{
			get { return MailClient.ClientMailBox; }
		}

		public abstract void InitializeClient();
		public abstract void UninitializeClient();
		public abstract void TestClientConnection();

		/// <summary>
		/// The send status of the message, or null where the protocol sends nothing.
		/// </summary>
		public abstract SendStatus HandleSendMessage(CXMLMessage xmlMessage);
	}
}
