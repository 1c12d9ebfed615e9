namespace Evtaria.Xml.Commands.LogManager
{
	/// <summary>
	/// Command names of the LogManager module.
	/// </summary>
	public class CommandNames
	{
		/// <summary>
		/// Resend messages from the log.
		/// </summary>
		public const string RESEND_MESSAGES="RESEND";

		/// <summary>
		/// Get the status of a message.
		/// </summary>
		public const string GET_STATUS="GETSTATUS";

		/// <summary>
		/// Sends messages that are queued for a later sending (for example for delayed escalation messages)
		/// </summary>
		public const string SEND_NOW="SENDNOW";

		/// <summary>
		/// When a message was send, it is logged in the DB. To see details about the status of a message, this command is used.
		/// </summary>
		public const string GET_EVENT_STATUS="GetEventStatus";
	}

	/// <summary>
	/// Parameter names of the LogManager module.
	/// </summary>
	public class ParamNames
	{
		/// <summary>
		/// The ID of a message
		/// </summary>
		public const string ID="ID";

		/// <summary>
		/// The index of a message.
		/// </summary>
		public const string GET_STATUS_INDEX="index";

		/// <summary>
		/// The session id
		/// </summary>
		public const string GET_STATUS_SESSION_ID="sessionid";

		/// <summary>
		/// The StringRef of the message
		/// </summary>
		public const string GET_STATUS_STRREF="strref";

        /// <summary>
        /// The position of the value.
        /// </summary>
        public const string GET_STATUS_POS = "enumPos";

        /// <summary>
        /// Specify a minimum time to search for.
        /// </summary>
        public const string GET_STATUS_MIN_TIME="MinTimeStamp";

        /// <summary>
        /// Specify a maximum time to search for.
        /// </summary>
        public const string GET_STATUS_MAX_TIME="MaxTimeStamp";

        /// <summary>
        /// A comma seperated list of indexes that should be resend.
        /// </summary>
        public const string RESEND_MESSAGES_INDEXES="Indexes";

        /// <summary>
        /// If set, the messages all get routed to a send service
        /// </summary>
        public const string RESEND_MESSAGES_SERVICE_TO="ServiceTo";
    }
}
