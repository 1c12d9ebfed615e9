using System;
using System.Collections.Generic;
using System.Security;

namespace Evtaria.Modules.SCSMConnector
{
    /// <summary>
    /// Base class of the Service Manager connector services, one for each Service Manager version,
    /// run under control of an SCSMConnectorSubService.
    /// </summary>
    public abstract class ConnectorService
    {
        /// <summary>
        /// The access credentials type.
        /// </summary>
        public enum AccessCredentialsTypes
        {
            CustomCredentials = 1,
            WindowsServiceRunAsAccount,
        }

        /// <summary>
        /// Hands items read from Service Manager to the alerting side and returns the ones that
        /// were forwarded.
        /// </summary>
        public delegate IInteropItemToEA[] ForwardItemsToEAHandler(IInteropItemToEA[] arrayItems);

        public ForwardItemsToEAHandler OnForwardNewItemsToEA;

        public ForwardItemsToEAHandler OnForwardUpdatedItemsToEA;

        /// <summary>
        /// Reports the result of a task performed for an item from the alerting side.
        /// </summary>
        public delegate void ConnectorTaskResultHandler(IInteropItemFromEA item, ConnectorTaskResult result);

        public ConnectorTaskResultHandler OnConnectorTaskResult;

        /// <summary>
        /// The display name of the connector in Service Manager.
        /// </summary>
        [ConfigurationParam()]
        public string ConnectorName { get; set; } = string.Empty;

        [ConfigurationParam()]
        public AccessCredentialsTypes AccessCredentialsType { get; set; } = AccessCredentialsTypes.WindowsServiceRunAsAccount;

        [ConfigurationParam()]
        public string AccessCredentialsDomain { get; set; } = string.Empty;

        [ConfigurationParam()]
        public string AccessCredentialsUsername { get; set; } = string.Empty;

        [ConfigurationParam(Encrypt = true)]
        public SecureString AccessCredentialsPassword { get; set; } = new SecureString();

        /// <summary>
        /// The status and resolution names and GUIDs used when items are written back.
        /// </summary>
        [ConfigurationObject()]
        public InteropItemSyncSettings SynchronizationSettings { get; set; } = new InteropItemSyncSettings();

        /// <summary>
        /// The subservice running this connector service.
        /// </summary>
        public SCSMConnectorSubService SubService { get; set; }

        /// <summary>
        /// Set once the connection to Service Manager is made.
        /// </summary>
        public bool IsInitialized { get; set; }

        /// <summary>
        /// Connects to Service Manager; called before any other method.
        /// </summary>
        public abstract void Initialize();

        public abstract void Uninitialize();

        /// <summary>
        /// Removes what the connector installed in Service Manager.
        /// </summary>
        public abstract void Remove();

        /// <summary>
        /// Reads the items waiting in Service Manager and hands them on; returns how many were read.
        /// </summary>
        public abstract int PullThirdPartyItems();

        /// <summary>
        /// Performs the tasks that items from the alerting side ask for.
        /// </summary>
        public abstract void PerformConnectorTasks(IInteropItemFromEA[] arrayAlerts);

        /// <summary>
        /// A new item for the given task, to be filled from a message; null for tasks the service
        /// does not perform.
        /// </summary>
        public abstract IInteropItemFromEA GetNewInteropObject(ConnectorTasks task);

        public abstract KeyValuePair<Guid, string>[] GetAvailableResolutionClassifications();

        public abstract KeyValuePair<Guid, string>[] GetAvailableIncidentTemplates();

        public abstract KeyValuePair<Guid, string>[] GetAvailableIncidentStatus();
    }
}
