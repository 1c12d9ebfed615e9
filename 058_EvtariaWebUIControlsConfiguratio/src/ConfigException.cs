/*
 * An exception that carries, beside its message, an integer error code, an error category and a
 * message severity, all read-only once it is constructed.
 */
using System;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	public class ConfigException : Exception
	{
		# region Inner Types

		public enum EErrorType
		{
			General,
			ConfigTimeout
		}

		public enum EMessageType
		{
			Info,
			Warn,
			Error,
			None
		}

		#endregion Inner Types

		# region Members

		EErrorType m_errorType;
		EMessageType m_messageType;
		int m_iErrorCode;

		# endregion Members

		# region Properties

		public EErrorType ErrorType
		{ get { return m_errorType; } }

		public EMessageType MessageType
		{ get { return m_messageType; } }

		public int ErrorCode
		{ get { return m_iErrorCode; } }

		# endregion Properties

		# region Ctors

		public ConfigException(string message, int iErrorCode, EErrorType errorType, EMessageType messageType)
			: base(message)
		{
			m_iErrorCode = iErrorCode;
			m_errorType = errorType;
			m_messageType = messageType;
		}

		/// <summary>
		/// Error type and message type keep their zero defaults, General and Info.
		/// </summary>
		public ConfigException(string message, int iErrorCode)
			: base(message)
		{
			m_iErrorCode = iErrorCode;
		}

		/// <summary>
		/// The error code stays 0, so it can't be told apart from an explicitly passed code of 0.
		/// </summary>
		public ConfigException(string message)
			: base(message)
		{
		}

		# endregion Ctors
	}
}
