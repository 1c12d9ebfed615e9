using System;
using Microsoft.Rtc.Collaboration;

namespace Evtaria.Modules.OcsModule.Common
{
    /// <summary>
    /// All timeouts are in milliseconds. TIMEOUT_CALL_COMPLETED (600000) must stay above
    /// TIMEOUT_CALL_SPEAK and TIMEOUT_CALL_PLAY_SOUND (575000); the gap is 25 seconds.
    /// Convert.ToUserPresenceState matches presence codes exactly, so a new code needs a case there
    /// or it maps to Unknown. The XML state bodies take the availability code through the {0} slot
    /// of String.Format. DEFAULT_MAX_PARALLEL_CALLS of -1 means no limit.
    /// </summary>
    internal static class Constants
    {
        #region Application

        internal const String APPLICATION_NAME = "Enterprise_Alert_OCS_Module";

        #endregion


        #region Call

        // Indicates 20 seconds timeout (20 * 1000) for an attempt to accept an incoming call
        internal const Int32 TIMEOUT_CALL_ACCEPT = 20000;

        // indicates 10 minutes timeout (10 * 60 * 1000) for an attempt to complete a call (must be greater than normal TIMEOUT_CALL_SPEAK)
        internal const Int32 TIMEOUT_CALL_COMPLETED = 600000;

        // indicates 9min35sec timeout (9 * 60 * 1000 + 35 * 1000) for an attempt to play a sound async
        internal const Int32 TIMEOUT_CALL_PLAY_SOUND = 575000;

        // indicates 60 seconds timeout (60 * 1000) for an attempt to send a session invite
        internal const Int32 TIMEOUT_CALL_SEND_IM = 60000;

        // indicates 9min35sec timeout (9 * 60 * 1000 + 35 * 1000) for an attempt to speak async
        internal const Int32 TIMEOUT_CALL_SPEAK = 575000;

        // indicates 30 seconds timeout (30 * 1000) for an attempt to terminate an incoming call
        internal const Int32 TIMEOUT_CALL_TERMINATE = 30000;

        #endregion


        #region Flow
        // indicates 60 seconds timeout (60 * 1000) for an attempt to activate a flow
        internal const Int32 TIMEOUT_FLOW_ACTIVATE = 60000;
        #endregion


        #region Presence
        // Presence subscription interval: every hour (60 min × 60 sec × 1000 msec)
        internal const Int32 DEFAULT_PRESENCE_SUBSCRIBE_INTERVAL = 60 * 60 * 1000;

        /// <summary>
        /// If the system has determined that the user can be reached on this endpoint.
        /// </summary>
        internal const Int32 PRESENCE_CODE_AVAILABLE = 3500;

        /// <summary>
        /// The system has determined (typically based on a period of inactivity on the user's endpoint) that
        /// the user is away from this endpoint.
        /// </summary>
        internal const Int32 PRESENCE_CODE_AWAY = 15500;

        /// <summary>
        /// The user has indicated that he or she will be right back.
        /// </summary>
        internal const Int32 PRESENCE_CODE_BRB = 12500;

        /// <summary>
        /// There are a number of reasons why the user may be considered busy to a particular person.
        /// Conditions like “in a call,” “giving a presentation,”
        /// “in conference,” or “out of the office” are all treated as busy.
        /// </summary>
        internal const Int32 PRESENCE_CODE_BUSY = 6500;

        /// <summary>
        /// The user has indicated he or she is not available/can not be reached.
        /// </summary>
        internal const Int32 PRESENCE_CODE_DND = 9500;

        /// <summary>
        /// If the system has determined that every device of the user is disconnected from the network.
        /// This is supposed to be the answer for a user not logged in.
        /// </summary>
        internal const Int32 PRESENCE_CODE_OFFLINE = 18500;

        /// <summary>
        /// If a user has signed out of his endpoint.
        /// </summary>
        internal const Int32 PRESENCE_CODE_SIGNOUT = 18000;

        #endregion

        #region Presence Xml Bodies

        // Presence XML Body for a machine state
        internal const String XML_MACHINE_STATE = "<state xmlns=\"http://schemas.microsoft.com/2006/09/sip/state\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" manual=\"false\" xsi:type=\"machineState\"><availability>{0}</availability></state>";

        // Presence XML Body for a user state
        internal const String XML_USER_STATE = "<state xmlns=\"http://schemas.microsoft.com/2006/09/sip/state\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" manual=\"true\" xsi:type=\"userState\"><availability>{0}</availability></state>";
        #endregion

        #region Sound

        // Specifies the default sound file
        internal const String DEFAULT_SOUND_FILE_NAME = "record.wma";

        // Specifies the name of the system sound folder
        internal const String SYSTEM_SOUND_FOLDER_NAME = "Sounds";

        #endregion

        #region VoiceXml

        // Placeholder for the callback phone number
        internal const String PLACEHOLDER_CALLBACK_NUMBERS = "%PHONE_NUMBER_FOR_CALLBACK";

        // Placeholder for the file path of the most recent recording
        internal const String PLACEHOLDER_RECORDED_FILE_PATH = "%RECORDED_FILE_PATH";

        // Placeholder for the phone number of the calling user
        internal const String PLACEHOLDER_USER_INCOMING_CALLERID = "%PHONE_NUMBER_CALLING_USER";

        #endregion

        #region Conversion Tables

        /// <summary>
        /// These are static shared instances, so setting a property on one changes every later
        /// decline that uses it. Disabled incoming calls are declined with SIP 403 Forbidden.
        /// </summary>
        internal static readonly CallDeclineOptions RESPONSE_OPTIONS_INCOMING_DISABLED = new CallDeclineOptions { ResponseCode = 403, ResponseText = StringTable.RESPONSE_INCOMING_DISABLED };
        /// <summary>
        /// When the incoming call limit is reached, calls are declined with SIP 480 Temporarily
        /// Unavailable, which marks the refusal as temporary.
        /// </summary>
        internal static readonly CallDeclineOptions RESPONSE_OPTIONS_INCOMING_MAX = new CallDeclineOptions { ResponseCode = 480, ResponseText = StringTable.RESPONSE_INCOMING_MAX };

        #endregion

        #region Miscellaneous

        // Default interval at which to calculate the processing report in seconds
        internal const Int32 CALCULATE_PROCESSING_REPORT_INTERVAL = 10;

        // Default values for max parallel calls - Values < 0 means no restriction
        internal const Int32 DEFAULT_MAX_PARALLEL_CALLS = -1;

        // Default values for inbound lines
        internal const Int32 DEFAULT_RESERVED_PARALLEL_INBOUNDLINES = 2;

        // log a warning if more than x calls per minute were declined
        internal const Int32 WARN_IF_MORE_THAN_X_CALLS_DECLINED_PER_MINUTE = 2;

        // log a warning if more than x calls per minute were queued
        internal const Int32 WARN_IF_MORE_THAN_X_CALLS_QUEUED_PER_MINUTE = 5;

        #endregion
    }
}
