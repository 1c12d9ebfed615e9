using Evtaria.Xml.Commands.ModuleSettings;

namespace Evtaria.Common.ModuleSettings
{
    /// <summary>
    /// Cluster mode checks on kernel option flags. Clustering_IsActive set means active-active;
    /// every other check requires it clear.
    /// </summary>
    public static class ModuleSettingsExtensions
    {
        public static bool IsActiveActive(this KernelOptions options)
        {
            return options.HasFlag( KernelOptions.Clustering_IsActive );
        }
        public static bool IsActivePassive(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive );
        }

        /// <summary>
        /// Source and channel clustering is on unless the NoSourceAndChannelClustering flag is set.
        /// </summary>
        public static bool IsActivePassiveWithSourceAndChannelClustering(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    !options.HasFlag( KernelOptions.Clustering_NoSourceAndChannelClustering );
        }
        public static bool IsActivePassiveWithoutSourceAndChannelClustering(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    options.HasFlag( KernelOptions.Clustering_NoSourceAndChannelClustering );
        }


        public static bool IsActivePassiveWithFallback(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    options.HasFlag( KernelOptions.Clustering_Fallback );
        }
        public static bool IsActivePassiveWithoutFallback(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    !options.HasFlag( KernelOptions.Clustering_Fallback );
        }


        public static bool IsActivePassiveDropConnections(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    options.HasFlag( KernelOptions.Clustering_DropConnectionsOnFailover );
        }
        public static bool IsActivePassiveKeepConnections(this KernelOptions options)
        {
            return !options.HasFlag( KernelOptions.Clustering_IsActive ) &&
                    !options.HasFlag( KernelOptions.Clustering_DropConnectionsOnFailover );
        }
    }
}
