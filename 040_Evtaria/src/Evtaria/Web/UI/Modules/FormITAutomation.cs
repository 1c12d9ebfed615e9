/*
 * Builds the configuration form for IT automation items on top of the shared module configuration
 * form, with a lazily built type dropdown and tenant field. For a new item, UpdateValues reads the
 * ITAutoType choice, rebuilds the fields for the matching module, and inserts the dropdown first.
 */
using System;
using System.Linq;
using System.Web.Script.Serialization;
using Evtaria.Configuration.Items;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Modules;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FormITAutomation : FormModuleConfigurationItem
    {
        #region Private members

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

                    // Modules keep the order ConfigModules returns and are not deduplicated.
                    foreach (ModuleUIInfo config in ConfigModules)
                    {
                        // ScriptingHost is excluded even when it has the CreateSubServices flag.
                        if (((config.Options & ModuleUIOptions.CreateSubServices) == ModuleUIOptions.CreateSubServices) && (config.ModuleName != "ScriptingHost"))
                        {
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

                    m_fieldSourceType = new Field("ITAutoType", Resources.StringTable.CONFIG_ITAUT_TYPE, options);
                    m_fieldSourceType.ShowFormat = WebShowFormat.ShowFormats.Create | WebShowFormat.ShowFormats.View;
                }

                return m_fieldSourceType;
            }
        }

        [ScriptIgnore]
        public override FieldTenant FieldTenant
        {
            get
            {
                if (m_fieldTenant == null)
                {
                    // Tenant field for IT automation, built from Config?.ConfigItem on the first
                    // read and cached from then on.
                    m_fieldTenant = Evtaria.Web.UI.Modules.FieldTenant.Create(Config?.ConfigItem, Models.Modules.ConfigurationTypes.ITAutomation);
                }

                return m_fieldTenant;
            }
        }

        #endregion Public properties
        #region Constructors

        public FormITAutomation(Nullable<Int32> nParentId, Nullable<Int32> nId)
            : base(nParentId, nId, Models.Modules.ConfigurationTypes.ITAutomation)
        {
            var item = this.ConfigItem;
        }

        #endregion Constructors

        #region Public Methods

        public override void UpdateValues(FieldNameValue[] formValues)
        {
            // Only a form without a parent id, which is a new item, reacts to posted values here.
            if (ParentId == null)
            {
                string strSource = GetValue("ITAutoType", formValues);
                FieldSourceType.Value = strSource;

                ModuleUIInfo module = null;

                if (!String.IsNullOrEmpty(strSource))
                {
                    // Only the current module name is matched; legacy names do not select a
                    // module.
                    module = ConfigModules.FirstOrDefault((ModuleUIInfo c) =>
                    {
                        return ((c.ModuleName == strSource));
                    });
                }

                if (module != null)
                {
                    // Actions are not rebuilt, so the buttons remain those added at construction.
                    SetFields(module.Id, null, formValues);
                }

                // SetFields clears the field list, so the dropdown is put back at index 0.
                Fields.Insert(0, FieldSourceType);
            }
        }

        #endregion Public Methods
    }
}
