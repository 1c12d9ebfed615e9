/*
 * Connects the incident module to an incident web service and turns its incident records into
 * alert events. Connect builds the Service client, sets the date kind and runs
 * IsConnectionHealthy; the other calls all go through Service, so Connect must run first.
 * PullNewIncidents pages through new incidents, registers each one as a tracked event and keeps
 * the raw batch in lastPolledEvents. PullModifiedIncidents compares later changes with those
 * tracked events, leaves out anything in lastPolledEvents, and emits Modified or Closed events.
 * UpdateAlert and ChangeIncidentStatus write alert status changes and annotations back as service
 * actions and comments, and CreateIncident submits new incidents.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCRConnector.Data;
using Evtaria.Modules.BMCRConnector.Events;
using Evtaria.Modules.BMCRConnector.Exceptions;
using Evtaria.Modules.BMCRConnector.IncidentInterface;
using Evtaria.Modules.BMCRConnector.Incidents;
using Evtaria.Modules.BMCRConnector.Models;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Modules.BMCRConnector
{
	public class ConnectionV1 : Connection
	{
		/// <summary>
		/// Service name under which incidents are registered, looked up and removed in
		/// EventDataManager, which keeps the tracked events of separate connections apart.
		/// </summary>
		private string strSubServiceName;

		/// <summary>
		/// Raw records from the latest PullNewIncidents run. It is reset to an empty list when that
		/// run starts and replaced by the full batch when it ends. PullModifiedIncidents leaves
		/// these records out, so an incident just reported as New is not also reported as Modified.
		/// </summary>
		private List<GetListOutputMapGetListValues> lastPolledEvents;

		/// <summary>
		/// Client built by Connect; it stays null until Connect runs or a caller assigns it.
		/// </summary>
		public EVTARIA_IncidentInterface_WSService Service { get; set; }

		public ConnectionV1(ConnectionSettings settings, string SubServiceName, CTraceLogger logger)
			: base(settings)
		{
			strSubServiceName = string.Empty;
			// Falls back to the default logger, so a null logger argument does not leave Logger
			// unset.
			base.Logger = logger ?? CTraceLogger.GetDefaultLogger();
			strSubServiceName = SubServiceName;
		}

		public override bool Connect()
		{
			// Each Connect builds a fresh client with the current credentials and URL, replacing
			// any earlier one.
			Service = new EVTARIA_IncidentInterface_WSService();
			Service.AuthenticationInfoValue = new AuthenticationInfo
			{
				userName = base.Settings.Username,
				password = base.Settings.Password
			};
			// Drops the last '&' parameter of the configured URL and appends the incident
			// interface as the webService parameter. Example: "base?server=a&webService=x" is
			// trimmed to "base?server=a", and the new webService parameter is added to that.
			Service.Url = GetTrimmedServiceUrl(base.Settings.WebServiceUrl) + "&webService=" + InterfaceUrls.IncidentInterface;
			if (base.Settings.IgnoreSSLWarnings)
			{
				// The host is read once so the callback below can compare each request with it. An
				// unparsable URL gives null, and the relaxed rule then never applies.
				string serviceHost = Uri.TryCreate(Service.Url, UriKind.Absolute, out Uri serviceUri) ? serviceUri.Host : null;
				// Requests to the configured host accept any certificate through
				// IgnoreCertificate. Requests to other hosts, and every request when serviceHost
				// is null, pass only when there are no SSL policy errors.
				Service.ServerCertificateValidationCallback = (sender, certificate, chain, error) =>
					(serviceHost != null && sender is HttpWebRequest request && string.Equals(request.RequestUri.Host, serviceHost, StringComparison.OrdinalIgnoreCase))
						? IgnoreCertificate(sender, certificate, chain, error)
						: error == SslPolicyErrors.None;
			}
			else
			{
				// With no callback, certificate checks fall back to the default handling.
				Service.ServerCertificateValidationCallback = null;
			}
			base.PullResultDateTimeKind = DateTimeKind.Local;
			// Runs after the client and its URL exist. The health check that follows formats its
			// test date through base.FormatQueryDate.
			AutoDetectDateFormat();
			// Connect returns the health check's result. Because IsConnectionHealthy either
			// returns true or throws, a failed connection surfaces as a ConnectionException, not
			// as false.
			return IsConnectionHealthy();
		}

		/// <summary>
		/// Probes the service with a single list query and maps each failure to a
		/// ConnectionException code. The returned records are discarded; only whether the call
		/// throws matters.
		/// </summary>
		public override bool IsConnectionHealthy()
		{
			base.Logger.LogDebug("Using client for evtaria web service.");
			try
			{
				base.Logger.LogDebug("Trying configured date format: " + base.Settings.QueryDateFormat);
				// A fixed UTC test date is formatted with the configured format, so a format the
				// server rejects shows up as date format error 18020 below.
				DateTime queryDateTester = new DateTime(2000, 5, 21, 15, 0, 0, 0, DateTimeKind.Utc);
				string dateString = base.FormatQueryDate(queryDateTester);
				base.Logger.LogDebug("Trying formatted date " + dateString);
				base.Logger.LogDebug("Trying with Qualification:");
				base.Logger.LogDebug("'Reported Date' < \"" + dateString + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"");
				// The qualification asks for Status to equal two values at once, so the probe
				// matches no records. An error containing ERROR (302) is treated as success below.
				Service.HelpDesk_QueryList_Service("'Reported Date' < \"" + dateString + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\" AND 'Status' = \"" + StatusType.Resolved.ToString() + "\"", "", "0");
			}
			catch (WebException webEx)
			{
				// Trust and secure channel failures both become SSL error 18001, timeouts become
				// 18002, and every other WebException becomes 18000.
				if (webEx.Status == WebExceptionStatus.TrustFailure || webEx.Status == WebExceptionStatus.SecureChannelFailure)
				{
					base.Logger.LogError("Failed to connect to web service. SSL error. " + webEx.Message);
					throw new ConnectionException("SSL Error.", ConnectionStatusCodes.ErrorConnection, 18001, "SERVICE_STATUS_ERROR_SSL");
				}
				if (webEx.Status == WebExceptionStatus.Timeout)
				{
					base.Logger.LogError("Failed to connect to web service. Timeout.");
					throw new ConnectionException("Connection Timeout.", ConnectionStatusCodes.ErrorTimeout, 18002, "SERVICE_STATUS_ERROR_TIMEOUT");
				}
				base.Logger.LogError(string.Format("Failed to connect to web service : " + Service.Url + ". " + webEx.Message));
				throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
			}
			catch (Exception ex)
			{
				// Errors are recognised only by text in the exception message. ERROR (302) counts
				// as a healthy connection, the same code the pulls treat as the end of results.
				if (ex.Message.Contains("ERROR (302)"))
				{
					return true;
				}
				// "ARERR [623]" becomes authentication error 18010, ERROR (8957) or ERROR (313)
				// becomes date format error 18020, and anything else becomes 18000.
				if (ex.Message.Contains("ARERR [623]"))
				{
					base.Logger.LogError("Connection to web service failed. Authentication failed.");
					throw new ConnectionException("Authentication failed. ", ConnectionStatusCodes.ErrorConnection, 18010, "SERVICE_STATUS_ERROR_AUTHENTICATION");
				}
				if (ex.Message.Contains("ERROR (8957)") || ex.Message.Contains("ERROR (313)"))
				{
					base.Logger.LogError("Failed to connect to web service. Invalid date format. " + ex.ToString());
					throw new ConnectionException("Failed to connect to web service. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
				}
				base.Logger.LogError(string.Format("Connection to web service: " + Service.Url + " failed. " + ex.Message));
				throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
			}
			return true;
		}

		/// <summary>
		/// Lists incidents as bare Id and Timestamp pairs, filtered by up to two conditions on
		/// Reported Date. Example: operators "&gt;" and "&lt;" with dates X and Y give ($Reported
		/// Date$ &gt; "X" AND $Reported Date$ &lt; "Y"). The second condition is used only when the
		/// first is set, and with no conditions the query is unfiltered.
		/// </summary>
		protected override List<BaseIncident> PullBaseIncidents(int nMaxRecords, string dateFilter1 = null, string dateOperator1 = null, string dateFilter2 = null, string dateOperator2 = null)
		{
			try
			{
				string strQualification = "";
				if (!string.IsNullOrEmpty(dateFilter1) && !string.IsNullOrEmpty(dateOperator1))
				{
					strQualification = "$Reported Date$ " + dateOperator1 + " \"" + dateFilter1 + "\"";
					if (!string.IsNullOrEmpty(dateFilter2) && !string.IsNullOrEmpty(dateOperator2))
					{
						strQualification = "(" + strQualification + " AND $Reported Date$ " + dateOperator2 + " \"" + dateFilter2 + "\")";
					}
				}
				if (string.IsNullOrEmpty(strQualification))
				{
					base.Logger.LogDebug(this, "PullBaseIncidents", "", $"Polling {nMaxRecords} Incident(s) without any Qualification.");
				}
				else
				{
					base.Logger.LogDebug(this, "PullBaseIncidents", "", $"Polling {nMaxRecords} Incident(s) with Qualification: {strQualification}");
				}
				// The start argument is empty and nMaxRecords is the limit. If the service returns
				// a null array, the method returns null, not an empty list.
				return Service.HelpDesk_QueryList_Service(strQualification, "", nMaxRecords.ToString())?.Select((GetListOutputMapGetListValues i) => new BaseIncident
				{
					Id = i.Incident_Number,
					Timestamp = i.Reported_Date
				}).ToList();
			}
			catch (Exception e)
			{
				// Here ERROR (302) means an empty list. The two date format errors become 18020,
				// and all other exceptions are rethrown unchanged.
				if (e.Message.Contains("ERROR (302)"))
				{
					return new List<BaseIncident>();
				}
				if (e.Message.Contains("ERROR (8957)") || e.Message.Contains("ERROR (313)"))
				{
					throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
				}
				throw;
			}
		}

		/// <summary>
		/// Pages through incidents reported after newestReportedDate whose status is Assigned, In
		/// Progress or Pending. It queues a New event for each one and registers those not yet
		/// tracked. It returns the newest reported date seen and the raw record count.
		/// </summary>
		public override PullResult PullNewIncidents(int nMaxRecords, DateTime newestReportedDate)
		{
			List<QueryItemEA> queryItems = new List<QueryItemEA>();
			string strDateFormatted = base.FormatQueryDate(newestReportedDate);
			GetListOutputMapGetListValues[] results;
			List<GetListOutputMapGetListValues> Result = new List<GetListOutputMapGetListValues>();
			// Cleared before polling, so if polling throws, PullModifiedIncidents sees an empty
			// list rather than the previous batch.
			lastPolledEvents = new List<GetListOutputMapGetListValues>();
			try
			{
				bool bRepeat = true;
				// failCount is reset after each successful page, so the loop gives up on the
				// fourth failure in a row: one first attempt plus three retries.
				int tryCount = 3;
				int failCount = 0;
				int chunk = 0;
				// The loop has no count-based exit. It pages until the service raises an error
				// containing ERROR (302) or failures exceed tryCount. Example with nMaxRecords 50:
				// pages start at offsets 0, 50, 100 and so on.
				do
				{
					try
					{
						string strQualification = "($Reported Date$ > \"" + strDateFormatted + "\" AND 'Status' = \"" + StatusType.Assigned.ToString() + "\") OR ($Reported Date$ > \"" + strDateFormatted + "\" AND 'Status' = \"" + EnumConverter.StatusTypeToString(StatusType.InProgress) + "\") OR ($Reported Date$ > \"" + strDateFormatted + "\" AND 'Status' = \"" + StatusType.Pending.ToString() + "\")";
						base.Logger.LogDebug("Polling max. " + nMaxRecords + " new Incidents with Qualification: ");
						base.Logger.LogDebug(strQualification);
						results = Service.HelpDesk_QueryList_Service(strQualification, chunk + "", nMaxRecords + "");
						if (results != null)
						{
							Result.AddRange(results);
						}
						failCount = 0;
						// The offset also advances when results is null, so a null page is skipped
						// rather than retried.
						chunk += nMaxRecords;
					}
					catch (WebException we)
					{
						// A timeout is only logged separately. Like any WebException it counts
						// toward failCount, and the fourth failure in a row throws.
						if (we.Status == WebExceptionStatus.Timeout)
						{
							base.Logger.LogError("Failed to retrieve new incidents. Request timed out.");
						}
						failCount++;
						if (failCount > tryCount)
						{
							throw new ConnectionException("Polling failed." + Environment.NewLine + we, ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
						}
					}
					catch (InvalidOperationException ioe)
					{
						// An XML mismatch in the response is not retried; it fails at once with
						// code 18042.
						throw new ConnectionException("Polling failed due to a XML mismatch. That's most likely caused by a modified Remedy web service. As a result the configured Client cannot be used for this web service." + Environment.NewLine + ioe, ConnectionStatusCodes.ErrorConnection, 18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
					}
					catch (Exception e)
					{
						// Other failures use the same retry budget. Once it is spent, the loop
						// stops quietly and the pages already collected are processed. Here
						// continue jumps to the while test, so bRepeat decides. ERROR (302) ends
						// paging normally.
						if (!e.Message.Contains("ERROR (302)"))
						{
							failCount++;
							base.Logger.LogDebug("QueryList failed" + e.ToString());
							if (failCount > tryCount)
							{
								bRepeat = false;
							}
							continue;
						}
						bRepeat = false;
					}
				}
				while (bRepeat);
				if (Result == null)
				{
					base.Logger.LogError("Failed to pull Incidents. Result is null.");
					return new PullResult(newestReportedDate, 0);
				}
				foreach (GetListOutputMapGetListValues incident in Result)
				{
					if (incident == null)
					{
						base.Logger.LogDebug("Incident is null. Skipping..");
						continue;
					}
					try
					{
						// The watermark moves forward before the incident is processed, so it
						// advances even if building the event fails below.
						if (incident.Reported_Date > newestReportedDate)
						{
							newestReportedDate = incident.Reported_Date;
						}
						Dictionary<string, object> dictParams = GetIncidentPropertiesAsDict(incident);
						try
						{
							// New incidents get every change flag set to false, which gives them
							// the same keys CheckIncidentForUpdate adds for modified incidents.
							// Dictionary.Add throws on an existing key; the ex2 handler then logs
							// it and this incident is not queued.
							dictParams.Add("SupportGroupChanged", false);
							dictParams.Add("Impact_Changed", false);
							dictParams.Add("Service_Type_Changed", false);
							dictParams.Add("Status_Changed", false);
							dictParams.Add("Urgency_Changed", false);
							dictParams.Add("Priority_Changed", false);
							// DictParams gets its own copy because dictParams is cleared after
							// this block.
							queryItems.Add(new QueryItemEA
							{
								EventId = incident.Incident_Number,
								EventSeverity = IncidentSeverityToEASeverity(incident.Priority),
								ChangeType = AlertChangeType.New,
								DictParams = new Dictionary<string, object>(dictParams)
							});
							try
							{
								// Only untracked incidents are registered. Their impact, priority,
								// urgency, status and group become the baseline that
								// CheckIncidentForUpdate compares later polls against. If
								// registration fails it is logged, and the New event stays queued.
								if (!EventDataManager.IsEventRegistered(incident.Incident_Number, strSubServiceName))
								{
									TrackedEvent newEvent = new TrackedEvent
									{
										ServiceName = strSubServiceName,
										IncidentID = incident.Incident_Number,
										Impact = ((!incident.Impact.HasValue) ? null : incident.Impact.Value.ToString()),
										Priority = ((!incident.Priority.HasValue) ? null : incident.Priority.Value.ToString()),
										ServiceType = incident.Service_Type.ToString(),
										Status = incident.Status.ToString(),
										SupportGroup = incident.Assigned_Group,
										Urgency = ((!incident.Urgency.HasValue) ? null : incident.Urgency.Value.ToString()),
										InsertTimestamp = DateTime.UtcNow
									};
									EventDataManager.RegisterNewEvent(newEvent);
								}
							}
							catch (Exception ex3)
							{
								base.Logger.LogError("Failed to track the incident with the ID " + incident.Incident_Number + " in the EA Database. " + ex3.ToString());
							}
						}
						catch (Exception ex2)
						{
							base.Logger.LogError("Failed to add a new Incident. " + ex2.ToString());
						}
						// Clearing does not affect the queued item, which holds its own copy.
						dictParams.Clear();
					}
					catch (Exception ex)
					{
						base.Logger.LogError("Failed to add a new Incident. " + ex.ToString());
					}
				}
				// The whole batch is stored for PullModifiedIncidents to leave out, including null
				// entries and records that failed to convert.
				lastPolledEvents = Result;
				// Events are raised once for the whole batch, after every record is processed.
				OnEventsReceived(queryItems);
				// The count is the number of raw records received, not the number of events
				// queued. Example: 10 records with one conversion failure give a count of 10 but
				// only 9 events.
				return new PullResult(newestReportedDate, Result.Count);
			}
			catch (Exception exp)
			{
				// This handler also receives the ConnectionException thrown from the paging loop.
				// Apart from ERROR (302) and ERROR (8957), every exception leaves here as the
				// general error 18000.
				if (exp.Message.Contains("ERROR (302)"))
				{
					return new PullResult(newestReportedDate, 0);
				}
				if (exp.Message.Contains("ERROR (8957)"))
				{
					base.Logger.LogError("Failed to pull incidents. " + exp.ToString());
					throw new ConnectionException("Third party pulling failed. Invalid date format. ", ConnectionStatusCodes.ErrorConnection, 18020, "SERVICE_STATUS_ERROR_DATE_FORMAT");
				}
				base.Logger.LogError("Failed to pull incidents. " + exp.ToString());
				throw new ConnectionException("Third party pulling failed. ", ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
			}
		}

		/// <summary>
		/// Pages through incidents modified after newestModifyDate and emits a Closed or Modified
		/// event for each one already tracked under strSubServiceName. It returns the newest Last
		/// Modified Date seen and the number of events queued. Failures inside are logged and give
		/// a zero count instead of being thrown.
		/// </summary>
		public override PullResult PullModifiedIncidents(int nMaxRecords, DateTime? newestModifyDate)
		{
			List<QueryItemEA> queryItems = new List<QueryItemEA>();
			GetListOutputMapGetListValues[] results = new GetListOutputMapGetListValues[0];
			List<GetListOutputMapGetListValues> Result = new List<GetListOutputMapGetListValues>();
			List<TrackedEvent> registeredEvents = new List<TrackedEvent>();
			Logger.LogDebug("ThreadId of thread handling polling of mod. Incidents:" + Thread.CurrentThread.ManagedThreadId);
			// Without a client nothing is polled, and the watermark is returned unchanged.
			if (Service == null)
			{
				base.Logger.LogError("Failed to pull modified Incidents. Service-Client is null.");
				return new PullResult(newestModifyDate, 0);
			}
			try
			{
				try
				{
					// The tracked events are read once, before paging. Without them no record
					// could be matched, so a failure here ends the pull with a zero result.
					registeredEvents = EventDataManager.GetRegisteredEvents(strSubServiceName);
				}
				catch (Exception ex)
				{
					base.Logger.LogError("Failed to retrieve modified Incidents from EA DB. " + ex.ToString());
					return new PullResult(newestModifyDate, 0);
				}
				bool bRepeat = true;
				int tryCount = 3;
				int failCount = 0;
				int chunk = 0;
				do
				{
					try
					{
						// A null watermark ends the pull on the first pass with a zero count,
						// before any query is sent.
						if (!newestModifyDate.HasValue)
						{
							base.Logger.LogError("Failed to process modified Incidents. ModifyDate is null.");
							return new PullResult(newestModifyDate, 0);
						}
						string strDateFormatted = base.FormatQueryDate(newestModifyDate.Value);
						Logger.LogDebug("Polling max. " + nMaxRecords + " modified Incidents with Qualification: ");
						Logger.LogDebug("'Last Modified Date' > \"" + strDateFormatted + "\"");
						// Paging works as in PullNewIncidents: the offset grows by nMaxRecords
						// after each page, and only an ERROR (302) error or spent retries end the
						// loop.
						results = Service.HelpDesk_QueryList_Service("'Last Modified Date' > \"" + strDateFormatted + "\"", chunk + "", nMaxRecords + "");
						if (results != null)
						{
							Logger.LogDebug("ResultCount: " + results.Length + "| Count in list: " + Result.Count);
							Result.AddRange(results);
						}
						else
						{
							Logger.LogWarn("Result of getting mod. incidents for current chunk was null.");
						}
						failCount = 0;
						chunk += nMaxRecords;
					}
					catch (WebException wex)
					{
						// The fourth WebException in a row throws, but the outer handler turns it
						// into a logged zero result.
						failCount++;
						Logger.LogDebug("Error while getting mod. incidents. RetryCount:" + failCount + "| Ex: " + wex.ToString());
						if (wex.Status == WebExceptionStatus.Timeout)
						{
							base.Logger.LogError("Failed to retrieve modified incidents. Request timed out.");
						}
						if (failCount > tryCount)
						{
							Logger.LogDebug("RetryCount > maximum retries. Throwing exception...");
							throw new ConnectionException("Polling failed." + Environment.NewLine + wex, ConnectionStatusCodes.ErrorConnection, 18000, "SERVICE_STATUS_ERROR_CONNECTION");
						}
					}
					catch (InvalidOperationException ioe)
					{
						// This exception is also caught by the outer handler, so error 18042 is
						// logged and the pull returns zero.
						throw new ConnectionException("Polling failed due to a XML mismatch. That's most likely caused by a modified Remedy web service. As a result the configured Client cannot be used for this web service." + Environment.NewLine + ioe, ConnectionStatusCodes.ErrorConnection, 18042, "SERVICE_STATUS_ERROR_INVALID_RESPONSE");
					}
					catch (Exception exp)
					{
						// Failures other than ERROR (302) use the retry budget. After it is spent,
						// the loop ends and the pages already collected are still processed.
						if (!exp.Message.Contains("ERROR (302)"))
						{
							failCount++;
							Logger.LogDebug("QueryList for modified incidents failed" + exp.ToString());
							if (failCount > tryCount)
							{
								bRepeat = false;
								base.Logger.LogDebug("Failed to pull modified incidents. All retries failed. " + exp.ToString());
							}
							else
							{
								Logger.LogDebug("Polling of mod. incidents failed with exception. Retrying...");
							}
						}
						else
						{
							Logger.LogDebug("No more modified incidents.");
							bRepeat = false;
						}
					}
				}
				while (bRepeat);
				Logger.LogDebug("Processing results...");
				// This pass only advances the watermark. Example: a 10:00 watermark with records
				// modified at 10:05 and 09:50 becomes 10:05. Records whose Last Modified Date is
				// empty or fails to parse are skipped.
				foreach (GetListOutputMapGetListValues incident in Result)
				{
					try
					{
						if (incident == null)
						{
							base.Logger.LogError("Failed to handle a retrieved mod. incident because it is null.");
						}
						else
						{
							if (string.IsNullOrEmpty(incident.Last_Modified_Date))
							{
								continue;
							}
							// DateTime.Parse uses the current culture, and a parse failure is
							// caught for that record only.
							DateTime modifiedDate = DateTime.Parse(incident.Last_Modified_Date);
							DateTime? dtNewest = newestModifyDate;
							if (modifiedDate > dtNewest)
							{
								newestModifyDate = modifiedDate;
							}
						}
					}
					catch (Exception innerEx)
					{
						base.Logger.LogError("Failed to handle a retrieved modified incident." + innerEx.ToString());
					}
				}
				// Except drops records the comparer treats as equal to ones in lastPolledEvents.
				// Because it returns a distinct set, it also removes duplicates within Result.
				// This relies on PullNewIncidents having set lastPolledEvents.
				IEnumerable<GetListOutputMapGetListValues> filteredResults = Result.Except(lastPolledEvents, new GetListValuesComparer());
				base.Logger.LogDebug("Comparing db events with results.");
				// filteredResults is lazy, so the Count call and the foreach below each evaluate
				// the Except again.
				Logger.LogDebug("Filtered results count: " + filteredResults.Count());
				foreach (GetListOutputMapGetListValues filteredResult in filteredResults)
				{
					if (filteredResult == null)
					{
						base.Logger.LogError("Failed to handle a filtered result incident because it is null.");
						continue;
					}
					try
					{
						// Untracked incidents produce no event. Only incidents registered by
						// PullNewIncidents and not yet removed are considered.
						TrackedEvent trackedEvent = registeredEvents.FirstOrDefault((TrackedEvent inc) => string.Equals(inc.IncidentID, filteredResult.Incident_Number));
						if (trackedEvent != null)
						{
							Dictionary<string, object> dictParams = GetIncidentPropertiesAsDict(filteredResult);
							// Runs before the closed check, so dictParams carries the change flags
							// in both branches.
							bool bChangedProperty = CheckIncidentForUpdate(filteredResult, trackedEvent, dictParams);
							// The closed check is an exact, case-sensitive match of the enum name
							// against the configured status text. After the Closed event the
							// tracked event is removed, so later changes to this incident are
							// ignored.
							if (filteredResult.Status.ToString() == base.Settings.MapEAClosedToIncidentStatus)
							{
								queryItems.Add(new QueryItemEA
								{
									EventId = trackedEvent.IncidentID,
									ChangeType = AlertChangeType.Closed,
									EventSeverity = IncidentSeverityToEASeverity(filteredResult.Priority),
									DictParams = dictParams
								});
								EventDataManager.RemoveRegisteredEvent(trackedEvent.IncidentID, strSubServiceName);
							}
							else if (bChangedProperty || !base.Settings.ConditionalUpdateEventsEnabled)
							{
								// With conditional updates off, every tracked incident in the
								// batch is reported as Modified, even if no compared field
								// changed.
								queryItems.Add(new QueryItemEA
								{
									EventId = trackedEvent.IncidentID,
									EventSeverity = IncidentSeverityToEASeverity(filteredResult.Priority),
									ChangeType = AlertChangeType.Modified,
									DictParams = dictParams
								});
								// Refreshes the stored baseline, so the next poll compares against
								// these values.
								EventDataManager.UpdateRegisteredIncident(Extensions.TrackedEvent.FromExternalIncident(filteredResult, strSubServiceName));
							}
						}
					}
					catch (Exception ex2)
					{
						base.Logger.LogError("Failed process modified incident. " + ex2.ToString());
					}
				}
				Logger.LogDebug("Polled " + queryItems.Count + " Incident Updates.");
				OnEventsReceived(queryItems);
				// Unlike PullNewIncidents, the count here is the number of events queued.
				return new PullResult(newestModifyDate, queryItems.Count);
			}
			catch (Exception ex)
			{
				base.Logger.LogError("Failed process modified incidents. " + ex.ToString());
				return new PullResult(newestModifyDate, 0);
			}
		}

		/// <summary>
		/// Applies an alert change from a kernel message to the incident. Status updates are
		/// handled for "accepted" and "closed" tickets, and annotations are added as comments. The
		/// message is always returned unchanged, and errors are logged, never thrown.
		/// </summary>
		public override async Task<CXMLMessage> UpdateAlert(CXMLMessage kernelMessage)
		{
			try
			{
				XmlEventParameterCollection evt = kernelMessage.GetEventParameters2();
				XmlEventParameterCollection metaItems = kernelMessage.GetMetaItems2();
				string strTo = kernelMessage.GetServiceAddressTo().ToString();
				string strTicketID = metaItems.GetParamValue("EATicketID");
				string strIncident_number = evt.GetParamValue("Incident_Number");
				_ = evt.GetParamValue("Assigned_Group");
				string strResolutionText = metaItems.GetParamValue("EAResolutionText");
				string strResolvedBy = metaItems.GetParamValue("EAResolvedBy");
				string strTicketStatus = metaItems.GetParamValue("EATicketStatus");
				string strNotificationType = metaItems.GetParamValue("EANotificationType");
				string strAnnotationText = metaItems.GetParamValue("EAAnnotationText");
				string strAnnotationUser = metaItems.GetParamValue("EAAnnotationUser");
				string First_Name = "";
				string Last_Name = "";
				string fullName;
				// When the resolver matches the target service address (ignoring case), the change
				// is treated as coming from the incident side and nothing is sent back.
				if (string.Equals(strTo, strResolvedBy, StringComparison.OrdinalIgnoreCase))
				{
					base.Logger.LogDebug("Alert with ID " + strTicketID + " was closed externally.");
					return kernelMessage;
				}
				if (strNotificationType == "TicketStatusUpdate")
				{
					// Status updates without a resolver are ignored.
					if (string.IsNullOrEmpty(strResolvedBy))
					{
						return kernelMessage;
					}
					bool bFailed = false;
					try
					{
						// Escaping the login ID keeps any quote inside the quoted qualification
						// literal. Only ERROR (302) marks the user as unknown; any other lookup
						// error is swallowed, and processing continues with empty names.
						Service.Foundation_GetPersonData_Service("'Remedy Login ID' = \"" + EscapeQualificationValue(strResolvedBy) + "\"", "", "", out First_Name, out Last_Name, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _);
					}
					catch (Exception ex)
					{
						if (ex.Message.Contains("ERROR (302)"))
						{
							bFailed = true;
						}
					}
					if (bFailed)
					{
						StatusType? incidentStatus;
						string strIncidentStatus = string.Empty;
						switch (strTicketStatus)
						{
						case "accepted":
							// Spaces are removed from the mapped status so it can match enum
							// names; for example "In Progress" becomes "InProgress". Only accepted
							// and closed tickets are handled, and other statuses return without a
							// comment.
							strIncidentStatus = base.Settings.MapIncidentStatusEAAcknowledged.Replace(" ", string.Empty);
							break;
						case "closed":
							strIncidentStatus = base.Settings.MapIncidentStatusEAResolved.Replace(" ", string.Empty);
							break;
						default:
							return kernelMessage;
						}
						incidentStatus = null;
						// An empty mapping means no status change was wanted, so the comment only
						// reports the missing assignee. A mapping that does not parse gives a null
						// status and the generic comment.
						if (!string.IsNullOrEmpty(strIncidentStatus))
						{
							incidentStatus = EnumConverter.StringToStatusType(strIncidentStatus);
						}
						else
						{
							await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to set EA User " + strResolvedBy + " as assignee. The user does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
							return kernelMessage;
						}
						if (incidentStatus.HasValue)
						{
							await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to update incident status to " + $"{incidentStatus}. EA User {strResolvedBy} does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
						}
						else
						{
							await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), "EA System", "Failed to update incident. EA User " + strResolvedBy + " does not exist in the Remedy system.", "", "", "", "", "", "", "", ""));
						}
						base.Logger.LogError("Failed to update incident. The provided EA login ID does not match an existing login ID in BMC Remedy");
						return kernelMessage;
					}
					// fullName is "First Last" only when both names are set; otherwise it is the
					// login ID.
					fullName = ((!string.IsNullOrEmpty(First_Name) && !string.IsNullOrEmpty(Last_Name)) ? (First_Name + " " + Last_Name) : strResolvedBy);
					switch (strTicketStatus)
					{
					case "accepted":
						try
						{
							await ChangeIncidentStatus(strIncident_number, "acknowledged", base.Settings.MapIncidentStatusEAAcknowledged, strResolvedBy, fullName, strResolutionText);
						}
						catch (Exception ex3)
						{
							base.Logger.LogError("Failed to either set incident with ID " + strIncident_number + " in the remedy system to in progress or to add workinfo to that incident. " + ex3.ToString());
						}
						break;
					case "closed":
						try
						{
							// The tracked event is removed before the status change, so it is
							// dropped even if the change does not succeed.
							EventDataManager.RemoveRegisteredEvent(strIncident_number, strSubServiceName);
							await ChangeIncidentStatus(strIncident_number, "closed", base.Settings.MapIncidentStatusEAResolved, strResolvedBy, fullName, strResolutionText);
						}
						catch (Exception ex2)
						{
							base.Logger.LogError("Failed to close incident with ID " + strIncident_number + " in the remedy system. " + ex2.ToString());
						}
						break;
					}
				}
				else if (strNotificationType == "TicketAnnotation")
				{
					if (!string.IsNullOrEmpty(strAnnotationText))
					{
						if (string.IsNullOrEmpty(strAnnotationUser))
						{
							// Annotations without a user are posted under "User".
							strAnnotationUser = "User";
						}
						await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_number, Actioncodes.ADDCOMMENT.ToString(), strAnnotationUser, strAnnotationText, "", "", "", "", "", "", "", ""));
						base.Logger.LogInfo("Added annotation from mobile app to incident " + strIncident_number);
					}
					else
					{
						base.Logger.LogError("Failed to add annotation from mobile app to incident " + strIncident_number + ". Annotation is empty.");
					}
				}
				return kernelMessage;
			}
			catch (Exception ex4)
			{
				base.Logger.LogError("Failed to handle alert status change. " + ex4.ToString());
				return kernelMessage;
			}
		}

		/// <summary>
		/// Applies the mapped status through the service's action codes, passing through In
		/// Progress first when needed. It then re-reads the incident to confirm the change and adds
		/// comments. Every error is logged here, not thrown.
		/// </summary>
		private async Task ChangeIncidentStatus(string strIncident_Number, string strNewEAAlertStatus, string strNewIncidentStatus, string strResolvedBy, string strFullName, string strResolutionText)
		{
			string Assignee = "";
			string First_Name = "";
			string Last_Name = "";
			StatusType Status = StatusType.New;
			// The caller's text is saved before a default is filled in. The extra acknowledgement
			// comment below is therefore posted only for text the caller actually gave.
			string strAckComment = strResolutionText;
			string strParamResBy = string.Empty;
			strNewIncidentStatus = strNewIncidentStatus.Replace(" ", string.Empty);
			if (string.IsNullOrEmpty(strResolutionText))
			{
				strResolutionText = "The incident was " + strNewEAAlertStatus + " in EA.";
			}
			StatusType? newIncidentStatus = EnumConverter.StringToStatusType(strNewIncidentStatus);
			try
			{
				// With OverrideAssignee, the resolver becomes the assignee up front and is passed
				// with each status action. Otherwise those actions get an empty user.
				if (base.Settings.OverrideAssignee)
				{
					strParamResBy = strResolvedBy;
					await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETASSIGNEE.ToString(), strResolvedBy, "", "", "", "", "", "", "", "", ""));
				}
				// Reads the current assignee and Status; all other outputs are discarded.
				await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out var _, out var _, out var _, out Assignee, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out First_Name, out var _, out Last_Name, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out Status, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _));
				// If there is still no assignee, the resolver is set and the incident is re-read,
				// so Status reflects the change.
				if (string.IsNullOrEmpty(Assignee))
				{
					await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETASSIGNEE.ToString(), strResolvedBy, "", "", "", "", "", "", "", "", ""));
					await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out var _, out var _, out var _, out Assignee, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out First_Name, out var _, out Last_Name, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out Status, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _));
				}
				// Pending and Resolved first move through In Progress unless the incident is
				// already there. Example: current New with target Resolved sends SETINPROGRESS
				// then SETRESOLVED; current Pending with target Resolved sends only SETRESOLVED.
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
					// Only the resolve action carries the resolution text.
					await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.SETRESOLVED.ToString(), strParamResBy, strResolutionText, "", "", "", "", "", "", "", ""));
					break;
				default:
					// An empty mapping posts a comment only. Any other status outside InProgress,
					// Pending and Resolved is logged as unsupported. Both cases return without the
					// check below.
					if (strNewIncidentStatus == string.Empty)
					{
						await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, "The incident was " + strNewEAAlertStatus + " in EA.", "", "", "", "", "", "", "", ""));
					}
					else
					{
						base.Logger.LogError("Tried to update BMC Remedy incident status to the unsupported status '" + strNewIncidentStatus + "' . Check your mapping of " + strNewEAAlertStatus + " alerts in the connector configuration");
					}
					return;
				}
				// Re-reads Status and compares its enum name with the space-stripped mapping to
				// confirm the change took effect.
				await Task.Run(() => Service.HelpDesk_Query_Service(strIncident_Number, out var _, out var _, out var _, out Assignee, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out First_Name, out var _, out Last_Name, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out Status, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _));
				if (Status.ToString() == strNewIncidentStatus)
				{
					// For acknowledgements, the caller's text is added as its own comment. Other
					// alert statuses get only the standard note that follows.
					if (!string.IsNullOrEmpty(strAckComment) && strNewEAAlertStatus == "acknowledged")
					{
						await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, strAckComment, "", "", "", "", "", "", "", ""));
					}
					await Task.Run(() => Service.HelpDesk_Modify_DoAction_Service(strIncident_Number, Actioncodes.ADDCOMMENT.ToString(), strFullName, "The incident was " + strNewEAAlertStatus + " in EA.", "", "", "", "", "", "", "", ""));
				}
				else
				{
					base.Logger.LogError("Failed to change status of Incident: " + strIncident_Number + " to " + strNewIncidentStatus + " in the remedy system.");
				}
			}
			catch (Exception ex)
			{
				base.Logger.LogError("Failed to change status of Incident: " + strIncident_Number + "to " + strNewIncidentStatus + " in the remedy system. " + ex.ToString());
			}
		}

		/// <summary>
		/// Creates an incident from an entity. It converts urgency, impact, service type and
		/// status, finds the named group among the enabled support groups, and submits. It returns
		/// the service's non-empty result string, and every failure becomes a JobException.
		/// </summary>
		public override async Task<string> CreateIncident(IncidentEntity newIncident, string EAUserName)
		{
			string strAssigneeName;
			StatusType incidentStatus;
			UrgencyType urgency = EnumConverter.StringToUrgencyType(newIncident.Urgency);
			ImpactType impact = EnumConverter.StringToImpactType(newIncident.Impact);
			Service_TypeType serviceType = EnumConverter.StringToServiceType(newIncident.ServiceType);
			StatusType? requestedStatus = EnumConverter.StringToStatusType(newIncident.Status);
			// With both assignee names set, the default status is InProgress and the assignee is
			// "First Last". With neither, the status is New and there is no assignee. With only
			// one, a parameter error is thrown. A requested status overrides these defaults.
			if (!string.IsNullOrEmpty(newIncident.AssigneeFirstName) && !string.IsNullOrEmpty(newIncident.AssigneeLastName))
			{
				strAssigneeName = newIncident.AssigneeFirstName + " " + newIncident.AssigneeLastName;
				incidentStatus = StatusType.InProgress;
			}
			else
			{
				if (!string.IsNullOrEmpty(newIncident.AssigneeFirstName) && string.IsNullOrEmpty(newIncident.AssigneeLastName))
				{
					throw new JobException("Failed to create new incident. When you enter the first name of the assignee, please also enter the last name.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
				}
				if (string.IsNullOrEmpty(newIncident.AssigneeFirstName) && !string.IsNullOrEmpty(newIncident.AssigneeLastName))
				{
					throw new JobException("Failed to create new incident. When you enter the last name of the assignee, please also enter the first name.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
				}
				strAssigneeName = string.Empty;
				incidentStatus = StatusType.New;
			}
			if (requestedStatus.HasValue)
			{
				incidentStatus = requestedStatus.Value;
			}
			OutputMapping9GetListValues[] results = new OutputMapping9GetListValues[0];
			try
			{
				// An empty group list, or a failed request for it, is turned into a single general
				// error by the bare catch.
				results = Service.Foundation_GetSupportGroupsList("'Status' = \"Enabled\"", "", "");
				if (results == null || results.Length == 0)
				{
					throw new Exception();
				}
			}
			catch
			{
				throw new JobException("Failed to create new incident. Could not retrieve support groups. ", JobStatusCodes.ErrorUnknown, 18030, "TASK_STATUS_INCIDENT_ERROR_GENERAL");
			}
			// The group name must match exactly, case-sensitively. The group's company and
			// organization are taken from the service record.
			OutputMapping9GetListValues assignedSupportGroup = results.FirstOrDefault((OutputMapping9GetListValues g) => g.SupportGroupName == newIncident.SupportGroup);
			try
			{
				if (assignedSupportGroup == null)
				{
					throw new JobException("Entered support group either doesn't exist, the user has insufficient permissions to access that support group or it is disabled. ", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
				}
				// The current local time, formatted with the query format, is passed in the submit
				// call.
				string strDateFormatted = base.FormatQueryDate(DateTime.Now);
				string strResult = await Task.Run(() => Service.HelpDesk_Submit_Service(assignedSupportGroup.SupportGroupName, "", assignedSupportGroup.SupportCompany, assignedSupportGroup.SupportOrganization, strAssigneeName, null, null, null, null, null, null, null, null, null, null, null, "", impact, true, "", null, null, null, null, null, null, null, Reported_SourceType.Other, true, null, null, null, null, serviceType, true, incidentStatus, "CREATE", null, true, newIncident.Description, "Created via EA remote action by EA user " + EAUserName + ".", urgency, true, null, null, Work_Info_TypeType.General, true, strDateFormatted, Work_Info_SourceType.Other, true, null, true, null, true, null, null, true, null, null, null, null, null, null, null, null, null, null, null, 0, true, base.Settings.Username, "", ""));
				// An empty result counts as a failure and becomes the general error below.
				if (string.IsNullOrEmpty(strResult))
				{
					throw new Exception();
				}
				return strResult;
			}
			catch (JobException)
			{
				// A JobException from the group check passes through unchanged. ERROR (1291053)
				// becomes a parameter error, and anything else is logged and becomes the general
				// error.
				throw;
			}
			catch (Exception exp)
			{
				if (exp.Message.Contains("ERROR (1291053)"))
				{
					throw new JobException("Failed to create new incident. One or more entered parameters are invalid.", JobStatusCodes.ErrorParameters, 18030, "TASK_STATUS_INCIDENT_ERROR_PARAMS");
				}
				base.Logger.LogError(this, "CreateIncident", "", "Failed to create new incident: " + base.Logger.FormatExceptionLogString(exp));
				throw new JobException("Failed to create new incident. ", JobStatusCodes.ErrorUnknown, 18030, "TASK_STATUS_INCIDENT_ERROR_GENERAL");
			}
		}

		/// <summary>
		/// Accepts every certificate; Connect installs it only for requests to the configured host.
		/// </summary>
		private static bool IgnoreCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors error)
		{
			return true;
		}

		/// <summary>
		/// Doubles each double quote so the value can sit inside a quoted qualification literal;
		/// null stays null.
		/// </summary>
		private static string EscapeQualificationValue(string value)
		{
			return value?.Replace("\"", "\"\"");
		}

		/// <summary>
		/// Copies each public property of the record that has a non-null value into a dictionary
		/// keyed by property name. Urgency and Impact are turned into their display strings. A
		/// property that fails to read or convert is logged and left out.
		/// </summary>
		private Dictionary<string, object> GetIncidentPropertiesAsDict(GetListOutputMapGetListValues incident)
		{
			Dictionary<string, object> dictProperties = new Dictionary<string, object>();
			PropertyInfo[] properties = typeof(GetListOutputMapGetListValues).GetProperties();
			foreach (PropertyInfo property in properties)
			{
				try
				{
					if (property.GetValue(incident) == null)
					{
						continue;
					}
					if (property.Name == Slots.Urgency)
					{
						dictProperties.Add(property.Name, GetUrgencyString((UrgencyType)property.GetValue(incident)));
					}
					else if (property.Name == Slots.Impact)
					{
						dictProperties.Add(property.Name, GetImpactString((ImpactType)property.GetValue(incident)));
					}
					else
					{
						dictProperties.Add(property.Name, property.GetValue(incident));
					}
				}
				catch (Exception ex)
				{
					if (property != null)
					{
						base.Logger.LogError("Failed to read property " + property.Name + ". " + ex.ToString());
					}
					else
					{
						base.Logger.LogError("Failed to read property. " + ex.ToString());
					}
				}
			}
			return dictProperties;
		}

		/// <summary>
		/// Maps the priority's enum name through the Severities constants: LOW to Low, MEDIUM to
		/// Major, and HIGH and CRITICAL both to Critical. No value or no match gives null, so the
		/// event has no severity.
		/// </summary>
		private AlertSeverities? IncidentSeverityToEASeverity(PriorityType? priority)
		{
			if (!priority.HasValue)
			{
				return null;
			}
			string strPriority = priority.ToString();
			if (string.IsNullOrEmpty(strPriority))
			{
				return null;
			}
			if (string.Equals(strPriority, Severities.LOW))
			{
				return AlertSeverities.Low;
			}
			if (string.Equals(strPriority, Severities.MEDIUM))
			{
				return AlertSeverities.Major;
			}
			if (string.Equals(strPriority, Severities.HIGH))
			{
				return AlertSeverities.Critical;
			}
			if (string.Equals(strPriority, Severities.CRITICAL))
			{
				return AlertSeverities.Critical;
			}
			return null;
		}

		/// <summary>
		/// Maps the four urgency members to Urgencies constants, Item4Low to LOW up to
		/// Item1Critical to CRITICAL; anything else gives null.
		/// </summary>
		private string GetUrgencyString(UrgencyType? urgency)
		{
			if (!urgency.HasValue)
			{
				return null;
			}
			if (string.IsNullOrEmpty(urgency.ToString()))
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
		/// Maps the four impact members to Impacts constants, Item4MinorLocalized to Minor up to
		/// Item1ExtensiveWidespread to Extensive; anything else gives null.
		/// </summary>
		private string GetImpactString(ImpactType? impact)
		{
			if (!impact.HasValue)
			{
				return null;
			}
			if (string.IsNullOrEmpty(impact.ToString()))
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
		/// Cuts the URL at its last '&amp;' when that is past the first character. A URL with no
		/// '&amp;' is returned whole. Example: "a?x=1&amp;y=2" becomes "a?x=1".
		/// </summary>
		private string GetTrimmedServiceUrl(string url)
		{
			int lastSepIndex = url.LastIndexOf("&");
			if (lastSepIndex > 0)
			{
				return url.Substring(0, lastSepIndex);
			}
			return url;
		}

		/// <summary>
		/// Compares six fields of the polled record with the stored baseline, adds one flag per
		/// field to properties, and returns true if any field differs. Values are compared as enum
		/// names or null, so a value appearing or disappearing counts as a change. Add throws if
		/// properties already holds one of these keys.
		/// </summary>
		private bool CheckIncidentForUpdate(GetListOutputMapGetListValues incident, TrackedEvent trackedEvent, Dictionary<string, object> properties)
		{
			bool bChanged = false;
			bool bSupportGroupChanged = incident.Assigned_Group != trackedEvent.SupportGroup;
			bChanged = (bSupportGroupChanged || bChanged);
			properties.Add("SupportGroupChanged", bSupportGroupChanged);
			bool bImpactChanged = ((!incident.Impact.HasValue) ? null : incident.Impact.Value.ToString()) != trackedEvent.Impact;
			bChanged = (bImpactChanged || bChanged);
			properties.Add("Impact_Changed", bImpactChanged);
			bool bServiceTypchanged = ((!incident.Service_Type.HasValue) ? null : incident.Service_Type.Value.ToString()) != trackedEvent.ServiceType;
			bChanged = (bServiceTypchanged || bChanged);
			properties.Add("Service_Type_Changed", bServiceTypchanged);
			bool bStatusChanged = incident.Status.ToString() != trackedEvent.Status;
			bChanged = (bStatusChanged || bChanged);
			properties.Add("Status_Changed", bStatusChanged);
			bool bUrgencyChanged = ((!incident.Urgency.HasValue) ? null : incident.Urgency.Value.ToString()) != trackedEvent.Urgency;
			bChanged = (bUrgencyChanged || bChanged);
			properties.Add("Urgency_Changed", bUrgencyChanged);
			bool bPriorityChanged = ((!incident.Priority.HasValue) ? null : incident.Priority.Value.ToString()) != trackedEvent.Priority;
			bChanged = (bPriorityChanged || bChanged);
			properties.Add("Priority_Changed", bPriorityChanged);
			return bChanged;
		}
	}
}
