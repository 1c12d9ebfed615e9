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
	/// Blocking HandleEvent built on HandleEventAsynch, with its own result and event per
	/// call.
	/// </summary>
	public abstract class EAEventHandlerAsynch : EAEventHandler, IEAEventHandlerAsynch
	{
		public override EAEventHandlerResult HandleEvent(EAEvent eventToHandle)
		{
			// Each call waits on its own event, so a late reply to an earlier call that had already timed out is not taken for this one.
			EAEventHandlerResult callResult = default(EAEventHandlerResult);
			ManualResetEvent callResponseReceived = new ManualResetEvent(false);
			HandleEventAsynch(eventToHandle, new HandleEAEventHandlerResult(delegate(EAEventHandlerResult r) { callResult = r; callResponseReceived.Set(); }));
			// After RequestTimeout without a result, the call throws TimeoutException.
			if (callResponseReceived.WaitOne(Properties.RequestTimeout, false))
				return callResult;

			throw new System.TimeoutException("Service has not responsed in time");
		}


		public abstract void HandleEventAsynch(EAEvent eventToHandle, HandleEAEventHandlerResult resultHandler);
	}
}
