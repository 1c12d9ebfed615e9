using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.Xml;
using Resources;

namespace Evtaria.Web.UI.Policies
{
	/// <summary>
	/// The parameters of the event providers, read from the providers that EventProviderManager
	/// holds.
	/// </summary>
	public static class EventParameterManager
	{
		/// <summary>
		/// The parameters of all providers.
		/// </summary>
		public static List<EventParameter> GetEventParameters(bool bRefresh)
		{
			return EventProviderManager.GetEventProviders(bRefresh).SelectMany(p => p.EventParameters).ToList();
		}

		/// <summary>
		/// The provider's parameters; with an event type, only those of that type.
		/// </summary>
		public static List<EventParameter> GetEventParametersForProvider(EventProvider provider, int? nEventTypeID, bool bRefresh)
		{
			if (provider == null)
				return new List<EventParameter>();
			if (bRefresh && provider.ID > 0)
				EventProviderManager.RefreshEventProvider(provider.ID);

			EventProvider cached = provider.ID > 0 ? EventProviderManager.GetEventProviderByID(provider.ID) : null;
			List<EventParameter> parameters = (cached ?? provider).EventParameters.ToList();
			if (nEventTypeID.HasValue && nEventTypeID.Value > 0)
			{
				List<int> typeParameterIds = EventProviderDataManager.GetEventParameterIdsForEventType(nEventTypeID.Value);
				parameters = parameters.Where(p => typeParameterIds.Contains(p.ID)).ToList();
			}
			return parameters;
		}

		/// <summary>
		/// The provider's parameters that are not marked invisible.
		/// </summary>
		public static List<EventParameter> GetVisibleEventParametersForProvider(EventProvider provider, int? nEventTypeID)
		{
			return GetEventParametersForProvider(provider, nEventTypeID, false)
				.Where(p => (p.ParameterOptions & EventParameterOptions.Invisible) != EventParameterOptions.Invisible).ToList();
		}

		/// <summary>
		/// The parameters that an event carries when a policy triggers only after several matches.
		/// </summary>
		public static List<EventParameter> GetPolicyMatchesParams(EventProvider provider)
		{
			int nProviderID = provider != null ? provider.ID : 0;
			return new List<EventParameter>
			{
				NewPolicyMatchesParam(nProviderID, Evtaria.Xml.Events.ConnectorEvents.ParamNames.POLICY_MATCHES, XPaths.MM_EVENT_PARAM_EA_POLICY_MATCHES, StringTable.MATCHFIELD_POLICY_MATCHES),
				NewPolicyMatchesParam(nProviderID, Evtaria.Xml.Events.ConnectorEvents.ParamNames.POLICY_MATCHES_INTERVAL, XPaths.MM_EVENT_PARAM_EA_POLICY_MATCHES_INTERVAL, StringTable.MATCHFIELD_POLICY_MATCHES_INTERVAL),
				NewPolicyMatchesParam(nProviderID, Evtaria.Xml.Events.ConnectorEvents.ParamNames.POLICY_MATCHES_FIRST_OCCURENCE, XPaths.MM_EVENT_PARAM_EA_POLICY_MATCHES_FIRST_OCCURENCE, StringTable.MATCHFIELD_POLICY_MATCHES_FIRST_OCCURENCE),
				NewPolicyMatchesParam(nProviderID, Evtaria.Xml.Events.ConnectorEvents.ParamNames.POLICY_MATCHES_LAST_OCCURENCE, XPaths.MM_EVENT_PARAM_EA_POLICY_MATCHES_LAST_OCCURENCE, StringTable.MATCHFIELD_POLICY_MATCHES_LAST_OCCURENCE),
			};
		}

		private static EventParameter NewPolicyMatchesParam(int nProviderID, string strName, string strXPath, string strDisplayName)
		{
			return new EventParameter
			{
				ProviderID = nProviderID,
				Name = strName,
				DisplayName = strDisplayName,
				ParameterDisplayName = strDisplayName,
				XPath = strXPath,
				ParameterXPath = strXPath
			};
		}

		public static EventParameter GetEventParameterByXPath(string strXPath)
		{
			return FindByXPath(GetEventParameters(false), strXPath);
		}

		public static EventParameter GetEventParameterByXPath(string strXPath, EventProvider provider)
		{
			return GetEventParameterByXPath(strXPath, provider, (int?)null);
		}

		public static EventParameter GetEventParameterByXPath(string strXPath, EventProvider provider, int? nEventTypeID)
		{
			if (provider == null)
				return GetEventParameterByXPath(strXPath);
			return FindByXPath(GetEventParametersForProvider(provider, nEventTypeID, false), strXPath);
		}

		/// <summary>
		/// As above; a composition made for a policy that triggers after several matches also
		/// finds the parameters of the matches.
		/// </summary>
		public static EventParameter GetEventParameterByXPath(string strXPath, EventProvider provider, PolicyCompositionOptions options)
		{
			EventParameter parameter = GetEventParameterByXPath(strXPath, provider);
			if (parameter == null && (options & PolicyCompositionOptions.AddPolicyMatchesParams) == PolicyCompositionOptions.AddPolicyMatchesParams)
				parameter = FindByXPath(GetPolicyMatchesParams(provider), strXPath);
			return parameter;
		}

		public static EventParameter GetEventParameterByDisplayName(string strDisplayName, EventProvider provider, int? nEventTypeID)
		{
			return GetEventParametersForProvider(provider, nEventTypeID, false).FirstOrDefault(p => GetEventParameterDisplayName(p) == strDisplayName);
		}

		public static string GetEventParameterDisplayName(EventParameter parameter)
		{
			if (!string.IsNullOrEmpty(parameter.ParameterDisplayName))
				return parameter.ParameterDisplayName;
			if (!string.IsNullOrEmpty(parameter.DisplayName))
				return parameter.DisplayName;
			return parameter.Name;
		}

		/// <summary>
		/// The parameter of the system's own events that holds the address of the module that
		/// raised them.
		/// </summary>
		public static EventParameter GetEnterpriseAlertSourceParameter(EventProvider provider)
		{
			if (!EventProviderManager.IsEventProviderEnterpriseAlert(provider))
				return null;
			return FindByXPath(GetEventParametersForProvider(provider, null, false), XPaths.MM_HEADER_SERVICE_FROM);
		}

		private static EventParameter FindByXPath(IEnumerable<EventParameter> parameters, string strXPath)
		{
			if (string.IsNullOrEmpty(strXPath))
				return null;
			return parameters.FirstOrDefault(p => p.ParameterXPath == strXPath || p.XPath == strXPath);
		}
	}
}
