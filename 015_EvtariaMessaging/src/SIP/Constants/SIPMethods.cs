namespace Evtaria.Messaging.SIP.Constants
{
    /// <summary>
    /// Contains a constant list of method names
    /// </summary>
    public class SIPMethods 
    {
        /// <summary>
        /// SIP-client to proxy and UA-server: indicates successful INVITE
        /// </summary>
        public const string ACK = "ACK";

        /// <summary>
        /// Indicates a user hang-up at the end of session
        /// </summary>
        public const string BYE = "BYE";

        /// <summary>
        /// Used to indicate that the target UA should cancel any pending call processing
        /// </summary>
        public const string CANCEL = "CANCEL";

        ///<summary>
		///Used to send mid-session information
		///</summary>
		public const string INFO = "INFO";
        
        /// <summary>
        /// Begins a session
        /// </summary>
        public const string INVITE = "INVITE";

        /// <summary>
        /// instant message transmission request
        /// </summary>
        public const string MESSAGE = "MESSAGE";

        /// <summary>
        /// Event notification sent to a subscriber.
        /// </summary>
        public const string NOTIFY = "NOTIFY";
        
        /// <summary>
        /// sent for polling purposes, to determine capabilities of the server 
        /// </summary>
        public const string OPTIONS = "OPTIONS";

        /// <summary>
        /// Provisional response acknowledgement.
        /// </summary>
        public const string PRACK = "PRACK";

        /// <summary>
        /// Publishes event state.
        /// </summary>
        public const string PUBLISH = "PUBLISH";

        /// <summary>
        /// instructs the recipient to be introduced to a resource identified by the Refer-To header field
        /// </summary>
        public const string REFER = "REFER";

        /// <summary>
        /// Registration method 
        /// </summary>
        public const string REGISTER = "REGISTER";

        /// <summary>
        /// Requests notifications about an event.
        /// </summary>
        public const string SUBSCRIBE = "SUBSCRIBE";

        /// <summary>
        /// Changes session parameters before the session is established.
        /// </summary>
        public const string UPDATE = "UPDATE";
    }
}
