using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Models.Events;
using Evtaria.Web.UI.Modules;
using Evtaria.Xml;
using EAEvent = Evtaria.Models.Events.EAEvent;

namespace Evtaria.Web.UI.Policies
{
	/// <summary>
	/// The event providers of MMEA as the portal uses them: all of them, with their parameters, are
	/// held in one cache for the process, which a refresh reloads from the database.
	/// </summary>
	public static class EventProviderManager
	{
		public const string EVENT_PROVIDER_ENTERPRISE_ALERT = "EnterpriseAlert";

		/// <summary>
		/// How long the parameter values taken from a provider's last event stay current.
		/// </summary>
		private static readonly TimeSpan LAST_EVENT_REFRESH_INTERVAL = new TimeSpan(0, 5, 0);

		/// <summary>
		/// The provider types of event sources.
		/// </summary>
		public static readonly List<EventProviderTypes?> EVENT_SOURCES = new List<EventProviderTypes?>
		{
			EventProviderTypes.InternalConnectorModule,
			EventProviderTypes.TemplateBasedConnector,
			EventProviderTypes.StandardAPIEventProvider,
			EventProviderTypes.RestAPIEventProvider
		};

		/// <summary>
		/// The provider types of event sources that can take an answer back.
		/// </summary>
		public static readonly List<EventProviderTypes?> EVENT_SOURCES_2WAY = new List<EventProviderTypes?>
		{
			EventProviderTypes.InternalConnectorModule,
			EventProviderTypes.RestAPIEventProvider
		};

		/// <summary>
		/// Event sources listed first, in this order.
		/// </summary>
		public static readonly List<string> EventSourceOrderTop = new List<string> { EVENT_PROVIDER_ENTERPRISE_ALERT, "EventProviderAPI", "RestAPI" };

		/// <summary>
		/// Event sources listed last, in this order.
		/// </summary>
		public static readonly List<string> EventSourceOrderBottom = new List<string> { "EventConnectorServer", "WebService" };

		/// <summary>
		/// The order of the message sources.
		/// </summary>
		public static readonly List<string> MessageProviderOrder = new List<string> { "E-mailModule", "SMS-MMS", "WebPortal" };

		private static readonly object m_objCacheLock = new object();
		private static List<EventProvider> m_listProviders;
		private static readonly Dictionary<int, DateTime> m_dictLastEventRefresh = new Dictionary<int, DateTime>();

		#region Providers

		/// <summary>
		/// Reloads the cache now, or, if not synchronous, on the next read.
		/// </summary>
		public static void RefreshEventProviders(bool synchronous)
		{
			lock (m_objCacheLock)
			{
				m_listProviders = null;
				if (synchronous)
					m_listProviders = EventProviderDataManager.GetEventProviders();
			}
		}

		/// <summary>
		/// Reloads one provider with its parameters into the cache.
		/// </summary>
		public static void RefreshEventProvider(int nEventProviderID)
		{
			EventProvider provider = EventProviderDataManager.GetEventProviderByID(nEventProviderID, true);
			lock (m_objCacheLock)
			{
				if (m_listProviders == null)
					return;
				m_listProviders = m_listProviders.Where(p => p.ID != nEventProviderID).ToList();
				if (provider != null)
					m_listProviders.Add(provider);
			}
		}

		public static List<EventProvider> GetEventProviders(bool bRefresh = false, bool onlyEnabled = false)
		{
			List<EventProvider> providers;
			lock (m_objCacheLock)
			{
				if (m_listProviders == null || bRefresh)
					m_listProviders = EventProviderDataManager.GetEventProviders();
				providers = m_listProviders;
			}
			if (onlyEnabled)
				return providers.Where(p => (p.ProviderOptions & EventProviderOptions.IsInvalid) == 0).ToList();
			return providers.ToList();
		}

		public static List<EventProvider> GetEventProviders(EventProviderTypes type)
		{
			return GetEventProviders(false).Where(p => p.ProviderType == type).ToList();
		}

		/// <summary>
		/// The providers that the filter lets through: those of the module services that the
		/// filter holds, and those that belong to no module service. A null filter lets all pass.
		/// </summary>
		public static List<EventProvider> GetEventProviders(EventProviderTenantFilter filter, bool bRefresh)
		{
			List<EventProvider> providers = GetEventProviders(bRefresh);
			if (filter == null)
				return providers;

			return providers.Where(p => string.IsNullOrEmpty(p.ServiceID)
				|| filter.ModuleServiceInfos.Any(ms => string.Equals(ms.ServiceID, p.ServiceID, StringComparison.OrdinalIgnoreCase))).ToList();
		}

		public static EventProvider GetEventProviderByID(int nEventProviderID)
		{
			EventProvider provider = GetEventProviders(false).FirstOrDefault(p => p.ID == nEventProviderID);
			if (provider == null)
			{
				provider = EventProviderDataManager.GetEventProviderByID(nEventProviderID, true);
				if (provider != null)
					RefreshEventProvider(provider.ID);
			}
			return provider;
		}

