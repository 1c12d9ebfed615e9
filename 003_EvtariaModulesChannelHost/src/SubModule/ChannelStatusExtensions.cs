/*
 * Converts between the status forms used by the channel host: a channel's ChannelStatus, the
 * service-level ServiceStatus and ServiceHealths, and the private ChannelServiceStatusCodes. It
 * also builds a SubModuleStatus from a ServiceStatus.
 */
using Evtaria.Common;
using Evtaria.Modules.Channels;
using Evtaria.Modules.SubModule;

using System;
using System.Globalization;
using System.Resources;

namespace Evtaria.Modules.ChannelHost.SubModule
{
    internal static class ChannelStatusExtensions
    {
        /// <summary>
        /// Carries the channel's exception, message key, format parameters and error code over, and
        /// sets the given resource manager so the key is resolved against the channel's strings.
        /// </summary>
        internal static ServiceStatus ToServiceStatus(this ChannelStatus channelStatus, ResourceManager resourceManager)
        {
            return new ServiceStatus(channelStatus.StatusCode.ToServiceHealth(), channelStatus.LastException, channelStatus.MessageStringTableKey, channelStatus.MessageFormatParameters)
            {
                ResourceManager = resourceManager,
                ErrorCode = channelStatus.ErrorCode
            };
        }
        /// <summary>
        /// Stopping and any unlisted code become Unknown rather than an error.
        /// </summary>
        internal static ServiceHealths ToServiceHealth(this ChannelStatusCodes connectorStatusCodes)
        {
            switch (connectorStatusCodes)
            {
                case ChannelStatusCodes.Warning:
                    return ServiceHealths.Warning;
                case ChannelStatusCodes.Error:
                    return ServiceHealths.Error;
                case ChannelStatusCodes.Unknown:
                    return ServiceHealths.Unknown;
                case ChannelStatusCodes.Stopped:
                    return ServiceHealths.Stopped;
                case ChannelStatusCodes.OK:
                    return ServiceHealths.OK;
                case ChannelStatusCodes.Starting:
                    return ServiceHealths.Starting;
                case ChannelStatusCodes.Stopping:
                default:
                    return ServiceHealths.Unknown;
            }
        }

        /// <summary>
        /// The constructor uses this to seed its code. Stopped counts as OK, and a health outside
        /// the listed cases, such as Warning, throws ArgumentException.
        /// </summary>
        internal static ChannelServiceStatusCodes ToConnectorServiceStatusCode(this ServiceHealths subModuleStatusCode)
        {
            switch (subModuleStatusCode)
            {
                case ServiceHealths.Unknown:
                    return ChannelServiceStatusCodes.Unitialized;
                case ServiceHealths.Inactive:
                    return ChannelServiceStatusCodes.Inactive;
                case ServiceHealths.OK:
                case ServiceHealths.Stopped:
                    return ChannelServiceStatusCodes.OK;
                case ServiceHealths.Error:
                    return ChannelServiceStatusCodes.UnknownError;
                case ServiceHealths.Starting:
                    return ChannelServiceStatusCodes.Starting;
                case ServiceHealths.NotLicensed:
                    return ChannelServiceStatusCodes.NotLicensed;
                case ServiceHealths.Invalid:
                    return ChannelServiceStatusCodes.Invalid;
                default:
                    throw new ArgumentException($"Status {subModuleStatusCode} not supported", nameof(subModuleStatusCode));
            }
        }

        /// <summary>
        /// The description is looked up in StringTable with the invariant culture, not through the
        /// status's ResourceManager. A null or empty key gives a null description.
        /// </summary>
        internal static SubModuleStatus ToSubModuleStatus(this ServiceStatus connectorHostStatus)
        {
            return new SubModuleStatus()
            {
                StatusCode = connectorHostStatus.ServiceHealth,
                Description = string.IsNullOrEmpty(connectorHostStatus.MessageStringTableKey) 
                                    ? null 
                                    : StringTable.ResourceManager.GetString(connectorHostStatus.MessageStringTableKey, CultureInfo.InvariantCulture)
            };
        }
    }
}
