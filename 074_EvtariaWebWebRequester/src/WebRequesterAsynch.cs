using System;
using System.Threading;

using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.Messaging.Attachments;

namespace Evtaria.Web.WebRequester
{
	public delegate void ResponseHandler(CXMLMessage xmlMessage);



	/// <summary>
	/// Adds a callback-based call next to the blocking RequestService inherited from IWebRequester.
	/// </summary>
	public interface IWebRequesterAsynch : IWebRequester, IWebRequesterBase
	{		
		void RequestServiceAsynch(CXMLMessage xmlMessage, ResponseHandler responseHandler);
	}
	

	/// <summary>
	/// Carries the original message, the request object and the callback through the asynchronous
	/// call as its state object.
	/// </summary>
	public class WebRequesterAsynchParams
	{
		private CXMLMessage m_XMLMessage;
		private ResponseHandler	m_ResponseHandler;
		private object m_objRequestObject;

		public WebRequesterAsynchParams(CXMLMessage xmlMessage, object objRequestObject, ResponseHandler responseHandler)
		{
			m_XMLMessage = xmlMessage;
			m_ResponseHandler = responseHandler;	
			m_objRequestObject = objRequestObject;
		}

		public CXMLMessage XMLMessage
		{
			get {return m_XMLMessage;}
		}

		public ResponseHandler ResponseHandler
		{
			get {return m_ResponseHandler;}
		}

		public object RequestObject
		{
			get {return m_objRequestObject;}
		}
	}



	/// <summary>
	/// Turns the asynchronous call into a blocking one by waiting on an event that the call's own
	/// handler sets.
	/// </summary>
	public abstract class WebRequesterAsynch:WebRequester, IWebRequesterAsynch
	{
		/// <summary>
		/// Each call gets its own event and result, so overlapping calls on the same instance
		/// receive only their own reply.
		/// </summary>
		public override CXMLMessage RequestService(CXMLMessage xmlMessage)
		{
			// Each call waits on its own event, so a late reply to an earlier call that had already
			// timed out cannot satisfy this one.
			ManualResetEvent eventResponseReceived = new ManualResetEvent(false);
			CXMLMessage xmlResponse = null;
			RequestServiceAsynch(xmlMessage, delegate(CXMLMessage reply)
			{
				xmlResponse = reply;
				eventResponseReceived.Set();
			});
			// Returns false after RequestTimeout with no reply; a zero timeout returns at once
			// unless the reply was already set.
			if (eventResponseReceived.WaitOne(Properties.RequestTimeout, false))
				return xmlResponse;

			throw new System.TimeoutException("Service has not responsed in time");
		}


		public abstract void RequestServiceAsynch(CXMLMessage xmlMessage, ResponseHandler responseHandler);
	}
}
