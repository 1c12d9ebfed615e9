/*
 * Polls a help desk incident web service for new and modified incidents, turns them into alert
 * queue items, and writes alert status changes and annotations back to the incidents. Connect
 * builds the SOAP client, then IsConnectionHealthy probes it and raises mapped
 * ConnectionExceptions on failure. PullNewIncidents queues New items, registers each unseen
 * incident through EventDataManager under the sub-service name, and stores the polled array.
 * PullModifiedIncidents skips the incidents in that array and compares the rest with their stored
 * snapshots to queue Modified or Closed items. UpdateAlert and CreateIncident work in the other
 * direction, driving incident actions from alert messages and remote requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using Evtaria.Common.Definitions.EnterpriseAlert;
using System.Net.Security;
using Evtaria.Modules.BMCRConnector.Models;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Data;
using System.Net;
using Evtaria.Modules.BMCRConnector.Exceptions;
using System.Reflection;
using Evtaria.Modules.BMCRConnector.Extensions;
using Evtaria.Xml;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using TrackedEvent = Evtaria.Modules.BMCRConnector.Events.TrackedEvent;

namespace Evtaria.Modules.BMCRConnector
{
  /// <summary>
  /// Keeps two pieces of state across calls: the sub-service name that keys every tracked-event
  /// lookup, and the array from the latest new-incident poll, which the modified-incident poll
  /// reads so an incident is not reported twice in one cycle. Service is only set by Connect, so
  /// the pulling and update methods expect Connect to have run first.
  /// </summary>
  public class ConnectionJALVINO : Connection
  {
    /// <summary>
    /// Passed as the service name to every EventDataManager call, so tracked incidents are read and
    /// written per sub-service name.
    /// </summary>
    string strSubServiceName;

    /// <summary>
    /// Reset to an empty array at the start of each PullNewIncidents call and replaced with the
    /// full result only when that poll gets past its null check; PullModifiedIncidents matches
    /// tracked incident numbers against it.
    /// </summary>
    private GetListOutputMapGetListValues[] lastPolledEvents;

    /// <summary>
    /// Created by Connect and carries the credentials, endpoint URL and certificate callback used
    /// by every request in this class.
    /// </summary>
    public EVTARIA_IncidentInterface_WSService Service { get; set; }

    public ConnectionJALVINO(ConnectionSettings settings, string SubServiceName, CTraceLogger logger)
        : base(settings)
    {

      strSubServiceName = string.Empty;

      // Falls back to the default trace logger when the caller passes none.
      Logger = logger ?? CTraceLogger.GetDefaultLogger();

      strSubServiceName = SubServiceName;

    }

    /// <summary>
    /// The URL and certificate callback must be in place before the health check sends its query.
    /// The health check either returns true or throws a ConnectionException, so callers see
    /// connection failures as exceptions rather than as false.
    /// </summary>
    public override bool Connect()
    {
      Service = new EVTARIA_IncidentInterface_WSService();

      Service.AuthenticationInfoValue = new AuthenticationInfo
      { 
        userName = Settings.Username,
        password = Settings.Password
      };
      // The configured URL loses its last '&' parameter and gains the incident interface as its
      // webService parameter; see GetTrimmedServiceUrl for a worked example.
      Service.Url = GetTrimmedServiceUrl(Settings.WebServiceUrl) + "&webService=" + InterfaceUrls.IncidentInterface;

      if (Settings.IgnoreSSLWarnings)
      {
        // The host is taken once from the final URL; if the URL does not parse, serviceHost stays
        // null and the callback below applies normal validation to every request.
        string serviceHost = Uri.TryCreate(Service.Url, UriKind.Absolute, out Uri serviceUri) ? serviceUri.Host : null;
        // Certificate errors are ignored only for HttpWebRequest senders whose request host equals
        // the service host, compared case-insensitively; any other sender passes only when there
        // are no SSL policy errors.
        Service.ServerCertificateValidationCallback = (sender, certificate, chain, error) =>
          (serviceHost != null && sender is HttpWebRequest request && string.Equals(request.RequestUri.Host, serviceHost, StringComparison.OrdinalIgnoreCase))
            ? IgnoreCertificate(sender, certificate, chain, error)
            : error == SslPolicyErrors.None;
      }
      else
      {
        // Clearing the callback leaves certificate validation to the default handling.
        Service.ServerCertificateValidationCallback = null;
      }

      // Pull results from this connection are marked as local time.
      PullResultDateTimeKind = DateTimeKind.Local;
      AutoDetectDateFormat();

      return IsConnectionHealthy();
    }

    /// <summary>
    /// Sends one list query and classifies the outcome: it returns true when the query succeeds or
    /// reports no matching entries, and throws a ConnectionException with a status code and message
    /// key for SSL, timeout, authentication, date-format and other failures. It never returns
    /// false.
    /// </summary>
    public override bool IsConnectionHealthy()
    {
      Logger.LogDebug("Using client with ID JALVINO.");
      try
      {
        Logger.LogDebug("Trying configured date format: " + Settings.QueryDateFormat);

        // A fixed instant rather than the clock, so the logged formatted value is the same on
        // every run and only the configured date format varies.
        DateTime now = new DateTime(2000, 5, 21, 15, 0, 0, 0, DateTimeKind.Utc);

        string nowFormatted = FormatQueryDate(now);

        Logger.LogDebug("Trying formatted date " + nowFormatted);

        Logger.LogDebug("Trying with Qualification:");

        Logger.LogDebug("'Reported Date' < \"" + nowFormatted + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"");

        // The qualification requires Status to equal both Pending and Resolved, which no record
        // can satisfy. A reachable, authenticated server therefore answers with the no-match error
        // ERROR (302), which the catch below treats as healthy. The server still has to parse the
        // formatted date, which is how a bad date format shows up. The third argument is the
        // record limit, here "0".
        Service.HelpDesk_QueryList_Service("'Reported Date' < \"" + nowFormatted + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"", "", "0");
      }
      catch (WebException wex)
      {
        if (wex.Status == WebExceptionStatus.TrustFailure || wex.Status == WebExceptionStatus.SecureChannelFailure)
        {
          Logger.LogError("Failed to connect to web service. SSL error. " + wex.Message);
          // Trust and secure-channel failures get code 18001, so callers can tell SSL problems
          // apart from the generic connection code 18000.
          throw new ConnectionException("SSL Error.", ConnectionStatusCodes.ErrorConnection, 18001, "SERVICE_STATUS_ERROR_SSL");
        }
        else if (wex.Status == WebExceptionStatus.Timeout)
        {
          Logger.LogError("Failed to connect to web service. Timeout.");
          // Timeouts get their own status code ErrorTimeout and code 18002.
          throw new ConnectionException("Connection Timeout.", ConnectionStatusCodes.ErrorTimeout, 18002, "SERVICE_STATUS_ERROR_TIMEOUT");
        }
        else
        {
          Logger.LogError($"Failed to connect to web service : " + Service.Url + ". " + wex.Message);
          throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
        }
      }
      catch (Exception e)
      {
        // ERROR (302) means no entries matched, which is the expected answer to the probe above,
        // so the connection counts as healthy.
        if (e.Message.Contains("ERROR (302)"))
        {
          return true;
        }
        else if (e.Message.Contains("ARERR [623]"))
        {
          // ARERR [623] in the message is classified as failed authentication with code 18010.
          Logger.LogError("Connection to web service failed. Authentication failed.");
          throw new ConnectionException("Authentication failed. ", ConnectionStatusCodes.ErrorConnection, 18010, "SERVICE_STATUS_ERROR_AUTHENTICATION");
        }
        else if (e.Message.Contains("ERROR (8957)") || e.Message.Contains("ERROR (313)"))
        {
          // Both ERROR (8957) and ERROR (313) are reported as a bad date format with code 18020,
          // the failure the fixed test date is meant to surface.
          Logger.LogError("Failed to connect to web service. Invalid date format. " + e.ToString());
          throw new ConnectionException("Failed to connect to web service. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
        }
        else
        {
          Logger.LogError($"Connection to web service: " + Service.Url + $" failed. " + e.Message);
          throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
        }
      }

      return true;
    }

    /// <summary>
    /// Fetches up to nMaxRecords incidents, keeping only number and reported date. The second date
    /// bound is used only when the first is present; for example operators '&gt;' and '&lt;' with
    /// values D1 and D2 give ('Reported Date' &gt; "D1" AND 'Reported Date' &lt; "D2"). Without a
    /// first bound the qualification is empty and the query is unfiltered. A null service result
    /// becomes a null list, a no-match error an empty list.
    /// </summary>
    protected override List<Evtaria.Modules.BMCRConnector.Incidents.BaseIncident> PullBaseIncidents(int nMaxRecords, string dateFilter1 = null, string dateOperator1 = null, string dateFilter2 = null, string dateOperator2 = null)
    {
      try
      {
        string strQuery = "";
        if (!string.IsNullOrEmpty(dateFilter1) && !string.IsNullOrEmpty(dateOperator1))
        {
          strQuery = "'Reported Date' " + dateOperator1 + " \"" + dateFilter1 + "\"";
          if (!string.IsNullOrEmpty(dateFilter2) && !string.IsNullOrEmpty(dateOperator2))
          {
            strQuery = "(" + strQuery + " AND 'Reported Date' " + dateOperator2 + " \"" + dateFilter2 + "\")";
          }
        }

        if (string.IsNullOrEmpty(strQuery))
        {
          Logger.LogDebug(this, nameof(PullBaseIncidents), "", string.Format("Polling {0} Incident(s) without any Qualification.", nMaxRecords));
        }
        else
        {
          Logger.LogDebug(this, nameof(PullBaseIncidents), "", string.Format("Polling {0} Incident(s) with Qualification: {1}", nMaxRecords, strQuery));
        }

        GetListOutputMapGetListValues[] intermediate = Service.HelpDesk_QueryList_Service(strQuery, "", nMaxRecords.ToString());
        return intermediate?.Select(i => new BaseIncident
        {
          Id = i.Incident_Number,
          Timestamp = i.Reported_Date
        }).ToList();
      }
      catch (Exception e)
      {
        if (e.Message.Contains("ERROR (302)")) //No entries matched query.
        {
          return new List<BaseIncident>();
        }
        else if (e.Message.Contains("ERROR (8957)")) //Invalid Incident Quali Format.
        {
          throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
        }
        else
        {
          // Every other failure propagates unchanged to the caller.
          throw;
        }
      }
    }

    /// <summary>
    /// Queries incidents reported after newestReportedDate in Assigned, In Progress or Pending
    /// status, queues a New item for each, starts tracking any incident not yet registered, and
    /// returns the latest reported date seen as the next watermark together with the number of
    /// returned records. A no-match error or a null result returns the unchanged watermark with
    /// count 0 and leaves lastPolledEvents empty.
    /// </summary>
    public override PullResult PullNewIncidents(int nMaxRecords, DateTime newestReportedDate)
    {
      Dictionary<string, object> currentValues = new Dictionary<string, object>();
      List<QueryItemEA> properties = new List<QueryItemEA>();
      var incidentProperties = typeof(GetListOutputMapGetListValues).GetProperties();

      string newestReportedDateFormatted = FormatQueryDate(newestReportedDate);

      // Emptied before querying so that a failed or empty poll does not make PullModifiedIncidents
      // skip incidents from an earlier cycle.
      lastPolledEvents = new GetListOutputMapGetListValues[0];

      try
      {
        GetListOutputMapGetListValues[] result;
        try
        {
          Logger.LogDebug("Polling max. " + nMaxRecords.ToString() + " new Incidents with Qualification: ");
          Logger.LogDebug("'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + StatusType.Assigned.ToString()
             + "\" OR 'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + EnumConverter.StatusTypeToString(StatusType.InProgress)
             + "\" OR 'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\"");
          // Three date-and-status pairs joined by OR: each pair requires a reported date after the
          // watermark and one of the statuses Assigned, In Progress or Pending. The second
          // argument is "0" and the third is the record limit.
          result = Service.HelpDesk_QueryList_Service(
            "'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + StatusType.Assigned.ToString()
            + "\" OR 'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + EnumConverter.StatusTypeToString(StatusType.InProgress)
            + "\" OR 'Reported Date' > \"" + newestReportedDateFormatted + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\"",
            "0",
            nMaxRecords.ToString()
            );
        }
        catch (InvalidOperationException ex)
        {
          // A response that does not match the proxy's types surfaces from deserialization as
          // InvalidOperationException; it is reported as an invalid response with code 18042.
          throw new ConnectionException("Polling failed due to a XML mismatch. That's most likely caused by a modified Remedy web service. As a " +
              "result the configured Client cannot be used for this web service." + Environment.NewLine + ex.ToString(), ConnectionStatusCodes.ErrorConnection, 18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
        }
        catch (Exception e)
        {
          // Only the no-match error is absorbed here, returning the unchanged watermark and count
          // 0. Other errors are rethrown to the outer handlers, which map ERROR (8957) to a
          // date-format error and anything else to a connection error.
          if (!e.Message.Contains("ERROR (302)"))
          {
            Logger.LogDebug("QueryList failed" + e.ToString());
            throw;
          }
          return new PullResult(newestReportedDate, 0);
        }

        if (result == null)
        {
          Logger.LogError($"Failed to pull Incidents. Result is null.");
          // A null result is handled like an empty poll: the watermark stays as it was and the
          // count is 0.
          return new PullResult(newestReportedDate, 0);
        }

        foreach (GetListOutputMapGetListValues incident in result)
        {
          if (incident == null)
          {
            Logger.LogDebug("Incident is null. Skipping..");
            continue;
          }

          try
          {
            // Raises the watermark to the latest reported date in this batch; for example, a
            // watermark of 10:00 and incidents reported at 10:05 and 10:02 return 10:05.
            if (incident.Reported_Date > newestReportedDate)
            {
              newestReportedDate = incident.Reported_Date;
            }

            // A fresh dictionary of the incident's non-null properties, with Urgency and Impact
            // already converted to display strings.
            currentValues = GetIncidentPropertiesAsDict(incident);
            try
            {
              // New incidents carry all six change flags as false, so their alert parameters have
              // the same keys as Modified items, where CheckIncidentForUpdate supplies the real
              // values.
              currentValues.Add("SupportGroupChanged", false);
              currentValues.Add("Impact_Changed", false);
              currentValues.Add("Service_Type_Changed", false);
              currentValues.Add("Status_Changed", false);
              currentValues.Add("Urgency_Changed", false);
              currentValues.Add("Priority_Changed", false);

              // DictParams receives a copy, so clearing currentValues after this step does not
              // empty the queued item.
              properties.Add(
                  new QueryItemEA()
                  {
                    EventId = incident.Incident_Number,
                    EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
                    ChangeType = AlertChangeType.New,
                    DictParams = new Dictionary<string, object>(currentValues)
                  }
              );

              try
              {
                // Registration happens once per incident number and sub-service; a tracking
                // failure is logged and does not remove the item already queued above.
                if (!EventDataManager.IsEventRegistered(incident.Incident_Number, strSubServiceName))
                {
                  // The snapshot stores Impact, Priority, Service type, Status, assigned group and
                  // Urgency as strings; CheckIncidentForUpdate later compares the live incident's
                  // ToString values against them.
                  TrackedEvent eventToRegister = new Evtaria.Modules.BMCRConnector.Events.TrackedEvent
                  {
                    ServiceName = strSubServiceName,
                    IncidentID = incident.Incident_Number,
                    Impact = incident.Impact?.ToString(),
                    Priority = incident.Priority?.ToString(),
                    ServiceType = incident.Service_Type.ToString(),
                    Status = incident.Status.ToString(),
                    SupportGroup = incident.Assigned_Group,
                    Urgency = incident.Urgency?.ToString(),
                    InsertTimestamp = DateTime.UtcNow
                  };

                  EventDataManager.RegisterNewEvent(eventToRegister);
                }
              }
              catch (Exception ex)
              {
                Logger.LogError("Failed to track the incident with the ID " + incident.Incident_Number + " in the EA Database. " + ex.ToString());
              }
            }
            catch (Exception ex)
            {
              Logger.LogError("Failed to add a new Incident. " + ex.ToString());
            }
            currentValues.Clear();
          }
          catch (Exception ex)
          {
            Logger.LogError("Failed to add a new Incident. " + ex.ToString());
          }
        }

        // Stored only after the loop, so PullModifiedIncidents skips every incident in this batch,
        // including ones whose processing failed.
        lastPolledEvents = result;

        // All queued New items are handed over in one batch before the result is returned.
        OnEventsReceived(properties);
        // The count is the length of the returned array, so it includes null entries and incidents
        // whose processing failed.
        return new PullResult(newestReportedDate, result.Length);
      }
      catch (ConnectionException ex)
      {
        Logger.LogDebug("Failed to pull incidents. Exception:");
        Logger.LogDebug(ex.ToString());
        // ConnectionExceptions raised in the inner blocks are logged at debug level and passed on
        // to the caller.
        throw ex;
      }
      catch (Exception e)
      {
        if (e.Message.Contains("ERROR (302)"))
        {
          return new PullResult(newestReportedDate, 0);
        }
        else if (e.Message.Contains("ERROR (8957)"))
        {
          Logger.LogError("Failed to pull incidents. " + e.ToString());
          throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
        }
        else
        {
          Logger.LogDebug("Failed to pull incidents. Exception:");
          Logger.LogDebug(e.ToString());
          Logger.LogError("Failed to pull incidents. " + e.ToString());
          throw new ConnectionException("Third party pulling failed." + e.ToString(), ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
        }
      }
    }

    /// <summary>
    /// Queries incidents modified after newestModifyDate, advances that watermark from their
    /// Last_Modified_Date values, and, for each tracked incident of this sub-service that was not
    /// in the last new-incident batch, queues a Closed or Modified item. Every failure inside this
    /// method is logged and answered with the current watermark and a count of 0. On success the
    /// count is the number of queued items.
    /// </summary>
    public override PullResult PullModifiedIncidents(int nMaxRecords, DateTime? newestModifyDate)
    {
      List<QueryItemEA> properties = new List<QueryItemEA>();

      GetListOutputMapGetListValues[] lastModifiedIncidents = new GetListOutputMapGetListValues[0];
      List<TrackedEvent> trackedIncidents = new List<TrackedEvent>();

      if (Service == null)
      {
        Logger.LogError($"Failed to pull modified Incidents. Service-Client is null.");
        // Without a client there is nothing to query, so the watermark is returned unchanged.
        return new PullResult(newestModifyDate, 0);
      }

      try
      {
        try
        {
          // Tracked incidents are loaded first; if the store cannot be read, the poll ends without
          // querying the service.
          trackedIncidents = EventDataManager.GetRegisteredEvents(strSubServiceName);
        }
        catch (Exception ex)
        {
          Logger.LogError("Failed to retrieve modified Incidents from EA DB. " + ex.ToString());
          return new PullResult(newestModifyDate, 0);
        }
        
        try
        {
          // A null watermark cannot be formatted into the qualification, so nothing is polled.
          if (!newestModifyDate.HasValue)
          {
            Logger.LogError("Failed to process modified Incidents. ModifyDate is null.");
            return new PullResult(newestModifyDate, 0);
          }

          string strnewestModifyDate = FormatQueryDate((DateTime)newestModifyDate);

          // Only the modification date filters the query; whether an incident matters is decided
          // later by matching it against the tracked incidents.
          lastModifiedIncidents = Service.HelpDesk_QueryList_Service("'Last Modified Date' > \"" + strnewestModifyDate + "\"", "", nMaxRecords.ToString());

          if (lastModifiedIncidents == null)
          {
            Logger.LogError("Failed to retrieve modified Incidents from Remedy. Results are null. ");
            return new PullResult(newestModifyDate, 0);
          }
        }
        catch (InvalidOperationException ex)
        {
          throw new ConnectionException("Polling failed due to a XML mismatch. That's most likely caused by a modified Remedy web service. As a " +
              "result the configured Client cannot be used for this web service." + Environment.NewLine + ex.ToString(), ConnectionStatusCodes.ErrorConnection, 18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
        }
        catch (Exception ex)
        {
          if (ex.Message.Contains("ERROR (302)")) //No entries matched query.
          {
            return new PullResult(newestModifyDate, 0);
          }
          else if (ex.Message.Contains("ERROR (8957)")) //Invalid Incident Quali Format.
          {
            // Here a date-format error is only logged, and the watermark is returned unchanged.
            Logger.LogError("Failed to pull incidents. Invalid date format: " + newestModifyDate.ToString() + ". " + ex.ToString());
            return new PullResult(newestModifyDate, 0);
          }
          else
          {
            Logger.LogError("Failed to pull incidents. " + ex.ToString());
            return new PullResult(newestModifyDate, 0);
          }
        }

        try
        {
          foreach (GetListOutputMapGetListValues incident in lastModifiedIncidents)
          {
            try
            {
              if (incident == null)
              {
                Logger.LogError("Failed to handle a retrieved mod. incident because it is null.");
                continue;
              }

              if (!String.IsNullOrEmpty(incident.Last_Modified_Date))
              {
                // DateTime.Parse uses the current culture, so the string must be in a form that
                // culture reads; an unparseable value is caught below for that incident alone.
                // Example: a watermark of 09:00 and values 09:30 and 09:10 leave 09:30.
                var lastModifiedDate = DateTime.Parse(incident.Last_Modified_Date);
                if (lastModifiedDate > newestModifyDate)
                {
                  newestModifyDate = lastModifiedDate;
                }
              }
            }
            catch (Exception ex)
            {
              Logger.LogError("Failed to handle a retrieved modified incident." + ex.ToString());
            }
          }
        }
        catch (Exception ex)
        {
          Logger.LogError("Error while iterating through the polled incidents. " + ex.ToString());
          return new PullResult(newestModifyDate, 0);
        }

        try
        {
          // This loop works from the tracked list, not the query result, so an incident that was
          // modified but is not tracked is ignored.
          foreach (TrackedEvent trackedEvent in trackedIncidents)
          {
            if (trackedEvent == null)
            {
              Logger.LogError("Failed to handle a tracked incident because it is null.");
              continue;
            }

            try
            {
              // Only handle tracked incidents that were not in the list of newly polled incidents
              if (lastPolledEvents?.FirstOrDefault(inc => inc != null && inc.Incident_Number == trackedEvent.IncidentID) == null)
              {
                // Tracked incidents missing from this modification batch produce no item.
                var itemToSend = lastModifiedIncidents.FirstOrDefault(r => r.Incident_Number == trackedEvent.IncidentID);
                if (itemToSend != null)
                {
                  var currentValues = GetIncidentPropertiesAsDict(itemToSend);
                  // Computed before the closed check, so the six change flags are present in
                  // DictParams for Closed items too.
                  bool IsIncidentChanged = CheckIncidentForUpdate(itemToSend, trackedEvent, currentValues);

                  // If the incident has the status type which should close EA alerts then close it
                  if (itemToSend.Status.ToString() == Settings.MapEAClosedToIncidentStatus)
                  {
                    // A status whose enum name equals Settings.MapEAClosedToIncidentStatus closes
                    // the alert and stops tracking the incident, so it is not reported again.
                    properties.Add(
                      new QueryItemEA()
                      {
                        EventId = trackedEvent.IncidentID,
                        ChangeType = AlertChangeType.Closed,
                        EventSeverity = IncidentSeverityToEASeverity(itemToSend.Priority),
                        DictParams = currentValues
                      }
                    );

                    EventDataManager.RemoveRegisteredEvent(trackedEvent.IncidentID, strSubServiceName);
                  }
                  // Else: Just update the alert with the corresponding values.
                  else if (IsIncidentChanged || !Settings.ConditionalUpdateEventsEnabled)
                  {
                    // With ConditionalUpdateEventsEnabled off, every tracked incident in the batch
                    // is sent as Modified even when no compared field changed; with it on, only
                    // when CheckIncidentForUpdate found a change.
                    properties.Add(
                      new QueryItemEA()
                      {
                        EventId = trackedEvent.IncidentID,
                        EventSeverity = IncidentSeverityToEASeverity(itemToSend.Priority),
                        ChangeType = AlertChangeType.Modified,
                        DictParams = currentValues
                      }
                    );

                    // The stored snapshot is replaced with the current values, so the next
                    // comparison starts from them.
                    EventDataManager.UpdateRegisteredIncident(Evtaria.Modules.BMCRConnector.Extensions.TrackedEvent.FromExternalIncident(itemToSend, strSubServiceName));
                  }
                }
              }
            }
            catch (Exception ex)
            {
              Logger.LogError("Failed process modified incidents. " + ex.ToString());
            }
          }
        }
        catch (Exception ex)
        {
          Logger.LogError("Error while iterating through the tracked incidents. " + ex.ToString());
          return new PullResult(newestModifyDate, 0);
        }

        OnEventsReceived(properties);
        // Returns the advanced watermark and the number of queued Closed and Modified items.
        return new PullResult(newestModifyDate, properties.Count);
      }
      catch (Exception ex)
      {
        Logger.LogError("Failed process modified incidents. " + ex.ToString());
        return new PullResult(newestModifyDate, 0);
      }
    }

    /// <summary>
    /// Applies an alert change to the matching incident: status updates for accepted or closed
    /// alerts go through ChangeIncidentStatus, and annotations become incident comments. The
    /// incident number and group come from the event parameters, the rest from the meta items.
    /// Every path, including failures, which are only logged, returns the original message
    /// unchanged.
    /// </summary>
    public override async Task<CXMLMessage> UpdateAlert(CXMLMessage kernelMessage)
    {
      try
      {
        XmlEventParameterCollection cEParams = kernelMessage.GetEventParameters2();
        XmlEventParameterCollection cMetaItems = kernelMessage.GetMetaItems2();

        string strEATicketID = cMetaItems.GetParamValue("EATicketID");
        string strIncident_number = cEParams.GetParamValue("Incident_Number");
        string strSupportGroup = cEParams.GetParamValue("Assigned_Group");
        string strResolutionText = cMetaItems.GetParamValue("EAResolutionText");
        string strResolvedBy = cMetaItems.GetParamValue("EAResolvedBy");
        string strNewEAAlertStatus = cMetaItems.GetParamValue("EATicketStatus");
        string strEANotificationType = cMetaItems.GetParamValue("EANotificationType");
        string strAnnotationText = cMetaItems.GetParamValue("EAAnnotationText");
        string strAnnotationUser = cMetaItems.GetParamValue("EAAnnotationUser");
        string strAssignee = kernelMessage.GetServiceAddressTo().ToString();

        // When the resolving user equals the message's target service address, ignoring case, the
        // change is logged as external and nothing is written back.
        if (string.Equals(strAssignee, strResolvedBy, StringComparison.OrdinalIgnoreCase))
        {
          Logger.LogDebug("Alert with ID " + strEATicketID + " was closed externally.");
          return kernelMessage;
        }

        if (strEANotificationType == "TicketStatusUpdate")
        {
          // Status changes without a resolving user are not forwarded.
          if (string.IsNullOrEmpty(strResolvedBy))
          {
            return kernelMessage;
          }

          string firstname = "";
          string lastname = "";
          string userFirstname = "";
          string userLastname = "";
          string fullname = "";

          bool error = false;
          try
          {
            // Looks up the resolver by login ID; embedded double quotes are doubled so the value
            // stays inside the quoted qualification string.
            Service.Foundation_GetPersonData_Service("'Remedy Login ID' = \"" + strResolvedBy.Replace("\"", "\"\"") + "\""
                , ""
                , ""
                , out firstname
                , out lastname
                , out userFirstname
                , out userLastname
                , out _
                , out _
                , out _
                , out _
                , out _
                , out fullname);
          }
          catch (Exception e)
          {
            // Only a no-match answer marks the user as unknown. Any other lookup failure is
            // swallowed and processing continues with empty names, so the display name falls back
            // to the login ID.
            if (e.Message.Contains("ERROR (302)")) //No entries matched query.
            {
              error = true;
            }
          }

          // For an unknown user no status change is attempted; a comment on the incident explains
          // the failure instead.
          if (error)
          {
            StatusType? newIncidentStatus = null;
            string newIncidentStatusStr = string.Empty;

            if (strNewEAAlertStatus == "accepted")
            {
              // Spaces are removed, so a configured value such as 'In Progress' becomes
              // 'InProgress' before conversion.
              newIncidentStatusStr = Settings.MapIncidentStatusEAAcknowledged.Replace(" ", string.Empty);
            }
            else if (strNewEAAlertStatus == "closed")
            {
              newIncidentStatusStr = Settings.MapIncidentStatusEAResolved.Replace(" ", string.Empty);
            }
            else
            {
              // Alert statuses other than accepted and closed write nothing.
              return kernelMessage;
            }

            newIncidentStatus = null;

            if (!string.IsNullOrEmpty(newIncidentStatusStr))
            {
              newIncidentStatus = EnumConverter.StringToStatusType(newIncidentStatusStr);
            }
            else
            {
              // An empty mapping means no status change is configured, so only the missing-user
              // comment is written.
              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to set EA User " + strResolvedBy + " as assignee. The user does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
              return kernelMessage;
            }

            // The comment names the target status when the mapping converted, and is generic
            // otherwise.
            if (newIncidentStatus != null)
            {
              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to update incident status to " + newIncidentStatus.ToString() + ". EA User " + strResolvedBy + " does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
            }
            else
            {
              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to update incident. EA User " + strResolvedBy + " does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
            }

            Logger.LogError("Failed to update incident. The provided EA login ID does not match an existing login ID in BMC Remedy");
            return kernelMessage;
          }

          // Display name for comments: 'First Last' when both parts were found, otherwise the
          // login ID.
          if (string.IsNullOrEmpty(firstname) || string.IsNullOrEmpty(lastname))
          {
            userFirstname = strResolvedBy;
          }
          else
          {
            userFirstname = firstname + " " + lastname;
          }

          switch (strNewEAAlertStatus)
          {
            case "accepted":
              try
              {
                // Uses the acknowledged mapping; a failure is logged and the message is still
                // returned.
                await ChangeIncidentStatus(strIncident_number, "acknowledged", Settings.MapIncidentStatusEAAcknowledged, strResolvedBy, userFirstname, strResolutionText);

              }
              catch (Exception ex)
              {
                Logger.LogError("Failed to either set incident with ID " + strIncident_number + " in the remedy system to in progress or to add workinfo to that incident. " + ex.ToString());
              }
              break;

            case "closed":
              try
              {
                // Tracking is removed before the status change, so the incident stops being
                // tracked even if the change fails.
                EventDataManager.RemoveRegisteredEvent(strIncident_number, strSubServiceName);
                await ChangeIncidentStatus(strIncident_number, "closed", Settings.MapIncidentStatusEAResolved, strResolvedBy, userFirstname, strResolutionText);
              }
              catch (Exception ex)
              {
                Logger.LogError("Failed to close incident with ID " + strIncident_number + " in the remedy system. " + ex.ToString());
              }
              break;

            default:
              return kernelMessage;
          }
        }
        else if (strEANotificationType == "TicketAnnotation")
        {
          if (!string.IsNullOrEmpty(strAnnotationText))
          {
            if (string.IsNullOrEmpty(strAnnotationUser))
            {
              // Annotations without an author are posted under the name 'User'.
              strAnnotationUser = "User";
            }

            await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), strAnnotationUser, strAnnotationText, "", "", "", "", "", "", "", ""));
            Logger.LogInfo("Added annotation from mobile app to incident " + strIncident_number);
          }
          else
          {
            Logger.LogError("Failed to add annotation from mobile app to incident " + strIncident_number + ". Annotation is empty.");
          }
        }

        return kernelMessage;
      }
      catch (Exception ex)
      {
        Logger.LogError("Failed to handle alert status change. " + ex.ToString());
        return kernelMessage;
      }
    }

    /// <summary>
    /// Moves an incident to the status named by strNewIncidentStatus, stepping through In Progress
    /// when the target needs it, then reads the incident back and adds comments only if the status
    /// really changed. An unsupported status is logged and skipped, an empty mapping adds just a
    /// note, and any service error is logged rather than thrown.
    /// </summary>
    private async Task ChangeIncidentStatus(string strIncident_Number, string strNewEAAlertStatus, string strNewIncidentStatus, string strResolvedBy, string strFullName, string strResolutionText)
    {
      // HelpDesk_Query_Service returns every incident field through out parameters, so each needs
      // a local; only Assignee and Status are read afterwards.
      string Assigned_Group_Shift_Name;
      string Assigned_Support_Company;
      string Assigned_Support_Organization;
      // Assignee and Status need initial values because they are read after the lambdas that
      // assign them, and definite-assignment analysis cannot see a lambda run.
      string Assignee = "";
      string Categorization_Tier_1;
      string Categorization_Tier_2;
      string Categorization_Tier_3;
      string City;
      string Closure_Manufacturer;
      string Closure_Product_Category_Tier1;
      string Closure_Product_Category_Tier2;
      string Closure_Product_Category_Tier3;
      string Closure_Product_Model_Version;
      string Product_Name;
      string Company;
      string Contact_Company;
      Contact_SensitivityType? Contact_Sensitivity;
      string Country;
      string Department;
      string Summary;
      string Notes;
      string First_Name = "";
      ImpactType? Impact;
      string Last_Name = "";
      string Manufacturer;
      string Middle_Initial;
      string Organization;
      string Phone_Number;
      PriorityType? Priority;
      int? Priority_Weight;
      string Product_Categorization_Tier_1;
      string Product_Categorization_Tier_2;
      string Product_Categorization_Tier_3;
      string Product_Model_Version;
      string ProductName;
      string Region;
      Reported_SourceType? Reported_Source;
      string Resolution;
      string Resolution_Category;
      string Resolution_Category_Tier_2;
      string Resolution_Category_Tier_3;
      Service_TypeType? Service_Type;
      string Site;
      string Site_Group;
      StatusType Status = StatusType.New;
      // Captures the caller's resolution text before the default below fills an empty one, so the
      // acknowledgement comment is only added for text the caller supplied.
      string strAckComment = strResolutionText;
      Status_ReasonType? Status_Reason;
      bool Status_ReasonSpecified;
      UrgencyType? Urgency;
      VIPType? VIP;
      string ServiceCI;
      string ServiceCI_ReconID;
      string HPD_CI;
      string HPD_CI_ReconID;
      string HPD_CI_FormName;
      string z1D_CI_FormName;
      string Reported_Date;
      string Target_Date;
      string Submit_Date;
      string Submitted_By;
      string Closed_Date;
      string Required_Resolution_Date;
      string Last_Modified_Date;
      string Last_Modified_By;

      string strParamResBy = string.Empty;

      // For example 'In Progress' becomes 'InProgress', the form later compared with
      // Status.ToString().
      strNewIncidentStatus = strNewIncidentStatus.Replace(" ", string.Empty);

      if (string.IsNullOrEmpty(strResolutionText))
      {
        // For example, strNewEAAlertStatus 'closed' gives the resolution text 'The incident was
        // closed in EA.'.
        strResolutionText = "The incident was " + strNewEAAlertStatus + " in EA.";
      }

      StatusType? newIncidentStatus = EnumConverter.StringToStatusType(strNewIncidentStatus);

      try
      {
        // With OverrideAssignee the resolver becomes the assignee and is passed as the actor in
        // the status actions below; otherwise those actions receive an empty actor.
        if (Settings.OverrideAssignee)
        {
          strParamResBy = strResolvedBy;

          await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETASSIGNEE.ToString(), strResolvedBy, "", "", "", "", "", "", "", "", ""));
        }

        // Reads the current status and assignee before choosing transitions.
        await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out Assigned_Group_Shift_Name, out Assigned_Support_Company, out Assigned_Support_Organization, out Assignee, out Categorization_Tier_1, out Categorization_Tier_2, out Categorization_Tier_3, out City, out Closure_Manufacturer, out Closure_Product_Category_Tier1, out Closure_Product_Category_Tier2, out Closure_Product_Category_Tier3, out Closure_Product_Model_Version, out Product_Name, out Company, out Contact_Company, out Contact_Sensitivity, out Country, out Department, out Summary, out Notes, out First_Name, out Impact, out Last_Name, out Manufacturer, out Middle_Initial, out Organization, out Phone_Number, out Priority, out Priority_Weight, out Product_Categorization_Tier_1, out Product_Categorization_Tier_2, out Product_Categorization_Tier_3, out Product_Model_Version, out ProductName, out Region, out Reported_Source, out Resolution, out Resolution_Category, out Resolution_Category_Tier_2, out Resolution_Category_Tier_3, out Service_Type, out Site, out Site_Group, out Status, out Status_Reason, out Status_ReasonSpecified, out Urgency, out VIP, out ServiceCI, out ServiceCI_ReconID, out HPD_CI, out HPD_CI_ReconID, out HPD_CI_FormName, out z1D_CI_FormName, out Reported_Date, out Target_Date, out Submit_Date, out Submitted_By, out Closed_Date, out Required_Resolution_Date, out Last_Modified_Date, out Last_Modified_By));

        // An incident without an assignee gets the resolver assigned and is read again, so Status
        // reflects the state after the assignment.
        if (string.IsNullOrEmpty(Assignee)) {
          await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETASSIGNEE.ToString(), strResolvedBy, "", "", "", "", "", "", "", "", ""));
          await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out Assigned_Group_Shift_Name, out Assigned_Support_Company, out Assigned_Support_Organization, out Assignee, out Categorization_Tier_1, out Categorization_Tier_2, out Categorization_Tier_3, out City, out Closure_Manufacturer, out Closure_Product_Category_Tier1, out Closure_Product_Category_Tier2, out Closure_Product_Category_Tier3, out Closure_Product_Model_Version, out Product_Name, out Company, out Contact_Company, out Contact_Sensitivity, out Country, out Department, out Summary, out Notes, out First_Name, out Impact, out Last_Name, out Manufacturer, out Middle_Initial, out Organization, out Phone_Number, out Priority, out Priority_Weight, out Product_Categorization_Tier_1, out Product_Categorization_Tier_2, out Product_Categorization_Tier_3, out Product_Model_Version, out ProductName, out Region, out Reported_Source, out Resolution, out Resolution_Category, out Resolution_Category_Tier_2, out Resolution_Category_Tier_3, out Service_Type, out Site, out Site_Group, out Status, out Status_Reason, out Status_ReasonSpecified, out Urgency, out VIP, out ServiceCI, out ServiceCI_ReconID, out HPD_CI, out HPD_CI_ReconID, out HPD_CI_FormName, out z1D_CI_FormName, out Reported_Date, out Target_Date, out Submit_Date, out Submitted_By, out Closed_Date, out Required_Resolution_Date, out Last_Modified_Date, out Last_Modified_By));
        }

        // Transitions: InProgress is set directly; Pending first passes through InProgress unless
        // already there; Resolved first passes through InProgress unless already InProgress or
        // Pending. Example: a New incident targeted at Resolved gets SETINPROGRESS, then
        // SETRESOLVED with the resolution text.
        if (newIncidentStatus != null)
        {
          switch (newIncidentStatus)
          {
            case StatusType.InProgress:
              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETINPROGRESS.ToString(), strParamResBy, "", "", "", "", "", "", "", "", ""));
              break;
            case StatusType.Pending:

              if (Status != StatusType.InProgress)
              {
                await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETINPROGRESS.ToString(), strParamResBy, "", "", "", "", "", "", "", "", ""));
              }

              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETPENDING.ToString(), strParamResBy, "", "", "", "", "", "", "", "", ""));
              break;
            case StatusType.Resolved:

              if (Status != StatusType.InProgress && Status != StatusType.Pending)
              {
                await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETINPROGRESS.ToString(), strParamResBy, "", "", "", "", "", "", "", "", ""));
              }

              await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETRESOLVED.ToString(), strParamResBy, strResolutionText, "", "", "", "", "", "", "", ""));
              break;
            default:
              Logger.LogError("Tried to update BMC Remedy incident status to the unsupported status '" + strNewIncidentStatus + "' . Check your mapping of " + strNewEAAlertStatus + " alerts in the connector configuration");
              return;
          }
        }
        else if (strNewIncidentStatus == string.Empty)
        {
          // A status that did not convert combined with an empty mapping adds only a note, without
          // any status action.
          await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, "The incident was " + strNewEAAlertStatus + " in EA.", "", "", "", "", "", "", "", ""));
          return;
        }
        else
        {
          // A non-empty mapping that does not convert to a status is treated as unsupported.
          Logger.LogError("Tried to update BMC Remedy incident status to the unsupported status '" + strNewIncidentStatus + "' . Check your mapping of " + strNewEAAlertStatus + " alerts in the connector configuration");
          return;
        }

        // Reads the incident again to confirm the transition took effect.
        await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out Assigned_Group_Shift_Name, out Assigned_Support_Company, out Assigned_Support_Organization, out Assignee, out Categorization_Tier_1, out Categorization_Tier_2, out Categorization_Tier_3, out City, out Closure_Manufacturer, out Closure_Product_Category_Tier1, out Closure_Product_Category_Tier2, out Closure_Product_Category_Tier3, out Closure_Product_Model_Version, out Product_Name, out Company, out Contact_Company, out Contact_Sensitivity, out Country, out Department, out Summary, out Notes, out First_Name, out Impact, out Last_Name, out Manufacturer, out Middle_Initial, out Organization, out Phone_Number, out Priority, out Priority_Weight, out Product_Categorization_Tier_1, out Product_Categorization_Tier_2, out Product_Categorization_Tier_3, out Product_Model_Version, out ProductName, out Region, out Reported_Source, out Resolution, out Resolution_Category, out Resolution_Category_Tier_2, out Resolution_Category_Tier_3, out Service_Type, out Site, out Site_Group, out Status, out Status_Reason, out Status_ReasonSpecified, out Urgency, out VIP, out ServiceCI, out ServiceCI_ReconID, out HPD_CI, out HPD_CI_ReconID, out HPD_CI_FormName, out z1D_CI_FormName, out Reported_Date, out Target_Date, out Submit_Date, out Submitted_By, out Closed_Date, out Required_Resolution_Date, out Last_Modified_Date, out Last_Modified_By));

        // The comparison uses the space-stripped mapping, so 'In Progress' matches the enum name
        // InProgress.
        if (Status.ToString() == strNewIncidentStatus)
        {
          if (!string.IsNullOrEmpty(strAckComment) && (strNewEAAlertStatus == "acknowledged"))
          {
            // The acknowledgement text is posted only for acknowledged alerts and only when the
            // caller supplied one.
            await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, strAckComment, "", "", "", "", "", "", "", ""));
          }

          await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, "The incident was " + strNewEAAlertStatus + " in EA.", "", "", "", "", "", "", "", ""));
        }
        else
        {
          // If the read-back status differs, no comment is added and only an error is logged.
          Logger.LogError("Failed to change status of Incident: " + strIncident_Number + " to " + strNewIncidentStatus + " in the remedy system.");
        }
      }
      catch (Exception ex)
      {
        Logger.LogError("Failed to change status of Incident: " + strIncident_Number + "to " + strNewIncidentStatus + " in the remedy system. " + ex.ToString());
      }
    }

    /// <summary>
    /// Creates an incident from a remote request and returns its new number. The assignee needs
    /// both name parts or neither; with both the initial status is InProgress, with neither New,
    /// and an explicit status in the request overrides either. The support group must match an
    /// enabled group by exact name. Parameter problems and failures are raised as JobException with
    /// code 18030.
    /// </summary>
    public override async Task<string> CreateIncident(IncidentEntity newIncident, string EAUserName)
    {
      UrgencyType urgency = EnumConverter.StringToUrgencyType(newIncident.Urgency);
      ImpactType impact = EnumConverter.StringToImpactType(newIncident.Impact);
      Service_TypeType serviceType = EnumConverter.StringToServiceType(newIncident.ServiceType);
      // StringToStatusType can return null, meaning the request sets no explicit status.
      StatusType? status = EnumConverter.StringToStatusType(newIncident.Status);
      string strAssigneeName;
      StatusType incidentStatus;

      if (!string.IsNullOrEmpty(newIncident.AssigneeFirstName) && !string.IsNullOrEmpty(newIncident.AssigneeLastName))
      {
        strAssigneeName = newIncident.AssigneeFirstName + " " + newIncident.AssigneeLastName;
        incidentStatus = StatusType.InProgress;
      }
      else if (!string.IsNullOrEmpty(newIncident.AssigneeFirstName) && string.IsNullOrEmpty(newIncident.AssigneeLastName))
      {
        throw new JobException("Failed to create new incident. When you enter the first name of the assignee, please also enter the last name.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
      }
      else if (!string.IsNullOrEmpty(newIncident.AssigneeFirstName) && string.IsNullOrEmpty(newIncident.AssigneeLastName))
      {
        throw new JobException("Failed to create new incident. When you enter the first name of the assignee, please also enter the last name.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
      }
      else if (string.IsNullOrEmpty(newIncident.AssigneeFirstName) && !string.IsNullOrEmpty(newIncident.AssigneeLastName))
      {
        throw new JobException("Failed to create new incident. When you enter the last name of the assignee, please also enter the first name.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
      }
      else
      {
        strAssigneeName = string.Empty;
        incidentStatus = StatusType.New;
      }

      if (status != null)
      {
        incidentStatus = (StatusType)status;
      }

      OutputMapping9GetListValues[] supportGroups = new OutputMapping9GetListValues[0];
      OutputMapping9GetListValues assignedSupportGroup;

      try
      {
        // Only enabled groups are requested; a null or empty list is treated the same as a failed
        // call.
        supportGroups = Service.Foundation_GetSupportGroupsList("'Status' = \"Enabled\"", "", "");

        if (supportGroups == null || supportGroups.Length == 0)
        {
          throw new Exception();
        }
      }
      catch
      {
        // The original exception is not kept; callers only see the general job error.
        throw new JobException("Failed to create new incident. Could not retrieve support groups. ", JobStatusCodes.ErrorUnknown, 18030, "TASK_STATUS_INCIDENT_ERROR_GENERAL");
      }

      // Exact, case-sensitive match against the request's SupportGroup.
      assignedSupportGroup = supportGroups.FirstOrDefault(g => g.SupportGroupName == newIncident.SupportGroup);

      try
      {
        if (assignedSupportGroup == null)
        {
          throw new JobException("Entered support group either doesn't exist, the user has insufficient permissions to access that support group or it is disabled. ", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }

        // Current local time in the query date format, sent as the work info date.
        string strDateFormatted = FormatQueryDate(DateTime.Now);

        var incident = await Task.Run(() => Service.HelpDesk_Submit_Service(
            assignedSupportGroup.SupportGroupName, // Assigned Group
            "", // Assigned Group Shift Name
            assignedSupportGroup.SupportCompany, // Assigned Support Company
            assignedSupportGroup.SupportOrganization, // Assigned Support Organization
            strAssigneeName, // Assignee
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            "",
            impact, // Impact
            true,
            "",
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            Reported_SourceType.Other, // Reported_Source
            true,
            null,
            null,
            null,
            null,
            serviceType, // Service_Type
            true,
            incidentStatus, // Status
            "CREATE", // What
            null, // VIP
            true,
            newIncident.Description,
            "Created via EA remote action by EA user " + EAUserName + ".",
            urgency, // Urgency
            true,
            null,
            null,
            Work_Info_TypeType.General, // Work_Info_Type
            true,
            strDateFormatted,
            Work_Info_SourceType.Other, // Work_Info_Source
            true,
            null, // VIP
            true,
            null, // Work_Info_View_Access
            true,
            null,
            null, // Status_Reason
            true,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            0,
            true,
            Settings.Username,
            "",
            ""
        ));

        // An empty returned ID counts as a failure and ends up as the general job error below.
        if (string.IsNullOrEmpty(incident))
        {
          throw new Exception();
        }

        return incident;
      }
      catch (JobException)
      {
        // Parameter errors raised above pass through without being turned into general errors.
        throw;
      }
      catch (Exception ex)
      {
        // ERROR (1291053) from the service is reported as invalid parameters rather than a general
        // failure.
        if (ex.Message.Contains("ERROR (1291053)"))
        {
          throw new JobException("Failed to create new incident. One or more entered parameters are invalid.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
        }
        else
        {
          Logger.LogError(this, nameof(CreateIncident), "", "Failed to create new incident: " + Logger.FormatExceptionLogString(ex));
          throw new JobException("Failed to create new incident. ", JobStatusCodes.ErrorUnknown, 18030, "TASK_STATUS_INCIDENT_ERROR_GENERAL");
        }
      }
    }

    /// <summary>
    /// Accepts the certificate whatever the policy errors; Connect only routes requests for the
    /// configured service host here.
    /// </summary>
    private static bool IgnoreCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors error)
    {
      return true;
    }

    /// <summary>
    /// Builds a name-to-value map from every public property of the list record by reflection. Null
    /// values are left out, Urgency and Impact are replaced by display strings, and a property that
    /// fails to read is logged and skipped, so the map may lack keys. An urgency or impact value
    /// outside the four mapped members is stored with a null value.
    /// </summary>
    private Dictionary<string, object> GetIncidentPropertiesAsDict(GetListOutputMapGetListValues incident)
    {
      Dictionary<string, object> values = new Dictionary<string, object>();
      foreach (PropertyInfo pi in typeof(GetListOutputMapGetListValues).GetProperties())
      {
        try
        {
          if (pi.GetValue(incident) != null)
          {
            if (pi.Name == Slots.Urgency)
            {
              // The cast works whether the property is declared as UrgencyType or UrgencyType?,
              // since a nullable holding a value boxes as the underlying enum; the same holds for
              // the Impact cast.
              values.Add(pi.Name, GetUrgencyString((UrgencyType)pi.GetValue(incident)));
            }
            else if (pi.Name == Slots.Impact)
            {
              values.Add(pi.Name, GetImpactString((ImpactType)pi.GetValue(incident)));
            }
            else
            {
              values.Add(pi.Name, pi.GetValue(incident));
            }
          }
        }
        catch (Exception ex)
        {
          if (pi != null)
          {
            Logger.LogError("Failed to read property " + pi.Name + ". " + ex.ToString());
          }
          else
          {
            Logger.LogError("Failed to read property. " + ex.ToString());
          }
        }
      }

      return values;
    }

    /// <summary>
    /// Compares the priority's enum name with the Severities constants: names equal to LOW or
    /// MEDIUM yield Low, HIGH or CRITICAL yield Major, and any other name or a null priority yields
    /// null, which sets a null EventSeverity on the queued item.
    /// </summary>
    private AlertSeverities? IncidentSeverityToEASeverity(PriorityType? priority)
    {
      if (priority == null || !priority.HasValue)
      {
        return null;
      }

      string priorityStr = priority.Value.ToString();

      if (string.IsNullOrEmpty(priorityStr))
      {
        return null;
      }
      if (string.Equals(priorityStr, Severities.LOW))
      {
        return AlertSeverities.Low;
      }
      if (string.Equals(priorityStr, Severities.MEDIUM))
      {
        return AlertSeverities.Low;
      }
      if (string.Equals(priorityStr, Severities.HIGH))
      {
        return AlertSeverities.Major;
      }
      if (string.Equals(priorityStr, Severities.CRITICAL))
      {
        return AlertSeverities.Major;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Maps the four urgency members, Item1Critical through Item4Low, onto the Urgencies constants;
    /// null or any other value gives null.
    /// </summary>
    private string GetUrgencyString(UrgencyType? urgency)
    {
      if (urgency == null || !urgency.HasValue)
      {
        return null;
      }

      if (string.IsNullOrEmpty(urgency.Value.ToString()))
      {
        return null;
      }

      if (object.Equals(urgency, UrgencyType.Item4Low))
      {
        return Urgencies.LOW;
      }

      if (object.Equals(urgency, UrgencyType.Item3Medium))
      {
        return Urgencies.MEDIUM;
      }

      if (object.Equals(urgency, UrgencyType.Item2High))
      {
        return Urgencies.HIGH;
      }

      if (object.Equals(urgency, UrgencyType.Item1Critical))
      {
        return Urgencies.CRITICAL;
      }

      return null;
    }

    /// <summary>
    /// Maps the four impact members, Item1ExtensiveWidespread through Item4MinorLocalized, onto the
    /// Impacts constants; null or any other value gives null.
    /// </summary>
    private string GetImpactString(ImpactType? impact)
    {
      if (impact == null || !impact.HasValue)
      {
        return null;
      }

      if (string.IsNullOrEmpty(impact.Value.ToString()))
      {
        return null;
      }

      if (object.Equals(impact, ImpactType.Item4MinorLocalized))
      {
        return Impacts.Minor;
      }

      if (object.Equals(impact, ImpactType.Item3ModerateLimited))
      {
        return Impacts.Moderate;
      }

      if (object.Equals(impact, ImpactType.Item2SignificantLarge))
      {
        return Impacts.Significant;
      }

      if (object.Equals(impact, ImpactType.Item1ExtensiveWidespread))
      {
        return Impacts.Extensive;
      }

      return null;
    }

    /// <summary>
    /// Cuts the URL before its last '&amp;'; for example '…?server=x&amp;webService=old' becomes
    /// '…?server=x'. A URL without '&amp;', or with '&amp;' only as its first character, is
    /// returned unchanged. Connect then appends its own webService parameter.
    /// </summary>
    private string GetTrimmedServiceUrl(string url)
    {
      int offset = url.LastIndexOf("&");
      if (offset > 0)
      {
        return url.Substring(0, offset);
      }
      else
      {
        return url;
      }
    }

    /// <summary>
    /// Compares the live incident with the tracked snapshot field by field, adds six change flags
    /// to properties, and returns true when any flag is set. Impact, Service_Type, Urgency and
    /// Priority count as unchanged when the live value is null; support group is compared as is and
    /// status by enum name. Example: snapshot Status 'Assigned' and live InProgress set
    /// Status_Changed to true and return true. Adding the flags throws if properties already holds
    /// those keys.
    /// </summary>
    private bool CheckIncidentForUpdate(GetListOutputMapGetListValues incident, TrackedEvent trackedEvent, Dictionary<string, object> properties)
    {
      var isUpdate = false;

      var newSupportGroup = incident.Assigned_Group != trackedEvent.SupportGroup;
      isUpdate = newSupportGroup ? true : isUpdate;
      properties.Add("SupportGroupChanged", newSupportGroup);

      var newImpact = (incident.Impact != null) ? incident.Impact.ToString() != trackedEvent.Impact : false;
      isUpdate = newImpact ? true : isUpdate;
      properties.Add("Impact_Changed", newImpact);

      var newServiceType = (incident.Service_Type != null) ? incident.Service_Type.ToString() != trackedEvent.ServiceType : false; ;
      isUpdate = newServiceType ? true : isUpdate;
      properties.Add("Service_Type_Changed", newServiceType);

      var newStatus = incident.Status.ToString() != trackedEvent.Status;
      isUpdate = newStatus ? true : isUpdate;
      properties.Add("Status_Changed", newStatus);

      var newUrgency = (incident.Urgency != null) ? incident.Urgency.ToString() != trackedEvent.Urgency : false;
      isUpdate = newUrgency ? true : isUpdate;
      properties.Add("Urgency_Changed", newUrgency);

      var newPriority = (incident.Priority != null) ? incident.Priority.ToString() != trackedEvent.Priority : false;
      isUpdate = newPriority ? true : isUpdate;
      properties.Add("Priority_Changed", newPriority);

      return isUpdate;
    }
  }
}
