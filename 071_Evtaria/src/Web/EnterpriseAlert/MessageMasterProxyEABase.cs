/*
 * Answers web-service requests against the Enterprise Alert database in two ways. Read operations
 * (alert status, event status, event existence) query the DataAccess.EA data managers directly and
 * map the rows into result objects. Write operations (close alert, reset event, update ticket)
 * build a CXMLMessage "AlertUpdate" connector event and pass it to the inherited SendMessage or
 * SendMessageWithStatusResponse. Close, reset and the obsolete methods first call
 * VerifyKernelStatus. Close and reset also check ownership: the stored source service must contain
 * the provider's service string from GetServiceFrom(name, false). The read paths skip the kernel
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Security.Principal;
using System.Data;
using Evtaria.Web.WebService;
using Evtaria.Xml;
using Evtaria.Xml.Policies;
using Evtaria.Common;
using Evtaria.Web.Services.WebService;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.EnterpriseAlert
{
	/// <summary>
	/// Base implementation for the Message Master web services (phone/mail interface engine) using the Enterprise Alert Database
	/// </summary>
	public abstract class MessageMasterProxyEABase : MessageMasterProxy, IDisposable
	{
		#region ProcessCloseAlert
		
		/// <summary>
		/// Closes the specified Enterprise Alert ticket and sets the ticket status to "resolved"
		/// </summary>
		/// <param name="strProviderName">Name/description of the event provider as it is registered in EnterpriseAlert</param>
		/// <param name="strServiceID">ID of the event provider service, /MM will be interpreted as service ID</param>
		/// <param name="nAlertID">ID of the Enterprise Alert ticket to be closed</param>
		/// <param name="strDescription">Textual description/explanation why ticket is closed</param>
		protected internal void ProcessCloseAlert(string strProviderName, string strServiceID, int nAlertID, string strDescription)
		{
			// Verify kernel status (note: this verification will throw an exception in case EnterpriseAlert is not ready for use)
			VerifyKernelStatus();
			
			// Verify that this ticket has really been opened by the event provider which wants to close it (event provider can only close event alert it has opened!)
			DataAccess.EA.Database.MMTICKET eaTicket = DataAccess.EA.Alerts.TicketDataManager.GetTicketById(nAlertID);
			// A missing ticket is reported with code 1 before the ownership check, so callers can
			// tell "not found" apart from the UnauthorizedAccessException that follows.
			if(eaTicket == null)
				throw new MMHttpInterfaceException(string.Format("No alert with ID={0} found.", nAlertID), 1);
			// Ownership is a case-insensitive substring test, not an equality test. If
			// GetServiceFrom(name, false) yields "ProvA", a SOURCESERVICE of "/ProvA" passes. A
			// null SOURCESERVICE always fails.
			if(eaTicket.SOURCESERVICE == null || eaTicket.SOURCESERVICE.IndexOf(GetServiceFrom(strProviderName, false), StringComparison.CurrentCultureIgnoreCase) < 0)
				throw new UnauthorizedAccessException(string.Format("Alert with ID={0} can only be closed by Event Provider which has opened the alert.", nAlertID));
			
			// Send close alert event to internal mail interface engine
			string strSourceService = GetServiceFrom(strProviderName);
			// The sender written into service_from comes from the one-argument GetServiceFrom
			// overload, not the (name, false) form used in the ownership test above.
			CXMLMessage eventMessage = (CXMLMessage.CreateEventMessage());
			eventMessage.PutNode("mm_message/mm_header/@service_from", strSourceService);
			// service_from_guid is only written when a service ID is given. With null or empty
			// input, the attribute is left out of the header.
			if(!string.IsNullOrEmpty(strServiceID))
				eventMessage.PutNode("mm_message/mm_header/@service_from_guid", strServiceID);
			// Close, reset and update all send the same ConnectorEvent/AlertUpdate pair. They
			// differ only in the parameters added after the header.
			eventMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
			eventMessage.PutNode("mm_message/mm_event/@name", "AlertUpdate");
			eventMessage.PutNode("mm_message/mm_header/@sessionid", "");
			eventMessage.PutNode("mm_message/mm_header/@strref", "");
			// The ticket is named by EAAlertID. "resolved" is passed through
			// ToInternalTicketStatus, so the message carries the internal status form rather than
			// the literal word.
			eventMessage.PutEventParameter("EAAlertID", nAlertID.ToString());
			eventMessage.PutEventParameter("Description", strDescription);
			eventMessage.PutEventParameter("NewStatus", Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus("resolved"));
			// No response is read back here. ProcessUpdateTicket differs because it returns the
			// MessageStatus from SendMessageWithStatusResponse.
			SendMessage(eventMessage);
		}

		#endregion

		#region ProcessGetAlertStatus
		
		/// <summary>
		/// Gets the status of an Enterprise Alert ticket (= AlertID). 
		/// </summary>
		/// <param name="nAlertID">ID of the ticket</param>
		/// <returns>Status and other extended information about the specified ticket/alert. Returns null if alert with specified ID doesn't exist.</returns>
		protected internal AlertStatusInfo ProcessGetAlertStatus(int nAlertID)
		{
			// Get ticket info 
			DataAccess.EA.Database.MMTICKET eaTicket = DataAccess.EA.Alerts.TicketDataManager.GetTicketById(nAlertID);
			// Unlike ProcessCloseAlert, an unknown ID gives null instead of an exception. The
			// STATUS text is then parsed with ParseToEnum, with AlertStatus.None as the fallback
			// passed in.
			if(eaTicket == null)
				return null;

            // Create and return new AlertStatusInfo object
			return new Evtaria.Web.EnterpriseAlert.AlertStatusInfo
			{
				AlertID = eaTicket.ID,
				Status = Evtaria.Common.Conversion.EnumHelper.ParseToEnum<Evtaria.Common.Definitions.EnterpriseAlert.AlertStatus>(eaTicket.STATUS, true, Evtaria.Common.Definitions.EnterpriseAlert.AlertStatus.None),
				Reason = eaTicket.STATUSCHANGEREASON,
				StatusChangeUser = eaTicket.STATUSCHANGEUSER
			};
		}

		#endregion

		#region ProcessGetEventStatus
		
		/// <summary>
		/// Returns the status of the event with the specified ID or External ID.
		/// </summary>
		/// <param name="nEventID">EnterpriseAlert internal event ID</param>
		/// <param name="strProviderName">Name of the event provider. Only used in case nEventID is 0</param>
		/// <param name="strExternalEventID">External event ID used in the event producing system. Only used in case nEventID is 0</param>
		/// <returns>Object containing status information about the event. Null if no event with specified ID or external ID exists</returns>
		protected internal EventStatus ProcessGetEventStatus(int nEventID, string strProviderName, string strExternalEventID)
		{
			// Get event info
			DataAccess.EA.Database.EAEvent eaEvent =
				nEventID > 0 ? DataAccess.EA.Events.EventsDataManager.GetEventDetailsByEventID(nEventID)
				: DataAccess.EA.Events.EventsDataManager.GetEventDetailsByExternalID(strExternalEventID, GetServiceFrom(strProviderName, false));

			// Null if no event with specified id or external id exists 
			if(eaEvent == null)
				return null;
			
			// Return event status info
			return GetEventStatusFromEAEvent(eaEvent);
		}


		/// <summary>
		/// Returns the status of the event with the specified ID or External ID.
		/// </summary>
		/// <param name="nEventID">EnterpriseAlert internal event ID</param>
		/// <param name="providerID">ID of the event provider. Only used in case nEventID is 0</param>
		/// <param name="strExternalEventID">External event ID used in the event producing system. Only used in case nEventID is 0</param>
		/// <returns>Object containing status information about the event. Null if no event with specified ID or external ID exists</returns>
		protected internal EventStatus ProcessGetEventStatus(int nEventID, int providerID, string strExternalEventID)
		{
			// Get event info
			DataAccess.EA.Database.EAEvent eaEvent =
				nEventID > 0 ? DataAccess.EA.Events.EventsDataManager.GetEventDetailsByEventID(nEventID)
				: DataAccess.EA.Events.EventsDataManager.GetEventDetailsByExternalID(strExternalEventID, providerID);

			// Null if no event with specified id or external id exists 
			if(eaEvent == null)
				return null;
			
			// Return event status info
			return GetEventStatusFromEAEvent(eaEvent);
		}

		/// <summary>
		/// Constructs an EventStatus object from a DataAccess.EA EAEvent object
		/// </summary>
		/// <param name="eaEvent">The EAEvent object</param>
		/// <returns>EventStatus object containing status information about the event</returns>
		private EventStatus GetEventStatusFromEAEvent(DataAccess.EA.Database.EAEvent eaEvent)
		{
			// Create event status object
			EventStatus res = new EventStatus
			{
				EventID = eaEvent.EventID,
				ExternalID = eaEvent.ExternalID,
				Timestamp = eaEvent.Timestamp,
				ReferenceID = eaEvent.ReferenceID == null ? "" : eaEvent.ReferenceID.Value.ToString(),
				Status = eaEvent.Status,
				StatusDescription = eaEvent.StatusText,
				StatusCode = 0
			};

			// Count triggered policies, etc.
			if(eaEvent.TriggeredPolicies != null)
			{
                // Only policies whose execution result type is Alert feed the alert counts below.
                // This query is lazy, so each later Where and Count enumerates TriggeredPolicies
                // again.
                IEnumerable<DataAccess.EA.Policies.PolicyTriggerInfo> triggeredPolicies = eaEvent.TriggeredPolicies.Where(p => p.ExecutionInfo.ResultType == EventTargetTypes.Alert);
				// AppliedPolicies counts every triggered policy, including non-alert results.
				// Example: 3 triggered policies, of which 2 are alerts, one with ResultId 17 and
				// one delayed without a result. That gives AppliedPolicies 3, AlertIDs [17] and
				// AlertsCreated 1.
				res.AppliedPolicies = eaEvent.TriggeredPolicies.Count;
				// Null, zero and negative ResultIds are dropped. The cast to int therefore only
				// sees values that passed HasValue.
				res.AlertIDs = triggeredPolicies.Where(i => i.ExecutionInfo.ResultId.HasValue && i.ExecutionInfo.ResultId.Value > 0)
				                      	.Select(i => (int) i.ExecutionInfo.ResultId).ToArray();
				// AlertsCreated is taken from AlertIDs, so the two always agree. When
				// TriggeredPolicies is null, AlertIDs stays unset and the counts keep their
				// defaults.
				res.AlertsCreated = res.AlertIDs.Length;
				// The delayed and duplicate counts only look at alert-type policies. Because they
				// are counted by TriggerStatus, a policy can appear here while having no entry in
				// AlertIDs.
				res.AlertsDelayed = triggeredPolicies.Count(i => i.TriggerStatus == TriggerStatuses.AlertDelayed);
				res.Duplicates = triggeredPolicies.Count(i => i.TriggerStatus == TriggerStatuses.DuplicateSuppressed);
			}
			
			// Return event status info
			return res;
		}

		#endregion
		
		#region ProcessGetTicketStatus
		
		/// <summary>
		/// Gets the status of an Enterprise Alert ticket (= AlertID). 
		/// </summary>
		/// <param name="nTicketID">ID of the ticket</param>
		/// <returns>Status and status change reason of the specified ticket/alert, error description in case of an error (throws an exception)</returns>
		[Obsolete]
		protected internal TicketStatus ProcessGetTicketStatus(int nTicketID)
		{
			// Verify kernel status (note: this verification will throw an exception in case EnterpriseAlert is not ready for use)
			VerifyKernelStatus();
			
			// This obsolete path does not read the database. It asks "/Internal Profile Manager"
			// with a GetTicketStatus command and reads the status from the response.
			CXMLMessage commandMsg = CXMLMessage.CreateCommandMessage();
			commandMsg.PutNode("mm_message/mm_header/@subtype", "outbound");
			commandMsg.PutNode("mm_message/mm_header/@service_to", "/Internal Profile Manager");
			commandMsg.PutNode("mm_message/mm_command/@name", "GetTicketStatus");
			commandMsg.PutCommandParameter("ID", nTicketID.ToString());
			// The second argument is true here, while ProcessUpdateTicket passes false for both
			// flags. The returned MessageStatus supplies LastStatus, StatusCode and
			// StatusDescription.
			MessageStatus statusMsg = SendMessageWithStatusResponse(commandMsg, true, false);
            // TicketID echoes the requested ID rather than a value taken from the response.
            return new TicketStatus { TicketID = nTicketID, Status = statusMsg.LastStatus, StatusCode = statusMsg.StatusCode, StatusDescription = statusMsg.StatusDescription };
		}

		#endregion

		#region ProcessResetEvent
		
		/// <summary>
		/// Resets an event.
		/// </summary>
		/// <param name="strProviderName">Name/description of the event provider as it is registered in EnterpriseAlert</param>
		/// <param name="strServiceID">ID of the event provider service, /MM will be interpreted as service ID</param>
		/// <param name="nEventID">The event ID of the event to be rested</param>
		/// <param name="strExternalEventID">The external event ID of the event to be reset</param>
		/// <param name="strDescription">Textual description of the reset action</param>
		protected internal void ProcessResetEvent(string strProviderName,
		                                          string strServiceID,
		                                          int nEventID, string strExternalEventID,
		                                          string strDescription)
		{
			// Verify kernel status (note: this verification will throw an exception in case EnterpriseAlert is not ready for use)
			VerifyKernelStatus();

			// Verify that the provider has really raised the event not somebody else (events can only be reset by the owning event provider!)
			CheckEventIDOrExternalID(strProviderName, nEventID, strExternalEventID);

			// Send reset event to internal mail interface engine
			string strSourceService = GetServiceFrom(strProviderName);
			// Same header layout as ProcessCloseAlert. The event is identified by TicketEventID
			// and ExternalID instead of EAAlertID.
			CXMLMessage eventMessage = CXMLMessage.CreateEventMessage();
			eventMessage.PutNode("mm_message/mm_header/@service_from", strSourceService);
			if(!string.IsNullOrEmpty(strServiceID))
				eventMessage.PutNode("mm_message/mm_header/@service_from_guid", strServiceID);
			eventMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
			eventMessage.PutNode("mm_message/mm_event/@name", "AlertUpdate");
			eventMessage.PutNode("mm_message/mm_header/@sessionid", "");
			eventMessage.PutNode("mm_message/mm_header/@strref", "");
			// Both identifiers are always written. With nEventID 0 and only an external ID given,
			// the message carries TicketEventID "0" next to that external ID.
			eventMessage.PutEventParameter("TicketEventID", nEventID.ToString());
			eventMessage.PutEventParameter("ExternalID", strExternalEventID);
			eventMessage.PutEventParameter("Description", strDescription);
			// A reset also moves the status to the internal form of "resolved", the same status a
			// close sends.
			eventMessage.PutEventParameter("NewStatus", Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketStatus.ToInternalTicketStatus("resolved"));
			SendMessage(eventMessage);
		}

		#endregion

		#region ProcessUpdateTicket

		/// <summary>
		/// Updates the status of an Enterprise Alert ticket.
		/// </summary>
		/// <param name="strProviderName">Name/description of the event provider as it is registered in EnterpriseAlert</param>
		/// <param name="strServiceID">ID of the event provider service, /MM will be interpreted as service ID</param>
		/// <param name="nTicketID">ID of the ticket</param>
		/// <param name="strNewTicketStatus">New status of the ticket</param>
		/// <param name="strDescription">Textual description of the update</param>
		[Obsolete]
		protected internal MessageStatus ProcessUpdateTicket(string strProviderName, string strServiceID, int nTicketID, string strNewTicketStatus, string strDescription)
		{
			// Verify kernel status (note: this verification will throw an exception in case EnterpriseAlert is not ready for use)
			VerifyKernelStatus();
			
			// Assemble alert update message...
			CXMLMessage eventMessage = (CXMLMessage.CreateEventMessage());
			// The sender is written the same way as in ProcessCloseAlert, with the one-argument
			// GetServiceFrom.
			eventMessage.PutNode("mm_message/mm_header/@service_from", GetServiceFrom(strProviderName));
			if(!string.IsNullOrEmpty(strServiceID))
				eventMessage.PutNode("mm_message/mm_header/@service_from_guid", strServiceID);
			eventMessage.PutNode("mm_message/mm_event/@type", "ConnectorEvent");
			eventMessage.PutNode("mm_message/mm_event/@name", "AlertUpdate");
			eventMessage.PutNode("mm_message/mm_header/@sessionid", "");
			eventMessage.PutNode("mm_message/mm_header/@strref", "");
			eventMessage.PutEventParameter("EAAlertID", nTicketID.ToString());
			eventMessage.PutEventParameter("Description", strDescription);
			// The caller's status string is sent as given. Close and reset instead pass their
			// status through ToInternalTicketStatus.
			eventMessage.PutEventParameter("NewStatus", strNewTicketStatus);
			
			// Send message and return response...
			return SendMessageWithStatusResponse(eventMessage, false, false);
		}
		
		#endregion
		
		#region CheckEventIDOrExternalID

		/// <summary>
		/// Checks if the user is allowed to close/reset an event. Throws an exception in case the parameters have illegal values.
		/// </summary>
		/// <param name="strProviderName">Name of th event provider</param>
		/// <param name="nEventID">Enterprise Alert event ID</param>
		/// <param name="strExternalEventID">External ID of the event</param>
		protected internal void CheckEventIDOrExternalID(string strProviderName, int nEventID, string strExternalEventID)
		{
			// A positive event ID takes precedence, and the external ID is then ignored. With zero
			// or negative IDs the external ID is used. If neither is supplied, the exception code
			// is -1, distinct from the not-found code 1.
			if(nEventID > 0)
			{
				DataAccess.EA.Database.EAEvent eventInfo = DataAccess.EA.Events.EventsDataManager.GetEventDetailsByEventID(nEventID);
				if(eventInfo == null)
					throw new MMHttpInterfaceException(string.Format("No event with ID={0} found.", nEventID), 1);
				// This uses the same case-insensitive substring ownership test as
				// ProcessCloseAlert, here against the event's ServiceFrom.
				if(eventInfo.ServiceFrom.IndexOf(GetServiceFrom(strProviderName, false), StringComparison.CurrentCultureIgnoreCase) < 0)
					throw new UnauthorizedAccessException(string.Format("Event with ID={0} can only be reset by Event Provider which has raised the event.", nEventID));
			}
			else if(!string.IsNullOrEmpty(strExternalEventID))
			{
				// The external-ID lookup is already scoped to the provider's service string. The
				// following test repeats the containment check on the ServiceFrom that was found.
				DataAccess.EA.Database.EAEvent eventInfo = DataAccess.EA.Events.EventsDataManager.GetEventByExternalID(strExternalEventID, GetServiceFrom(strProviderName, false));
				if(eventInfo == null)
					throw new MMHttpInterfaceException(string.Format("No event with External ID='{0}' and Provider='{1}' found.", strExternalEventID, strProviderName), 1);
				if(eventInfo.ServiceFrom.IndexOf(GetServiceFrom(strProviderName, false), StringComparison.CurrentCultureIgnoreCase) < 0)
					throw new UnauthorizedAccessException(string.Format("Event with External ID='{0}' can only be reset by Event Provider which has raised the event.", strExternalEventID));
			}
			else
				throw new MMHttpInterfaceException("Either the Event ID or the External ID must be specified.", -1);
		}

		#endregion

		#region EventExistsForProvider
		
		/// <summary>
		/// Determines if an event exists
		/// </summary>
		/// <param name="providerID">Event Provider ID</param>
		/// <param name="eventID">EnterpriseAlert event ID</param>
		/// <param name="externalID">External ID of the event</param>
		/// <returns>Returns whether or not the event exists</returns>
		protected internal bool EventExistsForProvider(int providerID, int eventID, string externalID)
		{
			// Unlike CheckEventIDOrExternalID, ownership is decided by comparing the numeric
			// EventProviderID. A mismatch returns false instead of throwing.
			if (eventID > 0)
			{
				var eventInfo = DataAccess.EA.Events.EventsDataManager.GetEventByEventID(eventID);
				// An event that exists but belongs to another provider yields false, the same as a
				// missing event.
				if (eventInfo != null && eventInfo.EventProviderID == providerID)
					return true;
				return false;
			}
			if (!string.IsNullOrEmpty(externalID))
			{
				// The lookup takes providerID, so finding a row already implies the event belongs
				// to that provider.
				var eventInfo = DataAccess.EA.Events.EventsDataManager.GetEventByExternalID(externalID, providerID);
				return eventInfo != null;
			}
			// When neither identifier is given, the method throws with code -1 rather than
			// returning false.
			throw new MMHttpInterfaceException("Either the Event ID or the External ID must be specified.", -1);
		}
		#endregion

		#region VerifyKernelStatus

		/// <summary>
		/// Verifies that EnterpriseAlert has been setup and is not in suspend mode.
		/// Throws an exception in case of an error.
		/// </summary>
		protected internal void VerifyKernelStatus()
		{
			// If ModuleSettings is null or not initialized, the method returns without error. With
			// two or more KernelInstances, Suspended is never checked, so a suspended flag with
			// two instances raises nothing.
			if(ModuleSettings != null && ModuleSettings.Initialized)
			{
				// In single kernel scenario (KernelInstances == null || Length <= 1) we must throw an exception if kernel is suspended
				if(ModuleSettings.KernelInstances == null || ModuleSettings.KernelInstances.Length <= 1)
				{
					// Not running in cluster mode, check if kernel is suspended...
					if(ModuleSettings.Suspended)
						throw new InvalidOperationException("Enterprise Alert® is in suspended mode and cannot handle requests.");
				}
			}
		}

		#endregion
	}
}
