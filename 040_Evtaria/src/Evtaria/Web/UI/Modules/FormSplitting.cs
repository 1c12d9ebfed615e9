/*
 * Form for the one splitting service configuration, found without ids from the caller. The
 * constructor finds the module by a fixed name, takes its first local service, sets ParentId, Id
 * and ConfigType from them, and then builds fields and actions in that order. The active and name
 * fields are hidden by returning null, and custom actions are enabled.
 */
using System;
using System.Web.Script.Serialization;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class FormSplitting : FormModuleConfigurationItem
    {
        [ScriptIgnore]
        public ModuleUIInfo ModuleSplitting { get; private set; }

        [ScriptIgnore]
        public ModuleServiceUIInfo ModuleServiceSplitting { get; private set; }

        public override FieldConfig FieldActive
        {
            get { return null; }
        }

        public override FieldConfig FieldName
        {
            get { return null; }
        }

        public override bool UseCustomActions
        {
            get { return true; }
        }
        public FormSplitting()
        {
            ModuleSplitting = ModuleManager.GetModule("Internal Splitting Manager");
            // A missing module and a module without local services raise different exception
            // types.
            if (ModuleSplitting == null)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleDoesNotExist);
            }

            // Create from local services
            if (ModuleSplitting.LocalServices.Count == 0)
            {
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemDoesNotExist, ModuleSplitting);
            }
            // Only the first local service is configured through this form.
            ModuleServiceSplitting = ModuleSplitting.LocalServices[0];

            ParentId = ModuleSplitting.Id;
            Id = ModuleServiceSplitting.ConfigItemId;
            ConfigType = ModuleSplitting.ConfigurationType;

            SetFields(ParentId, Id, null);
            SetActions();
        }
    }
}
