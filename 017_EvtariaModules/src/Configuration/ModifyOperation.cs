using System;

namespace Evtaria.Modules.Configuration
{
    /// <summary>
    /// Describes a configuration item modify operation.
    /// Possible operations are adding, deleting, modifying, all, etc.
    /// </summary>
    [Flags]
    public enum ModifyOperation
    {
        /// <summary>
        /// No operation.
        /// </summary>
        None = 0,
        /// <summary>
        /// Defines that a configuration parameter should be added to the configuration.
        /// </summary>
        Add = 1,
        /// <summary>
        /// Defines that a configuration parameter should be deleted from the configuration.
        /// </summary>
        Delete = 2,
        /// <summary>
        /// Defines that a configuration parameter should be modified within the configuration.
        /// </summary>
        Modify = 4,
    }
}
