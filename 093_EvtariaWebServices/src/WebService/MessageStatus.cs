/*
 * Holds one message's status record as eight settable properties, each a plain get/set over its
 * own private field with no checks or conversion.
 */
namespace Evtaria.Web.Services.WebService
{
    public class MessageStatus
    {
        /// <summary>
        /// The empty constructor sets nothing, so until assigned the int properties read 0, the
        /// strings null, and Timestamp DateTime.MinValue.
        /// </summary>
        public MessageStatus()
        {
            
        }
        
        public int MsgIndex
        {
            get { return m_nMsgIndex; }
            set { m_nMsgIndex = value; }
        }
        
        public int StatusCode
        {
            get { return m_nStatusCode; }
            set { m_nStatusCode = value; }
        }
        
        public string LastStatus
        {
            get { return m_strLastStatus; }
            set { m_strLastStatus = value; }
        }
        
        public string StatusDescription
        {
            get { return m_strStatusDescription; }
            set { m_strStatusDescription = value; }
        }
        
        public int SessionID
        {
            get { return m_nSessionID; }
            set { m_nSessionID = value; }
        }
        
        public string StrRef
        {
            get { return m_strStrRef; }
            set { m_strStrRef = value; }
        }
        
        public string ProtID
        {
            get { return m_strProtID; }
            set { m_strProtID = value; }
        }
        
        /// <summary>
        /// Timestamp is stored as given; its DateTime.Kind is kept and no conversion to UTC or
        /// local time happens here.
        /// </summary>
        public System.DateTime Timestamp
        {
            get { return m_Timestamp; }
            set { m_Timestamp = value; }
        }
        
        #region Private Members
        
        /// <summary>
        /// No code here ties these fields to one another, so any combination of values can be set.
        /// </summary>
        private int m_nMsgIndex;
        
        private int m_nStatusCode;

        private string m_strLastStatus;

        private string m_strStatusDescription;

        private int m_nSessionID;

        private string m_strStrRef;

        private string m_strProtID;

        private System.DateTime m_Timestamp;
        
        #endregion
    }
}
