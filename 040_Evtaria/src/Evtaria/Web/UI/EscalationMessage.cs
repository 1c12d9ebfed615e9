/*
 * Holds the current escalation message of a ticket as a plain data object and loads it from the
 * database. The static factory runs one table adapter query for a ticket ID, copies the first
 * returned row into a new instance through the property setters, and returns it, or null when the
 * query finds no row. Integer, text and time columns are converted by parsing each value's string
 * form.
 */
using System;
using System.Data;
using System.Web;
using System.ServiceModel;

using Evtaria.Common;
using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Xml;
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;

namespace Evtaria.Web.UI {
    /// <summary>
    /// the current escalation message of a ticket
    /// </summary>
    public class EscalationMessage {
        /// <summary>
        /// The integer IDs start at -1 until a setter runs. The factory sets ID, Hierarchy and
        /// MsgIndex but never TicketID, so a loaded instance still reports -1 there.
        /// </summary>
        private int m_nID = -1;
        private int m_nTicketID = -1;
        private int m_nHierarchy = -1;
        private string m_strDestination;

        private int m_nMsgIndex = -1;

        private string m_strProfName;
        private DateTime m_SendingTime;
        private DateTime m_TimeOut;

        /// <summary>
        /// GetCurrentEscMessageByTicketID never sets ReplyTime, ReplyMedium or MsgData. On a loaded
        /// instance they keep their defaults: DateTime.MinValue for the time and null for the
        /// others.
        /// </summary>
        private DateTime m_ReplyTime;
        private string m_strSendingMedium;
        private TicketMessageStatus m_Status;
        private string m_strReplyText;
        private string m_strReplyMedium;
        private CXMLMessage m_xmlMsgData;



        /// <summary>
        /// The factory fills this flag from the raw MSGDATA text, without parsing that text into
        /// MsgData, so callers can check for attachments while MsgData stays null.
        /// </summary>
        private bool m_bHasAttachments;

        public int ID {
            get {
                return m_nID;
            }
            set {
                m_nID = value;
            }
        }

        public int TicketID {
            get {
                return m_nTicketID;
            }
            set {
                m_nTicketID = value;
            }
        }

        public int Hierarchy {
            get {
                return m_nHierarchy;
            }
            set {
                m_nHierarchy = value;
            }
        }

        public string Destination {
            get {
                return m_strDestination;
            }
            set {
                m_strDestination = value;
            }
        }

        public string ProfName {
            get {
                return m_strProfName;
            }
            set {
                m_strProfName = value;
            }
        }

        public int MsgIndex {
            get {
                return m_nMsgIndex;
            }
            set {
                m_nMsgIndex = value;
            }
        }

        public DateTime SendingTime {
            get {
                return m_SendingTime;
            }
            set {
                m_SendingTime = value;
            }
        }

        public DateTime TimeOut {
            get {
                return m_TimeOut;
            }
            set {
                m_TimeOut = value;
            }
        }

        public DateTime ReplyTime {
            get {
                return m_ReplyTime;
            }
            set {
                m_ReplyTime = value;
            }
        }

        public string SendingMedium {
            get {
                return m_strSendingMedium;
            }
            set {
                m_strSendingMedium = value;
            }
        }

        public TicketMessageStatus Status {
            get {
                return m_Status;
            }
            set {
                m_Status = value;
            }
        }

        public string ReplyText {
            get {
                return m_strReplyText;
            }
            set {
                m_strReplyText = value;
            }
        }

        public string ReplyMedium {
            get {
                return m_strReplyMedium;
            }
            set {
                m_strReplyMedium = value;
            }
        }

        public CXMLMessage MsgData {
            get {
                return m_xmlMsgData;
            }
            set {
                m_xmlMsgData = value;
            }
        }

        public bool HasAttachments {
            get {
                return m_bHasAttachments;
            }
            set {
                m_bHasAttachments = value;
            }
        }

        /// <summary>
        /// Returns the current escalation message for the given ticket, or null when the adapter
        /// query yields no rows. When the query yields several rows, only the first one is used.
        /// </summary>
        public static EscalationMessage GetCurrentEscMessageByTicketID(int nTicketID) {
            EscalationMessage TMessage = null;

            MMTICKETMESSAGESTableAdapter MsgAdapter = new MMTICKETMESSAGESTableAdapter();
            MMEA.MMTICKETMESSAGESDataTable MsgTable = MsgAdapter.GetCurrentEscMessageByTicketID(nTicketID);

            if (MsgTable.Rows.Count > 0) {
                DataRow row = MsgTable.Rows[0];

                TMessage = new EscalationMessage();
                // Each integer column is read as a string and then converted. A database null
                // becomes an empty string, which makes Convert.ToInt32 throw a FormatException, so
                // the call fails instead of returning a partial object.
                TMessage.Hierarchy = Convert.ToInt32(row["HIERARCHY"].ToString());
                TMessage.Destination = row["DESTINATION"].ToString();
                TMessage.MsgIndex = Convert.ToInt32(row["MSGINDEX"].ToString());
                TMessage.ProfName = row["PROFNAME"].ToString();
                TMessage.ReplyText = row["REPLYTEXT"].ToString();
                TMessage.SendingMedium = row["SENDINGMEDIUM"].ToString();
                // DateTime.Parse reads the string form of the value under the current culture. An
                // empty or null column throws here the same way as the integer columns.
                TMessage.SendingTime = DateTime.Parse(row["LASTTIMESENT"].ToString());
                TMessage.TimeOut = DateTime.Parse(row["NEXTTIMETOSEND"].ToString());

                // The raw STATUS text is mapped to a TicketMessageStatus by a new TicketConverter
                // created on every call.
                TMessage.Status = new TicketConverter().GetTicketMessageStatus(row["STATUS"].ToString());
                TMessage.ID = Convert.ToInt32(row["ID"].ToString());

                // Only the attachment check looks at MSGDATA. The message content itself is not
                // kept on the object.
                TMessage.HasAttachments = CXMLMessage.HasAttachments(row["MSGDATA"].ToString());

                return TMessage;
            }

            // This line is reached only when the table is empty, so TMessage is still null here.
            return TMessage;
        }
    }
}
