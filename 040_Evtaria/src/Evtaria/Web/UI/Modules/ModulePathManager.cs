/*
 * Resolves a module or service path string or address into a ModulePathInfo in two stages, then
 * builds display text from it. GetBasicPathInfo parses the input, which may be an address starting
 * with "/", a service GUID, a module key, a module set id or a service key, into names and an
 * address. GetAdditionalModulePathInfo then looks up the module, module set, service and service
 * set and picks ModuleDisplay. Most public methods run both stages; the two that take names build
 * the info by hand and run only the second stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

using global::Resources;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Policies;
using Evtaria.Models.Events;
using Evtaria.Configuration;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Xml;
using Evtaria.Models.Modules;
using Evtaria.Configuration.Components;

namespace Evtaria.Web.UI.Modules
{
    public static class ModulePathManager
    {
        //---------------------------------------------
        // Path, module/service key/set/name/display name
        //---------------------------------------------
        private static ModulePathInfo GetBasicPathInfo(string strPath)
        {
            // A null or empty path gives an info with only Path set; the second stage then leaves
            // it unchanged because ModuleName is empty.
            ModulePathInfo path = new ModulePathInfo{Path = strPath};
            if (string.IsNullOrEmpty(strPath))
                return path;
            
            // A leading "/" is parsed as an address string, and the names are copied from the
            // parsed address.
            if (strPath.StartsWith("/"))
            {
                path.Address = global::Evtaria.Xml.ModuleServiceAddress.FromString(strPath);
                path.ModuleName = path.Address.ModuleName;
                path.QueueName = path.Address.QueueName;
                path.ServiceName = path.Address.ServiceName;
            }
            else if (Converter.IsGuid(strPath))
            {
                path.Service = ModuleManager.GetModuleService(strPath);
                if (path.Service != null)
                {
                    path.ModuleName = path.Service.Module.ModuleName;
                    path.QueueName = path.Service.Module.QueueName;
                    path.ServiceName = path.Service.Name;
                }
            }
            else
            {
                path.Module = ModuleManager.GetModule(strPath);
                if (path.Module != null)
                {
                    path.ModuleName = path.Module.ModuleName;
                    path.QueueName = path.Module.QueueName;
                }
                else
                {
                    path.ModuleSet = ModuleSetManager.GetModuleSet(strPath);
                    if (path.ModuleSet != null)
                    {
                        path.ModuleName = path.ModuleSet.DefaultModule.ModuleName;
                        path.QueueName = path.ModuleSet.DefaultModule.QueueName;
                    }
                    else
                    {
                        path.Service = ModuleManager.GetModuleService(strPath);
                        if (path.Service != null)
                        {
                            path.ModuleName = path.Service.Module.ModuleName;
                            path.QueueName = path.Service.Module.QueueName;
                            path.ServiceName = path.Service.Name;
                        }
                    }
                }
            }

            if (path.ModuleName == "WebConnector" || (path.ModuleName == "EventProviderAPI" && path.QueueName == "mmwebconnector"))    //no subservices for web connector. Conditions in email notifications are done against mmwebconnector-cfg, not /EventProviderAPI/mmwebconnector
                path.ServiceName = null;

            if (path.Address != null && path.Address.QueueName == "mmserver-cfg")   //queue name to mmserver-cfg is implicit. Display without queue name
                path.Address = null;

            // Builds an address from the names when none was parsed or it was dropped above,
            // leaving out an mmserver-cfg queue. Example: M, mmserver-cfg, S gives an address with
            // module M, no queue and service S.
            if (path.Address == null && !string.IsNullOrEmpty(path.ModuleName))
            {
                string queueName = path.QueueName;
                if (queueName == "mmserver-cfg")
                    queueName = null;

                path.Address = new Xml.ModuleServiceAddress { ModuleName = path.ModuleName, QueueName = queueName, ServiceName = path.ServiceName };
            }

            return path;
        }
        
        /// <summary>
        /// The address overload uses the address string as Path and copies its names, with no
        /// lookups and without the WebConnector or mmserver-cfg adjustments.
        /// </summary>
        private static ModulePathInfo GetBasicPathInfo(Evtaria.Xml.ModuleServiceAddress address)
        {
            ModulePathInfo path = new ModulePathInfo{Path = address.ToString(), Address = address};
            path.ModuleName = path.Address.ModuleName;
            path.QueueName = path.Address.QueueName;
            path.ServiceName = path.Address.ServiceName;
            return path;
        }
        
        /// <summary>
        /// Each lookup runs only while its field is still null, so anything found by
        /// GetBasicPathInfo is kept.
        /// </summary>
        private static void GetAdditionalModulePathInfo(ModulePathInfo path)
        {
            if (string.IsNullOrEmpty(path.ModuleName))
                return;

            // Routing paths get no module lookup.
            if (path.Module == null && !path.IsRoutingPath)
            {
                if (!string.IsNullOrEmpty(path.QueueName))
                {
                    path.Module = ModuleManager.GetModule(path.ModuleName, path.QueueName);
                    
                    //workaround to ignore queue name which is wrongly set in event parameters of EventProviderAPI source
                    //e.g. get latest version for EventProviderAPI/mmdmswebserver even is mmdmcomexec-cfg is given
                    if (path.Module == null)
                        path.Module = ModuleManager.GetModule(path.ModuleName);
                }
                else
                    path.Module = ModuleManager.GetModule(path.ModuleName);
            }

			// The module set is looked up by module name only once a module has been found.
			if (path.ModuleSet == null && path.Module != null)
				path.ModuleSet = ModuleSetManager.GetModuleSetByModuleName(path.ModuleName);

            if (path.Service == null && !string.IsNullOrEmpty(path.ServiceName) && path.Module != null)
            {
                List<ModuleServiceUIInfo> listServices = path.Module.Services.Where(s => s.Name == path.ServiceName).ToList();
                if (listServices.Count == 0)         
                {
                    // For routing modules, when no service matches by name, the service id is
                    // resolved from the full path; any exception from that lookup is swallowed,
                    // and no service is set.
                    if (path.Module.ConfigurationType == ConfigurationTypes.Routing)
                    {
                        try
                        {
                            Guid? serviceId = RoutingManager.GetServiceId(path.Path);
                            if (serviceId.HasValue)
                                listServices = path.Module.Services.Where(s => s.ServiceId == serviceId.Value).ToList();
                        }
                        catch
                        {
                        }
                    }
                }

                // With several matches, a local service is preferred, otherwise the first one is
                // taken.
                if (listServices.Count > 1)
                {
                    path.Service = listServices.FirstOrDefault(s => s.IsLocal);
                    if (path.Service == null)
                        path.Service = listServices[0];
                }                
                else if (listServices.Count == 1)
                    path.Service = listServices[0];

                // ServiceName is replaced by the matched service's name, which can differ after
                // the routing id lookup.
                if (path.Service != null && path.ServiceName != path.Service.Name)
                    path.ServiceName = path.Service.Name;
            }
				
			// The service set is matched by name inside the module set; if it stays null while a
			// ServiceName exists, IsInvalid reports true.
			if (path.ModuleSet != null && !string.IsNullOrEmpty(path.ServiceName))
				path.ServiceSet = path.ModuleSet.Services.FirstOrDefault(s => s.Name == path.ServiceName);

            if (path.IsRoutingPath)
            {
                string strServiceName = path.ServiceName;
                if (path.ServiceName == null)
                    strServiceName = string.Empty;

                // Example: module "M" with no service name displays as "M ()".
                path.ModuleDisplay = string.Format("{0} ({1})", path.ModuleName, strServiceName);
            }
            else if (path.ModuleSet != null)
                path.ModuleDisplay = path.ModuleSet.Display;
            else if (path.Module != null)                
                path.ModuleDisplay = path.Module.DisplayName;
            else
            {
                // Without a module or set, the display name falls back to the string table, then
                // the component manager, then the raw module name.
                path.ModuleDisplay = GetModuleDisplayFromStringTable(path.ModuleName);
                if (path.ModuleDisplay == null)
                {
                    path.ModuleDisplay = GetModuleDisplayFromComponentManager(path.ModuleName);
                    if (path.ModuleDisplay == null)
                        path.ModuleDisplay = path.ModuleName;
                }
            }                

            // An empty display name from a set or module also falls back to the module name.
            if (string.IsNullOrEmpty(path.ModuleDisplay))
                path.ModuleDisplay = path.ModuleName;
		}
        
		/// <summary>
		/// WebPortal is special-cased. Other names are turned into a resource key: spaces become
		/// underscores, hyphens are removed and the result is upper-cased, so "Web-Con nector"
		/// gives COMPONENT_DISPLAYNAME_WEBCON_NECTOR. A missing or empty resource gives null.
		/// </summary>
		public static string GetModuleDisplayFromStringTable(string strModuleName)
        {
            if (strModuleName == "WebPortal")
                return StringTable.COMPONENT_DISPLAYNAME_WEBPORTAL;
                
            string strResourceIndex = string.Format ("COMPONENT_DISPLAYNAME_{0}", strModuleName.Replace(" ", "_").Replace("-", "").ToUpper());
            string strValue = StringTable.ResourceManager.GetString(strResourceIndex);
            if (!string.IsNullOrEmpty(strValue))
                return strValue;

            return null;
        }
        
        /// <summary>
        /// The first component whose Name matches decides the result; an empty display name or no
        /// match gives null.
        /// </summary>
        private static string GetModuleDisplayFromComponentManager(string strModuleName)
		{
			Dictionary<string, ComponentInformation> dicComponentInfo = ComponentManagerProxy.Instance.GetAllComponents();
			if (dicComponentInfo != null)
			{
				foreach (string strKey in dicComponentInfo.Keys)
				{
					if (strModuleName == dicComponentInfo[strKey].Name)
					{
						if (string.IsNullOrEmpty(dicComponentInfo[strKey].DisplayName))
							return null;
						else
							return dicComponentInfo[strKey].DisplayName;
					}
				}
			}

			return null;
		}
        
        //---------------------------------------------
        // Display strings
        //---------------------------------------------
        private static string GetServiceAndModuleDisplay(ModulePathInfo path)
        {
            if (string.IsNullOrEmpty(path.ModuleName))
                return string.Empty;

            if (string.IsNullOrEmpty(path.ServiceName))
                return path.ModuleDisplay;
				
			// Example: service "S" and module display "Mod" give "S (Mod)", but a service named "S
			// (x)" gives "S (x) - Mod" to avoid nested parentheses.
			if (path.ServiceName.IndexOf("(") != -1)
				return string.Format("{0} - {1}", path.ServiceName, path.ModuleDisplay);
			else
				return string.Format("{0} ({1})", path.ServiceName, path.ModuleDisplay);
        }

        /// <summary>
        /// Returns the service name alone when present, otherwise the module display; empty when no
        /// module name is known.
        /// </summary>
        private static string GetServiceOrModuleDisplay(ModulePathInfo path)
        {
            if (string.IsNullOrEmpty(path.ModuleName))
                return string.Empty;

            if (!string.IsNullOrEmpty(path.ServiceName))
                return path.ServiceName;				

			return path.ModuleDisplay;
        }
                
        //---------------------------------------------
        // Public Methods
        //---------------------------------------------
        
        public static ModulePathInfo GetModulePathInfo(string strPath)
        {
			ModulePathInfo path = GetBasicPathInfo(strPath);
			GetAdditionalModulePathInfo(path);
		    return path;
        }

        public static string GetServiceAndModuleDisplay(string strPath)
        {
			ModulePathInfo path = GetBasicPathInfo(strPath);
			GetAdditionalModulePathInfo(path);
       		return GetServiceAndModuleDisplay(path);
        }

        public static string GetServiceAndModuleDisplay(Evtaria.Xml.ModuleServiceAddress serviceAddress)
        {
            ModulePathInfo path = GetBasicPathInfo(serviceAddress);
            GetAdditionalModulePathInfo(path);
            return GetServiceAndModuleDisplay(path);
        }

        public static string GetServiceOrModuleDisplay(string strPath)
        {
			ModulePathInfo path = GetBasicPathInfo(strPath);
			GetAdditionalModulePathInfo(path);
       		return GetServiceOrModuleDisplay(path);
        }

        /// <summary>
        /// Skips parsing; the built Path "/M/S" is still used for the routing prefix check and the
        /// routing service id lookup.
        /// </summary>
        public static string GetServiceOrModuleDisplay(string strModuleName, string strServiceName)
        {
			ModulePathInfo path = new ModulePathInfo
			{
				Path = string.Format("/{0}/{1}", strModuleName, strServiceName), 
				ModuleName = strModuleName, 
				ServiceName = strServiceName
			};
			GetAdditionalModulePathInfo(path);
       		return GetServiceOrModuleDisplay(path);
        }            
        
        /// <summary>
        /// With an empty module name the lookups are skipped, and the built path is returned, e.g.
        /// "" gives "/".
        /// </summary>
        public static string GetModuleDisplayName(string strModuleName)
        {
			ModulePathInfo path = new ModulePathInfo
			{
				Path = string.Format("/{0}", strModuleName), 
				ModuleName = strModuleName
			};
			GetAdditionalModulePathInfo(path);

			if (string.IsNullOrEmpty(path.ModuleName))
				return path.Path;

			return path.ModuleDisplay;
        }
    }
}
