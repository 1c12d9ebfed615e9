/*
 * Lets web-service callers register, change and remove event providers in the database, raise
 * events, and read or change event, alert and ticket status by sending XML messages through a
 * queue-based module communicator. Almost every entry point first calls
 * VerifyProviderAndCredentials or VerifyAndGetLogonUser. These combine license data from
 * GetLicenseInfo, optional signature checks, user logon against cached or stored profile data, and
 * tenant matching. Calls on the table adapters are serialized by locking the TableAdapters object,
 * while data-manager calls lock m_lockDB. Outgoing messages pass through CheckMessageToSend and
 * CorrectMessageToSend, and replies pass through CorrectReceivedMessage, which map ticket status
 * values between external and internal forms. Providers are cached for 30 seconds, users for one
 * minute, and license info per instance until it is requested again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml;
using Evtaria.Common.Conversion;
using Evtaria.Xml;
using Evtaria.Modules;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Web.MessageQueuing.MSMQ2;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Web.WebService;
using System.Web;
using System.Globalization;
using Evtaria.Common.Collections;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Security;

namespace Evtaria.Web.EnterpriseAlert
{
    /// <summary>
    /// Serves two kinds of caller. The public API and licensed-provider methods take names,
    /// signatures and timestamps from web-service requests. The explicit interface members at the
    /// end let internal connector modules use the same raise, status and ticket paths, with the
    /// type fixed to InternalConnectorModule.
    /// </summary>
    public class MessageMasterProxyEA : MessageMasterProxyEABase, IDisposable, WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA
    {
        /// <summary>
        /// Casts with as, so it yields null if ModuleCommunicator holds another type. The
        /// constructor assigns a ModuleCommunicator2, and ConnectionSettings and
        /// UpdateConnectedMachines depend on that.
        /// </summary>
        public Services.WebService.Communication.ModuleCommunicator2 ModuleCommunicator2
        {
            get
            {
                return ModuleCommunicator as Services.WebService.Communication.ModuleCommunicator2;
            }
        }
        /// <summary>
        /// Zero means the ID has not been resolved yet. The ModuleID getter fills it from the
        /// database on first use.
        /// </summary>
        private int m_ModuleID = 0;

        /// <summary>
        /// Serves both as the data source for provider and parameter rows and as the lock object
        /// around every adapter call. Its connection string comes from module settings or from the
        /// stored configuration message.
        /// </summary>
        private TableAdapters TableAdapters { get; } = new TableAdapters();
        /// <summary>
        /// Serializes calls into the static data managers for providers and users. It is a separate
        /// lock from the one on TableAdapters, so adapter work and data-manager work do not block
        /// each other.
        /// </summary>
        private object m_lockDB = new object();
        /// <summary>
        /// Holds license info keyed by the name passed to GetLicenseInfo. An entry is overwritten
        /// each time the server is asked again, and it is never removed.
        /// </summary>
        private Dictionary<string, EventProviderLicenseInfo> m_dictEventProviderLicenseInfos = new Dictionary<string, EventProviderLicenseInfo>();

        #region Keys
        /// <summary>
        /// Fallback verification key. VerifySignature uses it when the license carries no PublicKey
        /// restriction of its own.
        /// </summary>
        private const string EXTERNAL_COMPONENT_SIGNATURE_PUBLIC_KEY = "BgIAAACkAABSU0ExAAQAAAEAAQBDEzwaPn3OQxhbQ6HJVnl0bhwGklO/mdcMLkvjujQyXhPNhhgY8N1PG3bSdny2BoljejrxMz1o2E5TMUVqzjVIV17vUIXiinyt79iK3lHGtIhU+5BfSc4tM7Jncn7uGzoIsWqEbic+GedjUL+NnHwMDKhq/bGAp4b6iE+eMXq/vA==";
        #endregion Keys

        private WebMSMQConnectionSettings ConnectionSettings => ModuleCommunicator2.ConnectionSettings;

        private void UpdateConnectedMachines(string[] aMachines) => ModuleCommunicator2.UpdateConnectedMachines(aMachines);

        /// <summary>
        /// The communicator must be assigned first, because ConnectionSettings reads through
        /// ModuleCommunicator2. The settings allow one connection per machine, keep a stored
        /// connection, use an in/out queue and append the transaction ID to the service address.
        /// </summary>
        public MessageMasterProxyEA()
        {
            ModuleCommunicator = new Services.WebService.Communication.ModuleCommunicator2();
            ConnectionSettings.EnableMultiConnectionAtOneMachine = false;
            ConnectionSettings.EnableStoredConnection = true;

            ConnectionSettings.Logger = this.Logger;
            ConnectionSettings.MessageQueueType = MessageQueueTypes.InOut;
            ConnectionSettings.ProcessingOptions = ProcessingOptions.None;
            ConnectionSettings.TransactionIDHandling = TransactionIDHandling.AppendToServiceAddress;
        }

        public int ModuleID
        {
            get
            {
                // Any value of zero or less counts as unresolved, so the lookup by queue name and
                // component name is repeated until a positive ID is cached. A missing module
                // throws ModuleException on every access.
                if (m_ModuleID <= 0)
                {
                    DataAccess.EA.Database.Module module = Evtaria.DataAccess.EA.Modules.ModuleDataManager.GetModule(ConnectionSettings.MessageQueueName, ComponentName, false);

                    if (module == null)
                    {
                        throw new ModuleException($"Module '{ComponentName}' not found in database.");
                    }
                    m_ModuleID = module.ID;
                }

                return m_ModuleID;
            }
        }

        /// <summary>
        /// Each failed precondition returns false rather than throwing. The settings must be
        /// initialized and the product name must start with "EA" before the base license check runs
        /// at all.
        /// </summary>
        protected override bool CheckLicense()
        {
            if (!ModuleSettings.Initialized)
            {
                return false;
            }
            if (string.IsNullOrEmpty(ModuleSettings.Product))
            {
                return false;
            }
            if (!ModuleSettings.Product.StartsWith("EA"))
            {
                return false;
            }
            return base.CheckLicense();
        }

        /// <summary>
        /// Applies new settings in three places: the adapters' connection string, the culture of
        /// the localized string table, and the set of kernel machines the communicator connects to.
        /// Empty values leave the current connection string and culture as they are.
        /// </summary>
        protected override void OnNewModuleSettings(Common.ModuleSettings.ModuleSettings moduleSettings)
        {
            if (!string.IsNullOrEmpty(moduleSettings.DBConnectionString))
            {
                TableAdapters.ConnectionString = moduleSettings.DBConnectionString;
            }

            if (!string.IsNullOrEmpty(moduleSettings.Language))
            {
                Evtaria.WebService.EAWebService.App_GlobalResources.StringTable.Culture = new CultureInfo(moduleSettings.Language);
            }

            string[] aKernelInstances = moduleSettings.KernelInstances;
            if (aKernelInstances != null && aKernelInstances.Length > 0)
            {
                string strThisInstanceAddress = moduleSettings.KernelInstanceLocal;
                Xml.Commands.ModuleSettings.KernelOptions options = moduleSettings.KernelInstanceOptionsLocal;
                // The machine list changes only when a local instance address is known. With the
                // ActiveActive flag only the local instance is kept. For example, instances
                // {"A","B"} with local "A" give {"A"} under ActiveActive and {"A","B"} without it.
                if (strThisInstanceAddress != null)
                {
                    if ((options & Xml.Commands.ModuleSettings.KernelOptions.ActiveActive) == Xml.Commands.ModuleSettings.KernelOptions.ActiveActive)
                    {
                        aKernelInstances = new string[] { strThisInstanceAddress };
                    }

                    UpdateConnectedMachines(aKernelInstances);
                }
            }

            base.OnNewModuleSettings(moduleSettings);
        }

        /// <summary>
        /// The connection string from initialized module settings wins. Otherwise the
        /// DBConnectionString parameter from the configuration message is used, and if both are
        /// empty the current connection string is kept.
        /// </summary>
        protected override bool LoadSettingsFromXMLMessage(CXMLMessage xmlMessage, bool bLoadConfig)
        {
            if (ModuleSettings.Initialized && !string.IsNullOrEmpty(ModuleSettings.DBConnectionString))
            {
                TableAdapters.ConnectionString = ModuleSettings.DBConnectionString;
            }
            else
            {
                var strDBConnectionString = xmlMessage.GetConfigParamString("DBConnectionString");
                if (!string.IsNullOrEmpty(strDBConnectionString))
                {
                    TableAdapters.ConnectionString = strDBConnectionString;
                }
            }
            return base.LoadSettingsFromXMLMessage(xmlMessage, bLoadConfig);
        }

        protected override bool SaveSettingsInXMLMessage(CXMLMessage xmlMessage)
        {
            // Writes the current connection string so that a later LoadSettingsFromXMLMessage can
            // read the same parameter back.
            xmlMessage.SetConfigParamString("DBConnectionString", TableAdapters.ConnectionString);
            return base.SaveSettingsInXMLMessage(xmlMessage);
        }

        public string DBConnectionString
        {
            get { return TableAdapters.ConnectionString; }
        }

        #region Providersupport
        /// <summary>
        /// A logged-on user is required only for template-based connectors; for any other type this
        /// runs without credentials. FillByName matches by name alone, so a provider of any type
        /// with that name counts as registered.
        /// </summary>
        public bool IsProviderRegistered(string strName, EventProviderTypes type)
        {
            if (type == EventProviderTypes.TemplateBasedConnector)
            {
                VerifyAndGetLogonUser();
            }

            var dsEventProviders = new EventProvidersDataSet();
            lock (TableAdapters)
            {
                TableAdapters.EventProvidersTableAdapter.FillByName(dsEventProviders.EventProviders, strName);
            }

            return dsEventProviders.EventProviders.Rows.Count > 0;
        }

        /// <summary>
        /// Copies only name, display name and description into EventParameterDefinition objects,
        /// then passes them to the main overload. aEventParameters must not be null, because
        /// foreach would throw on it.
        /// </summary>
        public int RegisterEventProvider(EvtariaSignedProviderLicenseInfo licInfo, string strName, Guid serviceID, string strDisplayName, string strDescription, EventProviderTypes type, WebRequestHandler.EnterpriseAlert.EAEventProviderMetaData.Parameter[] aEventParameters, string strResponseServiceAddress)
        {
            // convert parameters
            List<EventParameterDefinition> aspxEventDef = new List<EventParameterDefinition>();
            foreach (var param in aEventParameters)
            {
                aspxEventDef.Add(new EventParameterDefinition
                {
                    Name = param.Name,
                    DisplayName = param.DisplayName,
                    Description = param.Description,
                });
            }

            return RegisterEventProvider(licInfo, strName, serviceID, strDisplayName, strDescription, type, aspxEventDef.ToArray(), strResponseServiceAddress);
        }

        public int RegisterEventProvider(string strName, Guid serviceID, string strDisplayName, string strDescription, EventProviderTypes type, EventParameterDefinition[] aEventParameters, string strResponseServiceAddress)
        {
            // With no license info, the main overload applies the MaxCustomProviders limit of the
            // license module instead of a per-license instance limit.
            return RegisterEventProvider(null, strName, serviceID, strDisplayName, strDescription, type, aEventParameters, strResponseServiceAddress);
        }

        /// <summary>
        /// Works in order: authenticate, reject duplicate names, enforce instance limits, insert
        /// the row, read it back for its ID, store the parameters and the owner scope, then assign
        /// tenants. A failure before the ID exists leaves nothing behind. A failure in the
        /// parameter or scope step deletes the row again. A failure in tenant assignment is only
        /// logged.
        /// </summary>
        public int RegisterEventProvider(EvtariaSignedProviderLicenseInfo licInfo, string strName, Guid serviceID, string strDisplayName, string strDescription, EventProviderTypes type, EventParameterDefinition[] aEventParameters, string strResponseServiceAddress)
        {
            User user = null;
            // Logon applies only to template-based connectors that are unlicensed or in Basic
            // security mode. Signature-mode registrations were already checked by
            // RegisterLicensedEventProvider, so user stays null, and no owner, scope or tenant
            // assignment follows.
            if (type == EventProviderTypes.TemplateBasedConnector && (licInfo == null || licInfo.SecurityMode == EventProviderSecurityMode.Basic))
            {
                user = VerifyAndGetLogonUser();
            }

            try
            {
                var dsEventProviders = new EventProvidersDataSet();
                lock (TableAdapters)
                {
                    TableAdapters.EventProvidersTableAdapter.FillByName(dsEventProviders.EventProviders, strName);
                }

                // The name must be unique across all provider types, because the check uses
                // FillByName without a type.
                if (dsEventProviders.EventProviders.Rows.Count > 0)
                {
                    throw new Web.WebService.MMHttpInterfaceException(string.Format("Provider with name {0} already registered.", strName), -1);
                }

                string strLicenseName = null;
                if (licInfo != null)
                {
                    strLicenseName = licInfo.LicenseName;
                    // -1 means unlimited. With MaxInstances 3 and two stored providers of this
                    // license and type, registration goes ahead. With three already stored, it
                    // throws LicenseRestrictionException.
                    if (licInfo.MaxInstances != -1)
                    {
                        lock (TableAdapters)
                        {
                            TableAdapters.EventProvidersTableAdapter.FillByLicenseNameAndType(dsEventProviders.EventProviders, licInfo.LicenseName, (int)type);
                        }

                        if (dsEventProviders.EventProviders.Count >= licInfo.MaxInstances)
                        {
                            throw new Modules.LicenseRestrictionException(string.Format("No more provider instances for {0} allowed.", licInfo.LicenseName));
                        }
                    }
                }
                else if (LicenseInfoModule != null)
                {
                    // Adds up MaxCustomProviders over the license. If the restriction is not found
                    // the value stays -1, which means unlimited, and no count is taken. Without a
                    // license module there is no limit at all.
                    long maxCustomProviders = -1;
                    if (!LicenseInfoModule.GetRestrictionValueSum("MaxCustomProviders", out maxCustomProviders))
                    {
                        maxCustomProviders = -1;
                    }
                    if (maxCustomProviders != -1)
                    {
                        lock (TableAdapters)
                        {
                            TableAdapters.EventProvidersTableAdapter.FillCustomProvidersByType(dsEventProviders.EventProviders, (int)type);
                        }

                        if (dsEventProviders.EventProviders.Count >= maxCustomProviders)
                        {
                            throw new Modules.LicenseRestrictionException("No more custom provider instances allowed.");
                        }
                    }
                }

                int? ownerUserId = null;
                if (user != null)
                {
                    ownerUserId = user.ID;
                }
                string requestIPAddress = null;
                // The caller's address is recorded only when the call runs inside an HTTP request;
                // otherwise the column gets null.
                if (HttpContext.Current != null && HttpContext.Current.Request != null)
                {
                    requestIPAddress = HttpContext.Current.Request.UserHostAddress;
                }

                var validOptions = Evtaria.Common.Definitions.EnterpriseAlert.EventProviderOptions.None;
                // Only template-based connectors get ManageScopeEnabled. Every other type is
                // stored with no options.
                if (type == EventProviderTypes.TemplateBasedConnector)
                {
                    validOptions |= Evtaria.Common.Definitions.EnterpriseAlert.EventProviderOptions.ManageScopeEnabled;
                }

                lock (TableAdapters)
                {
                    TableAdapters.EventProvidersTableAdapter.Insert(
                        strName: strName,
                        strDisplayname: strDisplayName,
                        strDescription: strDescription,
                        dtRegisteredOn: CorrectSQLServerDateTime(DateTime.UtcNow),
                        nType: (int)type,
                        options: (int)validOptions,
                        ownerUserId: ownerUserId,
                        strResponseServiceAddress: strResponseServiceAddress,
                        strLicenseName: strLicenseName, // license name
                        requestIPAddress: requestIPAddress,
                        servideId: serviceID.ToString());
                    // Reads the row back by name and type to get the ID the database generated.
                    // Any count other than one is treated as a failed insert.
                    TableAdapters.EventProvidersTableAdapter.FillByNameAndType(dsEventProviders.EventProviders, strName, (int)type);
                }

                if (dsEventProviders.EventProviders.Rows.Count != 1)
                {
                    throw new Web.WebService.MMHttpInterfaceException(string.Format("Registering of provider with name {0} failed.", strName), -1);
                }

                int nProviderID = ((EventProvidersDataSet.EventProvidersRow)dsEventProviders.EventProviders.Rows[0]).ID;

                Logger.LogInfo(this, "RegisterEventProvider", strName, "Provider inserted. ID={0}. Saving Parameters...", nProviderID);
                // If parameters or the owner scope cannot be stored, the provider row is deleted,
                // any error from that delete is ignored, and the first exception is rethrown. The
                // outer catch then wraps it unless it already is an MMHttpInterfaceException.
                try
                {
                    RegisterEventParameters(nProviderID, strName, aEventParameters);

                    if (ownerUserId != null)
                    {
                        DataAccess.EA.Events.EventProviderDataManager.CreateEventProviderScope(ownerUserId.Value, nProviderID, Models.AccessControl.ScopeTypes.Self);
                    }
                }
                catch
                {
                    try
                    {
                        lock (TableAdapters)
                        {
                            TableAdapters.EventProvidersTableAdapter.Delete(nProviderID);
                        }
                        Logger.LogInfo(this, "RegisterEventProvider", strName, "Provider removed.");
                    }
                    catch { }
                    throw;
                }

                // create a instance tenant relation to the instance then
                if (ownerUserId != null)
                {
                    try
                    {
                        var nEngEVProviderId = DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceID(ModuleID, serviceID.ToString());
                        if (nEngEVProviderId > 0)
                        {
                            if (DataAccess.EA.Profiles.ProfileDataManager.IsUserGlobalSystemAdmin((int)ownerUserId))
                            {
                                DataAccess.EA.Tenants.TenantDataManager.SetTenantsOfEntity(nEngEVProviderId, EntityTypes.ModuleService, new int[] { -1 });
                            }
                            else
                            {
                                var tenants = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEntity((int)ownerUserId, EntityTypes.User);
                                if (tenants != null && tenants.Any())
                                {
                                    DataAccess.EA.Tenants.TenantDataManager.SetTenantsOfEntity(nEngEVProviderId, EntityTypes.ModuleService, tenants);
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.LogError(this, "RegisterEventProvider", strName, "Could not assign tenants to new event provider: " + Logger.FormatExceptionLogString(exc));
                    }
                }

                return nProviderID;
            }
            catch (MMHttpInterfaceException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Web.WebService.MMHttpInterfaceException(exc);
            }
        }

        public void UnregisterEventProvider(string strProviderName, EventProviderTypes type)
        {
            UnregisterEventProvider(strProviderName, type, null, null);
        }

        /// <summary>
        /// Verification runs first and throws for an unknown provider or failed credentials. The
        /// parameter rows are then deleted before the provider row. Errors in either delete are
        /// ignored, so the method returns normally even if rows remain.
        /// </summary>
        private void UnregisterEventProvider(string strProviderName, EventProviderTypes type, string strTimeStamp, string strSignature)
        {
            var provider = VerifyProviderAndCredentials(strProviderName, type, strSignature, strTimeStamp).Provider;

            try
            {
                lock (TableAdapters)
                {
                    TableAdapters.EventParametersTableAdapter.DeleteByProviderID(provider.ID);
                }
            }
            catch
            {
            }

            try
            {
                lock (TableAdapters)
                {
                    TableAdapters.EventProvidersTableAdapter.Delete(provider.ID);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Verification runs without signature or timestamp. The stored response address is
        /// updated, then the whole parameter set is replaced by deleting every row and inserting
        /// the new definitions. If the insert fails, the rows already added are removed as well, so
        /// the provider keeps its new address with no parameters, and the error is rethrown
        /// wrapped.
        /// </summary>
        public void ModifyEventProvider(string strName, EventProviderTypes type, EventParameterDefinition[] aEventParameters, string strResponseServiceAddress)
        {
            var provider = VerifyProviderAndCredentials(strName, type, null, null).Provider.Provider;

            try
            {
                provider.ResponseAddress = strResponseServiceAddress;
                lock (m_lockDB)
                {
                    DataAccess.EA.Events.EventProviderDataManager.UpdateEventProvider(provider);
                }

                try
                {
                    lock (TableAdapters)
                    {
                        TableAdapters.EventParametersTableAdapter.DeleteByProviderID(provider.ID);
                    }
                }
                catch
                {
                }

                try
                {
                    RegisterEventParameters(provider.ID, strName, aEventParameters);
                }
                catch
                {
                    try
                    {
                        lock (TableAdapters)
                        {
                            TableAdapters.EventParametersTableAdapter.DeleteByProviderID(provider.ID);
                        }
                    }
                    catch
                    {
                    }
                    throw;
                }
            }
            catch (MMHttpInterfaceException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new Web.WebService.MMHttpInterfaceException(exc);
            }
        }

        #region EventAPI
        /// <summary>
        /// Kernel status and the event or external ID are checked first. The event is then sent
        /// synchronously as an AlertUpdate for a template-based connector.
        /// bResetEventsAndCloseCorrespondingAlerts becomes the flag that adds a resolved NewStatus
        /// parameter.
        /// </summary>
        public Services.WebService.MessageStatus APISubmitEventUpdate(string strProviderName, EventProviderTypes type, int nEventID, string strExternalID, string strDescription, bool bResetEventsAndCloseCorrespondingAlerts, EventParameter[] aEventParameters)
        {
            VerifyKernelStatus();

            CheckEventIDOrExternalID(strProviderName, nEventID, strExternalID);

            return AuthRaiseEvent(strProviderName, EventProviderTypes.TemplateBasedConnector, aEventParameters, null, strExternalID, null, null, true, true, nEventID, bResetEventsAndCloseCorrespondingAlerts, strDescription);
        }

        public Services.WebService.MessageStatus APIRaiseEvent(string strProviderName, EventProviderTypes type, EventParameter[] aEventParameters, string strAttachments, string strExternalID)
        {
            // bWaitForResponse true makes AuthRaiseEvent return the status message from the reply.
            return AuthRaiseEvent(strProviderName, type, aEventParameters, strAttachments, strExternalID, null, null, true);
        }

        public Services.WebService.MessageStatus APIRaiseEventAsync(string strProviderName, EventProviderTypes type, EventParameter[] aEventParameters, string strAttachments, string strExternalID)
        {
            // With bWaitForResponse false the message is sent asynchronously, the service address
            // gets the async suffix, and the result is null.
            return AuthRaiseEvent(strProviderName, type, aEventParameters, strAttachments, strExternalID, null, null, false);
        }


        /// <summary>
        /// Short form for new events: no alert update, no event ID, no alert closing and no
        /// description.
        /// </summary>
        private Services.WebService.MessageStatus AuthRaiseEvent(string strProviderName, EventProviderTypes type, EventParameter[] aEventParameters, string strAttachments, string strExternalID, string strTimeStamp, string strSignature, bool bWaitForResponse)
        {
            VerifyKernelStatus();

            return AuthRaiseEvent(strProviderName, type, aEventParameters, strAttachments, strExternalID, strTimeStamp, strSignature, bWaitForResponse, false, null, false, null);
        }


        /// <summary>
        /// Builds one event message from the verified provider. The header fields come from the
        /// service address and the provider's GUID and response address. Only the provider's
        /// registered parameters go into the body, followed by marker, ID and status parameters.
        /// The message is then sent either waiting for a status reply or asynchronously.
        /// </summary>
        private Services.WebService.MessageStatus AuthRaiseEvent(string strProviderName, EventProviderTypes type, EventParameter[] aEventParameters, string strAttachments, string strExternalID, string strTimeStamp, string strSignature, bool bWaitForResponse, bool bIsAlertUpdate, int? nEventID, bool bCloseTriggeredAlerts, string strDescription)
        {
            var provider = VerifyProviderAndCredentials(strProviderName, type, strSignature, strTimeStamp).Provider;

            // From here on only the provider's registered parameters are sent, each with the
            // caller's value or an empty string.
            aEventParameters = FilterValidParameters(provider.ID, aEventParameters);

            string strService = GetServiceFrom(strProviderName);

            if (bWaitForResponse == false)
            {
                // An address that already ends in "/" is left as it is. For example "svc" becomes
                // "svc/async", while "svc/" stays "svc/".
                if (!strService.EndsWith("/"))
                {
                    strService = $"{strService}/async";
                }
            }

            CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage();
            xmlMessage.PutNode("mm_message/mm_header/@service_from", strService);

            if (!string.IsNullOrEmpty(provider.ServiceID))
            {
                xmlMessage.PutNode("mm_message/mm_header/@service_from_guid", provider.ServiceID);
            }

            xmlMessage.PutNode("mm_message/mm_header/@service_to", "");
            xmlMessage.PutNode("mm_message/mm_header/@service_opposite", provider.ResponseAddress);
            xmlMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
            if (bIsAlertUpdate == false)
            {
                xmlMessage.PutNode("mm_message/mm_event/@name", "NewConnectorEvent");
            }
            else
            {
                xmlMessage.PutNode("mm_message/mm_event/@name", "AlertUpdate");
            }
            xmlMessage.PutNode("mm_message/mm_header/@sessionid", "");
            xmlMessage.PutNode("mm_message/mm_header/@strref", "");

            if (!string.IsNullOrEmpty(strAttachments))
            {
                // PutNode returns false when the attachments item does not exist yet. The item is
                // then created, given its name and filled, and its type is always set to path.
                if (!xmlMessage.PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments))
                {
                    xmlMessage.AddNodeRecursive("mm_message/mm_attachments/item", "");
                    xmlMessage.PutNode("mm_message/mm_attachments/item/@name", "attachments");
                    xmlMessage.PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
                }
                xmlMessage.PutNode("mm_message/mm_attachments/item/@type", "path");
            }

            foreach (EventParameter eventParam in aEventParameters)
            {
                xmlMessage.PutEventParameter(eventParam.Name, eventParam.Value);
            }

            // Exactly one marker parameter is added, EventIsNew for new events or EventIsUpdate
            // for updates, so receivers can tell the two kinds apart.
            if (bIsAlertUpdate == false)
            {
                xmlMessage.PutEventParameter("EventIsNew", "1", true);
            }
            else
            {
                xmlMessage.PutEventParameter("EventIsUpdate", "1", true);
            }

            if (!string.IsNullOrEmpty(strDescription))
            {
                xmlMessage.PutEventParameter("Description", strDescription, true);
            }

            // A positive event ID clears the ExternalTicketID meta item and sets TicketEventID. If
            // an external ID is given too, the next block overwrites the meta item. For example,
            // ID 5 with external "X" gives TicketEventID "5", ExternalTicketID "X" and ExternalID
            // "X".
            if (nEventID != null && nEventID > 0)
            {
                xmlMessage.PutMetaItem("ExternalTicketID", "");
                xmlMessage.PutEventParameter("TicketEventID", nEventID.ToString());
            }

            if (strExternalID != null && strExternalID.Length > 0)
            {
                xmlMessage.PutMetaItem("ExternalTicketID", strExternalID, true);
                xmlMessage.PutEventParameter("ExternalID", strExternalID);
            }

            if (bCloseTriggeredAlerts)
            {
                // The word resolved is turned into the internal status value here.
                // CorrectMessageToSend converts NewStatus again whenever the message goes out
                // through the overridden send methods.
                xmlMessage.PutEventParameter("NewStatus", Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus("resolved"), true);
            }

            if (bWaitForResponse)
            {
                return SendMessageWithStatusResponse(xmlMessage, false, false);
            }
            else
            {
                SendMessageAsynch(xmlMessage, false);
                return null;
            }
        }

        public EventStatus APIGetEventStatus(int nEventID, string strProviderName, string strExternalEventID)
        {
            return AuthGetEventStatus(null, nEventID, strProviderName, strExternalEventID);
        }

        private EventStatus AuthGetEventStatus(EvtariaSignedProviderLicenseInfo licInfo, int nEventID, string strProviderName, string strExternalEventID)
        {
            // Logon is skipped only for licensed providers whose security mode is not Basic. The
            // public API always passes null license info, so it always requires logon.
            if (licInfo == null || licInfo.SecurityMode == EventProviderSecurityMode.Basic)
            {
                VerifyAndGetLogonUser();
            }

            return ProcessGetEventStatus(nEventID, strProviderName, strExternalEventID);
        }

        internal void APIResetEvent(string strProviderName, int nEventID, string strExternalEventID, string strDescription)
        {
            AuthResetEvent(strProviderName, EventProviderTypes.TemplateBasedConnector, nEventID, strExternalEventID, strDescription, null, null);
        }

        private void AuthResetEvent(string strProviderName, EventProviderTypes type, int nEventID, string strExternalEventID, string strDescription, string strSignature, string strTimeStamp)
        {
            // Verification throws before anything is sent if the provider is unknown or the
            // credentials fail. The provider's service ID then tells ProcessResetEvent which
            // service the reset comes from.
            var providerVerificationResult = VerifyProviderAndCredentials(strProviderName, type, strSignature, strTimeStamp);
            ProcessResetEvent(strProviderName, providerVerificationResult.Provider.ServiceID, nEventID: nEventID, strExternalEventID: strExternalEventID, strDescription: strDescription);
        }
        #endregion EventAPI


        #region AlertAPI

        internal AlertStatusInfo APIGetAlertStatus(int nAlertID)
        {
            return AuthGetAlertStatus(null, nAlertID);
        }

        /// <summary>
        /// Follows the same logon rule as AuthGetEventStatus before the alert status is read.
        /// </summary>
        private AlertStatusInfo AuthGetAlertStatus(EvtariaSignedProviderLicenseInfo licInfo, int nAlertID)
        {
            if (licInfo == null || licInfo.SecurityMode == EventProviderSecurityMode.Basic)
            {
                VerifyAndGetLogonUser();
            }

            return ProcessGetAlertStatus(nAlertID);
        }

        internal void APICloseAlert(string strProviderName, int nAlertID, string strDescription)
        {
            AuthCloseAlert(strProviderName, EventProviderTypes.TemplateBasedConnector, nAlertID, strDescription, null, null);
        }

        private void AuthCloseAlert(string strProviderName, EventProviderTypes type, int nAlertID, string strDescription, string strSignature, string strTimeStamp)
        {
            // The alert is closed on behalf of the verified provider's service ID. Verification
            // failures throw before any message is sent.
            var providerVerificationResult = VerifyProviderAndCredentials(strProviderName, type, strSignature, strTimeStamp);
            ProcessCloseAlert(strProviderName, providerVerificationResult.Provider.ServiceID, nAlertID: nAlertID, strDescription: strDescription);
        }

        #endregion AlertAPI

        #region TicketAPI

        [Obsolete]
        public TicketStatus APIGetTicketStatus(int nTicketID)
        {
            return AuthGetTicketStatus(null, nTicketID);
        }

        [Obsolete]
        private TicketStatus AuthGetTicketStatus(EvtariaSignedProviderLicenseInfo licInfo, int nTicketID)
        {
            // Follows the same logon rule as the event and alert status methods.
            if (licInfo == null || licInfo.SecurityMode == EventProviderSecurityMode.Basic)
            {
                VerifyAndGetLogonUser();
            }

            return ProcessGetTicketStatus(nTicketID);
        }

        [Obsolete]
        public Services.WebService.MessageStatus APIUpdateTicket(string strProviderName, int nTicketID, string strNewTicketStatus, string strDescription)
        {
            return AuthUpdateTicket(strProviderName, EventProviderTypes.TemplateBasedConnector, nTicketID, strNewTicketStatus, strDescription, null, null);
        }

        [Obsolete]
        private Services.WebService.MessageStatus AuthUpdateTicket(string strProviderName, EventProviderTypes type, int nTicketID, string strNewTicketStatus, string strDescription, string strSignature, string strTimeStamp)
        {
            // The ticket is updated on behalf of the verified provider's service ID.
            var provider = VerifyProviderAndCredentials(strProviderName, type, null, null).Provider;

            return ProcessUpdateTicket(strProviderName, provider.ServiceID, nTicketID, strNewTicketStatus, strDescription);
        }
        #endregion TicketAPI

        #region Tickets & Events

        public void SubscribeForTicketEvents(string strHandlerURL, TicketEvents ticketEvents)
        {
        }

        /// <summary>
        /// Each character must be a letter, a digit or an underscore, judged by char.IsLetter and
        /// char.IsNumber, so letters outside ASCII pass too. "Host_1" is accepted, while "Host-1"
        /// throws ArgumentException with the name as parameter name. Null or empty names are
        /// skipped here and not stored later.
        /// </summary>
        private void CheckEventParameterNames(EventParameterDefinition[] aEventParams)
        {
            foreach (EventParameterDefinition eventDefinition in aEventParams)
            {
                if (!string.IsNullOrEmpty(eventDefinition.Name))
                {
                    for (int i = 0; i < eventDefinition.Name.Length; i++)
                    {
                        char chr = eventDefinition.Name[i];
                        if (!char.IsLetter(chr) && (chr != '_') && !char.IsNumber(chr))
                        {
                            throw new ArgumentException(Evtaria.WebService.EAWebService.App_GlobalResources.StringTable.ERROR_INVALID_PARAMETER_NAME, eventDefinition.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates every name before the first insert, so an invalid name stores nothing. An
        /// insert error is logged and turned into MMHttpInterfaceException, while a name error
        /// keeps its ArgumentException. Either way all parameter rows of the provider are deleted
        /// before rethrowing.
        /// </summary>
        private void RegisterEventParameters(int nProviderID, string strProviderName, EventParameterDefinition[] aEventParams)
        {
            try
            {
                CheckEventParameterNames(aEventParams);

                try
                {
                    foreach (EventParameterDefinition eventDefinition in aEventParams)
                    {
                        if (!string.IsNullOrEmpty(eventDefinition.Name))
                        {
                            lock (TableAdapters)
                            {
                                // Only name, display name and description come from the
                                // definition. The other columns always get an empty string and
                                // zeros.
                                TableAdapters.EventParametersTableAdapter.Insert(nProviderID, eventDefinition.Name, eventDefinition.DisplayName, "", eventDefinition.Description, 0, 0);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogError(this, "RegisterEventParameters", strProviderName, Logger.FormatExceptionLogString(exc));
                    throw new MMHttpInterfaceException(string.Format("Registering of event parameters for provider with name {0} failed.", strProviderName), -1);
                }
            }
            catch
            {
                try
                {
                    lock (TableAdapters)
                    {
                        TableAdapters.EventParametersTableAdapter.DeleteByProviderID(nProviderID);
                    }
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>
        /// The result holds exactly the provider's stored parameters, in stored order, with empty
        /// values by default. Caller values are copied in by case-insensitive name match, and
        /// unknown names are dropped. If a name appears twice, the later value wins. For example,
        /// stored {Host, Severity} with raw {host="a", Extra="b"} gives {Host="a", Severity=""}.
        /// </summary>
        private EventParameter[] FilterValidParameters(int nProviderID, EventParameter[] eventParamsRaw)
        {
            try
            {
                var dsEventProviders = new EventProvidersDataSet();
                lock (TableAdapters)
                {
                    TableAdapters.EventParametersTableAdapter.FillByProviderID(dsEventProviders.EventParameters, nProviderID);
                }

                List<EventParameter> eventParamsFiltered = new List<EventParameter>();
                foreach (EventProvidersDataSet.EventParametersRow epr in dsEventProviders.EventParameters.Rows)
                {
                    eventParamsFiltered.Add(new EventParameter
                    {
                        Name = epr.Name,
                        Value = ""
                    });
                }

                foreach (EventParameter eventParamFiltered in eventParamsFiltered)
                {
                    foreach (EventParameter eventParamRaw in eventParamsRaw)
                    {
                        if (eventParamFiltered.Name.Equals(eventParamRaw.Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            eventParamFiltered.Value = eventParamRaw.Value;
                        }
                    }
                }

                return eventParamsFiltered.ToArray();
            }
            catch
            {
                throw;
            }
        }

        internal string[] GetRegisteredEventProviders(EventProviderTypes type)
        {
            try
            {
                lock (m_lockDB)
                {
                    var items = Evtaria.DataAccess.EA.Events.EventProviderDataManager.GetEventProviders(type);
                    // Returns only the names, or null when the data manager returns null.
                    return items?.Select(p => p.Name).ToArray();
                }
            }
            catch (Exception exc)
            {
                throw new MMHttpInterfaceException(exc);
            }
        }

        internal DataAccess.EA.Database.EventProvider GetRegisteredEventProvider(string name, EventProviderTypes type)
        {
            try
            {
                lock (m_lockDB)
                {
                    return DataAccess.EA.Events.EventProviderDataManager.GetEventProvider(name, type, false);
                }
            }
            catch (Exception exc)
            {
                throw new MMHttpInterfaceException(exc);
            }
        }

        /// <summary>
        /// The provider's own ServiceID is tried first, then a module configuration item with the
        /// same name. Only strings that parse as a GUID count; otherwise the result is null.
        /// </summary>
        internal Guid? GetEventProviderServiceID(string name, EventProviderTypes type)
        {
            try
            {
                var provider = DataAccess.EA.Events.EventProviderDataManager.GetEventProvider(name, type, false);
                if (!string.IsNullOrEmpty(provider?.ServiceID) && Guid.TryParse(provider.ServiceID, out Guid serviceID))
                {
                    return serviceID;
                }

                var ci = DataAccess.EA.Modules.ModuleDataManager.GetModuleConfigurationItem(ModuleID, name);
                if (!string.IsNullOrEmpty(ci?.ServiceID) && Guid.TryParse(ci.ServiceID, out serviceID))
                {
                    return serviceID;
                }

                return null;
            }
            catch (Exception exc)
            {
                throw new MMHttpInterfaceException(exc);
            }
        }

        /// <summary>
        /// fix datetime resolution for sql server msec not precise enough for fast sequences
        /// </summary>
        /// <param name="dtDateTime"></param>
        /// <returns></returns>
        public static DateTime CorrectSQLServerDateTime(DateTime dtDateTime)
        {
            // Drops milliseconds and ticks, so 12:34:56.789 becomes 12:34:56.000. The Kind of the
            // result is Unspecified, because this constructor sets no Kind.
            return new DateTime(dtDateTime.Year, dtDateTime.Month, dtDateTime.Day, dtDateTime.Hour, dtDateTime.Minute, dtDateTime.Second);
        }
        #endregion Tickets & Events

        #region Verification

        /// <summary>
        /// User is null whenever logon was not enforced, that is for internal connector modules or
        /// after a verified signature.
        /// </summary>
        private class ProviderVerificationResult
        {
            public User User { get; set; }
            public EventProvider Provider { get; set; }
        }

        /// <summary>
        /// Keys are "type:name", for example "2:Monitor" for type 2 and name "Monitor". Static, so
        /// all instances share it, and entries live for 30 seconds including their tenant lists.
        /// </summary>
        static Evtaria.Common.Collections.KeyValueCache<string, EventProvider> ProviderCache { get; set; } = new Common.Collections.KeyValueCache<string, EventProvider>(TimeSpan.FromSeconds(30));

        /// <summary>
        /// Static and shared by all instances. Users are found by name and password check, or by
        /// ID, for one minute after they were added.
        /// </summary>
        static ListCache<User> UserCache { get; set; } = new Common.Collections.ListCache<User>(TimeSpan.FromMinutes(1));

        /// <summary>
        /// Wraps the database provider and adds the tenant IDs of its module service. TenantIDs
        /// stays null when the provider has no ServiceID or no matching module service.
        /// </summary>
        class EventProvider
        {
            public int ID
            {
                get
                {
                    return Provider.ID;
                }
            }
            public string ServiceID
            {
                get
                {
                    return Provider.ServiceID;
                }
            }
            public string Name
            {
                get
                {
                    return Provider.Name;
                }
            }
            public string LicenseName
            {
                get
                {
                    return Provider.LicenseName;
                }
            }
            public string ResponseAddress
            {
                get
                {
                    return Provider.ResponseAddress;
                }
            }

            public DataAccess.EA.Database.EventProvider Provider { get; set; }

            public int[] TenantIDs { get; set; }
        }

        class User
        {
            public int ID { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// this password is only for local usage
            /// the password for logon should be sent by method parameter
            /// </summary>
            public string Password { get; set; }

            public int[] TenantIDs { get; set; }
            public bool IsGSA { get; set; }

            /// <summary>
            /// A null password never matches. A cache hit needs the two-argument hash of the given
            /// password to equal the stored value; otherwise VerifyAndGetLogonUser falls back to
            /// the database check.
            /// </summary>
            public bool CheckPassword(string strPassword)
            {
                if (strPassword == null)
                {
                    return false;
                }

                if (Password == CryptHelper.ComputeHash(ID, strPassword))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Suspended mode blocks requests only when the settings are initialized and at most one
        /// kernel instance is configured. With several instances this check never throws.
        /// </summary>
        private void VerifyKernelStatus()
        {
            if (ModuleSettings != null && ModuleSettings.Initialized)
            {
                if (ModuleSettings.KernelInstances == null || ModuleSettings.KernelInstances.Length <= 1)
                {
                    if (ModuleSettings.Suspended)
                    {
                        throw new InvalidOperationException("Enterprise Alert® is in suspended mode and cannot handle requests.");
                    }
                }
            }
        }

        private ProviderVerificationResult VerifyProviderAndCredentials(string strProviderName, EventProviderTypes type, string strSignature, string strTimeStamp)
        {
            // On a miss the provider is loaded under m_lockDB, and an unknown name throws before
            // anything is cached. Its tenants are read through the module service that matches its
            // ServiceID.
            var strProviderCacheKey = $"{(int)type}:{strProviderName}";
            var provider = ProviderCache[strProviderCacheKey];
            if (provider == null)
            {
                lock (m_lockDB)
                {
                    var p = Evtaria.DataAccess.EA.Events.EventProviderDataManager.GetEventProvider(strProviderName, type, false);
                    if (p == null)
                    {
                        throw new Web.WebService.MMHttpInterfaceException(string.Format("No provider with name {0} registered.", strProviderName), -1);
                    }

                    provider = new EventProvider { Provider = p };

                    // enrich provider with the tenant information
                    var nMSID = string.IsNullOrEmpty(provider.ServiceID) ? 0 : Evtaria.DataAccess.EA.Modules.ModuleServiceDataManager.GetModuleServiceID(ModuleID, provider.ServiceID.ToString());
                    if (nMSID > 0)
                    {
                        provider.TenantIDs = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEntity(nMSID, EntityTypes.ModuleService)?.ToArray();
                    }
                }

                ProviderCache[strProviderCacheKey] = provider;
            }

            bool bEnforceLoginCheck = true;

            // Unlicensed providers always need logon. Licensed internal connector modules skip it.
            // Other licensed providers must hold a valid license, and a verified signature
            // replaces logon when the license requires signatures or the caller sent one anyway.
            if (!string.IsNullOrEmpty(provider.LicenseName))
            {
                if (type == EventProviderTypes.InternalConnectorModule)
                {
                    bEnforceLoginCheck = false;
                }
                else
                {
                    var info = GetLicenseInfo(provider.LicenseName, false);
                    VerifyEventProviderLicensed(info, provider.LicenseName);
                    if (info.EvtariaSignedProvider.SecurityMode == EventProviderSecurityMode.Signature || !string.IsNullOrEmpty(strSignature))
                    {
                        VerifySignature(info, provider.LicenseName, strTimeStamp, strSignature);
                        bEnforceLoginCheck = false;
                    }
                }
            }

            User user = null;
            if (bEnforceLoginCheck)
            {
                user = VerifyAndGetLogonUser();

                // if it is not a GSA, verification against the provider tenants needed
                if (!user.IsGSA && (provider.TenantIDs == null || !provider.TenantIDs.Contains(-1)))
                {
                    // if multiple tenants are registered with a provider, we use the same rule
                    // as for permission rights during event filter assignment [at least ONE]
                    if (user.TenantIDs != null
                        && !user.TenantIDs.Any(tid => provider.TenantIDs?.Contains(tid) == true))
                    {
                        throw new MMHttpInterfaceException($"Access denied. Tenant mismatch between provider {strProviderName} and user {user.Name}.", -1);
                    }
                }
            }

            return new ProviderVerificationResult { Provider = provider, User = user };
        }

        /// <summary>
        /// Runs Logon and then the full check, so wrong credentials or a missing UseEventSource
        /// permission throw here.
        /// </summary>
        public void LogonAndVerify(string strUsername, string strPassword)
        {
            Logon(strUsername, strPassword);
            VerifyAndGetLogonUser();
        }

        private User VerifyAndGetLogonUser()
        {
            string strUsername;
            string strPassword;
            // Credentials come from the current login data, not from parameters. An empty user
            // name throws before any lookup.
            GetLoginData(out strUsername, out strPassword);

            if (string.IsNullOrEmpty(strUsername))
            {
                throw new UnauthorizedAccessException("No user login data specified.");
            }

            // A cached user is reused only if the name matches ignoring case and the password
            // check passes. Otherwise the full database check below runs again.
            var user = UserCache.FirstOrDefault(u => u.Name.Equals(strUsername, StringComparison.CurrentCultureIgnoreCase) && u.CheckPassword(strPassword));
            if (user != null)
            {
                return user;
            }

            lock (m_lockDB)
            {
                var info = DataAccess.EA.Profiles.UserDataManager.GetUserInfo(strUsername, false);
                if (info == null)
                {
                    throw new UnauthorizedAccessException("Invalid username or password");
                }

                var passwordStored = DataAccess.EA.Profiles.ProfileDataManager.GetProfilePassword(info.Id);
                // A missing stored password is compared as an empty string, and a null password is
                // hashed as an empty string. The three ComputeHash flag combinations are tried in
                // turn, each compared ignoring case.
                var passwordMD5 = passwordStored ?? string.Empty;
                if (strPassword == null) strPassword = string.Empty;
                bool bLogonSuccess = false;
                if (CryptHelper.ComputeHash(info.Id, strPassword, false, false).Equals(passwordMD5, StringComparison.InvariantCultureIgnoreCase))
                {
                    bLogonSuccess = true;
                }
                else if (CryptHelper.ComputeHash(info.Id, strPassword, true, false).Equals(passwordMD5, StringComparison.InvariantCultureIgnoreCase))
                {
                    bLogonSuccess = true;
                }

                else if (CryptHelper.ComputeHash(info.Id, strPassword, true, true).Equals(passwordMD5, StringComparison.InvariantCultureIgnoreCase))
                {
                    bLogonSuccess = true;
                }
                // A directory-synchronized user with an empty password is accepted only when the
                // Windows identity of the current request maps to the same user name. Otherwise it
                // throws, whatever the hash comparison gave.
                if (string.IsNullOrEmpty(strPassword) && info.IsSynchronized)
                {
                    if (HttpContext.Current.User == null || HttpContext.Current.User.Identity == null ||
                        strUsername != GetEAUserNameFromIdentity(HttpContext.Current.User.Identity))
                    {
                        throw new UnauthorizedAccessException("Invalid username or password. It is not allowed to enter AD synchronized usernames from different windows user account.");
                    }
                    bLogonSuccess = true;
                }
                if (!bLogonSuccess)
                {
                    throw new UnauthorizedAccessException("Invalid username or password");
                }

                var role = Common.Definitions.EnterpriseAlert.SystemRoles.Unknown;
                if (info.Roles.Any(r => r.Type == Models.AccessControl.RoleTypes.Administrator))
                {
                    role = Common.Definitions.EnterpriseAlert.SystemRoles.Administrator;
                }

                // Administrators skip this check. Everyone else needs the UseEventSource
                // permission with a scope that includes the Yes flag.
                if (role != Common.Definitions.EnterpriseAlert.SystemRoles.Administrator)
                {
                    var standard_permissions = Evtaria.DataAccess.EA.AccessControl.RoleDataManager.GetUserPermissions(info, true);

                    if (!standard_permissions.Exists(p => p.Permission == Models.AccessControl.PermissionTypes.UseEventSource && ((p.ScopeType & Models.AccessControl.ScopeTypes.Yes) > 0)))
                    {
                        throw new UnauthorizedAccessException("No access.");
                    }
                }

                // The stored password is kept so that User.CheckPassword can answer later cache
                // hits without the database.
                user = new User { ID = info.Id, Name = info.Name, Password = passwordStored, TenantIDs = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEntity(info.Id, EntityTypes.User)?.ToArray(), IsGSA = info.IsGlobalAdmin() };
            }

            // The user is added outside the lock, so the cache is filled only after every check
            // has passed.
            UserCache.Add(user);

            return user;
        }

        /// <summary>
        /// Looks a user up by ID without any password check: from the cache, or else from the
        /// profile store. Returns null for an unknown ID. The same UseEventSource rule applies, so
        /// users without the permission throw.
        /// </summary>
        private User GetUser(int nID)
        {
            var user = UserCache.FirstOrDefault(u => u.ID == nID);

            if (user != null)
            {
                return user;
            }

            var info = Evtaria.DataAccess.EA.Profiles.UserDataManager.GetUserInfo(nID, false);
            if (info == null)
            {
                return null;
            }

            var passwordStored = Evtaria.DataAccess.EA.Profiles.ProfileDataManager.GetProfilePassword(info.Id);

            var role = Common.Definitions.EnterpriseAlert.SystemRoles.Unknown;
            if (info.Roles.Any(r => r.Type == Models.AccessControl.RoleTypes.Administrator))
            {
                role = Common.Definitions.EnterpriseAlert.SystemRoles.Administrator;
            }

            if (role != Common.Definitions.EnterpriseAlert.SystemRoles.Administrator)
            {
                var standard_permissions = Evtaria.DataAccess.EA.AccessControl.RoleDataManager.GetUserPermissions(info, true);

                if (!standard_permissions.Exists(p => p.Permission == Models.AccessControl.PermissionTypes.UseEventSource && ((p.ScopeType & Models.AccessControl.ScopeTypes.Yes) > 0)))
                {
                    throw new UnauthorizedAccessException("No access.");
                }
            }

            user = new User { ID = info.Id, Name = info.Name, Password = passwordStored, TenantIDs = DataAccess.EA.Tenants.TenantDataManager.GetTenantIdsOfEntity(info.Id, EntityTypes.User)?.ToArray() };

            UserCache.Add(user);

            return user;
        }

        #endregion Verification

        #region LicensedProvider

        /// <summary>
        /// The license must be valid. A signature is checked when the license requires one or the
        /// caller sends one. Setting SecurityMode to Signature changes the cached license object,
        /// so RegisterEventProvider skips logon, and later lookups of this name see signature mode
        /// until GetLicenseInfo asks the server again. Each registration gets a new random service
        /// GUID.
        /// </summary>
        public int RegisterLicensedEventProvider(string strLicenseName, string strInstanceName, string strDisplayName, string strDescription, EventParameterDefinition[] aEventParameters, string strResponseServiceAddress, string strTimeStamp, string strSignature)
        {
            var info = GetLicenseInfo(strLicenseName, false);
            VerifyEventProviderLicensed(info, strLicenseName);

            if (info.EvtariaSignedProvider.SecurityMode == EventProviderSecurityMode.Signature || !string.IsNullOrEmpty(strSignature))
            {
                VerifySignature(info, strLicenseName, strTimeStamp, strSignature);
                info.EvtariaSignedProvider.SecurityMode = EventProviderSecurityMode.Signature;
            }

            var serviceID = Guid.NewGuid();
            return RegisterEventProvider(info.EvtariaSignedProvider, strInstanceName, serviceID, strDisplayName, strDescription, EventProviderTypes.TemplateBasedConnector, aEventParameters, strResponseServiceAddress);
        }

        public void UnregisterLicensedEventProvider(string strProviderName, string strTimeStamp, string strSignature)
        {
            UnregisterEventProvider(strProviderName, EventProviderTypes.TemplateBasedConnector, strTimeStamp, strSignature);
        }

        public Services.WebService.MessageStatus RaiseEventForLicensedEventProvider(string strProviderName, EventProviderTypes type, EventParameter[] aEventParameters, string strAttachments, string strExternalID, string strTimeStamp, string strSignature)
        {
            // Always waits for the status reply, and the signature and timestamp go to
            // VerifyProviderAndCredentials.
            return AuthRaiseEvent(strProviderName, EventProviderTypes.TemplateBasedConnector, aEventParameters, strAttachments, strExternalID, strTimeStamp, strSignature, true);
        }

        public EventStatus GetEventStatusForLicensedEventProvider(int nEventID, string strProviderName, string strExternalEventID, string strLicenseName, string strTimeStamp, string strSignature)
        {
            // Follows the license and signature steps of RegisterLicensedEventProvider, then
            // applies the status method's logon rule to the resulting mode.
            var info = GetLicenseInfo(strLicenseName, false);
            VerifyEventProviderLicensed(info, strLicenseName);
            if (info.EvtariaSignedProvider.SecurityMode == EventProviderSecurityMode.Signature || !string.IsNullOrEmpty(strSignature))
            {
                VerifySignature(info, strLicenseName, strTimeStamp, strSignature);
                info.EvtariaSignedProvider.SecurityMode = EventProviderSecurityMode.Signature;
            }

            return AuthGetEventStatus(info.EvtariaSignedProvider, nEventID, strProviderName, strExternalEventID);
        }

        public TicketStatus GetTicketStatusForLicensedEventProvider(int nTicketID, string strLicenseName, string strTimeStamp, string strSignature)
        {
            // Follows the same license and signature steps before the ticket status is read.
            var info = GetLicenseInfo(strLicenseName, false);
            VerifyEventProviderLicensed(info, strLicenseName);
            if (info.EvtariaSignedProvider.SecurityMode == EventProviderSecurityMode.Signature || !string.IsNullOrEmpty(strSignature))
            {
                VerifySignature(info, strLicenseName, strTimeStamp, strSignature);
                info.EvtariaSignedProvider.SecurityMode = EventProviderSecurityMode.Signature;
            }

            return AuthGetTicketStatus(info.EvtariaSignedProvider, nTicketID);
        }

        public void VerifyLicensedProviderAndCredentials(string strProviderName, string strTimeStamp, string strSignature)
        {
            // Throws on any failed provider, license, signature, logon or tenant check, and
            // returns nothing.
            VerifyProviderAndCredentials(strProviderName, EventProviderTypes.TemplateBasedConnector, strSignature, strTimeStamp);
        }

        private void VerifyEventProviderLicensed(EventProviderLicenseInfo licInfo, string strLicenseName)
        {
            // The signed-provider info is null when the license reply could not be parsed, and
            // Licensed is false when the module has no valid license.
            if (licInfo.EvtariaSignedProvider == null || !licInfo.EvtariaSignedProvider.Licensed)
            {
                throw new UnauthorizedAccessException($"Provider with license name {strLicenseName} is not licensed!");
            }
        }

        private void VerifySignature(EventProviderLicenseInfo licInfo, string strLicenseName, string strTimeStamp, string strSignature)
        {
            if (string.IsNullOrEmpty(strSignature))
            {
                throw new UnauthorizedAccessException("Signature is required for this provider request!");
            }

            DateTime timestamp;
            // The timestamp must parse, and the current UTC time must not be more than one day
            // after it. A timestamp of 10:00 is still valid at 09:59 the next day but expired at
            // 10:01. Timestamps in the future pass.
            if (!DateTime.TryParse(strTimeStamp, out timestamp) ||
                DateTime.UtcNow.CompareTo(timestamp.Add(TimeSpan.FromDays(1))) > 0)
            {
                throw new UnauthorizedAccessException("Signature timestamp is invalid or expired! It must not be older than one day!");
            }

            string strPublicKey = EXTERNAL_COMPONENT_SIGNATURE_PUBLIC_KEY;
            if (!string.IsNullOrEmpty(licInfo.EvtariaSignedProvider.PublicKey))
            {
                strPublicKey = licInfo.EvtariaSignedProvider.PublicKey;
            }

            var security = new Evtaria.Common.Security.CryptHelper();
            // The signed text is the license name followed by the timestamp string exactly as
            // sent, so reformatting the timestamp breaks verification.
            string message = $"{strLicenseName}{strTimeStamp}";
            if (!security.VerifySignature(strPublicKey, message, strSignature))
            {
                throw new UnauthorizedAccessException("Invalid signature!");
            }
        }

        /// <summary>
        /// The public overload always asks the server and refreshes the cached entry.
        /// </summary>
        public EventProviderLicenseInfo GetLicenseInfo(string strProviderName)
        {
            return GetLicenseInfo(strProviderName, true);
        }

        private EventProviderLicenseInfo GetLicenseInfo(string strProviderName, bool bRequestServerAlways)
        {
            if (m_dictEventProviderLicenseInfos.ContainsKey(strProviderName) && bRequestServerAlways == false)
            {
                return m_dictEventProviderLicenseInfos[strProviderName];
            }

            // A GetSubModuleSettings command is sent outbound to the internal queue manager, from
            // the service address of the given name. The reply is parsed for the module named
            // "mmwebservice_" plus that name, so "Lic" becomes "mmwebservice_Lic".
            CXMLMessage xmlGetSubModuleSettings = Xml.CXMLMessage.CreateCommandMessage();
            xmlGetSubModuleSettings.PutNode("mm_message/mm_header/@service_from", GetServiceFrom(strProviderName));
            xmlGetSubModuleSettings.PutNode("mm_message/mm_header/@subtype", "outbound");
            xmlGetSubModuleSettings.PutNode("mm_message/mm_header/@service_to", "/Internal MQ Manager");
            xmlGetSubModuleSettings.PutNode("mm_message/mm_command/@name", "GetSubModuleSettings");

            CXMLMessage xmlGetSubModuleSettingsResponse;
            SendAndReceiveMessage(xmlGetSubModuleSettings, out xmlGetSubModuleSettingsResponse);

            string strModuleName = string.Format("mmwebservice_{0}", strProviderName);

            EventProviderLicenseInfo info = new EventProviderLicenseInfo();

            Evtaria.Common.Licensing.LicenseInfo licenseInfo = new Common.Licensing.LicenseInfo();
            var loadResult = licenseInfo.FromXMLMessage(xmlGetSubModuleSettingsResponse, MessageQueue, strModuleName);
            // If parsing fails the signed-provider info stays null, and
            // VerifyEventProviderLicensed rejects it. If parsing works but the module is
            // unlicensed, Licensed is false and MaxInstances is 0.
            if (loadResult == Common.Licensing.LicenseInfo.ParsingResult.Parsed)
            {
                info.IsLicenseInfoValid = true;
                info.AllowedClients = licenseInfo.Clients;
                info.AllowedRecipients = licenseInfo.Recipients;
                info.AllowedThroughput = licenseInfo.Throughput;
                info.EvtariaSignedProvider = new EvtariaSignedProviderLicenseInfo
                {
                    Licensed = false,
                    LicenseName = strProviderName,
                    LicenseRestrictions = null,
                    MaxInstances = 0,
                    SecurityMode = EventProviderSecurityMode.Basic
                };

                // A licensed module starts as unlimited (-1) in Basic mode. MaxInstances is the
                // sum of its restriction, SecurityMode and PublicKey take the first value, and
                // every other restriction value becomes its own name/value item.
                if (licenseInfo.ModuleLicenses.ContainsKey(strModuleName) == true && licenseInfo.ModuleLicenses[strModuleName].Licensed == true)
                {
                    Common.Licensing.ModuleLicense providerLicense = licenseInfo.ModuleLicenses[strModuleName];

                    List<RestrictionItem> RestrictionItems = new List<RestrictionItem>();
                    info.EvtariaSignedProvider.Licensed = providerLicense.Licensed;
                    info.EvtariaSignedProvider.LicenseName = strProviderName;
                    info.EvtariaSignedProvider.LicenseRestrictions = RestrictionItems.ToArray();
                    info.EvtariaSignedProvider.MaxInstances = -1;
                    info.EvtariaSignedProvider.SecurityMode = EventProviderSecurityMode.Basic;
                    foreach (var restrictionName in providerLicense.ModuleRestrictions.Keys)
                    {
                        if (restrictionName == "MaxInstances")
                        {
                            long restrictionMaxInstances = -1;
                            if (!providerLicense.GetRestrictionValueSum(restrictionName, out restrictionMaxInstances))
                            {
                                restrictionMaxInstances = -1;
                            }
                            info.EvtariaSignedProvider.MaxInstances = restrictionMaxInstances;
                        }
                        else if (restrictionName == "SecurityMode")
                        {
                            if (providerLicense.ModuleRestrictions["SecurityMode"].Length > 0)
                            {
                                info.EvtariaSignedProvider.SecurityMode = (EventProviderSecurityMode)EnumHelper.ParseToEnum(typeof(EventProviderSecurityMode), providerLicense.ModuleRestrictions["SecurityMode"][0], EventProviderSecurityMode.Basic);
                            }
                        }
                        else if (restrictionName == "PublicKey")
                        {
                            if (providerLicense.ModuleRestrictions["PublicKey"].Length > 0)
                            {
                                info.EvtariaSignedProvider.PublicKey = providerLicense.ModuleRestrictions["PublicKey"][0];
                            }
                        }
                        else
                        {
                            foreach (var restrictionValue in providerLicense.ModuleRestrictions[restrictionName])
                            {
                                RestrictionItem item = new RestrictionItem();
                                item.Name = restrictionName;
                                item.Value = restrictionValue;
                                RestrictionItems.Add(item);
                            }
                        }
                    }

                    info.EvtariaSignedProvider.LicenseRestrictions = RestrictionItems.ToArray();
                }
            }
            info.RawLicenseInfoMessage = xmlGetSubModuleSettingsResponse.GetXml();

            // The result is cached whatever the parse outcome, so an unparsed reply keeps failing
            // until the server is asked again.
            m_dictEventProviderLicenseInfos[strProviderName] = info;
            return info;
        }
        #endregion
        #endregion

        #region Overriden communication methods
        /// <summary>
        /// The outgoing message is checked and corrected before sending, and the reply is corrected
        /// before it is returned, so callers see external status values.
        /// </summary>
        public override void SendAndReceiveMessage(CXMLMessage xmlRequest, out CXMLMessage xmlResponse)
        {
            CheckMessageToSend(xmlRequest);
            CorrectMessageToSend(ref xmlRequest);
            base.SendAndReceiveMessage(xmlRequest, out xmlResponse);
            CorrectReceivedMessage(ref xmlResponse);
        }

        public override void SendAndReceiveMessages(CXMLMessage xmlRequest, MessageQueuing.HandleReceivedMessageDelegate delegateHandleReceivedMessage, out CXMLMessage[] aXMLMessagesReceived)
        {
            CheckMessageToSend(xmlRequest);
            CorrectMessageToSend(ref xmlRequest);
            // Each reply is corrected before the caller's handler sees it. The returned array is
            // corrected again after the base call.
            MessageQueuing.HandleReceivedMessageDelegate del = (xmlResponse) =>
            {
                CorrectReceivedMessage(ref xmlResponse);
                return delegateHandleReceivedMessage(xmlResponse);
            };

            base.SendAndReceiveMessages(xmlRequest, del, out aXMLMessagesReceived);

            for (int i = 0; i < aXMLMessagesReceived.Length; i++)
            {
                CorrectReceivedMessage(ref aXMLMessagesReceived[i]);
            }
        }

        public override void SendMessage(CXMLMessage xmlRequest)
        {
            CheckMessageToSend(xmlRequest);
            CorrectMessageToSend(ref xmlRequest);
            base.SendMessage(xmlRequest);
        }

        /// <summary>
        /// Messages of type user are rejected outright. Event messages are refused while the kernel
        /// is suspended, as VerifyKernelStatus decides.
        /// </summary>
        private void CheckMessageToSend(CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "user")
            {
                throw new InvalidOperationException("Only messages of type event can be sent");
            }

            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "event")
            {
                VerifyKernelStatus();
            }
        }

        /// <summary>
        /// Only event messages are changed. A NewStatus value is converted to its internal form and
        /// written back only when the result is not empty.
        /// </summary>
        private void CorrectMessageToSend(ref CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "event")
            {
                var strTicketStatus = xmlMessage.GetNodeValue(string.Format(
                    "mm_message/mm_event/param[@name=\"{0}\"]/value",
                    "NewStatus"));

                strTicketStatus = Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus(strTicketStatus);

                if (!string.IsNullOrEmpty(strTicketStatus))
                {
                    xmlMessage.PutNode(string.Format(
                    "mm_message/mm_event/param[@name=\"{0}\"]/value",
                    "NewStatus"),
                    strTicketStatus);
                }
            }
        }

        /// <summary>
        /// For status replies the status attribute is converted from the internal form back to the
        /// external one. An empty result leaves the attribute as it is.
        /// </summary>
        private void CorrectReceivedMessage(ref CXMLMessage xmlMessage)
        {
            if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "status")
            {
                var strTicketStatus = xmlMessage.GetNodeValue("mm_message/mm_status/@status");

                strTicketStatus = Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(strTicketStatus);

                if (!string.IsNullOrEmpty(strTicketStatus))
                {
                    xmlMessage.PutNode("mm_message/mm_status/@status", strTicketStatus);
                }
            }
        }
        #endregion Overriden communication methods

        #region WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA
        public string GetServiceFrom(WebRequestHandler.EnterpriseAlert.IEAEventProvider eventProvider)
        {
            return GetServiceFrom(eventProvider.Name);
        }

        public string GetOppositeService(WebRequestHandler.EnterpriseAlert.IEAEventProvider eventProvider)
        {
            return GetOppositeService(eventProvider.Name);
        }

        /// <summary>
        /// Copies the parameters and raises the event synchronously as an internal connector
        /// module, which skips logon for licensed providers. MsgIndex of the status reply becomes
        /// the event ID.
        /// </summary>
        WebRequestHandler.EnterpriseAlert.EAEventRaiseResult WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA.RaiseEvent(WebRequestHandler.EnterpriseAlert.IEAEventProvider eventProvider, WebRequestHandler.EnterpriseAlert.EAEvent eaEvent)
        {
            List<EventParameter> eventParams = new List<EventParameter>();
            foreach (WebRequestHandler.EnterpriseAlert.EAEventParameter eventParam in eaEvent.EventParameters)
            {
                eventParams.Add(new EventParameter
                {
                    Name = eventParam.Name,
                    Value = eventParam.Value
                });
            }

            var result = AuthRaiseEvent(eventProvider.Name, EventProviderTypes.InternalConnectorModule, eventParams.ToArray(), eaEvent.Attachments, eaEvent.ExternalID, null, null, true);

            return new WebRequestHandler.EnterpriseAlert.EAEventRaiseResult
            {
                EventID = result.MsgIndex,
                Status = result.LastStatus,
                StatusCode = result.StatusCode,
                StatusDescription = result.StatusDescription,
                Timestamp = result.Timestamp
            };
        }

        WebRequestHandler.EnterpriseAlert.EAEventStatus WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA.GetEventStatus(int nEventID)
        {
            // Reads the status by event ID alone, with no provider name, external ID or logon
            // check.
            var status = ProcessGetEventStatus(nEventID, null, null);
            return new WebRequestHandler.EnterpriseAlert.EAEventStatus
            {
                EventID = status.EventID,
                ReferenceID = status.ReferenceID,
                Status = status.Status,
                StatusCode = status.StatusCode,
                StatusDescription = status.StatusDescription
            };
        }

        WebRequestHandler.EnterpriseAlert.EATicketStatus WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA.GetTicketStatus(int nTicketID)
        {
            // Reads the ticket status by ID without logon and copies the fields into the handler's
            // type.
            var status = ProcessGetTicketStatus(nTicketID);

            return new WebRequestHandler.EnterpriseAlert.EATicketStatus
            {
                TicketID = status.TicketID,
                Status = status.Status,
                StatusCode = status.StatusCode,
                StatusDescription = status.StatusDescription
            };
        }

        void WebRequestHandler.EnterpriseAlert.IMessageMasterProxyEA.UpdateTicket(WebRequestHandler.EnterpriseAlert.IEAEventProvider eventProvider, int nTicketID, string strNewTicketStatus, string strDescription)
        {
            // Provider verification runs with the internal connector type before
            // ProcessUpdateTicket is called.
            AuthUpdateTicket(eventProvider.Name, EventProviderTypes.InternalConnectorModule, nTicketID, strNewTicketStatus, strDescription, null, null);
        }
        #endregion
    }
}
