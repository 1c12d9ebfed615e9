/*
 * Builds per-culture column descriptors for event parameters and uses them to show and edit each
 * event provider's parameters as a nested list inside a configuration list. The descriptor is
 * cached in static fields shared by every caller and rebuilt when the thread's UI culture changes.
 * AddEventParameters attaches a "Parameters" column marked dynamic and fills each matching member
 * with rows showing name, path and the last event's value. RemoveEventParameters strips only that
 * dynamic column. SetModifiedEventParametersToProviders later reads the edited rows back into
 * provider objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Policies;
using Evtaria.Models.Events;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Resources;


namespace Evtaria.Web.UI.Modules
{
    public static class ConfigurationExtensionsEventSource
    {
        /// <summary>
        /// Cached descriptor shared by all callers, paired with the culture name it was built for
        /// in _LastDescriptorLanguage.
        /// </summary>
        private static Dictionary<string, ConfigItemBase> _XmlListDescriptor = null;
        private static string _LastDescriptorLanguage = null;
        public static Dictionary<string, ConfigItemBase> XmlListDescriptorEventParameters
        {
            get
            {
                // Display texts come from localized resource strings, so a culture change needs a
                // rebuild: built for "de-DE", the next read under "en-US" creates a new
                // dictionary.
                if (_XmlListDescriptor == null || _LastDescriptorLanguage != System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
                {
                    _XmlListDescriptor = CreateListDescriptorEventParameters();
                }

                _LastDescriptorLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

                return _XmlListDescriptor;
            }
        }


        /// <summary>
        /// Columns are added in the order Name, Path, LastValue, with sizes 200, 275 and 260.
        /// LastValue is a read-only string column with an empty default, so only Name and Path are
        /// editable.
        /// </summary>
        private static Dictionary<string, ConfigItemBase> CreateListDescriptorEventParameters()
        {
            var lds = new Dictionary<string, ConfigItemBase>();

            lds.Add("Name", StringTable.PARAM_Parameters_Name_DISPLAY, StringTable.PARAM_Parameters_Name_DESCRIPTION).Size = 200;

            lds.Add("Path", StringTable.PARAM_Parameters_Path_DISPLAY, StringTable.PARAM_Parameters_Path_DESCRIPTION).Size = 275;
            lds.Add("LastValue", StringTable.PARAM_Parameters_LastValue_DISPLAY, StringTable.PARAM_Parameters_LastValue_DESCRIPTION, ConfigItemBase.ValueTypes.String, WebShowFormat.ShowFormats.ReadOnly, "").Size = 260;

            return lds;
        }


        /// <summary>
        /// Yields null when the provider is null, its ID is zero or negative, or the lookup throws;
        /// a thrown exception is passed to WebDiagnostics rather than rethrown.
        /// </summary>
        public static Models.Events.EAEvent GetLastEvent(this EventProviderInfo provider)
        {
            try
            {
                if (provider != null && provider.ID > 0)
                {
                    return EventProviderManager.GetLastEvent(provider.ID, provider.Type);
                }
            }
            catch (Exception ex)
            {
                WebDiagnostics.Current.HandleException(ex);
            }
            return null;
        }


        public static void AddEventParameters(this ConfigItemList list, List<EventProviderInfo> providers)
        {
            // The column is added only once per list and tagged dynamic="true", which is the tag
            // RemoveEventParameters checks before removing it.
            if (!list.ListDescriptor.ContainsKey(ConfigFieldsRestAPI.PARAMETERS))
            {
                var lds = XmlListDescriptorEventParameters;
                var info = list.ListDescriptor.AddSubList(ConfigFieldsRestAPI.PARAMETERS, RestAPI.PARAM_Parameters_DISPLAY, RestAPI.PARAM_Parameters_DESCRIPTION, lds);
                info.Attributes["dynamic"] = "true";
            }

            foreach (var member in list.Members.Values)
            {
                // Providers are matched by comparing ServiceID with the member's ServiceId as a
                // string; if several share it, the first wins, and members with no match get no
                // sublist.
                var provider = providers.FirstOrDefault(p => p.ServiceID == member.ServiceId.ToString());
                if (provider != null)
                {
                    AddEventParameters(member, provider);
                }
            }

        }


        /// <summary>
        /// Builds a fresh sublist each call, so rows left from an earlier call do not carry over
        /// once it is attached.
        /// </summary>
        public static void AddEventParameters(this ConfigItemListMember member, EventProviderInfo provider)
        {
            var lds = XmlListDescriptorEventParameters;

            var parameters = new ConfigItemList(true) { Name = "Parameters", Display = StringTable.PARAM_Parameters_DISPLAY, Description = StringTable.PARAM_Parameters_DESCRIPTION, ListDescriptor = lds };

            var lastEvent = provider.GetLastEvent();

            foreach (var param in provider.EventParameters)
            {
                // Parameters without a Path are not shown; this hides the built-in EAEvent*
                // entries that SetEventParametersToProvider adds without a path.
                if (string.IsNullOrEmpty(param.Path) == false)
                {

                    string value = String.Empty;


                    if (lastEvent != null)
                    {

                        var ep = lastEvent.ParameterCollection[param.Name];  //First find via parameter name (different providers can define same path. Only unique in one provider)
                        if (ep == null)
                        {
                            ep = lastEvent.ParameterCollection.FirstOrDefault(p => p.Attributes?["path"] == param.Path);
                        }

                        // A missing parameter or a null value gives an empty cell; with no last
                        // event at all the value stays empty as well.
                        value = ep?.Value == null ? String.Empty : ep.Value;

                        // Caps the shown value at 35 characters so long payload values fit the
                        // LastValue column.
                        global::StringFormatter.EnforceTextLength(ref value, 35, true);
                    }


                    var parameterMember = new ConfigItemListMember(parameters) { ID = param.ID };

                    parameterMember.SetMemberValue("Path", param.Path);
                    // Shows DisplayName when one is set, otherwise falls back to the internal
                    // Name.
                    parameterMember.SetMemberValue("Name", String.IsNullOrEmpty(param.DisplayName) == true ? param.Name : param.DisplayName);
                    parameterMember.SetMemberValue("LastValue", value);

                    parameters.Members.Add(parameterMember.ID, parameterMember);
                }

            }
            member.SetMemberSublist(parameters);
        }


        public static void RemoveEventParameters(this ConfigItemList list)
        {
            ConfigItemBase item;
            // All three checks must pass, so a Parameters entry that was not added dynamically by
            // AddEventParameters is left in place.
            if (list.ListDescriptor.TryGetValue(ConfigFieldsRestAPI.PARAMETERS, out item) && item.ValueType == ConfigItemBase.ValueTypes.XmlInfo && item.Attributes["dynamic"] == "true") 
            {
                list.ListDescriptor.Remove(ConfigFieldsRestAPI.PARAMETERS);

                foreach (var member in list.Members.Values)
                {
                    // Also drops each member's stored sublist so no values remain for a column
                    // that no longer exists.
                    member.MemberValues.Remove(ConfigFieldsRestAPI.PARAMETERS);
                }
            }
        }


        /// <summary>
        /// Returns only the providers behind modified members. Providers created here for unmatched
        /// members are returned but are not added to the passed list.
        /// </summary>
        public static List<EventProviderInfo> SetModifiedEventParametersToProviders(this ConfigItemList list, List<EventProviderInfo> providers)
        {
            var changedProviders = new List<EventProviderInfo>();

            foreach (var member in list.Members.Values)   // each RESTAPI provider as member
            {
                if (member.Modified == true)
                {

                    var provider = providers.FirstOrDefault(p => p.ServiceID == member.ServiceId.ToString());

                    if (provider == null)
                    {
                        // A new REST API provider takes the member's Name as both name and display
                        // name, is stamped with the UTC creation time and is allowed to have its
                        // parameters edited.
                        var name = member.GetMemberValue("Name");

                        provider = new Models.Events.EventProviderInfo()
                        {
                            ServiceID = member.ServiceId.ToString().ToString(),
                            Name = name,
                            DisplayName = name,
                            Type = Common.Definitions.EnterpriseAlert.EventProviderTypes.RestAPIEventProvider,
                            CreatedAt = DateTime.UtcNow,
                            Options = Common.Definitions.EnterpriseAlert.EventProviderOptions.CanEditParameters,
                        };
                    }


                    // If the member has no Parameters sublist, the provider is left unchanged but
                    // still appears in the result.
                    member.SetEventParametersToProvider(provider);

                    changedProviders.Add(provider);
                }
            }

            return changedProviders;
        }


        /// <summary>
        /// Replaces the provider's parameter list wholesale with the sublist rows. A null member or
        /// a missing sublist returns before anything is cleared.
        /// </summary>
        public static void SetEventParametersToProvider(this ConfigItemListMember configItemListMember, EventProviderInfo provider)
        {
            ConfigItemList parameters = configItemListMember?.GetMemberSublist(ConfigFieldsRestAPI.PARAMETERS);
            if(parameters == null)
            { return; }


            if (provider.EventParameters == null)
            {
                provider.EventParameters = new List<EventParameterInfo>();
            }
            else
            {
                provider.EventParameters.Clear();
            }

            foreach (var param in parameters.Members.Values)
            {
                string name = param.GetMemberValue("Name");
                string path = param.GetMemberValue("Path");

                //JsonPath
                if(!path.StartsWith("$."))
                {
                    path = "$." + path;
                }

                string pName = name;  //put in temp variable to keep display name in original language and replace not allowed chars if needed
                // Replaces each of ( ) \ " ' with '_'; for example "Host (main)" becomes "Host
                // _main_" while DisplayName keeps the original text.
                foreach (char c in "()\\\"'")
                {
                    pName = pName.Replace(c, '_');
                }

                var info = new Models.Events.EventParameterInfo()
                {
                    ID = param.ID,
                    Name = pName,
                    DisplayName = name,
                    Path = path,
                };

                provider.EventParameters.Add(info);
            }


            // Appends the three built-in match fields after the user rows, with no ID or Path.
            // Each is added only when no parameter already has that name, so repeated saves do not
            // duplicate them.
            if (!provider.EventParameters.Any(p => p.Name == "EAEventIsNew"))
            {
                provider.EventParameters.Add(new Models.Events.EventParameterInfo()
                {
                    Name = "EAEventIsNew",
                    DisplayName = "MATCHFIELD_IS_EVENT_NEW"
                });
            }

            if (!provider.EventParameters.Any(p => p.Name == "EAEventIsUpdate"))
            {
                provider.EventParameters.Add(new Models.Events.EventParameterInfo()
                {
                    Name = "EAEventIsUpdate",
                    DisplayName = "MATCHFIELD_IS_EVENT_UPDATE"
                });
            }

            if (!provider.EventParameters.Any(p => p.Name == "EANewAlertStatus"))
            {
                provider.EventParameters.Add(new Models.Events.EventParameterInfo()
                {
                    Name = "EANewAlertStatus",
                    DisplayName = "MATCHFIELD_NEW_ALERT_STATUS"
                });
            }

        }


        /// <summary>
        /// Zero-based position of the "Name" column in the descriptor's enumeration; if the column
        /// is absent, the count of columns is returned. The two properties below work the same for
        /// "Path" and "LastValue".
        /// </summary>
        public static int PositionInListDescriptorOfParameterName
        {
            get
            {
                var lds = XmlListDescriptorEventParameters;

                int i = 0;
                foreach (var item in lds.Values)
                {
                    if (item.Name == "Name")
                    {
                        return i;
                    }

                    i++;
                }

                return i;
            }
        }
        public static int PositionInListDescriptorOfParameterPath
        {
            get
            {
                var lds = XmlListDescriptorEventParameters;

                int i = 0;
                foreach (var item in lds.Values)
                {
                    if (item.Name == "Path")
                    {
                        return i;
                    }

                    i++;
                }

                return i;
            }
        }
        public static int PositionInListDescriptorOfParameterLastValue
        {
            get
            {
                var lds = XmlListDescriptorEventParameters;

                int i = 0;
                foreach (var item in lds.Values)
                {
                    if (item.Name == "LastValue")
                    {
                        return i;
                    }

                    i++;
                }

                return i;
            }
        }
    }


    /// <summary>
    /// Field keys for REST API configuration items; PARAMETERS is both the descriptor key and the
    /// member value key used by the extension methods above.
    /// </summary>
    public class ConfigFieldsRestAPI
    {
        public const string API_KEY = "APIKey";
        public const string API_DOC_URL = "APIDocUrl";
        public const string OUTBOUND_WEBHOOK_ENABLED = "OutboundWebhookEnabled";
        public const string OUTBOUND_WEBHOOK_STATUS = "OutboundWebhookStatus";
        public const string OUTBOUND_WEBHOOK_SOURCES = "OutboundWebhookSources";

        public const string PARAMETERS = "Parameters";
        public const string PARAM_PATH = "Path";
        public const string PARAM_LAST_VALUE = "LastValue";
        public const string PARAM_IS_EXTERNALID = "IsExternalID";
    }
}
