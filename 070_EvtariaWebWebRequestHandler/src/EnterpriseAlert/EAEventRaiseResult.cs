/*
 * Carries the outcome of raising an event: an event ID, a numeric and a text status with a
 * description, and the creation time. ToString gives one name=value line per field.
 */
using System;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    [Serializable]
    public class EAEventRaiseResult
    {
        private int m_nEventID;
        public int EventID
        {
            get { return m_nEventID; }
            set { m_nEventID = value; }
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

        // Timestamp of event creation
        private DateTime m_Timestamp;
        public DateTime Timestamp
        {
            get { return m_Timestamp; }
            set { m_Timestamp = value; }
        }

        public override string ToString()
        {
            // Each value is followed by a space before its line break, and a null string field
            // prints as an empty value. The last line has no break and prints the timestamp in
            // 24-hour form, so 3:05:09 pm appears as 15:05:09 after the date.
            return
            String.Format("EventID={0} ", m_nEventID) + Environment.NewLine +
            String.Format("Status={0} ", m_strStatus) + Environment.NewLine +
            String.Format("StatusCode={0} ", m_nStatusCode) + Environment.NewLine +
            String.Format("StatusDescription={0} ", m_strStatusDescription) + Environment.NewLine +
            String.Format("Timestamp={0}", m_Timestamp.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
