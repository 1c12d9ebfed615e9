using System;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// Result of one send attempt: a category plus SMTP code and text, and the exception when one
	/// occurred.
	/// </summary>
	public class SendStatus
	{
		public enum SendStatusTypes
		{
			OK,					// sent successfully
			Connect,			// error connecting to server
			Authenticate,		// error authenticating
			NoRecipients,		// no recipients
			RecipientError,		// could not send to recipients
			AttachmentError,	// error attaching files
			GeneralServerError,	// server reports a general error
			UnexpectedError,	// an unknown or unexpected event occured
			ConnectionShuttingDown,	// connection is shutting down
		}

		public SendStatusTypes SendStatusType { get; set; }

		/// <summary>
		/// SMTP status code of email sent, 0 if not set
		/// </summary>
		public int StatusCode { get; set; }

		/// <summary>
		/// status description of email sent, default to SMTP status codes
		/// </summary>
		public string MessageStatus { get; set; }

		/// <summary>
		/// SMTP reason of email sent, .NET exception text in case of error
		/// </summary>
		public string MessageStatusDescription { get; set; }

		public Exception ReportedException { get; set; }

		/// <summary>
		/// Leaves StatusCode at 0 and ReportedException null, matching the "not set" meaning
		/// documented below.
		/// </summary>
		public SendStatus(SendStatusTypes sendStatusType, string strStatus, string strStatusDescription)
			: this(sendStatusType, strStatus, strStatusDescription, 0, null)
		{
		}

		public SendStatus(SendStatusTypes sendStatusType, string strStatus, string strStatusDescription, int iStatusCode, Exception reportedException)
		{
			SendStatusType = sendStatusType;
			MessageStatus = strStatus;
			MessageStatusDescription = strStatusDescription;
			StatusCode = iStatusCode;
			ReportedException = reportedException;
		}
	}
}
