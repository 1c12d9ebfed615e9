/*
 * Builds incident work items from enterprise management objects and writes their processing state
 * back to those objects. HandleEmo reads one object's properties, picks an Incident subclass from
 * the first workflow flag set to "True", and fills in affected users, the assigned analyst,
 * affected items and services with their owners, SLO instances and a reactivation flag. Each
 * result is added to a list held by the controller. The query methods filter that list by exact
 * runtime type and feed the base class hooks. AcknowledgeEmo marks the object as forwarded, resets
 * the flag that was honoured, removes the processed automation task and saves the object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;

using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public partial class IncidentManagementController : IncidentManagementControllerBase, IController
    {
        // Incident properties
        private const string IncidentProperty_EAWrokflow_AnalystAssignment = "EAWorkflowAnalystAssignment";
        private const string IncidentProperty_EAWrokflow_NotifyAffectedUser = "EAWorkflowNotifyAffectedUser";
        private const string IncidentProperty_EAWorkflow_NotifyAssignedAnalyst = "EAWorkflowNotifyAssignedAnalyst";

        /// <summary>
        /// HandleEmo never checks this flag, so an incident carrying only SimplyForward is built as
        /// a plain Incident. AcknowledgeEmo checks it last, after the three flags above.
        /// </summary>
        private const string IncidentProperty_EAWorkflow_SimplyForward = "EAWorkflowSimplyForward";

        // Notification reason values
        public const string AutomationTask_UpdateTicketStatus = "UpdateTicketStatus";
        public const string AutomationTask_NewEvent = "NewEvent";
        public const string AutomationTask_SLAWarning = "SLAWarning";
        public const string AutomationTask_SLABreached = "SLABreached";

        /// <summary>
        /// Created on first use by Incidents. It collects every incident built by HandleEmo for as
        /// long as the controller lives.
        /// </summary>
        private List<Incident> m_listIncidents;

        #region IncidentManagementControllerBase overrides
        /// <summary>
        /// These overrides return the typed arrays from the methods below as IncidentBase[] through
        /// array covariance. Storing an element of another IncidentBase type into such an array
        /// throws ArrayTypeMismatchException.
        /// </summary>
        protected override IncidentBase[] GetAllBaseIncidents()
        {
            return GetAllIncidents();
        }

        protected override IncidentBase[] GetNonSpecificBaseIncidents()
        {
            return GetNonSpecificIncidents();
        }

        protected override IncidentBase[] GetBaseIncidentsDemandingAnalystAssignment()
        {
            return GetIncidentsDemandingAnalystAssignment();
        }

        protected override IncidentBase[] GetBaseIncidentsDemandingAnalystNotification()
        {
            return GetIncidentsDemandingAnalystNotification();
        }

        protected override IncidentBase[] GetBaseIncidentsDemandingEndUserNotification()
        {
            return GetIncidentsDemandingEndUserNotification();
        }

        protected override IncidentBase[] GetBaseSLABreachingIncidents()
        {
            return GetSLABreachingIncidents();
        }
        #endregion IncidentManagementControllerBase overrides

        /// <summary>
        /// The field is still null at this point, so Clear goes through the lazy getter and leaves
        /// an empty list allocated.
        /// </summary>
        internal IncidentManagementController(DataContext context) : base(context) {
            // clear the list
            Incidents.Clear();
        }

        /// <summary>
        /// Creates the list lazily, so callers never see null.
        /// </summary>
        private List<Incident> Incidents
        {
            get {
                if (m_listIncidents == null) {
                    m_listIncidents = new List<Incident>();
                }

                return m_listIncidents;
            }
        }

        /// <summary>
        /// Converts one management object into an incident, records it in Incidents and returns it.
        /// Each call adds a new entry, so handling the same object twice gives two incidents.
        /// </summary>
        public IWorkItem HandleEmo(EnterpriseManagementObject emo)
        {
            Incident incident;

            NameValueCollection columProperties = GetEmoProperties(emo, true);

            // Flags are tested in a fixed order, and the first match decides the subclass.
            // Matching is case-sensitive against bool.TrueString ("True"). If both
            // AnalystAssignment and NotifyAffectedUser are "True", the result is an
            // IncidentDemandingAnalystAssignment. A value of "true" matches nothing.
            if (columProperties.AllKeys.Contains(IncidentProperty_EAWrokflow_AnalystAssignment) && columProperties[IncidentProperty_EAWrokflow_AnalystAssignment].Equals(bool.TrueString)) {
                incident = new IncidentDemandingAnalystAssignment(emo.Id);
            }
            else if (columProperties.AllKeys.Contains(IncidentProperty_EAWrokflow_NotifyAffectedUser) && columProperties[IncidentProperty_EAWrokflow_NotifyAffectedUser].Equals(bool.TrueString)) {
                    incident = new IncidentDemandingEndUserNotification(emo.Id);
            }
            else if (columProperties.AllKeys.Contains(IncidentProperty_EAWorkflow_NotifyAssignedAnalyst) && columProperties[IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Equals(bool.TrueString)) {
                incident = new IncidentDemandingAnalystNotification(emo.Id);
            }
            else {
                incident = new Incident(emo.Id);
            }

            // All properties are copied, including the workflow flags, so AcknowledgeEmo can run
            // the same flag chain again on the incident.
            incident.Properties.Add(columProperties);

            // Dates of resolve and reopen action-log entries, gathered for the reactivation check
            // below.
            List<DateTime> listDateResolved = new List<DateTime>();
            List<DateTime> listDateReopened = new List<DateTime>();

            var incidentProjections = GetIncidentObjectProjection(emo);

            foreach (var itProjections in incidentProjections) {
                // Projection entries whose key targets the action-log relationship are log
                // entries. All other entries are objects referenced by the incident.
                if (itProjections.Key.Id.Equals(Context.Relationship_ActionLog.Target.Id)) {
                    EnterpriseManagementObject actionLog = itProjections.Value.Object;

                    object objValue ;
                    // An entry counts only when EnteredDate is exactly a DateTime and ActionType
                    // is exactly a ManagementPackEnumeration. Otherwise GetEmoValue returns false
                    // and the entry is skipped.
                    if(GetEmoValue("EnteredDate", typeof(DateTime), actionLog.Values, p => p.Type.Name.Equals("EnteredDate"), out objValue )) {
                        DateTime actionDate = (DateTime)objValue; 
                        if (GetEmoValue("ActionType", typeof(Microsoft.EnterpriseManagement.Configuration.ManagementPackEnumeration), actionLog.Values, p=> p.Type.Name.Equals("ActionType"), out objValue))
                        {
                            Microsoft.EnterpriseManagement.Configuration.ManagementPackEnumeration actionType = (Microsoft.EnterpriseManagement.Configuration.ManagementPackEnumeration)objValue;
                            if (actionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordReopened")) {
                                listDateReopened.Add(actionDate);
                            }
                            else if (actionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordResolved")) {
                                listDateResolved.Add(actionDate);
                            }
                        }
                    }
                }
                else {
                    EnterpriseManagementObject emoReferencedObject = itProjections.Value.Object;

                    // The branch is chosen by the name of the relationship the projection
                    // component belongs to.
                    if (itProjections.Key.ParentElement.Name.Equals("System.WorkItemAffectedUser")) {
                        if (emoReferencedObject.IsInstanceOf(Context.ClassDomainUsers)) {
                            Incident.User user = new Incident.User();
                            user.Properties.Add(GetEmoProperties(emoReferencedObject));

                            incident.AddAffectedUser(user);
                        }
                    }
                    else if (itProjections.Key.ParentElement.Name.Equals("System.WorkItemAssignedToUser")) {
                        if (emoReferencedObject.IsInstanceOf(Context.ClassDomainUsers)) {
                            Incident.User user = new Incident.User();
                            user.Properties.Add(GetEmoProperties(emoReferencedObject));

                            // Each assigned user found replaces the previous one, so the last one
                            // in the projection wins.
                            incident.AssignedAnalyst = user;
                        }
                    }
                    else if (itProjections.Key.ParentElement.Name.Equals("System.WorkItemAboutConfigItem")) {
                        // The display name is added for every affected item that has one. Only
                        // instances of the service class also become Incident.Service entries.
                        if (!string.IsNullOrEmpty(emoReferencedObject.DisplayName)) {
                            incident.AddAffectedItem(emoReferencedObject.DisplayName);
                        }

                        if (emoReferencedObject.IsInstanceOf(Context.ClassService)) {
                            Incident.Service service = new Incident.Service();
                            service.Properties.Add(GetEmoProperties(emoReferencedObject));

                            try {
                                // Keeps only owner relationships whose source is this service.
                                var relationships = Context.Emg.EntityObjects.GetRelationshipObjectsWhereSource<EnterpriseManagementObject>(emoReferencedObject.Id, Context.Relationship_ServiceOwner, Microsoft.EnterpriseManagement.Configuration.DerivedClassTraversalDepth.Recursive, Microsoft.EnterpriseManagement.Common.TraversalDepth.Recursive, Microsoft.EnterpriseManagement.Common.ObjectQueryOptions.Default).Where(r => r.SourceObject.Id.Equals(emoReferencedObject.Id)).ToList();

                                if (relationships == null || relationships.Count == 0) {
                                    Context.Logger.LogDebug("NB: No matching relationships..");
                                }
                                else {
                                    Context.Logger.LogDebug(string.Format("NB: Matching relationships found: {0}", relationships.Count));

                                    // When several owners are found, the first one with a target
                                    // object is used and the rest are ignored.
                                    EnterpriseManagementRelationshipObject<EnterpriseManagementObject> relevantItem = relationships.FirstOrDefault(r => r.TargetObject != null);

                                    if (relevantItem != null) {
                                        service.ServiceOwner = new Incident.User() { Properties = { GetEmoProperties(relevantItem.TargetObject) } };
                                    }
                                }
                            }
                            catch (Exception ex) {
                                // A failed owner query is only logged. The service is still added
                                // below, without an owner.
                                Context.Logger.LogDebug(string.Format("NB: Error while querying matching relationships. Item: {0} | Error: {1}", new object[] { emoReferencedObject.FullName, ex.Message }));
                            }

                            incident.AddAffectedService(service);
                        }
                    }
                }
            }

            // Include affected SLO instances
            foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> itSLOInstance in Context.Emg.EntityObjects.GetRelationshipObjectsWhereSource<EnterpriseManagementObject>(emo.Id, Context.Relationship_WorkItemHasSLAInstanceInformation, Microsoft.EnterpriseManagement.Configuration.DerivedClassTraversalDepth.Recursive, Microsoft.EnterpriseManagement.Common.TraversalDepth.Recursive, Microsoft.EnterpriseManagement.Common.ObjectQueryOptions.Default)) {
                // Unlike the owner lookup, this loop has no try block, so a failing SLO query
                // throws out of HandleEmo.
                EnterpriseManagementObject sloInstance = itSLOInstance.TargetObject;

                Incident.SLO slo = new Incident.SLO();

                slo.Properties.Add(GetEmoProperties(sloInstance));

                incident.AddAffectedSLO(slo);
            }

            // Determine if the incident was reactivated
            if (listDateReopened.Count > 0 && listDateResolved.Count > 0) {
                listDateResolved.Sort();
                listDateReopened.Sort();

                DateTime dateResolved = listDateResolved[listDateResolved.Count - 1];

                if (DateTime.Compare(listDateReopened[listDateReopened.Count - 1], dateResolved) > 0) {
                    incident.WasReactivated = true;
                }
            }

            Incidents.Add(incident);

            return incident;
        }

        /// <summary>
        /// createdWorkItem must be an Incident. Otherwise the cast yields null and the first
        /// Properties access throws.
        /// </summary>
        public void AcknowledgeEmo(EnterpriseManagementObject emo, IWorkItem createdWorkItem)
        {
            Incident incident = createdWorkItem as Incident;

            // Mark it as forwarded anyway
            emo[Context.ClassEAIncidentExtension, "ForwardedToEnterpriseAlert"].Value = true;

            // Uses the same order as HandleEmo, with SimplyForward added last, and resets only the
            // first flag found "True". If both AnalystAssignment and NotifyAffectedUser were set,
            // only AnalystAssignment is cleared, and NotifyAffectedUser stays set on the object.
            if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWrokflow_AnalystAssignment) && incident.Properties[IncidentProperty_EAWrokflow_AnalystAssignment].Equals(bool.TrueString)) {
                emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWrokflow_AnalystAssignment].Value = false;
            }
            else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWrokflow_NotifyAffectedUser) && incident.Properties[IncidentProperty_EAWrokflow_NotifyAffectedUser].Equals(bool.TrueString)) {
                emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWrokflow_NotifyAffectedUser].Value = false;
            }
            else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWorkflow_NotifyAssignedAnalyst) && incident.Properties[IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Equals(bool.TrueString)) {
                emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Value = false;
            }
            else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWorkflow_SimplyForward) && incident.Properties[IncidentProperty_EAWorkflow_SimplyForward].Equals(bool.TrueString)) {
                emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWorkflow_SimplyForward].Value = false;
            }

            // Clear the processed automation task
            if (incident.Properties.AllKeys.Contains("AutomationTasks")) {
                // The task text the incident was built with. Every occurrence of it in the
                // object's current task list is replaced with ";".
                string processedTask = incident.Properties["AutomationTasks"];

                string remainingTasks = (string)emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value;
                if (!string.IsNullOrEmpty(remainingTasks) && !string.IsNullOrEmpty(processedTask)) {
                    remainingTasks = remainingTasks.Replace(processedTask, ";");

                    // A list that held only the processed task, for example "NewEvent" with
                    // "NewEvent" processed, becomes ";" and is then stored as empty.
                    if (remainingTasks.Equals(";")) {
                        remainingTasks = "";
                    }

                    emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value = remainingTasks;
                }
            }

            // Saves all the changes above to the server. Without this call they stay local to the
            // object.
            emo.Overwrite();
        }

        /// <summary>
        /// Does nothing when incident.Emo is null or is not an EnterpriseManagementObject.
        /// </summary>
        public void AcknowledgeEmo(Incident incident)
        {
            EnterpriseManagementObject emo = incident.Emo as EnterpriseManagementObject;

            if (emo != null) {
                AcknowledgeEmo(emo, incident);
            }
        }

        /// <summary>
        /// Uses the first value that matches the predicate. It returns true only when that value is
        /// non-null and its runtime type equals expectedType exactly; a derived type counts as a
        /// mismatch. On a type mismatch, objValue still receives the value, but the method returns
        /// false. strProperty is used only in log messages.
        /// </summary>
        private bool GetEmoValue(string strProperty, Type expectedType, IList<EnterpriseManagementSimpleObject> sourceValues, Func<EnterpriseManagementSimpleObject, bool> predicate, out object objValue )
        {
            objValue = null;

            List<EnterpriseManagementSimpleObject> filteredValues = sourceValues.Where(predicate).ToList();

            if (filteredValues == null || filteredValues.Count == 0 ) {
                Context.Logger.LogDebug(string.Format("NB: EMO not available for {0}. Source Count: {1}.", strProperty, filteredValues == null ? "null" : "0"));

                return false;
            }

            EnterpriseManagementSimpleObject emoValue = filteredValues[0];

            if (emoValue == null) {
                Context.Logger.LogDebug(string.Format("NB: EMO for {0} is null. Source Count: {1}.", strProperty, filteredValues.Count));
                return false;
            }

            if ( emoValue.Value == null ) {
                Context.Logger.LogDebug(string.Format("NB: EMO value for {0} is null. Source Count: {1}.", strProperty, filteredValues.Count));
                return false;
            }

            if (emoValue.Value.GetType() != expectedType) {

                objValue =emoValue.Value;

                Context.Logger.LogDebug(string.Format("NB: EMO value type for {0} differs from the expected type: {1}. Source Count: {2}.", strProperty, emoValue.Value.GetType().ToString(), filteredValues.Count));
                return false;
            }

            objValue = emoValue.Value;
            Context.Logger.LogDebug(string.Format("EMO value for {0} is OK. Source Count: {1}.", strProperty, filteredValues.Count));

            return true;
        }

        /// <summary>
        /// Returns a copy of the list, so the caller's array does not follow later HandleEmo calls.
        /// </summary>
        public Incident[] GetAllIncidents()
        {
            return Incidents.ToArray();
        }

        public Incident[] GetNonSpecificIncidents()
        {
            // Excludes only the three exact subclass types. An instance of a further subclass of
            // one of them would be included here.
            return new List<Incident>(Incidents.Where(i => !i.GetType().Equals(typeof(IncidentDemandingAnalystAssignment)) && !i.GetType().Equals(typeof(IncidentDemandingAnalystNotification)) && !i.GetType().Equals(typeof(IncidentDemandingEndUserNotification)))).ToArray();
        }

        public IncidentDemandingAnalystAssignment[] GetIncidentsDemandingAnalystAssignment()
        {
            // Matches the exact type only, so instances of further subclasses are not returned.
            // The two methods below work the same way.
            return new List<IncidentDemandingAnalystAssignment>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingAnalystAssignment))).Select(i => i as IncidentDemandingAnalystAssignment)).ToArray();
        }

        public IncidentDemandingAnalystNotification[] GetIncidentsDemandingAnalystNotification()
        {
            return new List<IncidentDemandingAnalystNotification>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingAnalystNotification))).Select(i => i as IncidentDemandingAnalystNotification)).ToArray();
        }

        public IncidentDemandingEndUserNotification[] GetIncidentsDemandingEndUserNotification()
        {
            return new List<IncidentDemandingEndUserNotification>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingEndUserNotification))).Select(i => i as IncidentDemandingEndUserNotification)).ToArray();
        }
    }
}
