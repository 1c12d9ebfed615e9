/*
 * Wraps a pluggable web requester that forwards queued XML messages to an HTTP target. The
 * requester is either an XSL file loaded as a WebRequesterXSL or an assembly that the main service
 * loads and wraps. Start loads it, with one retry after restoring the requester files from the
 * database, and Stop unloads it. HandleMessage checks expiry, rewrites ticket status values, sends
 * the request with a bounded number of resend attempts, and either reports the failure as a status
 * or info message or fills in missing header attributes on the response and forwards it.
 * Asynchronous requesters deliver their responses later through HandleResponse.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Xml;
using System.Xml.Xsl;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Common.CommLinks;
using Evtaria.Common.Logging;
using Evtaria.Web.WebRequester;
using Evtaria.Modules;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Modules.WebConnector
{
	/// <summary>
	/// Sub-service whose health depends on being active, on having a loaded requester instance and
	/// on having a well-formed absolute target URL, and which can also expose the requester's comm
	/// link metadata.
	/// </summary>
	public class WebRequesterCustom : WebConnectorSubService, ICommLinkMetaProvider
	{
		#region enum

		/// <summary>
		/// Detailed status that the Status setter maps onto a coarser ServiceHealths value.
		/// </summary>
		public enum ServiceStatuses
		{
			OK,
			Inactive,
			InvalidCustomWebRequester,
			InvalidTargetURL
		}

		#endregion

		#region variables

		// custom web requester
		protected string m_strCustomWebRequesterDefinition = "";
		/// <summary>
		/// Set only by LoadCustomWebRequester, as the file name part of the resolved XSL or
		/// assembly path.
		/// </summary>
		protected string m_strCustomWebRequesterFileName = "";
		/// <summary>
		/// Stored without a trailing separator when loaded; the CustomWebRequesterDir getter
		/// appends one on first read.
		/// </summary>
		protected string m_strCustomWebRequesterDir = "";
		protected string m_strCustomWebRequesterExecutionDir = "";
		/// <summary>
		/// Null whenever nothing is loaded; HandleMessage, RequestService and the status checks all
		/// test this field before using the requester.
		/// </summary>
		private IWebRequester m_CustomWebRequesterInstance = null;

		/// <summary>
		/// Starts as Inactive until UpdateServiceStatus or the Status setter assigns it.
		/// </summary>
		private ServiceStatuses m_Status = ServiceStatuses.Inactive;

		#endregion

		#region construction and initialization

		public WebRequesterCustom(WebConnectorMainBase mainService) : base(mainService)
		{
		}

		#endregion

		#region control service

		/// <summary>
		/// Checks are ordered so the first failing one wins: an inactive service reports Inactive
		/// even when the requester is also missing, and the URL is only checked once a requester
		/// instance exists.
		/// </summary>
		protected override void UpdateServiceStatus()
		{
			if (this.IsActive == false)
			{
				this.Status = ServiceStatuses.Inactive;
			}
			else if (this.m_CustomWebRequesterInstance == null)
			{
				this.Status = ServiceStatuses.InvalidCustomWebRequester;
			}
			else if (System.Uri.IsWellFormedUriString(m_strTargetURL, System.UriKind.Absolute) == false)
			{
				this.Status = ServiceStatuses.InvalidTargetURL;
			}
			else
			{
				this.Status = ServiceStatuses.OK;
			}
		}

		/// <summary>
		/// Assigning any value while the service is inactive stores Inactive instead, so the stored
		/// status and the reported health never claim OK for a stopped service.
		/// </summary>
		private ServiceStatuses Status
		{
			get	{ return m_Status; }
			set
			{
				m_Status = value;
				if (this.IsActive == false)
				{
					m_Status = ServiceStatuses.Inactive;
				}

				switch (m_Status)
				{
					case ServiceStatuses.OK:
						SetServiceStatus(ServiceHealths.OK);
						break;
					case ServiceStatuses.Inactive:
						SetServiceStatus(ServiceHealths.Stopped);
						break;
					case ServiceStatuses.InvalidCustomWebRequester:
						// The string key names the warning text for the invalid requester case.
						SetServiceStatus(ServiceHealths.Warning, "HTTPCLIENT_SERVICE_STATUS_INVALID_WEB_REQUESTER");
						break;
					case ServiceStatuses.InvalidTargetURL:
						SetServiceStatus(ServiceHealths.Warning, "HTTPCLIENT_SERVICE_STATUS_INVALID_URL");
						break;
					default:
						SetServiceStatus(ServiceHealths.Unknown);
						break;
				}
			}
		}

		#endregion
		
		#region web requester properties 

		public string CustomWebRequesterDefinition
		{
			get	{ return m_strCustomWebRequesterDefinition; }
			set	{ m_strCustomWebRequesterDefinition = value; }
		}

		public string CustomWebRequesterFileName
		{
			get	{ return m_strCustomWebRequesterFileName; }
		}

		/// <summary>
		/// Appends the directory separator on first read and stores the result, so "C:\req" becomes
		/// "C:\req\" and can be joined directly with CustomWebRequesterFileName. An empty directory
		/// is returned unchanged.
		/// </summary>
		public string CustomWebRequesterDir
		{
			get 
			{ 
				if ((!string.IsNullOrEmpty(m_strCustomWebRequesterDir)) && (!m_strCustomWebRequesterDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())))
				{
					m_strCustomWebRequesterDir = m_strCustomWebRequesterDir + System.IO.Path.DirectorySeparatorChar.ToString();
				}
				return m_strCustomWebRequesterDir; 
			}
		}

		public string CustomWebRequesterExecutionDir
		{
			get 
			{ 
				if ((!string.IsNullOrEmpty(m_strCustomWebRequesterExecutionDir)) && (!m_strCustomWebRequesterExecutionDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())))
				{
					m_strCustomWebRequesterExecutionDir = m_strCustomWebRequesterExecutionDir + System.IO.Path.DirectorySeparatorChar.ToString();
				}
				return m_strCustomWebRequesterExecutionDir; 
			}
			internal set { m_strCustomWebRequesterExecutionDir = value; }
		}

		public IWebRequester CustomWebRequesterInstance
		{
			get	{ return m_CustomWebRequesterInstance; }
			internal set { m_CustomWebRequesterInstance = value; }
		}

		#endregion

		#region configuration/config

		/// <summary>
		/// Status, QueueStatus and HttpRequesterDirectory are added as empty keys here and get
		/// their runtime values only in GetDynamicProperties.
		/// </summary>
		protected override NameValueCollection GetProperties()
		{
			NameValueCollection configCollection = base.GetProperties();
			configCollection.Add("HttpRequester", m_strCustomWebRequesterDefinition);
			configCollection.Add("Status", "");
			configCollection.Add("QueueStatus", "");
			configCollection.Add("HttpRequesterDirectory", "");
			return configCollection;
		}

		/// <summary>
		/// Only HttpRequester is read back from the collection; the three runtime-only keys are
		/// ignored. A missing key leaves the definition null, which LoadCustomWebRequester rejects.
		/// </summary>
		protected override bool SetProperties(NameValueCollection configCollection)
		{
			if (base.SetProperties(configCollection) == false)
			{
				return false;
			}
			m_strCustomWebRequesterDefinition = configCollection["HttpRequester"];
			return true;
		}
		
		protected override NameValueCollection GetDynamicProperties(System.Globalization.CultureInfo culture)
		{
			// Refreshes the status first so that Status text and the queue check reflect the
			// requester and URL as they are now.
			UpdateServiceStatus();
			NameValueCollection configCollection = base.GetDynamicProperties(culture);
			configCollection.Add("Status", ServiceStatusToString(culture));
			// QueueStatus stays -1 unless the service is fully OK; only then is the number of
			// queued XML messages reported.
			int nQueueStatus = -1;
			if (Status == ServiceStatuses.OK)
			{
				nQueueStatus = this.XmlMessages.Count;
			}
			configCollection.Add("QueueStatus", nQueueStatus.ToString());
			configCollection.Add("HttpRequesterDirectory", CustomWebRequesterDir);

			return configCollection;
		}

		protected override List<FileContent> GetModuleConfigurationFiles()
		{
			return m_MainService.GetWebRequesterFiles(this);
		}

		protected override void SetModuleConfigurationFiles(List<FileContent> listFiles)
		{
			m_MainService.RestoreWebRequesterFiles(this, listFiles);
		}

		#endregion

		/// <summary>
		/// Does nothing beyond the base start when inactive, so an inactive service never loads a
		/// requester here.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			if (this.IsActive == false)
			{
				return;
			}

			try
			{
				LoadCustomWebRequester();
			}
			catch (Exception exp)
			{
				// A failed load triggers one restore of the requester files from the database
				// followed by a second load attempt.
				Logger.LogError(this, "Start", Name, "Error loading web requester. Trying to restore from database...");
				try
				{
					m_MainService.RestoreWebRequesterFiles(this);
					LoadCustomWebRequester();
				}
				catch (Exception)
				{
					// If the restore or the second load also fails, the first load error is the
					// one logged and rethrown, so Start fails.
					Logger.LogError(this, "Start", Name, Logger.FormatExceptionLogString(exp));
					throw exp;
				}
			}
		}

		protected override void Stop()
		{
			UnloadCustomWebRequester();
			base.Stop();
		}

		#region loading/unloading custom code

		/// <summary>
		/// Always unloads any current instance first, so calling it again replaces rather than
		/// stacks requesters. Throws ModuleException when the definition is null or no assembly
		/// path can be found.
		/// </summary>
		public void LoadCustomWebRequester()
		{
			UnloadCustomWebRequester();

			if (m_strCustomWebRequesterDefinition == null)
			{
				throw new ModuleException(StringTable.ERROR_NO_WEBREQUESTER_FILE);
			}

			string strFilePath = "";

			//if XSL file: check first in "custom_modules"
			if (m_strCustomWebRequesterDefinition.Trim().ToLower().EndsWith(".xsl"))
			{
				strFilePath = m_MainService.CustomWebRequesterDirectory + m_strCustomWebRequesterDefinition;
				m_strCustomWebRequesterFileName = Path.GetFileName(strFilePath);
				m_strCustomWebRequesterDir = Path.GetDirectoryName(strFilePath);
				LoadCustomWebRequesterXSL();
			}
			else 
			{
				strFilePath = m_MainService.FindAssemblyPathOfWebRequester(this);
				if (strFilePath == null)
				{
					throw new ModuleException(String.Format(StringTable.ERROR_INVALID_WEB_REQUESTER_ENTRY, m_strCustomWebRequesterDefinition));
				}
				m_strCustomWebRequesterFileName = Path.GetFileName(strFilePath);
				m_strCustomWebRequesterDir = Path.GetDirectoryName(strFilePath);
				LoadCustomWebRequesterFromAssembly();
			}


			// Hands the requester this service's name, logger, timeout, target URL, attachment
			// helper and resend count; done after either load path so both kinds of requester get
			// the same settings.
			WebRequesterProperties webRequesterProps = new WebRequesterProperties()
			{
				Name = Name,
				Logger = Logger,
				RequestTimeout = this.RequestTimeout,
				TargetURI = TargetURL,
				AttachmentHelper = AttachmentHelper,
				ResendAttempts = this.ResendAttempts
			};

			m_CustomWebRequesterInstance.Properties = webRequesterProps;
			if (m_CustomWebRequesterInstance is IConfigurable)
			{
				if (IsActive)
				{
					Logger.LogDebug(this, "LoadCustomWebRequester", Name, "Configure custom web requester");
				}

				// Configuration failures are caught and reported only as a warning when active;
				// the requester stays loaded and usable without its config values.
				try
				{
					//get config file path
					string strConfigFilePath = strFilePath.Substring(0, strFilePath.LastIndexOf(Path.DirectorySeparatorChar));
					// The config file sits next to the requester file: for a requester at
					// "dir/req/a.dll" whose ConfigFileName is "a.xml", the path becomes
					// "dir/req/a.xml" using the platform separator.
					strConfigFilePath += Path.DirectorySeparatorChar + (m_CustomWebRequesterInstance as IConfigurable).ConfigFileName;

					//load it
					CXMLMessage xmlMessage = new CXMLMessage();
					if (xmlMessage.LoadFromFile(strConfigFilePath) == false)
					{
						throw new ApplicationException(String.Format(StringTable.ERROR_WEB_REQUESTER_NO_CONFIG_FILE, strConfigFilePath));
					}

					//get config values
					NameValueCollection config = new NameValueCollection();
					// Selects every param element under the mm_config element whose group
					// attribute matches the requester's ConfigGroup.
					string strXPathQueryString = String.Format("mm_message/mm_config[@group=\"{0}\"]/param",  (m_CustomWebRequesterInstance as IConfigurable).ConfigGroup);
					XmlNodeList xmlNodesParams = xmlMessage.GetXmlDocument().SelectNodes(strXPathQueryString);
					foreach (XmlNode xmlNodeParam in xmlNodesParams)
					{
						XmlAttribute xmlNodeName = xmlNodeParam.Attributes["name"];
						string strName = "";
						if ((xmlNodeName != null) && (xmlNodeName.Value != null))
						{
							strName = xmlNodeName.Value;
						}
						// Params without a name attribute, or with an empty name, are skipped; a
						// param with no value child is added with an empty value.
						if (strName.Length == 0)
						{
							continue;
						}

						XmlNode xmlNodeValue = xmlNodeParam.SelectSingleNode("value");
						string strValue = "";
						if (xmlNodeValue != null)
						{
							strValue = xmlNodeValue.InnerText;
						}

						config.Add(strName, strValue);
					}
					(m_CustomWebRequesterInstance as IConfigurable).SetProperties(config);
				}
				catch (Exception exp)
				{
					if (IsActive)
					{
						m_MainService.SendInfoMessage(this, "warning", String.Format(StringTable.ERROR_WEB_REQUESTER_CONFIGURE, Name, exp.Message), Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ConfigError);
					}
				}
			}
		}

		/// <summary>
		/// Wraps any XSL loading error in a ModuleException and assigns the instance only after a
		/// successful load, so a failed load leaves the field as it was.
		/// </summary>
		public void LoadCustomWebRequesterXSL()
		{
			WebRequesterXSL xslObject = new WebRequesterXSL();

			try
			{
				// Relies on CustomWebRequesterDir ending in a separator so the two parts join into
				// a full path.
				xslObject.LoadXSL(CustomWebRequesterDir + CustomWebRequesterFileName);
			}
			catch (Exception exp)
			{
				throw new ModuleException(exp.Message, exp);
			}

			m_CustomWebRequesterInstance = xslObject;
		}

		public void LoadCustomWebRequesterFromAssembly()
		{
			m_MainService.LoadCustomWebRequesterFromAssembly(this);
		}
		
		/// <summary>
		/// Assembly-based requesters are wrapped in WebRequesterAssemblyWrapperStub and need the
		/// main service to unload their assembly; XSL requesters are simply dropped.
		/// </summary>
		public void UnloadCustomWebRequester()
		{
			if (m_CustomWebRequesterInstance == null)
			{
				return;
			}

			// unload assembly of web requester
			if (m_CustomWebRequesterInstance is Modules.WebConnector.WebRequesterWrapper.WebRequesterAssemblyWrapperStub)
			{
				m_MainService.UnloadCustomWebRequesterAssembly(this);
			}
			m_CustomWebRequesterInstance = null;
		}
		#endregion

		#region message handling

		/// <summary>
		/// Only TicketProcessing events are changed: the NewStatus and OldStatus event parameters
		/// and the EATicketStatus meta item are each converted from the internal ticket status
		/// value.
		/// </summary>
		private void CorrectMessageToHandle(ref CXMLMessage xmlMessage)
		{
			if ((xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "event")
				&& (xmlMessage.GetNodeValue("mm_message/mm_event/@type") == "TicketProcessing"))
			{
				string[] strTicketStatusNodes = new String[]{String.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "NewStatus"),
					String.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "OldStatus"),
					"mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value"
				};

				foreach (string strCurrNode in strTicketStatusNodes)
				{
					string strValue = xmlMessage.GetNodeValue(strCurrNode);
					strValue = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(strValue);
					// An empty conversion result leaves the original node value in place.
					if (!string.IsNullOrEmpty(strValue))
					{
						xmlMessage.PutNode(strCurrNode, strValue);
					}
				}

			}
		}

		/// <summary>
		/// Any reply produced here is routed by message type: "user" and "event" messages get a
		/// status message tied to the original, all other types only raise an info message.
		/// </summary>
		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");

			// test if custom web requester instance exists
			if (m_CustomWebRequesterInstance == null)
			{
				if ((strMessageType == "user")
					|| (strMessageType == "event"))
				{
					m_MainService.SendStatusMessage(xmlMessage, "rejected", -1, StringTable.ERROR_INVALID_WEB_REQUESTER);
				}
				else
				{
					m_MainService.SendInfoMessage("error", StringTable.ERROR_INVALID_WEB_REQUESTER, 10010);
				}
				return;
			}

			// check validity, if present and expired: set final
			string strValidity = xmlMessage.GetNodeValue("mm_message/mm_header/@validity");
			// A missing or unparsable validity attribute means the message never expires; a parsed
			// validity earlier than the local current time ends handling with a final failure.
			if (string.IsNullOrEmpty(strValidity) == false)
			{
				DateTime dtValidity = DateTime.MinValue;

				if ((DateTime.TryParse(strValidity, out dtValidity))
					&& (dtValidity.CompareTo(DateTime.Now) < 0))
				{
					if ((strMessageType == "user")
						|| (strMessageType == "event"))
					{
						m_MainService.SendStatusMessage(xmlMessage, "failed_final", -10000, "Message expired");
					}
					else
					{
						m_MainService.SendInfoMessage("error", "Message expired", Evtaria.Xml.InfoMessages.ErrorCodes.Messaging.MessageExpired);
					}
					return;
				}
			}

			// correct message
			CorrectMessageToHandle(ref xmlMessage);

			// request service
			CXMLMessage xmlResponse = null;
			bool bSendError = false;
			int nErrorCode = 0;
			string strErrorText = "";
			try
			{
				// resend loop
				int nCurrAttempt = 1;
				// Resend attempts count retries only: a value of 2 gives 3 tries, while 0 or a
				// negative value gives a single try.
				int nMaxAttempts = m_nResendAttempts > 0 ? m_nResendAttempts + 1 : 1; // +1 for initial send
				do
				{
					try
					{
						Logger.LogDebug(this, "HandleMessage", Name, String.Format("Try to send web request for message with index {0} attempt {1}/{2}.", xmlMessage.GetNodeValue("mm_message/mm_header/@index"), nCurrAttempt, nMaxAttempts));

						// An asynchronous requester returns right after dispatch; its response
						// arrives later through HandleResponse, and no retry or failure report
						// happens here for it.
						if (this.m_CustomWebRequesterInstance is IWebRequesterAsynch)
						{
							// use the asynch IF unless the wrapped web requester does NOT support it
							if (!(m_CustomWebRequesterInstance is Modules.WebConnector.WebRequesterWrapper.WebRequesterAssemblyWrapperStub)
								|| (m_CustomWebRequesterInstance as Modules.WebConnector.WebRequesterWrapper.WebRequesterAssemblyWrapperStub).AsynchSupported)
							{
								RequestServiceAsynch(xmlMessage);
								return;
							}
						}

						xmlResponse = RequestService(xmlMessage);
						// A null synchronous response ends handling silently, with no status or
						// forwarded message.
						if (xmlResponse == null)
						{
							return;
						}
						// message handled correctly: break loop
						break;
					}
					catch (Exception exp)
					{
						// resend test
						if (nCurrAttempt < nMaxAttempts)
						{
							Logger.LogWarn(this, "HandleMessage", Name, String.Format("Sending of web request for message with index {0} attempt {1}/{2} failed. {3}.", xmlMessage.GetNodeValue("mm_message/mm_header/@index"), nCurrAttempt, nMaxAttempts, Logger.FormatExceptionLogString(exp)));
						}
						// last retry: throw exception
						else
						{
							Logger.LogError(this, "HandleMessage", Name, String.Format("Sending of web request for message with index {0} failed. {1}.", xmlMessage.GetNodeValue("mm_message/mm_header/@index"), Logger.FormatExceptionLogString(exp)));
							throw exp;
						}
					}
					nCurrAttempt++;
				} while (nCurrAttempt <= nMaxAttempts);
			}
			catch (WebException exp)
			{
				bSendError = true;
				strErrorText = String.Format(StringTable.ERROR_CALLING_HTTP_SERVICE, exp.Message);
				// When the server answered, the HTTP status code becomes the error code, for
				// example 404, and the status description is appended to the text; otherwise the
				// code is -1.
				if (exp.Response is HttpWebResponse)
				{
					HttpWebResponse response = exp.Response as HttpWebResponse;
					nErrorCode = (int)response.StatusCode;
					if (response.StatusDescription.Trim().Length > 0)
					{
						strErrorText += " (" + response.StatusDescription.Trim() + ")";
					}
				}
				else
				{
					nErrorCode = -1;
				}
			}
			catch (Exception exp)
			{
				bSendError = true;
				strErrorText = String.Format(StringTable.ERROR_CALLING_HTTP_SERVICE, exp.Message);
				nErrorCode = -1;
			}

			// send error
			if (bSendError == true)
			{
				if ((strMessageType == "user")
					|| (strMessageType == "event"))
				{
					m_MainService.SendStatusMessage(xmlMessage, "failed", nErrorCode, strErrorText);
				}
				else
				{
					m_MainService.SendInfoMessage("error", strErrorText, Evtaria.Xml.InfoMessages.ErrorCodes.Messaging.TransmissionError);
				}
				return;
			}

			// set missing attributes and handle response
			String strFrom = xmlResponse.GetNodeValue("mm_message/mm_header/@service_from");
			String strTo = xmlResponse.GetNodeValue("mm_message/mm_header/@service_to");
			String strIndex = xmlResponse.GetNodeValue("mm_message/mm_header/@index");
			String strReference = xmlResponse.GetNodeValue("mm_message/mm_header/@strref");
			String strSessionid = xmlResponse.GetNodeValue("mm_message/mm_header/@sessionid");
			if ((strFrom == string.Empty) || (strFrom == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@service_from", m_MainService.GetServiceFrom(this));
			}
			if ((strTo == string.Empty) || (strTo == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@service_to", xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"));
			}
			if ((strIndex == string.Empty) || (strIndex == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@index", xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
			}
			if ((strReference == string.Empty) || (strReference == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@strref", xmlMessage.GetNodeValue("mm_message/mm_header/@strref"));
			}
			if ((strSessionid == string.Empty) || (strSessionid == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@sessionid", xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid"));
			}

			m_MainService.SendMessage(xmlResponse);
		}

		// custom web requester handling
		public CXMLMessage RequestService(CXMLMessage xmlMessage)
		{
			if (m_CustomWebRequesterInstance == null)
			{
				throw new ApplicationException(StringTable.ERROR_INVALID_WEB_REQUESTER);
			}

			Logger.LogDebug(this, "RequestService", "", "strTargetUri=" + TargetURL);
			return m_CustomWebRequesterInstance.RequestService(xmlMessage);
		}

		/// <summary>
		/// Throws when no requester is loaded or when it does not implement IWebRequesterAsynch;
		/// otherwise HandleResponse is passed as the callback.
		/// </summary>
		public void RequestServiceAsynch(CXMLMessage xmlMessage)
		{
			if (m_CustomWebRequesterInstance == null)
			{
				throw new ApplicationException(StringTable.ERROR_INVALID_WEB_REQUESTER);
			}

			if ((m_CustomWebRequesterInstance is IWebRequesterAsynch) == false)
			{
				throw new ApplicationException(StringTable.ERROR_WEB_REQUESTER_NO_ASYNCH);
			}

			Logger.LogDebug(this, "RequestServiceAsynch", "", "strTargetUri=" + TargetURL);
			(m_CustomWebRequesterInstance as IWebRequesterAsynch).RequestServiceAsynch(xmlMessage, new ResponseHandler(HandleResponse));
		}

		/// <summary>
		/// Unlike the synchronous path, only a missing service_from is filled in before the
		/// response is forwarded, and a null response is dropped.
		/// </summary>
		protected void HandleResponse(CXMLMessage xmlResponse)
		{
			if (xmlResponse == null)
			{
				return;
			}

			// set missing attributes and handle response
			String strFrom = xmlResponse.GetNodeValue("mm_message/mm_header/@service_from");
			if ((strFrom == string.Empty) || (strFrom == null))
			{
				xmlResponse.PutNode("mm_message/mm_header/@service_from", m_MainService.GetServiceFrom(this));
			}

			m_MainService.SendMessage(xmlResponse);
		}
		#endregion

		#region ICommLinkMetaProvider Member

		/// <summary>
		/// When the service is inactive the requester is loaded just for this call and unloaded
		/// again afterwards, and load errors are swallowed so the result is simply null.
		/// </summary>
		public CommLinkMetaData GetCommLinkMetaData()
		{
			CommLinkMetaData cMetaData = null;

			if (this.IsActive == false)
			{
				// custom load meta data without starting the commlink
				try
				{
					LoadCustomWebRequester();
				}
				catch
				{
					// ignore
				}
			}

			if (m_CustomWebRequesterInstance == null)
			{
				// Returns early without the final unload, which is safe because the instance is
				// already null here.
				return null;
			}

			// A requester that is not an ICommLinkMetaProvider yields null metadata.
			if (m_CustomWebRequesterInstance is ICommLinkMetaProvider)
			{
				cMetaData =
					(m_CustomWebRequesterInstance as ICommLinkMetaProvider).GetCommLinkMetaData();
			}

			// custom unload 
			if (this.IsActive == false)
			{
				UnloadCustomWebRequester();
			}

			return cMetaData;
		}

		#endregion
	}
}
