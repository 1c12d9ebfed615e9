/*
 * Main module that hosts sub-modules, each run by a ContainerModuleService. It tracks a
 * sub-service limit, counts started Custom-licensed services against it, and answers license
 * checks for them. Services register in a startup list when they start, so GetSubService finds
 * them by name there when the main list has no match. Message sending and requeuing for
 * sub-modules go through this class.
 */
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Xml;

namespace Evtaria.Modules.SubModule
{
	public abstract class ContainerModuleMain : MainModule
	{
		private readonly SubServiceList m_listStartupSubServices = new SubServiceList();

		protected ContainerModuleMain(bool useStoreQueue = false) : base(useStoreQueue)
		{
		}

		/// <summary>
		/// -1 means no limit and 0 means no Custom-licensed service is allowed, as
		/// IsSubModuleLicensed reads it.
		/// </summary>
		internal int MaxAllowedSubServices => m_nMaxAllowedSubServices;

		protected override void SetMaxAllowedSubServices(int nMaxAllowedSubServices)
		{
			Logger.LogInfo(this, nameof(SetMaxAllowedSubServices), MMServiceName, $"Set maximum allowed services to {nMaxAllowedSubServices}");
			m_nMaxAllowedSubServices = nMaxAllowedSubServices;


			var nCountSubServicesLicensed = 0;

			// Walks started Custom services in list order. A service in Error is restarted while
			// slots remain and then takes a slot; a healthy one takes a slot if one is free and is
			// restarted otherwise. Example, limit 1 with healthy A then healthy B: A is counted
			// (count 1), and B is restarted because the count has reached 1.
			lock (m_ListSubServices)
			{
				foreach (var service in m_ListSubServices)
				{
					if (!(service is ContainerModuleService containerService))
						continue;

					if (!containerService.IsStarted || containerService.LicenseType != SubModuleLicenseTypes.Custom)
						continue;
					
					if (containerService.ServiceStatus.ServiceHealth == ServiceHealths.Error)
					{
						if (nMaxAllowedSubServices == -1 || nCountSubServicesLicensed < nMaxAllowedSubServices)
						{
							containerService.Restart();
							nCountSubServicesLicensed++;
						}
						continue;
					}

					if (nMaxAllowedSubServices != -1 && nCountSubServicesLicensed >= nMaxAllowedSubServices)
						containerService.Restart();
					else
						nCountSubServicesLicensed++;
				}
			}
		}

		/// <summary>
		/// Always true here; IsSubModuleLicensed decides per service instead.
		/// </summary>
		protected override bool IsServiceAllowedByLicense(SubService service)
		{
			return true;
		}

		internal bool IsSubModuleLicensed(ContainerModuleService service)
		{
			// Only Custom services are counted against the limit; the other two license types are
			// decided without counting.
			if (service.LicenseType == SubModuleLicenseTypes.NoLicenseRequired)
				return true;
			if (service.LicenseType == SubModuleLicenseTypes.SpecificServerLicenseRequired)
				return service.IsLicensedByServer;

			if (m_nMaxAllowedSubServices == 0)
				return false;
			if (m_nMaxAllowedSubServices == -1)
				return true;

			var nCountSubServicesLicensed = 0;

			// Counts the other started Custom services, leaving out the one being checked.
			// Example: limit 3 and two others started gives 2 <= 3, so it is licensed.
			lock (m_ListSubServices)
			{
				foreach (var subService in m_ListSubServices)
				{
					if (!(subService is ContainerModuleService containerService)) continue;
					if ((!ReferenceEquals(service, containerService)) && containerService.IsStarted && containerService.LicenseType == SubModuleLicenseTypes.Custom) nCountSubServicesLicensed++;
				}
			}

			return nCountSubServicesLicensed <= m_nMaxAllowedSubServices;
		}

		internal void RegisterSubServiceForStartup(SubService subService)
		{
			lock (m_listStartupSubServices)
			{
				m_listStartupSubServices.Add(subService);
			}
		}

		/// <summary>
		/// Searches the main list first and then the startup list, matching Name against the
		/// address's ModuleName; null when neither has it.
		/// </summary>
		protected override SubService GetSubService(ModuleServiceAddress serviceTo)
		{
			lock (m_ListSubServices)
			{
				foreach (SubService subService in m_ListSubServices)
				{
					if (subService.Name == serviceTo.ModuleName)
						return subService;
				}
			}

			lock (m_listStartupSubServices)
			{
				foreach (SubService subService in m_listStartupSubServices)
				{
					if (subService.Name == serviceTo.ModuleName)
						return subService;
				}
			}

			return null;
		}

		protected override SubService GetNewSubService()
		{
			return new ContainerModuleService(GetNewSubModuleMain());
		}

		protected abstract ISubModuleMain GetNewSubModuleMain();

		/// <summary>
		/// Virtual so a derived main module can hand sub-modules its own context type.
		/// </summary>
		protected internal virtual SubModuleContext GetNewSubModuleContext(ContainerModuleService containerModuleService)
		{
			return new SubModuleContext(containerModuleService);
		}

		protected override void DeleteRemovedModuleConfigurationItems()
		{
			base.DeleteRemovedModuleConfigurationItems();

			List<string> curModuleNames;
			lock (m_ListSubServices)
			{
				curModuleNames = m_ListSubServices.Cast<SubService>().Select(s => s.Name).ToList();
			}
			
			// Skipped when there are no sub-services, so an empty name list is never passed to the
			// delete.
			if (curModuleNames.Any())
				ModuleDataManager.DeleteSubModulesExcept(MSMQName, curModuleNames);
		}

		protected override MainModuleFlags Flags => MainModuleFlags.KeepSubServicesRunningOnConfigFromOtherServer;

		public bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
		{
			return ModuleCommunicator.PutMessageBackToInQueue(xmlMessage);
		}
	}
}
