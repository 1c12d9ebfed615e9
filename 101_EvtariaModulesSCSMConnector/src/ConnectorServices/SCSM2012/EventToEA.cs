/*
 * Turns an incident and a task name into an inbound connector event. Parse copies the incident's
 * properties into the inherited EventParameters collection. It then flattens affected items,
 * services, SLO states, the assigned analyst and the first affected user into extra parameters,
 * and reads urgency, impact and priority back out of that collection. ConvertToXml must run after
 * Parse, because it builds the message from the timestamp, the new/update flag, the derived
 * severity, the ticket status and the parameters that Parse sets. ToString gives a one-line
 * summary from the id, the event type and the values copied into SpecifyingProperties.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement;
using Evtaria.Xml;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evtaria.Modules.SCSMConnector.ConnectorServices.SCSM2012
{
  public class EventToEA : Event, IInteropItemToEA
  {
    #region Type Definition (Enum)
    /// <summary>
    /// Enum.TryParse in Parse matches these names case-insensitively, and it also accepts numeric
    /// strings: "2" gives Medium, while "7" gives an undefined value.
    /// </summary>
    public enum Impacts { Low = 1, Medium = 2, High = 3 };
    public enum Urgencies { Low = 1, Medium = 2, High = 3 };
    #endregion Type Definition (Enum)

    /// <summary>
    /// Holds the Title, Description and Status values copied at the end of Parse, and ToString
    /// appends them after Id and Type.
    /// </summary>
    private NameValueCollection m_SpecifyingProperties = new NameValueCollection();

    #region Public Properties
    private NameValueCollection SpecifyingProperties
    {
      get { return m_SpecifyingProperties; }
      set { m_SpecifyingProperties = value; }
    }
    /// <summary>
    /// Exposes the ticket id that Parse sets from incident.Id.
    /// </summary>
    public string ExternalId { get { return ExternalTicketId; } }
    public DateTime UniqueEventTimestamp { get; set; }
    public bool IsNewEvent { get; set; }
    public Urgencies? Urgency { get; set; }
    public Impacts? Impact { get; set; }
    public int? Priority { get; set; }
    /// <summary>
    /// Derived from Urgency alone, so Impact and Priority never affect it: High gives Critical,
    /// Medium gives Major and Low gives Low.
    /// </summary>
    public AlertSeverities? EventSeverity
    {
      get
      {
        // HIGH -> EA_SEVERITY_HIGH
        // MEDIUM -> EA_SEVERITY_NORMAL
        // LOW -> EA_SEVERITY_LOW

        if (!Urgency.HasValue)
          return null;

        switch (Urgency.Value)
        {
          case Urgencies.High:
            return AlertSeverities.Critical;

          case Urgencies.Medium:
            return AlertSeverities.Major;

          case Urgencies.Low:
            return AlertSeverities.Low;
        }

        // Reached when Urgency holds an undefined number, for example one parsed from "7", so
        // ConvertToXml then writes no severity meta item.
        return null;
      }
    }
    #endregion Public Properties

    #region Parsing
    /// <summary>
    /// Precondition: strTask must be non-null, and the incident must supply non-null
    /// AssignedAnalyst, AffectedUsers, AffectedServices (each with a ServiceOwner) and SLOs,
    /// because each is dereferenced without a check. Update tasks also need a Status property.
    /// </summary>
    public void Parse(Incident incident, string strTask)
    {
      // "Parse"-Function(s) have to using the parameters used in the parameter-sets in the template!

      ExternalTicketId = incident.Id.ToString();

      DateTime dtCurrent;
      // The timestamp is read with the invariant culture: a value without a zone is taken as UTC,
      // and one with an offset is converted to UTC.
      if (DateTime.TryParse(incident.Properties["ForwardTimestamp"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dtCurrent))
        UniqueEventTimestamp = dtCurrent;
      else
      {
        // UniqueEventTimestamp is mandatory for template. Use UTCNow if ForwardTimestamp is null!
        UniqueEventTimestamp = DateTime.UtcNow;
      }

      // Only the exact, case-sensitive task name "UpdateTicketStatus" marks an update; every other
      // task, including the SLA ones, counts as a new event.
      IsNewEvent = !strTask.Equals("UpdateTicketStatus");

      // check if alert state is closed
      if (!IsNewEvent && (incident.Properties["Status"].EndsWith("Closed")
        || incident.Properties["Status"].EndsWith("Resolved")))
      {
        // New events never get a closed status here, even when Status ends with "Closed".
        EATicketStatus = EventToEA.MM_TICKET_STATUS_CLOSED;
      }

      // Copy property list
      foreach (string key in incident.Properties.AllKeys)
      {
        string value = incident.Properties[key];
        // NameValueCollection.Add appends to an existing key instead of replacing it, so the
        // values added below can join earlier ones under the same name.
        this.EventParameters.Add(key, value);
      }

      //Service part
      //Add all items to xml which have to fit to EA templates
      const string s_SpecificationDelimiter = ",";
      // Each list becomes one parameter only if something is added to it; names with no values are
      // never written.
      var providerPropertyValue = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>
        {
          {"System.WorkItemAboutConfigItem", new System.Collections.Generic.List<string>()},
          {"AffectedServiceNames", new System.Collections.Generic.List<string>()},
          {"AffectedServicePriorities", new System.Collections.Generic.List<string>()},
          {"AffectedServiceStatuses", new System.Collections.Generic.List<string>()},
          {"AffectedServiceObjectStatuses", new System.Collections.Generic.List<string>()},
          {"AffectedServiceClassifications", new System.Collections.Generic.List<string>()},
          {"AffectedServiceOwners", new System.Collections.Generic.List<string>()},
          {"CausedSLOWarnings", new System.Collections.Generic.List<string>()},
          {"CausedSLOBreaches", new System.Collections.Generic.List<string>()}
        };

      // Affected items are deduplicated and blank ones are dropped, but service fields below keep
      // duplicates, one entry per service.
      foreach (string affectedItem in incident.AffectedItems.Distinct().Where(s => !string.IsNullOrEmpty(s)))
      {
        providerPropertyValue["System.WorkItemAboutConfigItem"].Add(affectedItem);
      }

      foreach (var service in incident.AffectedServices)
      {
        if (!string.IsNullOrEmpty(service.DisplayName))
          providerPropertyValue["AffectedServiceNames"].Add(service.DisplayName);
        if (!string.IsNullOrEmpty(service.Priority))
          providerPropertyValue["AffectedServicePriorities"].Add(service.Priority);
        if (!string.IsNullOrEmpty(service.Status))
          providerPropertyValue["AffectedServiceStatuses"].Add(service.Status);
        if (!string.IsNullOrEmpty(service.ObjectStatus))
          providerPropertyValue["AffectedServiceObjectStatuses"].Add(service.ObjectStatus);
        if (!string.IsNullOrEmpty(service.Classification))
          providerPropertyValue["AffectedServiceClassifications"].Add(service.Classification);
        if (!string.IsNullOrEmpty(service.ServiceOwner.Username))
          providerPropertyValue["AffectedServiceOwners"].Add(service.ServiceOwner.Username);
      }

      foreach (Incident.SLO sloEntry in incident.SLOs)
      {
        // Warning is tested first, so a status containing both words counts only as a warning; a
        // status with neither adds nothing.
        if (sloEntry.Properties["Status"].Contains("Warning"))
        {
          providerPropertyValue["CausedSLOWarnings"].Add(sloEntry.DisplayName);
        }
        else if (sloEntry.Properties["Status"].Contains("Breached"))
        {
          providerPropertyValue["CausedSLOBreaches"].Add(sloEntry.DisplayName);
        }
      }

      //Fill properties with separator with in case of multi-matches
      for (int i = 0; i < providerPropertyValue.Keys.Count; i++)
      {
        // Keys are taken in the dictionary's enumeration order, which decides the order in which
        // parameters are added.
        string key = providerPropertyValue.Keys.ElementAt<string>(i);
        var listOfPropValues = providerPropertyValue[key];
        if (listOfPropValues.Count > 0)
        {
          // Every value is wrapped by the delimiter: items "A" and "B" give ",A,B,", and a single
          // item "A" gives ",A,".
          string targetValues = s_SpecificationDelimiter;
          foreach (string s in listOfPropValues)
          {
            targetValues = targetValues + s;
            targetValues += s_SpecificationDelimiter;
          }
          EventParameters.Add(key, targetValues);
        }
      }

      // Added unconditionally, so an analyst with null fields still adds the keys with null
      // values.
      this.EventParameters.Add("System.WorkItemAssignedToUser", incident.AssignedAnalyst.Username);
      this.EventParameters.Add("System.WorkItemAssignedToUser_DisplayName", incident.AssignedAnalyst.DisplayName);

      // Send only the first affected user
      if (incident.AffectedUsers.Length != 0)
      {
        this.EventParameters.Add("System.WorkItemAffectedUser", incident.AffectedUsers[0].Username);
        this.EventParameters.Add("System.WorkItemAffectedUser_DisplayName", incident.AffectedUsers[0].DisplayName);
      }

      // The SLA flags are set only for the matching task name, on top of any values found in the
      // SLO loop.
      if (strTask.Equals("SLAWarning"))
      {
        this.EventParameters.Add("CausedSLOWarningRecently", "1");
      }
      if (strTask.Equals("SLABreached"))
      {
        this.EventParameters.Add("CausedSLOBreachRecently", "1");
      }

      // Copy some values for Ticketing Server
      SpecifyingProperties.Add("Title", EventParameters["Title"]);
      // These read the collection after all additions, so a key with several values yields them
      // comma-joined, and a missing key yields null.
      SpecifyingProperties.Add("Description", EventParameters["Description"]);
      SpecifyingProperties.Add("Status", EventParameters["Status"]);

      // Set member values from current data - If it will be sure, that all parameters will be existing in every 
      // event, it's possible to use a index and not a key - EventParameters when calling GetValues()

      string[] values = EventParameters.GetValues("Urgency");
      // Only the first stored value is used, so for "Urgency" = "high" Urgency becomes High and
      // EventSeverity becomes Critical. An unparsable value leaves Urgency null.
      if (values != null && values.Length > 0)
      {
        Urgencies urgency;
        if (Enum.TryParse<Urgencies>(values[0], true, out urgency))
          Urgency = urgency;
      }

      values = EventParameters.GetValues("Impact");
      if (values != null && values.Length > 0)
      {
        Impacts impact;
        if (Enum.TryParse<Impacts>(values[0], true, out impact))
          Impact = impact;
      }

      values = EventParameters.GetValues("Priority");
      if (values != null && values.Length > 0)
      {
        int priority;
        // Parsed with the current culture; a non-numeric value leaves Priority null.
        if (int.TryParse(values[0], out priority))
          Priority = priority;
      }
    }
    #endregion Parsing

    #region Converting
    /// <summary>
    /// Reads the state set by Parse, so calling it on a fresh instance sends the default timestamp
    /// and no parameters.
    /// </summary>
    public CXMLMessage ConvertToXml()
    {
      // Create new Default Event
      CXMLMessage xmlEvent = CXMLMessage.CreateEventMessage(string.Empty, string.Empty, "ConnectorEvent", "NewConnectorEvent", 0, string.Empty, string.Empty, string.Empty);

      xmlEvent.SetNodeValue("mm_message/mm_header/@subtype", "inbound");
      xmlEvent.SetTimestamp(UniqueEventTimestamp);
      xmlEvent.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", ExternalTicketId);

      // Check for Alert Severity
      if (EventSeverity != null)
        xmlEvent.PutMetaItem("EAEventSeverity", ((int)EventSeverity).ToString());

      // Decide between Incident new and Update Event
      string strNodePath = (IsNewEvent
        ? "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsNew\"]/value" // set to new event
        : "mm_message/mm_event/param[@name=\"ExternalAlertTypeIsUpdated\"]/value"); // set to update event
      // Exactly one of the two flags is written, chosen by IsNewEvent.
      xmlEvent.AddNodeRecursive(strNodePath, "1");

      // Time conversion is turned off because the loop below already parses dates with
      // AdjustToUniversal, so they reach the collection in UTC.
      XmlEventParameterCollection collXmlMessageParameters = new XmlEventParameterCollection()
      {
        ConvertTimesToUtcOnSetParam = false
      };

      // append all parameters assigned in this connector
      foreach (string strCurrentName in EventParameters.AllKeys)
      {
        if (string.IsNullOrEmpty(strCurrentName))
          continue;

        string strCurrentValue = EventParameters[strCurrentName];
        // The indexer joins repeated values with commas and returns null for a key that holds no
        // non-null value; such keys are skipped.
        if (strCurrentValue == null) continue;

        DateTime dtResult;
        // Any value that parses as a date is sent typed as DateTime, whatever its key; other
        // values are sent as strings, and empty ones are left out.
        if (DateTime.TryParse(strCurrentValue, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dtResult))
          collXmlMessageParameters.SetParamIfHasValue<DateTime>(strCurrentName, dtResult, XmlEventParameterTypes.DateTime);
        else
          // add as string
          collXmlMessageParameters.SetParamIfNotEmpty(strCurrentName, strCurrentValue.ToString(), XmlEventParameterTypes.String);
      }

      // put all parameters to event
      xmlEvent.PutEventParameters(collXmlMessageParameters, true);

      // check alert state to set 2|Closed|2
      if (!string.IsNullOrEmpty(EATicketStatus))
        xmlEvent.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value", EATicketStatus);

      // The ticket status meta item appears only after Parse has marked an update as closed.
      return xmlEvent;
    }
    #endregion Converting

    #region Helper Functions
    /// <summary>
    /// Truncates to 30 characters, so a 45-character value keeps its first 30. A null value would
    /// throw at the Length check.
    /// </summary>
    private void AddSpecifyingProperty(string strName, string strValue)
    {
      // "param_icm_specifying" parameter has to have a maximum length of 30 characters
      if (strValue.Length > 30)
        strValue = strValue.Substring(0, 30);

      SpecifyingProperties.Add(strName, strValue);
    }
    #endregion Helper Functions

    #region Converting
    /// <summary>
    /// Produces, for example, "Id: '42', Type: 'NEW', Title: 'x', Description: 'y', Status:
    /// 'Active'".
    /// </summary>
    public override string ToString()
    {
      NameValueCollection collection = new NameValueCollection();
      collection.Add("Id", ExternalId);
      collection.Add("Type", (IsNewEvent) ? "NEW" : "UPDATE" );
      // Adding the whole collection copies each of its keys after Id and Type.
      collection.Add(SpecifyingProperties);

      StringBuilder strbuilder = new StringBuilder();
      // Enumerating a NameValueCollection yields its keys, and the indexer returns each key's
      // values comma-joined.
      foreach (string strKey in collection)
      {
        // The closing quote of each earlier value is written only when the next key starts, and
        // the final one is appended after the loop.
        if (strbuilder.Length > 0)
          strbuilder.Append("', ");

        strbuilder.Append(strKey);
        strbuilder.Append(": '");
        strbuilder.Append(collection[strKey]);
      }

      strbuilder.Append("'");

      return strbuilder.ToString();
    }
    #endregion Converting
  }
}
