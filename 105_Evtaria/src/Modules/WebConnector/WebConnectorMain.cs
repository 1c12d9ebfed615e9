using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using Evtaria.Modules.Communication;

namespace Evtaria.Modules.WebConnector
{
	/// <summary>
	/// The web connector: hands the messages the server sends to its queue on to web servers, over
	/// the configured custom web requesters and the predefined HTTP_EVENT and WS_EVENT requesters,
	/// whose target URIs follow the requester's name in the message's service_to.
	/// </summary>
	public class WebConnectorMain : WebConnectorMainBase
	{
		private static WebConnectorMain m_Instance;

		public static WebConnectorMain Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new WebConnectorMain();
				}
				return m_Instance;
			}
		}

		private WebConnectorMain()
		{
			m_strMSMQName = "mmwebconnector";
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmwebconnector-cfg";
			m_strMSMQConfigHost = ".";
			m_nMaxAllowedSubServices = -1;
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
			ModuleCommunicator = new ModuleCommunicator2(this, true);
		}

		protected override SubService GetNewSubService()
		{
			return new WebRequesterCustom(this);
		}

		/// <summary>
		/// The predefined requesters take no configuration and are always active.
		/// </summary>
		protected override ISubServicePredefined[] GetPredefinedSubServices()
		{
			List<WebRequesterPredefined> listPredefined = new List<WebRequesterPredefined>();
			listPredefined.AddRange(EAWebRequesterPredefinedHTTP.AllPredefinedWebRequesterHTTP);
			listPredefined.AddRange(EAWebRequesterPredefinedWS.AllPredefinedWebRequesterWS);
			foreach (WebRequesterPredefined webRequester in listPredefined)
			{
				webRequester.IsActive = true;
			}
			return listPredefined.ToArray();
		}

		protected override void CultureChanged(CultureInfo culture)
		{
			base.CultureChanged(culture);
			StringTable.Culture = culture;
		}

		protected override string ConfigFilePath
		{
			get { return Path.Combine(BaseDirectory, "WebConnector.xml"); }
		}

		public override string MMServiceName
		{
			get { return "WebConnector"; }
		}

		public override string NTServiceName
		{
			get { return StringTable.SERVICE_NAME; }
		}

		public override ResourceManager ResourceManager
		{
			get { return StringTable.ResourceManager; }
		}
	}
}
