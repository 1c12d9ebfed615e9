namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Options for a prompt that collects keypad digits. As a struct,
    /// default(PromptWithDTMFOptions) has null text, zero digits, a '\0' terminator and a null
    /// EventsToCatch.
    /// </summary>
    public struct PromptWithDTMFOptions
    {
        #region properties

        private string m_strText;
        /// <summary>
        /// Gets the prompt.
        /// </summary>
        /// <value>The prompt.</value>
        public string Text
        {
            get
            {
                return m_strText;
            }
        }

        /// <summary>
        /// A value of -1 is what the text-only constructor uses when no digit count is given.
        /// </summary>
        private int m_nDigitCount;
        /// <summary>
        /// Gets the digit count.
        /// </summary>
        /// <value>The digit count.</value>
        public int DigitCount
        {
            get
            {
                return m_nDigitCount;
            }
        }

        private char m_chTerminator;
        /// <summary>
        /// Gets the terminator.
        /// </summary>
        /// <value>The terminator.</value>
        public char Terminator
        {
            get
            {
                return m_chTerminator;
            }
        }

        private bool m_bSendStatusWhenPrompt;
        /// <summary>
        /// Gets a value indicating whether [send status when prompt].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [send status when prompt]; otherwise, <c>false</c>.
        /// </value>
        public bool SendStatusWhenPrompt
        {
            get
            {
                return m_bSendStatusWhenPrompt;
            }
        }

        private string m_strStatus;
        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status
        {
            get
            {
                return m_strStatus;
            }
        }

        private string m_strStatusDescription;
        /// <summary>
        /// Gets the status description.
        /// </summary>
        /// <value>The status description.</value>
        public string StatusDescription
        {
            get
            {
                return m_strStatusDescription;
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

        /// <summary>
        /// Null only for a default struct. Both constructors with fewer arguments set an empty
        /// array.
        /// </summary>
        private CatchEvents[] m_arrayEventsToCatch;
        /// <summary>
        /// Gets the events to catch.
        /// </summary>
        /// <value>The events to catch.</value>
        public CatchEvents[] EventsToCatch
        {
            get
            {
                return m_arrayEventsToCatch;
            }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="PromptWithDTMFOptions"/> struct.
        /// </summary>
        /// <param name="strText">The STR text.</param>
        /// <param name="nDigitCount">The digit count.</param>
        /// <param name="chTerminator">The terminator.</param>
        /// <param name="bSendStatusWhenPrompt">if set to <c>true</c> [send status when prompt].</param>
        /// <param name="strStatus">The STR status.</param>
        /// <param name="strDescription">The STR description.</param>
        /// <param name="bNoInputTimeout">if set to <c>true</c> [b no input time out exception].</param>
        public PromptWithDTMFOptions(string strText, int nDigitCount, char chTerminator,
        bool bSendStatusWhenPrompt, string strStatus, string strDescription, bool bNoInputTimeout, CatchEvents[] arrayEventsToCatch)
        {
            // Stores the caller's array as is, so later changes to that array are visible here.
            m_strText = strText;
            m_nDigitCount = nDigitCount;
            m_chTerminator = chTerminator;
            m_bSendStatusWhenPrompt = bSendStatusWhenPrompt;
            m_strStatus = strStatus;
            m_strStatusDescription = strDescription;
            m_bNoInputTimeout = bNoInputTimeout;
            m_arrayEventsToCatch = arrayEventsToCatch;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptWithDTMFOptions"/> struct.
        /// </summary>
        /// <param name="strText">The text.</param>
        /// <param name="nDigitCount">The digit count.</param>
        /// <param name="chTerminator">The terminator.</param>
        public PromptWithDTMFOptions(string strText, int nDigitCount, char chTerminator)
        {
            // The status fields default to empty strings, not null.
            m_strText = strText;
            m_nDigitCount = nDigitCount;
            m_chTerminator = chTerminator;
            m_bSendStatusWhenPrompt = false;
            m_strStatus = string.Empty;
            m_strStatusDescription = string.Empty;
            m_bNoInputTimeout = false;
            m_arrayEventsToCatch = new CatchEvents[0];
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PromptWithDTMFOptions"/> struct.
        /// </summary>
        /// <param name="strText">The text.</param>
        public PromptWithDTMFOptions(string strText)
        {
            // Text-only prompt: DigitCount -1 and terminator '#'.
            m_strText = strText;
            m_nDigitCount = -1;
            m_chTerminator = '#';
            m_bSendStatusWhenPrompt = false;
            m_strStatus = string.Empty;
            m_strStatusDescription = string.Empty;
            m_bNoInputTimeout = false;
            m_arrayEventsToCatch = new CatchEvents[0];
        }
    }
}
