/*
 * Builds the web configuration form for event sources on top of the shared module configuration
 * form. For a new source, which has no parent id, UpdateValues reads the chosen type from the
 * EsType dropdown, rebuilds fields and actions for the matching licensed module, and puts the
 * dropdown back at the top. SetFields adds extra link, upload or status fields for a few specific
 * modules. SetActions replaces the standard buttons with template buttons for the
 * EventConnectorServer module. The dropdown and tenant fields are built lazily and cached, because
 * the base constructor calls the overridden SetFields and SetActions before this constructor's
 * body runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Configuration.Items;
using Evtaria.Models.Events;
using Evtaria.Web.UI.Modules;
using Evtaria.Xml;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Instance state is the two cached fields plus what the base class holds: Module, ConfigItem,
    /// Config and the field and action lists.
    /// </summary>
    [Serializable]
    public class FormEventSource : FormModuleConfigurationItem
    {
        #region Private members

        /// <summary>
        /// Built on the first read of FieldSourceType and reused afterwards; UpdateValues only
        /// changes its Value.
        /// </summary>
        private Field m_fieldSourceType;
        private FieldTenant m_fieldTenant;

        #endregion Private members

        #region Public properties

        [ScriptIgnore]
        public Field FieldSourceType
        {
            get
            {
                Evtaria.Web.UI.ControlDropDownOptions options;
                if (m_fieldSourceType == null)
                {
                    options = new Evtaria.Web.UI.ControlDropDownOptions();

                    // Modules are sorted by display name before duplicates are removed with
                    // ModuleUIInfoComparer, so the dropdown is alphabetical.
                    foreach (ModuleUIInfo config in ConfigModules.OrderBy((ModuleUIInfo m) => { return m.DisplayName; }).Distinct(new ModuleUIInfoComparer()).ToList())
                    {
                        // The masked value must equal the whole flag, so only modules with
                        // CreateSubServices set are offered as source types.
                        if ((config.Options & ModuleUIOptions.CreateSubServices) == ModuleUIOptions.CreateSubServices)
                        {
                            // Each entry takes its icons from the module's Icon name: a dark
                            // variant and a hover variant. PostChanges is set so a selection is
                            // posted back, and UpdateValues reads it under the field name EsType.
                            ListValue value = new ListValue
                            {
                                Value = config.ModuleName,
                                Text = config.DisplayName,
                                Icon = String.Format("../images/menu/{0}_dark_16x16.png", config.Icon),
                                IconMouseOver = String.Format("../images/menu/{0}_16x16.png", config.Icon),
                                PostChanges = true
                            };

                            options.Values.Add(value);
                        }
                    }

                    m_fieldSourceType = new Field("EsType", Resources.StringTable.CONFIG_SOURCE_TYPE, options);
                    // The dropdown is shown when creating and viewing, and in no other show
                    // format.
                    m_fieldSourceType.ShowFormat = WebShowFormat.ShowFormats.Create | WebShowFormat.ShowFormats.View;
                }

                return m_fieldSourceType;
            }
        }

        /// <summary>
        /// Tenant field for event sources, cached on first read.
        /// </summary>
        [ScriptIgnore]
        public override FieldTenant FieldTenant
        {
            get
            {
                if (m_fieldTenant == null)
                {
                    // Config?.ConfigItem yields null while Config is unset. Whatever Create
                    // returns is cached, so the first read decides which item the field was built
                    // from.
                    m_fieldTenant = Evtaria.Web.UI.Modules.FieldTenant.Create(Config?.ConfigItem, Models.Modules.ConfigurationTypes.EventSource);
                }

                return m_fieldTenant;
            }
        }

        public override string CssClassConfigFields
        {
            get
            {
                // RestAPI sources and providers with the DynamicParameters option get the
                // parameter-aware class. Comparing the nullable result with true makes a missing
                // item or provider count as no.
                if (this.ModuleName == "RestAPI" || (this.ConfigItem?.Provider?.Options.HasFlag(EventProviderOptions.DynamicParameters) == true))
                {
                    return "ConfigFieldsWithEventParameters";
                }
                else
                {
                    return base.CssClassConfigFields;
                }
            }
        }

        public override string CssClassConfigFieldsReadOnly
        {
            get
            {
                // RestAPI is tested first, so a RestAPI source with dynamic parameters still gets
                // the RestAPI read-only classes.
                if (this.ModuleName == "RestAPI")
                {
                    return "ConfigReadonlyFields ConfigReadonlyFieldsRestAPI";
                }
                else if (this.ConfigItem?.Provider?.Options.HasFlag(EventProviderOptions.DynamicParameters) == true)
                {
                    return "ConfigReadonlyFields ConfigReadonlyFieldsWithEventParameters";
                }
                else
                {
                    return base.CssClassConfigFieldsReadOnly;
                }
            }
        }

        #endregion Public properties

        #region Constructors

        /// <summary>
        /// The base constructor has already built fields and actions through the overrides below,
        /// passing the parent id as the module id.
        /// </summary>
        public FormEventSource(Nullable<Int32> nParentId, Nullable<Int32> nId)
            : base(nParentId, nId, Models.Modules.ConfigurationTypes.EventSource)
        {
            var item = this.ConfigItem;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Runs the shared build first, so module-specific fields are appended after the
        /// configuration fields. Which extra field is added depends only on the module name.
        /// </summary>
        protected override void SetFields(Nullable<Int32> nModuleId, Nullable<Int32> nConfigurationId, FieldNameValue[] currentValues)
        {
            base.SetFields(nModuleId, nConfigurationId, currentValues);

            if (this.Module?.ModuleName == "ServiceNowConnector")
            {
                string refUpdateSet = "https://downloads.vendor.example/Products/EnterpriseAlert/Misc/ServiceNow/Enterprise%20Alert%20Update%20Set.xml";
                var linkUpdateSetOptions = new ControlLinkOptions()
                {
                    HRef = refUpdateSet,
                    Text = refUpdateSet,
                };

                // This link field is hidden in the default format. Its ShowFormats entry makes it
                // visible in preferences and export only while the UpdateType parameter has the
                // value "1".
                var fieldDownloadUpdateSet = new Field("DownloadUpdateSet", Resources.StringTable.CONFIG_SERVICENOW_DOWNLOAD_UPDATESET, linkUpdateSetOptions);
                fieldDownloadUpdateSet.ShowFormat = WebShowFormat.ShowFormats.Unvisible;
                fieldDownloadUpdateSet.ShowFormats = new FieldShowFormat[]
                {
                    new FieldShowFormat()
                    {
                        Visibility = WebShowFormat.ShowFormats.Preferences | WebShowFormat.ShowFormats.Export,
                        WebShowDependencyGroups = new List<FieldShowDependencyParamValue[]>()
                        {
                            new FieldShowDependencyParamValue[]
                            {
                                new FieldShowDependencyParamValue
                                {
                                    DependOnParamName = "UpdateType",
                                    DependOnParamValue = "1"
                                }
                            }
                        },
                        WebShowDependencies = new FieldShowDependencyParamValue[0]
                    }
                };

                this.AddField(fieldDownloadUpdateSet);
            }
            else if (this.Module?.ModuleName == "OMSConnector")
            {
                // An existing item with a non-empty WorkspaceId field gets a portal address built
                // from that id; otherwise the general portal address is used.
                var fieldWorkspaceId = this.Fields.FirstOrDefault((Field f) => f.Name == "WorkspaceId");
                string refPortal = "https://mms.microsoft.com";

                if ((this.ConfigItem != null) && (fieldWorkspaceId != null) && (!String.IsNullOrEmpty(fieldWorkspaceId.Value)))
                {
                    refPortal = String.Format("https://{0}.portal.mms.microsoft.com", fieldWorkspaceId.Value);
                }

                var linkUpdateSetOptions = new ControlLinkOptions()
                {
                    HRef = refPortal,
                    Text = refPortal,
                };

                var fieldDownloadUpdateSet = new Field("PortalUrl", Resources.StringTable.CONFIG_OMS_URL, linkUpdateSetOptions);
                fieldDownloadUpdateSet.ShowFormat = WebShowFormat.ShowFormats.Preferences | WebShowFormat.ShowFormats.Export;
                this.AddField(fieldDownloadUpdateSet);

            }
            else if (this.Module?.ModuleName == "BMCRConnector")
            {
                var fieldWdslDlUrl = this.Fields.FirstOrDefault((Field f) => f.Name == "UrlDownloadWebService");
                // When the UrlDownloadWebService field is missing or empty, the placeholder text
                // serves as both link target and link text.
                string refDl = "No Download Link";

                if ((fieldWdslDlUrl != null) && (!String.IsNullOrEmpty(fieldWdslDlUrl.Value)))
                {
                    refDl = fieldWdslDlUrl.Value;
                }
                
                var linkUpdateSetOptions = new ControlLinkOptions()
                {
                    HRef = refDl,
                    Text = refDl,
                };

                var fieldDownloadUpdateSet = new Field("WebServiceDlURL", Resources.StringTable.CONFIG_BMCR_DOWNLOAD_WSDL, linkUpdateSetOptions);
                fieldDownloadUpdateSet.ShowFormat = WebShowFormat.ShowFormats.Preferences | WebShowFormat.ShowFormats.Export;
                this.AddField(fieldDownloadUpdateSet);
            }
            else if (this.Module?.ModuleName == "EventConnectorServer")
            {
                // Upload field for SDK templates: files go to the zip upload handler, the save
                // handler is named for after upload, the upload is not instant, and RequestTimeout
                // is 60000.
                ControlFileUploadOptions options = new ControlFileUploadOptions()
                {
                    BrowseText = Resources.StringTable.PRODUCT_LICENSE_BROWSE_BUTTON_TEXT,
                    UploadHandler = "FileUploadHandlerZip.ashx",
                    Watermark = Resources.StringTable.CONFIG_SDK_UPLOAD_WATERMARK,
                    OnuploadedHandler = "ConfigHandler.ashx/SaveSDKTemplate",
                    InstantUpload = false,
                    RequestTimeout = 60000
                };

                var fieldTemplateUpload = new Field("SdkUpload", Resources.StringTable.CONFIG_SDK_LABEL_UPLOAD, options);
                // The OR keeps whatever show format the Field constructor set and adds Create,
                // whereas the other extra fields here replace the format.
                fieldTemplateUpload.ShowFormat |= WebShowFormat.ShowFormats.Create;

                this.AddField(fieldTemplateUpload);

                // The handler URL, the status and the title need a loaded ConfigItem, so only a
                // saved template gets them. The title set by the base build is overwritten with
                // the item name.
                if ((this.ConfigItem != null))
                {
                    this.Title = this.ConfigItem.Name;
                    string url = PublicDNSManager.GetEventConnectorHandlerURL(this.ConfigItem.Name);
                    var linkSdkUrlOptions = new ControlLinkOptions()
                    {
                        HRef = url,
                        Text = url,
                    };

                    var fieldSdkUrl = new Field("WebServiceUrl", Resources.StringTable.CONFIG_SDK_URL, linkSdkUrlOptions);
                    this.AddField(fieldSdkUrl);

                    ControlLabelOptions options1 = new ControlLabelOptions()
                    {
                        Value = this.ConfigItem.StatusDescription,
                    };

                    var fieldStatus = new Field("Status", Resources.StringTable.CONFIG_STATUS, options1);
                    // Status is shown in view and preferences only.
                    fieldStatus.ShowFormat = WebShowFormat.ShowFormats.View | WebShowFormat.ShowFormats.Preferences;

                    this.AddField(fieldStatus);
                }
            }
        }

        /// <summary>
        /// Actions are cleared first because UpdateValues calls SetActions again after
        /// construction, and the base SetActions only adds.
        /// </summary>
        protected override void SetActions()
        {
            Actions.Clear();
            if (Module?.ModuleName == "EventConnectorServer")
            {
                // A null Id means a new template, which gets a single save that passes true. An
                // existing one gets save with false, delete, and a template download when its item
                // was loaded.
                if (Id == null)
                {
                    Actions.Add(new FormAction()
                    {
                        Text = Resources.StringTable.CONFIG_SAVE,
                        Icon = "disk",
                        Action = "m_configManager.actionSaveSDKTemplate(true);"
                    });
                }
                else
                {
                    Actions.Add(new FormAction()
                    {
                        Id = "Save",
                        Text = Resources.StringTable.CONFIG_SAVE,
                        Icon = "disk",
                        Action = "m_configManager.actionSaveSDKTemplate(false);"
                    });

                    Actions.Add(new FormAction()
                    {
                        Text = Resources.StringTable.CONFIG_DELETE,
                        Icon = "cross",
                        Action = "m_configManager.actionDeleteSDKTemplate();",
                        ConfirmationText = GetDeleteConfirmText(this.ConfigType)
                    });

                    if (ConfigItem != null)
                    {
                        Actions.Add(new FormAction()
                        {
                            Text = Resources.StringTable.CONFIG_SDK_TEMPLATE_DOWNLOAD,
                            Icon = "serverOut",
                            Action = String.Format("m_configManager.downloadTemplate('{0}');", this.ConfigItem.Name.Replace("\\", "\\\\").Replace("'", "\\'"))
                        });
                    }
                }

                // The template pack download is offered for both new and existing templates.
                Actions.Add(new FormAction()
                {
                    Text = Resources.StringTable.FILTER_DOWNLOAD_TEMPLATE_PACK,
                    Icon = "boxOut",
                    Action = "m_configManager.actionDownloadDefaultTemplates();"
                });
            }
            else
            {
                // For other modules: the standard save and delete buttons, plus a parameter-update
                // button when the provider has the DynamicParameters option.
                base.SetActions();

                if (this.ConfigItem?.Provider?.Options.HasFlag(EventProviderOptions.DynamicParameters) == true)
                {
                    Actions.Add(new FormAction()
                    {
                        Text = Resources.RestAPI.BUTTON_UPDATE_PARAMETERS,
                        Icon = "addparams",
                        Action = "m_configManager.actionUpdateParametersFromLastEvent();"
                    });
                }
            }
        }

        public override void UpdateValues(FieldNameValue[] formValues)
        {
            // Only a form without a parent id is rebuilt here, meaning a new source whose module
            // comes from the dropdown. Otherwise the posted values are not applied.
            if (ParentId == null)
            {
                string strSource = GetValue("EsType", formValues);
                FieldSourceType.Value = strSource;

                ModuleUIInfo module = null;

                if (!String.IsNullOrEmpty(strSource))
                {
                    // Both the current and the legacy module name are matched, so a posted older
                    // type name still selects its module. An empty selection leaves module null.
                    module = ConfigModules.FirstOrDefault((ModuleUIInfo c) =>
                    {
                        return ((c.ModuleName == strSource) || (c.LegacyModuleName == strSource));
                    });
                }

                if (module != null)
                {
                    SetFields(module.Id, null, formValues);
                    SetActions();
                }

                // SetFields clears the field list, so the dropdown is inserted back at index 0
                // afterwards.
                Fields.Insert(0, FieldSourceType);
            }
        }

        /// <summary>
        /// Saves only the tenant selection of the SDK template named templateName. Any module other
        /// than EventConnectorServer gets InvalidOperationException. Nothing happens when there is
        /// no tenant field or its posted value is missing or null.
        /// </summary>
        public void SaveSDKTemplateSettings(string templateName, FieldNameValue[] formValues)
        {
            if (Module?.ModuleName == "EventConnectorServer")
            {
                if (FieldTenant != null)
                {
                    FieldNameValue fieldNameValue = formValues.FirstOrDefault((FieldNameValue f) => { return f.Name == FieldTenant.Name; });

                    if ((fieldNameValue != null) && (fieldNameValue.Value != null))
                    {
                        // The template service is looked up by module id and name. An unknown name
                        // throws ApplicationException before anything is saved, and the kernel
                        // refresh is sent only after the tenants are saved.
                        var service = ModuleManager.GetModuleServiceByName(Module.Id, templateName, true, true);

                        if (service == null)
                        {
                            throw new ApplicationException("SDK Template " + templateName + " not found in database");
                        }

                        Evtaria.Web.UI.Modules.FieldTenant.SaveTenants(service, fieldNameValue.Value);
                        KernelCommunicator.SendCommandRefreshModuleServices();
                    }
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Merges the parameters of the provider's last event into the parameter table rows,
        /// matching rows by path.
        /// </summary>
        internal virtual List<ControlTableRowOptions> UpdateParametersFromLastEvent(List<ControlTableRowOptions> rows)
        {
            // Column positions within each row's Values come from the event source descriptor, so
            // all reads and writes use these indexes.
            int posParameterName = ConfigurationExtensionsEventSource.PositionInListDescriptorOfParameterName;
            int posParameterPath = ConfigurationExtensionsEventSource.PositionInListDescriptorOfParameterPath;
            int posParameterValue = ConfigurationExtensionsEventSource.PositionInListDescriptorOfParameterLastValue;

            EAEvent lastEvent = this.ConfigItem.Provider?.GetLastEvent();

            // With no provider or no last event, the same list instance is returned unchanged.
            if (lastEvent == null)
            {
                return rows;
            }

            // The list is copied, but the row objects are shared with the caller. A row matched by
            // path is therefore updated in the caller's list too; only added rows are confined to
            // the copy.
            List<ControlTableRowOptions> result = new List<ControlTableRowOptions>(rows);

            // Only parameters that carry a path attribute are merged; all others are skipped.
            foreach (XmlEventParameter parameter in lastEvent.ParameterCollection.Where((XmlEventParameter p) => p.Attributes != null && p.Attributes.ContainsKey("path")))
            {
                string strParamName = parameter.Name;

                // Characters not allowed in parameter names become underscores. The cleaned name
                // is used only when a new row is created.
                char[] invalidChars = Evtaria.Common.Definitions.Configuration.CONFIG_PARAM_NAME_INVALID_CHARS;

                foreach (char invalidChar in invalidChars)
                {
                    strParamName = strParamName.Replace(invalidChar, '_');
                }

                // If the path attribute exists but holds null, the parameter name is used as the
                // path.
                string path = parameter.Attributes["path"] ?? parameter.Name;
                string lastValue = parameter.Value ?? string.Empty;
                // The displayed last value is limited to length 35 via EnforceTextLength.
                StringFormatter.EnforceTextLength(ref lastValue, 35, true);
                // Matching uses only the path column. A parameter whose name changed but whose
                // path did not updates the existing row's value and keeps the row's old name.
                ControlTableRowOptions existingRow = result.FirstOrDefault((ControlTableRowOptions r) => r.Values[posParameterPath] == path);

                if (existingRow != null)
                {
                    existingRow.Values[posParameterValue] = lastValue;
                }
                else
                {
                    existingRow = new ControlTableRowOptions()
                    {
                        Id = ""
                    };

                    // The array is sized to the highest of the three positions plus one; for
                    // example, positions 0, 2 and 3 give length 4. Any unused slot stays null.
                    string[] values = new string[Math.Max(Math.Max(posParameterName, posParameterPath), posParameterValue) + 1];
                    values[posParameterName] = strParamName;
                    values[posParameterPath] = path;
                    values[posParameterValue] = lastValue;
                    existingRow.Values.AddRange(values);

                    result.Add(existingRow);
                }
            }

            return result;
        }

        #endregion Internal Methods
    }
}
