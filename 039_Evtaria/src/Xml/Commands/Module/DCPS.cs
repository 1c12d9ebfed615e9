namespace Evtaria.Xml.Commands.Module
{
	/// <summary>
	/// Asks a module for it's service names on the service bus.
	/// </summary>
	public class GetServiceNames
	{
		/// <summary>
		/// The actual command
		/// </summary>
		public const string COMMAND="GetServiceNames";
		/// <summary>
		/// The command's reponse
		/// </summary>
		public const string COMMAND_RESPONSE = "GetServiceNamesResult";

		/// <summary>
		/// The parameter names for the command, if sent via XML
		/// </summary>
		public class ParamNames
		{
			/// <summary>
			/// If set to "true", the service names will contain only the activated services.
			/// </summary>
			public const string ACTIVE_ONLY="ActiveOnly";
			/// <summary>
			/// The names of the service in a comma separated list
			/// </summary>
			public const string SERVICE_NAMES="ServiceNames";
		}

	}

    /// <summary>
    /// Command sent when an on-call duty reminder is changed. The nested ParamNames hold the XML
    /// parameter names of its payload.
    /// </summary>
    public class OnCallDutyReminderModified
    {
        /// <summary>
        /// The command string must match on sender and receiver; it equals the class name.
        /// </summary>
        public const string COMMAND = "OnCallDutyReminderModified";
        
        /// <summary>
        /// Parameter names for OnCallDutyReminderModified.
        /// </summary>
        public class ParamNames
        {
            /// <summary>
            /// Identifies the profile the reminder belongs to.
            /// </summary>
            public const string PROFILE_ID = "ProfileID";
            /// <summary>
            /// Identifies the team whose duty the reminder is about.
            /// </summary>
            public const string TEAM_ID = "TeamID";
            /// <summary>
            /// Identifies the reminder that was modified.
            /// </summary>
            public const string DUTY_REMINDER_ID = "DutyReminderID";
            /// <summary>
            /// The constant name says "Starts" but the wire name is "NextDutyStart". Senders and
            /// receivers must use the string value, not a name built from the constant.
            /// </summary>
            public const string NEXT_DUTY_STARTS = "NextDutyStart";
            
        }
    }
}