		public static EventProvider GetEventProviderByName(string strName, bool bRefresh)
		{
			return GetEventProviders(bRefresh).FirstOrDefault(p => p.Name == strName);
		}

		public static EventProvider GetEventProviderByName(string strName, bool bRefresh, EventProviderTypes type)
		{
			return GetEventProviders(bRefresh).FirstOrDefault(p => p.Name == strName && p.ProviderType == type);
		}

		public static EventProvider GetEventProviderByModuleName(string strModuleName, bool bRefresh)
		{
			return GetEventProviderByName(strModuleName, bRefresh);
		}

		/// <summary>
		/// The provider of a module is named after the module, or after the component that the
		/// kernel knows it by.
		/// </summary>
		public static EventProvider GetEventProviderByModule(ModuleUIInfo module, bool bRefresh)
		{
			if (module == null)
				return null;
			EventProvider provider = null;
			if (!string.IsNullOrEmpty(module.LegacyModuleName))
				provider = GetEventProviderByName(module.LegacyModuleName, bRefresh);
			return provider ?? GetEventProviderByName(module.ModuleName, bRefresh);
		}

		/// <summary>
		/// The provider of a service is the one that carries the service's id; a service without
		/// one has the provider of its module.
		/// </summary>
		public static EventProvider GetEventProviderByModuleService(ModuleServiceUIInfo moduleService, bool bRefresh)
		{
			if (moduleService == null)
				return null;
			if (moduleService.ServiceId != Guid.Empty)
			{
				EventProvider provider = GetEventProviderByServiceID(moduleService.ServiceId.ToString(), bRefresh);
				if (provider != null)
					return provider;
			}
			return GetEventProviderByModule(moduleService.Module, bRefresh);
		}

		/// <summary>
		/// Finds the provider of a message's sender: by the service's id, then by the service's
		/// name, then by the module's name.
		/// </summary>
		public static EventProvider GetEventProviderByModuleService(string strServiceName, string strServiceGuid, string strModuleName, string strQueueName, bool bRefresh)
		{
			EventProvider provider = null;
			if (!string.IsNullOrEmpty(strServiceGuid))
				provider = GetEventProviderByServiceID(strServiceGuid, bRefresh);
			if (provider == null && !string.IsNullOrEmpty(strServiceName))
				provider = GetEventProviderByName(strServiceName, bRefresh);
			if (provider == null && !string.IsNullOrEmpty(strModuleName))
			{
				ModuleUIInfo module = !string.IsNullOrEmpty(strQueueName) ? ModuleManager.GetModule(strModuleName, strQueueName) : null;
				provider = module != null ? GetEventProviderByModule(module, bRefresh) : GetEventProviderByName(strModuleName, bRefresh);
			}
			return provider;
		}

