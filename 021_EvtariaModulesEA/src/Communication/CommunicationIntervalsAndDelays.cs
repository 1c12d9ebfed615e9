namespace Evtaria.Modules.EA.Communication
{
	/// <summary>
	/// Holds the timing configuration for the generic peer communication module framework.
	/// </summary>
	public class CommunicationIntervalsAndDelays
	{
		/// <summary>
		/// [ConfigurationParam]<br/>
		/// The interval of time, in milliseconds, between two consecutive connection health checks.<br/>
		/// If an exception occurs during the health check, the regular <see cref="ConnectionHealthCheckInterval"/> is overriden by <see cref="ConnectionAccessIntervalAfterError"/>.<br/>
		/// If the connection is dead, communication module shuts itself down.<br/>
		/// Default: 5 minutes.
		/// </summary>
		[ConfigurationParam]
		public int ConnectionHealthCheckInterval
		{
			// In milliseconds, and no range check is made on set.
			get { return m_nConnectionHealthCheckInterval; }
			set { m_nConnectionHealthCheckInterval = value; }
		}
		/// <summary>
		/// The interval of time, in milliseconds, until the next connection health check, after an exception occurs during the previous health check activity.<br/>
		/// If an exception occurs during the health check, the regular <see cref="ConnectionHealthCheckInterval"/> is overriden by <see cref="ConnectionAccessIntervalAfterError"/>.<br/>
		/// If the connection is dead, communication module shuts itself down.<br/>
		/// Default: 25 seconds.
		/// </summary>
		public int ConnectionAccessIntervalAfterError
		{
			get { return m_nConnectionAccessIntervalAfterError; }
			set { m_nConnectionAccessIntervalAfterError = value; }
		}

		/// <summary>
		/// The interval of time, in milliseconds, between two consecutive asynch operations status checks.<br/>
		/// Default: 1 second.
		/// </summary>
		public int AsynchOperationCheckInterval { get { return 1 * 1000; } }
		/// <summary>
		/// Call to <see cref="IChannel.Shutdown"/> and <see cref="IChannel.Startup"/> are normally made in sequence.
		/// That means that in case of a shutdown being made by <see cref="IChannel.Shutdown"/>, <see cref="IChannel.Startup"/> is called immediately afterwards.
		/// If <see cref="IChannel.Shutdown"/> was not successful, <see cref="ReInitializeDelay"/> is the delay until subsequent other calls to <see cref="IChannel.Startup"/> are issued again.
		/// Default: 3 seconds
		/// </summary>
		public int ReInitializeDelay { get { return 3 * 1000; } }
		/// <summary>
		/// At initialization, a first attempt will already be made to determine if the source is available.
		/// If that attempt fails, this parameter specifies how long to wait before the next attempt.
		/// After that second attempt, the regular connection state checking interval is used to check availability of the source.
		/// Default: 3 seconds.
		/// </summary>
		public int SourceStartupInitializationInterval { get { return 3 * 1000; } }
		/// <summary>
		/// Asynchronous operations time out after that amount of time and will be cancelled upon the time is reached.
		/// Default: 30 seconds
		/// </summary>
		public int AsynchUninitializationTimeout { get { return 30 * 1000; } }

		/// <summary>
		/// Default: 25 seconds.
		/// </summary>
		private int m_nConnectionAccessIntervalAfterError = 25 * 1000;


		/// <summary>
		/// Default: 5 minutes.
		/// </summary>
		private int m_nConnectionHealthCheckInterval = 300 * 1000;
	}
}
