using System;
using Evtaria.Common.Definitions;
using Evtaria.Modules;

namespace Evtaria.Models.Modules
{
    /// <summary>
    /// A messaging module record. It has no DataContract, so binary or reflection-based
    /// serialization applies.
    /// </summary>
    [Serializable]
    public class ModuleInfo
    {
        #region Properties
        /// <summary>
        /// Database Id of module
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of module. Must match the name of it's service
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Display name for UI
        /// </summary>
        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string DescriptionLong { get; set; }
        public string Icon { get; set; }

        /// <summary>
        /// The derived flags below read this value. HasFlag is true only when all bits of the given
        /// flag are set.
        /// </summary>
        public ModuleOptionsDB Options { get; set; }

        public string QueueName { get; set; }

        /// <summary>
        /// Does the queue exist in the server?
        /// </summary>
        public bool QueueServerSide { get; set; }

        public MediaType.MediaTypes MediaTypes { get; set; }

        public string MinVersion { get; set; }

        public ConfigurationTypes ConfigurationType { get; set; }

        /// <summary>
        /// How quickly to attempt reconnecting to config service after receiving SYSTEM_SUBMIT_CONFIG_UPDATE_UNAVAILABLE
        /// </summary>
        public int ConfigurationUpdateInterval { get; set; }

        public ConfigurationUpdateModes ConfigurationUpdateMode { get; set; }

        public int? ConfigOrder { get; set; }

        /// <summary>
        /// Must stay at or below ModuleHealthOk. InstanceNotAvailable is not allowed here.
        /// </summary>
        public ServiceHealths Status { get; set; }  // module status; can only be values <= ModuleHealthOk (InstanceNotAvailable not allowed, nuklear option)
        #endregion

        public string Tags { get; set; }  //for UI

        #region Methods

        public bool SupportsSubServices
        {
            get { return Options.HasFlag(ModuleOptionsDB.SubServicesSupported); }
        }

        public bool IsSubModule
        {
            get { return Options.HasFlag(ModuleOptionsDB.IsSubModule); }
        }

        public bool IsStandAloneModule
        {
            // Derived only from the sub-service flag, so a module flagged SubModule can still
            // count as stand-alone.
            get { return !SupportsSubServices; }
        }

        public override string ToString()
        {
            // Prints the text "null" for missing parts. Example: "Mail (null)".
            return string.Format("{0} ({1})", ModuleName == null ? "null" : ModuleName, QueueName == null ? "null" : QueueName);
        }
        #endregion
    }
}
