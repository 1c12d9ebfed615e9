/*
 * Sends an XML message over HTTP without blocking. The begin call carries the message, request and
 * caller's handler to the completion callback, and the subclass turns the response into the reply
 * passed to that handler. A thread-pool wait aborts the request when RequestTimeout passes. On
 * each logged failure the handler is not called, so a blocking RequestService caller ends with its
 * own TimeoutException.
 */
using System;
using System.Threading;
using System.Net;

using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.Messaging.Attachments;

namespace Evtaria.Web.WebRequester
{
	public abstract class WebRequesterAsynchHttp : WebRequesterAsynch
	{
		public override void RequestServiceAsynch(CXMLMessage xmlMessage, ResponseHandler responseHandler)
		{			
			WebRequest webRequest = this.CreateWebRequest(xmlMessage);
			webRequest.Timeout = (int) Properties.RequestTimeout.TotalMilliseconds;
		
			WebRequesterAsynchParams webRequesterAsynchParams = new WebRequesterAsynchParams(xmlMessage, webRequest, responseHandler);
			IAsyncResult asyncResult = webRequest.BeginGetResponse(new AsyncCallback(this.AsynchCallbackResponseHandler), webRequesterAsynchParams);
			// Waits once on completion for webRequest.Timeout ms, for example 30000 for 30
			// seconds, and passes the request as state so it can be aborted.
			ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), webRequest, webRequest.Timeout, true);
		}


		private static void TimeoutCallback(object state, bool timedOut)
		{
			// With timedOut false the request has completed and is left alone.
			if (timedOut && state is WebRequest)
				(state as WebRequest).Abort();
		}


		public void AsynchCallbackResponseHandler(IAsyncResult asyncResult) 
		{
			WebRequesterAsynchParams webRequesterAsynchParams = null;
		
			if (asyncResult.AsyncState != null && (asyncResult.AsyncState is WebRequesterAsynchParams))
				webRequesterAsynchParams = asyncResult.AsyncState as WebRequesterAsynchParams;
		
			if (webRequesterAsynchParams == null)
			{
				Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Invalid response received. Result object is null.");
				return;
			}
		
			if (webRequesterAsynchParams.RequestObject == null || !(webRequesterAsynchParams.RequestObject is WebRequest))
			{
				Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Invalid response received. Request object is null.");
				return;
			}

			// End the Asynchronous response  
			WebResponse webResponse = null;
			try
			{
				webResponse = (webRequesterAsynchParams.RequestObject as WebRequest).EndGetResponse(asyncResult);
			}
			catch (WebException ex)
			{
				// An HTTP error status still yields a response for HandleWebResponse, while a
				// network failure or an aborted request has none and is only logged.
				webResponse = ex.Response;
				if (webResponse == null)
				{
					Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Request failed: " + ex.Message);
					return;
				}
			}
			catch (Exception ex)
			{
				// Other failures from EndGetResponse are logged rather than rethrown, because this
				// runs on a callback thread.
				Properties.Logger.LogError(this, "AsynchCallbackResponseHandler", "", "Request failed: " + ex.Message);
				return;
			}
			
			// Handle response
			CXMLMessage xmlResponse = HandleWebResponse(webRequesterAsynchParams.XMLMessage, webResponse);
	
			// Forward response to initial request
			webRequesterAsynchParams.ResponseHandler(xmlResponse);
		}


		protected abstract WebRequest CreateWebRequest(CXMLMessage xmlMessage);


		protected abstract CXMLMessage HandleWebResponse(CXMLMessage xmlMessage, WebResponse webResponse);
	}
}
