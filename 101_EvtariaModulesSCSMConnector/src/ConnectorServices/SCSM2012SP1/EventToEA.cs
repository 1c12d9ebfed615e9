/*
 * Turns an incident, together with a task name, into an inbound connector event and then into an
 * XML event message. Parse must run first, because ConvertToXml and ToString only read the state
 * it fills in. Parse copies every incident property into EventParameters and adds comma-joined
 * lists of affected-service fields and SLO warnings and breaches. It also adds the assigned and
 * affected users and flags for the task, then reads Urgency, Impact and Priority back out of those
 * parameters. ConvertToXml writes the timestamp, the ticket id, a severity derived from Urgency, a
 * new-or-updated flag, every parameter and any ticket status.
 */
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;


namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012SP1
{
	public class EventToEA : Event, IInteropItemToEA
	{
		public enum Impacts
		{
			Low = 1, // 0x00000001
			Medium = 2, // 0x00000002
			High = 3 // 0x00000003
		}

		public enum Urgencies
		{
			Low = 1, // 0x00000001
			Medium = 2, // 0x00000002
			High = 3 // 0x00000003
		}

		private NameValueCollection m_SpecifyingProperties = new NameValueCollection();

		public string ExternalId => ExternalTicketId;

		public DateTime UniqueEventTimestamp { get; set; }

		public bool IsNewEvent { get; set; }

		public Urgencies? Urgency { get; set; }

		public Impacts? Impact { get; set; }

		public int? Priority { get; set; }

		/// <summary>
		/// Derived from Urgency alone; Impact and Priority play no part. High maps to Critical,
		/// Medium to Major and Low to Low; an unset or unmatched urgency gives null.
		/// </summary>
		public Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities? EventSeverity
		{
			get
			{
				switch (Urgency)
				{
					case Urgencies.High:
						return Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Critical;
					case Urgencies.Medium:
						return Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Major;
					case Urgencies.Low:
						return Evtaria.Common.Definitions.EnterpriseAlert.AlertSeverities.Low;
				}
				return null;
			}
		}

		private NameValueCollection SpecifyingProperties
		{
			get { return m_SpecifyingProperties; }
			set { m_SpecifyingProperties = value; }
		}

		public EventToEA()
		{
		}

		/// <summary>
		/// Keeps at most the first 30 characters, so a 45-character value is stored as its first
		/// 30. A null strValue throws on the Length check.
		/// </summary>
		private void AddSpecifyingProperty(string strName, string strValue)
		{
			// Care for max. 30 chars
			// If it's longer, then cut it off
			if (strValue.Length > 30)
				strValue = strValue.Substring(0, 30);

			SpecifyingProperties.Add(strName, strValue);
		}

		/// <summary>
		/// The incident's "ForwardTimestamp" property must be text DateTime.Parse accepts, or this
		/// throws before anything else is set. strTask is compared case-sensitively.
		/// </summary>
		public void Parse(Incident incidnet, string strTask)
		{
			Dictionary<string, List<string>> affectedServiceInformation;

			ExternalTicketId = incidnet.Id.ToString();

			// Message/HashTable which describes the creation time of the last forwarded event from the event source
			UniqueEventTimestamp = DateTime.Parse(incidnet.Properties["ForwardTimestamp"]);

			// New or updated connector event
			IsNewEvent = true;
			// Only "UpdateTicketStatus" marks an update; every other task, including "SLAWarning"
			// and "SLABreached", yields a new event.
			if (strTask.Equals("UpdateTicketStatus"))
			{
				IsNewEvent = false;
			}

			if (!IsNewEvent)
			{
				// Matched by suffix, so any status ending in "Closed" or "Resolved" counts. For
				// any other status EATicketStatus keeps whatever value it already had.
				if (incidnet.Properties["Status"].EndsWith("Closed") || incidnet.Properties["Status"].EndsWith("Resolved"))
				{
					EATicketStatus = MM_TICKET_STATUS_CLOSED;
				}
			}

			// Event parameters and properties
			foreach (string key in incidnet.Properties.AllKeys)
			{
				string value = incidnet.Properties[key];

				EventParameters.Add(key, value);
			}

			// Serialize affected services
			affectedServiceInformation = new Dictionary<string, List<string>>();
			// Every list is created up front, so the lookups below never miss a key. Lists left
			// empty are skipped when the parameters are written.
			affectedServiceInformation.Add("AffectedServiceNames", new List<string>());
			affectedServiceInformation.Add("AffectedServicePriorities", new List<string>());
			affectedServiceInformation.Add("AffectedServiceStatuses", new List<string>());
			affectedServiceInformation.Add("AffectedServiceObjectStatuses", new List<string>());
			affectedServiceInformation.Add("AffectedServiceClassifications", new List<string>());
			affectedServiceInformation.Add("AffectedServiceOwners", new List<string>());
			affectedServiceInformation.Add("CausedSLOWarnings", new List<string>());
			affectedServiceInformation.Add("CausedSLOBreaches", new List<string>());

			foreach (Incident.Service affectedService in incidnet.AffectedServices)
			{
				if (!string.IsNullOrEmpty(affectedService.DisplayName))
				{
					affectedServiceInformation["AffectedServiceNames"].Add(affectedService.DisplayName);
				}

				if (!string.IsNullOrEmpty(affectedService.Priority))
				{
					affectedServiceInformation["AffectedServicePriorities"].Add(affectedService.Priority);
				}

				if (!string.IsNullOrEmpty(affectedService.Status))
				{
					affectedServiceInformation["AffectedServiceStatuses"].Add(affectedService.Status);
				}

				if (!string.IsNullOrEmpty(affectedService.ObjectStatus))
				{
					affectedServiceInformation["AffectedServiceObjectStatuses"].Add(affectedService.ObjectStatus);
				}

				if (!string.IsNullOrEmpty(affectedService.Classification))
				{
					affectedServiceInformation["AffectedServiceClassifications"].Add(affectedService.Classification);
				}

				if (!string.IsNullOrEmpty(affectedService.ServiceOwner.Username))
				{
					affectedServiceInformation["AffectedServiceOwners"].Add(affectedService.ServiceOwner.Username);
				}
			}

			// Determine which SLOs caused warnings or breaches
			foreach (Incident.SLO slo in incidnet.SLOs)
			{
				// An SLO display name looks like this: "Resolution time (corr.)"
				// So, display name != SLO type name

				if (slo.Properties["Status"].Contains("Warning"))
				{
					affectedServiceInformation["CausedSLOWarnings"].Add(slo.DisplayName);
				}
				else if (slo.Properties["Status"].Contains("Breached"))
				{
					affectedServiceInformation["CausedSLOBreaches"].Add(slo.DisplayName);
				}
			}

			// Each non-empty list is joined with a comma before and after every entry. For
			// example, ["A","B"] becomes ",A,B,", so every name is enclosed by commas on both
			// sides.
			for (int i = 0; i < affectedServiceInformation.Keys.Count; i++)
			{
				string key = affectedServiceInformation.Keys.ElementAt(i);
				List<string> values = affectedServiceInformation[key];
				if (values.Count > 0)
				{
					string combined = ",";

					foreach (string value in values)
					{
						combined += value;
						combined += ",";
					}

					EventParameters.Add(key, combined);
				}
			}

            EventParameters.Add("System.WorkItemAssignedToUser", incidnet.AssignedAnalyst.Username);
            EventParameters.Add("System.WorkItemAssignedToUser_DisplayName", incidnet.AssignedAnalyst.DisplayName);

            // Only the first affected user is exported; with none, these two parameters are left
            // out.
            if (incidnet.AffectedUsers.Length > 0)
            {
                EventParameters.Add("System.WorkItemAffectedUser", incidnet.AffectedUsers[0].Username);
                EventParameters.Add("System.WorkItemAffectedUser_DisplayName", incidnet.AffectedUsers[0].DisplayName);
            }

            // Event parameters
            if (strTask.Equals("SLAWarning"))
            {
                EventParameters.Add("CausedSLOWarningRecently", "1");
            }

            if (strTask.Equals("SLABreached"))
            {
                EventParameters.Add("CausedSLOBreachRecently", "1");
            }

			// Specifying properties
			SpecifyingProperties.Add("Title", EventParameters["Title"]);
			SpecifyingProperties.Add("Description", EventParameters["Description"]);
			SpecifyingProperties.Add("Status", EventParameters["Status"]);

			// Urgency
			Urgencies urgencies;
			// Only the first value is used. Enum.TryParse here ignores case and also accepts
			// numbers, so "high" and "3" both give High. A number such as "7" also succeeds with
			// an unnamed value, which EventSeverity then turns into null.
			string[] urgencyParameterValues = EventParameters.GetValues("Urgency");
			if (urgencyParameterValues != null && urgencyParameterValues.Length > 0 && Enum.TryParse<Urgencies>(urgencyParameterValues[0], true, out urgencies))
			{
				Urgency = urgencies;
			}

			// Impact
			Impacts impacts;
			string[] impactParameterValues = EventParameters.GetValues("Impact");
			if (impactParameterValues != null && impactParameterValues.Length > 0 && Enum.TryParse<Impacts>(impactParameterValues[0], true, out impacts))
			{
				Impact = impacts;
			}

			// Priority
			int priority;
			string[] priorityParameterValues = EventParameters.GetValues("Priority");
			// Priority stays null unless the first value is integer text.
			if (priorityParameterValues != null && priorityParameterValues.Length > 0 && int.TryParse(priorityParameterValues[0], out priority))
			{
				Priority = priority;
			}
		}

		/// <summary>
		/// Reads only state set by Parse; called on a fresh instance it writes an empty parameter
		/// set and the default timestamp.
		/// </summary>
		public CXMLMessage ConvertToXml()
		{
			CXMLMessage xmlMessage = CXMLMessage.CreateEventMessage("", "", "ConnectorEvent", "NewConnectorEvent", 0L, "", "", "");
			xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
			xmlMessage.SetTimestamp(UniqueEventTimestamp);

			xmlMessage.AddNodeRecursive(@"mm_message/mm_meta/item[@name=""ExternalTicketID""]/value", ExternalTicketId);

			if (EventSeverity != null)
			{
				// The severity enum's integer value is written as text.
				xmlMessage.PutMetaItem("EAEventSeverity", ((int)EventSeverity).ToString());
			}

			// Exactly one of the two flags, ExternalAlertTypeIsNew or ExternalAlertTypeIsUpdated,
			// is set to "1", depending on IsNewEvent.
			string strExternalAlertTypeNode = @"mm_message/mm_event/param[@name=""ExternalAlertTypeIsNew""]/value";
			if (!IsNewEvent)
			{
				strExternalAlertTypeNode = @"mm_message/mm_event/param[@name=""ExternalAlertTypeIsUpdated""]/value";
			}
			xmlMessage.AddNodeRecursive(strExternalAlertTypeNode, "1");

			foreach (string key in EventParameters.AllKeys)
			{
				// Each parameter becomes a param element whose name attribute is the key.
				string path = string.Format(@"mm_message/mm_event/param[@name=""{0}""]/value", key);
				xmlMessage.AddNodeRecursive(path, EventParameters[key]);
			}

			// Written only when a status is set, such as the closed status Parse assigns for
			// closed or resolved updates.
			if (!string.IsNullOrEmpty(EATicketStatus))
			{
				xmlMessage.AddNodeRecursive(@"mm_message/mm_meta/item[@name=""EATicketStatus""]/value", EATicketStatus);
			}

			return xmlMessage;
		}

		/// <summary>
		/// Builds a line such as "Id: '5', Type: 'NEW', Title: 'Disk full'". Every pair after the
		/// first is preceded by "', ", which closes the previous value, and the final "'" closes
		/// the last one.
		/// </summary>
		public override string ToString()
		{
			NameValueCollection cPrintNVC = new NameValueCollection();

			cPrintNVC.Add(@"Id", ExternalId);
			cPrintNVC.Add(@"Type", IsNewEvent ? "NEW" : "UPDATE");

			// Add own NVC
			cPrintNVC.Add(this.SpecifyingProperties);

			// Print all keys
			StringBuilder cStrB = new StringBuilder();
			foreach (string strKey in cPrintNVC)
			{
				// Add a new line when not first pair
				if (cStrB.Length > 0)
				{
					cStrB.Append(@"', ");
				}

				// Add all values
				cStrB.Append(strKey);
				cStrB.Append(@": '");
				// The indexer joins several values for the same key with commas.
				cStrB.Append(cPrintNVC[strKey]);
			}

			cStrB.Append(@"'");

			return cStrB.ToString();
		}
	}
}
