namespace Evtaria.Xml.Commands.ServiceManager
{
	/// <summary>
	/// Command names of the ServiceManager module.
	/// </summary>
	public class CommandNames
	{
		/// <summary>
		/// Adds a new service route to the system.
		/// </summary>
		public const string ADD_SERVICE_ROUTE="AddServiceRoute";
        
        
        /// <summary>
        /// Command to add keyword-based inbound triggers. It goes with the Interfaces, Keywords and
        /// LinkKeywordsAndSenderIDsWith parameter names below.
        /// </summary>
        public const string ADD_KEYWORDS_INBOUND_TRIGGER = "AddKeywordsInboundTrigger";
        /// <summary>
		/// Adds a new service route to the system.
		/// </summary>
		public const string DELETE_SERVICE_ROUTES="DeleteServiceRoutes";
	}

	/// <summary>
	/// Parameter names of the ServiceManager module.
	/// </summary>
	public class ParamNames
	{
		/// <summary>
		/// Comma separated list of service IDs to search for, when deleting
        /// The ID of the service that is to be resumed\suspended
		/// </summary>
		public const string SERVICE_ID="ServiceID";

        /// <summary>
        /// The user to be resumed\suspended
        /// </summary>
        public const string USER_ID= "UserID";

        /// <summary>
        /// ServiceUD where the message should be send.
        /// </summary>
        public const string SERVICE_TO = "ServiceTo";
        /// <summary>
		/// The validity count.
		/// </summary>
		public const string VALIDITY_COUNT="ValidityCount";
		/// <summary>
		/// The Xsl test.
		/// </summary>
		public const string XSL_TEST="XslTest";

        /// <summary>
        /// Bool: The case of the XslTest should be ignored.
        /// </summary>
        public const string XSL_TEST_IGNORE_CASE="XslTestIgnoreCase";
		/// <summary>
		/// The Xsl transformation.
		/// </summary>
		public const string XSL_TRANSFORM="XslTransform";

        /// <summary>
        /// The valid until time. Expired entries are cleaned up.
        /// </summary>
        public const string VALID_UNTIL="ValidUntil";

        /// <summary>
        /// The priority (0 = Low, 1=Normal, 2=High)
        /// </summary>
        public const string PRIORITY="Priority";

        /// <summary>
        /// On bool (String).
        /// </summary>
        public const string PERSISTENT="Persistent";

        /// <summary>
        /// The ID of a service session
        /// </summary>
        public const string SERVICE_SESSION_ID = "ServiceSessionID";
        /// <summary>
        /// Parameter name for the interfaces an inbound trigger applies to.
        /// </summary>
        public const string INTERFACES = "Interfaces";
        /// <summary>
        /// Parameter name for the keywords an inbound trigger reacts to.
        /// </summary>
        public const string KEYWORDS = "Keywords";
        /// <summary>
        /// Parameter name that says how keywords and sender IDs are linked in a trigger.
        /// </summary>
        public const string LINK_KEYWORDS_AND_SENDERIDS_WITH = "LinkKeywordsAndSenderIDsWith";
	}
}
