/*
 * Wraps a lazily created DataContext and exposes the connector's operations on it: connecting,
 * reconnecting, cleanup, logging options and factories for updateable and creatable incidents.
 * QueryWorkItems reads the objects linked through the context's pull relationship. It turns each
 * incident among them into a work item through an IncidentManagementController and stores the
 * relationship on the incident, so RemoveRelationship can delete it later. The context's requests
 * for a management pack file path and a portal URL are forwarded to this class's own events, which
 * answer null when no one subscribes. Dispose detaches those forwards, disposes the context and
 * drops both cached objects.
 */
using System;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client
{
    public class ClientFramework : ClientFrameworkBase, IDisposable
    {
        /// <summary>
        /// Created on first read of Context and reset to null by Dispose, so every member shares
        /// one instance until then.
        /// </summary>
        private DataContext m_DataContext;
        protected DataContext Context
        {
            get
            {
                if (null == m_DataContext)
                {
                    m_DataContext = new DataContext();
                }

                return m_DataContext;
            }
        }

        /// <summary>
        /// Built from the current Context on first read; Dispose clears it, so a later read pairs
        /// it with the new context.
        /// </summary>
        private MetaInfoProvider m_metaInfoProvider;
        public MetaInfoProvider MetaDataProvider
        {
            get
            {
                if (null == m_metaInfoProvider)
                {
                    m_metaInfoProvider = new MetaInfoProvider(Context);
                }

                return m_metaInfoProvider;
            }
        }

        /// <summary>
        /// These overrides fill the abstract hooks of ClientFrameworkBase with the typed methods
        /// below, so the base's public and interface members end up here.
        /// </summary>
        protected override QueryResultBase QueryBaseWorkItems()
        {
            return QueryWorkItems();
        }

        protected override UpdateableIncidentBase GetUpdateableBaseIncident(Guid id)
        {
            return GetUpdateableIncident(id);
        }

        protected override CreateableIncidentBase GetCreateableBaseIncident()
        {
            return GetCreateableIncident();
        }

        public delegate string MMEAPortalUrlHandler();
        public event MMEAPortalUrlHandler OnMMEAPortalUrlRequired;

        public delegate string MPFilePathRequired(ManagementPackMeta mpMetaInfo);
        public event MPFilePathRequired OnMPFilePathRequired;

        /// <summary>
        /// The forwarding handlers are attached before Context.Connect, so any path or URL request
        /// the context raises while connecting already reaches this class's events.
        /// </summary>
        public void Connect(ConnectionSettings settings)
        {
            Context.OnMPFilePathRequired += new DataContext.MPFilePathRequired(Context_OnMPFilePathRequired);
            Context.OnMMEAPortalUrlRequired += new DataContext.MMEAPortalUrlHandler(Context_OnMMEAPortalUrlRequired);
            Context.Connect(settings);
        }

        public void Reconnect()
        {
            Context.Emg.Reconnect();
        }

        public void Cleanup()
        {
            Context.Cleanup();
        }

        /// <summary>
        /// With no subscriber the context gets null; with several, the multicast call returns the
        /// value of the last one invoked.
        /// </summary>
        private string Context_OnMPFilePathRequired(ManagementPackMeta mpMetaInfo)
        {
            if (null != OnMPFilePathRequired)
            {
                return OnMPFilePathRequired(mpMetaInfo);
            }
            else
            {
                return null;
            }
        }

        private string Context_OnMMEAPortalUrlRequired()
        {
            if (null != OnMMEAPortalUrlRequired)
            {
                return OnMMEAPortalUrlRequired();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only targets that are instances of the incident class become work items; other related
        /// objects are passed over. An exception from the query or the controller is logged through
        /// the context's logger and rethrown with `throw;`, which keeps its stack.
        /// </summary>
        public QueryResult QueryWorkItems()
        {
            try
            {
                var queryResult = new QueryResult();

                // only incidents by now
                var incidentManagementController = new IncidentManagementController(Context);
                queryResult.AddController(incidentManagementController);

                // Recursive traversal also returns relationships whose classes derive from the
                // pull relationship.
                foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> erel in Context.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>(Context.Relationship_ObjectsToPull, Microsoft.EnterpriseManagement.Configuration.DerivedClassTraversalDepth.Recursive, ObjectQueryOptions.Default))
                {
                    EnterpriseManagementObject emo = erel.TargetObject;
                    if (emo.IsInstanceOf(Context.ClassIncident))
                    {
                        IWorkItem workItem = incidentManagementController.HandleEmo(emo);
                        queryResult.AddWorkItem(workItem);

                        // The incident keeps its relationship and object, so that RemoveRelationship
                        // and AcknowledgeEmo can clear them after processing.
                        if (workItem is Incident incident)
                        {
                            incident.RelationShip = erel;
                            incident.Emo = emo;
                        }
                    }
                }

                return queryResult;
            }
            catch (Exception ex)
            {
                Context.Logger.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// The removal is sent as incremental discovery data and written against the management
        /// group with Overwrite.
        /// </summary>
        private void RemoveRelationship(EnterpriseManagementRelationshipObject<EnterpriseManagementObject> relationship)
        {
            var incrementalDiscoveryData = new IncrementalDiscoveryData();
            incrementalDiscoveryData.Remove(relationship);
            incrementalDiscoveryData.Overwrite(Context.Emg);
        }

        /// <summary>
        /// Does nothing when the incident holds no relationship of this type, for example one not
        /// produced by QueryWorkItems.
        /// </summary>
        public void RemoveRelationship(Incident incident)
        {
            if (incident.RelationShip is EnterpriseManagementRelationshipObject<EnterpriseManagementObject>)
            {
                RemoveRelationship(incident.RelationShip as EnterpriseManagementRelationshipObject<EnterpriseManagementObject>);
            }
        }

        public UpdateableIncident GetUpdateableIncident(Guid id)
        {
            return new UpdateableIncident(id, Context);
        }

        public UpdateableIncident GetUpdateableIncident(string strId)
        {
            return new UpdateableIncident(strId, Context);
        }

        public CreateableIncident GetCreateableIncident()
        {
            return new CreateableIncident(Context);
        }

        /// <summary>
        /// Reading Context here creates the data context if it does not exist yet, so options can
        /// be set before Connect.
        /// </summary>
        public void SetLoggingOptions(LoggingLevels level, string strLogfileFolder)
        {
            Context.Logger.LoggingLevel = level;
            Context.Logger.LogfileFolder = strLogfileFolder;
        }

        /// <summary>
        /// The handlers are removed by building new delegates, which match the ones added in
        /// Connect because delegate equality compares target and method. Clearing both fields means
        /// any later use of this object starts with a fresh, unconnected DataContext.
        /// </summary>
        public void Dispose()
        {
            if (null == Context)
            {
                return;
            }

            Context.OnMPFilePathRequired -= new DataContext.MPFilePathRequired(Context_OnMPFilePathRequired);
            Context.OnMMEAPortalUrlRequired -= new DataContext.MMEAPortalUrlHandler(Context_OnMMEAPortalUrlRequired);
            Context.Dispose();

            m_DataContext = null;
            m_metaInfoProvider = null;
        }
    }
}
