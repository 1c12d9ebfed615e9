using Evtaria.Common.DynamicAssemblies;
using Evtaria.Common.ModuleSettings;
using Evtaria.Xml;
using System;
using System.Runtime.Remoting.Lifetime;

namespace Evtaria.Modules.SubModule
{
	/// <summary>
	/// Context handed to a sub-module, as a MarshalByRefObject, so calls on it run in the owning
	/// service. Its properties read the service's and container's current values on each call;
	/// SendMessage, PutMessageBackToInQueue, IsLicensed and SetStatus forward to them. Its remoting
	/// lease is set at creation and can be sponsored through RegisterForLifeTimeService.
	/// </summary>
	public class SubModuleContext : MarshalByRefObject
	{
		public bool IsActive => ContainerModuleService.IsActive;

		public string ModuleName => ContainerModuleService.Name;

		public string MSMQName => ContainerModuleService.ContainerMainModule.MSMQName;

		public string NTServiceName => ContainerModuleService.ContainerMainModule.NTServiceName;

		public ModuleSettings ModuleSettings => ContainerModuleService.ContainerMainModule.ModuleSettings;

		public int MaxAllowedSubServices => ContainerModuleService.ContainerMainModule.MaxAllowedSubServices;

		private ContainerModuleService ContainerModuleService { get; set; }
				
		/// <summary>
		/// Set by callers; not linked to ContainerModuleService.LicenseType.
		/// </summary>
		public SubModuleLicenseTypes LicenseType { get; set; }

		public SubModuleContext(ContainerModuleService containerModuleService)
		{
			ContainerModuleService = containerModuleService;
		}

		internal bool SendMessage(CXMLMessage xmlMessage)
		{
			return ContainerModuleService.ContainerMainModule.SendMessage(xmlMessage);
		}

		internal bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
		{
			return ContainerModuleService.ContainerMainModule.PutMessageBackToInQueue(xmlMessage);
		}

		internal void ModuleStarted()
		{
		}
		
		internal bool IsLicensed()
		{
			return ContainerModuleService.ContainerMainModule.IsSubModuleLicensed(ContainerModuleService);
		}

		internal void SetStatus(SubModuleStatus status)
		{
			ContainerModuleService.SetSubModuleStatus(status);
		}

		public override object InitializeLifetimeService()
		{
			var lease = base.InitializeLifetimeService() as ILease;
            // Lease times can only be changed while the lease is in its Initial state: 60 s
            // initial life, 60 s renewal per call, and up to 300 s to wait for a sponsor.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromMilliseconds(60000.0);
                lease.SponsorshipTimeout = TimeSpan.FromMilliseconds(300000.0);
                lease.RenewOnCallTime = TimeSpan.FromMilliseconds(60000.0);
			}
			return lease;
		}

		private bool m_bRegisteredForLifeTime;

		public virtual bool RegisterForLifeTimeService(LifeTimeServicesSponsor sponsor)
		{
			// Registers at most once; if the sponsor refuses, the flag stays false and the next
			// call tries again.
			if (m_bRegisteredForLifeTime)
				return true;

			m_bRegisteredForLifeTime = sponsor.Register(this, GetType().Name);
			return m_bRegisteredForLifeTime;
		}
	}
}
