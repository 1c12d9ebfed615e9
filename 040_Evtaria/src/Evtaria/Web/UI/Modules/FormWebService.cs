/*
 * Configuration form for the web service interface. Besides the base fields it shows the public
 * service URL as a link and a table with one row per enabled web-service event provider, with an
 * optional tenant column. Rows are built lazily, serialized to JSON into the table, and read back
 * from the posted JSON. Validate reports a missing tenant selection as a message; SaveProviders
 * deletes providers whose rows were removed, saves tenant assignments for the rest and then
 * refreshes providers and module services. Rows carry tenant ids only if m_Tenants was filled by
 * FieldProviders before ProviderRowOptions was first enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evtaria.Configuration.Items;
using Evtaria.DataAccess.EA.Configuration;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.Models.Modules;
using Evtaria.Models.Tenants;
using Evtaria.Web.UI.Policies;
using Evtaria.Web.UI.Tenants;

using StringTable = Resources.StringTable;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FormWebService : FormModuleConfigurationItem
    {
        private Field m_fieldUrl;
        /// <summary>
        /// Tenants the current user may assign; set in FieldProviders and read when provider rows
        /// are built.
        /// </summary>
        private List<TenantInfo> m_Tenants;
        private Field m_fieldProviders;
        /// <summary>
        /// Holds the lazy sequence itself, not a list, so each enumeration runs the provider query
        /// and lookups again.
        /// </summary>
        private IEnumerable<ControlTableRowOptions> m_providerRowOptions;

        [ScriptIgnore]
        public Field FieldUrl
        {
            get
            {
                if (m_fieldUrl == null)
                {
                    // The same URL is used as both link target and link text.
                    string strWebServiceUrl = PublicDNSManager.EnsureWebServiceUrl();

                    ControlLinkOptions options = new ControlLinkOptions();
                    options.HRef = strWebServiceUrl;
                    options.Text = strWebServiceUrl;

                    m_fieldUrl = new Field("WebServiceUrl", StringTable.CONFIG_WEBSERVICE_URL, options);
                    m_fieldUrl.ShowFormat = WebShowFormat.ShowFormats.InChoose;
                }
                return m_fieldUrl;
            }
        }

        [ScriptIgnore]
        public Field FieldProviders
        {
            get
            {
                if (m_fieldProviders == null)
                {
                    m_Tenants = TenantManager.GetTenantsAssignableByUser(Security.EnterpriseAlert.MMIdentity.Current?.UserInfo);

                    bool isTenantSelectionRequired = FieldTenant.IsRequired(ConfigurationTypes.Webservice);
                    // Tenant column shows for two or more tenants, or for exactly one tenant when
                    // selection is optional; no tenants, or one tenant with required selection,
                    // hides it. The name column then widens from 200 to 620, the width of both
                    // columns together.
                    bool displayTenants = m_Tenants.Count > 1 || (m_Tenants.Count == 1 && !isTenantSelectionRequired);

                    List<ControlTableColumnOptions> columnOptions = new List<ControlTableColumnOptions>();
                    columnOptions.Add(new ControlTableColumnOptions {Value = StringTable.CONFIG_WEBSERVICE_PROVIDER_NAME, InputControlOptions = new ControlLabelOptions(), Width = displayTenants ? 200 : 620});
                    if (displayTenants)
                    {
                        string defaultText = isTenantSelectionRequired ? StringTable.TENANTS_SELECT_ONE_OR_MORE : StringTable.TENANTS_NO_TENANT;
                        columnOptions.Add(new ControlTableColumnOptions {Value = StringTable.EVENT_SOURCE_PROPERTY_TENANTS, InputControlOptions = FieldTenant.CreateControlOptions(m_Tenants, defaultText, multiSelect: true), Width = 420});
                    }

                    ControlTableOptions options = new ControlTableOptions();
                    options.NoItemsText = StringTable.CONFIG_WEBSERVICE_NO_PROVIDERS;
                    options.Columns = columnOptions;
                    options.RowsRequired = false;
                    options.Actions = ControlTableOptionsActions.Delete;
                    // Enumerating the rows here runs GetWebServiceProviderRowOptions, which may
                    // also create missing ServiceIDs, after m_Tenants has been set above.
                    options.Value = new JavaScriptSerializer().Serialize(ProviderRowOptions);

                    m_fieldProviders = new Field("WebServiceProviders", StringTable.CONFIG_WEBSERVICE_PROVIDERS, options);
                }
                return m_fieldProviders;
            }
        }

        [ScriptIgnore]
        public IEnumerable<ControlTableRowOptions> ProviderRowOptions
        {
            get
            {
                if (m_providerRowOptions == null)
                {
                    m_providerRowOptions = GetWebServiceProviderRowOptions();
                }
                return m_providerRowOptions;
            }
        }

        public override string CssClassConfigFields
        {
            get { return "ConfigFieldsWebService"; }
        }

        public override string CssClassConfigFieldsReadOnly
        {
            get { return "ConfigFieldsWebService"; }
        }

        #region Constructors
        public FormWebService(int? nParentId, int? nId)
            : base(nParentId, nId, ConfigurationTypes.Webservice)
        {
        }
        #endregion

        protected override void SetFields(int? nModuleId, int? nConfigurationId, FieldNameValue[] currentValues)
        {
            base.SetFields(nModuleId, nConfigurationId, currentValues);

            Fields.Add(FieldUrl);
            Fields.Add(FieldProviders);
        }

        /// <summary>
        /// Yields one row per enabled web-service provider, sorted by display name; row Id is the
        /// provider ID as text, and the values are the name followed by tenant ids when any tenant
        /// is assignable.
        /// </summary>
        private IEnumerable<ControlTableRowOptions> GetWebServiceProviderRowOptions()
        {
            var eventProvidersWS = EventProviderManager.GetEventProviders(onlyEnabled: true)
                                                       .Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.WebService)
                                                       .OrderBy(o => o.ProviderDisplayName);

            foreach (var wsProvider in eventProvidersWS)
            {
                // A ServiceID is needed to find the module service, so a missing one is generated
                // and saved before the lookup.
                if (String.IsNullOrEmpty(wsProvider.ServiceID))
                {
                    WebDiagnostics.Current.Logger.LogWarn("EventProviderAPI provider " + wsProvider.Name + " does not have a ServiceID. Generating and saving new ServiceID...");
                    EventProviderManager.GenerateAndSaveServiceID(wsProvider);
                }

                var moduleServiceId = ModuleServiceDataManager.GetModuleServiceID(Module.Id, wsProvider.ServiceID);

                var row = new List<string> { wsProvider.ProviderDisplayName };

                if (m_Tenants?.Any() == true)
                {
                    string tenantIds = FieldTenant.GetControlOptionsValues(moduleServiceId, Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider);
                    row.Add(tenantIds);
                }

                yield return new ControlTableRowOptions
                {
                    Id = wsProvider.ID.ToString(),
                    Values = row
                };
            }
        }

        /// <summary>
        /// Each action string is client-side script run by the page's configuration manager.
        /// </summary>
        protected override void SetActions()
        {
            Actions.Add(new FormAction { Text = StringTable.CONFIG_SAVE, Icon = "disk", Action = "m_configManager.actionSaveWebService();" });
            Actions.Add(new FormAction { Text = StringTable.CONFIG_WEBSERVICE_DL_REMOTECLI, Icon = "download", Action = "m_configManager.actionDownloadRemoteCLI();" });
        }

        /// <summary>
        /// Returns false with a message at the first provider whose tenant column is present but
        /// empty while selection is required. Rows with a non-numeric Id, null Values, an unknown
        /// provider or no ServiceID are passed over.
        /// </summary>
        public bool Validate(FieldNameValue[] formValues, out string message)
        {
            string strProviders = GetValue("WebServiceProviders", formValues);
            ControlTableRowOptions[] providerRowOptions = new JavaScriptSerializer().Deserialize<ControlTableRowOptions[]>(strProviders);

            foreach (var optionProvider in providerRowOptions)
            {
                int providerId;

                if (optionProvider.Values != null && int.TryParse(optionProvider.Id, out providerId))
                {
                    var provider = EventProviderManager.GetEventProviderByID(providerId);
                    if (provider != null && !String.IsNullOrEmpty(provider.ServiceID))
                    {
                        bool isTenantSelectionRequired = FieldTenant.IsRequired(ConfigurationTypes.Webservice);
                        // A row counts as having a tenant column only with more than one value;
                        // the tenant ids are at index 1.
                        bool hasTenantColumn = optionProvider.Values.Count > 1 && optionProvider.Values[1] != null;

                        string strNewTenantIds = hasTenantColumn ? optionProvider.Values[1] : String.Empty;
                        if (hasTenantColumn && isTenantSelectionRequired && String.IsNullOrEmpty(strNewTenantIds))
                        {
                            message = StringTable.TENANTS_SELECT_ANY_FOR_EACH_EVENT_PROVIDER;
                            return false;
                        }
                    }
                }
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Rows that existed before but are absent from the posted JSON count as deleted; for
        /// example known ids 3, 5 and 8 with posted 3 and 8 remove provider 5. Removal runs before
        /// tenants are saved for the remaining rows.
        /// </summary>
        public void SaveProviders(FieldNameValue[] formValues)
        {
            string strProviders = GetValue("WebServiceProviders", formValues);

            ControlTableRowOptions[] providerRowOptions = new JavaScriptSerializer().Deserialize<ControlTableRowOptions[]>(strProviders);

            List<int> removeIds = new List<int>();

            // Enumerating ProviderRowOptions again re-reads the current providers from the
            // manager.
            foreach (var providerRow in ProviderRowOptions)
            {
                bool hasRemainingRowWithSameId = providerRowOptions.Any(r => r.Id == providerRow.Id);
                int providerId;

                if (!hasRemainingRowWithSameId && int.TryParse(providerRow.Id, out providerId))
                {
                    removeIds.Add(providerId);
                }
            }

            ConfigurationDataManager.RemoveWebServiceProvidersByID(removeIds);

            foreach (var optionProvider in providerRowOptions)
            {
                int providerId;

                if (optionProvider.Values != null && int.TryParse(optionProvider.Id, out providerId))
                {
                    var provider = EventProviderManager.GetEventProviderByID(providerId);
                    // Missing providers and providers without a ServiceID are logged and skipped,
                    // so one bad row does not stop the others.
                    if (provider == null)
                    {
                        WebDiagnostics.Current.Logger.LogError(string.Format("Cannot save tenants for EventProviderAPI, because provider with id {0} does not exist.", providerId));
                        continue;
                    }

                    if (String.IsNullOrEmpty(provider.ServiceID))
                    {
                        WebDiagnostics.Current.Logger.LogError("Cannot save tenants for EventProviderAPI, because provider " + provider.Name + " does not have a ServiceID.");
                        continue;
                    }

                    var moduleServiceId = ModuleServiceDataManager.GetModuleServiceID(Module.Id, provider.ServiceID);
                    
                    bool isTenantSelectionRequired = FieldTenant.IsRequired(ConfigurationTypes.Webservice);
                    bool hasTenantColumn = optionProvider.Values.Count > 1 && optionProvider.Values[1] != null;

                    string strNewTenantIds = hasTenantColumn ? optionProvider.Values[1] : String.Empty;
                    // Same rule as Validate, but here it throws; calling Validate first lets the
                    // page show a message instead.
                    if (hasTenantColumn && isTenantSelectionRequired && String.IsNullOrEmpty(strNewTenantIds))
                    {
                        throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigUnspecifiedGeneralError, Module, StringTable.TENANTS_SELECT_ANY_FOR_EACH_EVENT_PROVIDER);
                    }

                    // Without a tenant column an empty string is saved as the tenant list.
                    FieldTenant.SaveTenants(Module, moduleServiceId, Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider, strNewTenantIds);
                }
            }

            // Providers are refreshed synchronously before the module service refresh command is
            // sent.
            EventProviderManager.RefreshEventProviders(synchronous: true);
            KernelCommunicator.SendCommandRefreshModuleServices();
        }
    }
}