		private static EventProvider GetEventProviderByServiceID(string strServiceID, bool bRefresh)
		{
			return GetEventProviders(bRefresh).FirstOrDefault(p => string.Equals(p.ServiceID, strServiceID, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A provider that the database does not know, for a policy whose event source is gone.
		/// </summary>
		public static EventProvider GetUnknownEventProvider(string strName)
		{
			return new EventProvider { ID = -1, Name = strName, DisplayName = strName, ProviderDisplayName = strName };
		}

		public static bool IsEventProviderEnterpriseAlert(EventProvider provider)
		{
			return provider != null && provider.Name == EVENT_PROVIDER_ENTERPRISE_ALERT;
		}

		public static string GetEventProviderImageUrl(EventProvider provider)
		{
			if (provider == null || string.IsNullOrEmpty(provider.ImageUrl))
				return "../images/modules/window_environment_16x16.png";
			return provider.ImageUrl;
		}

		public static void AddOrUpdateEventProvider(EventProviderInfo provider)
		{
			EventProviderDataManager.AddOrUpdateEventProvider(provider);
			RefreshEventProvider(provider.ID);
		}

		/// <summary>
		/// Gives a provider without a service id a new one and saves it.
		/// </summary>
		public static void GenerateAndSaveServiceID(EventProvider provider)
		{
			if (provider == null || !string.IsNullOrEmpty(provider.ServiceID))
				return;
			string strServiceID = Guid.NewGuid().ToString();
			if (EventProviderDataManager.UpdateServiceID(provider.ID, strServiceID))
			{
				provider.ServiceID = strServiceID;
				RefreshEventProvider(provider.ID);
			}
		}

		#endregion

		#region Event types

		/// <summary>
		/// Whether the event source of the component sorts its events into types.
		/// </summary>
		public static bool SupportsEventTypes(string strComponentName)
		{
			EventProvider provider = GetEventProviderByName(strComponentName, false);
			return provider != null && EventProviderDataManager.GetEventTypes(provider.ID).Any();
		}

		/// <summary>
		/// The XPath of an event's type, for a provider whose events have types.
		/// </summary>
		public static string GetEventTypeValueXPath(EventProvider provider)
		{
			if (provider == null || !EventProviderDataManager.GetEventTypes(provider.ID).Any())
				return null;
			return XPaths.MM_EVENT_NAME;
		}

		/// <summary>
		/// The event type of the provider that the service stands for: the type named after the
		/// service, if the provider has one.
		/// </summary>
		public static string GetEventType(EventProvider provider, ModuleServiceUIInfo moduleService)
		{
			if (provider == null || moduleService == null || string.IsNullOrEmpty(moduleService.Name))
				return null;
			EventType type = EventProviderDataManager.GetEventTypes(provider.ID).FirstOrDefault(t => string.Equals(t.Name, moduleService.Name, StringComparison.OrdinalIgnoreCase));
			return type != null ? type.Name : null;
		}

		#endregion

		#region Parameters

		/// <summary>
		/// The parameters shown in an alert of the policy, for the current policy: those that the
		/// given policy shows, in its order.
		/// </summary>
		public static List<EventParameterDisplayed> GetDisplayedEventParameters(int nPolicyID, int nEventProviderID, int? nEventTypeID, int nCurrentPolicyID, bool bRefresh)
		{
			if (bRefresh)
				RefreshEventProvider(nEventProviderID);
			List<EventParameterDisplayed> parameters = EventProviderDataManager.GetDisplayedEventParameters(nPolicyID, nEventProviderID, nEventTypeID);
			foreach (EventParameterDisplayed parameter in parameters)
			{
				if (nPolicyID != nCurrentPolicyID)
					parameter.ID = null;
				parameter.PolicyID = nCurrentPolicyID;
			}
			return parameters;
		}

		public static List<EventParameterDisplayed> GetDisplayedEventParameters(int nPolicyID, EventProvider provider, int? nEventTypeID, bool bRefresh)
		{
			return GetDisplayedEventParameters(nPolicyID, provider.ID, nEventTypeID, nPolicyID, bRefresh);
		}

		/// <summary>
		/// The parameters of the provider that a policy can select, named by the provider.
		/// </summary>
		public static EventParameterSelectionGroup GetEventParameterSelectionGroup(EventProvider provider, int? nEventTypeID, int? nPolicyID)
		{
			EventParameterSelectionGroup group = new EventParameterSelectionGroup
			{
				ProviderID = provider.ID,
				Name = string.IsNullOrEmpty(provider.DisplayName) ? provider.Name : provider.DisplayName
			};
			foreach (EventParameter parameter in EventParameterManager.GetVisibleEventParametersForProvider(provider, nEventTypeID))
				group.Parameters.Add(new KeyValuePair<string, string>(parameter.ParameterXPath, EventParameterManager.GetEventParameterDisplayName(parameter)));
			return group;
		}

		public static EAEvent GetLastEvent(int nEventProviderID, EventProviderTypes providerType)
		{
			return EventProviderDataManager.GetLastEvent(nEventProviderID, providerType);
		}

		/// <summary>
		/// Takes the values of the providers' parameters from their last events, so that a policy
		/// editor can offer them.
		/// </summary>
		public static void RefreshEventParameterValues(params int[] eventProviderIDs)
		{
			if (eventProviderIDs == null)
				return;
			foreach (int nEventProviderID in eventProviderIDs)
			{
				EventProvider provider = GetEventProviderByID(nEventProviderID);
				if (provider == null)
					continue;
				EAEvent lastEvent = GetLastEvent(provider.ID, provider.ProviderType);
				lock (m_dictLastEventRefresh)
					m_dictLastEventRefresh[provider.ID] = DateTime.UtcNow;
				if (lastEvent == null || lastEvent.Parameters == null)
					continue;

				List<EventParameterValue> values = new List<EventParameterValue>();
				foreach (EventParameter parameter in provider.EventParameters)
				{
					string strValue = null;
					if (parameter.Name != null && lastEvent.Parameters.TryGetValue(parameter.Name, out strValue))
						values.Add(new EventParameterValue { ParameterID = parameter.ID, Value = strValue, Options = 0 });
				}
				if (EventProviderDataManager.UpdateEventParameterValues(provider.ID, values))
					RefreshEventProvider(provider.ID);
			}
		}

		/// <summary>
		/// Refreshes the parameter values of the provider in the background, when they are older
		/// than the refresh interval.
		/// </summary>
		public static void StartLastEventRefreshIfExpired(EventProvider provider, int nPolicyID)
		{
			if (provider == null || provider.ID <= 0)
				return;
			lock (m_dictLastEventRefresh)
			{
				DateTime dtLast;
				if (m_dictLastEventRefresh.TryGetValue(provider.ID, out dtLast) && DateTime.UtcNow - dtLast < LAST_EVENT_REFRESH_INTERVAL)
					return;
				m_dictLastEventRefresh[provider.ID] = DateTime.UtcNow;
			}
			int nEventProviderID = provider.ID;
			ThreadPool.QueueUserWorkItem(state =>
			{
				try
				{
					RefreshEventParameterValues(nEventProviderID);
				}
				catch (Exception ex)
				{
					WebDiagnostics.Current.HandleException(ex);
				}
			});
		}

		#endregion
	}
}
