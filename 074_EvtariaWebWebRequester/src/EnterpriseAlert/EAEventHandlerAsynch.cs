using System;
using System.Threading;
using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequester.EnterpriseAlert
{
	[System.Serializable]
	public delegate void HandleEAEventHandlerResult(EAEventHandlerResult result);

	public interface IEAEventHandlerAsynch : IWebRequesterBase
	{		
		void HandleEventAsynch(EAEvent eventToHandle, HandleEAEventHandlerResult resultHandler);
	}



	/// <summary>
	/// Blocking HandleEvent built on HandleEventAsynch, with one result field and event per
	/// instance.
	/// </summary>
	public abstract class EAEventHandlerAsynch : EAEventHandler, IEAEventHandlerAsynch
	{
		private EAEventHandlerResult m_EAEventHandlerResult;
		private ManualResetEvent m_eventResponseReceived = new System.Threading.ManualResetEvent(false);

		public override EAEventHandlerResult HandleEvent(EAEvent eventToHandle)
		{
			// Clears a signal left by a late reply to an earlier call that had already timed out.
			m_eventResponseReceived.Reset();
			HandleEventAsynch(eventToHandle, new HandleEAEventHandlerResult(this.ResponseHandler));
			// After RequestTimeout without a result, the call throws TimeoutException.
			if (m_eventResponseReceived.WaitOne(Properties.RequestTimeout, false))
				return m_EAEventHandlerResult;

			throw new System.TimeoutException("Service has not responsed in time");
		}

		private void ResponseHandler(EAEventHandlerResult eaEventHandlerResult)
		{
			// Stored before Set so the woken caller sees this result.
			m_EAEventHandlerResult = eaEventHandlerResult;
			m_eventResponseReceived.Set();
		}


		public abstract void HandleEventAsynch(EAEvent eventToHandle, HandleEAEventHandlerResult resultHandler);
	}
}
