/*
 * Translates statuses between the connector library and the host. A connector status becomes a
 * ServiceStatus, a connector status code becomes a service health, a service health becomes the
 * host's connector service code, and a ServiceStatus becomes a sub-module status whose description
 * comes from the string table. The service class uses the first three for its health checks and
 * its constructor.
 */
using System;
using System.Globalization;
using Evtaria.Modules.Connectors;
using Evtaria.Modules.SubModule;

namespace Evtaria.Modules.ConnectorHost.SubModule
{
    internal static class ConnectorStatusExtensions
    {
        /// <summary>
        /// The exception, message key, format parameters and error code are carried over, and the
        /// given resource manager is attached for resolving the key.
        /// </summary>
        internal static ServiceStatus ToServiceStatus(this ConnectorStatus connectorStatus, System.Resources.ResourceManager resourceManager)
        {
            return new ServiceStatus(connectorStatus.StatusCode.ToServiceHealth(),
                                     connectorStatus.LastException,
                                     connectorStatus.MessageStringTableKey,
                                     connectorStatus.MessageFormatParameters)
            {
                ResourceManager = resourceManager,
                ErrorCode = connectorStatus.ErrorCode
            };
        }

        /// <summary>
        /// Each listed code maps to the health of the same name, and any other code gives Unknown.
        /// </summary>
        internal static ServiceHealths ToServiceHealth(this ConnectorStatusCodes connectorStatusCodes)
        {
            switch (connectorStatusCodes)
            {
                case ConnectorStatusCodes.Starting:
                    return ServiceHealths.Starting;
                case ConnectorStatusCodes.Stopped:
                    return ServiceHealths.Stopped;
                case ConnectorStatusCodes.Unknown:
                    return ServiceHealths.Unknown;
                case ConnectorStatusCodes.OK:
                    return ServiceHealths.OK;
                case ConnectorStatusCodes.Warning:
                    return ServiceHealths.Warning;
                case ConnectorStatusCodes.Error:
                    return ServiceHealths.Error;
                default:
                    return ServiceHealths.Unknown;
            }
        }

        /// <summary>
        /// Warning collapses to OK, Error to UnknownError and Unknown to Unitialized. A health
        /// without a case, such as Stopped, throws ArgumentException.
        /// </summary>
        internal static ConnectorServiceStatusCodes ToConnectorServiceStatusCode(this ServiceHealths subModuleStatusCode)
        {
            switch (subModuleStatusCode)
            {
                case ServiceHealths.Unknown:
                    return ConnectorServiceStatusCodes.Unitialized;
                case ServiceHealths.Inactive:
                    return ConnectorServiceStatusCodes.Inactive;
                case ServiceHealths.OK:
                case ServiceHealths.Warning:
                    return ConnectorServiceStatusCodes.OK;
                case ServiceHealths.Error:
                    return ConnectorServiceStatusCodes.UnknownError;
                case ServiceHealths.Starting:
                    return ConnectorServiceStatusCodes.Starting;
                case ServiceHealths.NotLicensed:
                    return ConnectorServiceStatusCodes.NotLicensed;
                case ServiceHealths.Invalid:
                    return ConnectorServiceStatusCodes.Invalid;
                default:
                    throw new ArgumentException(string.Format("Status {0} not supported", subModuleStatusCode), "subModuleStatusCode");
            }
        }

        /// <summary>
        /// The description is looked up in StringTable with the invariant culture and is null when
        /// the key is empty; the status's own ResourceManager is not used.
        /// </summary>
        internal static SubModuleStatus ToSubModuleStatus(this ServiceStatus connectorHostStatus)
        {
            return new SubModuleStatus()
            {
                StatusCode = connectorHostStatus.ServiceHealth,
                Description = string.IsNullOrEmpty(connectorHostStatus.MessageStringTableKey) ?
                        null : 
                        StringTable.ResourceManager.GetString(connectorHostStatus.MessageStringTableKey, CultureInfo.InvariantCulture),
            };
        }
    }
}
