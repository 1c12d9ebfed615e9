namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// message that should be shown on config page
    /// </summary>
    public class ConfigurationMessage
    {
        private string m_strMessageText = null;
        public string MessageText
        {
            get { return m_strMessageText; }
            set { m_strMessageText = value; }
        }

        /// <summary>
        /// None comes last, so the default value of the enum is Info, not None.
        /// </summary>
        public enum EMessageType
        {
            /// <summary>
            /// no icon visible
            /// </summary>
            Info,
            /// <summary>
            /// warn icon
            /// </summary>
            Warn,
            /// <summary>
            /// error icon
            /// </summary>
            Error,
            /// <summary>
            /// no message -> used for constructor
            /// </summary>
            None
        }

        public enum EErrorType
        {
            General,
            ConfigTimeout
        }

        /// <summary>
        /// A new message defaults to Info even when no text is set.
        /// </summary>
        private EMessageType m_MessageType = EMessageType.Info;
        public EMessageType MessageType
        {
            get { return m_MessageType; }
            set { m_MessageType = value; }
        }
        public ConfigurationMessage()
        {
        }
        public ConfigurationMessage(string strMessageText, EMessageType messageType)
        {
            m_strMessageText = strMessageText;
            m_MessageType = messageType;
        }

        private EErrorType m_ErrorType = EErrorType.General;
        public EErrorType ErrorType
        {
            get { return m_ErrorType; }
            set { m_ErrorType = value; }
        }
    }
}
