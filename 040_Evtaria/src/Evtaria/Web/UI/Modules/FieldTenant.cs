/*
 * Builds the tenant selection field for module configuration forms and saves the chosen tenants
 * for an entity. Create loads the tenants the current user may assign and builds drop-down
 * options, pre-selected from the entity's stored tenant associations. It also decides from the
 * multitenancy setting and the tenant count whether the field is hidden or mandatory. The control
 * posts tenant IDs separated by semicolons, and SaveTenants parses them. SaveTenants fills in
 * defaults when multitenancy is off or a required selection is empty, skips the database write
 * when nothing changed, and stores a warning in the session when tenants were removed. The value
 * -1 is used for the all-tenants entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using static Evtaria.Configuration.Items.WebShowFormat;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Profiles;
using Evtaria.Models.Tenants;
using Evtaria.Tenants;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI.Tenants;
using Evtaria.DataAccess.EA.Tenants;
using Evtaria.Models.Modules;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI.Modules
{
	[Serializable]
	public class FieldTenant : Field
	{
        /// <summary>
        /// Derives the label, the required flag and the watermark from the configuration type. A
        /// required field prompts the user to select one or more tenants, and an optional field
        /// shows the no-tenant text instead. multiSelect and allOption keep their default of true.
        /// </summary>
        public static FieldTenant Create(ModuleServiceUIInfo moduleService, ConfigurationTypes configType)
        {
            var label = GetLabel(configType);
            var required = IsRequired(configType);
            var watermark = required ? Resources.StringTable.TENANTS_SELECT_ONE_OR_MORE : Resources.StringTable.TENANTS_NO_TENANT;

            return Create(moduleService, label, watermark, required: required);
        }

		/// <summary>
		/// Returns null when there is no current user or when the user may assign no tenants, so
		/// callers must handle a null field. The Value of the new field is not set here;
		/// SetSelectedTenants sets it later.
		/// </summary>
		public static FieldTenant Create(ModuleServiceUIInfo moduleService, string label, string watermark, bool multiSelect = true, bool allOption = true, bool required = true)
		{
			var currentUser = MMIdentity.Current?.UserInfo;

			if (currentUser is null)
				return null;

			var tenants = TenantManager.GetTenantsAssignableByUser(currentUser);

			if (tenants is null || tenants.Any() == false)
			{
				// Exit methode if user is not allowed to assign any tenant
				return null;
			}

			// When moduleService is null there are no stored associations, and the initial
			// selection depends on allOption (see CreateControlOptions).
			var controlOptions = CreateControlOptions(moduleService, tenants, watermark, multiSelect: multiSelect, allOption: allOption);
            
            // Figure out the show format from multitenancy setting and the number and configuration of the available tenants
            var showFormat = Evtaria.Configuration.Items.WebShowFormat.ShowFormats.Normal;

            // For example, a required field with exactly one assignable tenant is hidden, because
            // there is nothing to choose. An optional field with one tenant stays visible with the
            // Normal format. A disabled multitenancy setting hides the field in every case.
            if (tenants.Count < 1 || (required && tenants.Count < 2) || !TenantManager.IsMultiTenancyEnabled)
            {
                // Hide field on form
                showFormat = Evtaria.Configuration.Items.WebShowFormat.ShowFormats.Unvisible;
            }
            else if (required)
            {
                // ShowFormats values combine as flags, so the result is Normal plus Mandatory.
                showFormat |= Evtaria.Configuration.Items.WebShowFormat.ShowFormats.Mandatory;
            }


            // Control is taken from the options' TypeName so that the control type always matches
            // the options object.
            return new FieldTenant()
			{
				Name = "Tenant",
				Label = label,
                ShowFormat = showFormat,
                Options = controlOptions,
				Control = controlOptions.TypeName
			};
		}

        /// <summary>
        /// Works out which tenants start selected. With a module service, its stored EventProvider
        /// associations are loaded, and an exception is thrown if it has no ModuleServiceId.
        /// Without a module service and with allOption set, a single placeholder with TenantID -1
        /// is used. Otherwise there is one EventProvider association for each Exclusive tenant, so
        /// those tenants start checked.
        /// </summary>
        public static ControlDropDownOptions CreateControlOptions(ModuleServiceUIInfo moduleService, List<TenantInfo> tenants, string watermark, bool multiSelect = true, bool allOption = true)
        {
            var entityTenants = moduleService != null ?
                                        moduleService.ModuleServiceId.HasValue ?
                                            DataAccess.EA.Tenants.TenantDataManager.GetEntityTenants(moduleService.ModuleServiceId.Value, EntityTypes.EventProvider) :
                                            throw new ApplicationException($"Module Service {moduleService.Name} does not have an ModuleServiceID.") :
                                        allOption ? new List<TenantEntityInfo>() { new TenantEntityInfo() { TenantID = -1 } } :
                                        tenants.Where(t => t.Type == TenantTypes.Exclusive).Select(t => new TenantEntityInfo() { EntityType = EntityTypes.EventProvider, TenantID = t.ID }).ToList();

            return CreateControlOptions(tenants, entityTenants, watermark, multiSelect: multiSelect, allOption: allOption);
        }
        /// <summary>
        /// Passing null associations leaves every option, including All, unselected.
        /// </summary>
        public static ControlDropDownOptions CreateControlOptions(List<TenantInfo> tenants, string watermark, bool multiSelect = true, bool allOption = true)
        {
            return CreateControlOptions(tenants, null, watermark, multiSelect: multiSelect, allOption: allOption);
        }
		/// <summary>
		/// Builds the options as follows. Single-select lists first get an empty-value entry
		/// showing the watermark, then the All entry with value "-1" if allOption is set, then one
		/// entry per tenant in name order with its ID as the value. For example, single-select with
		/// All gives "", "-1", then the tenants.
		/// </summary>
		private static ControlDropDownOptions CreateControlOptions(List<TenantInfo> tenants, List<TenantEntityInfo> entityTenants, string watermark, bool multiSelect = true, bool allOption = true)
		{
			var controlOptions = new ControlDropDownOptions()
			{
				Value = "",
				ValueType = Evtaria.Configuration.Items.ConfigItemBase.ValueTypes.Text,
				IsEditable = false,
				MultiSelect = multiSelect,
				WatermarkText = watermark
			};

			// OrderBy with ToList produces a new list, so the caller's list keeps its original
			// order.
			tenants = tenants.OrderBy(t => t.Name).ToList();

			if (!multiSelect)
			{
				controlOptions.Values.Add(new ListValue() 
				{ 
					Value = "",
					Text = watermark,
				});
			}

			// Whether All starts selected depends on IsAllTenantEntity of any association, not on
			// TenantID alone.
			if (allOption)
			{
				// Add All tenants option and check if tenant is selected
				controlOptions.Values.Add(new ListValue()
				{
					Value = (-1).ToString(),
					Text = Resources.StringTable.TENANTS_ALL,
					IsAllSelector = true,
					IsSelected = entityTenants != null ? entityTenants.Any(te => te.IsAllTenantEntity) : false, // The each selected tenant control is shown selected as well
                });
			}

			// A tenant starts selected when any association carries its ID; duplicate associations
			// have no extra effect.
			foreach (var tenant in tenants)
			{
				controlOptions.Values.Add(new ListValue()
				{
					Value = tenant.ID.ToString(),
					Text = tenant.Name,
					IsSelected = entityTenants != null ? entityTenants.Any(te => te.TenantID == tenant.ID) : false // Determine if the current tenant is selected
					});
			}

			return controlOptions;
		}

        /// <summary>
        /// Produces the same semicolon format that the control posts and that SaveTenants parses.
        /// For example, tenants 3 and 7 give "3;7", and a null result gives an empty string.
        /// </summary>
        public static string GetControlOptionsValues(int entityId, EntityTypes entityType)
        {
            var tenants = TenantDataManager.GetTenantsOfEntity(entityId, entityType);

            if (tenants is null)
                return string.Empty;

            return string.Join(";", tenants.Select(t => t.ID.ToString()));
        }

		/// <summary>
		/// Stores the raw posted string as the field value without parsing or validating it.
		/// </summary>
		public void SetSelectedTenants(string postedControlValue)
		{
			this.Value = postedControlValue;
		}

        /// <summary>
        /// The old IDs come from moduleService.TenantIDs rather than from a database read. After
        /// saving, the module service is fetched again, by config item ID if present and otherwise
        /// by module and service ID.
        /// </summary>
        public static void SaveTenants(ModuleServiceUIInfo moduleService, string postedControlValue)
        {
            // Empty segments are dropped, so "3;;7" gives [3,7] and "" gives an empty array. A
            // non-numeric segment makes int.Parse throw before anything is saved.
            var tenantIdsNew = postedControlValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s)).ToArray();

            if (!moduleService.ModuleServiceId.HasValue)
                throw new ApplicationException($"Module Service {moduleService.Name} does not have an ModuleServiceID.");

            SaveTenants(moduleService.Module, moduleService.ModuleServiceId.Value, EntityTypes.EventProvider, moduleService.TenantIDs, tenantIdsNew);

            // Reload ModuleUI and ModuleServiceUI to have new value available later when writing event log entry
            if (moduleService.ConfigItemId != null)
            {
                var moduleServiceNew = ModuleManager.GetModuleServiceByConfigId(moduleService.ConfigItemId.Value, true);
            }
            else if (moduleService.ServiceId != Guid.Empty)
            {
                var moduleServiceNew = ModuleManager.GetModuleService(moduleService.Module.Id, moduleService.ServiceId, true);
            }
        }
        /// <summary>
        /// Reads the current associations from the database to serve as the old set for the
        /// comparison.
        /// </summary>
        public static void SaveTenants(ModuleUIInfo module, int entityId, EntityTypes entityType, string postedControlValue)
        {
            var tenantIdsOld = TenantDataManager.GetTenantIdsOfEntity(entityId, entityType).ToArray();
            SaveTenants(module, entityId, entityType, tenantIdsOld, postedControlValue);
        }
        public static void SaveTenants(ModuleUIInfo module, int entityId, EntityTypes entityType, int[] tenantIdsOld, string postedControlValue)
        {
            var tenantIdsNew = postedControlValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s)).ToArray();
            SaveTenants(module, entityId, entityType, tenantIdsOld, tenantIdsNew);
        }

        /// <summary>
        /// When multitenancy is off, the result is always [-1]. When the selection is required but
        /// posted empty, the old set is kept, or [-1] if the old set is empty too. When the
        /// selection is optional, an empty set is saved as posted.
        /// </summary>
        public static void SaveTenants(ModuleUIInfo module, int entityId, EntityTypes entityType, int[] tenantIdsOld, int[] tenantIdsNew)
        {
            // Check if multitenancy or tenant association is disabled
            if (!TenantManager.IsMultiTenancyEnabled)
            {
                // Set not allocated tenant for shared EventSource so all tenants will be able to use it
                tenantIdsNew = new int[] {-1 };
            } 
            else if (!tenantIdsNew.Any() && IsRequired(module.ConfigurationType))
            {
                // A required selection posted empty keeps the existing associations instead of
                // clearing them.
                tenantIdsNew = tenantIdsOld;

                if (!tenantIdsNew.Any())
                {
                    tenantIdsNew = new int[] {-1 };
                }
            }

            // The comparison ignores order, so old [7,3] and new [3,7] count as equal, and the
            // method returns without a write or a warning.
            if (tenantIdsOld.OrderBy(tid => tid).SequenceEqual(tenantIdsNew.OrderBy(tid => tid)))
            {
                // No tenant association changed -> no update of database needed
                return;
            }

            TenantDataManager.SetTenantsOfEntity(entityId, entityType, tenantIdsNew);

            // Print warning message to user if tenants are no longer available within this EventSource
            if (!tenantIdsNew.Contains(-1) &&
                (tenantIdsOld.Contains(-1) || tenantIdsOld.Any(tid => !tenantIdsNew.Contains(tid))))
            {
                // For example, old [3,7] becoming [3] warns, and so does old [-1] becoming [5].
                // Adding tenants, such as [3] becoming [3,7], does not warn.
                var warningMessage = GetTenantsChangedMessage(module);

                // Configuration types without a message return null, so no warning is stored for
                // them.
                if (!string.IsNullOrEmpty(warningMessage))
                {
                    HeaderControl.SaveMessageInCurrentSession(warningMessage, PageHeaderInfoType.Warning);
                }
            }
        }

        /// <summary>
        /// EventProvider and EventSource both check the EventSource entity type. Any unlisted
        /// configuration type is never required.
        /// </summary>
        internal static bool IsRequired(ConfigurationTypes configType)
        {
            switch (configType)
            {
                case ConfigurationTypes.NotificationChannel:
                    return TenantManager.IsTenantRequiredForEntity(TenantEntityTypes.Channel);
                case ConfigurationTypes.EventProvider:
                    return TenantManager.IsTenantRequiredForEntity(TenantEntityTypes.EventSource);
                case ConfigurationTypes.EventSource:
                    return TenantManager.IsTenantRequiredForEntity(TenantEntityTypes.EventSource);
                case ConfigurationTypes.Script:
                    return TenantManager.IsTenantRequiredForEntity(TenantEntityTypes.Script);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Notification channels get the channel label. Every other type, including unlisted ones,
        /// falls back to the event source label.
        /// </summary>
        private static string GetLabel(ConfigurationTypes configType)
        {
            switch (configType)
            {
                case ConfigurationTypes.NotificationChannel:
                    return Resources.StringTable.CHANNEL_PROPERTY_TENANTS;
                case ConfigurationTypes.EventProvider:
                case ConfigurationTypes.EventSource:
                case ConfigurationTypes.Script:
                default:
                    return Resources.StringTable.EVENT_SOURCE_PROPERTY_TENANTS;
            }
        }

        /// <summary>
        /// EventProvider modules are split by module name, and only "EventProviderAPI" gets the
        /// event-providers message. The null returned for unlisted types suppresses the warning in
        /// SaveTenants.
        /// </summary>
        private static string GetTenantsChangedMessage(ModuleUIInfo module)
        {
            switch (module.ConfigurationType)
            {
                case ConfigurationTypes.NotificationChannel:
                    return Resources.UserMessages.WARNING_CHANNEL_TENANTS_CHANGED;
                case ConfigurationTypes.EventProvider:
                    if (module.ModuleName == "EventProviderAPI")
                    {
                        return Resources.UserMessages.WARNING_EVENT_PROVIDERS_TENANTS_CHANGED;
                    }                        
                    else
                    {
                        return Resources.UserMessages.WARNING_EVENT_SOURCE_TENANTS_CHANGED;
                    }                        
                case ConfigurationTypes.EventSource:
                    return Resources.UserMessages.WARNING_ITPROVIDER_TENANTS_CHANGED;
                case ConfigurationTypes.Script:
                    return Resources.UserMessages.WARNING_SCRIPT_TENANTS_CHANGED;
                default:
                    return null;
            }
        }
    }
}
