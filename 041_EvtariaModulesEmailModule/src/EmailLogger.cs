using Evtaria.Common.Logging;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The client's log, as the parts that assemble a mail write to it.
	/// </summary>
	public class EmailLogger
	{
		private readonly CTraceLogger m_logger;

		public EmailLogger(CTraceLogger logger)
		{
			m_logger = logger;
		}

		public void LogDebug(string strFormat, params object[] args)
		{
			m_logger?.LogDebugFormat(strFormat, args);
		}

		public void LogWarn(string strFormat, params object[] args)
		{
			m_logger?.LogWarnFormat(strFormat, args);
		}
	}
}
