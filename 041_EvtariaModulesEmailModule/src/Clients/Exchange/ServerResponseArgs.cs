/*
 * Describes the outcome of one fetch from Exchange: OK, or SubscriptionFailure together with the
 * exception that caused it. The single-argument constructor leaves Exception null.
 */
using System;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	/// <exclude/>
	#region class ServerResponseArgs

	public class ServerResponseArgs : EventArgs
	{
		#region ** enums **

		public enum ResponseTypes
		{
			OK = 0,
			SubscriptionFailure = 1,
		}
		#endregion

		#region ** properties **

		public ResponseTypes ResponseType { get; set; }
		public Exception Exception { get; set; }

		#endregion

		#region ** constructor **

		public ServerResponseArgs(ResponseTypes responseType)
		{
			ResponseType = responseType;
		}
		public ServerResponseArgs(ResponseTypes responseType, Exception ex)
		{
			ResponseType = responseType;
			Exception = ex;
		}

		#endregion
	}

	#endregion
}
