/*
 * Holds the status of one ticket, identified by an integer ticket ID, with a numeric code, status
 * text and description, and turns them into name=value lines.
 */
using System;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    [Serializable]
    public class EATicketStatus
    {
        private int m_nTicketID;
        public int TicketID
        {
            get { return m_nTicketID; }
            set { m_nTicketID = value; }
        }

        private int m_nStatusCode;
        public int StatusCode
        {
            get { return m_nStatusCode; }
            set { m_nStatusCode = value; }
        }

        private string m_strStatus;
        public string Status
        {
            get { return m_strStatus; }
            set { m_strStatus = value; }
        }

        private string m_strStatusDescription;
        public string StatusDescription
        {
            get { return m_strStatusDescription; }
            set { m_strStatusDescription = value; }
        }

        public override string ToString()
        {
          // Output has four lines, and each value is followed by a space and a line break, so
          // TicketID 7 prints as "TicketID=7 " and then a newline.
          return
          String.Format("TicketID={0} ", m_nTicketID) + Environment.NewLine +
          String.Format("Status={0} ", m_strStatus) + Environment.NewLine +
          String.Format("StatusCode={0} ", m_nStatusCode) + Environment.NewLine +
          String.Format("StatusDescription={0} ", m_strStatusDescription) + Environment.NewLine;
        }
    }
}
