using System;
using System.Reflection;
using Evtaria.Common.Logging;
using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The service as its client sees it from the client's AppDomain: settings, status, the log and
	/// the way to the server. Everything passed is a value or serializable.
	/// </summary>
	public class EmailClientContext : MarshalByRefObject
	{
		private readonly EmailSubService m_subService;

		public EmailClientContext(EmailSubService subService)
		{
			m_subService = subService;
		}

		/// <summary>
		/// Lives as long as the service holds it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public string Name => m_subService.Name;
		public Guid ServiceID => m_subService.ServiceID;
		public bool IsActive => m_subService.IsActive;
		public ServiceStatuses Status => m_subService.Status;
		public bool CanHandleInboundEvents => m_subService.EmailModuleMain.CanHandleInboundEvents;
		public string DBConnectionString => m_subService.EmailModuleMain.ModuleSettings.DBConnectionString;
		public string AttachmentsPath => m_subService.EmailModuleMain.ModuleSettings.AttachmentDirectory;
		public int ConnectionHealthCheckInterval => m_subService.IntervalsAndDelays.ConnectionHealthCheckInterval;

		public string LogFilePath => m_subService.Logger.LogFilePath;
		public CTraceLogger.ELoggingLevel LoggingLevel => m_subService.Logger.LoggingLevel;
		public bool LoggingEnabled => m_subService.Logger.EnableLogging;

		public string ServiceFrom => m_subService.EmailModuleMain.GetServiceFrom(m_subService);

		public void SetStatus(ServiceStatuses status, params object[] formattingParameters)
		{
			m_subService.SetStatus(status, formattingParameters);
		}

		public void SetInitializationStatus(AsynchOperationStatus status, string strDescription, Exception exception)
		{
			m_subService.SetInitializationStatus(status, strDescription, exception);
		}

		public void SetUninitializationStatus(AsynchOperationStatus status, string strDescription, Exception exception)
		{
			m_subService.SetUninitializationStatus(status, strDescription, exception);
		}

		public void UpdateConnectionAccess()
		{
			m_subService.UpdateConnectionAccess();
		}

		public void UpdateNegativeConnectionAccess(Exception ex)
		{
			m_subService.UpdateNegativeConnectionAccess(ex);
		}

		public void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags)
		{
			m_subService.EmailModuleMain.HandleException(ex, exLevel, flags, m_subService);
		}

		public string GetHtmlTemplateFilePath(string strFileName)
		{
			return m_subService.GetHtmlTemplateFilePath(strFileName);
		}

		/// <summary>
		/// Hands an inbound message on to the server.
		/// </summary>
		public bool SendMessage(CXMLMessage xmlMessage)
		{
			return m_subService.EmailModuleMain.SendMessage(xmlMessage);
		}

		/// <summary>
		/// Answers a message the service was given with its send status.
		/// </summary>
		public bool SendStatusMessage(CXMLMessage xmlSourceMessage, string strStatus, int nResultCode, string strDescription)
		{
			return m_subService.EmailModuleMain.SendStatusMessage(xmlSourceMessage, strStatus, nResultCode, strDescription);
		}

		public string CreateNewAttachmentsSubFolder(out string strAttFolderRelPath)
		{
			return m_subService.EmailModuleMain.CreateNewAttachmentsSubFolder(out strAttFolderRelPath);
		}

		public string SaveAttachment(string strAttFolder, string strFileName, byte[] bytesContent, string strAttFolderRelPath, out string strFileRelPath)
		{
			return m_subService.EmailModuleMain.SaveAttachment(strAttFolder, strFileName, bytesContent, strAttFolderRelPath, out strFileRelPath);
		}
	}
}
