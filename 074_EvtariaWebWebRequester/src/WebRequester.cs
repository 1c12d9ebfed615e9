/*
 * Declares the shared settings object and the contract for sending an XML message and getting one
 * back. The abstract base supplies only a property holding those settings.
 */
using System;
using Evtaria.Common.Logging;
using Evtaria.Xml;
using Evtaria.Messaging.Attachments;

namespace Evtaria.Web.WebRequester
{
	public interface IWebRequesterBase
	{
		WebRequesterProperties Properties
		{
			get;
			set;
		}
	}



	public class WebRequesterProperties
	{
		/// <summary>
		/// Gets and sets the name.
		/// </summary>
		public String									Name;
																	
		public String									TargetURI;

		public CTraceLogger							Logger;

		/// <summary>
		/// The HTTP requesters convert this to whole milliseconds for WebRequest.Timeout.
		/// </summary>
		public System.TimeSpan						RequestTimeout;

		public AttachmentHelper						AttachmentHelper = null;

		public int									ResendAttempts;
	}

	public interface IWebRequester : IWebRequesterBase
	{		
		CXMLMessage RequestService(CXMLMessage xmlMessage);
	}


	public abstract class WebRequester:IWebRequester
	{
		/// <summary>
		/// A default instance means Properties is not null unless a caller assigns null.
		/// </summary>
		private WebRequesterProperties m_Properties = new WebRequesterProperties();

		public abstract CXMLMessage RequestService(CXMLMessage xmlMessage);


		public WebRequesterProperties Properties
		{		
			get {return m_Properties;}
			set {m_Properties = value;}
		}
	}
}
