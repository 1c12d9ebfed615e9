/*
 * Polls events from a set of event managers through a web service client and writes alert status
 * changes back to them. The constructor builds a map from configured event manager names to
 * connection ids, and Connect fills in those ids. GetEvents and GetModifiedEvents query each
 * manager, page the results through RetrieveEvents and flatten each event with
 * GetEventSlotsAsDict. They drop duplicates using LastPolledEvents and the EventDataManager
 * registry, then pass the batch to OnEventsReceived. UpdateAlert works the other way: it finds an
 * event by its external id, reads its notification and note histories, and sends a modify message
 * through SendEvent, which reconnects once when the connection handle is stale. The server time
 * zone offset learned while parsing event dates is shared state that shapes the date string of the
 * next new-events query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;
using Evtaria.Modules.BMCBPPMConnector.Data;
using Evtaria.Modules.BMCBPPMConnector.Exceptions;
using Evtaria.Modules.BMCBPPMConnector.ImpactManagerWS;
using Evtaria.Modules.BMCBPPMConnector.Models;
using Evtaria.Models.BMCBPPM;
using Evtaria.Xml;
using EventManagerInfo = Evtaria.Models.BMCBPPM.EventManagerInfo;

namespace Evtaria.Modules.BMCBPPMConnector
{
	public class ConnectionV1 : Connection
	{
		/// <summary>
		/// Passed to the EventDataManager lookups and removals, so registered ids are checked per
		/// sub service; RegisterNewEvent is called without it.
		/// </summary>
		private readonly string _strSubServiceName;
		/// <summary>
		/// Holds the items queued as New by the latest GetEvents run. It is replaced as a whole at
		/// the end of every run, even by an empty list, so it only ever reflects one run. Both
		/// polling methods consult it to avoid queuing the same event twice.
		/// </summary>
		public List<QueryItemEa> LastPolledEvents;
		/// <summary>
		/// Set by GetEventSlotsAsDict from a non-epoch date slot. The sign is trimmed before
		/// parsing, so this value is never negative.
		/// </summary>
		private TimeSpan _serverTimeZoneOffset;
		/// <summary>
		/// Empty until a non-epoch event date has been parsed. Once set, GetEvents switches to the
		/// microsecond date format and appends this suffix to the query date.
		/// </summary>
		private string _serverTimeZoneOffsetString;
		/// <summary>
		/// Compared with the configured queries in Connect only to log whether custom ones are in
		/// use; the queries actually sent come from Settings. Placeholder {0} receives the date
		/// string built in GetEvents.
		/// </summary>
		public const string DefaultQueryNewEvents = "select ALL format BAROC from EVENT where [status: not_equals CLOSED AND date: >= '{0}'] END";
		public const string DefaultQueryNewEventsOld = "select ALL format BAROC from EVENT where [status: not_equals CLOSED AND date: > '{0}'] END";
		/// <summary>
		/// Its {0} receives a raw Unix timestamp from GetModifiedEvents, not a formatted date.
		/// </summary>
		public const string DefaultQueryModifiedEvents = "select ALL format BAROC from EVENT where [mc_date_modification: > '{0}'] END";
		/// <summary>
		/// Strips every 'T', '-' and ':' from the formatted date before it is placed into the
		/// new-events query.
		/// </summary>
		private const string DateRegExPattern = "(T|-|:)";
		/// <summary>
		/// Fixed at construction from the configured new-events date slot. It selects a Unix
		/// timestamp over the compact date string when GetEvents builds its query.
		/// </summary>
		private readonly bool UseEpochTimeForNewEvents;

		public ImpactManager Service { get; set; }

		/// <summary>
		/// Maps each event manager name to its connection id. Ids are 0 until Connect runs, and
		/// SendEvent replaces an id after a reconnect. The map stays empty when no event managers
		/// are configured, so every polling and update loop then does nothing.
		/// </summary>
		private Dictionary<string, long> DictEventManager { get; }

		public ConnectionV1(ConnectionSettings settings, string subServiceName, CTraceLogger logger) : base(settings)
		{
			Logger = logger ?? CTraceLogger.GetDefaultLogger();
			_strSubServiceName = subServiceName;
			Service = new ImpactManager { Url = Settings.WebServiceUrl };
			_serverTimeZoneOffset = new TimeSpan(0);
			_serverTimeZoneOffsetString = string.Empty;
			LastPolledEvents = new List<QueryItemEa>();
			UseEpochTimeForNewEvents = settings.NewEventsQueryDateSlot.DateKeyNeedsEpochFormat();
			DictEventManager = new Dictionary<string, long>();

			// With no event managers configured, the constructor returns before the date slot is
			// checked, leaving an empty manager map.
			if (Settings.EventManager == null)
			{
				return;
			}

			string[] dateSlotsAsArray = EventSlotIdentifier.GetDateIDsAsArray();

			// An unsupported date slot fails construction immediately instead of failing at the
			// first poll.
			if (!dateSlotsAsArray.Contains(Settings.NewEventsQueryDateSlot))
			{
				string strError = "The specified date key " + Settings.NewEventsQueryDateSlot + " is not supported for new events. Supported keys: " + string.Join(",", dateSlotsAsArray);
				Logger.LogError(strError);
				throw new ConnectionException(strError, ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
			}

			foreach (EventManagerInfo eventManager in Settings.EventManager)
			{
				// The indexer is used instead of Add, so a name configured twice becomes one entry
				// rather than an exception.
				DictEventManager[eventManager.EventManager] = 0;
			}
		}

		/// <summary>
		/// Sets certificate validation, opens one connection per configured manager, then probes
		/// the service. The first manager that fails to connect aborts the loop with a
		/// ConnectionException; managers already connected keep their new ids.
		/// </summary>
		public override bool Connect()
		{
			List<string> eventManagers = new List<string>(DictEventManager.Keys);

			//In case that the user is using the custom config variables
			if (!string.IsNullOrWhiteSpace(Settings.QueryNewEvents) && !string.Equals(Settings.QueryNewEvents, DefaultQueryNewEvents))
			{
				Logger.LogDebug("### USING CUSTOM QUERY FOR NEW EVENTS. ###");
			}
			if (!string.IsNullOrWhiteSpace(Settings.QueryModifiedEvents) && !string.Equals(Settings.QueryModifiedEvents, DefaultQueryModifiedEvents))
			{
				Logger.LogDebug("### USING CUSTOM QUERY FOR MODIFIED EVENTS. ###");
			}

			if (Settings.IgnoreSslWarnings)
			{
				// The host is taken from the service URL; it is null when the URL is not absolute.
				string serviceHost = Uri.TryCreate(Service.Url, UriKind.Absolute, out Uri serviceUri) ? serviceUri.Host : null;
				// Any certificate is accepted only for HttpWebRequest calls to the same host as
				// the service URL (case-insensitive). Every other request, and every request when
				// the host could not be parsed, passes only when there are no policy errors.
				Service.ServerCertificateValidationCallback = (sender, certificate, chain, error) =>
					(serviceHost != null && sender is HttpWebRequest request && string.Equals(request.RequestUri.Host, serviceHost, StringComparison.OrdinalIgnoreCase))
						? IgnoreCertificate(sender, certificate, chain, error)
						: error == SslPolicyErrors.None;
			}
			else
			{
				// Setting null returns validation to the default behaviour, so switching the
				// setting off takes effect on the next Connect.
				Service.ServerCertificateValidationCallback = null;
			}

			foreach (string strEventManager in eventManagers)
			{
				try
				{
					Connect connect = new Connect
					{
						userName = "Unnessecary",
						password = "Unnessecary",
						imname = strEventManager,
						bufferType = IMBufferType.BMCII_BUFFER_MODE_DEFAULT
					};
					long connectionId = Service.Connect(connect).connectionId;
					DictEventManager[strEventManager] = connectionId;
				}
				catch (Exception ex)
				{
					Logger.LogError("Failed to connect to the event manager '" + strEventManager + "'." + ex);
					throw new ConnectionException("Connection to event manager " + strEventManager + " failed. ", ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
				}
			}

			// IsConnectionHealthy returns true or throws, so Connect never returns false.
			return IsConnectionHealthy();
		}

		/// <summary>
		/// Reuses one Disconnect request and changes only its connection id for each manager.
		/// Failures are logged and the loop carries on, so every manager is attempted and the
		/// method always returns true. Stored ids are not reset.
		/// </summary>
		public override bool Disconnect()
		{
			Disconnect disconnect = new Disconnect
			{
				connection = 0,
				deleteBuffer = true
			};

			foreach (KeyValuePair<string, long> pair in DictEventManager)
			{
				try
				{
					disconnect.connection = pair.Value;
					Service.Disconnect(disconnect);
				}
				catch (Exception ex)
				{
					Logger.LogError("Failed to properly disconnect from event manager " + pair.Key + ". " + ex);
				}
			}

			return true;
		}

		public override bool IsConnectionHealthy()
		{
			// GetCellInfo serves only as a liveness probe here; its result is discarded.
			GetCellInfo getCellInfo = new GetCellInfo();
			try
			{
				Service.GetCellInfo(getCellInfo);
			}
			catch (WebException webException)
			{
				// The WebException status picks the exception code: secure channel and trust
				// failures report an SSL error, a timeout reports a timeout, and anything else
				// reports a general connection error. The generic catch below does not catch
				// exceptions thrown from this block, because sibling catch clauses never handle
				// each other's throws.
				switch (webException.Status)
				{
				case WebExceptionStatus.SecureChannelFailure:
				case WebExceptionStatus.TrustFailure:
					Logger.LogError("Failed to connect to web service. SSL error. " + webException.Message);
					throw new ConnectionException("SSL Error.", ConnectionStatusCodes.ErrorConnection, 19002, "SERVICE_STATUS_ERROR_SSL");
				case WebExceptionStatus.Timeout:
					Logger.LogError("Failed to connect to web service. Timeout.");
					throw new ConnectionException("Connection Timeout.", ConnectionStatusCodes.ErrorTimeout, 19003, "SERVICE_STATUS_ERROR_TIMEOUT");
				default:
					Logger.LogError($"Failed to connect to web service : {Settings.WebServiceUrl}. {webException.Message}");
					throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
				}
			}
			catch (Exception ex)
			{
				Logger.LogError("Connection to web service: " + Settings.WebServiceUrl + " failed. " + ex.Message);
				throw new ConnectionException("Connection to web service failed. ", ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
			}

			return true;
		}

		/// <summary>
		/// Builds the date threshold, queries every manager for new events and registers each
		/// unseen event. It then forwards the batch and returns the count together with the newest
		/// event date seen. ReportedDateChanged is true only when an event date moved the watermark
		/// forward.
		/// </summary>
		public override GetEventsResult GetEvents(int nMaxRecords, DateTime newestReportedDate)
		{
			List<QueryItemEa> listEvents = new List<QueryItemEa>();
			bool bIsNewDateSlotIdCustom = false;
			bool bNeedToSupportSameDate = false;
			int nNumberOfFailedEventManager = 0;
			// One handle object is shared across managers. Its resultHandle is cleared after an
			// empty result so that the cleanup after the try block does not end that query a
			// second time.
			QueryResultHandle_output handle = new QueryResultHandle_output();
			string strDate;
			if (UseEpochTimeForNewEvents)
			{
				// The value is marked as UTC without being converted, so the stored clock value is
				// turned into the timestamp exactly as it is.
				newestReportedDate = DateTime.SpecifyKind(newestReportedDate, DateTimeKind.Utc);
				strDate = DateHelper.ConvertToUnixTimestamp(newestReportedDate) + "";
			}
			else
			{
				// Example: the date 2016-04-27 12:47:57.2326 with a learned offset "+120" becomes
				// "20160427124757.232600+120". Before any offset has been learned it becomes just
				// "20160427124757".
				strDate = Regex.Replace(_serverTimeZoneOffsetString != string.Empty ? newestReportedDate.ToString("yyyyMMddHHmmss.ffffff") : newestReportedDate.ToString("yyyyMMddHHmmss"), DateRegExPattern, "");
				strDate += _serverTimeZoneOffsetString;
			}

			string strAllFailedEventManagerExceptions = "";
			if (DictEventManager == null)
			{
				Logger.LogError("Failed to poll new events. EventManagers are null.");
				throw new ConnectionException("Third party pulling failed. ", ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
			}

			foreach (KeyValuePair<string, long> pairEventManager in DictEventManager)
			{
				try
				{
					// A template with bad placeholders throws FormatException. The catch below
					// rethrows it at once as a query error and stops polling all managers, instead
					// of counting one failed manager.
					string strNewEventQuery = string.Format(Settings.QueryNewEvents, strDate);

					Logger.LogDebug($"Polling eventManager {pairEventManager.Key}: {strNewEventQuery}");

					QueryEvents queryEvents = new QueryEvents
					{
						query = strNewEventQuery,
						imname = pairEventManager.Key
					};

					handle = Service.QueryEvents(queryEvents);
					// No matches: the result handle is closed right away. The continue also skips
					// the failure check for this manager.
					if (handle.resultCount < 1)
					{
						try
						{
							//close just the result handle since we dont have any events
							Service.EndQuery(new EndQuery
							{
								resultHandle = handle.resultHandle
							});
						}
						catch (Exception e2)
						{
							if (e2.InnerException != null)
							{
								Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
							}
							else
							{
								Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
							}
						}
						handle.resultHandle = "";
						continue;
					}
					RetrieveQueryResults retrieveDataInfo = new RetrieveQueryResults
					{
						num_of_events = (int)handle.resultCount,
						retrieveResultHandle = handle.resultHandle,
						startIndex = 1,
						timeout = 100
					};

					// RetrieveEvents may return fewer events than resultCount. ErrorEvents counts
					// single events that could not be read; those are skipped and are not retried
					// until the next poll.
					RetrieveEventsResult result = RetrieveEvents(retrieveDataInfo);
					if (result.ErrorEvents > 0)
					{
						Logger.LogError(this, nameof(GetEvents), "", $"Failed to retrieve {result.ErrorEvents} of {retrieveDataInfo.num_of_events} events.");
					}
					foreach (NameValue[] myEvent in result.Events)
					{
						try
						{
							GetEventSlotsResult slotsResult = GetEventSlotsAsDict(myEvent);
							Dictionary<string, object> dictEventParams = slotsResult.DictEventParams;
							// Tags the event with the manager it came from, unless the event
							// already carries its own value.
							if (!dictEventParams.ContainsKey("ea_cell"))
							{
								dictEventParams.Add("ea_cell", pairEventManager.Key);
							}
							// EventDate is the configured date slot, or DateTime.Now when the slot
							// is missing. An event without the slot therefore pushes the watermark
							// to the current time.
							if (slotsResult.EventDate > newestReportedDate)
							{
								newestReportedDate = slotsResult.EventDate;
								bIsNewDateSlotIdCustom = true;
							}

							string str = string.Empty;

							if (dictEventParams.ContainsKey("severity"))
							{
								str = dictEventParams["severity"].ToString();
							}
							try
							{
								string formattedId = GetFormattedUid(dictEventParams["mc_ueid"].ToString(), pairEventManager.Key);
								// The default query uses >=, so events stamped exactly at the
								// previous watermark come back on the next poll. This check
								// against the previous run, and the registry check below, keep
								// them from being queued again.
								if (LastPolledEvents.FirstOrDefault(e => e.EventId == formattedId) != null)
								{
									Logger.LogDebug("Not handling event with id " + formattedId + ". It was already polled in last run.");
								}
								else if (!EventDataManager.IsEventRegistered(formattedId, Settings.PollingSyncKey, _strSubServiceName))
								{
									// A copy is stored because dictEventParams is cleared right
									// after; without the copy the queued item would lose all of
									// its parameters.
									listEvents.Add(new QueryItemEa
									{
										EventId = formattedId,
										EventSeverity = EventSeverityToEASeverity(str),
										DictParams = new Dictionary<string, object>(dictEventParams),
										ChangeType = AlertChangeType.New
									});
									EventDataManager.RegisterNewEvent(formattedId, Settings.PollingSyncKey, DateTime.Now);
								}
							}
							catch (Exception e1)
							{
								Logger.LogError("Failed to add a new Event. " + e1);
							}
							// The queued item holds its own copy, so clearing here does not affect
							// it.
							dictEventParams.Clear();
						}
						catch (Exception ex)
						{
							Logger.LogError(ex.ToString());
						}
					}
				}
				catch (FormatException ex)
				{
					Logger.LogError("Failed to format query for new events. " + ex.Message);
					throw new ConnectionException("Formatting the query for new events failed. " + Environment.NewLine + ex.Message, ConnectionStatusCodes.ErrorInvalidQuery, 19050, "SERVICE_STATUS_ERROR_QUERY");
				}
				catch (Exception ex)
				{
					// One manager's failure does not stop the others. Only the last exception text
					// is kept for the all-failed message.
					Logger.LogError("Failed to pull events from event manager '" + pairEventManager.Key + "'. " + ex);
					nNumberOfFailedEventManager++;
					strAllFailedEventManagerExceptions = ex.ToString();
				}

				// Ends a query left open after a successful retrieval or after an exception
				// partway through it.
				if (!string.IsNullOrEmpty(handle?.resultHandle))
				{
					try
					{
						Service.EndQuery(new EndQuery
						{
							resultHandle = handle.resultHandle
						});
					}
					catch (Exception e2)
					{
						if (e2.InnerException != null)
						{
							Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
						}
						else
						{
							Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
						}
					}
				}

				// The failure count can reach the total only once every manager has failed. For
				// example, with three managers one success and two failures returns normally,
				// while three failures throws. The text "Error in query" in the last exception
				// selects the invalid-query code.
				if (nNumberOfFailedEventManager >= DictEventManager.Count)
				{
					Logger.LogError("Failed to pull events from all selected event manager. " + Environment.NewLine + strAllFailedEventManagerExceptions);
					if (strAllFailedEventManagerExceptions.Contains("Error in query"))
					{
						throw new ConnectionException("Third party pulling failed. Custom query for new events is wrong. " + Environment.NewLine + strAllFailedEventManagerExceptions, ConnectionStatusCodes.ErrorInvalidQuery, 19050, "SERVICE_STATUS_ERROR_QUERY");
					}
					throw new ConnectionException("Third party pulling failed. " + strAllFailedEventManagerExceptions, ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
				}
			}

			// LastPolledEvents is replaced before forwarding, so it reflects this run even if
			// forwarding fails.
			LastPolledEvents = listEvents;
			if (bNeedToSupportSameDate && !bIsNewDateSlotIdCustom)
			{
				Logger.LogDebug("Not handling polled events because they were already retrieved.");
				newestReportedDate = newestReportedDate.AddSeconds(1);
				bIsNewDateSlotIdCustom = true;
			}

			// Forwarding errors are logged, not thrown. The events then stay registered and in
			// LastPolledEvents, and the result is still returned.
			try
			{
				OnEventsReceived(listEvents);
			}
			catch (Exception ex)
			{
				Logger.LogError("Forwarding events to EA failed. Exception: " + ex);
			}
			return new GetEventsResult
			{
				EventCount = listEvents.Count,
				NewestReportedDate = newestReportedDate,
				ReportedDateChanged = bIsNewDateSlotIdCustom
			};
		}

		/// <summary>
		/// Tracks modification time as Unix timestamps. For example, with a start of 1000, manager
		/// A reporting up to 1005 and manager B up to 1010, the method returns the date for 1010.
		/// With no newer events it returns the start value converted back to a date.
		/// </summary>
		public override DateTime GetModifiedEvents(int nMaxRecords, DateTime newestModifyDate)
		{
			Dictionary<string, object> dictEventParams = new Dictionary<string, object>();
			List<QueryItemEa> listEvents = new List<QueryItemEa>();
			long nTimestampStart = DateHelper.ConvertToUnixTimestamp(newestModifyDate);
			long nLargestTimestampModifiedAll = nTimestampStart;

			int nNumberOfFailedEventManager = 0;
			QueryResultHandle_output handle = new QueryResultHandle_output();
			string strAllFailedEventManagerExceptions = "";
			if (DictEventManager == null)
			{
				Logger.LogError("Failed to poll new events. EventManagers are null.");
				throw new ConnectionException("Third party pulling failed. ", ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
			}

			foreach (KeyValuePair<string, long> pairEventManager in DictEventManager)
			{
				// Every manager starts from the same original timestamp, so one manager's progress
				// never narrows another manager's query.
				long nLargestTimestampModifiedCurrent = nTimestampStart;
				try
				{
					// The template receives the raw number, so a custom query must compare
					// mc_date_modification to a numeric timestamp.
					string strModifiedDatesQuery = string.Format(Settings.QueryModifiedEvents, nLargestTimestampModifiedCurrent);
					Logger.LogDebug("Polling eventManager " + pairEventManager.Key + " with query: " + strModifiedDatesQuery);

					QueryEvents queryEvents = new QueryEvents
					{
						query = strModifiedDatesQuery,
						imname = pairEventManager.Key
					};

					handle = Service.QueryEvents(queryEvents);
					if (handle.resultCount < 1)
					{
						try
						{
							//close just the result handle since we dont have any events
							Service.EndQuery(new EndQuery
							{
								resultHandle = handle.resultHandle
							});
						}
						catch (Exception e2)
						{
							Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + (e2.InnerException ?? e2));
						}
						handle.resultHandle = "";
						continue;
					}

					RetrieveQueryResults retrieveDataInfo = new RetrieveQueryResults
					{
						num_of_events = (int)handle.resultCount,
						retrieveResultHandle = handle.resultHandle,
						startIndex = 0,
						timeout = 100
					};

					RetrieveEventsResult result = RetrieveEvents(retrieveDataInfo);
					if (result.ErrorEvents > 0)
					{
						Logger.LogError(this, nameof(GetModifiedEvents), "", $"Failed to retrieve {result.ErrorEvents} of {retrieveDataInfo.num_of_events} modified events.");
					}
					foreach (NameValue[] nvArray in result.Events)
					{
						NameValue valueInfoStatus = nvArray.FirstOrDefault(nv => nv.name == "status");
						NameValue valueInfoAckKey = nvArray.FirstOrDefault(nv => nv.name == "mc_ueid");
						NameValue valueInfoModifyDate = nvArray.FirstOrDefault(nv => nv.name == "mc_date_modification");
						string strEventId = valueInfoAckKey.value.Item.ToString();

						strEventId = GetFormattedUid(strEventId, pairEventManager.Key);

						// The watermark moves for any event with a numeric modification date, even
						// if the event is skipped below; values that do not parse are ignored.
						if (valueInfoModifyDate?.value != null)
						{
							long ticksModified = 0L;
							bool bSuccess = long.TryParse(valueInfoModifyDate.value.Item.ToString(), out ticksModified);
							if (bSuccess)
							{
								if (ticksModified > nLargestTimestampModifiedCurrent)
								{
									nLargestTimestampModifiedCurrent = ticksModified;
								}
							}
						}
						// Events without a status value cannot be classified and are skipped.
						if (valueInfoStatus?.value == null || valueInfoAckKey == null)
						{
							continue;
						}
						dictEventParams = GetEventSlotsAsDict(nvArray).DictEventParams;
						if (!dictEventParams.ContainsKey("ea_cell"))
						{
							dictEventParams.Add("ea_cell", pairEventManager.Key);
						}

						string severity = string.Empty;
						if (dictEventParams.ContainsKey("severity"))
						{
							severity = dictEventParams["severity"].ToString();
						}

						// The status is turned into its text form and checked for whether it
						// contains any configured closed status as a substring. For example, an
						// entry "CLOSED" matches any status text that includes "CLOSED".
						if (Settings.MapEaClosedToEventStatuses.Any(EventStatusHelper.EventStatusToString(valueInfoStatus.value.Item.ToString()).Contains))
						{
							// Closed events are queued whether or not they were registered, and
							// are then removed from the registry so the same id can later come
							// back as new.
							listEvents.Add(new QueryItemEa
							{
								EventId = strEventId,
								EventSeverity = EventSeverityToEASeverity(severity),
								ChangeType = AlertChangeType.Closed,
								DictParams = dictEventParams
							});
							if (EventDataManager.IsEventRegistered(strEventId, Settings.PollingSyncKey, _strSubServiceName))
							{
								EventDataManager.RemoveRegisteredEvent(strEventId, Settings.PollingSyncKey, _strSubServiceName);
							}
						}
						else if (LastPolledEvents.FirstOrDefault(evnt => evnt.EventId == strEventId) == null)
						{
							if (!EventDataManager.IsEventRegistered(strEventId, Settings.PollingSyncKey, _strSubServiceName))
							{
								listEvents.Add(new QueryItemEa
								{
									EventId = strEventId,
									EventSeverity = EventSeverityToEASeverity(severity),
									ChangeType = AlertChangeType.New,
									DictParams = dictEventParams
								});
								EventDataManager.RegisterNewEvent(strEventId, Settings.PollingSyncKey, DateTime.Now);
							}
							else
							{
								listEvents.Add(new QueryItemEa
								{
									EventId = strEventId,
									EventSeverity = EventSeverityToEASeverity(severity),
									ChangeType = AlertChangeType.Modified,
									DictParams = dictEventParams
								});
							}
						}
					}
				}
				catch (FormatException ex)
				{
					Logger.LogError("Failed to format query for modified events. " + ex.Message);
					throw new ConnectionException("Formatting the query for modified events failed. " + Environment.NewLine + ex.Message, ConnectionStatusCodes.ErrorInvalidQuery, 19050, "SERVICE_STATUS_ERROR_QUERY");
				}
				catch (Exception ex)
				{
					Logger.LogError("Failed to pull modified events from event manager '" + pairEventManager.Key + "'. " + ex);
					nNumberOfFailedEventManager++;
					strAllFailedEventManagerExceptions = ex.ToString();
				}
				// Takes the highest timestamp over all managers, including values seen before a
				// manager failed partway through.
				if (nLargestTimestampModifiedCurrent > nLargestTimestampModifiedAll)
				{
					nLargestTimestampModifiedAll = nLargestTimestampModifiedCurrent;
				}

				if (!string.IsNullOrEmpty(handle?.resultHandle))
				{
					try
					{
						Service.EndQuery(new EndQuery
						{
							resultHandle = handle.resultHandle
						});
					}
					catch (Exception e2)
					{
						if (e2.InnerException != null)
						{
							Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
						}
						else
						{
							Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
						}
					}
				}

				// Same all-failed rule as in GetEvents: it throws only when every manager has
				// failed.
				if (nNumberOfFailedEventManager >= DictEventManager.Count)
				{
					Logger.LogError("Failed to pull modified events from all selected event manager. " + Environment.NewLine + strAllFailedEventManagerExceptions);
					if (strAllFailedEventManagerExceptions.Contains("Error in query"))
					{
						throw new ConnectionException("Third party pulling failed. Custom query for modified events is wrong. " + Environment.NewLine + strAllFailedEventManagerExceptions, ConnectionStatusCodes.ErrorInvalidQuery, 19050, "SERVICE_STATUS_ERROR_QUERY");
					}
					throw new ConnectionException("Third party pulling failed. " + strAllFailedEventManagerExceptions, ConnectionStatusCodes.ErrorConnection, 19000, "SERVICE_STATUS_ERROR_CONNECTION");
				}
			}

			try
			{
				OnEventsReceived(listEvents);
			}
			catch (Exception ex)
			{
				Logger.LogError("Forwarding events to EA failed. Exception: " + ex);
			}
			Logger.LogDebug("Sent " + listEvents.Count + " to EA.");
			return DateHelper.ConvertFromUnixTimestamp(nLargestTimestampModifiedAll);
		}

		/// <summary>
		/// Pages through a result handle until the requested count has been collected. Each page
		/// moves startIndex forward and lowers num_of_events by the number returned. Both fields
		/// are changed on the caller's object.
		/// </summary>
		private RetrieveEventsResult RetrieveEvents(RetrieveQueryResults retrieveDataInfo)
		{
			RetrieveEventsResult result = new RetrieveEventsResult
			{
				Events = new List<NameValue[]>(),
				ErrorEvents = 0
			};
			try
			{
				int nNumEventsToRetrieve = retrieveDataInfo.num_of_events;
				int nEventsSuccessfullyRetrieved = 0;
				while (nEventsSuccessfullyRetrieved < nNumEventsToRetrieve)
				{
					Logger.LogDebug(this, nameof(RetrieveEvents), "", $"Retrieving events with start index={retrieveDataInfo.startIndex}, count={retrieveDataInfo.num_of_events}...");
					RetrieveQueryResults_output output = Service.RetrieveQueryResults(retrieveDataInfo);
					// An empty page ends the loop, so a server that returns fewer events than
					// announced cannot cause an endless loop.
					if (output.results.Length == 0)
					{
						break;
					}
					Logger.LogDebug(this, nameof(RetrieveEvents), "", $"{output.results.Length} events retrieved.");
					nEventsSuccessfullyRetrieved += output.results.Length;
					retrieveDataInfo.startIndex += output.results.Length;
					retrieveDataInfo.num_of_events -= output.results.Length;

					result.Events.AddRange(output.results);
				}
			}
			catch (InvalidOperationException ex)
			{
				// Isolates unreadable events by bisection. Example: 10 events from index 1, with 4
				// read and the next page failing, leaves start 5 and count 6. That range is split
				// into 5..7 and 8..10, and each half is retried recursively, splitting again on
				// failure.
				if (retrieveDataInfo.num_of_events > 1)
				{
					Logger.LogWarn(this, nameof(RetrieveEvents), "", $"Error retrieving events with start index={retrieveDataInfo.startIndex}, count={retrieveDataInfo.num_of_events}: " + Logger.FormatExceptionLogString(ex));
					Logger.LogWarn(this, nameof(RetrieveEvents), "", "Splitting query range and trying again...");
					// Integer division: for a count of 3 the halves are 1 and 2.
					int range = retrieveDataInfo.num_of_events / 2;
					RetrieveQueryResults retrievenDataInfoRange = new RetrieveQueryResults
					{
						retrieveResultHandle = retrieveDataInfo.retrieveResultHandle,
						timeout = retrieveDataInfo.timeout
					};

					retrievenDataInfoRange.startIndex = retrieveDataInfo.startIndex;
					retrievenDataInfoRange.num_of_events = range;

					var rangeResult = RetrieveEvents(retrievenDataInfoRange);
					result.Events.AddRange(rangeResult.Events);
					result.ErrorEvents += rangeResult.ErrorEvents;

					retrievenDataInfoRange.startIndex = retrieveDataInfo.startIndex + range;
					retrievenDataInfoRange.num_of_events = retrieveDataInfo.num_of_events - range;

					rangeResult = RetrieveEvents(retrievenDataInfoRange);
					result.Events.AddRange(rangeResult.Events);
					result.ErrorEvents += rangeResult.ErrorEvents;
				}
				else
				{
					// A single event that still fails is counted and skipped, so the remaining
					// events of the range can still be returned.
					result.ErrorEvents++;

					Logger.LogError(this, nameof(RetrieveEvents), "", $"Error retrieving event with index={retrieveDataInfo.startIndex}: " + Logger.FormatExceptionLogString(ex));

					//If we can't retrieve the event we also dont know which event it is.
					//So we can't remove a potential broken event from the EventManager.
					//We try to enable the logging once and retrieve one more time.
					//If the configured log level does not log the exceptions and the request body
					//we can just read it on the next polling try.
					try
					{
						// Raw message logging is switched on only for one repeat of the failing
						// single-event request so the exchange is written to the log. Its result
						// is discarded, and logging is always switched off again in the finally
						// block.
						if (Service.EnableSoapPduLogging(Logger, CTraceLogger.ELoggingLevel.DEBUG))
						{
							Service.RetrieveQueryResults(retrieveDataInfo);
						}
					}
					catch
					{
						//catch and trash all exceptions
					}
					finally
					{
						Service.DisableSoapPduLogging();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Applies an EA status change or annotation to the matching event. Messages resolved by
		/// this same service address are ignored to avoid sending a change back to its source.
		/// Every exception is logged, and the input message is always returned unchanged.
		/// </summary>
		public override CXMLMessage UpdateAlert(CXMLMessage kernelMessage)
		{
			try
			{
				XmlEventParameterCollection paramList = kernelMessage.GetMetaItems2();
				string strServiceAddressTo = kernelMessage.GetServiceAddressTo().ToString();

				string strTicketId = paramList.GetParamValue("EATicketID");
				string strExternalTicketId = paramList.GetParamValue("ExternalTicketID");
				string strResolutionText = paramList.GetParamValue("EAResolutionText");
				string strResolvedBy = paramList.GetParamValue("EAResolvedBy");
				string strNewStatus = paramList.GetParamValue("EATicketStatus");
				string strCurrentAttribute = paramList.GetParamValue("EANotificationType");
				string strNoteText = paramList.GetParamValue("EAAnnotationText");
				string strNoteUser = paramList.GetParamValue("EAAnnotationUser");

				EventManagerConnection eventManager = new EventManagerConnection
				{
					EventManagerName = string.Empty,
					ConnectionId = 0
				};


				if (string.Equals(strServiceAddressTo, strResolvedBy, StringComparison.OrdinalIgnoreCase))
				{
					Logger.LogDebug("Alert with ID " + strTicketId + " was closed externally.");
					return kernelMessage;
				}

				QueryResultHandle_output handle = new QueryResultHandle_output
				{
					resultCount = 0,
					resultHandle = ""
				};

				// External ids may carry the "_FromCell:" suffix from GetFormattedUid. For
				// example, "123_FromCell:cellA" splits into the event id "123" and the manager
				// "cellA".
				string[] externalTicketId = strExternalTicketId.Split(new[] { "_FromCell:" }, StringSplitOptions.RemoveEmptyEntries);

				// An empty external id splits into no entries, so the original string is kept to
				// make sure index 0 exists.
				if (!externalTicketId.Any())
				{
					externalTicketId = new[] { strExternalTicketId };
				}

				if (externalTicketId.Length > 1)
				{
					if (!DictEventManager.ContainsKey(externalTicketId[1]))
					{
						Logger.LogError("Failed to modify event in BPPM. Event manager is not in the configured list. ");
						return kernelMessage;
					}

					// GetEventFromEventManager closes the handle when nothing matched. A matching
					// handle stays open and is closed after retrieval below.
					handle = GetEventFromEventManager(externalTicketId[0], externalTicketId[1]);

					if (handle.resultCount > 0)
					{
						eventManager.EventManagerName = externalTicketId[1];
						eventManager.ConnectionId = DictEventManager[externalTicketId[1]];
					}
				}
				else
				{
					// Without a manager suffix, managers are tried in map order and the first one
					// that knows the id wins. Handles with no results are closed inside
					// GetEventFromEventManager.
					foreach (KeyValuePair<string, long> pair in DictEventManager)
					{
						handle = GetEventFromEventManager(externalTicketId[0], pair.Key);

						if (handle.resultCount > 0)
						{
							eventManager.EventManagerName = pair.Key;
							eventManager.ConnectionId = pair.Value;
							break;
						}
					}
				}

				if (handle.resultCount < 1)
				{
					Logger.LogError("Failed to modify event in BPPM. Event doesn't exist. ");
					return kernelMessage;
				}

				RetrieveQueryResults infoRetrieve = new RetrieveQueryResults
				{
					num_of_events = (int)handle.resultCount,
					retrieveResultHandle = handle.resultHandle,
					startIndex = 1,
					timeout = 300
				};

				// Only the first result is used, to read the current notification and note
				// histories that the messages below extend.
				RetrieveQueryResults_output notificationInfo = Service.RetrieveQueryResults(infoRetrieve);

				try
				{
					Service.EndQuery(new EndQuery
					{
						resultHandle = handle.resultHandle
					});
				}
				catch (Exception e2)
				{
					if (e2.InnerException != null)
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
					}
					else
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
					}
				}

				List<string> listNotifications = new List<string>();
				List<string> listNotes = new List<string>();

				if (notificationInfo.results.Length < 1)
				{
					Logger.LogError("Failed to modify event in BPPM. Could not retrieve the event. ");
					return kernelMessage;
				}
				NameValue nvNotifications = notificationInfo.results[0].FirstOrDefault(i => i.name == "mc_notification_history");
				// Null when the slot is missing; the histories then start as empty lists.
				ArrayOf_String aosNotificationHistory = (ArrayOf_String)nvNotifications?.value.Item;
				if (aosNotificationHistory?.string_element != null)
				{
					listNotifications = aosNotificationHistory.string_element.ToList();
				}

				NameValue nvNotes = notificationInfo.results[0].FirstOrDefault(i => i.name == "mc_notes");
				ArrayOf_String aosNoteHistory = (ArrayOf_String)nvNotes?.value.Item;
				if (aosNoteHistory?.string_element != null)
				{
					listNotes = aosNoteHistory.string_element.ToList();
				}

				Logger.LogDebug("Handling EA status message of type " + strNewStatus + " for event with ID " + strExternalTicketId);
				// Notification types other than the two handled cases are ignored without logging.
				switch (strCurrentAttribute)
				{
				case "TicketStatusUpdate":

					switch (strNewStatus)
					{
					// Each mapped status from Settings is handed to ChangeIncidentStatus, which
					// also appends a notification line and, if given, a resolution note.
					case "accepted":
						try
						{
							ChangeIncidentStatus(externalTicketId[0], "acknowledged", Settings.MapEventStatusEaAcknowledged, strResolvedBy, strResolutionText,
								listNotifications, listNotes, eventManager);
						}
						catch (Exception ex)
						{
							Logger.LogError("Failed to either set event with ID " + strExternalTicketId + " in the BPPM system to in progress or to add workinfo to that event. " + ex);
						}
						break;
					case "closed":
						try
						{
							ChangeIncidentStatus(externalTicketId[0], "closed", Settings.MapEventStatusEaResolved, strResolvedBy, strResolutionText, listNotifications,
								listNotes, eventManager);
						}
						catch (Exception ex)
						{
							Logger.LogError("Failed to close event with ID " + strExternalTicketId + " in the BPPM system. " + ex);
						}
						break;
					// Appends a creation line to the notification history and marks the event as
					// notified through a modify message.
					case "open":
						try
						{
							AddNewAnnotation(listNotifications, $"A new alert with the ID {strTicketId} was created in EA.");
							ArrayOf_String aosNotifications = new ArrayOf_String
							{
								string_element = listNotifications.ToArray()
							};
							var Params = new NameValue[3];
							Params[0] = new NameValue
							{
								value_type = DataType.STRING,
								name = "mc_ueid",
								value = new value
								{
									Item = externalTicketId[0]
								}
							};
							Params[1] = new NameValue
							{
								value_type = DataType.STRING_ARRAY,
								name = "mc_notification_history",
								value = new value
								{
									Item = aosNotifications
								}
							};
							Params[2] = new NameValue
							{
								value_type = DataType.STRING,
								name = "isNotified",
								value = new value
								{
									Item = "Yes"
								}
							};
							SendEvent sendEvent = new SendEvent
							{
								connection = eventManager.ConnectionId,
								message = new Event
								{
									subject = "Notification",
									NameValue_element = Params
								},
								messageClass = "EVENT",
								messageType = IMMessageType.MSG_TYPE_MOD_EVENT,
								timeout = 300
							};
							SendEvent(eventManager.EventManagerName, sendEvent);
						}
						catch (Exception ex)
						{
							Logger.LogError("Failed to add workinfo to event with ID " + strExternalTicketId + " in the BPPM system. " + ex);
						}
						break;
					// Any other status adds a notification line naming the status as EA shows it.
					default:
						try
						{
							AddNewAnnotation(listNotifications,
								$"The status of alert with ID {strTicketId} changed to ''{Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(strNewStatus)}'' in EA.");
							ArrayOf_String aosNotifications = new ArrayOf_String
							{
								string_element = listNotifications.ToArray()
							};
							var Params = new NameValue[2];
							Params[0] = new NameValue
							{
								value_type = DataType.STRING,
								name = "mc_ueid",
								value = new value
								{
									Item = externalTicketId[0]
								}
							};
							Params[1] = new NameValue
							{
								value_type = DataType.STRING_ARRAY,
								name = "mc_notification_history",
								value = new value
								{
									Item = aosNotifications
								}
							};
							SendEvent sendEvent = new SendEvent
							{
								connection = eventManager.ConnectionId,
								message = new Event
								{
									subject = "Notification",
									NameValue_element = Params
								},
								messageClass = "EVENT",
								messageType = IMMessageType.MSG_TYPE_MOD_EVENT,
								timeout = 300
							};
							SendEvent(eventManager.EventManagerName, sendEvent);
						}
						catch (Exception ex)
						{
							Logger.LogError("Failed to add workinfo to event with ID " + strExternalTicketId + " in the BPPM system. " + ex);
						}
						break;
					}
					break;
				// Adds the annotation as three entries in the note history and sends the full
				// history back. Both parameter slots are filled before sending even though index 1
				// is set first.
				case "TicketAnnotation":
					if (!string.IsNullOrEmpty(strNoteText))
					{
						listNotes = AddNoteToNoteList(listNotes, strNoteUser, strNoteText);
						var Params = new NameValue[2];
						ArrayOf_String aosNotes = new ArrayOf_String
						{
							string_element = listNotes.ToArray()
						};
						Params[1] = new NameValue
						{
							value_type = DataType.STRING_ARRAY,
							name = "mc_notes",
							value = new value
							{
								Item = aosNotes
							}
						};
						Params[0] = new NameValue
						{
							value_type = DataType.STRING,
							name = "mc_ueid",
							value = new value
							{
								Item = externalTicketId[0]
							}
						};
						SendEvent sendEvent = new SendEvent
						{
							connection = eventManager.ConnectionId,
							message = new Event
							{
								subject = "",
								NameValue_element = Params
							},
							messageClass = "EVENT",
							messageType = IMMessageType.MSG_TYPE_MOD_EVENT,
							timeout = 300
						};
						SendEvent(eventManager.EventManagerName, sendEvent);
						Logger.LogInfo("Added annotation from mobile app to event " + strExternalTicketId);
					}
					else
					{
						Logger.LogError("Failed to add annotation from mobile app to event " + strExternalTicketId + ". Annotation is empty.");
					}
					break;
				default: break;
				}
			}
			catch (Exception ex)
			{
				Logger.LogError("Failed to handle alert status change. " + ex);
			}

			return kernelMessage;
		}

		/// <summary>
		/// Writes a status change to an event. It fills a five-slot parameter array; slots 3 and 4
		/// stay null unless a note is added or the owner setting is on, and slot 1 stays null when
		/// only a notification is sent. The caller's notification and note lists are changed in
		/// place.
		/// </summary>
		private void ChangeIncidentStatus(string strIncidentNumber, string strNewEaAlertStatus, string strNewIncidentStatus, string strResolvedBy, string strComment, List<string> listNotifications,
			List<string> listNotes, EventManagerConnection eventManager)
		{
			// The en-US general format, for example "4/27/2016 12:47:57 PM", prefixes the
			// notification line.
			string time = DateTime.Now.ToString("G", new CultureInfo("en-US"));
			string selectResult = string.Empty;

			SendEvent sendEvent;
			NameValue[] Params = new NameValue[5];
			// Spaces are removed before the mapped status is checked and converted.
			strNewIncidentStatus = strNewIncidentStatus.Replace(" ", string.Empty);
			Params[0] = new NameValue
			{
				value_type = DataType.STRING,
				name = "mc_ueid",
				value = new value
				{
					Item = strIncidentNumber
				}
			};
			listNotifications.Add(time + " The alert was " + strNewEaAlertStatus + " by " + strResolvedBy + " in EA.");
			ArrayOf_String aosNotifications = new ArrayOf_String
			{
				string_element = listNotifications.ToArray()
			};
			Params[2] = new NameValue
			{
				value_type = DataType.STRING_ARRAY,
				name = "mc_notification_history",
				value = new value
				{
					Item = aosNotifications
				}
			};
			// A note is added only when both a comment and a resolver are present.
			if (!string.IsNullOrEmpty(strComment) && !string.IsNullOrEmpty(strResolvedBy))
			{
				listNotes = AddNoteToNoteList(listNotes, strResolvedBy, strComment);
				ArrayOf_String aosNotes = new ArrayOf_String
				{
					string_element = listNotes.ToArray()
				};
				Params[3] = new NameValue
				{
					value_type = DataType.STRING_ARRAY,
					name = "mc_notes",
					value = new value
					{
						Item = aosNotes
					}
				};
			}
			if (Settings.SetOwner)
			{
				Params[4] = new NameValue
				{
					value_type = DataType.STRING,
					name = "mc_owner",
					value = new value
					{
						Item = strResolvedBy
					}
				};
			}
			try
			{
				// An empty mapping means only the notification, note and owner changes are sent,
				// and the status is left alone.
				if (strNewIncidentStatus == string.Empty)
				{
					sendEvent = new SendEvent
					{
						connection = eventManager.ConnectionId,
						message = new Event
						{
							subject = "Notification",
							NameValue_element = Params
						},
						messageClass = "EVENT",
						messageType = IMMessageType.MSG_TYPE_MOD_EVENT,
						timeout = 300
					};
					SendEvent(eventManager.EventManagerName, sendEvent);
					return;
				}

				string strStatus = EventStatusHelper.StringToEventStatus(strNewIncidentStatus);
				// An unsupported status stops the update before anything is sent, including the
				// notification line.
				if (strStatus.Equals(string.Empty))
				{
					Logger.LogError($"Tried to update BMC BPPM event status to the unsupported status '{strNewIncidentStatus}' . Check your mapping of {strNewEaAlertStatus} alerts in the connector configuration");
					return;
				}

				Params[1] = new NameValue
				{
					value_type = DataType.STRING,
					value_typeSpecified = true,
					name = "status",
					value = new value
					{
						Item = strStatus
					}
				};
				sendEvent = new SendEvent
				{
					connection = eventManager.ConnectionId,
					message = new Event
					{
						subject = "StatusUpdate",
						NameValue_element = Params
					},
					messageClass = "EVENT",
					messageType = IMMessageType.MSG_TYPE_MOD_EVENT,
					timeout = 300
				};
				SendEvent(eventManager.EventManagerName, sendEvent);
				// Reads the event again to confirm that the new status was applied; a mismatch is
				// logged, not thrown.
				QueryResultHandle_output handle = Service.QueryEventByID(new QueryEventByID
				{
					eventId = strIncidentNumber,
					imname = eventManager.EventManagerName
				});
				RetrieveQueryResults_output statusInfo = Service.RetrieveQueryResults(new RetrieveQueryResults
				{
					num_of_events = (int)handle.resultCount,
					retrieveResultHandle = handle.resultHandle,
					startIndex = 1,
					timeout = 300
				});
				if (statusInfo.results.Length != 0)
				{
					NameValue nv = statusInfo.results[0].FirstOrDefault(i => i.name == "status");
					if (nv != null)
					{
						if (nv.value?.Item != null)
						{
							selectResult = nv.value.Item.ToString();
						}
					}

					if (selectResult != strStatus)
					{
						Logger.LogError("Failed to change status of Event: " + strIncidentNumber + " to " + strStatus + " in the BPPM system.");
					}
				}
				try
				{
					Service.EndQuery(new EndQuery
					{
						resultHandle = handle.resultHandle
					});
				}
				catch (Exception e2)
				{
					if (e2.InnerException != null)
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
					}
					else
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogError("Failed to change status of Event: " + strIncidentNumber + "to " + strNewIncidentStatus + " in the BPPM system. " + ex);
			}
		}

		/// <summary>
		/// Flattens an event's name/value pairs into a dictionary. Slots whose names contain any
		/// known date id are parsed into DateTime values, and the date of the configured new-events
		/// slot is returned as EventDate. For a repeated name the first value wins, and null values
		/// are dropped.
		/// </summary>
		private GetEventSlotsResult GetEventSlotsAsDict(NameValue[] myEvent)
		{
			string[] dateSlotsAsArray = EventSlotIdentifier.GetDateIDsAsArray();

			Dictionary<string, object> dictEventParams = new Dictionary<string, object>();
			Dictionary<string, string> dDates = new Dictionary<string, string>();
			DateTime dtEventDate = default;

			foreach (NameValue nv in myEvent)
			{
				if (nv.value?.Item == null)
				{
					continue;
				}

				if (dateSlotsAsArray.Any(nv.name.Contains))
				{
					if (!dDates.ContainsKey(nv.name))
					{
						dDates.Add(nv.name, nv.value.Item.ToString());
					}
				}
				else if (!dictEventParams.ContainsKey(nv.name))
				{
					dictEventParams.Add(nv.name, nv.value.Item);
				}
			}

			foreach (var kvp in dDates)
			{
				try
				{
					if (kvp.Key.DateKeyNeedsEpochFormat())
					{
						// Try to parse the epoch time
						long.TryParse(kvp.Value, out var parsedDateAsTimeStamp);
						if (parsedDateAsTimeStamp != 0)
						{
							DateTime dateTimeConverted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(parsedDateAsTimeStamp);
							dictEventParams.Add(kvp.Key, dateTimeConverted);
						}
						else
						{
							// Add zero as string if parsing failed
							dictEventParams.Add(kvp.Key, "0");
						}
					}
					else
					{
						// Parse the number right away. This is basically the same as TimeSpan but allows to be more specific.
						// 20160427124757.232600+0200 [yyyyMMddHHmmss.ffffff] _AND_ likewise the UTC-Offset as minutes [+0200]
						try
						{
							// Example: "20160427124757.232600+120" gives the date 2016-04-27
							// 12:47:57.2326 and the offset string "+120", or 120 minutes. The
							// offset fields are shared, so the last parsed date decides the suffix
							// of the next GetEvents query. A value shorter than 25 characters
							// throws, and the slot is then logged and left out.
							DateTime dateTimeConverted = DateTime.ParseExact(kvp.Value.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
							_serverTimeZoneOffsetString = kvp.Value.Substring(21, 4);
							_serverTimeZoneOffset = TimeSpan.FromMinutes(double.Parse(_serverTimeZoneOffsetString.Trim('+', '-')));
							Logger.LogDebug($"Server date: {dateTimeConverted.ToString(CultureInfo.InvariantCulture)} | UTC-Offset: {_serverTimeZoneOffset} | Offset-String: {_serverTimeZoneOffsetString}");
							dictEventParams.Add(kvp.Key, dateTimeConverted);
						}
						catch (Exception ex)
						{
							Logger.LogError($"Failed to parse event date with key {kvp.Key} and value {kvp.Value}." + ex);
						}
					}
				}
				catch (Exception ex)
				{
					Logger.LogError("Failed to add Date-Param " + kvp.Key + " to event." + ex);
				}
			}

			if (dictEventParams.ContainsKey(Settings.NewEventsQueryDateSlot))
			{
				dtEventDate = (DateTime)dictEventParams[Settings.NewEventsQueryDateSlot];
			}
			else
			{
				// Falls back to the current time when the configured slot is absent or could not
				// be parsed.
				dtEventDate = DateTime.Now;
			}

			return new GetEventSlotsResult
			{
				DictEventParams = dictEventParams,
				EventDate = dtEventDate
			};
		}

		/// <summary>
		/// Lists the cell names the service reports, one entry per cell. Any failure is logged and
		/// rethrown as a connection error.
		/// </summary>
		public List<EventManagerInfo> GetEventManager()
		{
			List<EventManagerInfo> eventManagerList = new List<EventManagerInfo>();
			GetCellInfo cellInfoGetCellInfo = new GetCellInfo();

			try
			{
				CellInfo_Array_output cellInfoReturn = Service.GetCellInfo(cellInfoGetCellInfo);
				foreach (CellInfo info in cellInfoReturn.CellInfo_Array)
				{
					eventManagerList.Add(new EventManagerInfo
					{
						EventManager = info.cell_name
					});
				}
				return eventManagerList;
			}
			catch (Exception ex)
			{
				Logger.LogError("Failed to retrieve connected event manager. " + ex.Message);
				throw new ConnectionException("Unknown Error.", ConnectionStatusCodes.ErrorConnection, 19001, "SERVICE_STATUS_ERROR_CONNECTION");
			}
		}

		/// <summary>
		/// Each note takes three list entries: "0x" plus the hex Unix timestamp, then the user,
		/// then the text. For example, timestamp 4096 gives "0x1000". The same list is changed in
		/// place and returned.
		/// </summary>
		private static List<string> AddNoteToNoteList(List<string> listNotes, string strNoteUser, string strNoteText)
		{
			long timestamp = DateHelper.ConvertToUnixTimestamp(DateTime.Now);
			string timestampHex = timestamp.ToString("x");
			listNotes.Add("0x" + timestampHex);
			listNotes.Add(strNoteUser);
			listNotes.Add(strNoteText);
			return listNotes;
		}

		/// <summary>
		/// Opens a fresh connection for one manager and returns its id without storing it;
		/// SendEvent stores it.
		/// </summary>
		private long ConnectToEventManager(String strEventManager)
		{
			Connect sendConnect = new Connect
			{
				userName = "Unnessecary",
				password = "Unnessecary",
				imname = strEventManager,
				bufferType = IMBufferType.BMCII_BUFFER_MODE_DEFAULT
			};
			return Service.Connect(sendConnect).connectionId;
		}

		/// <summary>
		/// Sends a modify message and retries exactly once when the error message contains "Invalid
		/// connection handle". Other errors are rethrown. If the retry also fails, the exception
		/// propagates and the stored id stays unchanged.
		/// </summary>
		private void SendEvent(String strEventManager, SendEvent sendEvent)
		{
			bool bRetry = false;
			try
			{
				Service.SendEvent(sendEvent);
			}
			catch (Exception ex)
			{
				if (ex.Message.Contains("Invalid connection handle"))
				{
					bRetry = true;
				}
				else
				{
					throw;
				}
			}

			if (!bRetry)
			{
				return;
			}

			Logger.LogError("Invalid Connection ID for event manager " + strEventManager + " . Trying to Reconnect...");
			long connectionId = ConnectToEventManager(strEventManager);
			sendEvent.connection = connectionId;
			Service.SendEvent(sendEvent);

			// Update list connection id for this event manager
			DictEventManager[strEventManager] = connectionId;
		}

		/// <summary>
		/// Accepts every certificate; Connect applies it only to requests for the service host.
		/// </summary>
		private static bool IgnoreCertificate(
			object sender,
			X509Certificate certificate,
			X509Chain chain,
			SslPolicyErrors error)
		{
			return true;
		}

		/// <summary>
		/// Ordinal, case-sensitive mapping: OK, INFO and UNKNOWN become Low, MINOR and WARNING
		/// become Major, MAJOR and CRITICAL become Critical. Empty or unmatched values give null.
		/// </summary>
		private AlertSeverities? EventSeverityToEASeverity(string sev)
		{
			if (string.IsNullOrEmpty(sev))
			{
				return null;
			}
			if (string.Equals(sev, Severities.OK))
			{
				return AlertSeverities.Low;
			}
			if (string.Equals(sev, Severities.INFO))
			{
				return AlertSeverities.Low;
			}
			if (string.Equals(sev, Severities.UNKNOWN))
			{
				return AlertSeverities.Low;
			}
			if (string.Equals(sev, Severities.MINOR))
			{
				return AlertSeverities.Major;
			}
			if (string.Equals(sev, Severities.WARNING))
			{
				return AlertSeverities.Major;
			}
			if (string.Equals(sev, Severities.MAJOR))
			{
				return AlertSeverities.Critical;
			}
			if (string.Equals(sev, Severities.CRITICAL))
			{
				return AlertSeverities.Critical;
			}
			return null;
		}

		/// <summary>
		/// With the setting on, "123" from manager "cellA" becomes "123_FromCell:cellA", so equal
		/// ids from different managers stay apart. UpdateAlert splits this suffix back off.
		/// </summary>
		private string GetFormattedUid(string uId, string cellName)
		{
			if (!Settings.UniqueEventsForSameUidFromDifferentCells)
			{
				return uId;
			}
			return uId + "_FromCell:" + cellName;
		}

		/// <summary>
		/// Prefixes the line with the local time in en-US general format, matching the notification
		/// lines from ChangeIncidentStatus.
		/// </summary>
		private static void AddNewAnnotation(List<string> annotations, string newAnnotationString)
		{
			var time = DateTime.Now.ToString("G", new CultureInfo("en-US"));
			annotations.Add(time + " " + newAnnotationString);
		}

		/// <summary>
		/// Closes the handle itself when nothing matched. When events matched, the caller owns the
		/// open handle and must end the query.
		/// </summary>
		private QueryResultHandle_output GetEventFromEventManager(string eventId, string eventManagerName)
		{
			QueryEventByID queryEvents = new QueryEventByID
			{
				eventId = eventId,
				imname = eventManagerName
			};

			QueryResultHandle_output handle = Service.QueryEventByID(queryEvents);

			if (handle.resultCount <= 0)
			{
				try
				{
					//close just the event handle - no events retrieved
					Service.EndQuery(new EndQuery
					{
						resultHandle = handle.resultHandle
					});
				}
				catch (Exception e2)
				{
					if (e2.InnerException != null)
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2.InnerException);
					}
					else
					{
						Logger.LogError("Failed to close result id " + handle.resultHandle + ". " + e2);
					}
				}
			}
			return handle;
		}

		/// <summary>
		/// Events holds the successfully read events in retrieval order; ErrorEvents counts single
		/// events that were skipped because they could not be read.
		/// </summary>
		private class RetrieveEventsResult
		{
			public List<NameValue[]> Events { get; set; }
			public int ErrorEvents { get; set; }
		}
	}
}
