using System;

namespace Evtaria.Modules.EA.Communication
{
	/// <summary>
	/// Holds generic peer communication asynchronous execution settings.
	/// </summary>
	public class CommunicationServiceSettings
	{
		/// <summary>
		/// Indicates that an asynchronous initialization is used to initialize the service.<br/>
		/// If this is not the case, the service is probably not able to answer
		/// to ControlManager messages.
		/// </summary>
		public Boolean AsynchInitialization { get; set; }
		/// <summary>
		/// Indicates that an asynchronous initialization is
		/// used to unitialize the service.
		/// </summary>
		public Boolean AsynchUninitialization { get; set; }
		/// <summary>
		/// Indicates that an asynchronous initialization is used
		/// to check if the connection to the peer is still established.
		/// </summary>
		public Boolean AsynchConnectionCheck { get; set; }
		/// <summary>
		/// Defines the timeout in milliseconds used to execute
		/// an asynchronous operation.
		/// </summary>
		public Int32 AsynchOperationTimeout { get { return m_nAsynchOperationTimeout; } set { m_nAsynchOperationTimeout = value; } }
		/// <summary>
		/// Indicates that the connection to the peer is check in an periodic interval.
		/// </summary>
		public Boolean ConnectionCheckDisabled { get; set; }
		/// <summary>
		/// 30000 ms, which is 30 seconds, is used until a value is set.
		/// </summary>
		private Int32 m_nAsynchOperationTimeout = 30000;
	}
}
