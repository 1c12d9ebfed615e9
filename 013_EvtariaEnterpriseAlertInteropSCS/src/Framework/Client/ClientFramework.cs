/*
 * Wraps one lazily created DataContext and exposes connecting, querying incidents, creating or
 * updating incidents and logging setup on top of it. Connect subscribes the context's two callback
 * events to private handlers that forward to this class's own events. Callers therefore subscribe
 * to OnMPFilePathRequired and OnMMEAPortalUrlRequired before connecting, or the context gets null
 * back. QueryWorkItems fetches every relationship object in one call and turns each incident
 * target into a work item through an IncidentManagementController. It stores the relationship on
 * each Incident so RemoveRelationship can delete that link later. Dispose unhooks the handlers,
 * disposes the context and clears both cached fields.
 */
using System;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;


namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Client

{
    public class ClientFramework : ClientFrameworkBase, IDisposable
    {
        public delegate string MMEAPortalUrlHandler();
        public delegate string MPFilePathRequired(ManagementPackMeta mpMetaInfo);

        #region Members
            /// <summary>
            /// Created on first read of Context and set to null again in Dispose, so any access
            /// after Dispose builds a fresh, unconnected context.
            /// </summary>
            DataContext m_DataContext = null;
            protected DataContext Context
            {
                get
                {
                    if (m_DataContext == null)
                        m_DataContext = new DataContext();

                    return m_DataContext;
                }
            }

            /// <summary>
            /// Built on the same Context the first time it is read; Dispose clears it so a later
            /// read binds to whichever context exists then.
            /// </summary>
            MetaInfoProvider m_metaInfoProvider = null;
            public MetaInfoProvider MetaDataProvider
            {
                get
                {
                    if (m_metaInfoProvider == null)
                        m_metaInfoProvider = new MetaInfoProvider(Context);

                    return m_metaInfoProvider;
                }
            }
        #endregion

        /// <summary>
        /// These overrides fill ClientFrameworkBase's abstract hooks, so its public methods and
        /// IInteropFramework members reach the concrete methods below.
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
        
        #region Events and Handlers
            public event MMEAPortalUrlHandler OnMMEAPortalUrlRequired;
            public event MPFilePathRequired  OnMPFilePathRequired;
        #endregion  
    
        #region Public Methods

        /// <summary>
        /// The handlers are attached before Context.Connect so that callbacks raised while
        /// connecting already reach this object's events.
        /// </summary>
        public void Connect(ConnectionSettings settings)
        {
            Context.OnMPFilePathRequired += Context_OnMPFilePathRequired;
            Context.OnMMEAPortalUrlRequired += Context_OnMMEAPortalUrlRequired;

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

        #endregion

        #region Eventhandlers
        /// <summary>
        /// Passes the request to the caller's subscriber and returns null when nobody subscribed.
        /// </summary>
        private string Context_OnMPFilePathRequired(ManagementPackMeta mpMetaInfo)
        {
            if (OnMPFilePathRequired != null)
                return OnMPFilePathRequired(mpMetaInfo);
            
            return null;
        }

        private string Context_OnMMEAPortalUrlRequired()
        {
            if (OnMMEAPortalUrlRequired != null)
                return OnMMEAPortalUrlRequired();

            return null;
        }
        #endregion

        #region Query Work Items
       
        public QueryResult QueryWorkItems()
            {
                // Declared outside the try so the catch block can log the ID and name of the
                // incident that was being parsed; it stays null if the failure happens before any
                // incident is reached.
                EnterpriseManagementObject emo = null;
                try
                {
                    var qryResult = new QueryResult();

                    // The controller is registered on the result before any object is parsed with
                    // it.
                    var incidentController = new IncidentManagementController(Context);
                    qryResult.AddController(incidentController);

                    // get all relationship objects for the System Work Item Containment Class
                    // this will avoid roundtrips in getting one related object after another
                    var relationShipObjects =
                        Context.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>
                                (Context.Relationship_ObjectsToPull, DerivedClassTraversalDepth.OneLevel, ObjectQueryOptions.Default);

                    // relationshipObject = one direction of the relationship, i.e. one work item links to multiple other ones
                    foreach (var relationshipObject in relationShipObjects)
                    {
                        var target = relationshipObject.TargetObject;
                        // Only targets of the incident class become work items; a work item linked
                        // to three other items yields three relationship objects, and each target
                        // is checked separately.
                        if (target.IsInstanceOf(Context.ClassIncident))
                        {
                            // debugging only
                            emo = target;
                            
                            // Somtimes there are issues with the target.IsInstanceOf(Context.ClassIncident) query
                            // Exception that concerns me is "Object reference not set to an instance of an object."  caused by System.RuntimeMethodHandle.InvokeMethodFast
                            // therefore I added a loging contaiing the incident id bzw Name
                            // if it happens again, we need to find out why this should be impossible

                            Context.Logger.LogDebug($"Trying to parse incident with ID={emo.Id}, Name='{emo.Name}'...");

                            // Every HandleEmo result is added to the result, but only Incident
                            // instances get their relationship and object attached;
                            // RemoveRelationship depends on that.
                            var workItem = incidentController.HandleEmo(target);
                            qryResult.AddWorkItem(workItem);

                            if (workItem is Incident incident)
                            {
                                incident.RelationShip = relationshipObject;
                                incident.Emo = target;
                            }
                        }
                    }

                    return qryResult;
                }
                catch (Exception exc)
                {
                    // Without a parsed incident, for example when the relationship query itself
                    // fails, only the exception is logged.
                    if (emo !=null)
                        Context.Logger.LogError($"Error parsing incident with ID={emo.Id}, Name='{emo.Name}':");
                    
                    Context.Logger.HandleException(exc);
                    // After logging, the exception is raised again so the caller still sees the
                    // failure.
                    throw exc;
                }
            }

            /// <summary>
            /// Builds a discovery batch that holds just this one removal and commits it against the
            /// connected management group with Overwrite.
            /// </summary>
            private void RemoveRelationship(EnterpriseManagementRelationshipObject<EnterpriseManagementObject> relationship)
            {
                var delData = new IncrementalDiscoveryData();
                delData.Remove(relationship);
                delData.Overwrite(Context.Emg);

            }

            /// <summary>
            /// RelationShip is only set by QueryWorkItems; when it is null or of another type, the
            /// pattern match fails and nothing is removed.
            /// </summary>
            public void RemoveRelationship(Incident incident)
            {
                var relationship = incident.RelationShip;
                if (relationship is EnterpriseManagementRelationshipObject<EnterpriseManagementObject> relationShipObject)
                    RemoveRelationship(relationShipObject);
            }
        #endregion

        #region Incidents
            public UpdateableIncident GetUpdateableIncident(Guid id)
            {
                return new UpdateableIncident(id, Context);
            }

            /// <summary>
            /// Unlike the Guid overload, this constructor looks the incident up by its string ID at
            /// construction time.
            /// </summary>
            public UpdateableIncident GetUpdateableIncident(string strId)
            {
                return new UpdateableIncident(strId, Context);
            }

            public CreateableIncident GetCreateableIncident()
            {
                return new CreateableIncident(Context);
            }
        #endregion

        #region logging
            /// <summary>
            /// Writes straight to the context's logger; because Context is created on demand, this
            /// can be called before Connect.
            /// </summary>
            public void SetLoggingOptions(LoggingLevels level, string strLogfileFolder)
            {
                Context.Logger.LoggingLevel = level;
                Context.Logger.LogfileFolder = strLogfileFolder;
            }
        #endregion
        
        /// <summary>
        /// Unhooking first means the disposed context no longer holds references to this object's
        /// handlers.
        /// </summary>
        public void Dispose()
        {
            if (Context == null)
                return;
            
            Context.OnMPFilePathRequired -= Context_OnMPFilePathRequired;
            Context.OnMMEAPortalUrlRequired -= Context_OnMMEAPortalUrlRequired;
            Context.Dispose();

            m_DataContext = null;
            m_metaInfoProvider = null;
        }
    }   
}
