/*
 * Reads and writes alert, profile, push-device, client-setting and remote-action data for the
 * client API by calling the data-access managers and turning their results into API models.
 * SetConnectionString must run first and succeed, because it sets the shared _bInitialized flag
 * and nearly every other public method throws InvalidOperationException while that flag is false.
 * Most methods share one shape: missing input gives null, false or an empty list, then the
 * initialization check runs, then the data-layer call runs inside a try block that logs any
 * exception and returns the same empty result. As a result, callers see failures as missing data,
 * not as exceptions. Single-alert loading builds the basic model first. Complete requests then add
 * message history, contacts, acceptance timing, attachments and event parameters converted to a
 * time zone. Action and job methods report every action type other than Http or Function as
 * Function.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models;
using Evtaria.Models.AccessControl;
using Evtaria.Models.Alerts;
using Evtaria.Models.Profiles;
using Evtaria.Models.RemoteActions;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Models;
using Evtaria.WebService.EAClientAPI.Models.Alerts;
using Evtaria.WebService.EAClientAPI.Models.Attachments;
using Evtaria.WebService.EAClientAPI.Models.RemoteActions;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Alert = Evtaria.WebService.EAClientAPI.Models.Alerts.Alert;

namespace Evtaria.WebService.EAClientAPI.Data
{
    /// <summary>
    /// Implements the database layer for the ClientAPI. Provides methods to access the MMEA database.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Static, so it is shared by all callers of the class. Only SetConnectionString writes it,
        /// and each call overwrites it, so a later failed connection attempt turns it back to false
        /// and the guarded methods throw again.
        /// </summary>
        private static bool _bInitialized;
        /// <summary>
        /// Read from LogManager on every access instead of being cached, so log calls always use
        /// the logger LogManager holds at that moment.
        /// </summary>
        private static CTraceLogger Logger { get { return LogManager.Logger; } }

        /// <summary>
        /// Connects to the MMEA database using the provided connection string.
        /// </summary>
        /// <param name="strConnection">The connection string to connect to the MMEA database.</param>
        /// <param name="bConvertToSql"></param>
        /// <returns>True if a connection to the database could be established, otherwise false.</returns>
        public static bool SetConnectionString(string strConnection, bool bConvertToSql)
        {
            // The connection result is stored before it is returned, so the class is usable only
            // after the most recent call succeeded.
            _bInitialized = BaseDataManager.SetDatabaseConnection(strConnection, bConvertToSql);
            return _bInitialized;
        }

        /// <summary>
        /// Queries the database for a user profile with the provided username and password.
        /// </summary>
        /// <param name="strUsername">The username.</param>
        /// <param name="strPassword">The password.</param>
        /// <returns>A ClientProfile object if a profile could be found, otherwise null.</returns>
        [Obsolete("Not used anymore", false)]
        public static ClientProfile GetUserProfile(string strUsername, string strPassword)
        {
            // An empty username or a null password returns null before the initialization check,
            // so bad input never throws. An empty but non-null password is passed on to the
            // credential lookup.
            if (string.IsNullOrEmpty(strUsername) || strPassword == null)
            {
                return null;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The credential lookup yields null when nothing matches. Only Id, Name and
                // TimeZoneID are copied into the returned profile.
                UserInfo userInfo = UserDataManager.GetUserInfoByCredentials(strUsername, strPassword);
                if (userInfo == null)
                {
                    return null;
                }
                else
                {
                    return new ClientProfile
                    {
                        Id = userInfo.Id,
                        Name = userInfo.Name,
                        TimezoneID = userInfo.TimeZoneID
                    };
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // Reached only after an exception has been logged, so callers cannot tell a database
            // error from a missing user.
            return null;

        }

        /// <summary>
        /// Queries the database for a user profile with the provided ID.
        /// </summary>
        /// <param name="nID">The profile ID.</param>
        /// <returns>A ClientProfile object if a profile could be found, otherwise null.</returns>
        public static ClientProfile GetUserProfile(int nID)
        {
            // Zero and negative IDs count as not found without any query. This check runs before
            // the initialization check, so such IDs never throw.
            if (nID <= 0)
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // Lookup by primary key. The result is mapped to the same three fields as the
                // other GetUserProfile overloads.
                UserInfo userInfo = UserDataManager.GetUserInfoById(nID);
                if (userInfo == null)
                {
                    return null;
                }
                else
                {
                    return new ClientProfile
                    {
                        Id = userInfo.Id,
                        Name = userInfo.Name,
                        TimezoneID = userInfo.TimeZoneID
                    };
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;

        }

        /// <summary>
        /// Queries the database for a user profile with the provided username.
        /// </summary>
        /// <param name="strUsername">The username.</param>
        /// <param name="bActiveUsersOnly">True to consider active users only.</param>
        /// <returns>A ClientProfile object if a profile could be found, otherwise null.</returns>
        public static ClientProfile GetUserProfile(string strUsername, bool bActiveUsersOnly)
        {
            // Passes false for like matching, so this overload always looks up the exact name and
            // the threshold argument has no effect.
            return GetUserProfile(strUsername, bActiveUsersOnly, false, 0);
        }

        /// <summary>
        /// Queries the database for a user profile with the provided username.
        /// </summary>
        /// <param name="strUsername">The username.</param>
        /// <param name="bActiveUsersOnly">True to consider active users only.</param>
        /// <returns>A ClientProfile object if a profile could be found, otherwise null.</returns>
        public static ClientProfile GetUserProfile(string strUsername, bool bActiveUsersOnly, bool bUserNameLikeMatchingEnabled, int nUserNameLikeMatchingAfterNoChars)
        {
            // An empty name returns null even when the class is not initialized.
            if (string.IsNullOrEmpty(strUsername))
            {
                return null;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                UserInfo userInfo;
                // Like matching is used only when it is enabled and the name has at least the
                // threshold number of characters. Example: with a threshold of 3, "ab" (2
                // characters) goes to GetUserInfoByName and "abc" goes to GetUserInfoLikeName.
                // With a threshold of 0 or less, every non-empty name uses like matching while the
                // option is on.
                if (bUserNameLikeMatchingEnabled && strUsername.Length >= nUserNameLikeMatchingAfterNoChars)
                {
                    userInfo = UserDataManager.GetUserInfoLikeName(strUsername, bActiveUsersOnly);
                }
                else
                {
                    userInfo = UserDataManager.GetUserInfoByName(strUsername, bActiveUsersOnly);
                }

                if (userInfo == null)
                {
                    return null;
                }
                else
                {
                    return new ClientProfile
                    {
                        Id = userInfo.Id,
                        Name = userInfo.Name,
                        TimezoneID = userInfo.TimeZoneID
                    };
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;

        }

        /// <summary>
        /// Queries the database for a user profile with the provided username.
        /// </summary>
        /// <param name="strUsername">The username.</param>
        /// <returns>A MMPROFILE object if a profile could be found, otherwise null.</returns>
        public static MMPROFILE GetMMPROFILE(string strUsername)
        {
            // Same guards as GetUserProfile. The result here is the raw MMPROFILE entity, not a
            // ClientProfile.
            if (string.IsNullOrEmpty(strUsername))
            {
                return null;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // Exceptions from the profile lookup are logged and turned into null below.
                return ProfileDataManager.GetProfileByName(strUsername);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;
        }

        /// <summary>
        /// Queries the database for a ticket with the provided ID.
        /// </summary>
        /// <param name="userProfile"></param>
        /// <param name="nTicketId">The ID of the ticket.</param>
        /// <param name="bComplete">True to receive a ticket with all information, otherwise false.</param>
        /// <returns>A Ticket object if a ticket could be found, otherwise null.</returns>
        public static Alert GetTicket(ClientProfile userProfile, int nTicketId, bool bComplete)
        {
            // The requesting profile is required because it decides IsManagedByUser,
            // IsAddressedToUser, acceptability, time to accept and the time zone of event
            // parameters.
            if (userProfile == null)
            {
                return null;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // An unknown ticket ID returns null. The rest of the method works on this entity.
                MMTICKET ticketDb = TicketDataManager.GetTicketById(nTicketId);
                if (ticketDb == null)
                {
                    return null;
                }

                // The status is changed only on the in-memory entity, and nothing in this method
                // saves it. The changed status then drives the switch below, which puts
                // STATUSCHANGEUSER into ClosedBy. It also drives IsAcceptable and GetTimeToAccept,
                // which need "open", so auto-clear tickets are never acceptable here.
                if ((ticketDb.OPTIONS & 1 /* AutoClear */) != 0)
                {
                    /* Autoclear Ticket.. we actually can set it to CLOSED right away.. Full Stop. */
                    ticketDb.STATUS = "closed";
                }

                // Converted with false as the second argument, while the list methods pass true to
                // their converters.
                Alert ticket = Alert.FromMMTICKET(ticketDb, false);
                ticket.IsManagedByUser = userProfile.IsManagerOf(ticketDb);
                // The ticket counts as addressed to the user when any ticket message exists for
                // the user's profile name.
                ticket.IsAddressedToUser = (TicketDataManager.GetTicketMessageByProfile(nTicketId, userProfile.Name) != null);

                // At most one of AcceptedBy, ClosedBy and CanceledBy is filled, always from
                // STATUSCHANGEUSER. Any other status, such as "open", leaves all three unset.
                switch (ticketDb.STATUS)
                {
                    case "accepted":
                        ticket.AcceptedBy = ticketDb.STATUSCHANGEUSER;
                        break;
                    case "closed":
                        ticket.ClosedBy = ticketDb.STATUSCHANGEUSER;
                        break;
                    case "canceled":
                        ticket.CanceledBy = ticketDb.STATUSCHANGEUSER;
                        break;
                }

                // Summary requests stop here, which saves the history, contact, acceptance,
                // attachment and parameter queries below.
                if (bComplete)
                {
                    // The history replaces whatever the converter put in Messages. It must be
                    // loaded before the contact step, because that step gathers profile names from
                    // Messages.
                    ticket.Messages.Clear();
                    ticket.Messages.AddRange(GetMessageHistory(ticketDb));
                    ticket.Contacts.Clear();
                    ticket.Contacts.AddRange(GetTicketContactInformation(ticket));
                    // Acceptability is checked first, and the remaining time is only computed for
                    // acceptable tickets. A null time (no timeout, or already expired) leaves
                    // TimeToAccept at the value the converter gave it.
                    ticket.IsAcceptable = IsAcceptable(userProfile, ticketDb);

                    if (ticket.IsAcceptable)
                    {
                        int? nTimeToAccept = GetTimeToAccept(userProfile, ticketDb);
                        if (nTimeToAccept != null)
                        {
                            ticket.TimeToAccept = nTimeToAccept.Value;
                        }
                    }

                    ticket.Attachments.Clear();
                    // Attachment strings come from the ticket's MSGDATA. Blank entries are skipped
                    // before AttachmentManager.Create is called.
                    foreach (string attachment in Toolbox.GetAttachmentStrings(ticketDb.MSGDATA))
                    {
                        if (!string.IsNullOrWhiteSpace(attachment))
                            ticket.Attachments.Add(AttachmentManager.Create(attachment));
                    }

                    // Drops every attachment whose Name is null or empty after creation, so
                    // entries that Create could not name never reach the client.
                    ticket.Attachments.RemoveAll(attachment => string.IsNullOrEmpty(attachment.Name));

                    // Event parameters are rebuilt only for tickets with a positive EVENTID. Other
                    // tickets keep what the converter set.
                    if (ticketDb.EVENTID != null && ticketDb.EVENTID.Value > 0)
                    {
                        ticket.EventParameters.Clear();

                        // UTC is the default. A User alert addressed to the requesting user uses
                        // the user's time zone. Group, SGroup, Team and STeam alerts with a
                        // DESTINATIONID use the service team's zone when the team exists. Example:
                        // a User alert addressed to someone else stays in UTC even though another
                        // user reads it.
                        TimeZoneInfo targetTimeZone = TimeZoneInfo.Utc;
                        // string.Equals here is ordinal and case-sensitive, so a destination that
                        // differs from the profile name only in letter case falls back to UTC.
                        if (ticket.Type == (int)AlertTypes.User && string.Equals(ticket.Destination, userProfile.Name))
                        {
                            targetTimeZone = userProfile.Timezone;
                        }
                        else if (ticketDb.DESTINATIONID != null &&
                            (ticket.Type == (int)AlertTypes.Group || ticket.Type == (int)AlertTypes.SGroup || ticket.Type == (int)AlertTypes.Team || ticket.Type == (int)AlertTypes.STeam))
                        {
                            // A missing service team leaves the zone at UTC rather than failing
                            // the request.
                            ServiceTeam serviceTeam = ServiceTeamDataManager.GetServiceTeam(ticketDb.DESTINATIONID.Value);
                            if (serviceTeam != null)
                            {
                                targetTimeZone = serviceTeam.TimeZoneInfo;
                            }
                        }

                        // MSGDATA is parsed again as XML so its event parameters can be read with
                        // their types.
                        CXMLMessage xmlMessage = CXMLMessage.CreateXmlMessage(ticketDb.MSGDATA);
                        foreach (XmlEventParameter evParameter in xmlMessage.GetEventParameters2())
                        {
                            // DateTime parameters are read as UTC and converted to the target
                            // zone. Parameters with no value, or with DateTime.MinValue, are left
                            // out entirely and not sent empty. All other types are copied
                            // unchanged.
                            if (evParameter.Type == XmlEventParameterTypes.DateTime)
                            {
                                DateTime? utcDateTime = evParameter.GetDateTimeValue();
                                if (utcDateTime != null && utcDateTime.Value > DateTime.MinValue)
                                {
                                    // ToString uses the current thread's culture, so the date
                                    // format the client receives depends on the server culture.
                                    DateTime localDateTime = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime.Value, targetTimeZone);
                                    ticket.EventParameters.Add(new Models.Alerts.EventParameter { Name = evParameter.Name, Value = localDateTime.ToString() });
                                }
                            }
                            else
                            {
                                ticket.EventParameters.Add(new Models.Alerts.EventParameter { Name = evParameter.Name, Value = evParameter.Value });
                            }
                        }
                    }
                }

                // The model goes back to the caller with the auto-clear status applied, even
                // though the database row was not changed here.
                return ticket;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;

        }

        /// <summary>
        /// Queries the database for an alert with the provided ID.
        /// </summary>
        /// <param name="userProfile"></param>
        /// <param name="nAlertId">The ID of the ticket.</param>
        /// <param name="bComplete">True to receive a ticket with all information, otherwise false.</param>
        /// <returns>A Alert object if a ticket could be found, otherwise null.</returns>
        public static Alert GetAlert(ClientProfile userProfile, int nAlertId, bool bComplete)
        {
            // Follows the same steps as GetTicket. The only differences are the contact helper it
            // calls and reading the parameter collection into a local first, so a change to either
            // method usually needs the same change in the other.
            if (userProfile == null)
            {
                return null;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The alert ID is looked up in the same ticket table that GetTicket uses.
                MMTICKET ticketDb = TicketDataManager.GetTicketById(nAlertId);
                if (ticketDb == null)
                {
                    return null;
                }

                // Same in-memory auto-clear handling as in GetTicket. It makes this alert
                // non-acceptable and fills ClosedBy below.
                if ((ticketDb.OPTIONS & 1 /* AutoClear */) != 0)
                {
                    /* Autoclear Ticket.. we actually can set it to CLOSED right away.. Full Stop. */
                    ticketDb.STATUS = "closed";
                }

                Alert alert = Alert.FromMMTICKET(ticketDb, false);
                alert.IsManagedByUser = userProfile.IsManagerOf(ticketDb);
                alert.IsAddressedToUser = (TicketDataManager.GetTicketMessageByProfile(nAlertId, userProfile.Name) != null);

                switch (ticketDb.STATUS)
                {
                    case "accepted":
                        alert.AcceptedBy = ticketDb.STATUSCHANGEUSER;
                        break;
                    case "closed":
                        alert.ClosedBy = ticketDb.STATUSCHANGEUSER;
                        break;
                    case "canceled":
                        alert.CanceledBy = ticketDb.STATUSCHANGEUSER;
                        break;
                }

                if (bComplete)
                {
                    alert.Messages.Clear();
                    alert.Messages.AddRange(GetMessageHistory(ticketDb));
                    alert.Contacts.Clear();
                    // Relies on Messages having been filled on the line above, because contacts
                    // are taken from the message profile names.
                    alert.Contacts.AddRange(GetAlertContactInformation(alert));
                    alert.IsAcceptable = IsAcceptable(userProfile, ticketDb);

                    if (alert.IsAcceptable)
                    {
                        int? nTimeToAccept = GetTimeToAccept(userProfile, ticketDb);
                        if (nTimeToAccept != null)
                        {
                            alert.TimeToAccept = nTimeToAccept.Value;
                        }
                    }

                    alert.Attachments.Clear();
                    foreach (string attachment in Toolbox.GetAttachmentStrings(ticketDb.MSGDATA))
                    {
                        if (!string.IsNullOrWhiteSpace(attachment))
                            alert.Attachments.Add(AttachmentManager.Create(attachment));
                    }

                    alert.Attachments.RemoveAll(attachment => string.IsNullOrEmpty(attachment.Name));

                    // Only alerts with a positive EVENTID get their event parameters rebuilt in
                    // the chosen time zone.
                    if (ticketDb.EVENTID != null && ticketDb.EVENTID.Value > 0)
                    {
                        alert.EventParameters.Clear();

                        // Same time zone choice as GetTicket: the user's zone for User alerts
                        // addressed to them, the team's zone for group and team types, otherwise
                        // UTC.
                        TimeZoneInfo targetTimeZone = TimeZoneInfo.Utc;
                        if (alert.Type == (int)AlertTypes.User && string.Equals(alert.Destination, userProfile.Name))
                        {
                            targetTimeZone = userProfile.Timezone;
                        }
                        else if (ticketDb.DESTINATIONID != null &&
                            (alert.Type == (int)AlertTypes.Group || alert.Type == (int)AlertTypes.SGroup || alert.Type == (int)AlertTypes.Team || alert.Type == (int)AlertTypes.STeam))
                        {
                            ServiceTeam serviceTeam = ServiceTeamDataManager.GetServiceTeam(ticketDb.DESTINATIONID.Value);
                            if (serviceTeam != null)
                            {
                                targetTimeZone = serviceTeam.TimeZoneInfo;
                            }
                        }

                        // The parameters are read into a local collection and then walked exactly
                        // like the loop in GetTicket.
                        XmlEventParameterCollection xEvParameters = CXMLMessage.CreateXmlMessage(ticketDb.MSGDATA).GetEventParameters2();
                        foreach (XmlEventParameter evParameter in xEvParameters)
                        {
                            if (evParameter.Type == XmlEventParameterTypes.DateTime)
                            {
                                DateTime? utcDateTime = evParameter.GetDateTimeValue();
                                if (utcDateTime != null && utcDateTime.Value > DateTime.MinValue)
                                {
                                    DateTime localDateTime = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime.Value, targetTimeZone);
                                    alert.EventParameters.Add(new Models.Alerts.EventParameter { Name = evParameter.Name, Value = localDateTime.ToString() });
                                }
                            }
                            else
                            {
                                alert.EventParameters.Add(new Models.Alerts.EventParameter { Name = evParameter.Name, Value = evParameter.Value });
                            }
                        }
                    }
                }

                return alert;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;

        }

        /// <summary>
        /// Collects every profile name involved in the ticket and loads all of them in one query.
        /// Example: messages from "a", "a" and "b", SourceUser "c" and ClosedBy "b" give the names
        /// ["a", "b", "c"] and at most three contacts.
        /// </summary>
        private static IEnumerable<Models.Contact> GetTicketContactInformation(Alert ticket)
        {
            List<Models.Contact> contacts = new List<Models.Contact>();
            List<string> profiles = new List<string>();
            if (ticket.Messages != null)
            {
                // Distinct removes repeated message recipients. Null or empty names that slip in
                // here are removed further down.
                profiles.AddRange(ticket.Messages.Select(m => m.ProfileName).Distinct());
            }
            // Each role name is added only if it is not already listed. List.Contains compares
            // case-sensitively, so "A" and "a" both stay.
            if (!string.IsNullOrEmpty(ticket.SourceUser) && !profiles.Contains(ticket.SourceUser))
            {
                profiles.Add(ticket.SourceUser);
            }
            if (!string.IsNullOrEmpty(ticket.AcceptedBy) && !profiles.Contains(ticket.AcceptedBy))
            {
                profiles.Add(ticket.AcceptedBy);
            }
            if (!string.IsNullOrEmpty(ticket.ClosedBy) && !profiles.Contains(ticket.ClosedBy))
            {
                profiles.Add(ticket.ClosedBy);
            }
            if (!string.IsNullOrEmpty(ticket.CanceledBy) && !profiles.Contains(ticket.CanceledBy))
            {
                profiles.Add(ticket.CanceledBy);
            }
            // Clears out null and empty names that came from the messages before the batch query
            // runs.
            profiles.RemoveAll(string.IsNullOrEmpty);
            // One query for all names instead of one per profile.
            List<MMPROFILE> profilesDb = ProfileDataManager.GetProfilesByName(profiles);
            contacts.AddRange(Models.Contact.FromMMPROFILEs(profilesDb));
            // Drops contacts that the conversion produced as null, so the client only gets real
            // entries.
            contacts.RemoveAll(c => c == null);
            return contacts;
        }

        /// <summary>
        /// Same algorithm as GetTicketContactInformation, used by GetAlert.
        /// </summary>
        private static IEnumerable<Models.Contact> GetAlertContactInformation(Alert alert)
        {
            List<Models.Contact> contacts = new List<Models.Contact>();
            List<string> profiles = new List<string>();
            if (alert.Messages != null)
            {
                profiles.AddRange(alert.Messages.Select(m => m.ProfileName).Distinct());
            }
            if (!string.IsNullOrEmpty(alert.SourceUser) && !profiles.Contains(alert.SourceUser))
            {
                profiles.Add(alert.SourceUser);
            }
            if (!string.IsNullOrEmpty(alert.AcceptedBy) && !profiles.Contains(alert.AcceptedBy))
            {
                profiles.Add(alert.AcceptedBy);
            }
            if (!string.IsNullOrEmpty(alert.ClosedBy) && !profiles.Contains(alert.ClosedBy))
            {
                profiles.Add(alert.ClosedBy);
            }
            if (!string.IsNullOrEmpty(alert.CanceledBy) && !profiles.Contains(alert.CanceledBy))
            {
                profiles.Add(alert.CanceledBy);
            }
            profiles.RemoveAll(string.IsNullOrEmpty);
            List<MMPROFILE> profilesDb = ProfileDataManager.GetProfilesByName(profiles);
            contacts.AddRange(Models.Contact.FromMMPROFILEs(profilesDb));
            contacts.RemoveAll(c => c == null);
            return contacts;
        }

        /// <summary>
        /// This method queries the database for all prior and current tickets that refere to the specified profile.
        /// </summary>
        /// <param name="userProfile">The profile information.</param>
        /// <param name="nClosedTicketCount">The amount of closed tickets that are reveived.</param>
        /// <returns>A list of up to (nClosedTicketCount + <AllOpenTickets>) tickets.</returns>
        public static List<Alert> GetTickets(ClientProfile userProfile, int nClosedTicketCount)
        {
            // Returns null, not an empty list, when no profile is given. After the initialization
            // check, errors give back the partial or empty list.
            if (userProfile == null)
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<Alert> tickets = new List<Alert>();

            try
            {
                // Loads tickets by destination equal to the user's profile name.
                List<MMTICKET> tickets_db = TicketDataManager.GetTicketsByDestination(userProfile.Name, true);
                // Picks out open tickets whose OPTIONS has the AcceptanceTimeout bit set. Tickets
                // with null OPTIONS never match.
                List<MMTICKET> acceptTimeoutTickets = tickets_db.Where(a => a.OPTIONS != null && (a.OPTIONS & (int)AlertOptions.AcceptanceTimeout) == (int)AlertOptions.AcceptanceTimeout && (a.STATUS == "open")).ToList();
                tickets_db.RemoveAll(a => a.OPTIONS != null && (a.OPTIONS & (int)AlertOptions.AcceptanceTimeout) == (int)AlertOptions.AcceptanceTimeout && (a.STATUS == "open"));
                // Inserting at index i moves the picked tickets to the front in their original
                // order. Example: [A closed, B open+timeout, C open, D open+timeout] becomes [B,
                // D, A, C].
                for (int i = 0; i < acceptTimeoutTickets.Count; i++)
                {
                    tickets_db.Insert(i, acceptTimeoutTickets[i]);
                }
                // Each entity is converted with true as the second argument, unlike the
                // single-ticket path.
                tickets.AddRange(tickets_db.Select(ticketDb =>
                {
                    return Alert.FromMMTICKET(ticketDb, true);
                }));
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            // Toolbox.SortTickets decides the final order and the closed-ticket limit. It also
            // runs after a caught exception, on whatever was collected.
            return Toolbox.SortTickets(tickets, nClosedTicketCount);
        }

        /// <summary>
        /// This method queries the database for all prior and current tickets that refere to the specified profile.
        /// </summary>
        /// <param name="userProfile">The profile information.</param>
        /// <param name="nClosedTicketCount">The amount of closed tickets that are reveived.</param>
        /// <returns>A list of up to (nClosedTicketCount + <AllOpenTickets>) tickets.</returns>
        public static List<Alert> GetTicketsByType(ClientProfile userProfile, int nClosedTicketCount, bool bPersonal, bool bTeam)
        {
            // Lists alerts through the permission-aware mobile query instead of a destination
            // match.
            if (userProfile == null)
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<Alert> tickets = new List<Alert>();

            try
            {
                // Builds a UserInfo that holds only Id, Name and the User entity type, so the role
                // and permission calls work from the profile alone.
                UserInfo ripUserInfo = ToUserInfo(userProfile);
                // With no ViewAlert permission the scope is null and the condition below fails, so
                // such users get an empty list.
                ScopeTypes? nanScope = GetPermissionScope(ripUserInfo, PermissionTypes.ViewAlert);
                if (ripUserInfo != null && nanScope != null)
                {
                    // Global admin status is read from the role tables and passed to the alert
                    // query together with the scope.
                    bool bIsGlobalAdmin = RoleDataManager.IsGlobalAdmin(ripUserInfo.Id);
                    // The six nulls leave the query's optional filters unset. The last argument
                    // limits the result to nClosedTicketCount.
                    List<Evtaria.Models.Alerts.Alert> alerts = TicketDataManager.GetAlertInfosForMobile(ripUserInfo, nanScope.Value, bIsGlobalAdmin, null, null, null, null, null, null, nClosedTicketCount);
                    // Open alerts with the AcceptanceTimeout flag are moved to the front in their
                    // original order, just as in GetTickets, but matching on the model's Options
                    // and StatusView.
                    List<Evtaria.Models.Alerts.Alert> acceptTimeoutAlerts = alerts.Where(a => ((a.Options & AlertOptions.AcceptanceTimeout) == AlertOptions.AcceptanceTimeout) && (a.StatusView == AlertStatusViews.Open)).ToList();
                    alerts.RemoveAll(a => ((a.Options & AlertOptions.AcceptanceTimeout) == AlertOptions.AcceptanceTimeout) && (a.StatusView == AlertStatusViews.Open));
                    for (int i = 0; i < acceptTimeoutAlerts.Count; i++)
                    {
                        alerts.Insert(i, acceptTimeoutAlerts[i]);
                    }
                    // Each alert is converted for the requesting user's ID.
                    tickets.AddRange(alerts.Select(alert => Alert.FromAlert(alert, ripUserInfo.Id, true)));
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return tickets;
        }

        /// <summary>
        /// This method queries the database for all prior and current tickets that are addressed to the specified profile.
        /// </summary>
        /// <param name="userProfile">The profile information.</param>
        /// <param name="nFinalAlertCount">The amount of tickets that are reveived.</param>
        /// <returns>A list of up to nFinalAlertCount tickets.</returns>
        public static List<Alert> GetAlertsByType(ClientProfile userProfile, int nFinalAlertCount, bool bPersonal, bool bTeam)
        {
            // Same steps as GetTicketsByType. The differences are the permission fallback and the
            // Android timestamp change below.
            if (userProfile == null)
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<Alert> alerts = new List<Alert>();

            try
            {
                UserInfo ripUserInfo = ToUserInfo(userProfile);
                // Unlike GetTicketsByType, a missing ViewAlert permission falls back to Self
                // scope, so such users still get the alerts that scope allows.
                ScopeTypes nanScope = GetPermissionScope(ripUserInfo, PermissionTypes.ViewAlert) ?? ScopeTypes.Self;
                if (ripUserInfo != null)
                {
                    // The global admin lookup takes part in the query exactly as in
                    // GetTicketsByType.
                    bool bIsGlobalAdmin = RoleDataManager.IsGlobalAdmin(ripUserInfo.Id);
                    List<Evtaria.Models.Alerts.Alert> liAlerts = TicketDataManager.GetAlertInfosForMobile(ripUserInfo, nanScope, bIsGlobalAdmin, null, null, null, null, null, null, nFinalAlertCount);
                    // Open alerts with AcceptanceTimeout are picked out so they can go to the
                    // front of the list.
                    List<Evtaria.Models.Alerts.Alert> acceptTimeoutAlerts = liAlerts.Where(a => ((a.Options & AlertOptions.AcceptanceTimeout) == AlertOptions.AcceptanceTimeout) && (a.StatusView == AlertStatusViews.Open)).ToList();
                    liAlerts.RemoveAll(a => ((a.Options & AlertOptions.AcceptanceTimeout) == AlertOptions.AcceptanceTimeout) && (a.StatusView == AlertStatusViews.Open));
                    // Read once, so every changed alert gets the same timestamp.
                    DateTime now = DateTime.UtcNow;
                    for (int i = 0; i < acceptTimeoutAlerts.Count; i++)
                    {
                        // For the "ANDROID" device only (any letter case), the moved timeout
                        // alerts get their CreationTime overwritten with the current UTC time
                        // before being placed in front. All other devices keep the stored time.
                        if (string.Equals(userProfile.Device, "ANDROID", StringComparison.InvariantCultureIgnoreCase))
                            acceptTimeoutAlerts[i].CreationTime = now;
                        liAlerts.Insert(i, acceptTimeoutAlerts[i]);
                    }
                    alerts.AddRange(liAlerts.Select(alert => Alert.FromAlert(alert, ripUserInfo.Id, true)));
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return alerts;
        }

        /// <summary>
        /// Returns the scope of the first permission entry of the given type. It gives null when
        /// there is no user, when the permission list comes back null (the ?. operator) or when no
        /// entry matches.
        /// </summary>
        private static ScopeTypes? GetPermissionScope(UserInfo userInfo, PermissionTypes permissionType)
        {
            if (userInfo == null)
            {
                return null;
            }

            // FirstOrDefault takes the first match, so if several entries have the same permission
            // type, any later ones are ignored.
            PermissionInfo permission = RoleDataManager.GetUserPermissions(userInfo, false)?.FirstOrDefault(p => p.Permission == permissionType);
            if (permission == null)
            {
                return null;
            }
            else
            {
                return permission.ScopeType;
            }
        }

        /// <summary>
        /// Returns null for a null profile. Only Id, Name and EntityType are set, and every other
        /// UserInfo member keeps its default value.
        /// </summary>
        private static UserInfo ToUserInfo(ClientProfile userProfile)
        {
            if (userProfile == null)
            {
                return null;
            }

            return new UserInfo
            {
                Id = userProfile.Id,
                Name = userProfile.Name,
                EntityType = EntityTypes.User
            };
        }

        /// <summary>
        /// Sets the time stamp when the profile last refreshed its push notification. 
        /// </summary>
        /// <param name="nProfiledId">The primary key of the profile.</param>
        /// <param name="strDevice">The device for which the refresh time is set. </param>
        /// <param name="dtLastRefresh">The time to set.</param>
        public static void SetNotificationRefreshTime(int nProfiledId, string strDevice, DateTime dtLastRefresh)
        {
            // In this method the initialization check runs before the argument check, so an empty
            // device still throws while the class is not initialized.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }
            // An empty device string returns without writing anything.
            if (string.IsNullOrEmpty(strDevice))
            {
                return;
            }

            try
            {
                TicketDataManager.SetNotificationRefreshTime(nProfiledId, strDevice, dtLastRefresh);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Retrieves the message index of the ticket message in the MMOUTBOUND table that refers to the given ticket and the given profile, but with an expired time to respond.
        /// </summary>
        /// <param name="userProfile">The profile.</param>
        /// <param name="nTicketId">The ticket ID.</param>
        /// <returns>The message index if the message was found, otherwise null.</returns>
        public static int? GetTicketMessageIndex(ClientProfile userProfile, int nTicketId)
        {
            // Used to find the MMOUTBOUND message index. GetTicketMessageData can then read that
            // message's data.
            if (userProfile == null)
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The data layer chooses the last active message for this profile name. Null means
                // there is none.
                MMTICKETMESSAGE msg = TicketDataManager.GetLastActiveTicketMessageByProfile(nTicketId, userProfile.Name);
                return msg != null ? msg.MSGINDEX : (int?)null;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;
        }

        /// <summary>
        /// Get a value in seconds representing how long to accept a ticket that refers to the given profile
        /// </summary>
        /// <param name="userProfile">The profile related to the ticket</param>
        /// <param name="ticket">The ticket</param>
        /// <returns>Null if the ticket can not be accepted, or the time in seconds to accept it.</returns>
        private static int? GetTimeToAccept(ClientProfile userProfile, MMTICKET ticket)
        {
            // Returns the seconds left, cut to a whole number. It gives null when the ticket is
            // not open, has no applicable timeout, has already timed out or the lookup throws.
            if (userProfile == null || ticket == null || ticket.STATUS != "open")
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The deadline depends on the alert type and on where the user sits in the
                // escalation order; see GetAcknowledgmentTimeout.
                DateTime? dtTimeout = GetAcknowledgmentTimeout(userProfile, ticket);
                if (dtTimeout == null)
                {
                    return null;
                }
                else
                {
                    // The deadline is compared with DateTime.UtcNow, so it must be stored in UTC.
                    TimeSpan span = dtTimeout.Value.Subtract(DateTime.UtcNow);
                    // Example: a deadline at 12:00:30.7 with the clock at 12:00:00 gives 30.7
                    // seconds, returned as 30. A span of 0.4 seconds passes this check and returns
                    // 0. A span of zero or less returns null.
                    if (span.TotalSeconds > 0)
                    {
                        return (int)span.TotalSeconds;
                    }
                    else
                    {
                        //we reached the acknowledgment timeout
                        return null;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the acknowledgment timeout DateTime in UTC of a ticket.
        /// </summary>
        /// <param name="clientProfile">The profile related to the ticket</param>
        /// <param name="ticket">The ticket</param>
        /// <returns></returns>
        public static DateTime? GetAcknowledgmentTimeout(ClientProfile clientProfile, MMTICKET ticket)
        {
            // Only open tickets have a deadline. Other statuses, and missing inputs, return null
            // before the initialization check.
            if (clientProfile == null || ticket == null || ticket.STATUS != "open")
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // An empty profile name becomes null, so none of the name comparisons below can
                // match. Both sides are lowercased with the current culture before they are
                // compared.
                var strClientName = !string.IsNullOrEmpty(clientProfile.Name) ? clientProfile.Name.ToLower() : null;
                // User alerts: only the addressed user gets TICKETTIMEOUT, and everyone else gets
                // null.
                if (ticket.TYPE == (int)AlertTypes.User)
                {
                    if (ticket.DESTINATION != null && ticket.DESTINATION.ToLower() == strClientName)
                    {
                        return ticket.TICKETTIMEOUT;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (ticket.TYPE == (int)AlertTypes.SGroup || ticket.TYPE == (int)AlertTypes.STeam || ticket.TYPE == (int)AlertTypes.Feed)
                {
                    // SGroup, STeam and Feed alerts apply TICKETTIMEOUT to any open request,
                    // whatever the user's name.
                    return ticket.TICKETTIMEOUT;
                }
                else if (ticket.TYPE == (int)AlertTypes.Group || ticket.TYPE == (int)AlertTypes.Team)
                {
                    // Group and Team alerts escalate through their messages, so the messages are
                    // put in ID order to follow the order of escalation.
                    var ticketMsgs = TicketDataManager.GetTicketMessages(ticket.ID).OrderBy(m => m.ID);
                    if (ticketMsgs == null || ticketMsgs.Count() == 0)
                    {
                        return null;
                    }

                    // If the most recent message went to this user, the user holds the alert now
                    // and the overall ticket timeout applies.
                    var lastMsg = ticketMsgs.LastOrDefault();
                    if (lastMsg != null && lastMsg.PROFNAME != null && lastMsg.PROFNAME.ToLower() == strClientName)
                    {
                        return ticket.TICKETTIMEOUT;
                    }

                    // Otherwise the user's turn ends when the next profile is contacted. Example:
                    // messages in ID order to u1, me, u2, u3. u1 is skipped, "me" sets the flag
                    // and u2 returns its SENDINGTIME. A user who never appears gets null.
                    bool bSearchForNextTime = false;
                    foreach (var ticketMsg in ticketMsgs)
                    {
                        if (ticketMsg.PROFNAME != null && ticketMsg.PROFNAME.ToLower() == strClientName)
                        {
                            bSearchForNextTime = true;
                        }
                        else
                        {
                            if (bSearchForNextTime)
                            {
                                // The first message to another profile after the user's own
                                // message marks the end of the user's window.
                                return ticketMsg.SENDINGTIME;
                            }

                        }
                    }
                }

                // Reached for Group and Team alerts where the user has no later handover, and for
                // alert types not listed above.
                return null;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return null;
        }

        /// <summary>
        /// Registers a push adress for the given profile.
        /// </summary>
        /// <param name="userProfile">The client profile that allows for the receipt of push messages.</param>
        /// <param name="strPushAdress">The push adress.</param>
        /// <returns>Returns if successful.</returns>
        public static bool RegisterPushAdress(ClientProfile userProfile, string strPushAdress, string strDeviceId, string strDevice, string strDeviceVersion)
        {
            // Missing profile, address or device logs a warning and returns false before the
            // initialization check.
            if (userProfile == null || string.IsNullOrEmpty(strPushAdress) || string.IsNullOrEmpty(strDevice))
            {
                Logger.LogWarn("Failed: User Profile, Push Address or Device String null or empty.");
                return false;
            }
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The device is uppercased before matching, and this uppercased value is what gets
                // stored. Example: "ios" is saved as "IOS" with the description "Mobile".
                strDevice = strDevice.ToUpper();
                String strDescription = null;
                // Each accepted device string gets a fixed description for its contact address.
                // The device strings are used as they stand.
                switch (strDevice)
                {
                    case "WP":
                        strDescription = "Home";
                        break;
                    case "IOS":
                        strDescription = "Mobile";
                        break;
                    case "BB":
                        strDescription = "Work";
                        break;
                    case "ANDROID":
                        strDescription = "Android";
                        break;
                    // An unknown device logs a warning and returns false without writing anything.
                    default:
                        Logger.LogWarnFormat("Failed: Device String '{0}' not recognized.", strDevice);
                        return false;
                }
                // Writes the push address, device ID and version as a contact address of media
                // type Push for the profile.
                MediaDataManager.UpdateContactAddress(userProfile.Id, MediaTypes.Push.ToString(), strDescription, strDevice, strPushAdress, strDeviceId, strDeviceVersion);
                return true;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Disables the sending of push messages to the provided device.
        /// </summary>
        /// <param name="userProfile">The profile of whose notifications are to be disabled.</param>
        /// <param name="strDevice">The device for which notifications are to be disabled.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        public static bool DisablePushDevice(ClientProfile userProfile, string strDevice)
        {
            // A missing profile or device returns false before the initialization check.
            if (userProfile == null || string.IsNullOrEmpty(strDevice))
            {
                return false;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                String strDescription;
                // Matching uses the uppercased device, but the original string is what gets passed
                // on. Unknown devices are not rejected here; they go on with a null description.
                switch (strDevice.ToUpper())
                {
                    case "BB":
                        strDescription = "Work";
                        break;
                    case "WP":
                        strDescription = "Home";
                        break;
                    case "IOS":
                        strDescription = "Mobile";
                        break;
                    case "ANDROID":
                        strDescription = "Android";
                        break;
                    default:
                        strDescription = null;
                        break;
                }
                // The data layer's result decides the return value, so false can mean no matching
                // address as well as a logged error.
                return MediaDataManager.DisableContactAddress(userProfile.Id, MediaTypes.Push.ToString(), strDescription, strDevice);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Enables the sending of push messages to the provided device.
        /// </summary>
        /// <param name="userProfile">The profile of whose notifications are to be enabled.</param>
        /// <param name="strDevice">The device for which notifications are to be enabled.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        public static bool EnablePushDevice(ClientProfile userProfile, string strDevice)
        {
            // Same device-to-description mapping as DisablePushDevice, including the null
            // description for unknown devices.
            if (userProfile == null || string.IsNullOrEmpty(strDevice))
            {
                return false;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                String strDescription;
                switch (strDevice.ToUpper())
                {
                    case "BB":
                        strDescription = "Work";
                        break;
                    case "WP":
                        strDescription = "Home";
                        break;
                    case "IOS":
                        strDescription = "Mobile";
                        break;
                    case "ANDROID":
                        strDescription = "Android";
                        break;
                    default:
                        strDescription = null;
                        break;
                }
                // The original device string is passed on, and the data layer's result becomes the
                // return value.
                return MediaDataManager.EnableContactAddress(userProfile.Id, MediaTypes.Push.ToString(), strDescription, strDevice);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        private static bool IsAcceptable(ClientProfile userProfile, MMTICKET ticket)
        {
            // Missing inputs, and any status other than "open", are never acceptable.
            if (userProfile == null || ticket == null)
            {
                return false;
            }
            if (ticket.STATUS != "open")
            {
                return false;
            }
            // Anything that is not a Group or Team alert can be accepted by whoever views it. This
            // shortcut also skips the initialization check.
            if (!IsEscalationTicket(ticket))
            {
                // Available to everyone..
                return true;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // For escalation alerts, only the profile of the last ticket message may accept.
                MMTICKETMESSAGE lastMessage = TicketDataManager.GetLastTicketMessage(ticket.ID);
                if (lastMessage != null)
                {
                    // Compared without regard to letter case. With no messages the method falls
                    // through and returns false.
                    return lastMessage.PROFNAME.Equals(userProfile.Name, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Only Group and Team count as escalation types. SGroup, STeam, User and Feed do not.
        /// </summary>
        private static bool IsEscalationTicket(MMTICKET ticket)
        {
            return ticket.TYPE == (int)AlertTypes.Group || ticket.TYPE == (int)AlertTypes.Team;
        }

        /// <summary>
        /// Has no initialization check of its own; it is only called from the single-alert loaders
        /// after their checks.
        /// </summary>
        private static IEnumerable<MessageHistory> GetMessageHistory(MMTICKET ticket)
        {
            try
            {
                // Each ticket message is converted to a history entry, and entries the converter
                // returns as null are dropped.
                List<MessageHistory> messages = TicketDataManager.GetTicketMessages(ticket.ID).Select(MessageHistory.FromMMTICKETMESSAGE).ToList();
                messages.RemoveAll(m => m == null);
                return messages;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // Null is returned after a logged exception, not an empty list.
            return null;
        }

        /// <summary>
        /// Appends an attachment file to the ticket's data xml.
        /// </summary>
        /// <param name="nTicketId">The ID of the ticket.</param>
        /// <param name="strRelativeFileName">The relative file name of the attachment.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        public static bool AddTicketAttachment(int nTicketId, string strRelativeFileName, string strFileName, byte[] fileBytes)
        {
            // Adds the relative file name to the attachment list in the ticket's MSGDATA and
            // stores the file bytes, all through one data context.
            if (string.IsNullOrEmpty(strRelativeFileName))
            {
                return false;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The context covers the read, the update procedure, the file insert and
                // SubmitChanges, and is disposed when the block ends.
                using (MMEADataContext db = BaseDataManager.GetDataContext())
                {
                    // Only the MSGDATA column is read. An unknown ticket, or empty MSGDATA,
                    // returns false and writes nothing.
                    string strMSGDATA = db.MMTICKETs.Where(t => t.ID == nTicketId).Select(t => t.MSGDATA).FirstOrDefault();
                    if (string.IsNullOrEmpty(strMSGDATA))
                    {
                        return false;
                    }
                    CXMLMessage xmlMessage = Toolbox.GetCXMLMessage(strMSGDATA);
                    // Attachments live as one semicolon-separated string in the value node of the
                    // item whose name attribute is "attachments".
                    string strAttachments = xmlMessage.GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                    // When there is no list yet, the container, item, name attribute and value
                    // node are created one by one, so the SetNodeValue path below finds its node.
                    if (string.IsNullOrEmpty(strAttachments))
                    {
                        xmlMessage.AddNode("mm_message/mm_attachments");
                        xmlMessage.AddNode("mm_message/mm_attachments/item");
                        xmlMessage.AddNode("mm_message/mm_attachments/item/@name", "attachments");
                        xmlMessage.AddNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                        strAttachments = strRelativeFileName;
                    }
                    else
                    {
                        // Example: the existing "a/x.png" plus the new "b/y.pdf" becomes
                        // "a/x.png;b/y.pdf". Repeated names are not checked.
                        strAttachments = string.Format("{0};{1}", strAttachments, strRelativeFileName);
                    }
                    xmlMessage.SetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value", strAttachments);
                    // The changed XML is serialized back into the string that gets stored.
                    strMSGDATA = xmlMessage.GetXml();
                    // Stored procedure methods on a LINQ to SQL DataContext run when they are
                    // called, so the XML update is sent at this point.
                    db.sp_MMTICKETSUpdateMSGDATA(nTicketId, strMSGDATA);
                    // The file content is recorded as an alert attachment tied to the ticket ID
                    // under its relative name.
                    FileContentsDataManager.InsertAttachment(db, fileBytes, strFileName, strRelativeFileName, FileContentTypes.AttachmentAlert, nTicketId);
                    // Sends the changes the context is tracking, such as those queued by
                    // InsertAttachment.
                    db.SubmitChanges();
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Recieves the MSGDATA of a message with the given message index.
        /// </summary>
        /// <param name="nMessageIndex">The message index of the message.</param>
        /// <returns>The message data or null if no such message could be found.</returns>
        public static string GetTicketMessageData(int nMessageIndex)
        {
            // Returns the MSGDATA of an MMOUTBOUND message, looked up by an index such as the one
            // from GetTicketMessageIndex.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // No matching message, or a logged exception, gives null.
                MMOUTBOUND msg = TicketDataManager.GetTicketMessage(nMessageIndex);
                if (msg != null)
                {
                    return msg.MSGDATA;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;
        }

        /// <summary>
        /// Recieves the names of the teams managed by the profile.
        /// </summary>
        /// <param name="strProfileName">The profile name.</param>
        /// <returns>A list of names of the teams that are managed by the given profile.</returns>
        public static List<string> GetManagedTeams(string strProfileName)
        {
            // An empty name returns null before the initialization check.
            if (string.IsNullOrEmpty(strProfileName))
            {
                return null;
            }

            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            // This call has no try block, so exceptions from the data layer reach the caller
            // instead of being logged here.
            return ProfileDataManager.GetManagedTeams(strProfileName);
        }

        /// <summary>
        /// This method returns whether the specified profile is a manager of any teams.
        /// </summary>
        /// <param name="nProfileId">The profile.</param>
        /// <returns>True if the profile is a manager, false otherwise.</returns>
        public static bool IsManager(int nProfileId)
        {
            // False is returned both for non-managers and after a logged error.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                return ProfileDataManager.IsManager(nProfileId);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Cancels a ticket with user provided comment
        /// </summary>
        /// <param name="nTicketId">The ticket to be cancelled.</param>
        /// <param name="strProfileName">The user that cancels the ticket.</param>
        /// <param name="strText">The comment.</param>
        public static void CancelTicket(int nTicketId, string strProfileName, string strText)
        {
            // Cancellation is only logged when it fails. The method returns nothing, so callers
            // get no sign of success or failure.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The service identifier from Toolbox.GetServiceFrom is passed along with the
                // cancelling profile name and comment.
                TicketDataManager.CancelTicket(nTicketId, Toolbox.GetServiceFrom(), strProfileName, strText);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

        }

        /// <summary>
        /// Retrieves client settings.
        /// </summary>
        /// <param name="strDevice"></param>
        /// <returns></returns>
        public static List<KeyValue> GetSettings(string strDevice)
        {
            // Returns the entries of the "PushNotificationsModule" key-value collection that apply
            // to the device. Errors give an empty list.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<KeyValue> settings = new List<KeyValue>();
            try
            {
                // An entry is included when its Type is null (it applies to every device) or
                // exactly equals strDevice, case-sensitively. Null Options become 0. Example:
                // entries typed null, "IOS" and "ANDROID" with device "IOS" give the first two. A
                // null device gets only the untyped entries.
                settings = KeyValueCollectionManager.GetValues("PushNotificationsModule").Where(q => (q.Type == null || (q.Type != null && q.Type.Equals(strDevice)))).Select(q => new KeyValue(q.Key, q.Value, q.Options.GetValueOrDefault())).ToList();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return settings;
        }

        /// <summary>
        /// Get all remote actions executable by the given profile
        /// </summary>
        /// <param name="profile">The profile the actions should be executable by.</param>
        /// <returns>The remote actions executable by the given profile</returns>
        public static List<ExecutableAction> GetActions(ClientProfile profile)
        {
            // Lists the remote actions the profile may run, converted to API models with their
            // types normalized.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<ExecutableAction> actions = new List<ExecutableAction>();
            try
            {
                // The minimal UserInfo built from the profile supplies the ID and the
                // IsGlobalAdmin check.
                UserInfo userInfo = ToUserInfo(profile);
                ScopeTypes? scope = GetPermissionScope(userInfo, PermissionTypes.ExecuteRemoteAction);
                // A missing ExecuteRemoteAction permission falls back to Self scope instead of
                // giving an empty result.
                ScopeTypes scopeType = !scope.HasValue ? ScopeTypes.Self : scope.Value;

                // The null in the action ID position means no single action is requested;
                // GetActionExecutableByUser passes an ID there to narrow the query.
                actions = ActionDataManager.GetActionsExecutableByUser(userInfo.Id, scopeType, userInfo.IsGlobalAdmin(), true, null, true)
                    .Select(ExecutableAction.FromRemoteAction).ToList();
                foreach (ExecutableAction action in actions)
                {
                    // Every type other than Http or Function is reported to the client as
                    // Function.
                    if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                        action.Type = RemoteActionTypes.Function;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return actions;
        }

        /// <summary>
        /// Get all remote actions executable by the given profile. The difference from the other GetActions method is that all action parameters are converted to type string.
        /// </summary>
        /// <param name="profile">The profile the actions should be executable by.</param>
        /// <returns>The remote actions executable by the given profile</returns>
        public static List<Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction> GetLegacyActions(ClientProfile profile)
        {
            // Same query and type normalization as GetActions; only the result model differs.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction> actions = new List<Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction>();
            try
            {
                UserInfo userInfo = ToUserInfo(profile);
                ScopeTypes? scope = GetPermissionScope(userInfo, PermissionTypes.ExecuteRemoteAction);
                ScopeTypes scopeType = (scope.HasValue) ? scope.Value : ScopeTypes.Self;

                // Uses the same scope fallback and argument pattern as GetActions, then converts
                // to the legacy model.
                actions = ActionDataManager.GetActionsExecutableByUser(userInfo.Id, scopeType, userInfo.IsGlobalAdmin(), true, null, true)
                    .Select(Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction.FromRemoteAction).ToList();
                foreach (Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction action in actions)
                {
                    if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                        action.Type = RemoteActionTypes.Function;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return actions;
        }

        /// <summary>
        /// Check if an action exists
        /// </summary>
        /// <param name="nActionId">Id of the action to be checked</param>
        /// <returns>Returns true if action exists; Returns false if action does not exist or if an error occurred.</returns>
        public static bool ActionExists(int nActionId)
        {
            // Has no initialization check and no argument check. Any exception gives false.
            try
            {
                return ActionDataManager.RemoteActionExists(nActionId);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Get one action that can be executable by the given profile
        /// </summary>
        /// <param name="profile">The profile in question</param>
        /// <param name="nActionId">Id of the action to be returned</param>
        /// <returns>The remote action, null if profile does not have sufficient rights</returns>
        public static Evtaria.DataAccess.EA.Database.RemoteAction GetActionExecutableByUser(ClientProfile profile, int nActionId)
        {
            // Returns the database entity instead of an API model, narrowed to one action the user
            // may run.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            Evtaria.DataAccess.EA.Database.RemoteAction dbAction = null;
            try
            {
                UserInfo userInfo = ToUserInfo(profile);
                ScopeTypes? scope = GetPermissionScope(userInfo, PermissionTypes.ExecuteRemoteAction);
                ScopeTypes scopeType = (scope.HasValue) ? scope.Value : ScopeTypes.Self;

                // Passing nActionId narrows the permission-filtered query to that action.
                // FirstOrDefault yields null when the user has no access to it.
                dbAction = ActionDataManager.GetActionsExecutableByUser(userInfo.Id, scopeType, userInfo.IsGlobalAdmin(), true, nActionId, true).FirstOrDefault();
                // The type is rewritten on the returned entity in memory, using the same
                // Http/Function rule as the list methods.
                if (dbAction.ActionType != RemoteActionTypes.Http && dbAction.ActionType != RemoteActionTypes.Function)
                        dbAction.ActionType = RemoteActionTypes.Function;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return dbAction;
        }

        /// <summary>
        /// Get one action as Legacy Action
        /// </summary>
        /// <param name="nProfileId">The profile in question</param>
        /// <param name="nActionId">Id of the action to be returned</param>
        /// <returns>The remote action</returns>
        public static Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction GetLegacyAction(int nProfileId, int nActionId)
        {
            // Loads one action by ID and returns it as the legacy model. Null is returned when an
            // exception is logged.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction action = null;
            try
            {
                // The action is loaded with GetRemoteAction, and its second argument is true, as
                // in GetAction.
                action = Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy.ExecutableAction.FromRemoteAction(ActionDataManager.GetRemoteAction(nActionId, true));
                if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                    action.Type = RemoteActionTypes.Function;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return action;
        }

        /// <summary>
        /// Get one action
        /// </summary>
        /// <param name="nProfileId">The profile in question</param>
        /// <param name="nActionId">Id of the action to be returned</param>
        /// <returns>The remote action</returns>
        public static ExecutableAction GetAction(int nProfileId, int nActionId)
        {
            // Same as GetLegacyAction, but converts to the current ExecutableAction model.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            ExecutableAction action = null;
            try
            {
                // Types other than Http or Function are normalized after conversion, as in the
                // list methods.
                action = ExecutableAction.FromRemoteAction(ActionDataManager.GetRemoteAction(nActionId, true));
                if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                    action.Type = RemoteActionTypes.Function;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return action;
        }

        /// <summary>
        /// Get all jobs executed by the given profile
        /// </summary>
        /// <param name="nProfileId">The profile the jobs should be executed by.</param>
        /// <returns>The remote jobs executed by the given profile</returns>
        public static List<ExecutedOrRunningJob> GetJobs(int nProfileId)
        {
            // Lists the jobs the profile has run. Any exception gives an empty list.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<ExecutedOrRunningJob> actions = new List<ExecutedOrRunningJob>();
            try
            {
                // Each job record is converted and then has its type normalized in the loop.
                actions = ActionDataManager.GetJobsExecutedByUser(nProfileId).Select(ExecutedOrRunningJob.FromRemoteJob).ToList();
                foreach (ExecutedOrRunningJob action in actions)
                {
                    if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                        action.Type = RemoteActionTypes.Function;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return actions;
        }

        /// <summary>
        /// Gets the remote job with the corresponding id.
        /// </summary>
        /// <param name="nRemoteJobId">The remote job id.</param>
        /// <returns>The remote job</returns>
        public static ExecutedOrRunningJob GetJob(int nProfileId, int nRemoteJobId)
        {
            // Looks for a running job first and only reads the history when none is running. Null
            // means the ID was found in neither.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            ExecutedOrRunningJob action = null;
            try
            {
                // A running job is converted as it is and returned at the end of the method.
                Evtaria.DataAccess.EA.Database.RemoteJob runningJob = ActionDataManager.GetJobRunning(nRemoteJobId);
                if (runningJob != null)
                {
                    action = ExecutedOrRunningJob.FromRemoteJob(runningJob);
                }
                else
                {
                    // A history entry is converted, its type normalized, and returned directly.
                    RemoteJobsHistory jobFromHistory = ActionDataManager.GetJobExecuted(nRemoteJobId);
                    if (jobFromHistory != null)
                    {
                        action = ExecutedOrRunningJob.FromRemoteJob(jobFromHistory);
                        if (action.Type != RemoteActionTypes.Http && action.Type != RemoteActionTypes.Function)
                            action.Type = RemoteActionTypes.Function;
                        return action;
                    }
                }

            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return action;
        }

        /// <summary>
        /// Gets the remote jobs corresponding to the remote action and splits them in paging results.
        /// </summary>
        /// <param name="nRemoteActionId">The remote action id.</param>
        /// <returns>The remote jobs</returns>
        public static List<ExecutedOrRunningJob> GetJobsByActionPaged(int nProfileId, int nRemoteActionId, int nSkip, int nTake)
        {
            // Returns one page of job history for an action. Any exception gives the jobs
            // collected so far.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            List<ExecutedOrRunningJob> jobs = new List<ExecutedOrRunningJob>();
            try
            {
                // A page size of zero or less returns an empty list without a query.
                if (nTake <= 0)
                {
                    return jobs;
                }

                // nSkip and nTake are passed by reference, but they are local copies of this
                // method's parameters, so any change the data layer makes does not reach the
                // caller.
                jobs.AddRange(ActionDataManager.GetJobsExecutedByActionPaged(nRemoteActionId, ref nSkip, ref nTake).Select(ExecutedOrRunningJob.FromRemoteJob));
                foreach (ExecutedOrRunningJob job in jobs)
                {
                    if (job.Type != RemoteActionTypes.Http && job.Type != RemoteActionTypes.Function)
                        job.Type = RemoteActionTypes.Function;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return jobs;
        }

        /// <summary>
        /// Gets the job status for the remote job with the corresponding id.
        /// </summary>
        /// <param name="nRemoteJobId">The remote job id.</param>
        /// <returns>The remote job status</returns>
        public static JobExecutionStatus GetJobStatus(int nProfileId, int nRemoteJobId)
        {
            // Same running-then-history order as GetJob, returning only the execution status.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            JobExecutionStatus status = null;
            try
            {
                // The running table is checked first, so a job that appears in both tables reports
                // its running status.
                Evtaria.DataAccess.EA.Database.RemoteJob runningJob = ActionDataManager.GetJobRunning(nRemoteJobId);
                if (runningJob != null)
                {
                    status = JobExecutionStatus.FromRemoteJob(runningJob);
                }
                else
                {
                    RemoteJobsHistory jobFromHistory = ActionDataManager.GetJobExecuted(nRemoteJobId);
                    if (jobFromHistory != null)
                    {
                        return JobExecutionStatus.FromRemoteJob(jobFromHistory);
                    }
                }

            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return status;
        }

        /// <summary>
        /// Gets the job status for the third party reference ID.
        /// </summary>
        /// <param name="strReferenceID">The third party reference ID.</param>
        /// <returns>The remote job status</returns>
        public static JobExecutionStatus GetJobStatusByReferenceID(int nProfileId, String strReferenceID)
        {
            // Same order as GetJobStatus, but the job is found by an outside reference ID instead
            // of the job ID.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            JobExecutionStatus status = null;
            try
            {
                // Running jobs are searched by external reference before the history table is
                // read.
                Evtaria.DataAccess.EA.Database.RemoteJob runningJob = ActionDataManager.GetJobByExternalReference(strReferenceID);
                if (runningJob != null)
                {
                    status = JobExecutionStatus.FromRemoteJob(runningJob);
                }
                else
                {
                    RemoteJobsHistory jobFromHistory = ActionDataManager.GetJobFromHistoryByExternalReference(strReferenceID);
                    if (jobFromHistory != null)
                    {
                        return JobExecutionStatus.FromRemoteJob(jobFromHistory);
                    }
                }

            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return status;
        }

        /// <summary>
        /// Returns whether the password hash corresponds to the saved hash of the profile in database.
        /// </summary>
        /// <param name="nProfileId"></param>
        /// <param name="strPasswordHash"></param>
        /// <returns></returns>
        public static bool IsPasswordHashCorrect(int nProfileId, string strPasswordHash)
        {
            // Compares the hash against the stored one in the data layer. False covers both a
            // mismatch and a logged error.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // The hash is passed as it is. Hashing of the plain password happens before this
                // call.
                return ProfileDataManager.IsProfilePasswordHashCorrect(nProfileId, strPasswordHash);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Gets the basic info of an user having the given username.
        /// </summary>
        /// <param name="strUsername"></param>
        /// <returns></returns>
        public static UserBasicInfo GetUserBasicInfo(string strUsername, bool bActiveOnly)
        {
            // The username goes straight to the data layer with no empty check. Null covers both
            // not found and a logged error.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // bActiveOnly is passed to the data layer with the username.
                return UserDataManager.GetUserBasicInfo(strUsername, bActiveOnly);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;
        }

        /// <summary>
        /// Gets the basic info of an user having a username having %username% as substring.
        /// </summary>
        /// <param name="strUsername"></param>
        /// <returns></returns>
        public static UserBasicInfo GetUserBasicInfoLike(string strUsername, bool bActiveOnly)
        {
            // Like GetUserBasicInfo, but uses the substring lookup.
            if (!_bInitialized)
            {
                throw new InvalidOperationException("DataManager is not yet initialized.");
            }

            try
            {
                // Unlike GetUserProfile, there is no minimum length before the substring lookup.
                return UserDataManager.GetUserBasicInfoLike(strUsername, bActiveOnly);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return null;
        }
    }
}
