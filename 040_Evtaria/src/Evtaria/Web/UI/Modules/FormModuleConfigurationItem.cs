/*
 * Base for module configuration forms. The constructors record the configuration type, then call
 * the virtual SetFields and SetActions, which derived forms override. SetFields loads the module
 * and, when given, its configuration item, builds a Config from them, fills the field list with
 * the active switch, name, tenant field and remaining configuration fields, and then applies any
 * posted values. Save maps posted values through AllFields back into the Config and its tenants,
 * then tells the kernel to refresh module services. Module, ConfigItem, Config and the cached
 * fields are instance state shared by these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.Models.Modules;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;
using Resources;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public abstract class FormModuleConfigurationItem : Form
    {
        #region Private Fields
        private FieldConfig m_fieldActive;
        private FieldConfig m_fieldName;

        private List<ModuleUIInfo> m_listConfigModules;

        /// <summary>
        /// Both flags start true and nothing here changes them; derived forms can override CanSave
        /// and CanDelete.
        /// </summary>
        private bool m_bCanSave = true;
        private bool m_bCanDelete = true;
        #endregion

        #region Public Properties
        public virtual bool CanSave
        {
            get { return m_bCanSave; }
        }

        public virtual bool CanDelete
        {
            get { return m_bCanDelete; }
        }

        /// <summary>
        /// Empty when there is no item or its service id is Guid.Empty; otherwise the Guid's
        /// default string form.
        /// </summary>
        public string ServiceId
        {
            get
            {
                if (this.ConfigItem != null)
                {
                    if (!this.ConfigItem.ServiceId.Equals(Guid.Empty))
                    {
                        return this.ConfigItem.ServiceId.ToString();
                    }
                }

                return string.Empty;
            }
        }

        public string ModuleName
        {
            get
            {
                if (this.Module != null)
                {
                    return this.Module.ModuleName;
                }

                return string.Empty;
            }
        }

        [ScriptIgnore]
        public virtual FieldConfig FieldActive
        {
            get
            {
                if (m_fieldActive == null)
                {
                    // Built once and reused across rebuilds. It starts on ("1") and is marked
                    // static; SetFields later copies the configuration's value into both the field
                    // and its slider options.
                    m_fieldActive = new FieldConfig("Active", StringTable.CONFIG_ACTIVATED, new ControlSliderBoolOptions()
                    {
                        Label = StringTable.CONFIG_ACTIVATED,
                        UncheckedLabel = StringTable.CONFIG_DEACTIVATED,
                        Value = "1"
                    });
                    m_fieldActive.ShowFormat = WebShowFormat.ShowFormats.View;
                    m_fieldActive.Value = "1";
                    m_fieldActive.IsStaticField = true;
                }

                return m_fieldActive;
            }
        }

        [ScriptIgnore]
        public virtual FieldConfig FieldName
        {
            get
            {
                if (m_fieldName == null)
                {
                    // The text box limits names to 255 characters.
                    m_fieldName = new FieldConfig("Name", StringTable.CONFIG_NAME, new ControlTextBoxOptions() { MaxLength = 255 });
                    m_fieldName.ShowFormat = WebShowFormat.ShowFormats.Create | WebShowFormat.ShowFormats.View;
                    m_fieldName.IsStaticField = true;
                }

                return m_fieldName;
            }
        }

        [ScriptIgnore]
        public virtual FieldTenant FieldTenant
        {
            get
            {
                // Null here, so a tenant field is added only when a derived form overrides this
                // property.
                return null;
            }
        }

        [ScriptIgnore]
        public List<ModuleUIInfo> ConfigModules
        {
            get
            {
                // Fetched once per form for ConfigType, which is why the constructors assign
                // ConfigType before SetFields can read this.
                if (m_listConfigModules == null)
                {
                    m_listConfigModules = ModuleManager.GetLicensedModules(ConfigType);
                }

                return m_listConfigModules;
            }
        }

        [ScriptIgnore]
        protected ModuleUIInfo Module
        {
            get;
            set;
        }

        [ScriptIgnore]
        public Config Config
        {
            get;
            set;
        }

        [ScriptIgnore]
        protected ModuleServiceUIInfo ConfigItem
        {
            get;
            set;
        }

        public ConfigurationTypes ConfigType
        {
            get;
            set;
        }
        #endregion

        #region Constructors
        protected FormModuleConfigurationItem()
            : base()
        {
        }

        /// <summary>
        /// ConfigType is set first because the module list and the new-item title depend on it. The
        /// parent id goes to SetFields as the module id, and the id as the configuration id.
        /// </summary>
        public FormModuleConfigurationItem(Nullable<Int32> nParentId, Nullable<Int32> nId, ConfigurationTypes configType)
            : base(nParentId, nId)
        {
            this.ConfigType = configType;
            SetFields(nParentId, nId, null);
            SetActions();
        }

        /// <summary>
        /// Same order as above, but the item is found by service id, and Id is then taken from the
        /// found item.
        /// </summary>
        public FormModuleConfigurationItem(Nullable<Int32> nParentId, System.Guid serviceId, ConfigurationTypes configType)
            : base(nParentId, serviceId)
        {
            this.ConfigType = configType;
            SetFields(nParentId, serviceId, null);
            SetActions();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// The confirmation text is chosen by the form's ConfigType; types not listed get an empty
        /// string.
        /// </summary>
        protected string GetDeleteConfirmText(Models.Modules.ConfigurationTypes configType)
        {
            string strConfirmationText;

            switch (this.ConfigType)
            {
                case ConfigurationTypes.EventConnectors:
                    strConfirmationText = StringTable.CONFIRM_DELETE_NC_SINGLE;
                    break;

                case ConfigurationTypes.EventSource:
                    strConfirmationText = StringTable.CONFIRM_DELETE_ES_SINGLE;
                    break;

                case ConfigurationTypes.ITAutomation:
                    strConfirmationText = StringTable.CONFIRM_DELETE_CONN_SINGLE;
                    break;

                default:
                    strConfirmationText = "";
                    break;
            }


            return strConfirmationText;
        }

        /// <summary>
        /// Adds Save when CanSave is true. Delete is added only for a saved item (Id set) of a
        /// module that supports sub-services and allows deletion. Nothing is added under
        /// UseCustomActions. Actions is never cleared here, so code that calls this again must
        /// clear it first.
        /// </summary>
        protected virtual void SetActions()
        {
            if (!UseCustomActions)
            {
                if (CanSave)
                {
                    Actions.Add(new FormAction()
                    {
                        Id = "Save",
                        Text = StringTable.CONFIG_SAVE,
                        Icon = "disk",
                        Action = "m_configManager.actionSave();"
                    });
                }

                if ((Id != null)
                    && (Module != null)
                    && Module.SupportsSubServices
                    && CanDelete)
                {
                    Actions.Add(new FormAction()
                    {
                        Id = "Delete",
                        Text = StringTable.CONFIG_DELETE,
                        Icon = "cross",
                        Action = "m_configManager.actionDeleteItem();",
                        ConfirmationText = GetDeleteConfirmText(this.ConfigType)
                    });
                }
            }
        }

        protected new virtual void SetFields(Nullable<Int32> nModuleId, Nullable<Int32> nConfigurationId, FieldNameValue[] currentValues)
        {
            // A null module id skips the lookups and keeps the current Module and ConfigItem. An
            // unknown id sets the not-found error, and the build then runs with Module null.
            if (nModuleId != null)
            {
                Module = ModuleManager.GetModule((int)nModuleId);

                if (Module != null)
                {
                    if (nConfigurationId != null)
                    {
                        // The item is loaded only when the module was found and a configuration id
                        // was given.
                        ConfigItem = ModuleManager.GetModuleServiceByConfigId((int)nConfigurationId, true);
                    }
                }
                else
                {
                    SetError(FormStatuses.ErrorItemNoFound, StringTable.CONFIG_ERROR_ITEM_NOT_FOUND);
                }
            }

            SetFields(currentValues);
        }

        protected virtual void SetFields(Nullable<Int32> nModuleId, Guid serviceId, FieldNameValue[] currentValues)
        {
            if (nModuleId != null)
            {
                Module = ModuleManager.GetModule((int)nModuleId);

                if (Module != null)
                {
                    ConfigItem = ModuleManager.GetModuleService(Module.Id, serviceId, true);
                    // Id follows the found item and becomes null when no service matches.
                    Id = ConfigItem?.ConfigItemId;
                }
                else
                {
                    SetError(FormStatuses.ErrorItemNoFound, StringTable.CONFIG_ERROR_ITEM_NOT_FOUND);
                }
            }

            SetFields(currentValues);
        }

        protected virtual void SetFields(FieldNameValue[] currentValues)
        {
            // Both lists are cleared so the form is rebuilt from scratch, for example when
            // UpdateValues switches modules. Cached field objects such as FieldActive and
            // FieldName are reused.
            Fields.Clear();
            AllFields.Clear();

            if (Module != null)
            {
                var modifyConfiguration = false;

                // The configuration is regenerated when the module has none, it is outdated, or
                // its language name differs from the current thread culture's name, for example
                // de-DE versus en-US.
                if((this.Module.Configuration == null) ||
                    ! this.Module.Configuration.ConfigIsUpToDate ||
                    ! this.Module.Configuration.ConfigLanguage.Name.Equals(System.Threading.Thread.CurrentThread.CurrentCulture.Name))
                {
                    modifyConfiguration = true;
                }                    

                if (ConfigItem != null)
                {
                    // An existing item's Config is built from the item; a new one's is built from
                    // the module.
                    Config = new Config(ConfigItem, modifyConfiguration);
                }
                else
                {
                    Config = new Config(Module, modifyConfiguration);
                }

                ConfigField fieldActive = Config.FieldActive;

                // The configuration's value overrides the cached field's default, and the
                // configuration field's description becomes the tooltip.
                if ((fieldActive != null) && (FieldActive != null))
                {
                    FieldActive.ConfigField = fieldActive;
                    FieldActive.Value = FieldActive.Options.Value = fieldActive.Value;
                    FieldActive.Tooltip = fieldActive.Description;
                    AddField(FieldActive);
                }

                ConfigField fieldName = Config.FieldName;

                // The name field appears only for modules that support sub-services.
                if (Module.SupportsSubServices && (fieldName != null) && (FieldName != null))
                {
                    FieldName.ConfigField = fieldName;
                    FieldName.Value = FieldName.Options.Value = fieldName.Value;
                    FieldName.Tooltip = fieldName.Description;
                    AddField(FieldName);
                }

                FieldTenant fieldTenant = this.FieldTenant;

                if (fieldTenant != null)
                {
                    AddField(fieldTenant);
                }

                foreach (ConfigField field in Config.Fields.Values)
                {
                    // Active and name are skipped by reference, so they are not added a second
                    // time as generic fields.
                    if ((field != fieldActive) && (field != fieldName))
                    {
                        FieldConfig fieldConfig = FieldConfig.NewField(field);
                        AddField(fieldConfig);
                    }
                }

                // Modules that create sub-services title an existing item by its name and a new
                // one with the new-item text; other modules use their display name.
                if ((Module.Options & ModuleUIOptions.CreateSubServices) == ModuleUIOptions.CreateSubServices)
                {
                    if (ConfigItem != null)
                    {
                        Title = FieldName.Value;
                    }
                    else
                    {
                        Title = ConfigUIManager.GetNewItemText(this.Module.ConfigurationType);
                    }
                }
                else
                {
                    this.Title = Module.DisplayName;
                }
            }
            else
            {
                Title = ConfigUIManager.GetNewItemText(this.ConfigType);
            }

            // Posted values are applied by field name to configuration fields and to the tenant
            // selection. Names with no matching field, and fields of other kinds, are ignored.
            if (currentValues != null)
            {
                foreach (Field field in Fields)
                {
                    FieldNameValue fieldNameValue = currentValues.FirstOrDefault((FieldNameValue f) => { return f.Name == field.Name; });

                    if (fieldNameValue != null)
                    {
                        FieldConfig fieldConfig = field as FieldConfig;

                        if (fieldConfig != null)
                        {
                            fieldConfig.ConfigField.UpdateValue(fieldNameValue.Value);
                        }
                        else if (field == FieldTenant)
                        {
                            FieldTenant.SetSelectedTenants(fieldNameValue.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires Config, which SetFields assigns only when a module was found.
        /// </summary>
        public virtual void Delete()
        {
            Config.Delete();
        }

        /// <summary>
        /// Posted names are matched against AllFields. Configuration values are converted per field
        /// and keyed by configuration field name, and a name posted twice makes Dictionary.Add
        /// throw. Names that match no field are ignored.
        /// </summary>
        public void Save(FieldNameValue[] formValues)
        {
            string tenants = null;
            Dictionary<string, object> configFields = new Dictionary<string, object>();

            foreach (FieldNameValue nameValue in formValues)
            {
                Field field = AllFields.FirstOrDefault((Field f) => { return f.Name == nameValue.Name; });

                if (field != null)
                {
                    if (field is FieldConfig)
                    {
                        var fieldConfig = field as FieldConfig;
                        var value = FieldConfig.ConvertPostedValue(fieldConfig.ConfigField, nameValue.Value);
                        configFields.Add(fieldConfig.ConfigField.Name, value);
                    }
                    else if (field == FieldTenant)
                    {
                        tenants = nameValue.Value;
                    }
                }
            }

            // Tenants are saved after the configuration, and only when they were posted and the
            // Config has an item. The kernel refresh follows in every case that gets this far.
            Config.InsertOrUpdate(configFields);

            if (tenants != null && Config.ConfigItem != null)
            {
                Evtaria.Web.UI.Modules.FieldTenant.SaveTenants(Config.ConfigItem, tenants);
            }

            KernelCommunicator.SendCommandRefreshModuleServices();
        }
        #endregion
    }
}
