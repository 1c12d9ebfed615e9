/*
 * Turns Service Manager incident objects into Incident work items, caches them on the controller,
 * and later marks the source objects as forwarded. HandleEmo reads an object's properties and
 * picks an Incident subclass from the first workflow flag it finds set. It then fills in affected
 * users, the assigned analyst, affected services with their owners, and SLA records from related
 * objects, decides whether the incident was reactivated, and adds it to the Incidents list. The
 * Get... methods filter that list by exact runtime type, and the protected overrides route the
 * base class's queries to them. AcknowledgeEmo takes the incident HandleEmo produced for an
 * object, resets the flag that chose its kind, removes processed automation tasks, and writes the
 * object back.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
	public partial class IncidentManagementController : IncidentManagementControllerBase, IController
	{
		/// <summary>
		/// Names of flag properties on the incident extension class; HandleEmo and AcknowledgeEmo
		/// treat a flag as set only when its value equals the exact string "True".
		/// </summary>
		private const string IncidentProperty_EAWrokflow_AnalystAssignment = "EAWorkflowAnalystAssignment";
		private const string IncidentProperty_EAWrokflow_NotifyAffectedUser = "EAWorkflowNotifyAffectedUser";
		private const string IncidentProperty_EAWorkflow_NotifyAssignedAnalyst = "EAWorkflowNotifyAssignedAnalyst";
		private const string IncidentProperty_EAWorkflow_SimplyForward = "EAWorkflowSimplyForward";

		public const string AutomationTask_UpdateTicketStatus = "UpdateTicketStatus";
		public const string AutomationTask_NewEvent = "NewEvent";
		public const string AutomationTask_SLAWarning = "SLAWarning";
		public const string AutomationTask_SLABreached = "SLABreached";

		/// <summary>
		/// Cache of every incident built by HandleEmo on this controller; read it through
		/// Incidents, which creates the list on first use so that it is never null.
		/// </summary>
		private List<Incident> m_listIncidents;

		#region Internal methods

		/// <summary>
		/// The protected overrides pass the base class's queries to the public typed methods below;
		/// the subclass-typed arrays they return fit IncidentBase[] by array covariance.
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


		#endregion

		#region Properties
		private List<Incident> Incidents
		{
			get
			{
				if (m_listIncidents == null)
				{
					m_listIncidents = new List<Incident>();
				}
				return m_listIncidents;
			}
		}
		#endregion

		#region Constructors

		internal IncidentManagementController(DataContext context) : base(context)
		{
			Incidents.Clear();
		} 
		#endregion

		#region ITSM interface

		public IWorkItem HandleEmo(EnterpriseManagementObject emo)
		{
			// The properties are read once and used twice: to pick the incident kind and as the
			// incident's own Properties.
			var emoProps = GetEmoProperties(emo, true);

			Incident incident;
			var propNames = emoProps.AllKeys;

			// Flags are tested in a fixed order, so an object with both AnalystAssignment and
			// NotifyAffectedUser set to "True" becomes an IncidentDemandingAnalystAssignment;
			// SimplyForward is not tested here, so such objects become a plain Incident.
			if (propNames.Contains(IncidentProperty_EAWrokflow_AnalystAssignment) &&
				emoProps[IncidentProperty_EAWrokflow_AnalystAssignment].Equals("True"))
			{
				incident = new IncidentDemandingAnalystAssignment(emo.Id);
			}
			else if (propNames.Contains(IncidentProperty_EAWrokflow_NotifyAffectedUser) &&
				emoProps[IncidentProperty_EAWrokflow_NotifyAffectedUser].Equals("True"))
			{
				incident = new IncidentDemandingEndUserNotification(emo.Id);
			}
			else if (propNames.Contains(IncidentProperty_EAWorkflow_NotifyAssignedAnalyst) &&
				emoProps[IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Equals("True"))
			{
				incident = new IncidentDemandingAnalystNotification(emo.Id);
			}
			else
			{
				incident = new Incident(emo.Id);
			}
			incident.Properties.Add(emoProps);

			// Entry dates of resolve and reopen action-log entries; after the loop they are
			// compared to detect reactivation.
			List<DateTime> dateActionResolved = new List<DateTime>();
			List<DateTime> dateActionReopened = new List<DateTime>(); 

			// Each related object comes with the endpoint it was reached through, and the endpoint
			// decides whether it is an action-log entry or a user, analyst or service reference.
			var relatedObjects = GetIncidentObjectProjection(emo);
			foreach (var objectProjection in relatedObjects)
			{
				var endpoint = objectProjection.Key;
				var projection = objectProjection.Value;

				if (endpoint.Id.Equals(Context.Relationship_ActionLog.Target.Id))
				{
					var actionLog = projection.Object;
					// Single throws if the entry has no EnteredDate or ActionType value, or more
					// than one; action types other than reopen and resolve are read but ignored.
					var actionLogEnteredDate = (DateTime)actionLog.Values.Single(p => p.Type.Name.Equals("EnteredDate")).Value;

					var actionLogActionType = (ManagementPackEnumeration)actionLog.Values.Single(p => p.Type.Name.Equals("ActionType")).Value;
					if (actionLogActionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordReopened"))
					{
						dateActionReopened.Add(actionLogEnteredDate);
					}
					else if (actionLogActionType.Name.Equals("System.WorkItem.ActionLogEnum.RecordResolved"))
					{
						dateActionResolved.Add(actionLogEnteredDate);
					}
				}
				else
				{
					var emoReferencedObject = projection.Object;
					if (endpoint.ParentElement.Name.Equals("System.WorkItemAffectedUser"))
					{
						// Only references that are domain users count; other kinds of object are
						// skipped without error.
						if (emoReferencedObject.IsInstanceOf(Context.ClassDomainUsers))
						{
							// User is domain user
							Incident.User user = new Incident.User();
							user.Properties.Add(GetEmoProperties(emoReferencedObject));
							incident.AddAffectedUser(user);
						}
					}
					else if (endpoint.ParentElement.Name.Equals("System.WorkItemAssignedToUser"))
					{
						if (emoReferencedObject.IsInstanceOf(Context.ClassDomainUsers))
						{
							Incident.User analyst = new Incident.User();
							analyst.Properties.Add(GetEmoProperties(emoReferencedObject));

							// The assigned analyst holds a single value, so if several
							// assigned-user relationships are found, the last one processed wins.
							incident.AssignedAnalyst = analyst;
						}
					}
					else if (endpoint.ParentElement.Name.Equals("System.WorkItemAboutConfigItem"))
					{
						// Is affected service
						if (emoReferencedObject.IsInstanceOf(Context.ClassService))
						{
							// The service must have exactly one owner relationship with itself as
							// source; Single throws when there is none or more than one.
							var owner = Context.Emg.EntityObjects.GetRelationshipObjectsWhereSource<EnterpriseManagementObject>(emoReferencedObject.Id, Context.Relationship_ServiceOwner, DerivedClassTraversalDepth.Recursive, TraversalDepth.Recursive, ObjectQueryOptions.Default).Single(r => r.SourceObject.Id.Equals(emoReferencedObject.Id));

							Incident.User ownerUser = new Incident.User();
							ownerUser.Properties.Add(GetEmoProperties(owner.TargetObject));

							Incident.Service service = new Incident.Service();
							service.ServiceOwner = ownerUser;
							service.Properties.Add(GetEmoProperties(emoReferencedObject));

							incident.AddAffectedService(service);
						}
					}
				}
			}

			// SLA instance records come from a separate relationship query, not from the
			// projection, and each related target object becomes one SLO.
			var relatedSLOs = Context.Emg.EntityObjects.GetRelationshipObjectsWhereSource<EnterpriseManagementObject>(emo.Id, Context.Relationship_WorkItemHasSLAInstanceInformation, DerivedClassTraversalDepth.Recursive, TraversalDepth.Recursive, ObjectQueryOptions.Default);
			foreach (EnterpriseManagementRelationshipObject<EnterpriseManagementObject> rSLO in relatedSLOs)
			{
				var dbSLO = rSLO.TargetObject;

				Incident.SLO slo = new Incident.SLO();
				slo.Properties.Add(GetEmoProperties(dbSLO));

				incident.AddAffectedSLO(slo);
			}

			// Reactivation needs at least one resolve and one reopen entry, and only the latest of
			// each is compared. Example: resolved at 10:00 and reopened at 11:00 gives true; a
			// further resolve at 12:00 leaves it unset. Reopen entries with no resolve entry never
			// set the flag.
			if (dateActionReopened.Count > 0 && dateActionResolved.Count > 0)
			{
				dateActionResolved.Sort();
				dateActionReopened.Sort();

				var dateMostRecentResolvedAction = dateActionResolved[dateActionResolved.Count - 1];
				if (DateTime.Compare(dateActionReopened[dateActionReopened.Count - 1], dateMostRecentResolvedAction) > 0)
				{
					incident.WasReactivated = true;
				}
			}

			// The incident is cached so that later Get... calls return it; the caller receives the
			// same instance.
			Incidents.Add(incident);
			return incident;
		}

		public void AcknowledgeEmo(EnterpriseManagementObject emo, IWorkItem createdWorkItem)
		{
			// createdWorkItem must be an Incident, because its Properties are read below.
			var incident = createdWorkItem as Incident;

			// Marks the object as forwarded, whichever flags it has.
			emo[Context.ClassEAIncidentExtension, "ForwardedToEnterpriseAlert"].Value = true;

			// Uses the same flag order as HandleEmo, plus SimplyForward. Only the first flag found
			// "True" in the properties captured during HandleEmo is reset to false; any other set
			// flags stay set.
			if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWrokflow_AnalystAssignment) &&
				incident.Properties[IncidentProperty_EAWrokflow_AnalystAssignment].Equals("True"))
			{
				emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWrokflow_AnalystAssignment].Value = false;
			}
			else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWrokflow_NotifyAffectedUser) &&
				incident.Properties[IncidentProperty_EAWrokflow_NotifyAffectedUser].Equals("True"))
			{
				emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWrokflow_NotifyAffectedUser].Value = false;
			}
			else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWorkflow_NotifyAssignedAnalyst) &&
				incident.Properties[IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Equals("True"))
			{
				emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWorkflow_NotifyAssignedAnalyst].Value = false;
			}
			else if (incident.Properties.AllKeys.Contains(IncidentProperty_EAWorkflow_SimplyForward) &&
				incident.Properties[IncidentProperty_EAWorkflow_SimplyForward].Equals("True"))
			{
				emo[Context.ClassEAIncidentExtension, IncidentProperty_EAWorkflow_SimplyForward].Value = false;
			}


			if (incident.Properties.AllKeys.Contains("AutomationTasks"))
			{
				// The processed list comes from those captured properties, while the remaining
				// list is reread from the live object. Each occurrence of the processed text is
				// replaced by ";". For example, remaining "NewEvent" with processed "NewEvent"
				// gives ";", which is then cleared to an empty string.
				var sAlreadyProcessedAutomationTask = incident.Properties["AutomationTasks"];
				var sRemainingAutomationTask = (string)emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value;

				if (!string.IsNullOrEmpty(sRemainingAutomationTask) && !string.IsNullOrEmpty(sAlreadyProcessedAutomationTask))
				{
					sRemainingAutomationTask = sRemainingAutomationTask.Replace(sAlreadyProcessedAutomationTask, ";");
					if (sRemainingAutomationTask.Equals(";"))
					{
						// Last automation task has been processed -> Clear the value to not interfere with any applications
						sRemainingAutomationTask = "";
					}

					emo[Context.ClassEAIncidentExtension, "AutomationTasks"].Value = sRemainingAutomationTask;
				}
			}

			// Writes all the changes above back in one step; nothing is saved if an earlier line
			// throws.
			emo.Overwrite();
		}

		public void AcknowledgeEmo(Incident incident)
		{
			// Incidents whose Emo is not an EnterpriseManagementObject are ignored without error.
			var emo = incident.Emo as EnterpriseManagementObject;
			if (emo != null)
			{
				AcknowledgeEmo(emo, incident);
			}
		}

		/// <summary>
		/// Returns a new array on each call, so callers cannot change the cache through it.
		/// </summary>
		public Incident[] GetAllIncidents()
		{
			return Incidents.ToArray();
		}

		public Incident[] GetNonSpecificIncidents()
		{
			// The type comparison is exact: an incident whose type derives from one of the three
			// specific kinds counts as non-specific here and is not returned by the typed methods.
			var incidents = (new List<Incident>(Incidents.Where(i => (!i.GetType().Equals(typeof(IncidentDemandingAnalystAssignment)) && !i.GetType().Equals(typeof(IncidentDemandingAnalystNotification)) && !i.GetType().Equals(typeof(IncidentDemandingEndUserNotification)))))).ToArray();
			return incidents;
		}

		public IncidentDemandingAnalystAssignment[] GetIncidentsDemandingAnalystAssignment()
		{
			// Filters by exact runtime type, so the as cast never yields null.
			return (new List<IncidentDemandingAnalystAssignment>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingAnalystAssignment))).Select(i => i as IncidentDemandingAnalystAssignment))).ToArray();
		}

		public IncidentDemandingAnalystNotification[] GetIncidentsDemandingAnalystNotification()
		{
			return (new List<IncidentDemandingAnalystNotification>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingAnalystNotification))).Select(i => i as IncidentDemandingAnalystNotification))).ToArray();
		}

		public IncidentDemandingEndUserNotification[] GetIncidentsDemandingEndUserNotification()
		{
			return (new List<IncidentDemandingEndUserNotification>(Incidents.Where(i => i.GetType().Equals(typeof(IncidentDemandingEndUserNotification))).Select(i => i as IncidentDemandingEndUserNotification))).ToArray();
		}
		#endregion
	}
}
