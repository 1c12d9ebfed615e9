/*
 * Configures the operations module host: its queue, service and log names, a lazily built
 * singleton with its WCF HostedService, and its sub-service type. It adds the total count of
 * queued XML messages and a started status to outgoing configuration. License updates record
 * whether the EnableCrisisConference maximum is at least 1. Each module settings update writes
 * that flag into the MobileAPI VoiceConferencingEnabled value before the base handling runs.
 */
using System;
using System.Linq;
using System.Resources;
using System.ServiceModel;
using Evtaria.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.Licensing;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.Modules.OperationsModule.Services;
using Evtaria.Modules.EA;
using Evtaria.Xml;

namespace Evtaria.Modules.OperationsModule
{
	public class OperationsModuleMain : MainModuleEA
	{
		/// <summary>
		/// Built on first access to Instance; Test and ExceptionManager both reach the module
		/// through that property.
		/// </summary>
		private static OperationsModuleMain m_instance = null;
		private HostedService m_hostedService = null;

		private bool m_bVoipConferenceLicensed = false;

		public override string MMServiceName { get { return "OperationsModule"; } }
		public override string NTServiceName { get { return Evtaria.Modules.OperationsModule.StringTable.SERVICE_NAME; } }
		public override string LogFolderName { get { return "Operations Module"; } }
		public override string LogFileName { get { return MMServiceName + ".log"; } }

		public override ResourceManager ResourceManager
		{
			get { return StringTable.ResourceManager; }
		}

		public static OperationsModuleMain Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new OperationsModuleMain();
				}

				return m_instance;
			}
		}

		/// <summary>
		/// Created on first access and reused afterwards, so the WCF host and any other caller
		/// share one HostedService.
		/// </summary>
		internal HostedService HostedService { get { return m_hostedService ?? (m_hostedService = new HostedService(this)); } }

		public OperationsModuleMain() : base()
		{
			m_strMSMQName = "mmopmodule";
			m_strMSMQHost = ".";
			m_strMSMQConfigName = "mmopmodule-cfg";
			m_strMSMQConfigHost = ".";

			// Startup requires the module settings from the server.
			m_RequiredServerInformationForStartUp = RequiredServerInformationForStartUp.ModuleSettings;
		}

		public CXMLMessage GetConfigFile()
		{
			var xmlMessage = new CXMLMessage();
			xmlMessage.LoadFromFile(ConfigFilePath);

			return xmlMessage;
		}

		protected override ServiceHost CreateWCFServiceHost()
		{
			// Passing an object to ServiceHost hosts that one instance, which WCF allows because
			// HostedService declares InstanceContextMode.Single.
			return new ServiceHost(HostedService);
		}

		protected override SubService GetNewSubService()
		{
			return new OperationsModuleSubService();
		}
		
		/// <summary>
		/// No main module flags: the log file cleaner runs as one of this module's services, which is
		/// where the log cleaner calls find it.
		/// </summary>
		protected override MainModuleFlags Flags
		{
			get
			{
				return MainModuleFlags.None;
			}
		}
				
		protected override void AddSpecialConfigInformation(CXMLMessage xmlMessage)
		{
			base.AddSpecialConfigInformation(xmlMessage);

			int nTotalXMLMessages = 0;
			string strStatus;

			// Holds the list's lock while summing; for example, sub-services with 3 and 4 queued
			// messages give a QueueStatus of 7.
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
					nTotalXMLMessages += subService.XmlMessages.Count;
				}
			}

			// The status is "OK" once the module is started and empty before that.
			strStatus = m_bStarted ? "OK" : "";

			xmlMessage.SetConfigParamInt("QueueStatus", nTotalXMLMessages);
			xmlMessage.SetConfigParamString("Status", strStatus);
		}

		protected override bool OnNewModuleSettings(ModuleSettings moduleSettings)
		{
			// Uses the flag from the latest license update, which is false until a license grants
			// the restriction.
			KeyValueCollectionManager.UpdateValue("MobileAPI", "VoiceConferencingEnabled", null, m_bVoipConferenceLicensed ? "1" : "0");

			return base.OnNewModuleSettings(moduleSettings);
		}

		protected override bool OnNewLicenseInformation(LicenseInfo licenseInfo, ModuleLicense moduleLicense)
		{
			if (!base.OnNewLicenseInformation(licenseInfo, moduleLicense))
			{
				// A failed base update returns early and leaves the licensing flag unchanged.
				return false;
			}

			long nMaxValue;

			// If the restriction is absent, the flag keeps its previous value; a maximum of 0
			// clears it.
			if (licenseInfo.GetCommonRestrictionValueMax("EnableCrisisConference", out nMaxValue))
			{
				m_bVoipConferenceLicensed = (nMaxValue >= 1);
			}

			Logger.LogDebug("OnNewLicenseInformation", "New License Information from the kernel were received, processed and saved to the configuration file.");

			return true;
		}
	}
}
