using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Components;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using Evtaria.Modules;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Modules
{
	/// <summary>
	/// The module options that the configuration pages read: the module's own option bits, and
	/// Visible for a module that the gallery shows.
	/// </summary>
	[Flags]
	public enum ModuleUIOptions
	{
		None = 0,
		CreateSubServices = ModuleOptionsDB.SubServicesSupported,
		Visible = 0x100
	}

	/// <summary>
	/// A module of the MMEA database as the configuration pages show it: its database record, the
	/// component information that the kernel returned for it, its services and its configuration.
	/// </summary>
	[Serializable]
	public class ModuleUIInfo : ModuleInfo
	{
		private List<ModuleServiceUIInfo> m_services = new List<ModuleServiceUIInfo>();
		[NonSerialized]
		private ModuleConfigurationBase m_configuration;

		public ModuleUIInfo()
		{
			IsValid = true;
		}

		public ModuleUIInfo(Evtaria.DataAccess.EA.Database.Module dbModule, ModuleInitializationStatuses status, ComponentInformation componentInformation, ModuleUIInfo containerModule)
			: this()
		{
			ContainerModule = containerModule;
			Update(dbModule, status, componentInformation);
		}

		public void Update(Evtaria.DataAccess.EA.Database.Module dbModule, ModuleInitializationStatuses status, ComponentInformation componentInformation)
		{
			dbModule.ToModuleInfo(this);
			InitializationStatus = status;
			ComponentInformation = componentInformation;
		}

		public ModuleUIInfo ContainerModule { get; private set; }

		public ComponentInformation ComponentInformation { get; set; }

		public ModuleInitializationStatuses InitializationStatus { get; set; }

		/// <summary>
		/// False for a sub module that the database marks as deactivated: it is still listed.
		/// </summary>
		public bool IsValid { get; set; }

		public DateTime? SubModulesLastRefresh { get; set; }

		public new ModuleUIOptions Options
		{
			get { return (ModuleUIOptions)base.Options | (IsValid ? ModuleUIOptions.Visible : ModuleUIOptions.None); }
			set { base.Options = (ModuleOptionsDB)(value & ~ModuleUIOptions.Visible); }
		}

		public bool ConfigurableViaHttp
		{
			get { return base.Options.HasFlag(ModuleOptionsDB.ConfigurableViaHttp); }
		}

		public bool IsLoaded
		{
			get { return InitializationStatus == ModuleInitializationStatuses.Initialized; }
		}

		public bool IsLicensedAndLoaded
		{
			get { return ComponentInformation != null && ComponentInformation.Licensed && ComponentInformation.LoadComponent; }
		}

		/// <summary>
		/// The kernel did not say how the module stands.
		/// </summary>
		public bool UnknownStatus
		{
			get { return InitializationStatus == ModuleInitializationStatuses.Undefined || InitializationStatus == ModuleInitializationStatuses.ComponentInformationNotReturnedFromKernel; }
		}

		public bool IsKernelFunctionalModule
		{
			get { return ConfigurationType == ConfigurationTypes.Kernel; }
		}

		/// <summary>
		/// The name of the component that the kernel knows the module by, where it differs from the
		/// module's name in the database.
		/// </summary>
		public string LegacyModuleName
		{
			get
			{
				string strName = ComponentInformation?.Name;
				return strName != ModuleName ? strName : null;
			}
		}

		public List<MediaType.MediaTypes> MediaTypeList
		{
			get
			{
				return Enum.GetValues(typeof(MediaType.MediaTypes)).Cast<MediaType.MediaTypes>()
					.Where(m => m != MediaType.MediaTypes.Unknown && m != MediaType.MediaTypes.All && m != MediaType.MediaTypes.Not && (MediaTypes & m) == m)
					.ToList();
			}
		}

		public new List<string> Tags
		{
			get { return (base.Tags ?? string.Empty).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList(); }
		}

		public ModuleServiceAddress ModuleAddress
		{
			get { return new ModuleServiceAddress { QueueName = QueueName, ModuleName = ModuleName }; }
		}

		public string ModuleAddressString
		{
			get { return ModuleAddress.ToString(); }
		}

		/// <summary>
		/// The event provider of the module itself.
		/// </summary>
		public Evtaria.DataAccess.EA.Database.EventProvider Provider
		{
			get { return Evtaria.Web.UI.Policies.EventProviderManager.GetEventProviderByModule(this, false); }
		}

		/// <summary>
		/// One policy can take the events of all the module's connections: the module has
		/// connections and an event provider of its own.
		/// </summary>
		public bool CanCreatePolicyForAllConnections
		{
			get { return SupportsSubServices && Provider != null; }
		}

		public List<ModuleServiceUIInfo> Services
		{
			get { return m_services; }
		}

		public List<ModuleServiceUIInfo> LocalServices
		{
			get { return m_services.Where(s => s.IsLocal).ToList(); }
		}

		/// <summary>
		/// Created on first use: the REST API clients live in the database, every other module is
		/// configured through its configuration queue.
		/// </summary>
		public ModuleConfigurationBase Configuration
		{
			get
			{
				if (m_configuration == null)
				{
					if (ModuleName == "RestAPI")
						m_configuration = new ModuleConfigurationRestAPI(this);
					else
						m_configuration = new ModuleConfigurationXml(this);
				}
				return m_configuration;
			}
			set { m_configuration = value; }
		}
	}

	/// <summary>
	/// Modules are the same when they have the same module name.
	/// </summary>
	public class ModuleUIInfoComparer : IEqualityComparer<ModuleUIInfo>
	{
		public bool Equals(ModuleUIInfo x, ModuleUIInfo y)
		{
			if (x == null || y == null)
				return x == y;
			return x.ModuleName == y.ModuleName;
		}

		public int GetHashCode(ModuleUIInfo obj)
		{
			return obj.ModuleName == null ? 0 : obj.ModuleName.GetHashCode();
		}
	}
}
