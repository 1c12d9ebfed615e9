/*
 * Groups ModuleServiceUIInfo entries under one set, whose name and id are taken from explicit
 * values or, failing those, from a default service picked among the entries. Addresses lists each
 * entry's service address, which ConvertFromModulesAndConnectionsDisplay uses to expand a set into
 * conditions.
 */
using Evtaria.Common.Conversion;
using Evtaria.Xml;
using Evtaria.Web.UI.Policies;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.Modules
{
    public class ModuleServiceSet
    {
		/// <summary>
		/// Id given to placeholder sets made by GetUnknownModuleServiceSet.
		/// </summary>
		public const int ID_UNKNOWN = -10;

        private List<ModuleServiceUIInfo> m_listServices = new List<ModuleServiceUIInfo>();
        private ModuleServiceUIInfo m_defaultService = null;
        private string m_strName = null;
        private int? m_nId = null;

		public ModuleSet ModuleSet { get; set; }

        public List<ModuleServiceUIInfo> Services
        {
            get { return m_listServices; }
        }

        public ModuleServiceUIInfo DefaultService
        {
            get 
            { 
                // The pick is cached once found, so later changes to Services do not change it.
                if (m_defaultService == null)
                {
                    // The first entry whose module queue is mmhttpsvr wins and ends the scan.
                    // Before that, each local entry replaces the previous pick, so without such an
                    // entry the last local one is kept.
                    foreach (ModuleServiceUIInfo service in m_listServices)
                    {
                        if (service.Module != null && service.Module.QueueName == "mmhttpsvr")
                        {
                            //if there are multiple mmhttpsvr instances, select the one in the service address of the source in the email notification which condition retrieves the conditiongroup.
                            //e.g. mmwebserver-cfg is in the email notification, then select mmhttpsvr-cfg because MMHttpSvr serves mmwebserver
                            List<ModuleServiceUIInfo> listServiceFilter = m_listServices.Where(s => s.Name == service.Name && s.Module != null && s.Module.QueueName == service.Module.QueueName).Select(s => s).ToList();
                            if (listServiceFilter.Count > 1)
                            {
                                m_defaultService = listServiceFilter.FirstOrDefault(s => s.IsLocal);
                                if (m_defaultService == null)
                                    m_defaultService = service;
                            }
                            else
                                m_defaultService = service;
                            break;
                        }
                        else
                        {
                            if (service.IsLocal)
                                m_defaultService = service;
                        }
                    }

                    // Falls back to the first entry; an empty list leaves the default null.
                    if (m_defaultService == null && m_listServices.Count > 0)
                        m_defaultService = m_listServices[0]; 
                }
                
                return m_defaultService;
            }
        }

        /// <summary>
        /// Returns the explicit name if one was set, otherwise the default service's name.
        /// </summary>
        public string Name
        {
            get 
            {
                if (m_strName != null)
                    return m_strName;
                else
                    return DefaultService.Name;
            }
            set 
            {
                m_strName = value;
            }
        }

        /// <summary>
        /// Returns the explicit id if one was set, otherwise the default service's ConfigItemId.
        /// </summary>
        public int? Id
        {
            get
            {
                if (m_nId != null)
                    return m_nId;
                else
                    return DefaultService.ConfigItemId;
            }
            set
            {
                m_nId = value;
            }
        }

        public bool IsUnknown { get; protected set; }

        /// <summary>
        /// Builds a new list on each read, with one address per service, in list order.
        /// </summary>
        public List<ModuleServiceAddress> Addresses
        {
            get
            {
                List<ModuleServiceAddress> listAddresses = new List<ModuleServiceAddress>();
                foreach (ModuleServiceUIInfo service in this.Services)
                    listAddresses.Add(service.ServiceAddress);
                return listAddresses;
            }
        }

        /// <summary>
        /// Makes a placeholder with no services, IsUnknown set, the given name and ID_UNKNOWN, so
        /// Name and Id never reach DefaultService.
        /// </summary>
        public static ModuleServiceSet GetUnknownModuleServiceSet(ModuleSet moduleSet, string strServiceName)
        {
            return new ModuleServiceSet 
            { 
                ModuleSet = moduleSet, 
                IsUnknown = true, 
                Name = strServiceName, 
                Id = ID_UNKNOWN
            };
        }
    }
}
