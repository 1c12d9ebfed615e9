namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Options for a recording. The setters change only the copy they are called on, because this
    /// is a value type.
    /// </summary>
    public struct RecordWithDTMFOptions
    {
        #region properties

        /// <summary>
        /// The unit is whatever OnActionRecord interprets it as; nothing here converts it.
        /// </summary>
        private int m_nMaxRecordTime;
        public int MaxRecordTime
        {
            get
            {
                return m_nMaxRecordTime;
            }
            set
            {
                m_nMaxRecordTime = value;
            }
        }

        private bool m_bDTMFTerminated;
        public bool DTMFTerminated
        {
            get
            {
                return m_bDTMFTerminated;
            }
            set
            {
                m_bDTMFTerminated = value;
            }
        }

        private bool m_bNoInputTimeout;
        /// <summary>
        /// Gets a value indicating whether [no input timeout exception].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [no input time out exception]; otherwise, <c>false</c>.
        /// </value>
        public bool NoInputTimeout
        {
            get
            {
                return m_bNoInputTimeout;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordWithDTMFOptions"/> struct.
        /// </summary>
        /// <param name="nMaxRecordTime">The max record time.</param>
        /// <param name="bDTMFTerminated">if set to <c>true</c> [DTMF terminated].</param>
        public RecordWithDTMFOptions(int nMaxRecordTime, bool bDTMFTerminated, bool bNoInputTimeout)
        {
            // All three fields must be assigned before a struct constructor returns.
            m_bDTMFTerminated = bDTMFTerminated;
            m_nMaxRecordTime = nMaxRecordTime;
            m_bNoInputTimeout = bNoInputTimeout;
        }
    }
}
