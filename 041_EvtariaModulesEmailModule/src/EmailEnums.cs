using System;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The client a service uses: the class loaded is EmailClient followed by the value's name
	/// (EmailClientInternetMail, EmailClientExchange).
	/// </summary>
	public enum ConnectionTypes
	{
		InternetMail,
		Exchange
	}

	/// <summary>
	/// How internet mail is sent: not at all, through one relay server, or straight to each
	/// recipient domain's MX host.
	/// </summary>
	public enum InternetSendTypes
	{
		Off,
		SMTPRelay,
		SMTPDirect
	}

	/// <summary>
	/// How internet mail is received; the value is stored with the mailbox.
	/// </summary>
	public enum MailProtocols
	{
		Off = 0,
		POP3 = 1,
		IMAP = 2,
		Exchange = 3
	}

	public enum ImapClientStatus
	{
		Disconnected,
		Connected
	}

	/// <summary>
	/// When a mail goes out with high importance: never, always, or for high priority alerts only.
	/// </summary>
	public enum SendWithHighPriority
	{
		Never,
		Always,
		ForHighPrioritizedAlertsOnly
	}

	/// <summary>
	/// How the text of an outgoing mail is put in HTML: not at all, the received HTML as it is, or
	/// in the HTML template (always, or only for plain text).
	/// </summary>
	public enum HtmlTextModes
	{
		Disabled,
		PassThrough,
		UseTemplateAlways,
		UseTemplateIfPlainText
	}

	/// <summary>
	/// The MX lookups of direct sending (the application setting SmtpDNSResolutionOptions).
	/// </summary>
	[Flags]
	public enum DnsResolutionOptions
	{
		Default = 0,
		UCP = 1,
		DisableCache = 2,
		DisableRecursion = 4
	}

	/// <summary>
	/// What the Exchange client does with a mail once it has handed it on.
	/// </summary>
	public enum AfterMailReceivedActions
	{
		None,
		MarkAsRead,
		Delete,
		MoveToDeletedItems
	}
}
