using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Common.Helper;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using MmTicketMessage = Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE;
using MmTicketMessageStatus = Evtaria.Common.Definitions.EnterpriseAlert.Constants.TicketMessageStatus;


namespace Evtaria.DataAccess.EA.Alerts
{
    /// <summary>
    ///     This class represent a datamanager for mmTicket
    /// </summary>
    public partial class TicketDataManager : BaseDataManager
    {
        /// <summary>The get next alert destination.</summary>
        /// <param name="alertId">The alert id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>A Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE.</returns>
        public static MmTicketMessage GetNextAlertDestination(int alertId, int userId, EntityTypes entityType)
        {
            // Messages are ordered by ID and then grouped by PROFID, keeping the first message of
            // each recipient, so each recipient appears once, in the order of its earliest
            // message. Example: messages with IDs 5, 6, 7 for PROFIDs 10, 20, 10 give the
            // recipients 10 (ID 5) and 20 (ID 6). This query is grouped in memory over the list
            // returned by GetTicketMessages, not in the database.
            var ticketMessages = from tm in GetTicketMessages(alertId).OrderBy(tm => tm.ID)
                group tm by tm.PROFID
                into groups
                select groups.First();

            // The first recipient is taken only to learn which ticket the messages belong to; when
            // the alert has no messages there is nothing to escalate to and null is returned.
            var result = ticketMessages.FirstOrDefault();

            if (result == null)
                return null;

            // The ticket's MSGDATA holds the meta items that decide whether the escalation starts
            // another round after the last recipient.
            var ticket = GetTicketById(result.TICKETID);
            var doc = new CXMLMessage(ticket.MSGDATA);

            var isReIterate = false;
            // Repeat rounds apply only when EAReIterateTicket converts to 1.
            if (Convert.ToInt32(doc.GetMetaItems()["EAReIterateTicket"]) == 1)
            {
                var maxReIterations = Convert.ToInt32(doc.GetMetaItems()["EAMaxReIterations"]);
                var iterationCount = ticket.ITERATIONCOUNT;

                // A maximum of -1 means unlimited rounds; otherwise another round is allowed while
                // ITERATIONCOUNT is below the maximum. Example: with a maximum of 3, counts 0, 1
                // and 2 allow another round and count 3 does not.
                isReIterate = maxReIterations == -1 || iterationCount < maxReIterations;
            }

            // The current destination must match both PROFID and PROFTYPE, because the same id can
            // belong to different entity types. The recipient after it is the next destination. If
            // nothing matches, SkipWhile consumes the whole sequence and the result is null.
            var afterCurrentDestination = ticketMessages
                .SkipWhile(tm => tm.PROFID != userId || tm.PROFTYPE != (int)entityType)
                .Skip(1)
                .FirstOrDefault();

            // After the last recipient, or when the current one is not found, a repeat round
            // starts again with the first recipient.
            if (afterCurrentDestination == null && isReIterate)
                afterCurrentDestination = ticketMessages.First();

            // A recipient without a PROFID is not a valid destination, so null is returned
            // instead.
            return afterCurrentDestination?.PROFID != null ? afterCurrentDestination : null;
        }


        /// <summary>
        ///     The get number of alerts for history.
        /// </summary>
        /// <returns>
        ///     The System.Int32.
        /// </returns>
        public static int GetNumberOfAlertsForHistory()
        {
            // Counts only tickets that have a closing time, meaning they have ended and belong in
            // the history.
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETs
                        .Count(t =>
                            t.CLOSINGTIME.HasValue));
        }

