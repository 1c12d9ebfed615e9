/*
 * Static helpers shared by the service. They build media-type and routing strings from the
 * configured service name and device, read the subject and attachment list from message XML, and
 * build inbound user messages that carry a ticket command. They also trim and order ticket lists,
 * and store base64 attachments on disk and with the ticket. SetServiceName, SetDevice and
 * SetAttachmentPath fill static fields that later calls read, so they must run before messages are
 * built or attachments saved. Most helpers log exceptions and return an empty or null result
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Models;
using Evtaria.WebService.EAClientAPI.Models.Alerts;
using Evtaria.Xml;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.Common.Definitions;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Common.Logging;
using System.Data.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;


namespace Evtaria.WebService.EAClientAPI.Common
{
    public class Toolbox
    {
        private static TimeZoneInfo _timezoneDatabase = TimeZoneInfo.Utc;
        private static TimeZoneInfo _timezoneApps = TimeZoneInfo.Utc;
        private static string _strServiceName;
        private static string _strDevice;
        private static readonly Toolbox LoggingObject = new Toolbox();
        /// <summary>
        /// Reads LogManager.Logger on each access rather than caching it.
        /// </summary>
        private static CTraceLogger Logger
        {
            get { return LogManager.Logger; }
        }

        /// <summary>
        /// Root folder under which SaveAttachment creates one folder per ticket and user;
        /// SetAttachmentPath writes the same property.
        /// </summary>
        public static string AttachmentPath { get; set; }

        /// <summary>
        /// These words come from TicketCommandStrings, so they follow its current language.
        /// </summary>
        public static string CloseTicket
        {
            get { return TicketCommandStrings.Close; }
        }

        public static string AcceptTicket
        {
            get { return TicketCommandStrings.Accept; }
        }

        public static string DeclineTicket
        {
            get { return TicketCommandStrings.Decline; }
        }


        /// <summary>
        /// Gives the service name, a slash, then the push media type string; until SetServiceName
        /// runs the name is null, which string.Format renders as empty.
        /// </summary>
        public static string GetServiceFrom()
        {
            return string.Format("{0}/{1}", _strServiceName, MediaType.MediaTypesToString(MediaType.MediaTypes.Push));
        }

        /// <summary>
        /// Uses the device stored by SetDevice, so it returns the bare push type until SetDevice is
        /// called.
        /// </summary>
        public static string GetMediaType()
        {
            return GetMediaType(_strDevice);
        }

        public static void SetAttachmentPath(string strAttachmentPath)
        {
            AttachmentPath = strAttachmentPath;
        }

        public static void SetServiceName(string strServiceName)
        {
            _strServiceName = strServiceName;
        }

        public static void SetDevice(string strDevice)
        {
            _strDevice = strDevice;
        }

        /// <summary>
        /// Upper-cases the code before matching, so "ios" yields the push type followed by
        /// "/Mobile". A null or unknown code yields the bare push type with no suffix.
        /// </summary>
        public static string GetMediaType(string strDevice)
        {
            if(strDevice != null)
            {
                strDevice = strDevice.ToUpper();
            }

            switch (strDevice)
            {
                case "BB":
                    return string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push), "Work");
                case "WP":
                    return string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push), "Home");
                case "IOS":
                    return string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push), "Mobile");
                case "ANDROID":
                    return string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push), "Android");
                // Cisco desk phones use the IP push media type rather than the push one.
                case "CISCO":
                    return string.Format("{0}/{1}", MediaType.MediaTypesToString(MediaType.MediaTypes.PushIP), "Cisco");
                default:
                    return string.Format("{0}", MediaType.MediaTypesToString(MediaType.MediaTypes.Push));
            }
        }

        /// <summary>
        /// Prefixes "/Routing/" to the media type, so "android" gives "/Routing/" plus the push
        /// type plus "/Android".
        /// </summary>
        public static string GetPushRoutingService(string strDevice)
        {
            return String.Format("/Routing/{0}", GetMediaType(strDevice));
        }

        /// <summary>
        /// The ".000" is copied literally, so sub-second parts are always dropped, and a time of
        /// 14:05:07.532 is written as 14:05:07.000.
        /// </summary>
        public static string ChangeDateFormat(DateTime date)
        {
            try
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss.000", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// If parsing fails, GetCXMLMessage returns null and the following call throws. That
        /// exception, like any other here, is logged and gives an empty string.
        /// </summary>
        public static string GetSubject(string strMessageData)
        {
            try
            {
                CXMLMessage cxmlMessage = GetCXMLMessage(strMessageData);
                return cxmlMessage.GetNodeValue("mm_message/mm_header/@subject");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null after logging when the text cannot be parsed, so callers must check for
        /// null.
        /// </summary>
        public static CXMLMessage GetCXMLMessage(string strMessageData)
        {
            try
            {
                return CXMLMessage.CreateXmlMessage(strMessageData);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// The overload taking a message already treats a null message as having no attachments.
        /// </summary>
        public static string[] GetAttachmentStrings(string strMessageData)
        {
            try
            {
                CXMLMessage cxmlMessage = GetCXMLMessage(strMessageData);
                return GetAttachmentStrings(cxmlMessage);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return new string[] { };
        }


        /// <summary>
        /// Splits the value of the "attachments" item on ';', so "\a\x.png;\a\y.txt" gives two
        /// entries; a null message or an empty value gives an empty array.
        /// </summary>
        public static string[] GetAttachmentStrings(CXMLMessage xmlMessage)
        {
            try
            {
                if (xmlMessage != null)
                {
                    string attachment = xmlMessage.GetNodeValue("mm_message/mm_attachments/item[@name=\"attachments\"]/value");
                    if (!String.IsNullOrEmpty(attachment))
                    {
                        return attachment.Split(';');
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return new string[] { };
        }

        /// <summary>
        /// Passes a null index, so the built message carries no index attribute.
        /// </summary>
        public static CXMLMessage CreateMessage(string strProfile, string strCommand, string strTicketId, string strText)
        {
            return CreateMessage(strProfile, strCommand, strTicketId, strText, null);
        }

        /// <summary>
        /// The body joins ticket id, command and text with single spaces, such as "42 YES on my
        /// way". Sender and username are both the profile, and the service and media type come from
        /// the static settings.
        /// </summary>
        public static CXMLMessage CreateMessage(string strProfile, string strCommand, string strTicketId, string strText, int? nMessageIndex)
        {
            CXMLMessage x = CXMLMessage.CreateUserMessage();
            
            x.PutNode("mm_message/mm_header/@subtype", "inbound");
            x.PutNode("mm_message/mm_body", String.Format("{0} {1} {2}", strTicketId, strCommand, strText));
            x.PutNode("mm_message/mm_header/@from", strProfile);
            x.PutNode("mm_message/mm_header/@username", strProfile);
            x.PutNode("mm_message/mm_header/@service_from", GetServiceFrom());
            x.PutNode("mm_message/mm_header/@mediatype_from", GetMediaType());			// inbound requests are always coming FROM a MODULE - WEBSERVICE
            // Uses "HH", the 24-hour clock, like ChangeDateFormat.
            x.PutNode("mm_message/mm_header/@timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
            // Writes the device exactly as stored, without the upper-casing GetMediaType applies.
            x.PutNode("mm_message/mm_header/@device", _strDevice);
            // The index attribute is written only when a value is given.
            if (nMessageIndex != null)
            {
                x.PutNode("mm_message/mm_header/@index", nMessageIndex.Value.ToString());
            }
            return x;
        }

    

        /// <summary>
        /// Keeps at most nClosedTicketCount closed tickets and, separately, at most that many
        /// unsuccessful ones, keeping the newest, then sorts everything newest first. Returns null
        /// on failure, e.g. a negative count.
        /// </summary>
        public static List<Alert> SortTickets(List<Alert> listTickets, int nClosedTicketCount)
        {
            // Works in place, so the caller's list is modified as well as returned.
            try
            {
                // take the tickets which are already closed
                List<Alert> closedTickets = listTickets.FindAll(t => t.Status == "closed");
                // Trims only when there are more closed tickets than allowed. With a limit of 2
                // and 5 closed, all 5 leave the list, are sorted newest first, the 3 oldest are
                // dropped, and the 2 newest are added back.
                if (nClosedTicketCount < closedTickets.Count)
                {
                    // remove closed tickets from ticket list
                    listTickets.RemoveAll(t => t.Status == "closed");

                    // not more than the specifed amount of closed tickets (nClosedTicketCount)
                    closedTickets.Sort(new ReverseDateComparer());
                    closedTickets.RemoveRange(nClosedTicketCount, closedTickets.Count - nClosedTicketCount);

                    listTickets.AddRange(closedTickets);
                }

                // Runs on the already trimmed list; the five failure statuses form one group with
                // the same limit as closed tickets. Status strings match case-sensitively.
                List<Alert> unClosedTickets = listTickets.FindAll(t => t.Status == "error" || t.Status == "failed" || t.Status == "notaccepted" || t.Status == "unanswered" || t.Status == "canceled");
                if (nClosedTicketCount < unClosedTickets.Count)
                {
                    // remove unsuccessful tickets from ticket list
                    listTickets.RemoveAll(t => t.Status == "error" || t.Status == "failed" ||
                                                t.Status == "notaccepted" || t.Status == "unanswered" || t.Status == "canceled");

                    // not more than the specifed amount of unsuccessful tickets (nClosedTicketCount)
                    unClosedTickets.Sort(new ReverseDateComparer());
                    unClosedTickets.RemoveRange(nClosedTicketCount, unClosedTickets.Count - nClosedTicketCount);

                    listTickets.AddRange(unClosedTickets);
                }

                // The final sort interleaves the kept closed, failed and open tickets by creation
                // time.
                listTickets.Sort(new ReverseDateComparer());

                return listTickets;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Decodes the attachment into
        /// AttachmentPath\Webservice_&lt;ticket&gt;_&lt;user&gt;\&lt;name&gt; and records it on the
        /// ticket under the path relative to AttachmentPath. All failures are logged, never thrown.
        /// </summary>
        public static void SaveAttachment(string strAttachment, string strAttachmentName, int nTicketId, int nUserId)
        {
            try
            {
                string dir = String.Format("Webservice_{0}_{1}", nTicketId, nUserId);
                Logger.LogInfoFormat("Writing attachment into folder: {0}.", dir);
                string folderPath = AttachmentPath + "\\" + dir;
                string filePath = folderPath + "\\" + strAttachmentName;
                // Checked before the folder is created or the data decoded, so a name like "..\x"
                // creates and writes nothing.
                if (!IsInsideFolder(folderPath, filePath))
                {
                    Logger.LogError("Invalid attachment name.");
                    return;
                }
                Directory.CreateDirectory(folderPath);
                // Invalid base64 throws here after the folder already exists; the catch logs it
                // and no file is written.
                var data = Convert.FromBase64String(strAttachment);
                File.WriteAllBytes(filePath, data);
                // Stores the relative path, in the same form AddAttachmentToMessage puts into
                // messages, together with the raw bytes.
                bool bAttachmentAdded = DataManager.AddTicketAttachment(nTicketId, "\\" + dir + "\\" + strAttachmentName, strAttachmentName, data);
                if (!bAttachmentAdded)
                {
                    Logger.LogError("Unable to update ticket.");
                }
                else
                {
                    Logger.LogInfo("Ticket updated.");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Normalises both paths and requires the file to start with the folder plus one separator,
        /// ignoring case, and to be longer than it. Folder C:\a with file C:\ab\f fails, because
        /// "C:\ab\f" does not start with "C:\a\". An empty name also fails because the lengths are
        /// equal.
        /// </summary>
        private static bool IsInsideFolder(string strFolderPath, string strFilePath)
        {
            string fullFolder = Path.GetFullPath(strFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullFile = Path.GetFullPath(strFilePath);
            return fullFile.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) && fullFile.Length > fullFolder.Length;
        }

        /// <summary>
        /// Adds an "attachments" item whose value is the relative path that SaveAttachment records
        /// for the same ticket, user and name. The value is written through the name attribute set
        /// just before.
        /// </summary>
        public static CXMLMessage AddAttachmentToMessage(string strAttachmentName, int nTicketID, int nUserID, CXMLMessage message)
        {
            string dir = String.Format("Webservice_{0}_{1}", nTicketID, nUserID);
            message.PutNode("mm_message/mm_attachments");
            message.PutNode("mm_message/mm_attachments/item");
            message.PutNode("mm_message/mm_attachments/item/@name", "attachments");
            message.PutNode("mm_message/mm_attachments/item[@name=\"attachments\"]/value", String.Format("\\{0}\\{1}", dir, strAttachmentName));
            return message;
        }

        /// <summary>
        /// Gives the lower-cased name of a TicketMessageStatus, so Decline yields "notaccepted",
        /// one of the failure statuses SortTickets groups; Cancel and any other action throw.
        /// </summary>
        public static string GetNewAlertNotificationStatusByAlertAction(AlertAction action)
        {
            switch (action)
            {
                case AlertAction.Accept:
                    return TicketMessageStatus.Acknowledged.ToString().ToLower();
                case AlertAction.Decline:
                    return TicketMessageStatus.NotAccepted.ToString().ToLower();
                case AlertAction.Close:
                    return TicketMessageStatus.Closed.ToString().ToLower();
                default: throw new InvalidOperationException("Alert action not supported by Command message: " + action.ToString());
            }
        }
    }


    /// <summary>
    /// Sorts tickets descending by creation time
    /// </summary>
    public class ReverseDateComparer : System.Collections.Generic.IComparer<Alert>
    {
        /// <summary>
        /// An alert without a creation time counts as the oldest.
        /// </summary>
        public int Compare(Alert x, Alert y)
        {
            // Negating the ascending result reverses the order: creation times 10:00 and 11:00
            // compare as -1, which becomes 1 and puts 11:00 first.
            return -1 * Nullable.Compare(x.CreationTime, y.CreationTime);
        }
    }
}
