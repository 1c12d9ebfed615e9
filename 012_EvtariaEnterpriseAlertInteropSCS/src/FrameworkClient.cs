using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using System.Globalization;
using System.IO;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using System.Collections.Specialized;
using Microsoft.EnterpriseManagement.Packaging;
using System.Threading;
using System.Collections;
using System.ComponentModel;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
    public class FrameworkClient : IDisposable
    {
        #region Init and Member Variables

        private FrameworkRefs m_FrameworkRefs;
        private int m_nTimestampHourOffset = -1;
        private System.IO.StreamWriter m_logger;
        /// <summary>
        /// The GUID in the default file name gives each client instance its own log file.
        /// </summary>
        private string m_strLogFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\Evtaria.EnterpriseAlert.Library_{0}.txt", Guid.NewGuid());
        private bool m_bEnableLogging = true;
        public int m_nForwardTimeout = 3000;
        public int m_nTimeToSleep = 500;

        /// <summary>
        /// Specifies the server with which the Enterprise Alert connector library will communicate. 
        /// If not set, the local computer will be used.
        /// </summary>
        public string ServerName
        {
            get;
            set;
        }

        /// <summary>
        /// Needed to retrieve the correct display strings in the correct language.
        /// "ENU" for eng US, "CHS" for Simplified Chinese etc.;
        /// See https://msdn.microsoft.com/en-us/library/system.globalization.cultureinfo.contenttype.aspx
        /// </summary>
        public string ThreeLetterWindowsLanguageName
        {
            get;
            set;
        }

        /// <summary>
        /// Specified the offset in hour with which EnteredDate fields for ActionLogs should be set.
        /// -1 by default which means the SCSM server's timezone hour offset will be used.
        /// </summary>
        public int TimestampHourOffset
        {
            get { return m_nTimestampHourOffset; }
            set { m_nTimestampHourOffset = value; }
        }

        /// <summary>
        /// Pointers to management pack objects, objects types, procedures, workflows, etc.
        /// </summary>
        protected FrameworkRefs Refs
        {
            // FrameworkRefs is built on first use from ServerName and
            // ThreeLetterWindowsLanguageName. Changing either property afterwards has no effect on
            // the existing instance.
            get
            {
                if (m_FrameworkRefs == null)
                {
                    m_FrameworkRefs = new FrameworkRefs(ServerName, ThreeLetterWindowsLanguageName);
                }

                return m_FrameworkRefs;
            }
        }



        /// <summary>
        /// Provides a StreamWriter to log actions performed by this library. If logging is disabled a StreamWriter is provided which ignores
        /// written data.
        /// </summary>
        private StreamWriter Logger
        {
            get
            {
                if (m_logger == null)
                    InitLogFile();

                return m_logger;
            }
            set
            {
                m_logger = value;
            }
        }

        /// <summary>
        /// Path to the log file.
        /// Logs are stored to the user's documents folder as Evtaria.EnterpriseAlert.Library_{GUID}.txt by default.
        /// </summary>
        public string LogFilePath
        {
            get { return m_strLogFilePath; }
            set { m_strLogFilePath = value; }
        }

        /// <summary>
        /// Specifies whether logging is enabled or not.
        /// </summary>
        public bool EnableLogging
        {
            get { return m_bEnableLogging; }
            set { m_bEnableLogging = value; }
        }

        /// <summary>
        /// Maximum time in milliseconds to wait for a forwarded object to arrive.
        /// </summary>
        public int ForwardTimeout
        {
            get { return m_nForwardTimeout; }
        }

        /// <summary>
        /// Time in milliseconds to sleep between checks while waiting for a forwarded object to arrive.
        /// </summary>
        public int TimeToSleep
        {
            get { return m_nTimeToSleep; }
        }
   
        #endregion

        #region .Ctor

        public FrameworkClient()
        {
            EnableLogging = true;
        }

        public FrameworkClient(bool bEnableLogging)
        {
            EnableLogging = bEnableLogging;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Forwards an Enterprise Manager Object (EMO) which is a work item incident immediately to Enterprise Alert.
        /// An EA Connector must be created in SCSM for this method to work. Using the method CreateEnterpriseAlertConnector()
        /// or a new EA Connector can be created using the SCSM backgound tool Setup.EXE.
        /// </summary>
        /// <param name="objectToForward">Object which should be forwarded.</param>
        public void ForwardWorkItemToEA(Guid guidObjectToForward)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: ForwardWorkItemToEA) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("ID of object to forward: {0}", guidObjectToForward.ToString()));

                Logger.Write("Trying to find an Enterprise Alert Connector...");

                // Referring to Scenario 3 here: https://technet.microsoft.com/en-us/library/hh519614.aspx

                EnterpriseManagementObject emoConnector = null; 
                EnterpriseManagementObject emoObjectToForward = null;
                ManagementPackRelationship relationship_ObjectsToPull = null;

                IObjectReader<EnterpriseManagementObject> objectReader_EAConnector = Refs.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(Refs.ClassEAConnector, ObjectQueryOptions.Default);

                // Without a connector there is no source object for the ObjectsToPull
                // relationship, so nothing can be forwarded.
                if (objectReader_EAConnector == null || objectReader_EAConnector.Count == 0)
                {
                    Logger.WriteLine("Failed");
                    throw new Exception("No Enterprise Alert Connector was found. In SCSM at least one Enterprise Alert Connector must exist.");
                }

                // Only the first connector returned is used. Any further connectors are ignored.
                emoConnector = objectReader_EAConnector.ElementAt(0);  // A SCSM only has one Enterprise Alert Connector
                Logger.WriteLine("Success");
                Logger.Write("Trying to get object to forward...");
                emoObjectToForward = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToForward, ObjectQueryOptions.Default);
                Logger.WriteLine("Success");
                Logger.Write("Trying to get object/connector relationship...");
                relationship_ObjectsToPull = Refs.ManagementPackEvtariaLib.GetRelationship("ObjectsToPull");

                Logger.WriteLine("Success");
                Logger.Write("Trying to set to set forward timestamp...");

                // Set ForwardTimestamp prop
                DateTime dtTimestamp = DateTime.UtcNow;
                // This value is assigned but not saved here. It is persisted by the Overwrite
                // after the wait loop, together with ForwardToEnterpriseAlert = false. On the
                // disabled-connector return below it is never saved.
                emoObjectToForward[Refs.ClassEAIncidentExtension, "ForwardTimestamp"].Value = dtTimestamp;

                Logger.Write(string.Format("Successful set following timestamp: {0}", dtTimestamp.ToString())) ;

                // The connector is checked only after the object and relationship lookups have
                // run. A disabled connector therefore still needs an existing connector object, a
                // resolvable work item and the ObjectsToPull relationship.
                if(!((bool)emoConnector[Refs.ClassEAConnector, "Enabled"].Value)) // Enterprise Alert Connector disabled; exit method
                {
                    Logger.Write(string.Format("The EA Connector '{0}' is disabled. Object will not be forwarded.", emoConnector.Name));
                    Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                    return; 
                }

                Logger.Write("Trying to set the relationship...");

                // First off, create the relationship.
                CreatableEnterpriseManagementRelationshipObject emo = new CreatableEnterpriseManagementRelationshipObject(Refs.Emg, relationship_ObjectsToPull);
                emo.SetTarget(emoObjectToForward);
                emo.SetSource(emoConnector);

                // This is set before the relationship commit on purpose. If the incident update
                // caused by the relationship is processed first, it must already carry the
                // Enterprise Alert source, or it would be sent back as a service-desk change. The
                // value is only saved by the Overwrite further down.
                SetLastModifiedSource(emoObjectToForward); // updated last modified immediately in order that an incident update generated by SCSM Connector will be ignored

                emo.Commit();
                Logger.WriteLine("Success");

                // Now wait until relationship does not exist anymore (has been deleted by connector). This is a signal that the object was forwarded successfully.
                Logger.WriteLine("Monitoring the relationship for deletion by Enterprise Alert Connector:");

                bool bRelationshipDeleted = false;
                // ForwardTimeout reads m_nForwardTimeout, which defaults to 3000 ms. The public
                // field can change it.
                int nTimeout = ForwardTimeout; // wait max 3 seconds
                int nTime = 0;
                int nSleepMilliseconds = TimeToSleep;
                
                // The loop polls in steps of TimeToSleep until the ObjectsToPull relationship is
                // gone or ForwardTimeout ms have passed. With 3000 and 500 it makes at most six
                // checks. Reaching the timeout does not throw. The code then goes on and clears
                // ForwardToEnterpriseAlert anyway, so a caller cannot tell an arrival from a
                // timeout.
                while (!bRelationshipDeleted && nTime < nTimeout)
                {
                    Logger.Write(string.Format("{0} Checking...", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                    // The flag is assumed true and reset only if a matching relationship is still
                    // present. So an empty relationship list counts as arrival.
                    bRelationshipDeleted = true;

                    foreach (var relObj in Refs.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>(relationship_ObjectsToPull, DerivedClassTraversalDepth.Recursive, ObjectQueryOptions.Default))
                    {
                        // Only this object's entry is compared. Entries from other forwards
                        // running at the same time must be ignored, not treated as pending.
                        if (relObj.TargetObject.Id == guidObjectToForward)
                        {
                            Logger.WriteLine("Relationship still present; object did not arrive Enterprise Alert");
                            bRelationshipDeleted = false;
                            break;
                        }
                        // Otherwise continue; there could be more than one relationship entry if more than one caller forwards at the same time
                    }

                    if (bRelationshipDeleted == false)
                    {
                        System.Threading.Thread.Sleep(nSleepMilliseconds);
                        nTime += nSleepMilliseconds;
                    }
                    else
                        Logger.WriteLine("Success; Relationship not found, object arrived at Enterprise Alert");

                }

                Logger.WriteLine("Updating Work Item with ForwardToEnterpriseAlert=false...");
                emoObjectToForward = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToForward, ObjectQueryOptions.Default);
                emoObjectToForward[Refs.ClassEAIncidentExtension, "ForwardTimestamp"].Value = dtTimestamp;
                // This resets the flag set by FlagWorkItemToBeForwarded, so the periodic
                // synchronisation does not forward the item a second time.
                emoObjectToForward[Refs.ClassEAIncidentExtension, "ForwardToEnterpriseAlert"].Value = false;
                SetLastModifiedSource(emoObjectToForward);
                emoObjectToForward.Overwrite();

                Logger.WriteLine("Success.");
                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Flags the incident/object to be forwarded to Enterprise Alert with the next synchronisation of the 
        /// Enterprise Alert SCSM connector, which runs continuously between specified time intervals.
        /// </summary>
        /// <param name="objectToForward">SCSM object to forward.</param>
        public void FlagWorkItemToBeForwarded(Guid guidObjectToForward)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: FlagWorkItemToBeForwarded) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("ID of object to forward: {0}", guidObjectToForward.ToString()));

                EnterpriseManagementObject emo = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToForward, ObjectQueryOptions.Default);
                emo[Refs.ClassEAIncidentExtension, "ForwardToEnterpriseAlert"].Value = true;
                SetLastModifiedSource(emo);

                emo.Overwrite();

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Should be used by the EA connector library to acknowledge that an Enterprise Alert SCSM connector has successfully forwarded an incident to Enterprise Alert.
        /// </summary>
        /// <param name="arrayGuidsObjectToAcknowledge">Object which should be forwarded in the form of a GUID.</param>
        public Guid[] AcknowledgeWorkItems(Guid[] arrayGuidsObjectToAcknowledge)
        {
            List<Guid> listAcknowledgedWorkItems;
            IList<EnterpriseManagementRelationshipObject<EnterpriseManagementObject>> IrelObjects;
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: AcknowledgeWorkItem) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("Number of WorkItems to acknowledge: {0}", arrayGuidsObjectToAcknowledge.Count()));

                listAcknowledgedWorkItems = new List<Guid>();

                // Remove ObjectToPull relationships
                IrelObjects = Refs.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>(Refs.Relationship_ObjectsToPull, DerivedClassTraversalDepth.Recursive, ObjectQueryOptions.Default);

                foreach (Guid guidWorkItemToSetAsForwarded in arrayGuidsObjectToAcknowledge)
                {
                    foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> irelObject in IrelObjects)
                    {
                        EnterpriseManagementObject emoObject = irelObject.TargetObject;
                        // This runs for every relationship target visited, not only the matching
                        // one. It only changes the in-memory object, and it is saved just when
                        // that object matches and is overwritten below.
                        SetLastModifiedSource(emoObject);

                        // The relationship list is read once, before the loop. Each requested GUID
                        // is matched against that snapshot. A GUID with no pending relationship is
                        // left out of the returned array, so the result lists only the items
                        // actually acknowledged.
                        if (guidWorkItemToSetAsForwarded == emoObject.Id)
                        {
                            // The relationship is deleted before the flags are saved. Deleting it
                            // is the signal ForwardWorkItemToEA polls for, so waiting callers are
                            // released even if the later Overwrite fails.
                            IncrementalDiscoveryData delete = new IncrementalDiscoveryData();
                            delete.Remove(irelObject);
                            delete.Overwrite(Refs.Emg);

                            // Clean up: mark as forwarded and set workflow flags back to false
                            emoObject[Refs.ClassEAIncidentExtension, "ForwardedToEnterpriseAlert"].Value = true;
                            emoObject[Refs.ClassEAIncidentExtension, "EAWorkflowAnalystAssignment"].Value = false;
                            emoObject[Refs.ClassEAIncidentExtension, "EAWorkflowNotifyAffectedUser"].Value = false;
                            emoObject[Refs.ClassEAIncidentExtension, "EAWorkflowNotifyAssignedAnalyst"].Value = false;
                            emoObject[Refs.ClassEAIncidentExtension, "EAWorkflowSimplyForward"].Value = false;
                            emoObject.Overwrite();

                            listAcknowledgedWorkItems.Add(guidWorkItemToSetAsForwarded);

                            // A work item is acknowledged at most once per call, even if it has
                            // several relationship entries. A duplicate GUID in the input searches
                            // again and is added again for each remaining entry.
                            break;
                        }
                    }
                }

                // The parameter is reused to carry the result. The caller's own array is not
                // changed.
                arrayGuidsObjectToAcknowledge = listAcknowledgedWorkItems.ToArray();
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }

            return arrayGuidsObjectToAcknowledge;
        }

        /// <summary>
        /// Adds an analyst comment to a work item.
        /// </summary>
        /// <param name="emoObjectToComment">The SCSM work item the analyst comment should be added to.</param>
        /// <param name="strComment">Comment text as entered by the analyst.</param>
        /// <param name="strEnteredBy">EnteredBy name.</param>
        /// <param name="bIsPrivate">Comment private flag.</param>
        public void AnnotateWorkItemByAnalystComment(EnterpriseManagementObject emoObjectToComment, string strComment, string strEnteredBy, bool bIsPrivate)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: AddAnalystCommentToWorkItem) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("ID of object to forward: {0}", emoObjectToComment.Id.ToString()));

                // Create new analyst comment
                CreatableEnterpriseManagementObject emoAnalystComment = new CreatableEnterpriseManagementObject(Refs.Emg, Refs.ClassAnalystComment);
                Guid guidComment = Guid.NewGuid();

                emoAnalystComment[Refs.ClassAnalystComment, "DisplayName"].Value = guidComment.ToString();
                emoAnalystComment[Refs.ClassAnalystComment, "Comment"].Value = strComment;
                emoAnalystComment[Refs.ClassAnalystComment, "EnteredBy"].Value = strEnteredBy;
                // TimestampHourOffset is added to local time. With the default -1, a local time of
                // 14:00 is stored as 13:00; with 0 it is stored unchanged. The property's own
                // summary describes -1 differently, but the code always adds the value.
                emoAnalystComment[Refs.ClassAnalystComment, "EnteredDate"].Value = DateTime.Now.AddHours(TimestampHourOffset);
                emoAnalystComment[Refs.ClassAnalystComment, "Id"].Value = guidComment.ToString();
                emoAnalystComment[Refs.ClassAnalystComment, "IsPrivate"].Value = bIsPrivate;

                SetLastModifiedSource(emoObjectToComment);

                // Create Relationship between new analyst comment and existing object
                CreatableEnterpriseManagementRelationshipObject emoRel = new CreatableEnterpriseManagementRelationshipObject(Refs.Emg, Refs.Relationship_AnalystComment);
                emoRel.SetSource(emoObjectToComment);
                emoRel.SetTarget(emoAnalystComment);

                // Write first the new object then the relationship
                IncrementalDiscoveryData idd = new IncrementalDiscoveryData();
                idd.Add(emoAnalystComment);
                idd.Add(emoRel);

                // The comment and its relationship are sent in one discovery batch. The
                // relationship refers to the comment, which does not exist yet, so both must be in
                // the same commit.
                idd.Commit(Refs.Emg); // Must be commit it as it doesn't work with .Overwrite()

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Adds a comment to the change log of a SCSM work item like an incident, change request etc.
        /// </summary>
        /// <param name="objectToAnnotate">The SCSM work item the annotations will be added to.</param>
        /// <param name="ano">The annotation that should be added to the work item.</param>
        public void AnnotateWorkItemViaActionLog(Guid guidObjectToAnnotate, Annotation ano)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: AddAnnotationToWorkItem) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("ID of object to forward: {0}", guidObjectToAnnotate.ToString()));

                EnterpriseManagementObject emoObjectToAnnotate = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToAnnotate, ObjectQueryOptions.Default);

                AnnotateWorkItemByActionLog(emoObjectToAnnotate, ano);

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// This creates one ActionLog entry linked to the given work item. The ActionType
        /// enumeration is looked up by ano.GetTypeName() in the work item management pack. An empty
        /// or null Title falls back to a fixed text.
        /// </summary>
        public void AnnotateWorkItemByActionLog(EnterpriseManagementObject emoObjectToAnnotate, Annotation ano)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: AddActionLogEntryToWorkItem) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                Logger.WriteLine(string.Format("ID of object to forward: {0}", emoObjectToAnnotate.Id.ToString()));

                // Create new ActionLog
                CreatableEnterpriseManagementObject emoActonLog = new CreatableEnterpriseManagementObject(Refs.Emg, Refs.ClassActionLog);
                Guid guidActionLog = Guid.NewGuid();

                // Get Action Log type
                ManagementPackEnumeration managementPackEnumeration_ActonLogType =
                    Refs.Emg.EntityTypes.GetEnumeration(ano.GetTypeName(), Refs.ManagementPackWorkItem);

                string strTitle = "Update from Enterprise Alert";
               
                if (!string.IsNullOrEmpty(ano.Title))
                {
                    strTitle = ano.Title;
                }
             
                emoActonLog[Refs.ClassActionLog, "DisplayName"].Value = guidActionLog.ToString();
                emoActonLog[Refs.ClassActionLog, "Title"].Value = strTitle;
                emoActonLog[Refs.ClassActionLog, "Description"].Value = ano.Text;
                emoActonLog[Refs.ClassActionLog, "ActionType"].Value = managementPackEnumeration_ActonLogType;
                emoActonLog[Refs.ClassActionLog, "EnteredBy"].Value = ano.EnteredBy;
                emoActonLog[Refs.ClassActionLog, "EnteredDate"].Value = DateTime.Now.AddHours(TimestampHourOffset);
                emoActonLog[Refs.ClassActionLog, "Id"].Value = guidActionLog.ToString();
                
                SetLastModifiedSource(emoObjectToAnnotate);

                // Create Relationship between new action log and existing object
                CreatableEnterpriseManagementRelationshipObject emoRel = new CreatableEnterpriseManagementRelationshipObject(Refs.Emg, Refs.Relationship_ActionLog);
                emoRel.SetSource(emoObjectToAnnotate);
                emoRel.SetTarget(emoActonLog);

                Microsoft.EnterpriseManagement.ConnectorFramework.IncrementalDiscoveryData idd = new Microsoft.EnterpriseManagement.ConnectorFramework.IncrementalDiscoveryData();
                idd.Add(emoActonLog);
                idd.Add(emoRel);

                // The new log object and its relationship are committed together, for the same
                // reason as the analyst comment above.
                idd.Commit(Refs.Emg); // Must be commit it as .Overwrite() doesn't work

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Determines whether an SCSM work item was reactivated after it was resolved. This methods serves as a workaround as
        /// SCSM allows to reopen resolved work items which is not allowed in Enterprise Alert.
        /// </summary>
        /// <param name="emoWorkItem">EMO for the work item to check for reactiveafter resolution.</param>
        /// <returns></returns>
        public bool WasWorkItemReactivated(Guid guidEmo)
        {
            EnterpriseManagementObject emoWorkItem;

            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: WasWorkItemReactivated) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                emoWorkItem = GetEmo(guidEmo);
                bool bReactivatedAfterResolution = false;
                List<DateTime> datetimeResolutions = new List<DateTime>();
                List<DateTime> datetimeReactivations = new List<DateTime>();

                // Only ActionLog entries reachable through the incident projection are read. Other
                // log relationships are not considered.
                foreach (IComposableProjection icp in GetIncidentObjectProjection(emoWorkItem)[Refs.Relationship_ActionLog.Target])
                {
                    EnterpriseManagementObject emoAction = icp.Object;

                    // Single throws if an action-log object has no EnteredDate or ActionType
                    // value, or has more than one.
                    DateTime datetimeEntered = (DateTime)emoAction.Values.Single(p => p.Type.Name.Equals("EnteredDate")).Value;
                    ManagementPackEnumeration epActionType = (ManagementPackEnumeration)emoAction.Values.Single(p => p.Type.Name.Equals("ActionType")).Value;

                    if (epActionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordReopened"))
                        datetimeReactivations.Add(datetimeEntered);
                    else if (epActionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordResolved"))
                        datetimeResolutions.Add(datetimeEntered);
                }

                // The latest reopen is compared with the latest resolution. With a resolution at
                // 10:00 and a reopen at 11:00 the result is true. If either list is empty the
                // result is false.
                if (datetimeReactivations.Count > 0 && datetimeResolutions.Count > 0)
                {
                    datetimeResolutions.Sort();
                    datetimeReactivations.Sort();

                    var dateLastResolution = datetimeResolutions[datetimeResolutions.Count - 1];

                    // Equal timestamps do not count as a reactivation.
                    if (DateTime.Compare(datetimeReactivations[datetimeReactivations.Count - 1], dateLastResolution) > 0)
                        bReactivatedAfterResolution = true;
                }

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                return bReactivatedAfterResolution;
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Provides all incidents that are flagged to be forwarded to Enterprise Alert.
        /// </summary>
        /// <returns></returns>
        public Emo[] GetIncidentsToForwardToEA()
        {
            try
            {   
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: GetIncidentsToForwardToEA) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                List<Emo> listEmo = new List<Emo>();

                foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> relObject in
                    Refs.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>(Refs.Relationship_ObjectsToPull, DerivedClassTraversalDepth.Recursive, ObjectQueryOptions.Default))
                {
                    EnterpriseManagementObject emoObject = relObject.TargetObject;
                    if (emoObject.IsInstanceOf(Refs.ClassIncident))
                        listEmo.Add(new Emo(emoObject));
                }

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                return listEmo.ToArray();
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Provides all additional object projection properties of an incident emo besides the ones of the IR incident extension class,
        /// for example RelatesToWorkItemDropDown, RelatesToWorkItemIncident.
        /// A ScomRelationshipPair will have following syntax: targetclass<->property ID.
        /// </summary>
        /// <param name="guidEmoSCIncident"></param>
        /// <returns></returns>
        public IncidentProjectionProperty[] GetAdditionalIncidentProperties(Guid guidEmoIncident)
        {
            List<IncidentProjectionProperty> properties = new List<IncidentProjectionProperty>();

            EnterpriseManagementObject emoForPropertyLookup = GetEmo(guidEmoIncident);

            // Put all values of object projection into array
            foreach (var relPairEmoProperty in GetIncidentObjectProjection(emoForPropertyLookup))
            {
                IComposableProjection emoProperty = relPairEmoProperty.Value;
                // A role with MaxCardinality above 1 is marked multi-valued. All entries created
                // for this role, including the service and owner entries, share that flag.
                bool bMultipleValuesPossible = (emoProperty.ObjectRole.MaxCardinality > 1) ? true : false; // Is property a multi valued property?
                EnterpriseManagementObject emoPropertyObject = emoProperty.Object;

                IncidentProjectionProperty incidentProperty = new IncidentProjectionProperty();
                incidentProperty.Property = new Emo(emoPropertyObject);
                incidentProperty.MultipleValuesPossible = bMultipleValuesPossible;

                // This test uses a prefix, so any class whose full name starts with this text is
                // treated as a user.
                if (emoPropertyObject.FullName.StartsWith("System.Domain.User"))
                {
                    incidentProperty.IncidentPropertyType = IncidentProjectionProperty.IncidentPropertyTypes.User;
                    incidentProperty.Name = relPairEmoProperty.Key.ParentElement.Name;
                }
                else if (relPairEmoProperty.Key.ParentElement.Name.Equals("System.WorkItemAboutConfigItem"))
                {
                    incidentProperty.IncidentPropertyType = IncidentProjectionProperty.IncidentPropertyTypes.Default;
                    incidentProperty.Name = relPairEmoProperty.Key.ParentElement.Name;

                    // Is it a service object?
                    if (emoPropertyObject.IsInstanceOf(Refs.ClassService))
                    {
                        IncidentProjectionProperty incidentProperty2 = new IncidentProjectionProperty();
                        incidentProperty2.Property = new Emo(emoPropertyObject);
                        incidentProperty2.MultipleValuesPossible = bMultipleValuesPossible;
                        incidentProperty2.IncidentPropertyType = IncidentProjectionProperty.IncidentPropertyTypes.AffectedService;
                        properties.Add(incidentProperty2);

                        // Get Service Owner for each affected service; add them separately to the list
                        foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> rel in
                            Refs.Emg.EntityObjects.GetRelationshipObjects<EnterpriseManagementObject>(Refs.Relationship_ServiceOwner, DerivedClassTraversalDepth.Recursive, ObjectQueryOptions.Default))
                        {
                            // Does the current service's ID match?
                            if (rel.SourceObject.Id == emoPropertyObject.Id)
                            {
                                EnterpriseManagementObject emoServiceOwner = rel.TargetObject;

                                IncidentProjectionProperty incidentProperty3 = new IncidentProjectionProperty();
                                incidentProperty3.Property = new Emo(emoServiceOwner);
                                incidentProperty3.IncidentPropertyType = IncidentProjectionProperty.IncidentPropertyTypes.AffectedServiceOwner;
                                incidentProperty3.MultipleValuesPossible = bMultipleValuesPossible;
                                properties.Add(incidentProperty3);
                            }
                        }
                    }

                }
                else
                {
                    incidentProperty.IncidentPropertyType = IncidentProjectionProperty.IncidentPropertyTypes.Default;
                    incidentProperty.Name = relPairEmoProperty.Key.ParentElement.Name;
                }

                properties.Add(incidentProperty);
            }

            return properties.ToArray();
        }

        
        /// <summary>
        /// Returns the property of the incident extension class for a given EMO.
        /// </summary>
        /// <param name="emo">The emo in question.</param>
        /// <param name="strName">The incident extension property in question.</param>
        /// <returns></returns>
        public object GetIncidentProperty(EnterpriseManagementObject emo, string strName)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: GetIncidentProperty) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                EnterpriseManagementSimpleObject esobjValue = emo[Refs.ClassEAIncidentExtension, strName];

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                return esobjValue.Value;
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }

        }

        /// <summary>
        /// Updates the desired incident's status. Provide all arguments needed for proper AR behaviour however. E.g. when resolving an incident, provide strResolutionDescription 
        /// and strResolutionClassification as these properties are mandatory when resolving an incident for example.
        /// </summary>
        /// <param name="objectToUpdate">EMO that should get updated.</param>
        /// <param name="strNewStatus">GUID of enumeration which stands for status; status enum can be found in ManagementPack FrameworkRefs:ManagementPackIncident.</param>
        /// <param name="ano">Annotation should be an RecordAssignedByAnalyst, RecordResolved, RecordReopened, RecordOpened enum.</param>
        /// <param name="strUserName">Username that the incident should get assigned to.</param>
        /// <param name="strResolutionDescription">Comment in case resolution was desired.</param>
        /// <param name="strResolutionClassificationGUID">GUID as ManagementPackEnumerationProperty for incident resolution classification has to be provided to enumerate incident categories like for example IncidentClassificationEnum.AccessDenied.</param>
        /// <returns></returns>
        public void UpdateIncidentStatus(Guid guidObjectToUpdate, string strNewStatus, string strUserName, string strResolutionDescription, string strResolutionClassificationGUID, Annotation ano, IncidentStatusUpdateType updateType)
        {
            try
            {
                // ano and strNewStatus are both required. Because of this check, the later
                // IsNullOrEmpty test on strNewStatus is always true.
                if (ano == null || string.IsNullOrEmpty(strNewStatus))
                    throw new ArgumentException("strNewStatusType and Annotation must be set, not null and not empty.");

                Logger.WriteLine(string.Format("\r\n*** {0} (Method: UpdateIncident) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                EnterpriseManagementObject emoIncident = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToUpdate, ObjectQueryOptions.Default);

                // Step 1: set Status
                if (!string.IsNullOrEmpty(strNewStatus))
                {
                    // Get desired status enum and test whether it exists
                    Guid guidDesiredStatus = new Guid(strNewStatus);
                    ManagementPackEnumeration mpStatusDesired = null;

                    // The candidates are the children of this parent enumeration, at any depth.
                    // strNewStatus must equal one of their Ids, or the status is left unchanged
                    // and only a log line is written.
                    foreach (ManagementPackEnumeration mpStatusAvailable in Refs.Emg.EntityTypes.GetChildEnumerations(new Guid("89B34802-671E-E422-5E38-7DAE9A413EF8"), Microsoft.EnterpriseManagement.Common.TraversalDepth.Recursive))
                    {
                        if (mpStatusAvailable.Id.Equals(guidDesiredStatus))
                        { mpStatusDesired = mpStatusAvailable; break; }
                    }

                    if (mpStatusDesired == null)
                        Logger.WriteLine(string.Format("Following desired new incident status could not be converted to a known type in SCSM: {0}", strNewStatus));
                    else
                    {
                        // The current Status value is compared by its text with the enumeration's
                        // Name. An incident already in the requested status is not written again,
                        // so no extra change is produced.
                        if (!emoIncident.Values.Single(p => p.Type.Name.Equals("Status")).Value.ToString().Equals(mpStatusDesired.Name)) // Only change if the status differs
                        {
                            emoIncident[Refs.ClassIncident, "Status"].Value = mpStatusDesired;
                            SetLastModifiedSource(emoIncident);
                            emoIncident.Overwrite();
                        }

                        // The annotation type is forced to RecordResolved whenever Resolved is
                        // requested, even if the status was already Resolved. An Acknowledgement
                        // with a known user overrides it below with RecordAssigned.
                        if (mpStatusDesired.Name == "IncidentStatusEnum.Resolved")
                            ano.AnnotationType = Annotation.AnnotationTypes.RecordResolved;

                    }
                }

                // Step 2: Link user
                string strAssignedOrResolvedByAnalystDisplayName = null;

                if (!string.IsNullOrEmpty(strUserName))
                {
                    EnterpriseManagementObject emoUser = GetDomainUserByUserName(strUserName);

                    if (emoUser != null)
                    {
                        strAssignedOrResolvedByAnalystDisplayName = emoUser.DisplayName;

                        // Determine relationship type
                        ManagementPackRelationship relAnalystToIncident = null;

                        // An Unknown update type records the user only as the annotation's
                        // EnteredBy and creates no relationship.
                        if (updateType == IncidentStatusUpdateType.Acknowledgement)
                        {
                            relAnalystToIncident = Refs.Relationship_AssignedToUser;
                            ano.AnnotationType = Annotation.AnnotationTypes.RecordAssigned;
                        }
                        else if (updateType == IncidentStatusUpdateType.Resolution)
                            relAnalystToIncident = Refs.Relationship_ResolvedByUser;

                        // Create relationship
                        if (relAnalystToIncident != null)
                        {
                            CreatableEnterpriseManagementRelationshipObject emoAssignedToUser = new CreatableEnterpriseManagementRelationshipObject(Refs.Emg, relAnalystToIncident);
                            emoAssignedToUser.SetSource(emoIncident);
                            emoAssignedToUser.SetTarget(emoUser);
                            // This relationship is committed on its own. Failures in later steps
                            // do not undo it, or the status change before it.
                            emoAssignedToUser.Commit();
                        }
                    }
                }

                // Step 3: merge resolution properties if necessary
                if (!string.IsNullOrEmpty(strResolutionDescription))
                {
                    // When a description is given, strResolutionClassificationGUID must be a valid
                    // GUID, or a FormatException is thrown after the status has already been
                    // saved.
                    Guid guidResolutionClassification = new Guid(strResolutionClassificationGUID);

                    emoIncident[Refs.ClassIncident, "ResolutionDescription"].Value = strResolutionDescription;

                    // Loop to determine if strResolutionCategory GUID is part of IncidentClassificationEnum and set it
                    ManagementPackEnumerationCriteria mpStatusDesired = new ManagementPackEnumerationCriteria("Parent = '72674491-02CB-1D90-A48F-1B269EB83602'");

                    // Only direct children of this parent enumeration are accepted. An Id not
                    // found among them leaves ResolutionCategory unchanged, while the description
                    // is still saved.
                    foreach (ManagementPackEnumeration mpResolutionClassificationAvailable in Refs.Emg.EntityTypes.GetEnumerations(mpStatusDesired))
                    {
                        if (mpResolutionClassificationAvailable.Id.Equals(guidResolutionClassification))
                        {
                            emoIncident[Refs.ClassIncident, "ResolutionCategory"].Value = mpResolutionClassificationAvailable;
                            break;
                        }
                    }
                
                    // LastModifiedSource is set only when the status changed above. In that case
                    // the value is already set on this same object.
                    emoIncident.Overwrite();
                }


                if (!string.IsNullOrEmpty(strAssignedOrResolvedByAnalystDisplayName)) // If it was none of the above, EnteredBy will be empty
                {
                    ano.EnteredBy = strAssignedOrResolvedByAnalystDisplayName;
                    // The prefix is added only when a user was resolved. Calling this twice with
                    // the same Annotation object prefixes the text twice.
                    ano.Text = string.Format("Enterprise Alert: {0}", ano.Text);
                }

                AnnotateWorkItemByActionLog(emoIncident, ano);

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Updates the properties of the incident extension class.
        /// Using this method normal SCSM incident management behaviour is not triggered i.e. there will not be any
        /// notifications generated, no action log entries created etc.
        /// </summary>
        /// <param name="objectToUpdate">The object that should get updated.</param>
        /// <param name="properties">Properties that should be synchronised to SCSM.</param>
        public void UpdateIncident(Guid guidObjectToUpdate, Dictionary<string, object> properties)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: UpdateIncident) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                EnterpriseManagementObject objectToUpdate = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidObjectToUpdate, ObjectQueryOptions.Default);

                // Every key must be a property of the incident extension class. An unknown name
                // throws before anything is saved, so either all values are written or none.
                foreach (string strPropertyName in properties.Keys)
                {
                    objectToUpdate[Refs.ClassEAIncidentExtension, strPropertyName].Value = properties[strPropertyName];
                }

                SetLastModifiedSource(objectToUpdate);
                objectToUpdate.Overwrite();

                Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// UpdateIncident(objectToUpdate, nvp) but instead of a Dictionary strings are used for property names and values.
        /// </summary>
        /// <param name="objectToUpdate"></param>
        /// <param name="properties"></param>
        public void UpdateIncident(Guid guidObjectToUpdate, NameValueCollection properties) 
        {
            Dictionary<string, object> dictProperties = new Dictionary<string, object>();

            // A key that appears more than once in the collection yields its values joined by
            // commas, as a single entry.
            foreach (string strProp in properties.AllKeys)
            {
                dictProperties.Add(strProp, properties[strProp]);
            }

            UpdateIncident(guidObjectToUpdate, dictProperties);
        }

        public void AddAnalystCommentToIncident(string strIncidentId, string strComment, string strUsername, bool bIsPrivate)
        {
            // The ID is upper-cased before lookup, so "ir12" and "12" both resolve to "IR12".
            strIncidentId = strIncidentId.ToUpper();

            int nTmp = -1;

            // A purely numeric ID gets the IR prefix. Int32 parsing also accepts a leading sign or
            // surrounding spaces, so " 12" becomes "IR12".
            if (Int32.TryParse(strIncidentId, out nTmp)) // Incident id without prefix has been inserted; construct the full version.
            {
                strIncidentId = string.Format("IR{0}", nTmp);
            }

            EnterpriseManagementObject emoIncident = GetIncidentByID(strIncidentId);
            
            if (emoIncident == null)
                throw new Exception(string.Format("An incident with ID '{0}' was not found.", strIncidentId));

            // Retrieve analyst's display name, set to username regardless in case lookup fails
            string strAnalystDisplayName = strUsername;

            EnterpriseManagementObject emoCurrentAnalyst = GetDomainUserByUserName(strUsername);

            if (emoCurrentAnalyst != null)
                strAnalystDisplayName = emoCurrentAnalyst.DisplayName;

            EnterpriseManagementObjectProjection emop = GetIncidentObjectProjection(emoIncident);

            // Validate that the analyst is assigned to this incident
            if (emop[Refs.Relationship_AssignedToUser.Target].Count == 1)
            {
                string strUsernameFromIncident = emop[Refs.Relationship_AssignedToUser.Target].First().Object.Values.Single(p => p.Type.Name.Equals("UserName")).Value.ToString();

                // The comparison is ordinal and case-sensitive against the stored UserName.
                if (strUsernameFromIncident != strUsername)
                    throw new Exception(string.Format("The user with the following username is not assigned as analyst to the incident {0}: {1}", strIncidentId, strUsername));
            }

            AnnotateWorkItemByAnalystComment(emoIncident, strComment, strAnalystDisplayName, bIsPrivate);
        }
        

        public void CreateIncident(string strTitle, string strDescription, string strIncidentTemplateGUID, string strCreatedBy)
        {
            // Both messages append the empty value, so they add no detail beyond the text itself.
            if (string.IsNullOrEmpty(strIncidentTemplateGUID))
            {
                Logger.WriteLine("Incident cannot be created. Incident Template GUID is empty: " + strIncidentTemplateGUID);
                throw new Exception("Incident creation failed as the desired incident template's GUID is empty: " + strIncidentTemplateGUID);
            }

            Guid desiredIncidentTemplate = new Guid(strIncidentTemplateGUID);

            foreach (ManagementPackObjectTemplate template in Refs.ManagementPackIncidentManagementConfiguration.GetObjectTemplates())
            {
                // A GUID that matches no template makes the method return silently, without
                // creating anything.
                if (template.Id.Equals(desiredIncidentTemplate))
                {
                    ManagementPackEnumeration incidentSource = Refs.Emg.EntityTypes.GetEnumeration("IncidentSourceEnum.EnterpriseAlert", Refs.ManagementPackEvtariaLib);
                    ManagementPackEnumeration incidentStatus = Refs.Emg.EntityTypes.GetEnumeration("IncidentStatusEnum.Active", Refs.ManagementPackIncident);
                    EnterpriseManagementObjectProjection emop = new EnterpriseManagementObjectProjection(Refs.Emg, template);

                    // The ID is built from the new projection object's Name, with the IR prefix.
                    // The Title is appended to it to form DisplayName, e.g. "IR123 - Printer
                    // down".
                    string strIncidentID = string.Format("IR{0}", emop.Object.Name); // We generate the ID as it seems to be written onto object creation, but does not reflect in the IncidentID property; thus, we generate it here manually
                    
                    emop.Object[Refs.ClassIncident, "Title"].Value = strTitle;
                    emop.Object[Refs.ClassIncident, "Description"].Value = strDescription;
                    emop.Object[Refs.ClassIncident, "Source"].Value = incidentSource;
                    emop.Object[Refs.ClassIncident, "Id"].Value = strIncidentID;
                    emop.Object[Refs.ClassIncident, "Status"].Value = incidentStatus;
                    emop.Object[Refs.ClassIncident, "DisplayName"].Value = string.Format("{0} - {1}", strIncidentID, strTitle);
                    SetLastModifiedSource(emop.Object);
                    // The incident must exist before the affected-user relationship and the action
                    // log below can refer to it.
                    emop.Overwrite();

                    // EnteredBy stays unset unless strCreatedBy resolves to a domain user.
                    Annotation ano = new Annotation(strTitle, "Record Opened");
                    ano.AnnotationType = Annotation.AnnotationTypes.RecordOpened;
                    
                    // Create relationship between incident and affected user
                    if (!string.IsNullOrEmpty(strCreatedBy))
                    {
                        EnterpriseManagementObject emoAffectedUser = GetDomainUserByUserName(strCreatedBy);

                        if (emoAffectedUser != null)
                        {
                            string strAffectedUserDisplayName = emoAffectedUser.DisplayName;
                            ano.EnteredBy = strAffectedUserDisplayName;

                            CreatableEnterpriseManagementRelationshipObject emoAffectedUserRel = new CreatableEnterpriseManagementRelationshipObject(Refs.Emg, Refs.Relationship_AffectedUser);
                            emoAffectedUserRel.SetSource(emop.Object);
                            emoAffectedUserRel.SetTarget(emoAffectedUser);
                            emoAffectedUserRel.Commit();
                        }
                    }
                    
                    AnnotateWorkItemByActionLog(emop.Object, ano);
                }
            }
        }

        /// <summary>
        /// Provides an SCOM/SCSM EMO (enterprise manage object) given the GUID or the object ID. If no object with the given GUID exists, null is returned.
        /// </summary>
        /// <param name="guid">GUID of the SCSM object in question in string format</param>
        /// <returns></returns>
        public EnterpriseManagementObject GetEmo(Guid guid)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: GetIncidentProperty) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                return Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guid, ObjectQueryOptions.Default);
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Works the same as GetEmo but provides the object name. Thus, if an object with the GUID provided does not exist
        /// or the GUID does not refer to an SCOM/SCSM object in general an empty string is returned.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetEmoName(Guid guid)
        {
            try
            {
                Logger.WriteLine(string.Format("\r\n*** {0} (Method: GetIncidentProperty) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));

                string strOut = "";
                // A GUID with no object gives an empty string and does not throw.
                EnterpriseManagementObject emoOut = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guid, ObjectQueryOptions.Default);

                if (emoOut != null)
                    strOut = emoOut.Name;

                return strOut;
            }
            catch (Exception exc)
            {
                HandleException(exc);
                throw exc;
            }
        }

        /// <summary>
        /// Retrieves a dictionary of all the available SCSM templates and their GUIDs.
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<Guid, string>[] GetAllIncidentTemplateDisplayNames()
        {
            List<KeyValuePair<Guid, string>> listEntries = new List<KeyValuePair<Guid, string>>();

            foreach (ManagementPackObjectTemplate template in Refs.ManagementPackIncidentManagementConfiguration.GetObjectTemplates())
            {
                KeyValuePair<Guid, string> keyvaluepairEntry = new KeyValuePair<Guid, string>(template.Id, template.DisplayName);
                listEntries.Add(keyvaluepairEntry);
            }

            return listEntries.ToArray();
        }

        /// <summary>
        /// Determines the display strings of the SCSM Incident Statuses e.g. to then show a drop down selection to the user
        /// and/or to then retrieve ManagementPackEnumeration objects by the GUIDs returned by the method.
        /// </summary>
        /// <returns></returns>
        public KeyValuePair<Guid, string>[] GetAllIncidentStatusDisplayNames()
        {
            List<KeyValuePair<Guid, string>> listEntries = new List<KeyValuePair<Guid, string>>();

            // Both Id and display name are returned. Callers pass the Id back as strNewStatus to
            // UpdateIncidentStatus.
            foreach (ManagementPackEnumeration me in Refs.Emg.EntityTypes.GetChildEnumerations(new Guid("89B34802-671E-E422-5E38-7DAE9A413EF8"), Microsoft.EnterpriseManagement.Common.TraversalDepth.Recursive))
            {
                KeyValuePair<Guid, string> keyvaluepairEntry = new KeyValuePair<Guid, string>(me.Id, me.DisplayName);
                listEntries.Add(keyvaluepairEntry);
            }

            return listEntries.ToArray();
        }


        #endregion

        #region Private Methods

        private void InitLogFile()
        {
            // With logging disabled, the writer goes to a memory stream. Log calls still work, but
            // the text is kept in memory until Dispose.
            if (EnableLogging)
            {
                // The file is created and closed first, then opened for appending. AppendText
                // keeps earlier contents of an existing path.
                if (!File.Exists(LogFilePath))
                {
                    FileStream fs = File.Create(LogFilePath);
                    fs.Close();
                    fs.Dispose();
                }

                m_logger = File.AppendText(LogFilePath);
            }
            else
                m_logger = new System.IO.StreamWriter(new MemoryStream()); // "Empty" StreamWriter that doesn't do anything
        }

        /// <summary>
        /// If an exception occurs it's always logged to the logfile and written to the Windows event log. 
        /// It's then up to the calling method to deal with it further. (E.g. for a PowerShell script the exception 
        /// is simply re-thrown and not handled by the PS script)
        /// </summary>
        /// <param name="ex"></param>
        private void HandleException(Exception ex)
        {
            string strExceptionInfo = ex.GetType().ToString() + ex.Message + ex.StackTrace;

            // Reading Logger creates the log file if needed, so this check is never false. File
            // errors would throw here, outside the try block.
            if (Logger != null)
            {
                try
                {
                    Logger.WriteLine("\r\n" + strExceptionInfo + "\r\n");
                    Logger.WriteLine(string.Format("*** {0} (Execution finished) ***", DateTime.UtcNow.ToString("HH:mm:ss:fff")));
                }
                catch { }
            }

            try
            {
                // Written under the "Application" event source. A failure is swallowed by the
                // empty catch below, and the log file then stays the only record.
                System.Diagnostics.EventLog elWinEvtLog = new System.Diagnostics.EventLog("Application");
                elWinEvtLog.Source = "Application";
                elWinEvtLog.WriteEntry(strExceptionInfo, System.Diagnostics.EventLogEntryType.Error, 8710);
            }
            catch { }
        }

        /// <summary>
        /// Sets the last modified source to Enterprise Alert so the SCSM Connector knows this object was updated by Enterprise Alert.
        /// </summary>
        /// <param name="emoIncident"></param>
        private void SetLastModifiedSource(EnterpriseManagementObject emoIncident)
        {
            // Every write path calls this before saving. The connector on the service-desk side
            // reads LastModifiedSource to tell its own updates apart from updates made through
            // this library. Removing a call lets that connector treat the change as a fresh
            // service-desk update.
            ManagementPackEnumeration enumSCSM = Refs.Emg.EntityTypes.GetEnumeration("IncidentSourceEnum.EnterpriseAlert", Refs.ManagementPackEvtariaLib);
            emoIncident[Refs.ClassIncident, "LastModifiedSource"].Value = enumSCSM; // We don't need last modified source property for ConfigItems
        }

        /// <summary>
        /// Converts a given SCSM incident (work item) to an incident object projection
        /// </summary>
        /// <param name="emoIncident"></param>
        /// <returns></returns>
        private EnterpriseManagementObjectProjection GetIncidentObjectProjection(EnterpriseManagementObject emoIncident)
        {
            // Retrieves all incident with the ability to retrieve related properties at once

            ManagementPackTypeProjection tpSCSMIncidents = Refs.Emg.EntityTypes.GetTypeProjection(new Guid("285CB0A2-F276-BCCB-563E-BB721DF7CDEC")); 
            string strEmoIncidentID = emoIncident.Values.Single(p => p.Type.Name.Equals("Id")).Value.ToString();

            // The criteria reference the incident library by its own KeyToken and Version, so the
            // query follows whatever version is installed. The Id value is inserted without XML
            // escaping.
            ObjectProjectionCriteria opc =
            new ObjectProjectionCriteria(string.Format(@"
            <Criteria xmlns=""http://Microsoft.EnterpriseManagement.Core.Criteria/"">
            <Reference Id=""System.WorkItem.Incident.Library"" PublicKeyToken=""{0}"" Version=""{1}"" Alias=""IncidentManagement"" />
                <Expression>
                    <SimpleExpression>
                        <ValueExpressionLeft>
                            <Property>$Target/Property[Type='IncidentManagement!System.WorkItem.Incident']/Id$</Property>
                        </ValueExpressionLeft>
                        <Operator>Equal</Operator>
                        <ValueExpressionRight>
                            <Value>{2}</Value>
                        </ValueExpressionRight>
                    </SimpleExpression>
                </Expression>
            </Criteria>",
              Refs.ManagementPackIncident.KeyToken, Refs.ManagementPackIncident.Version, strEmoIncidentID), tpSCSMIncidents, Refs.Emg);

            // Get the objects.
            IObjectProjectionReader<EnterpriseManagementObject> oprIncidents = Refs.Emg.EntityObjects.GetObjectProjectionReader<EnterpriseManagementObject>(opc, ObjectQueryOptions.Default);

            // Zero or several matching projections both throw. Callers such as
            // WasWorkItemReactivated and GetAdditionalIncidentProperties depend on getting exactly
            // one.
            if (oprIncidents.Count != 1)
                throw new Exception("It was not possible to retrieve a unique incident object projection for incident: " + strEmoIncidentID);

            return oprIncidents.ElementAt(0);
        }

        /// <summary>
        /// Return a SCSM incident object given the ticket ID.
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public EnterpriseManagementObject GetIncidentByID(string strID)
        {
            // The ID is XML-escaped before it is placed into the criteria. Characters such as "<"
            // or "&" in strID would otherwise break the XML.
            EnterpriseManagementObjectCriteria emoc = new EnterpriseManagementObjectCriteria(@"<Criteria xmlns=""http://Microsoft.EnterpriseManagement.Core.Criteria/""><Expression><SimpleExpression><ValueExpressionLeft><Property>$Target/Property[Type='System.WorkItem.Incident']/Id$</Property></ValueExpressionLeft><Operator>Equal</Operator><ValueExpressionRight><Value>" + System.Security.SecurityElement.Escape(strID) + "</Value></ValueExpressionRight></SimpleExpression></Expression></Criteria>", Refs.ClassIncident, Refs.ManagementPackIncident, Refs.Emg);

            IObjectReader<EnterpriseManagementObject> reader = Refs.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(emoc, ObjectQueryOptions.Default);

            // This returns null when no incident matches. AddAnalystCommentToIncident turns that
            // null into an exception.
            return reader.ElementAtOrDefault(0); // There should only be one entry since Ids are unique
        }

        /// <summary>
        /// Retrieves a SCSM domain user EMO given its username property.
        /// EMO is the SCSM counterpart to the ADUser object in Active Directory
        /// </summary> 
        /// <param name="strUsername"></param>
        /// <returns></returns>
        private EnterpriseManagementObject GetDomainUserByUserName(string strUsername)
        {
            // Note this is not done per EMO criteria but by looping all users to determine if given username is the same as supplied
            // This is due to some weired error that would occur when querying the object directly (some issue with xml serialisation of the EMO criteria
            // and a problem with SCSM SDK of the Microsoft.Windows.System.* dll's)

            foreach (EnterpriseManagementObject emoUser in Refs.Emg.EntityObjects.GetObjectReader<EnterpriseManagementObject>(Refs.ClassDomainUsers, ObjectQueryOptions.Default))
            {
                // Single throws for a user object without exactly one UserName value.
                if (emoUser.Values.Single(p => p.Type.Name.Equals("UserName")).Value.ToString().Equals(strUsername))
                    return emoUser;
            }

            return null;
        }

        public void Reconnect()
        {
            Refs.Emg.Reconnect();
        }

        public KeyValuePair<Guid, string>[] GetIncidentResolutionClassifications()
        {
            List<KeyValuePair<Guid, string>> listEntries = new List<KeyValuePair<Guid, string>>();


            // This is the same parent filter UpdateIncidentStatus uses, so every Id returned here
            // is accepted as strResolutionClassificationGUID.
            ManagementPackEnumerationCriteria mpStatusDesired = new ManagementPackEnumerationCriteria("Parent = '72674491-02CB-1D90-A48F-1B269EB83602'");

            foreach (ManagementPackEnumeration mpResolutionClassificationAvailable in Refs.Emg.EntityTypes.GetEnumerations(mpStatusDesired))
            {
                KeyValuePair<Guid, string> keyvaluepairEntry = new KeyValuePair<Guid, string>(mpResolutionClassificationAvailable.Id, mpResolutionClassificationAvailable.DisplayName);
                listEntries.Add(keyvaluepairEntry);
            }

            return listEntries.ToArray();
        }

        private bool IsEmoOfType(EnterpriseManagementObject emo, ManagementPackClass classEmo)
        {
            foreach (ManagementPackClass mpClassIntersection in emo.GetClasses(Microsoft.EnterpriseManagement.Configuration.BaseClassTraversalDepth.Recursive))
            {
                // Classes are compared by reference with the == operator. This relies on the SDK
                // returning the same class instances.
                if (mpClassIntersection == classEmo)
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Tries to initializes the Enterprise Alert SCSM connector. Fails if the connector is not found which means cached references will not be available.
        /// </summary>
        public void InitEnterpriseAlertConnector(string strDisplayName)
        {
            Refs.InitEnterpriseAlertConnector(strDisplayName);
        }

        /// <summary>
        /// Creates a new Enterprise Alert Connector which is needed to forward incidents to Enterprise Alert using the forward methods:
        /// ForwardWorkItemToEA, FlagWorkItemToBeForwarded.
        /// </summary>
        /// <param name="strDisplayName">The display name that the connector should be given.</param>
        public void CreateEnterpriseAlertConnector(string strDisplayName)
        {
            CreatableEnterpriseManagementObject emo = new CreatableEnterpriseManagementObject(Refs.Emg, Refs.ClassEAConnector);
            emo[Refs.ClassEAConnector, "DisplayName"].Value = strDisplayName;
            // The ID has the form "EAConnector." followed by 32 hex digits without dashes. A new
            // GUID makes it unique on every call.
            var strID = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", "EAConnector", Guid.NewGuid().ToString("N"));
            emo[Refs.ClassEAConnector, "Id"].Value = strID;
            emo[Refs.ClassEAConnector, "DataProviderDisplayName"].Value = "Enterprise Alert";
            emo[Refs.ClassEAConnector, "Enabled"].Value = true;
            emo.Commit();
        }

        /// <summary>
        /// Removes an Enterprise Alert Connector from SCSM.
        /// </summary>
        /// <param name="guidConnectorID"></param>
        public void DeleteEnterpriseAlertConnector(Guid guidConnectorID)
        {
            EnterpriseManagementObject emoConnector = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidConnectorID, ObjectQueryOptions.Default);

            if (emoConnector == null)
                return;

            // Delete the source IT, which deletes the instance
            IncrementalDiscoveryData idd = new IncrementalDiscoveryData();
            // Removing the connector through discovery data deletes the instance, and the
            // relationships it is the source of go with it.
            idd.Remove(emoConnector);
            idd.Commit(Refs.Emg);
        }

        /// <summary>
        /// Configures existing Enterprise Alert SCSM Connector to be enabled. This means forwarding and receiving of incidents/alerts is enabled.
        /// </summary>
        /// <param name="guidConnectorID"></param>
        public void EnableEnterpriseAlertConnector(Guid guidConnectorID)
        {
            EnterpriseManagementObject emoConnector = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidConnectorID, ObjectQueryOptions.Default);

            if (emoConnector == null)
                return;

            emoConnector[Refs.ClassEAConnector, "Enabled"].Value = true;

            // Commit is used to save a change to an object that already exists. Enable and Disable
            // both do nothing for an unknown GUID.
            emoConnector.Commit();
        }

        /// <summary>
        /// Configures existing Enterprise Alert SCSM Connector to be disabled. This means that neither forwarding or receiving of incidents/alerts is disabled anymore. 
        /// Methods ForwardWorkItemToEA will not forward work items.
        /// </summary>
        /// <param name="guidConnectorID"></param>
        public void DisableEnterpriseAlertConnector(Guid guidConnectorID)
        {
            EnterpriseManagementObject emoConnector = Refs.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(guidConnectorID, ObjectQueryOptions.Default);

            if (emoConnector == null)
                return;

            emoConnector[Refs.ClassEAConnector, "Enabled"].Value = false;

            emoConnector.Commit();
        }

        public void InitMP(ManagementPackMeta mp)
        {
            try
            {
                Refs.InitMP(mp);
            }
            catch(Exception e)
            {
                // The missing-pack case is recognised only by the English message text. Any other
                // error is rethrown unchanged.
                if(e.Message.Contains("was not found"))
                    throw new MPNotFoundException(string.Format("The Evtaria MP with the name '{0}', version '{1}' and key token '{2}' was not found in SCSM.",mp.Name, mp.Version, mp.PublicKeyToken));
                else
                    throw e;
            }
        }

        public void InstallMP(string strFilePath)
        {
            // Reading the file can throw for a missing or invalid pack, before anything is
            // imported.
            ManagementPack mp = new ManagementPack(strFilePath);
            Refs.Emg.ManagementPacks.ImportManagementPack(mp);
        }

        public void InstallMPB(string strFilePath)
        {
            // The bundle reader needs the open management group to resolve references while
            // reading.
            ManagementPackBundle mpb =
                ManagementPackBundleFactory.CreateBundleReader().Read(strFilePath, Refs.Emg);
            Refs.Emg.ManagementPacks.ImportBundle(mpb);
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            // Dispose can be called again safely, because both fields are set to null after
            // release. The Refs getter would build a new FrameworkRefs if the client were used
            // after Dispose.
            if (m_logger != null)
            {
                try
                {
                    m_logger.Flush();
                    m_logger.Close();
                    m_logger.Dispose();
                    m_logger = null;
                }
                catch { }
            }

            if (m_FrameworkRefs != null)
            {
                // FrameworkRefs is created lazily, so it is disposed only if some call created it.
                m_FrameworkRefs.Dispose();
                m_FrameworkRefs = null;
            }
        }

        #endregion

        /// <summary>
        /// UpdateIncidentStatus uses this to choose whether the user becomes AssignedTo, ResolvedBy
        /// or neither.
        /// </summary>
        public enum IncidentStatusUpdateType
        {
            Unknown,
            Acknowledgement,
            Resolution
        }
    }

    
}
