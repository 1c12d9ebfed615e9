/*
 * Copies module data between the database Module entity and the ModuleInfo model in both
 * directions. ToModuleInfo turns stored strings and integers into typed values: it parses media
 * types from their string form and integer columns into enums. FromModuleInfo writes them back as
 * a string and as integer casts. The one-argument ToModuleInfo creates the target and delegates to
 * the two-argument form, which fills an existing instance.
 */
using System;

using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Modules;
using Evtaria.Modules;

namespace Evtaria.DataAccess.EA.Modules
{
    public static class ModuleExtensions
    {
        /// <summary>
        /// Returns null for a null module instead of throwing, unlike the two-argument overload it
        /// delegates to.
        /// </summary>
        public static ModuleInfo ToModuleInfo(this Module module)
        {
            if (module == null)
                return null;

            var result = new ModuleInfo();
            module.ToModuleInfo(result);
            return result;
        }

        /// <summary>
        /// Overwrites every mapped property of the given instance, so callers can refill an object
        /// they already hold.
        /// </summary>
        public static void ToModuleInfo(this Module module, ModuleInfo moduleInfo)
        {
            if (module == null)
                throw new ArgumentNullException(nameof(module));
            if (moduleInfo == null)
                throw new ArgumentNullException(nameof(moduleInfo));

            moduleInfo.Id = module.ID;
            moduleInfo.ConfigOrder = module.ConfigOrder;
            moduleInfo.QueueName = module.QueueName;
            moduleInfo.QueueServerSide = module.QueueServerSide;
            moduleInfo.ModuleName = module.ModuleName;
            moduleInfo.DisplayName = module.DisplayName;
            moduleInfo.Description = module.Description;
            moduleInfo.DescriptionLong = module.DescriptionLong;
            moduleInfo.MediaTypes = MediaType.MediaTypesFromString(module.MediaTypes);
            moduleInfo.Icon = module.Icon;
            moduleInfo.MinVersion = module.MinVersion;
            // Each integer column goes through ParseToEnum with the enum's default passed as the
            // fallback value.
            moduleInfo.Options = EnumHelper.ParseToEnum<ModuleOptionsDB>(module.Options, default(ModuleOptionsDB));
            moduleInfo.ConfigurationType = EnumHelper.ParseToEnum<ConfigurationTypes>(module.ConfigurationType, default(ConfigurationTypes));
            moduleInfo.ConfigurationUpdateInterval = module.ConfigurationUpdateInterval;
            moduleInfo.ConfigurationUpdateMode = EnumHelper.ParseToEnum<ConfigurationUpdateModes>(module.ConfigurationUpdateMode, default(ConfigurationUpdateModes));
            moduleInfo.Status = EnumHelper.ParseToEnum<ServiceHealths>(module.Status, default(ServiceHealths));
            moduleInfo.Tags = module.Tags;

        }

        public static void FromModuleInfo(this Module module, ModuleInfo moduleInfo)
        {
            if (module == null)
                throw new ArgumentNullException(nameof(module));
            if (moduleInfo == null)
                throw new ArgumentNullException(nameof(moduleInfo));
            // An Id of zero or less leaves the entity's ID untouched; for example, a new
            // ModuleInfo with Id 0 keeps whatever ID the Module already has.
            if (moduleInfo.Id > 0)
                module.ID = moduleInfo.Id;
            module.ConfigOrder = moduleInfo.ConfigOrder;
            module.QueueName = moduleInfo.QueueName;
            module.QueueServerSide = moduleInfo.QueueServerSide;
            module.ModuleName = moduleInfo.ModuleName;
            module.DisplayName = moduleInfo.DisplayName;
            module.Description = moduleInfo.Description;
            module.DescriptionLong = moduleInfo.DescriptionLong;
            // A media type of Unknown is stored as null instead of in its string form.
            module.MediaTypes = moduleInfo.MediaTypes == MediaType.MediaTypes.Unknown ? null : MediaType.MediaTypesToString(moduleInfo.MediaTypes);
            module.Icon = moduleInfo.Icon;
            module.MinVersion = moduleInfo.MinVersion;
            // Enums are written as their underlying integer values, the reverse of the ParseToEnum
            // calls in ToModuleInfo.
            module.Options = (int)moduleInfo.Options;
            module.ConfigurationType = (int)moduleInfo.ConfigurationType;
            module.ConfigurationUpdateInterval = moduleInfo.ConfigurationUpdateInterval;
            module.ConfigurationUpdateMode = (int)moduleInfo.ConfigurationUpdateMode;
            module.Status = (int)moduleInfo.Status;
            module.Tags = moduleInfo.Tags;
        }
    }
}
