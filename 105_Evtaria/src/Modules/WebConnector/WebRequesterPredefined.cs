/*
 * Base for built-in web requesters that send one message to one or more target URIs taken from the
 * message's service_to header and report a single combined status. Subclasses implement
 * RequestService, reading the current message from m_XMLMessage and the current URI from
 * m_strTargetURL, since the abstract method takes neither as a parameter.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Common.CommLinks;

namespace Evtaria.Modules.WebConnector
{
	public abstract class WebRequesterPredefined : WebConnectorSubService, ISubServicePredefined, ICommLinkMetaProvider
	{
		protected CXMLMessage m_XMLMessage;

		public WebRequesterPredefined() : base(WebConnectorMain.Instance)
		{
		}

		#region remote certificates

		/// <summary>
		/// Validates the remote certificate.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="certificate">The certificate.</param>
		/// <param name="chain">The chain.</param>
		/// <param name="policyErrors">The policy errors.</param>
		/// <returns></returns>
		public static bool ValidateRemoteCertificate(object sender, X509Certificate certificate,
			X509Chain chain, SslPolicyErrors policyErrors)
		{
			// Accepts a server certificate only when SSL validation reported no policy errors at
			// all.
			return (policyErrors == SslPolicyErrors.None);
		}

		#endregion

		#region web requester settings

		public override SubServiceFlags Flags
		{
			get
			{
				return SubServiceFlags.AT_LEAST_ONE_INSTANCE;
			}
		}

		#endregion

		protected abstract bool RequestService(out string strErrorMsg, out int nErrorCode);

		/// <summary>
		/// The validity check here parses with universal-time adjustment and compares against UTC,
		/// and only "user" messages get a status reply on expiry; other types raise info code
		/// 10004.
		/// </summary>
		protected override void HandleMessage(CXMLMessage xmlMessage)
		{
			string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");

			// check validity, if present and expired: set final
			string strValidity = xmlMessage.GetNodeValue("mm_message/mm_header/@validity");
			if (string.IsNullOrEmpty(strValidity) == false)
			{
				DateTime dtValidity = DateTime.MinValue;

				if ((DateTime.TryParse(strValidity, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal, out dtValidity))
					&& (dtValidity.CompareTo(DateTime.UtcNow) < 0))
				{
					if (strMessageType == "user")
					{
						m_MainService.SendStatusMessage(xmlMessage,
							"failed_final", -10000, "Message expired");
					}
					else
					{
						m_MainService.SendInfoMessage("error",
							"Message expired", 10004);
					}
					return;
				}
			}

			m_XMLMessage = xmlMessage;
			// These defaults are reported as a failure when service_to contains no target URI, so
			// the loop never runs.
			string strErrorMsg = "No target URI";
			int nErrorCode = -1;
			int nSuccessCount = 0;
			int nSentRequestCount = 0;
			foreach (string strTargetUri in GetTargetURIs(xmlMessage))
			{
				// Overwrites the shared target URL for each URI in turn, so the subclass request
				// always uses the URI being processed.
				m_strTargetURL = strTargetUri;
				Logger.LogDebug(this, "RequestService", "", "strTargetUri=" + m_strTargetURL);

				// request service
				string strCurrError;
				int nCurrErrorCode;
				try
				{
					RequestService(out strCurrError, out nCurrErrorCode);
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "RequestService", "", "Error: " + ex);
					strCurrError = String.Format(StringTable.ERROR_CALLING_HTTP_SERVICE, ex.Message);
					nCurrErrorCode = -1;
				}
				// The first request's result is always kept; later ones replace it only when they
				// fail, so the last failure is reported. With codes 0, 500 and 0, the kept error
				// is the 500 one.
				if ((nSentRequestCount == 0) || (nCurrErrorCode != 0))
				{
					strErrorMsg = strCurrError;
					nErrorCode = nCurrErrorCode;
				}
				++nSentRequestCount;
				if (nCurrErrorCode == 0)
				{
					++nSuccessCount;
				}
			}

			string strStatus = "failed";
			string strText = strErrorMsg;
			int nCode = nErrorCode;

			// check if at least one request was successfull
			if (nSuccessCount > 0)
			{
				XMLMessageOptions nMsgOptions = (XMLMessageOptions)Evtaria.Common.Conversion.EnumHelper.ParseToEnum(
					typeof(XMLMessageOptions), xmlMessage.GetNodeValue("mm_message/mm_header/@msg_options"), XMLMessageOptions.NONE);

				strStatus = ((nMsgOptions & XMLMessageOptions.DEFERRED) == XMLMessageOptions.DEFERRED) ?
					"buffered" : "transmitted";

				if(nSuccessCount < nSentRequestCount)
				{
					strText = String.Format(StringTable.WARN_SOME_REQUESTS_FAILED,
						nSuccessCount, nSentRequestCount, strErrorMsg);
				}
				nCode = 0;
				Logger.LogInfo(this, "RequestService", "", strText);
			}
			else
			{
				strText = strErrorMsg;
				nCode = nErrorCode;
				Logger.LogError(this, "RequestService", "", string.Format("{0} ({1}))", strText, nCode));
			}

			m_MainService.SendStatusMessage(m_XMLMessage, strStatus, nCode, strText);
		}

		/// <summary>
		/// Returns everything after the first occurrence of Name plus one following separator
		/// character.
		/// </summary>
		public string GetTargetURI(CXMLMessage xmlMessage)
		{
			string strInstanceName = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			return strInstanceName.Substring(strInstanceName.IndexOf(Name) + Name.Length + 1);
		}

		public string[] GetTargetURIs(CXMLMessage xmlMessage)
		{
			string strInstanceName = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			int nStart = Math.Min(strInstanceName.IndexOf(Name) + Name.Length + 1, strInstanceName.Length);
			return strInstanceName.Substring(nStart).Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
		}

		public bool IsConfigurable
		{
			get { return false; }
		}

		#region ICommLinkMetaProvider Member

		public abstract CommLinkMetaData GetCommLinkMetaData();
		#endregion
	}
}
