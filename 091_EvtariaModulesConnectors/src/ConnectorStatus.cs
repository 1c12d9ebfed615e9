using System;

namespace Evtaria.Modules.Connectors
{
	/// <summary>
	/// Describes the state of the <see cref="IConnector"/>.
	/// </summary>
	/// <remarks>
	/// Thread-safe.
	/// </remarks>
	public class ConnectorStatus
	{
		/// <summary>
		/// Backing field for ErrorCode. Zero means no code was given; the getter turns it into -1
		/// for Error status.
		/// </summary>
		private int m_nErrorCode;

		/// <summary>
		/// Gets the status code.
		/// </summary>
		public ConnectorStatusCodes StatusCode { get; private set; }

		/// <summary>
		/// Gets the message string table key.
		/// </summary>
		/// <remarks>
		/// Key into <see cref="ResourceManager"/> specified in <see cref="IConnector.Definition"/> or null.
		/// </remarks>
		public string MessageStringTableKey { get; private set; }

		/// <summary>
		/// Gets the parameters used to format the string of <see cref="MessageStringTableKey"/> using <see cref="string.Format"/>.
		/// </summary>
		public object[] MessageFormatParameters { get; private set; }

		/// <summary>
		/// Gets the last exception encountered or null.
		/// </summary>
		public Exception LastException { get; private set; }

		/// <summary>
		/// Gets the timestamp of this instance's creation.
		/// </summary>
		public DateTime Timestamp { get; private set; }

		/// <summary>
		/// Gets the error code as returned (by a device for example).
		/// </summary>
		/// <remarks>
		/// If the error code is not given (set explicitly), it will default to <c>-1</c> when <see cref="StatusCode"/>
		/// is <see cref="ConnectorStatusCodes.Error"/>.
		/// </remarks>
		public int ErrorCode
		{
			get
			{
				// A zero code on an Error status reads as -1, so callers can tell an error with no
				// device code from success. A nonzero code, or any other status, is returned
				// unchanged.
				if ((m_nErrorCode == 0) && (StatusCode == ConnectorStatusCodes.Error))
				{
					// The getter writes -1 back to the field, so later reads skip the check. Since
					// StatusCode is only set in the constructor, this never changes the result.
					m_nErrorCode = -1;
				}

				return m_nErrorCode;
			}

			private set
			{
				m_nErrorCode = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectorStatus"/> class.
		/// </summary>
		/// <param name="statusCode">The status code.</param>
		/// <param name="messageStringTableKey">Key into <see cref="ResourceManager"/> specified in <see cref="IConnector.Definition"/> or null.</param>
		/// <param name="formatParameters">Parameters used to format the string of <paramref name="messageStringTableKey"/> using <see cref="string.Format"/>.</param>
		public ConnectorStatus(ConnectorStatusCodes statusCode, string messageStringTableKey = null, params object[] formatParameters)
			: this(statusCode, null, messageStringTableKey, formatParameters)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectorStatus"/> class.
		/// </summary>
		/// <param name="statusCode">The status code.</param>
		/// <param name="ex">An <see cref="Exception"/> causing this status (if any).</param>
		/// <param name="strMessageStringTableKey">Key into <see cref="ResourceManager"/> specified in <see cref="IConnector.Definition"/> or null.</param>
		/// <param name="formatParameters">Parameters used to format the string of <paramref name="strMessageStringTableKey"/> using <see cref="string.Format"/>.</param>
		public ConnectorStatus(ConnectorStatusCodes statusCode, Exception ex, string strMessageStringTableKey = null, params object[] formatParameters)
		{
			StatusCode = statusCode;
			MessageStringTableKey = strMessageStringTableKey;
			// With the params form, omitting format parameters gives an empty array, not null.
			// Passing null explicitly still stores null.
			MessageFormatParameters = formatParameters;
			LastException = ex;

			// UTC time of creation, not of the event itself, so compare it only with other UTC
			// values.
			Timestamp = DateTime.UtcNow;
		}
	}
}
