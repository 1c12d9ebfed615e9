/*
 * Manages message routes, each tying a media type and prefixes to a target service address. It
 * keeps the route table reached through RoutingDataManager in step with the "Services" list of the
 * "Internal Workload Manager" configuration, which is read and written through ConfigManager. A
 * route points either at one module service or at a failover list; a failover route is stored as a
 * workload member holding parallel ';'-joined address and GUID lists, while the route row itself
 * points at "/Internal Workload Manager/<route name>". Writes go through InsertOrUpdateRoute,
 * which first resolves every address with CheckAndUpdateRoutingService, then writes the workload
 * member, then the route row, and finally broadcasts a refresh and prunes workload members that no
 * route uses. The RefreshWorkMan flag is shared state: while it is set, the next workload
 * configuration read refreshes from the server, and that read clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Common.Definitions;
using Evtaria.Configuration;
using Evtaria.Common.Security;
using Evtaria.Common.Conversion;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Xml;
using Evtaria.Web.UI.Modules;
using Evtaria.Models.Modules;

namespace Evtaria.Web.UI
{
	public class RoutingManager
	{
		/// <summary>
		/// Filled from WebDiagnostics.Current on first access through Logger and reused for the
		/// life of this instance.
		/// </summary>
		private Evtaria.Common.Logging.CTraceLogger m_logger;
		private Evtaria.Common.Logging.CTraceLogger Logger
		{
			get
			{
				if (this.m_logger == null)
				{
					this.m_logger = WebDiagnostics.Current.Logger;
				}
				return this.m_logger;
			}
		}

		/// <summary>
		/// While true, the next workload configuration read asks for a refresh from the server;
		/// GetWorkloadRouteInfo and DeletedInvalidRoutesFromWorkloadManager set it back to false
		/// after reading, so one request is honored once.
		/// </summary>
		public bool RefreshWorkMan { get; set; }

		/// <summary>
		/// Gates failover routes: GetWorkloadRouteInfos and InsertOrUpdateRoute throw when this
		/// returns false.
		/// </summary>
		public static bool IsWorkloadManagerLicensed()
		{
			return ComponentManagerProxy.Instance.IsComponentLicensed("Internal Workload Manager");
		}

		/// <summary>
		/// Resolved lazily by the getter below; if GetInstance returns null, a ConfigException is
		/// thrown and nothing is cached, so the next access tries again.
		/// </summary>
		private Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager m_componentManager;
		private Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager ComponentManager
		{
			get
			{
				if (this.m_componentManager == null)
				{
					this.m_componentManager = Controls.ConfigurationControl.ComponentManager.GetInstance();
					if (this.m_componentManager == null)
					{
						throw new Controls.ConfigurationControl.ConfigException(Controls.ConfigurationControl.ComponentManager.InstanceNullError);
					}
				}
				return this.m_componentManager;
			}
		}

		/// <summary>
		/// Validates a route target and returns its normalized address, setting serviceGuid from
		/// the matching list member's ServiceId. The module named in the address must be licensed
		/// and have component information and item lists. The result is the module's own address
		/// plus "/service", plus "/&lt;media type&gt;" when the module supports more than one media
		/// type, so service Main on a two-media module becomes "&lt;module
		/// address&gt;/Main/&lt;media&gt;".
		/// </summary>
		private string CheckAndUpdateRoutingService(Controls.ConfigurationControl.ComponentManager compMan, string routeService, MediaType.MediaTypes mediaType, out Guid? serviceGuid)
		{
			serviceGuid = null;

			if (string.IsNullOrWhiteSpace(routeService))
			{
				throw new WebUIException(Resources.UserMessages.ROUTING_NO_CONNECTIONS);
			}

			var queueName = CXMLMessage.GetMQName(routeService);
			var moduleName = CXMLMessage.GetModuleName(routeService);
			var serviceName = CXMLMessage.GetServiceName(routeService);

			var module = ModuleManager.GetLicensedModule(moduleName, queueName);
			if (module == null)
			{
				throw new InvalidRouteException(string.Format(Resources.StringTable.ERROR_ROUTING_MODULE_NOT_LICENSED, moduleName));
			}

			var moduleConfigInfo = module.ComponentInformation;
			if (moduleConfigInfo == null)
			{
				throw new WebUIException(Resources.UserMessages.HEADER_ERROR_CONFIG_MESSAGE_LOST);
			}

			var itemList = compMan.GetComponentsItemLists(moduleConfigInfo);
			if (itemList == null)
			{
				throw new WebUIException(compMan.LastError);
			}

			var serviceAddress = moduleConfigInfo.ModuleAddress + "/" + serviceName;
			if (module.MediaTypeList != null && module.MediaTypeList.Count > 1)
			{
				serviceAddress += "/" + MediaType.MediaTypesToString(mediaType);
			}

			// Only lists flagged for Sending can host a route target; if there are none, the
			// module cannot send and the route is rejected.
			var proccessingLists = new List<ConfigItemList>();
			foreach (var list in itemList.Values)
			{
				if ((list.MessageProcessing & MessageProcessingType.Sending) == MessageProcessingType.Sending)
				{
					proccessingLists.Add(list);
				}
			}

			if (proccessingLists.Count == 0)
			{
				throw new InvalidRouteException(string.Format(Resources.StringTable.ERROR_ROUTING_MODULE_CAN_NOT_SEND, moduleConfigInfo.DisplayName));
			}

			// An empty service name targets the module as a whole and is accepted at the first
			// load-balancing sending list, leaving serviceGuid null. A named service must equal
			// some member's list-member name, and the first such member supplies the GUID. Lists
			// are tried in dictionary order.
			foreach (var list in proccessingLists)
			{
				if (string.IsNullOrEmpty(serviceName))
				{
					if (!list.LoadBalancing)
					{
						continue;
					}
					return serviceAddress;
				}

				foreach (var member in list.Members.Values)
				{
					if (Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager.FindListMemberName(member) != serviceName)
					{
						continue;
					}
					serviceGuid = member.ServiceId;
					return serviceAddress;
				}
			}

			// Reached only when no list matched; the message depends on whether a service name was
			// given.
			if (string.IsNullOrEmpty(serviceName))
			{
				throw new InvalidRouteException(string.Format(Resources.StringTable.ERROR_ROUTING_MODULE_SERVICE_REQUIRED, moduleConfigInfo.DisplayName));
			}
			throw new InvalidRouteException(string.Format(Resources.StringTable.ERROR_ROUTING_MODULE_NOT_A_SERVICE, moduleConfigInfo.DisplayName, serviceName));
		}

		/// <summary>
		/// Builds UI routes from all stored routes, silently leaving out any route whose conversion
		/// throws. This also deletes, from storage and configuration, each workload route whose
		/// failover list came back empty. Every caller, including UpdateRoutesForModuleService and
		/// DeleteRoutesForModuleService, therefore triggers this cleanup too.
		/// </summary>
		public List<MessageRouteUI> GetRoutes(bool orderByNameAsc = true)
		{
			var models = RoutingDataManager.GetAllRoutesOrderedByName(orderByNameAsc);
			var routes = new List<MessageRouteUI>();
			foreach (var model in models)
			{
				try
				{
					var route = this.CreateMessageRouteUI(model);
					routes.Add(route);
				}
				catch (Exception)
				{
					// ignore invalid routes
				}
			}

			// Delete Invalid routes from Workload Manager
			foreach (var route in routes.Where(r =>
												CXMLMessage.GetModuleName(r.Service) == "Internal Workload Manager"
												&& (r.FailOverRoutes is null || !r.FailOverRoutes.Any()))
										.ToList())
			{
				// The matches are copied with ToList before the loop, so removing from routes here
				// does not disturb the enumeration; DeleteRoute also removes the workload member
				// and sends a refresh.
				DeleteRoute(route.ID);
				routes.Remove(route);
			}

			return routes;
		}

		/// <summary>
		/// Unlike in GetRoutes, exceptions from building the UI route reach the caller here.
		/// </summary>
		public MessageRouteUI GetRoute(int id)
		{
			var model = RoutingDataManager.GetRoute(id);

			return this.CreateMessageRouteUI(model);
		}

		/// <summary>
		/// For a workload route, copies the distribution condition and the failover addresses and
		/// GUIDs from the workload member named by the address's service part. It asks for no
		/// refresh, though a pending RefreshWorkMan still causes one, and it throws when the
		/// workload manager is unlicensed.
		/// </summary>
		private MessageRouteUI CreateMessageRouteUI(MessageRoute route)
		{
			var messageRoute = new MessageRouteUI(route);
			if (CXMLMessage.GetModuleName(route.Service) == "Internal Workload Manager")
			{
				var workloadInfo = GetWorkloadRouteInfo(CXMLMessage.GetServiceName(route.Service), bRefreshFromServer: false);
				messageRoute.MessageDistributionType = (int)workloadInfo.Condition;
				messageRoute.FailOverRoutes = workloadInfo.Services.Select(s => s.ServiceAddress).ToArray();
				messageRoute.FailOverRoutesGuids = workloadInfo.Services.Select(s => s.ServiceID).ToArray();
			}

			return messageRoute;
		}

		/// <summary>
		/// Looks up one workload member by exact route name. When none exists, it returns defaults
		/// (Failover, queue limit 10000, refresh and max wait 60), which InsertOrUpdateRoute then
		/// writes for a new failover route.
		/// </summary>
		public WorkloadRouteInfo GetWorkloadRouteInfo(string strRouteName, bool bRefreshFromServer)
		{
			// The OR keeps a refresh already requested through RefreshWorkMan; the flag is cleared
			// right after the read.
			this.RefreshWorkMan |= bRefreshFromServer;
			var workLoadRouteInfos = RoutingManager.GetWorkloadRouteInfos(this.RefreshWorkMan);
			this.RefreshWorkMan = false;
			var routeInfo = workLoadRouteInfos.FirstOrDefault(r => r.RouteName == strRouteName);
			if (routeInfo == null)
			{
				routeInfo = new WorkloadRouteInfo()
				{
					Condition = WorkloadConditions.Failover,
					QueueLimit = 10000,
					RefreshTime = 60,
					MaxWaitTime = 60,
					RouteName = strRouteName
				};
			}

			return routeInfo;
		}

		/// <summary>
		/// Carries a rename of a module service into the stored routes. A null old name is replaced
		/// by the current name, so no rename happens and only GUID updates and GUID normalization
		/// remain. A route is saved through InsertOrUpdateRoute only when something in it changed.
		/// </summary>
		public void UpdateRoutesForModuleService(ModuleServiceUIInfo configItem, string strOldServiceName)
		{
			if (strOldServiceName is null)
			{
				strOldServiceName = configItem.Name;
			}

			var routes = this.GetRoutes();
			foreach (var route in routes)
			{
				if (route.FailOverRoutes != null && route.FailOverRoutes.Length > 0)
				{
					// case: failover service
					var changed = false;
					// The GUID list may be shorter than the address list; indexes stay paired, and
					// a missing GUID counts as no GUID.
					var failOverRoutes = new List<string>(route.FailOverRoutes);
					var failOverRoutesGuids = new List<string>(route.FailOverRoutesGuids);
					for (var i = 0; i < failOverRoutes.Count; i++)
					{
						var failOverRoute = failOverRoutes[i];
						Guid? failOverRouteGuid = null;
						if (i < failOverRoutesGuids.Count)
						{
							failOverRouteGuid = Converter.GetGuid(failOverRoutesGuids[i]);
						}

						var address = ModuleServiceAddress.FromString(failOverRoute);
						// Because && binds tighter than ||, this reads as (module matches and old
						// name matches) or GUID matches, so a GUID match alone selects the entry.
						if (((address.ModuleName == configItem.Module.ModuleName) ||
							 (address.ModuleName == configItem.Module.LegacyModuleName))
							&& (address.ServiceName == strOldServiceName) ||
							(failOverRouteGuid.HasValue && failOverRouteGuid.Value == configItem.ServiceId))
						{
							if (address.ServiceName != configItem.Name)
							{
								address.ServiceName = configItem.Name;
								changed = true;
							}
							// The entry is rewritten from the parsed address even when its name is
							// unchanged, but only a name or GUID difference marks the route as
							// changed.
							failOverRoutes[i] = address.ToString();
							if (i < failOverRoutesGuids.Count)
							{
								if (failOverRoutesGuids[i] != configItem.ServiceId.ToString())
								{
									failOverRoutesGuids[i] = configItem.ServiceId.ToString();
									changed = true;
								}
							}
							else
							{
								// Pads with empty strings so index i exists. With three addresses,
								// one GUID and a match at i = 2, two empty entries are added and
								// the GUID goes to position 2.
								for (var j = failOverRoutesGuids.Count; j < failOverRoutes.Count; ++j)
								{
									failOverRoutesGuids.Add(string.Empty);
								}
								failOverRoutesGuids[i] = configItem.ServiceId.ToString();
								changed = true;
							}
						}
					}

					if (changed)
					{
						route.SetServices(failOverRoutes.ToArray(), failOverRoutesGuids.ToArray());
						this.InsertOrUpdateRoute(route);
					}
				}
				else
				{
					// case: single service
					var changed = false;

					if (!string.IsNullOrEmpty(route.Service))
					{
						var address = ModuleServiceAddress.FromString(route.Service);
						if ((address.ModuleName == configItem.Module.ModuleName) ||
							(address.ModuleName == configItem.Module.LegacyModuleName))
						{
							if ((address.ServiceName == strOldServiceName) &&
								(address.ServiceName != configItem.Name))
							{
								address.ServiceName = configItem.Name;
								route.Service = address.ToString();
								route.ServiceID = configItem.ServiceId.ToString();
								changed = true;
							}
						}
					}

					// Apart from any rename, a stored ServiceID whose parsed GUID's ToString()
					// differs from the stored text is rewritten in that form and saved.
					var serviceGuid = Converter.GetGuid(route.ServiceID);
					if (serviceGuid.HasValue &&
						route.ServiceID != serviceGuid.ToString())
					{
						route.ServiceID = serviceGuid.ToString();
						changed = true;
					}

					if (changed)
					{
						this.InsertOrUpdateRoute(route);
					}
				}
			}
		}

		/// <summary>
		/// Removes a deleted module service from the stored routes, matching by module (current or
		/// legacy name) and current service name, or by GUID. Failover entries are removed one by
		/// one, and a route whose failover list becomes empty is deleted outright. A matching
		/// single-service route is deleted.
		/// </summary>
		public void DeleteRoutesForModuleService(ModuleServiceUIInfo configItem)
		{
			var routes = this.GetRoutes();
			foreach (var route in routes)
			{
				if (route.FailOverRoutes != null && route.FailOverRoutes.Length > 0)
				{
					// case: failover service
					var changed = false;
					var failOverRoutes = new List<string>(route.FailOverRoutes);
					var failOverRoutesGuids = new List<string>(route.FailOverRoutesGuids);
					for (var i = 0; i < failOverRoutes.Count; i++)
					{
						var failOverRoute = failOverRoutes[i];
						Guid? failOverRouteGuid = null;
						if (i < failOverRoutesGuids.Count)
						{
							failOverRouteGuid = Converter.GetGuid(failOverRoutesGuids[i]);
						}

						var address = ModuleServiceAddress.FromString(failOverRoute);
						if (((address.ModuleName == configItem.Module.ModuleName) ||
							 (address.ModuleName == configItem.Module.LegacyModuleName))
							&& (address.ServiceName == configItem.Name) ||
							(failOverRouteGuid.HasValue && failOverRouteGuid.Value == configItem.ServiceId))
						{
							// Removing shifts later entries down, so --i makes the loop visit the
							// same index again; the GUID is removed only if the GUID list reaches
							// that far.
							failOverRoutes.RemoveAt(i);
							if (i < failOverRoutesGuids.Count)
							{
								failOverRoutesGuids.RemoveAt(i);
							}
							--i;
							changed = true;
						}
					}

					if (changed)
					{
						if (failOverRoutes.Count == 0)
						{
							this.DeleteRoute(route.ID);
						}
						else
						{
							route.SetServices(failOverRoutes.ToArray(), failOverRoutesGuids.ToArray());
							this.InsertOrUpdateRoute(route);
						}
					}
				}
				else
				{
					// case: single service
					var changed = false;

					if (!string.IsNullOrEmpty(route.Service))
					{
						var address = ModuleServiceAddress.FromString(route.Service);
						if ((address.ModuleName == configItem.Module.ModuleName) ||
							(address.ModuleName == configItem.Module.LegacyModuleName))
						{
							if (address.ServiceName == configItem.Name)
							{
								changed = true;
							}
						}
					}

					// The GUID check runs only when the address did not already match; either
					// match deletes the route.
					if (!changed)
					{
						var serviceGuid = Converter.GetGuid(route.ServiceID);
						if (serviceGuid.HasValue && Converter.GetGuid(route.ServiceID).GetValueOrDefault() == configItem.ServiceId)
						{
							changed = true;
						}
					}

					if (changed)
					{
						this.DeleteRoute(route.ID);
					}
				}
			}
		}

		/// <summary>
		/// Prunes workload "Services" members whose Name matches no stored workload route's Name;
		/// InsertOrUpdateRoute names each member after its route. It stops quietly when there is no
		/// component manager, no license, a failed init or no list, and swallows any exception, so
		/// it never fails the caller.
		/// </summary>
		private void DeletedInvalidRoutesFromWorkloadManager()
		{
			var routes = RoutingDataManager.GetAllRoutes().Where(r => CXMLMessage.GetModuleName(r.Service) == "Internal Workload Manager").Select(r => r.Name);
			try
			{
				var compMan = Controls.ConfigurationControl.ComponentManager.GetInstance();
				if (compMan == null)
				{
					return;
				}
				if (compMan.IsComponentLicensed("Internal Workload Manager", false) == false)
				{
					return;
				}

				var configMan = new ConfigManager();
				if (configMan.Init("mmserver-cfg", false) == false)
				{
					return;
				}

				var itemList = configMan.GetConfigItemList("Internal Workload Manager", "Services", this.RefreshWorkMan);
				this.RefreshWorkMan = false;
				if (itemList == null)
				{
					return;
				}
				// IDs are collected first and removed afterwards, so the member dictionary is not
				// changed while it is enumerated; the configuration is written only if something
				// was removed.
				var membersToDeleteIds = new List<int>();
				foreach (var member in itemList.Members.Values)
				{
					var name = member.GetValue("Name");
					if (!routes.Contains(name))
					{
						membersToDeleteIds.Add(member.ID);
					}
				}

				foreach (var id in membersToDeleteIds)
				{
					itemList.Members.Remove(id);
				}

				if (membersToDeleteIds.Count > 0)
				{
					configMan.UpdateConfiguration("Internal Workload Manager", false);
				}
			}
			catch
			{
				// ignore exceptions that can occur on updating Workload-Manager routes
			}
		}

		public bool RouteExists(string strName)
		{
			return RoutingDataManager.RouteExists(strName);
		}

		/// <summary>
		/// A missing route is ignored. For a workload route, the member named by the address's
		/// service part is removed from a freshly read "Services" list and the configuration is
		/// saved before the row is deleted. A config init or read failure throws
		/// ApplicationException and leaves the row in place. This name match is case-sensitive,
		/// while InsertOrUpdateRoute ignores case.
		/// </summary>
		public void DeleteRoute(int id)
		{
			var route = RoutingDataManager.GetRoute(id);
			if (route == null)
			{
				return;
			}
			var moduleName = CXMLMessage.GetModuleName(route.Service);
			if (moduleName == "Internal Workload Manager")
			{
				var configManager = new ConfigManager();
				if (!configManager.Init("mmserver-cfg", false))
				{
					throw new ApplicationException(configManager.LastError);
				}
				var itemList = configManager.GetConfigItemList("Internal Workload Manager", "Services", true);
				if (itemList == null)
				{
					throw new ApplicationException(configManager.LastError);
				}
				var workloadRouteName = CXMLMessage.GetServiceName(route.Service);
				// -1 means no member was found; any ID of zero or more is treated as a real
				// member.
				int memberId = -1;
				foreach (var member in itemList.Members.Values)
				{
					var name = member.GetValue("Name");
					if (name == workloadRouteName)
					{
						memberId = member.ID;
						break;
					}
				}
				if (memberId >= 0)
				{
					itemList.Members.Remove(memberId);
					configManager.UpdateConfiguration("Internal Workload Manager", false);
				}
			}

			RoutingDataManager.Delete(id);
			this.NotifyRefreshRoutes();
		}

		/// <summary>
		/// Validates, resolves and stores a route, returning true whenever it finishes without
		/// throwing. All addresses are resolved before anything is written. The workload member is
		/// saved before the route row, and the refresh message and pruning come last.
		/// </summary>
		public bool InsertOrUpdateRoute(MessageRouteUI route)
		{
			if (CXMLMessage.GetModuleName(route.Service) == "Internal Workload Manager")
			{
				// A route whose own address already names the workload manager must carry at least
				// two failover entries.
				if (route.FailOverRoutes == null || route.FailOverRoutes.Length < 2)
				{
					throw new ApplicationException("Service for adding to MMROUTING is \"Internal Workload Manager\" but less than two routes were selected.");
				}
			}
			bool hasFailOverRoutes = route.FailOverRoutes != null && route.FailOverRoutes.Any();
			// A new route (ID zero or less) needs a unique name; an ID that no longer exists is
			// reset to 0, so the route is inserted instead of updated.
			if (route.ID <= 0)
			{
				if (RoutingDataManager.RouteExists(route.Name))
				{
					throw new WebUIException(Resources.StringTable.ERROR_ROUTING_NAMEEXISTS);
				}
			}
			else
			{
				if (!RoutingDataManager.RouteExists(route.ID))
				{
					route.ID = 0;
				}
			}

			// Throws ConfigException here if no component manager instance exists, before any
			// address is resolved.
			var compMan = this.ComponentManager;

			try
			{
				if (hasFailOverRoutes)
				{
					if (!IsWorkloadManagerLicensed())
					{
						throw new RoutingException(RoutingException.RoutingExceptionTypes.WorkloadManagerNotLicensed);
					}
					// The GUID array is rebuilt at the same length as FailOverRoutes, so the two
					// stay paired by index.
					route.FailOverRoutesGuids = new string[route.FailOverRoutes.Length];

					// Every service is checked and resolved, and its GUID, or an empty string,
					// is stored at the same index in FailOverRoutesGuids.
					for (var i = 0; i < route.FailOverRoutes.Length; ++i)
					{
						Guid? serviceGuid;
						route.FailOverRoutes[i] = CheckAndUpdateRoutingService(compMan, route.FailOverRoutes[i], route.MediaType, out serviceGuid);
						route.FailOverRoutesGuids[i] = !serviceGuid.HasValue ? string.Empty : serviceGuid.ToString();
					}
				}
				else
				{
					Guid? serviceGuid;
					route.Service = CheckAndUpdateRoutingService(compMan, route.Service, route.MediaType, out serviceGuid);
					route.ServiceID = !serviceGuid.HasValue ? string.Empty : serviceGuid.ToString();
				}
			}
			catch (InvalidRouteException e)
			{
				// Only InvalidRouteException is wrapped, with the failover or single-route
				// message; WebUIException and other exceptions from resolving pass through
				// unchanged.
				throw new WebUIException(string.Format(hasFailOverRoutes ? Resources.StringTable.ERROR_ROUTING_INVALID_ROUTE_FAIL_OVER : Resources.StringTable.ERROR_ROUTING_INVALID_ROUTE, e.Message), e);
			}

			if (hasFailOverRoutes)
			{
				// Reading with a refresh loads the member's current QueueLimit, RefreshTime and
				// MaxWaitTime, or the defaults for a new name, so saving a route keeps those
				// settings.
				var workloadInfo = this.GetWorkloadRouteInfo(route.Name, true);

				var configMan = new ConfigManager();
				if (!configMan.Init("mmserver-cfg", false))
				{
					throw GetExceptionFromConfigManager(configMan, route.ID);
				}

				var itemList = configMan.GetConfigItemList("Internal Workload Manager", "Services", true);
				if (itemList == null)
				{
					throw GetExceptionFromConfigManager(configMan, route.ID);
				}

				ConfigItemListMember member = null;
				// Members are matched by Name ignoring case, so changing only the case of a route
				// name updates the same member.
				foreach (var m in itemList.Members.Values)
				{
					if (m.GetValue("Name").Equals(route.Name, StringComparison.InvariantCultureIgnoreCase))
					{
						member = m;
						break;
					}
				}
				var addMember = false;
				if (member == null)
				{
					member = new ConfigItemListMember(itemList);
					addMember = true;
				}

				// Routes and RoutesGuids are joined with ';' in the same order, and
				// GetWorkloadRouteInfos splits them back into index-paired services. Condition
				// stores the integer MessageDistributionType.
				member.SetValue("Name", route.Name);
				member.SetValue("Routes",
								String.Join(";", route.FailOverRoutes));
				member.SetValue("RoutesGuids",
								String.Join(";", route.FailOverRoutesGuids));
				member.SetValue("Condition",
								route.MessageDistributionType.ToString());
				member.SetValue("QueueLimit",
								workloadInfo.QueueLimit.ToString());
				member.SetValue("RefreshTime",
								workloadInfo.RefreshTime.ToString());
				member.SetValue("MaxWaitTime",
								workloadInfo.MaxWaitTime.ToString());
				if (addMember)
				{
					// A new member is added under key -1; an existing member has already been
					// updated in place through the same object.
					itemList.Members.Add(-1, member);
				}

				if (!configMan.UpdateConfiguration("Internal Workload Manager", false))
				{
					throw new ApplicationException("Could not add fail over service in Workload manager");
				}
				itemList = configMan.GetConfigItemList("Internal Workload Manager", "Services", true);

				// From here on, the stored row targets the workload manager member rather than any
				// single service.
				route.Service = "/Internal Workload Manager/" + route.Name;
			}

			if (route.ID > 0)
			{
				RoutingDataManager.Update(route);
			}
			else
			{
				RoutingDataManager.Insert(route);
			}

			NotifyRefreshRoutes();

			// Pruning runs after the row is written, so the route just saved keeps its member.
			DeletedInvalidRoutesFromWorkloadManager();

			return true;
		}

		/// <summary>
		/// Fills an empty route name only when the media type is known. An original name, if
		/// present, is restored. Otherwise the name comes from DEFAULT_ROUTE_NAME with the media
		/// display name and the route count for that media type, at least 1, counting up while the
		/// name is taken; with three existing routes the first candidate uses 3.
		/// </summary>
		public void SetDefaultRouteNameIfInvalid(MediaType.MediaTypes mediaType, MessageRouteUI route)
		{
			if (mediaType != MediaType.MediaTypes.Unknown && string.IsNullOrEmpty(route.Name))
			{
				if (!string.IsNullOrEmpty(route.OriginalName))
				{
					route.Name = route.OriginalName;
					return;
				}

				int count = RoutingDataManager.GetCount(mediaType);
				count = Math.Max(count, 1);
				route.Name = string.Format(Resources.StringTable.DEFAULT_ROUTE_NAME, MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType), count);
				while (this.RouteExists(route.Name))
				{
					++count;
					route.Name = string.Format(Resources.StringTable.DEFAULT_ROUTE_NAME, MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType), count);
				}
			}
		}

		/// <summary>
		/// Reports whether any SMS route reaches a module whose media types include SMS but not
		/// e-mail. A workload route is expanded through its member's Routes list.
		/// checkedModuleNames makes each module be tested once, and the first hit returns true.
		/// </summary>
		public bool NativeSMSRoutesExisting()
		{
			var services = RoutingDataManager.GetRoutes(MediaType.MediaTypes.Sms).Select(r => r.Service);
			var compMan = Controls.ConfigurationControl.ComponentManager.GetInstance();
			if (compMan == null)
			{
				throw new Controls.ConfigurationControl.ConfigException(Controls.ConfigurationControl.ComponentManager.InstanceNullError);
			}
			ConfigManager configManager = null;
			var checkedModuleNames = new List<string>();
			foreach (var service in services)
			{
				var moduleName = CXMLMessage.GetModuleName(service);
				if (moduleName == "Internal Workload Manager")
				{
					var strServiceName = CXMLMessage.GetServiceName(service);
					if (configManager == null)
					{
						configManager = new ConfigManager();
						if (!configManager.Init("mmserver-cfg", false))
						{
							throw new ApplicationException(configManager.LastError);
						}
					}
					// The ConfigManager is created once and reused, but the list is read again,
					// without refresh, for each workload route.
					var itemList = configManager.GetConfigItemList("Internal Workload Manager", "Services", false);
					if (itemList == null)
					{
						throw new ApplicationException(configManager.LastError);
					}
					// SingleOrDefault throws if two members share this name ignoring case.
					var serviceItem = itemList.Members.Values.SingleOrDefault(m => m.GetValue("Name").Equals(strServiceName, StringComparison.InvariantCultureIgnoreCase));
					if (serviceItem != null)
					{
						var routes = serviceItem.GetValue("Routes");
						if (!string.IsNullOrEmpty(routes))
						{
							var routesArray = routes.Split(new char[] { ';' });
							foreach (var route in routesArray)
							{
								var module = CXMLMessage.GetModuleName(route);
								if (checkedModuleNames.Contains(module))
								{
									continue;
								}
								if (IsNativeSMSModule(compMan, module))
								{
									return true;
								}
								checkedModuleNames.Add(module);
							}
						}
					}
				}
				else if (!checkedModuleNames.Contains(moduleName))
				{
					if (IsNativeSMSModule(compMan, moduleName))
					{
						return true;
					}
					checkedModuleNames.Add(moduleName);
				}
			}

			return false;
		}

		/// <summary>
		/// A module whose MediaType is Sms alone counts as native SMS, while one with Sms|Email
		/// does not.
		/// </summary>
		private bool IsNativeSMSModule(Controls.ConfigurationControl.ComponentManager compMan, string strModule)
		{
			var info = compMan.GetComponentInformation(strModule);
			if (info == null)
			{
				compMan.ThrowLastError();
			}
			if ((info.MediaType & MediaType.MediaTypes.Sms) == MediaType.MediaTypes.Sms
				&& (info.MediaType & MediaType.MediaTypes.Email) == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Searches all workload members' services for the first one whose address equals
		/// strService exactly and has a non-empty ServiceID. It returns that ID parsed by
		/// Converter.GetGuid, or null, and throws when the workload manager is unlicensed.
		/// </summary>
		public static Guid? GetServiceId(string strService)
		{
			var unsorted = RoutingManager.GetWorkloadRouteInfos(false);
			var services = unsorted.SelectMany(w => w.Services).ToList();
			var workLoadRoutInfo = services.FirstOrDefault(s => s.ServiceAddress == strService && !string.IsNullOrEmpty(s.ServiceID));
			if (workLoadRoutInfo == null)
			{
				return null;
			}
			else
			{
				return Converter.GetGuid(workLoadRoutInfo.ServiceID);
			}
		}

		/// <summary>
		/// Reads every workload "Services" member into a WorkloadRouteInfo. A missing list becomes
		/// a ModuleConfigurationException: unspecified when there is no error text, general for the
		/// General error type, and timeout for any other type. An unparseable Condition falls back
		/// to WorkloadConditions.Unknown.
		/// </summary>
		public static List<WorkloadRouteInfo> GetWorkloadRouteInfos(bool bRefreshFromServer)
		{
			var workLoadInfoData = new List<WorkloadRouteInfo>();

			if (!IsWorkloadManagerLicensed())
			{
				throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.WorkloadManagerNotLicensed);
			}
			var configManager = new ConfigManager();
			configManager.Init("mmserver-cfg", false);
			var itemList = configManager.GetConfigItemList("Internal Workload Manager", "Services", bRefreshFromServer);
			if (itemList == null)
			{
				if (!string.IsNullOrEmpty(configManager.LastError))
				{
					if (configManager.LastErrorType == ConfigManager.ErrorType.General)
					{
						throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigGeneralError, errorInfo: configManager.LastError);
					}
					else
					{
						throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigTimeout, errorInfo: configManager.LastError);
					}
				}
				else
				{
					throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigUnspecifiedGeneralError);
				}
			}
			foreach (var member in itemList.Members.Values)
			{
				var routeInfo = new WorkloadRouteInfo()
				{
					RouteName = member.GetValue("Name"),
					Condition = EnumHelper.ParseToEnum(member.GetValue("Condition"), WorkloadConditions.Unknown),
					QueueLimit = Converter.GetInt(member.GetValue("QueueLimit")),
					RefreshTime = Converter.GetInt(member.GetValue("RefreshTime")),
					MaxWaitTime = Converter.GetInt(member.GetValue("MaxWaitTime"))
				};
				var serviceNames = new string[0];
				var serviceGuids = new string[0];
				var routesStr = member.GetValue("Routes");
				var routesGuidsStr = member.GetValue("RoutesGuids");
				if (!string.IsNullOrEmpty(routesStr))
				{
					// Empty GUID segments are kept so that each GUID stays paired with its
					// address by index.
					serviceNames = routesStr.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				}
				if (!string.IsNullOrEmpty(routesGuidsStr))
				{
					serviceGuids = routesGuidsStr.Split(new char[] { ';' });
				}
				// When the GUID list is shorter than the address list, the trailing services keep
				// their ServiceID unset; with Routes "a;b" and one GUID, service b gets no ID.
				for (var i = 0; i < serviceNames.Length; ++i)
				{
					var serviceInfo = new WorkloadRouteServiceInfo();
					serviceInfo.ServiceAddress = serviceNames[i];
					if (i < serviceGuids.Length)
					{
						serviceInfo.ServiceID = serviceGuids[i];
					}
					routeInfo.Services.Add(serviceInfo);
				}

				workLoadInfoData.Add(routeInfo);
			}

			return workLoadInfoData;
		}

		/// <summary>
		/// Sending must be allowed by the member's list. A member's own setting can narrow this
		/// further, and a null setting means the list's setting applies.
		/// </summary>
		public bool IsMessageSendingSupportedByConfigListMember(ConfigItemListMember listMember)
		{
			if ((listMember.ConfigItemList.MessageProcessing & MessageProcessingType.Sending) != MessageProcessingType.Sending)
			{
				return false;
			}

			if (listMember.MessageProcessing != null &&
				(listMember.MessageProcessing & MessageProcessingType.Sending) != MessageProcessingType.Sending)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Creates default routes for a module service when it is configured. The module must have
		/// media types, and the member's list must allow sending. The address is the module address
		/// with a trailing '/', followed by the member name unless the list load-balances. A
		/// load-balancing route targets the module itself, which CheckAndUpdateRoutingService
		/// accepts only for load-balancing lists.
		/// </summary>
		public void AddRoutingForServiceIfNoEntryExists(ModuleUIInfo configModule, ConfigItemListMember listMember)
		{
			if (configModule.MediaTypeList.Count == 0)
			{
				throw new RoutingException(RoutingException.RoutingExceptionTypes.ModuleHasNoMediaTypes, configModule.Id);
			}

			if (this.Logger.IsDebugLogging)
			{
				this.Logger.LogDebug("ADD ROUTING FOR SERVICE IF NO ENTRY EXISTS - START");
				this.Logger.LogDebugFormat("Module Name: {0}", configModule.ModuleName ?? "NULL");
				this.Logger.LogDebugFormat("List Member ID: {0}", listMember != null ? listMember.ID.ToString() : "NULL");
			}

			if (!IsMessageSendingSupportedByConfigListMember(listMember))
			{
				throw new RoutingException(RoutingException.RoutingExceptionTypes.MessageSendingNotSupportedByModule, configModule.Id);
			}
			var serviceAddress = configModule.ModuleAddressString;
			if (!serviceAddress.EndsWith("/"))
			{
				serviceAddress += "/";
			}

			var listService = string.Empty;
			if (listMember.ConfigItemList.LoadBalancing == false)
			{
				listService = Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager.FindListMemberName(listMember);
			}

			string device = null;
			// Push notification services route by device. The member's PushDevice value is parsed
			// ignoring case and mapped to a device string, and a failure at either step becomes
			// UnableToDeterminePushDevice.
			if (configModule.ModuleName == "PushNotificationsModule")
			{
				PushDevice pushDevice;
				if (!EnumHelper.TryParseToEnum(listMember.GetValue("PushDevice"), out pushDevice, true))
				{
					throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.UnableToDeterminePushDevice);
				}
				try
				{
					device = MediaChannelManager.GetMediaTypeDevice(pushDevice);
				}
				catch
				{
					throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.UnableToDeterminePushDevice);
				}
			}
			AddRoutingForServiceIfNoEntryExists(configModule, serviceAddress + listService, listMember.ServiceId.ToString(), device);
		}

		/// <summary>
		/// Adds one route per media type of the module, only where no route yet exists for that
		/// media type (and device, when given). A multi-media module gets the media type appended
		/// to the address, as CheckAndUpdateRoutingService does. The prefix is the device, else
		/// "*@*" for E-mailModule on a non-email media, else "*"; an SMS route on E-mailModule gets
		/// "*@*".
		/// </summary>
		public void AddRoutingForServiceIfNoEntryExists(ModuleUIInfo configModule, string strServiceAddress, string strServiceAddressGuid, string strDevice)
		{
			if (this.Logger.IsDebugLogging)
			{
				this.Logger.LogDebug("ADD ROUTING FOR SERVICE IF NO ENTRY EXISTS - START");
				this.Logger.LogDebugFormat("Service Address: {0}", strServiceAddress ?? "NULL");
			}
			foreach (var mediaType in configModule.MediaTypeList)
			{
				int count;
				if (!string.IsNullOrEmpty(strDevice))
				{
					count = RoutingDataManager.GetCount(mediaType, strDevice);
				}
				else
				{
					count = RoutingDataManager.GetCount(mediaType);
				}
				if (count == 0)
				{
					var newServiceAddress = strServiceAddress;
					if (configModule.MediaTypeList.Count > 1)
					{
						if (!newServiceAddress.EndsWith("/"))
						{
							newServiceAddress += "/";
						}
						newServiceAddress += MediaType.MediaTypesToString(mediaType);
					}
					var newRouteName = this.GetNewRouteName(mediaType);

					var prefix = "*";
					if (!string.IsNullOrEmpty(strDevice))
					{
						prefix = strDevice;
					}
					else if (CXMLMessage.GetModuleName(strServiceAddress) == "E-mailModule" && mediaType != MediaType.MediaTypes.Email)
					{
						prefix = "*@*";
					}

					var route = new MessageRouteUI()
					{
						ID = 0,
						Name = newRouteName,
						Prefixes = new string[] { prefix },
						MediaType = mediaType,
						Service = newServiceAddress,
						ServiceID = strServiceAddressGuid
					};

					// InsertOrUpdateRoute either throws or returns true; the tenant list { -1 } is
					// then set for whatever route.ID the insert left on the object.
					if (InsertOrUpdateRoute(route))
					{
						TenantDataManager.SetTenantsOfEntity(route.ID, EntityTypes.MessageRoute,
															 new int[]
															 {
																 -1
															 });
					}
				}
			}
		}

		/// <summary>
		/// Maps the config manager's last error: the Timeout type gives ConfigTimeout; otherwise
		/// empty error text gives the unspecified error, and any text gives a general error
		/// carrying it, tagged with infoId. GetWorkloadRouteInfos checks these conditions in a
		/// different order.
		/// </summary>
		private RoutingException GetExceptionFromConfigManager(ConfigManager configManager, int? infoId)
		{
			if (configManager.LastErrorType == ConfigManager.ErrorType.Timeout)
			{
				return new RoutingException(RoutingException.RoutingExceptionTypes.ConfigTimeout, infoId);
			}
			else
			{
				if (string.IsNullOrEmpty(configManager.LastError))
				{
					return new RoutingException(RoutingException.RoutingExceptionTypes.ConfigUnspecifiedGeneralError, infoId);
				}
				else
				{
					return new RoutingException(RoutingException.RoutingExceptionTypes.ConfigGeneralError, infoId, configManager.LastError);
				}
			}
		}

		/// <summary>
		/// Sends a "RefreshMessageRoutes" command from the WebConfiguration address to the Internal
		/// Profile Manager; every route write or delete in this class ends with it.
		/// </summary>
		private void NotifyRefreshRoutes()
		{
			var message = CXMLMessage.CreateCommandMessage(0,
															CXMLMessage.CreateModuleAddress("WebConfiguration"),
															CXMLMessage.CreateModuleAddress("Internal Profile Manager"),
															"RefreshMessageRoutes");
			this.ComponentManager.SendMessage(message);
		}

		/// <summary>
		/// Candidates start at the media type's route count plus one and count up while the name is
		/// taken; with two existing routes the first candidate is "&lt;media name&gt; Route 3". The
		/// format is fixed text here, not the DEFAULT_ROUTE_NAME string table entry.
		/// </summary>
		private string GetNewRouteName(MediaType.MediaTypes mediaType)
		{
			var count = RoutingDataManager.GetCount(mediaType);
			var format = "{0} Route {1}";
			var newRouteName = string.Format(format, MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType), count + 1);
			while (this.RouteExists(newRouteName))
			{
				++count;
				newRouteName = string.Format(format, MediaChannelManager.GetMediaTypeNameFromStringTable(mediaType), count + 1);
			}

			return newRouteName;
		}

		/// <summary>
		/// Repairs stored routes against the current module configuration and returns true if any
		/// were saved. A route without a ServiceID takes the GUID of the config item its address
		/// matches. A route whose ServiceID still resolves gets its address rebuilt from that item,
		/// and one whose ServiceID no longer resolves falls back to the address match for a new
		/// GUID. All changes go out in one UpdateRoutes call.
		/// </summary>
		public bool CorrectRoutesServicesAndGuids()
		{
			var moduleConfigItems = ModuleDataManager.GetModuleConfigurationItems(true);
			var allRoutes = RoutingDataManager.GetAllRoutes();

			if (moduleConfigItems == null || allRoutes == null)
			{
				return false;
			}

			var modifiedRoutes = new List<MessageRoute>();
			foreach (var route in allRoutes)
			{
				var queueName = CXMLMessage.GetMQName(route.Service);
				var moduleName = CXMLMessage.GetModuleName(route.Service);
				var serviceName = CXMLMessage.GetServiceName(route.Service);

				// Matching ignores case; an empty queue or service part in the address matches any
				// item, and the first hit wins.
				var configItem = moduleConfigItems
									.Where(ci => (string.IsNullOrEmpty(queueName) ||
													ci.Module.QueueName.Equals(queueName, StringComparison.CurrentCultureIgnoreCase)) &&
												ci.Module.ModuleName.Equals(moduleName, StringComparison.CurrentCultureIgnoreCase) &&
												(string.IsNullOrEmpty(serviceName) ||
													ci.Name.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase)))
									.FirstOrDefault();

				// Route without ID
				if (string.IsNullOrEmpty(route.ServiceID))
				{
					if (!string.IsNullOrEmpty(configItem?.ServiceID))
					{
						route.ServiceID = configItem.ServiceID;
						modifiedRoutes.Add(route);
					}
					continue;
				}

				// Route with ID - search for corresponding module
				var configItemByID = moduleConfigItems
										.Where(ci => !String.IsNullOrEmpty(ci.ServiceID) &&
													ci.ServiceID.Equals(route.ServiceID, StringComparison.CurrentCultureIgnoreCase))
										.FirstOrDefault();
				if (configItemByID != null)
				{
					queueName = configItemByID.Module.QueueName;
					moduleName = configItemByID.Module.ModuleName;
					serviceName = configItemByID.Name;

					// An empty or "mmserver-cfg" queue is left out of the rebuilt address, and the
					// service name is left out when bit 1 of the module Options is clear.
					if (string.IsNullOrEmpty(queueName) ||
						queueName.Equals("mmserver-cfg", StringComparison.CurrentCultureIgnoreCase))
					{
						queueName = null;
					}
					if ((configItemByID.Module.Options & 1) == 0)
					{
						serviceName = null;
					}

					var newServiceAddress = CXMLMessage.CreateServiceAddress(queueName, moduleName, serviceName);

					// Route service already correct (ignoring case)
					if (newServiceAddress.Equals(route.Service, StringComparison.CurrentCultureIgnoreCase))
					{
						continue;
					}

					// Route service differs, update route service
					route.Service = newServiceAddress;
					modifiedRoutes.Add(route);
					continue;
				}

				// Route with ID but search module by ID did not find anything
				// --> try to find by route service and update route service id
				if (!string.IsNullOrEmpty(configItem?.ServiceID))
				{
					route.ServiceID = configItem.ServiceID;
					modifiedRoutes.Add(route);
				}
			}

			if (modifiedRoutes.Count > 0)
			{
				RoutingDataManager.UpdateRoutes(modifiedRoutes);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Lists the module services still offerable for a new route on the given media, keyed by
		/// display name. Services already referenced by GUID in serviceIds, or by module and name
		/// in services, are excluded. Unknown media gives an empty result.
		/// </summary>
		public static IDictionary<string, ModuleServiceUIInfo> GetAvailableModuleServices(MediaType.MediaTypes media, PushDevice pushDevice, string[] services, string[] serviceIds)
		{
			if (media == MediaType.MediaTypes.Unknown)
			{
				return new Dictionary<string, ModuleServiceUIInfo>();
			}

			IEnumerable<ModuleServiceUIInfo> modServices = ModuleManager.GetModuleServices(ConfigurationTypes.Routing, false, false)
										.Where(s => (s.Module.MediaTypeList?.Contains(media) ?? false) &&
													!serviceIds.Contains(s.ServiceId.ToString()) &&
													!services.Any(rs => CXMLMessage.GetModuleName(rs) == s.Module.ModuleName
																		&& CXMLMessage.GetServiceName(rs) == s.Name)
										);
			if (media == MediaType.MediaTypes.Push ||
				media == MediaType.MediaTypes.Push)
			{
				// Push media needs a device, and only services whose list member stores that
				// device's integer value as PushDevice are kept.
				if (pushDevice == PushDevice.None)
				{
					return new Dictionary<string, ModuleServiceUIInfo>();
				}

				modServices = modServices.Where(s => s.Module.Configuration.ConfigurationItemsLists["Services"].Members.Values
															.Any(m => m.ServiceId == s.ServiceId && m.MemberValues["PushDevice"].Value == ((int)pushDevice).ToString()));
			}

			// A name gets " (<module display name>)" appended when an already routed service has
			// the same name or another offered module has a service with that name; two modules
			// each offering "Main" give "Main (A)" and "Main (B)". Entries that end up with the
			// same name keep the first.
			var availServices = modServices.Select(s => new
															{
																Name = services.Any(rs => CXMLMessage.GetServiceName(rs) == s.Name) || modServices.Any(ms => ms.Name == s.Name && ms.Module != s.Module)
																		? s.Name + " (" + s.Module.DisplayName + ")"
																		: s.Name,
																		Service = s
															})
												.GroupBy(ms => ms.Name)
												.ToDictionary(a => a.Key, a => a.First().Service);

			return availServices;

		}

		/// <summary>
		/// ORs together the media type flags of all routes for the given tenants; with no routes
		/// the result stays Unknown.
		/// </summary>
		public static MediaType.MediaTypes GetAvailableMediaTypesByRoutes(int[] tenantIDs = null)
		{
			var mediaTypes = MediaType.MediaTypes.Unknown;
			foreach (var route in RoutingDataManager.GetRoutes(tenantIDs))
			{
				mediaTypes |= route.MediaType;
			}

			return mediaTypes;
		}
	}
}
