using Evtaria.Xml.Commands.ModuleSettings;

namespace Evtaria.Common.ModuleSettings
{
    /// <summary>
    /// Cluster mode checks on kernel option flags. ActiveActive set means active-active;
    /// every other check requires it clear.
    /// </summary>
    public static class ModuleSettingsExtensions
    {
        public static bool IsActiveActive(this KernelOptions options)
        {
            return options.HasFlag( KernelOptions.ActiveActive );
        }
        public static bool IsActivePassive(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive );
        }

        /// <summary>
        /// Source and channel clustering is on unless the UnmanagedMode flag is set.
        /// </summary>
        public static bool IsActivePassiveWithSourceAndChannelClustering(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    !options.HasFlag( KernelOptions.UnmanagedMode );
        }
        public static bool IsActivePassiveWithoutSourceAndChannelClustering(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    options.HasFlag( KernelOptions.UnmanagedMode );
        }


        public static bool IsActivePassiveWithFallback(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    options.HasFlag( KernelOptions.Priority );
        }
        public static bool IsActivePassiveWithoutFallback(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    !options.HasFlag( KernelOptions.Priority );
        }


        public static bool IsActivePassiveDropConnections(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    options.HasFlag( KernelOptions.DropConnections );
        }
        public static bool IsActivePassiveKeepConnections(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.ActiveActive ) &&
                    !options.HasFlag( KernelOptions.DropConnections );
        }
    }
}
