/*
 * Holds the status reported for one event ID: a numeric and a text status with a description, plus
 * a reference ID, all rendered as name=value lines by ToString.
 */
using System;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    [Serializable]
    public class EAEventStatus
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

        private string m_strReferenceID;
        public string ReferenceID
        {
            get { return m_strReferenceID; }
            set { m_strReferenceID = value; }
        }

        public override string ToString()
        {
           // Unlike the raise result there is no timestamp line. Every line, including the
           // ReferenceID one, ends with a line break, and a null string field prints as an empty
           // value because String.Format treats null arguments as empty.
           return
           String.Format("EventID={0} ", m_nEventID) + Environment.NewLine +
           String.Format("Status={0} ", m_strStatus) + Environment.NewLine +
           String.Format("StatusCode={0} ", m_nStatusCode) + Environment.NewLine +
           String.Format("StatusDescription={0} ", m_strStatusDescription) + Environment.NewLine +
           String.Format("ReferenceID={0}", m_strReferenceID) + Environment.NewLine;
        }
    }
}
