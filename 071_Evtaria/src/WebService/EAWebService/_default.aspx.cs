using System;
using System.IO;

using Evtaria.Common.ModuleSettings;

using Evtaria.Web.EnterpriseAlert;
using Evtaria.Web.Services.WebService;


namespace Evtaria.WebService.EAWebService
{
	public partial class _default : System.Web.UI.Page
	{
        /// <summary>
        /// Stays false unless InitService finds initialized settings; any exception while reading
        /// them leaves it false.
        /// </summary>
        private bool m_bEAEventProviderApiLicensed = false;
        private bool m_bEAEventConnectorServerLicensed = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitService();

            ModuleInformation oModuleInformation = MainModuleBase.GetModuleInformation(typeof(MessageMasterProxyEA));

            Title = string.Format(App_GlobalResources.StringTable.DEFAULT_PAGE_TITLE, oModuleInformation.AssemblyVersion.ToString(3));
            m_labelHeadline.Text = string.Format(App_GlobalResources.StringTable.DEFAULT_PAGE_HEADLINE_INSTALLED_PAGES, oModuleInformation.AssemblyVersion.ToString(3));
            
            m_labelEAEventConnectorServer.Text = App_GlobalResources.StringTable.DEFAULT_PAGE_INTERFACE_EA_EVENT_CONNECTOR_SERVER;
            m_labelEAEventProviderHttp.Text = App_GlobalResources.StringTable.DEFAULT_PAGE_INTERFACE_EA_EVENT_PROVIDER_HTTP;
            m_labelEAEventProviderWS.Text = App_GlobalResources.StringTable.DEFAULT_PAGE_INTERFACE_EA_EVENT_PROVIDER_WS;
        }
		

		protected void InitService()
		{
			// Each module is checked in its own try, so a failure reaching one module's proxy or
			// settings does not stop the other check.
			try
			{
				// Writes info for EA Event Provider API
                if (MainModuleEventProvider.Instance.MessageMasterProxy.ModuleSettings.Initialized)
                {
                    m_bEAEventProviderApiLicensed = true;
                }
            }
			catch {}

			try
			{
                // Writes info for EA Event Connector Server
				if (MainModuleEventConnectorServer.Instance.MessageMasterProxy.ModuleSettings.Initialized)
				{
					m_bEAEventConnectorServerLicensed = true;
				}
			}
			catch {}
		}
		

		protected bool IsEAEventProviderHttpPostVisible()
		{
			// Server.MapPath resolves the relative name against the current request's folder, so
			// the file must sit beside this page.
			if (! File.Exists(Server.MapPath("EventProviderAPI.aspx")))
			{
				return false;
			}
			
			return m_bEAEventProviderApiLicensed;
		}
		

		protected bool IsEAEventProviderWSVisible()
		{
			// The web service entry point shares the event provider flag with the HTTP page, so
			// both depend on the same module's settings.
			if (! File.Exists(Server.MapPath("EventProviderAPI.asmx")))
			{
				return false;
			}
			
			return m_bEAEventProviderApiLicensed;
		}
		

		protected bool IsEAEventConnectorServerVisible()
		{
			// Uses its own module's flag, set independently of the event provider check.
			if (! File.Exists(Server.MapPath("EventConnectorServer.ashx")))
			{
				return false;
			}

			return m_bEAEventConnectorServerLicensed;
		}
	}
}
