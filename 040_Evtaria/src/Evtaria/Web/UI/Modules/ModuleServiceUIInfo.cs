/*
 * Describes one service of a module for the UI, built from ModuleServiceDetails and the owning
 * ModuleUIInfo. Most state is fixed at construction. The event provider is fetched lazily and
 * cached with an expiry that depends on the module type, and Icon and IsVirtualService read
 * through that cache.
 */
using System;
using Evtaria.Modules;
using Evtaria.Common.Collections;
using Evtaria.Models.Events;
using Evtaria.Models.Modules;
using Evtaria.Xml;
using Evtaria.Web.UI.Policies;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Events;
using System.Linq;

namespace Evtaria.Web.UI.Modules
{
	[Serializable()]
	public class ModuleServiceUIInfo
	{
        /// <summary>
        /// Null until the first Provider read, and again after ResetEventProvider.
        /// </summary>
        private Expirable<EventProviderInfo> m_provider;

		//---------------------------------------------
		// Interface
		//---------------------------------------------
        public int? ConfigItemId { get; internal set; }
        public Guid ServiceId { get; private set; }
        public int? ModuleServiceId { get; internal set; }

        public string Name { get; internal set; }

        public bool IsActive { get; internal set; }
        public string StatusDescription { get; private set; }
		public ServiceHealths StatusCode { get; private set; }

        public DateTime LastStatusUpdate { get; private set; }

		public ModuleUIInfo Module { get; internal set; }
        public int? ServerID { get; private set; }

        public bool IsLocal { get; private set; }

        public int[] TenantIDs { get; set; }

		public string Icon
		{
            get
            {
				// Uses the module icon when set, otherwise the provider's image URL; with no
				// provider, it returns the module's empty icon.
				if (!string.IsNullOrEmpty(Module.Icon)) 
					return Module.Icon;
				else if (Provider != null) 
					return Provider.ImageUrl;
                else 
				    return Module.Icon;
            }
		}

        public EventProviderInfo Provider
        {
            get 
            {
                // Refetches when nothing is cached or the cache expired; without a module nothing
                // is fetched, and any cached value is returned.
                if (m_provider == null || m_provider.IsExpired)
                {
                    if (Module != null)
                    {
                        EventProviderInfo provider = EventProviderManager.GetEventProviderByModuleService(this, false)?.ToEventProviderInfo(true);
                        TimeSpan expirationTime;
                        // Example: an MSIN submodule whose provider has no parameters but whose
                        // ServiceId is set is refreshed every 10 seconds; any other kind of module
                        // waits 10 minutes.
                        if (!Module.IsSubModule || Module.ConfigurationType != ConfigurationTypes.MSIN )
                            expirationTime = TimeSpan.FromMinutes(10);  //check for mmservalert instances only every 10 minutes
                        else if (provider != null && provider.EventParameters != null && provider.EventParameters.Any())
                            expirationTime = TimeSpan.FromMinutes(1);   // vastly adding and/or removing parameters only needs to be updated once a minute
                        else if (ServiceId != Guid.Empty)
                            expirationTime = TimeSpan.FromSeconds(10);  // Frequent refresh for gateway configuration, so we don't have to push virtual service names
                        else
                            expirationTime = TimeSpan.FromMinutes(1);   // (Perhaps) wait until components settled to push new instance

                        // A null provider is cached too, so a missing provider is not looked up
                        // again until expiry.
                        m_provider = new Expirable<EventProviderInfo>(provider, expirationTime);
                        return provider;
                    }
                }
                return m_provider?.Value;
            }
        }

        /// <summary>
        /// Forces the next Provider read to fetch again.
        /// </summary>
        public void ResetEventProvider()
        {
            m_provider = null;
        }

        public bool IsVirtualService
        {
            get 
            {
				// Reading this can trigger a provider fetch when the cache is empty or expired.
				return (Provider != null); 
            }
        }

        public Evtaria.Xml.ModuleServiceAddress ServiceAddress
        {
            get 
            { 
                // The address is parsed from "<module address>/<service name>".
                return Xml.ModuleServiceAddress.FromString(string.Format("{0}/{1}", Module.ModuleAddressString, Name)); 
            }
        }

        internal ModuleServiceUIInfo(ModuleUIInfo module)
		{
			Module = module;
			// Modules without sub-services use the module's display name as the service name.
			if (!Module.SupportsSubServices)
				Name = Module.DisplayName;				
		}
        
        internal ModuleServiceUIInfo(ModuleUIInfo module, ModuleServiceDetails moduleServiceInfo, bool bIsLocal) : this(module)
        {           
			ConfigItemId = moduleServiceInfo.ConfigurationItemID;
            ModuleServiceId = moduleServiceInfo.ModuleServiceID;
            TenantIDs = moduleServiceInfo.TenantIDs;
			
			// Only modules with sub-services take the name from the details, replacing nothing set
			// by the base constructor.
			if (Module.SupportsSubServices)
				Name = global::StringFormatter.ResolveName(moduleServiceInfo.Name);
	
            IsActive = moduleServiceInfo.IsActive;
            StatusCode = EnumHelper.ConvertEnum<ServiceHealths>(moduleServiceInfo.StatusCode, ServiceHealths.Unknown);
			// The German status text is used when the thread language is German and such a text
			// exists.
			if (LanguageDisplayManager.IsCurrentThreadLanguageGerman() && !string.IsNullOrEmpty(moduleServiceInfo.StatusDescription_DE))
        		StatusDescription = moduleServiceInfo.StatusDescription_DE;
        	else
        		StatusDescription = moduleServiceInfo.StatusDescription;

            // A missing or unparsable ServiceID becomes Guid.Empty instead of failing
            // construction.
            if (string.IsNullOrEmpty(moduleServiceInfo.ServiceID))
				ServiceId = Guid.Empty;
			else
			{
				try
				{
					ServiceId = new Guid(moduleServiceInfo.ServiceID);
				}
				catch
				{
					ServiceId = Guid.Empty;
				}
			}
			
            LastStatusUpdate = moduleServiceInfo.LastStatusUpdate;
			// Inactive services show an empty description, overriding the choice above.
			if (!IsActive)
				StatusDescription = "";
			
            ServerID = moduleServiceInfo.ServerID;

            IsLocal = bIsLocal;
        }

        public override string ToString()
        {
            // Null name or module is printed as "null".
            return string.Format("{0} - Status: {1}; Module: {2}", (Name == null ? "null" : Name), StatusCode, (Module == null ? "null" : Module.ToString()));
        }
	}
}
