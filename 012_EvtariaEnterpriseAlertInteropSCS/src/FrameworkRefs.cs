/*
 * Opens a connection to a Service Manager management group and caches the management packs,
 * classes and relationships that incident and connector code looks up. The constructor resolves
 * the server and connects, loading the built-in system, incident and work item packs. InitMP then
 * loads the Evtaria packs one at a time. InitEnterpriseAlertConnector finds a connector object and
 * needs the library pack loaded first, because it reads classes that InitMP sets. Dispose closes
 * the connection.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    using Microsoft.EnterpriseManagement;
    using Microsoft.EnterpriseManagement.Common;
    using Microsoft.EnterpriseManagement.Configuration;
    using Microsoft.Win32;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Owns the connection held in Emg, which Dispose closes. Every cached pack, class and
    /// relationship is read through that connection.
    /// </summary>
    public class FrameworkRefs : IDisposable
    {
        #region Members
        /// <summary>
        /// Set by Init from the constructor and set to null by Dispose.
        /// </summary>
        public EnterpriseManagementGroup Emg { get; set; }

        #region Management Packs
        public ManagementPack ManagementPackSystem { get; set; }
        public ManagementPack ManagementPackSystemCenter { get; set; }
        public ManagementPack ManagementPackSubscriptions { get; set; }
        /// <summary>
        /// These three stay null until InitMP is called with the matching pack name.
        /// </summary>
        public ManagementPack ManagementPackEvtariaLib { get; set; }
        public ManagementPack ManagementPackEvtariaTemplates { get; set; }
        public ManagementPack ManagementPackEvtariaResources { get; set; }
        public ManagementPack ManagementPackIncident { get; set; }
        public ManagementPack ManagementPackIncidentManagementConfiguration { get; set; }
        public ManagementPack ManagementPackWorkItem { get; set; }
        #endregion

        #region Management Pack Classes
        public ManagementPackClass ClassIncident { get; set; }
        /// <summary>
        /// Set only by InitMP for the library pack, and null before that.
        /// </summary>
        public ManagementPackClass ClassEAConnector { get; set; }
        public ManagementPackClass ClassEAIncidentExtension { get; set; }
        public ManagementPackClass ClassActionLog { get; set; }
        public ManagementPackClass ClassDomainUsers { get; set; }
        public ManagementPackClass ClassService { get; set; }
        public ManagementPackClass ClassAnalystComment { get; set; }
        #endregion

        #region Enterprise Management Objects
        /// <summary>
        /// Stays null until InitEnterpriseAlertConnector finds a connector whose display name
        /// matches.
        /// </summary>
        public EnterpriseManagementObject EmoEAConnector { get; set; }
        #endregion

        #region Management Pack Relationships
        /// <summary>
        /// Set by InitMP for the library pack; the other relationships in this group are set in
        /// Init.
        /// </summary>
        public ManagementPackRelationship Relationship_ObjectsToPull { get; set; }
        public ManagementPackRelationship Relationship_ActionLog { get; set; }
        public ManagementPackRelationship Relationship_AnalystComment { get; set; }
        public ManagementPackRelationship Relationship_AssignedToUser { get; set; }
        public ManagementPackRelationship Relationship_AffectedUser { get; set; }
        public ManagementPackRelationship Relationship_ResolvedByUser { get; set; }
        public ManagementPackRelationship Relationship_AffectedServices { get; set; }
        public ManagementPackRelationship Relationship_ServiceOwner { get; set; }
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// A null or empty server name falls back to the console's SDK service machine setting,
        /// then to "localhost". The language name is passed on and applied only when it is not
        /// empty.
        /// </summary>
        public FrameworkRefs(string strServerName, string strThreeLetterWindowsLanguageName)
        {
            if (string.IsNullOrEmpty(strServerName))
                strServerName = (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\System Center\2010\Service Manager\Console\User Settings", "SDKServiceMachine", "localhost") ?? "localhost").ToString();

            Init(strServerName, strThreeLetterWindowsLanguageName);
        }
        #endregion

        #region Private Methods
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Emg is disposed properly")]
        private void Init(string strServerName, string strThreeLetterWindowsLanguageName)
        {
            // Connecting happens inside the constructor, so a failed connection throws from
            // construction and no instance is returned.
            EnterpriseManagementConnectionSettings emsc = new EnterpriseManagementConnectionSettings(strServerName);

            // The language must be set on the settings before they are used to create the group
            // below; an empty name keeps the settings' default.
            if (!string.IsNullOrEmpty(strThreeLetterWindowsLanguageName))
            {
                emsc.ThreeLetterWindowsLanguageName = strThreeLetterWindowsLanguageName;
            }

            this.Emg = new EnterpriseManagementGroup(emsc);

            this.ManagementPackSystem = this.Emg.ManagementPacks.GetManagementPack(SystemManagementPack.System);
            // The System pack's version and key token are reused as the expected version and token
            // when fetching the subscriptions, incident, configuration and work item packs below.
            Version versionSystemMP = this.ManagementPackSystem.Version;
            string tokenSystemMP = this.ManagementPackSystem.KeyToken;

            this.ManagementPackSystemCenter = this.Emg.ManagementPacks.GetManagementPack(SystemManagementPack.SystemCenter);

            this.ManagementPackSubscriptions = this.Emg.GetManagementPack("Microsoft.SystemCenter.Subscriptions", tokenSystemMP, versionSystemMP);

            this.ManagementPackIncident = this.Emg.ManagementPacks.GetManagementPack("System.WorkItem.Incident.Library", this.ManagementPackSystem.KeyToken, this.ManagementPackSystem.Version);

            // If the configuration pack is not found by name with that token and version, it is
            // fetched by its fixed id instead. Any other exception propagates.
            try
            {
                this.ManagementPackIncidentManagementConfiguration = this.Emg.ManagementPacks.GetManagementPack("ServiceManager.IncidentManagement.Configuration", this.ManagementPackSystem.KeyToken, this.ManagementPackSystem.Version);
            }
            catch (ObjectNotFoundException)
            {
                this.ManagementPackIncidentManagementConfiguration = this.Emg.ManagementPacks.GetManagementPack(new Guid("B1207CE1-D1EE-CD35-65EA-F8B10BEBAC7D"));
            }

            this.ManagementPackWorkItem = this.Emg.ManagementPacks.GetManagementPack("System.WorkItem.Library", this.ManagementPackSystem.KeyToken, this.ManagementPackSystem.Version);

            // Looked up by class id from the group's type store rather than through one of the
            // loaded packs.
            this.ClassDomainUsers = this.Emg.EntityTypes.GetClass(new Guid("ECA3C52A-F273-5CDC-F165-3EB95A2B26CF"));

            // These reads depend on the pack fields set above, so the pack lookups must come
            // first.
            this.ClassIncident = this.ManagementPackIncident.GetClass("System.WorkItem.Incident");
            this.ClassActionLog = this.ManagementPackWorkItem.GetClass("System.WorkItem.TroubleTicket.ActionLog");
            this.ClassAnalystComment = this.ManagementPackWorkItem.GetClass("System.WorkItem.TroubleTicket.AnalystCommentLog");
            this.ClassService = this.ManagementPackSystem.GetClass("System.Service");

            this.Relationship_AnalystComment = this.ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketHasAnalystComment");
            this.Relationship_ActionLog = this.ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketHasActionLog");
            this.Relationship_AssignedToUser = this.ManagementPackWorkItem.GetRelationship("System.WorkItemAssignedToUser");
            this.Relationship_AffectedUser = this.ManagementPackWorkItem.GetRelationship("System.WorkItemAffectedUser");
            this.Relationship_ResolvedByUser = this.ManagementPackWorkItem.GetRelationship("System.WorkItem.TroubleTicketResolvedByUser");
            this.Relationship_AffectedServices = this.ManagementPackWorkItem.GetRelationship("System.WorkItemImpactsService");
            // The owner relationship comes from the System pack; the others in this block come
            // from the work item pack.
            this.Relationship_ServiceOwner = this.ManagementPackSystem.GetRelationship("System.ConfigItemOwnedByUser");
        }
        #endregion

        #region Public Methods
        public void InitMP(ManagementPackMeta mp)
        {
            if (mp.Name.Equals("Evtaria.EnterpriseAlert.Library"))
            {
                this.ManagementPackEvtariaLib = this.Emg.GetManagementPack(mp.Name, mp.PublicKeyToken, new Version(mp.Version));

                // Only the library pack also sets the connector class, the incident extension
                // class and the ObjectsToPull relationship, which InitEnterpriseAlertConnector
                // relies on.
                this.ClassEAConnector = this.ManagementPackEvtariaLib.GetClass("Evtaria.EnterpriseAlert.Interop.SCSM.EAConnector");
                this.ClassEAIncidentExtension = this.ManagementPackEvtariaLib.GetClass("Evtaria.EnterpriseAlert.Interop.SCSM.IncidentExtension.ClassType");
                this.Relationship_ObjectsToPull = this.ManagementPackEvtariaLib.GetRelationship("ObjectsToPull");
            }
            else if (mp.Name.Equals("Evtaria.EnterpriseAlert.Templates"))
            {
                this.ManagementPackEvtariaTemplates = this.Emg.GetManagementPack(mp.Name, mp.PublicKeyToken, new Version(mp.Version));
            }
            else if (mp.Name.Equals("Evtaria.EnterpriseAlert.Resources"))
            {
                this.ManagementPackEvtariaResources = this.Emg.GetManagementPack(mp.Name, mp.PublicKeyToken, new Version(mp.Version));
            }
        }

        /// <summary>
        /// Picks the connector object whose DisplayName equals the given name exactly, case
        /// included, and stores it in EmoEAConnector.
        /// </summary>
        public void InitEnterpriseAlertConnector(string strDisplayName)
        {
            IObjectReader<EnterpriseManagementObject> emoReader = this.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(ClassEAConnector, ObjectQueryOptions.Default);

            // An empty result throws EAConnectorNotFoundException rather than leaving the field
            // unset.
            if (emoReader is null || emoReader.Count == 0)
                throw new EAConnectorNotFoundException("Enterprise Alert Connector was not found in SCSM. In SCSM at least one Enterprise Alert Connector must exist.");

            // Stops at the first match. If none matches, EmoEAConnector keeps its previous value,
            // which is null on a fresh instance.
            foreach (EnterpriseManagementObject emo in emoReader)
            {
                if (emo[ClassEAIncidentExtension, "DisplayName"].Value.ToString().Equals(strDisplayName))
                {
                    this.EmoEAConnector = emo;
                    break;
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the management group connection and clears the references.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional call means a second Dispose skips the group. The fields below
            // are then set to null so the disposed connection's objects are no longer held.
            this.Emg?.Dispose();
            this.Emg = null;

            this.ManagementPackSystem = null;
            this.ManagementPackSystemCenter = null;
            this.ManagementPackSubscriptions = null;
            this.ManagementPackEvtariaLib = null;
            this.ManagementPackIncident = null;
            this.ManagementPackWorkItem = null;

            this.ClassIncident = null;
            this.ClassEAConnector = null;
            this.ClassDomainUsers = null;
            this.ClassEAIncidentExtension = null;
            this.ClassActionLog = null;
            this.ClassService = null;

            this.EmoEAConnector = null;

            this.Relationship_ObjectsToPull = null;
            this.Relationship_ActionLog = null;
            this.Relationship_AssignedToUser = null;
            this.Relationship_ResolvedByUser = null;
            this.Relationship_AffectedServices = null;
            this.Relationship_AffectedUser = null;
        }

        #endregion
    }
}
