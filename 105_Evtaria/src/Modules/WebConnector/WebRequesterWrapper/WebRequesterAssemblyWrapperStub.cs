using System;
using System.Collections.Generic;
using System.Reflection;
using Evtaria.Xml;
using Evtaria.Common.Logging;
using Evtaria.Messaging.Attachments;
using Evtaria.Web.WebRequester;

namespace Evtaria.Modules.WebConnector.WebRequesterWrapper
{
	/// <summary>
	/// Stands in this AppDomain for a web requester that a library holds: the library is loaded
	/// into an AppDomain of its own, so that it can be unloaded and replaced, and every call goes
	/// to the wrapper there. Replies of asynch requests come back through HandleResponse.
	/// </summary>
	public class WebRequesterAssemblyWrapperStub : MarshalByRefObject, IWebRequesterAsynch
	{
		private AppDomain m_AppDomain;
		private WebRequesterAssemblyWrapper m_Wrapper;
		private WebRequesterProperties m_Properties;
		private Dictionary<int, ResponseHandler> m_dictResponseHandlers = new Dictionary<int, ResponseHandler>();
		private int m_nLastRequestID = 0;

		/// <summary>
		/// Loads the library at strAssemblyPath into a new AppDomain whose base is the library's
		/// directory, and creates the requester of type strTypeName there.
		/// </summary>
		public WebRequesterAssemblyWrapperStub(string strName, string strAssemblyPath, string strTypeName)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = System.IO.Path.GetDirectoryName(strAssemblyPath);
			m_AppDomain = AppDomain.CreateDomain("WebRequester " + strName, null, setup);
			try
			{
				m_Wrapper = (WebRequesterAssemblyWrapper)m_AppDomain.CreateInstanceFromAndUnwrap(
					typeof(WebRequesterAssemblyWrapper).Assembly.Location, typeof(WebRequesterAssemblyWrapper).FullName);
				m_Wrapper.Load(strAssemblyPath, strTypeName);
			}
			catch
			{
				AppDomain.Unload(m_AppDomain);
				throw;
			}
		}

		public bool AsynchSupported
		{
			get { return m_Wrapper.AsynchSupported; }
		}

		/// <summary>
		/// The settings go over as WebRequesterWrapperProperties; the wrapper makes its own logger
		/// and attachment helper from them.
		/// </summary>
		public WebRequesterProperties Properties
		{
			get { return m_Properties; }
			set
			{
				m_Properties = value;
				WebRequesterWrapperProperties wrapperProperties = new WebRequesterWrapperProperties();
				wrapperProperties.Name = value.Name;
				wrapperProperties.TargetURI = value.TargetURI;
				wrapperProperties.RequestTimeout = value.RequestTimeout;
				wrapperProperties.ResendAttempts = value.ResendAttempts;
				if (value.Logger != null)
				{
					wrapperProperties.LogFilePath = value.Logger.LogFilePath;
					wrapperProperties.LogFormat = value.Logger.LogFormat;
					wrapperProperties.LoggingLevel = (int)value.Logger.LoggingLevel;
				}
				if (value.AttachmentHelper != null)
				{
					wrapperProperties.AttachmentsFolder = value.AttachmentHelper.AttachmentsFolder;
				}
				m_Wrapper.SetProperties(wrapperProperties);
			}
		}

		public CXMLMessage RequestService(CXMLMessage xmlMessage)
		{
			return m_Wrapper.RequestService(xmlMessage);
		}

		public void RequestServiceAsynch(CXMLMessage xmlMessage, ResponseHandler responseHandler)
		{
			int nRequestID;
			lock (m_dictResponseHandlers)
			{
				nRequestID = ++m_nLastRequestID;
				m_dictResponseHandlers.Add(nRequestID, responseHandler);
			}
			m_Wrapper.RequestServiceAsynch(xmlMessage, this, nRequestID);
		}

		/// <summary>
		/// Called from the wrapper's AppDomain with the reply of request nRequestID.
		/// </summary>
		public void HandleResponse(int nRequestID, CXMLMessage xmlResponse)
		{
			ResponseHandler responseHandler;
			lock (m_dictResponseHandlers)
			{
				if (m_dictResponseHandlers.TryGetValue(nRequestID, out responseHandler) == false)
				{
					return;
				}
				m_dictResponseHandlers.Remove(nRequestID);
			}
			responseHandler(xmlResponse);
		}

		public void Unload()
		{
			AppDomain.Unload(m_AppDomain);
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// Lives in the web requester's own AppDomain and holds the requester the library defines.
	/// </summary>
	public class WebRequesterAssemblyWrapper : MarshalByRefObject
	{
		private IWebRequester m_WebRequester;

		public void Load(string strAssemblyPath, string strTypeName)
		{
			m_WebRequester = Assembly.LoadFrom(strAssemblyPath).CreateInstance(strTypeName) as IWebRequester;
			if (m_WebRequester == null)
			{
				throw new ApplicationException(String.Format(StringTable.ERROR_INVALID_WEB_REQUESTER_ENTRY, strTypeName));
			}
		}

		public bool AsynchSupported
		{
			get { return m_WebRequester is IWebRequesterAsynch; }
		}

		public void SetProperties(WebRequesterWrapperProperties wrapperProperties)
		{
			CTraceLogger logger = new CTraceLogger();
			logger.LogFilePath = wrapperProperties.LogFilePath;
			logger.LogFormat = wrapperProperties.LogFormat;
			logger.SetLoggingLevel(wrapperProperties.LoggingLevel);
			m_WebRequester.Properties = new WebRequesterProperties()
			{
				Name = wrapperProperties.Name,
				TargetURI = wrapperProperties.TargetURI,
				Logger = logger,
				RequestTimeout = wrapperProperties.RequestTimeout,
				AttachmentHelper = new AttachmentHelper(wrapperProperties.AttachmentsFolder),
				ResendAttempts = wrapperProperties.ResendAttempts
			};
		}

		public CXMLMessage RequestService(CXMLMessage xmlMessage)
		{
			return m_WebRequester.RequestService(xmlMessage);
		}

		public void RequestServiceAsynch(CXMLMessage xmlMessage, WebRequesterAssemblyWrapperStub stub, int nRequestID)
		{
			(m_WebRequester as IWebRequesterAsynch).RequestServiceAsynch(xmlMessage,
				delegate(CXMLMessage xmlResponse) { stub.HandleResponse(nRequestID, xmlResponse); });
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
