/*
 * Holds the interval and delay values used by connectors. The three properties marked with
 * ConfigurationParam are the configurable ones, ThirdPartyAccessIntervalAfterError can be set only
 * in code, and the two re-initialization values are fixed at 3000.
 */
using Evtaria.Common.ModuleSettings;

namespace Evtaria.Modules.EA
{
	public class ConnectorIntervalsAndDelays
	{
		[ConfigurationParam]
		public int CoherenceMessagesInterval
		{
			get { return m_nCoherenceMessagesInterval; }
			set { m_nCoherenceMessagesInterval = value; }
		}

		[ConfigurationParam]
		public int ThirdPartyPollingInterval
		{
			get { return m_nThirdPartyPollingInterval; }
			set { m_nThirdPartyPollingInterval = value; }
		}

		[ConfigurationParam]
		public int ThirdPartyConnectivityCheckInterval
		{
			get { return m_nThirdPartyConnectivityCheckInterval; }
			set { m_nThirdPartyConnectivityCheckInterval = value; }
		}

		public int ThirdPartyAccessIntervalAfterError
		{
			get { return m_nThirdPartyAccessIntervalAfterError; }
			set { m_nThirdPartyAccessIntervalAfterError = value; }
		}

		public int ReInitializeDelay
		{
			get { return 3000; }
		}

		public int SourceStartupInitializationInterval
		{
			get { return 3000; }
		}

		/// <summary>
		/// These defaults apply until a setter or the configuration replaces them.
		/// </summary>
		private int m_nCoherenceMessagesInterval = 400;

		private int m_nThirdPartyAccessIntervalAfterError = 25000;
		private int m_nThirdPartyConnectivityCheckInterval = 300000;
		private int m_nThirdPartyPollingInterval = 5000;
	}
}
