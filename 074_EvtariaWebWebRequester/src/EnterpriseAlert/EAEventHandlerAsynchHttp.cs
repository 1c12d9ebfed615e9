/*
 * Sends an event as an HTTP request without blocking. The subclass builds the request and maps the
 * response to a result, while a params object carries the event, request and caller's handler
 * through BeginGetResponse to the completion callback. A thread-pool wait aborts the request once
 * RequestTimeout elapses. The handler is called only when a response is obtained; on the logged
 * failure paths it is skipped, so a blocking HandleEvent caller ends with its own
 * TimeoutException.
 */
using System;
using System.Net;
using System.Threading;
using Evtaria.Common.Logging;

namespace Evtaria.Web.WebRequester.EnterpriseAlert
{
	public abstract class EAEventHandlerAsynchHttp : EAEventHandlerAsynch
	{
		public override void HandleEventAsynch(EAEvent eventToHandle, HandleEAEventHandlerResult resultHandler)
		{			
			WebRequest webRequest = this.CreateWebRequest(eventToHandle);
			// A RequestTimeout of 30 seconds gives 30000 ms, and the same value drives the abort
			// wait below.
			webRequest.Timeout = (int) Properties.RequestTimeout.TotalMilliseconds;

			EAEventHandlerAsynchParams eaEventHandlerAsynchParams = new EAEventHandlerAsynchParams(eventToHandle, webRequest, resultHandler);
			IAsyncResult asyncResult = webRequest.BeginGetResponse(new AsyncCallback(this.AsynchCallbackResponseHandler), eaEventHandlerAsynchParams);
			// The asynchronous path ignores Timeout, so abort the request once it elapses.
			ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, delegate(object state, bool timedOut)
			{
				// With executeOnlyOnce set this runs once, either after completion with timedOut
				// false, when nothing is done, or after the timeout.
				if (timedOut)
					((WebRequest) state).Abort();
			}, webRequest, webRequest.Timeout, true);
		}


		public void AsynchCallbackResponseHandler(IAsyncResult asyncResult) 
		{
			EAEventHandlerAsynchParams eaEventHandlerAsynchParams = null;
		
			if (asyncResult.AsyncState != null && (asyncResult.AsyncState is EAEventHandlerAsynchParams))
				eaEventHandlerAsynchParams = asyncResult.AsyncState as EAEventHandlerAsynchParams;
		
			if (eaEventHandlerAsynchParams == null)
			{
				Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Invalid response received. Result object is null.");
				return;
			}
		
			if (eaEventHandlerAsynchParams.RequestObject == null || !(eaEventHandlerAsynchParams.RequestObject is WebRequest))
			{
				Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Invalid response received. Request object is null.");
				return;
			}

			// End the Asynchronous response  
			WebResponse webResponse;
			try
			{
				webResponse = (eaEventHandlerAsynchParams.RequestObject as WebRequest).EndGetResponse(asyncResult);
			}
			catch (WebException webException)
			{
				// An HTTP error status still carries a response; a network failure carries none.
				webResponse = webException.Response;
				// An aborted request also lands here, since it carries no response.
				if (webResponse == null)
				{
					Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", webException.Message);
					return;
				}
			}
			
			// Handle response
			EAEventHandlerResult eaEventHandlerResult = HandleWebResponse(eaEventHandlerAsynchParams.EAEvent, webResponse);
	
			// Forward response to initial request
			eaEventHandlerAsynchParams.HandleEAEventHandlerResult(eaEventHandlerResult);
		}


		protected abstract WebRequest CreateWebRequest(EAEvent eventToHandle);


		protected abstract EAEventHandlerResult HandleWebResponse(EAEvent eventToHandle, WebResponse webResponse);
	}
}