        /// <summary>
        ///     The alert exists.
        /// </summary>
        /// <param name="alertId">
        ///     The alert id.
        /// </param>
        /// <returns>
        ///     The System.Boolean.
        /// </returns>
        public static bool AlertExists(int alertId)
        {
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETs
                        .Any(t =>
                            t.ID == alertId));
        }

        /// <summary>
        ///     This method returns MMTICKET
        /// </summary>
        /// <param name="ticketId">
        ///     The ticket Id
        /// </param>
        /// <returns>
        ///     FdkMMTICKET object
        /// </returns>
        public static MMTICKET GetTicketById(int ticketId)
        {
            // Passing a new DataLoadOptions replaces any load options on the context, so no
            // related rows are loaded eagerly.
            return GetTicketById(ticketId, new DataLoadOptions());
        }

        /// <summary>
        ///     Get the ticket by its id with the given LoadOptions
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <param name="loadOption">
        ///     The load option.
        /// </param>
        /// <returns>
        ///     The Evtaria.DataAccess.EA.Database.MMTICKET.
        /// </returns>
        public static MMTICKET GetTicketById(int nTicketId, DataLoadOptions loadOption)
        {
            return ExecuteNonTableLocking(
                30,
                context =>
                {
                    // Load options must be set on the context before its first query runs, so this
                    // assignment comes before the query.
                    context.LoadOptions = loadOption;
                    return context.MMTICKETs
                        .Where(t =>
                            t.ID == nTicketId)
                        .FirstOrDefault();
                });
        }

        /// <summary>
        ///     This method returns MMTICKET
        /// </summary>
        /// <param name="strInternalId">
        ///     The ticket internal Id.
        /// </param>
        /// <returns>
        ///     FdkMMTICKET object
        /// </returns>
        public static MMTICKET GetTicketByInternalId(string strInternalId)
        {
            int nInternalID;

            if (String.IsNullOrEmpty(strInternalId))
                return null;
            // An id that is not a whole number cannot match the integer INTERNALID column, so null
            // is returned instead of querying.
            if (!Int32.TryParse(strInternalId, out nInternalID))
                return null;

            // Several tickets can share an internal id; ordering by ID descending returns the
            // newest one.
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETs
                        .Where(t => t.INTERNALID == nInternalID)
                        .OrderByDescending(t => t.ID)
                        .FirstOrDefault());
        }

        /// <summary>
        ///     Get the tickets which are for one of the destinations of the destination list
        /// </summary>
        /// <param name="listDestinations">
        ///     The destination List.
        /// </param>
        /// <param name="bVisibleOnly">
        ///     The b Visible Only.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKET].
        /// </returns>
        public static List<MMTICKET> GetTicketsByDestination(List<string> listDestinations, bool bVisibleOnly)
        {
            // Null and empty lists give null, not an empty list, so callers must check for null.
            if (listDestinations == null || listDestinations.Count == 0)
                return null;
            return ExecuteNonTableLocking(
                30,
                context =>
                {
                    var query = context.MMTICKETs
                        .Where(t => listDestinations.Contains(t.DESTINATION));

                    // A ticket with the OPTIONS bit 1 set is left out when only visible tickets
                    // are requested.
                    return !bVisibleOnly ? query.ToList() : query.Where(t => (t.OPTIONS & 1) != 1).ToList();
                }
            );
        }

        /// <summary>
        ///     The get ticket count by status.
        /// </summary>
        /// <param name="strStatus">
        ///     The str status.
        /// </param>
        /// <param name="bVisibleOnly">
        ///     The b visible only.
        /// </param>
        /// <returns>
        ///     The System.Int32.
        /// </returns>
        public static int GetTicketCountByStatus(string strStatus, bool bVisibleOnly)
        {
            if (string.IsNullOrEmpty(strStatus))
                return 0;

            return ExecuteNonTableLocking(
                30,
                context =>
                {
                    // Only the column is lowercased, so strStatus must already be lowercase or
                    // nothing will match.
                    var query = context.MMTICKETs
                        .Where(t => t.STATUS.ToLower() == strStatus);

                    return !bVisibleOnly ? query.Count() : query.Count(t => (t.OPTIONS & 1) != 1);
                }
            );
        }

        /// <summary>
        ///     Get the tickets which are for one of the destination of the user with username and password.
        /// </summary>
        /// <param name="strUsername">
        ///     The username.
        /// </param>
        /// <param name="bVisibleOnly">
        ///     The visible only tickets.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKET].
        /// </returns>
        public static List<MMTICKET> GetTicketsByDestination(string strUsername, bool bVisibleOnly)
        {
            if (String.IsNullOrEmpty(strUsername))
                return null;

            return ExecuteNonTableLocking(
                30,
                context =>
                {
                    // The username is lowercased once outside the query so it can be compared with
                    // the lowercased PROFNAME column.
                    var username = strUsername.ToLower();
                    // A ticket counts when it goes to the profile, to a profile group the profile
                    // is a member of, or to an address of any contact (no column ties a contact to
                    // a profile).
                    var query =
                        from profile in context.MMPROFILEs
                        from ticket in context.MMTICKETs
                        where profile.PROFNAME != null
                            && profile.PROFNAME.ToLower() == username
                            && ((ticket.DESTINATION == profile.PROFNAME) ||
                                context.MMPROFILEGROUPs.Any(profileGroup => ticket.DESTINATION == profileGroup.NAME &&
                                    context.MMPROFILEGROUPMEMBERs.Any(member => member.IDPROFILE == profile.ID && member.IDPROFILEGROUP == profileGroup.IDPROFILEGROUP)) ||
                                context.MMCONTACTs.Any(contact => (ticket.DESTINATION == contact.PHONENUMBER) ||
                                    (ticket.DESTINATION == contact.MOBILE) ||
                                    (ticket.DESTINATION == contact.EMAIL)))
                        select ticket;

                    return !bVisibleOnly ? query.ToList() : query.Where(t => (t.OPTIONS & 1) != 1).ToList();
                }
            );
        }

        /// <summary>
        ///     Get the last active (with index > 0) ticket message by profile name
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <param name="strProfileName">
        ///     The profile name.
        /// </param>
        /// <returns>
        ///     The Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE.
        /// </returns>
        public static MmTicketMessage GetLastActiveTicketMessageByProfile(int nTicketId, string strProfileName)
        {
            if (string.IsNullOrEmpty(strProfileName))
                return null;

            // Only messages with MSGINDEX above 0 count as active. Of those, the one sent most
            // recently is returned, and the profile name is compared without regard to case.
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETMESSAGEs
                        .Where(m =>
                            m.TICKETID == nTicketId
                            && m.PROFNAME.ToLower() == strProfileName.ToLower()
                            && m.MSGINDEX > 0)
                        .OrderByDescending(m => m.SENDINGTIME)
                        .FirstOrDefault());
        }

        /// <summary>
        ///     Get the ticket message by profile name
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <param name="strProfileName">
        ///     The profile name.
        /// </param>
        /// <returns>
        ///     The Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE.
        /// </returns>
        public static MmTicketMessage GetTicketMessageByProfile(int nTicketId, string strProfileName)
        {
            if (string.IsNullOrEmpty(strProfileName))
                return null;

            // No ordering is applied, so when a profile has several messages on the ticket, which
            // one is returned is not fixed.
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETMESSAGEs
                        .Where(m =>
                            m.TICKETID == nTicketId
                            && m.PROFNAME.ToLower() == strProfileName.ToLower())
                        .FirstOrDefault());
        }

        /// <summary>
        ///     Get the ticket messages of a ticket ordered by their order, with optional paging
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <param name="nSkip">
        ///     The n skip.
        /// </param>
        /// <param name="nTake">
        ///     The n take.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE].
        /// </returns>
        public static List<MmTicketMessage> GetTicketMessagesPaged(int nTicketId, int? nSkip = null, int? nTake = null)
        {
            return ExecuteNonTableLocking(
                30,
                context =>
                {
                    // ORDER gives the order of the messages, and it is applied before Skip and
                    // Take so that paging is stable.
                    IQueryable<MmTicketMessage> list = context.MMTICKETMESSAGEs
                        .Where(m => m.TICKETID == nTicketId)
                        .OrderBy(m => m.ORDER);

                    // A null skip or take leaves that bound off, so omitting both returns every
                    // message of the ticket.
                    if (nSkip.HasValue)
                        list = list.Skip(nSkip.Value);
                    if (nTake.HasValue)
                        list = list.Take(nTake.Value);

                    return list.ToList();
                });
        }

        /// <summary>
        ///     The get ticket messages.
        /// </summary>
        /// <param name="nTicketId">
        ///     The n ticket id.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE].
        /// </returns>
        public static List<MmTicketMessage> GetTicketMessages(int nTicketId)
        {
            // The messages are loaded by GetTicketMessagesPaged through its own context; the
            // context passed in here is not used.
            return ExecuteNonTableLocking(
                30,
                context => GetTicketMessagesPaged(nTicketId));
        }

        /// <summary>
        ///     This method returns a MMOUTBOUND message.
        /// </summary>
        /// <param name="nMessageIndex">
        ///     The ticket message index
        /// </param>
        /// <returns>
        ///     MMOUTBOUND object
        /// </returns>
        public static MMOUTBOUND GetTicketMessage(int nMessageIndex)
        {
            return ExecuteNonTableLocking(
                30,
                context
                    => context.MMOUTBOUNDs
                        .Where(m => m.MSGINDEX == nMessageIndex)
                        .FirstOrDefault()
                );
        }

        /// <summary>
        /// This method returns a MMTICKETMESSAGE message.
        /// </summary>
        /// <param name="messageIndex">The ticket message index</param>
        /// <returns>
        /// MMTICKETMESSAGE object
        /// </returns>
        public static MmTicketMessage GetTicketMessageByIndex(int messageIndex)
        {
            return ExecuteNonTableLocking(
                30,
                context
                    => context.MMTICKETMESSAGEs
                        .Where(m => m.MSGINDEX == messageIndex)
                        .FirstOrDefault()
            );
        }

        /// <summary>
        ///     Get the ticket messages of a ticket filtered by status
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <param name="listStatus">
        ///     The list Status.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE].
        /// </returns>
        public static List<MmTicketMessage> GetTicketMessagesByStatus(int nTicketId, List<string> listStatus)
        {
            // Null and empty status lists give null, not an empty list.
            if (listStatus == null || listStatus.Count == 0)
                return null;

            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETMESSAGEs
                        .Where(m =>
                            m.TICKETID == nTicketId
                            && listStatus.Contains(m.STATUS))
                        .ToList());
        }

        /// <summary>
        ///     Get open tickets by user. A ticket is open, when the ticket message of the profile
        ///     which is of the type "user" is open
        /// </summary>
        /// <param name="userId">
        ///     The user id.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE].
        /// </returns>
        public static List<MmTicketMessage> GetOpenTicketsByUser(int userId)
        {
            return GetOpenTicketsByUser(userId, null);
        }

        /// <summary>
        ///     Get open tickets by user. A ticket is open, when the ticket message of the profile
        ///     which is of the type "user" is open for the given deviceType.
        /// </summary>
        /// <param name="userId">
        ///     The user id.
        /// </param>
        /// <param name="deviceType">
        ///     The device type.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE].
        /// </returns>
        public static List<MmTicketMessage> GetOpenTicketsByUser(int userId, string deviceType)
        {
            // Message status values are stored in lowercase, so the enum name is lowercased before
            // comparing.
            var openStatus = MmTicketMessageStatus.Open.ToString().ToLower();
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETMESSAGEs
                        .Where(tm =>
                            tm.PROFID == userId
                            && tm.PROFTYPE == (int)EntityTypes.User
                            && tm.STATUS == openStatus
                            && (deviceType == null || tm.SENDINGMEDIUM == deviceType))
                        .ToList());
        }

        /// <summary>
        ///     Get the last ticket message (with index > 0) by ticket sending time
        /// </summary>
        /// <param name="nTicketId">
        ///     The ticket id.
        /// </param>
        /// <returns>
        ///     The Evtaria.DataAccess.EA.Database.MMTICKETMESSAGE.
        /// </returns>
        public static MmTicketMessage GetLastTicketMessage(int nTicketId)
        {
            // This returns the most recently sent message whose MSGINDEX is above 0, no matter
            // which profile it belongs to.
            return ExecuteNonTableLocking(
                30,
                context =>
                    context.MMTICKETMESSAGEs
                        .Where(m =>
                            m.TICKETID == nTicketId
                            && m.MSGINDEX > 0)
                        .OrderByDescending(m => m.SENDINGTIME)
                        .FirstOrDefault());
        }

        /// <summary>
        ///     The get unread push count.
        /// </summary>
        /// <param name="strProfileName">
        ///     The str profile name.
        /// </param>
        /// <param name="strDevice">
        ///     The str device.
        /// </param>
        /// <returns>
        ///     The System.Int32.
        /// </returns>
        public static int GetUnreadPushCount(string strProfileName, string strDevice)
        {
            return GetUnreadPushCount(strProfileName, strDevice, null);
        }

        /// <summary>
        /// The get unread push count.
        /// </summary>
        /// <param name="strProfileName">
        /// The str profile name.
        /// </param>
        /// <param name="strDevice">
        /// The str device.
        /// </param>
        /// <param name="strMediaTypeTo">
        /// The str media type to.
        /// </param>
        /// <returns>
        /// The System.Int32.
        /// </returns>
        public static int GetUnreadPushCount(string strProfileName, string strDevice, string strMediaTypeTo)
        {
            // The profile name and MEDIATYPE_FROM are compared with the database's own collation,
            // while the device is compared ignoring case. A null strMediaTypeTo leaves out the
            // MEDIATYPE_FROM filter.
            return ExecuteNonTableLocking(
                30,
                context =>
                    // The selected user is the receiver of the ticket
                    // or his user group is the receiver of the ticket
                    context.MMTICKETMESSAGEs
                        .Where(t =>
                            t.STATUS == "pushed"
                            && t.PROFNAME == strProfileName
                            && String.Compare(t.SENDINGMEDIUM, strDevice, true) == 0
                            && (strMediaTypeTo == null || string.Compare(t.REPLYMEDIUM, strMediaTypeTo) == 0))
                        .Count());
        }

        /// <summary>
        ///     Get the tickets of the team list. The scope ProfType.Group with groupname strProfileName cover this feature
        /// </summary>
        /// <param name="strProfileName">
        ///     The profile name.
        /// </param>
        /// <returns>
        ///     The System.Collections.Generic.List`1[T -&gt; Evtaria.DataAccess.EA.Database.MMTICKET].
        /// </returns>
        public static List<MMTICKET> GetTeamTickets(string strProfileName)
        {
            // Tickets are matched to a group profile through messages whose type and name are the
            // group's. Distinct removes the repeats caused by several matching messages.
            return ExecuteNonTableLocking(
                30,
                context
                    => (from tickets in context.MMTICKETs
                        from messages in context.MMTICKETMESSAGEs
                        from profiles in context.MMTICKETPROFILEs
                        where
                            profiles.SCOPE == (int)EntityTypes.Team
                            && profiles.SCOPE == messages.PROFTYPE
                            && profiles.NAME == strProfileName
                            && profiles.NAME == messages.PROFNAME
                            && tickets.ID == messages.TICKETID
                        orderby tickets.SENDINGTIME descending
                        select tickets)
                        .Distinct()
                        .ToList());
        }

        /// <summary>
        /// Cancel a list of tickets. If a ticket has a subsequent (child) ticket, this (child) ticket will marked as being canceled as well.
        /// </summary>
        ///<param name="alertIds">The alert Ids.</param>
        /// <param name="strServiceName">
        ///     The name of the FEP or core who triggers the cancel operation.
        /// </param>
        /// <param name="strProfileName">
        ///     The name of the profile who triggers the cancel operation.
        /// </param>
        /// <param name="strText">
        ///     The text, which is noted in the history (maybe the reason of cancel operation)
        /// </param>
        /// <returns>
        ///     Ids of successfully deleted tickets
        /// </returns>
        [Obsolete("Use the kernel command instead.")]
        public static int[] CancelTickets(int[] alertIds, string strServiceName, string strProfileName,
            string strText)
        {
            using (var context = GetDataContext())
            {
                var listAlertIds = new List<int>();
                var listAffectedIds = new List<int>();
                // The ids are copied into a list so that the caller's array is left unchanged when
                // cancelled escalation ids are removed below.
                listAlertIds.AddRange(alertIds);
                if (listAlertIds.Count > 0)
                {
                    // Escalation messages are linked to a ticket through HIERARCHY. Each one is
                    // cancelled, and NEXTTIMETOSEND is set to now.
                    var escQuery = context.MMESCMESSAGEs
                        .Where(t => t.HIERARCHY.HasValue
                                    && listAlertIds.Contains(t.HIERARCHY.Value));
                    // Count runs one query here, and the foreach below runs the query again.
                    if (escQuery != null && escQuery.Count() > 0)
                    {
                        foreach (var esc in escQuery)
                        {
                            if (esc.HIERARCHY != null)
                            {
                                esc.MSGSTATUS = "canceled";
                                esc.NEXTTIMETOSEND = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                                if (!string.IsNullOrEmpty(strServiceName))
                                    esc.SERVICEFROM = strServiceName;

                                if (!string.IsNullOrEmpty(strProfileName))
                                    esc.ORIGINATOR = strProfileName;

                                if (!string.IsNullOrEmpty(strText))
                                    esc.RESPONSETEXT = strText;

                                // If one ticket has several escalation messages, its id is added
                                // once for each of them, so the result can contain duplicates.
                                listAffectedIds.Add(esc.HIERARCHY.Value);
                            }
                        }

                        context.SubmitChanges();
                    }

                    // Tickets that had an escalation are handled through that escalation and are
                    // not cancelled directly.
                    listAlertIds.RemoveAll(a => listAffectedIds.Contains(a));
                }

                if (listAlertIds.Count > 0)
                {
                    // Only tickets without an escalation are set to canceled and given a closing
                    // time.
                    var ticketQuery = context.MMTICKETs
                        .Where(t => listAlertIds.Contains(t.ID));
                    if (ticketQuery != null && ticketQuery.Count() > 0)
                    {
                        foreach (var ticket in ticketQuery)
                        {
                            ticket.STATUS = "canceled";
                            ticket.CLOSINGTIME = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);
                            if (!string.IsNullOrEmpty(strProfileName))
                                ticket.STATUSCHANGEUSER = strProfileName;
                            listAffectedIds.Add(ticket.ID);
                        }

                        context.SubmitChanges();
                    }
                }

                // The result holds ticket ids from both paths; ids that matched nothing are left
                // out.
                return listAffectedIds.ToArray();
            }
        }

        /// <summary>
        /// Cancels a ticket. Afterwards the sub-tickets (if any) of this ticket will also be canceled.
        /// </summary>
        /// <param name="nTicketId">
        ///     The n ticket id.
        /// </param>
        /// <param name="strServiceName">
        ///     The name of the FEP or core who triggers the cancel operation.
        /// </param>
        /// <param name="strProfileName">
        ///     The name of the profile who triggers the cancel operation.
        /// </param>
        /// <param name="strText">
        ///     The text, which is noted in the history (maybe the reason of cancel operation)
        /// </param>
        /// <returns>
        ///     It true the ticket was canceled.
        /// </returns>
        [Obsolete("Use the kernel command instead.")]
        public static bool CancelTicket(int nTicketId, string strServiceName, string strProfileName, string strText)
        {
            using (var context = GetDataContext())
            {
                // Only the first escalation message with this hierarchy is cancelled. The ticket
                // row itself is not changed here.
                var escMessage = context.MMESCMESSAGEs.FirstOrDefault(t => t.HIERARCHY == nTicketId);
                // A ticket without an escalation message is not cancelled at all and gives false.
                if (escMessage == null)
                    return false;

                escMessage.MSGSTATUS = "canceled";
                escMessage.NEXTTIMETOSEND = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                if (!string.IsNullOrEmpty(strServiceName))
                    escMessage.SERVICEFROM = strServiceName;

                if (!string.IsNullOrEmpty(strProfileName))
                    escMessage.ORIGINATOR = strProfileName;

                if (!string.IsNullOrEmpty(strText))
                    escMessage.RESPONSETEXT = strText;

                context.SubmitChanges();

                return true;
            }
        }

        /// <summary>
        ///     This method is used to cancel acknowledged ticket. This method sets ticket status as canceled.
        /// </summary>
        /// <param name="nTicketId">
        ///     TicketId which is going to cancel.
        /// </param>
        /// <param name="strProfileName">
        ///     Profile name which is going to cancel ticket.
        /// </param>
        /// <returns>
        ///     True if success otherwise it returns false.
        /// </returns>
        public static bool CancelAcknowledgedTicket(int nTicketId, string strProfileName)
        {
            using (var context = GetDataContext())
            {
                // The ticket row is cancelled directly; its escalation messages are not changed.
                var ticket = context.MMTICKETs.FirstOrDefault(t => t.ID == nTicketId);
                if (ticket == null)
                    return false;

                ticket.STATUS = "canceled";
                ticket.CLOSINGTIME = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow);

                if (!string.IsNullOrEmpty(strProfileName))
                    ticket.STATUSCHANGEUSER = strProfileName;

                context.SubmitChanges();
                return true;
            }
        }
    }
}
