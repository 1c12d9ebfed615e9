/*
 * Holds the token-to-value table used to fill VXML and text-to-speech templates, and performs the
 * substitution. Values come in through typed properties, the string indexer or the Assign
 * overloads: a single call supplies user, callback and alert fields, while a sequence of calls
 * supplies the alert counters. ApplyAll then replaces every token found in the text with its
 * current value. The table starts with only the three voice-button tokens, so any other token
 * stays literal in the text until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Constants = Evtaria.Common.Definitions.EnterpriseAlert.Constants;

namespace Evtaria.Modules.VoIPModule.Common
{
    /*
     * Creates a placholder object to be used in TVXml and TTS files
     */
    partial class VXmlPlaceholders
    {
        const string CALLBACK_NUMBER = "%PHONE_NUMBER_FOR_CALLBACK";
        const string CALLER_NUMBER = "%PHONE_NUMBER_CALLING_USER";
        const string CALLED_NUMBER = "%PHONE_NUMBER_CALLED_USER";
        const string RECORDED_FILE_PATH = "%RECORDED_FILE_PATH";
        const string USER_ID = "%USER_ID";
        const string USER_NAME = "%USER_NAME";
        const string USER_FULL_NAME = "%USER_FULL_NAME";
        const string TICKET = "%TICKET";
        const string ALERT_TEXT = "%ALERT_TEXT";
        const string ALERT_SEVERITY = "%ALERT_SEVERITY";
        const string VOICE_BUTTON_TO_ACCEPT = "%VOICE_BUTTON_TO_ACCEPT";
        const string VOICE_BUTTON_TO_REJECT = "%VOICE_BUTTON_TO_REJECT";
        const string VOICE_BUTTON_TO_FINISH = "%VOICE_BUTTON_TO_FINISH";
        internal const string NUMBER_OF_ALERTS_ALL = "%NUMBER_OF_ALERTS_ALL";
        internal const string NUMBER_OF_ALERTS_TO_ACK = "%NUMBER_OF_ALERTS_TO_ACK";
        internal const string NUMBER_OF_ALERTS_TO_DEL = "%NUMBER_OF_ALERTS_TO_DEL";
        internal const string NUMBER_OF_ALERTS_LOW = "%NUMBER_OF_ALERTS_LOW";
        internal const string NUMBER_OF_ALERTS_MAJOR = "%NUMBER_OF_ALERTS_MAJOR";
        internal const string NUMBER_OF_ALERTS_CRITICAL = "%NUMBER_OF_ALERTS_CRITICAL";
        internal const string NUMBER_OF_ALERTS_OPEN = "%NUMBER_OF_ALERTS_OPEN";
        internal const string NUMBER_OF_ALERTS_OPEN_TO_ACK = "%NUMBER_OF_ALERTS_OPEN_TO_ACK";
        internal const string NUMBER_OF_ALERTS_OPEN_TO_DEL = "%NUMBER_OF_ALERTS_OPEN_TO_DEL";
        internal const string NUMBER_OF_ALERTS_OPEN_LOW = "%NUMBER_OF_ALERTS_OPEN_LOW";
        internal const string NUMBER_OF_ALERTS_OPEN_MAJOR = "%NUMBER_OF_ALERTS_OPEN_MAJOR";
        internal const string NUMBER_OF_ALERTS_OPEN_CRITICAL = "%NUMBER_OF_ALERTS_OPEN_CRITICAL";

        /// <summary>
        /// Keys are the literal tokens searched for in templates. The button defaults give accept,
        /// reject and finish the values 1, 2 and 3, which can be overwritten through the indexer or
        /// Assign.
        /// </summary>
        private Dictionary<string, string> Placeholders { get; } = new Dictionary<string, string>()
              {
                  {VOICE_BUTTON_TO_ACCEPT, "1"},
                  {VOICE_BUTTON_TO_REJECT, "2"},
                  {VOICE_BUTTON_TO_FINISH, "3"}
              };

        /// <summary>
        /// Getters read the dictionary directly, so reading a property that was never assigned
        /// throws KeyNotFoundException.
        /// </summary>
        public string CallbackNumber
        {
            get { return Placeholders[CALLBACK_NUMBER]; }
            set { Placeholders[CALLBACK_NUMBER] = value; }
        }

        public string CallerNumber
        {
            get { return Placeholders[CALLER_NUMBER]; }
            set { Placeholders[CALLER_NUMBER] = value; }
        }

        public string CalledNumber
        {
            get { return Placeholders[CALLED_NUMBER]; }
            set { Placeholders[CALLED_NUMBER] = value; }
        }

        public string RecordedFilePath
        {
            get { return Placeholders[RECORDED_FILE_PATH]; }
            set { Placeholders[RECORDED_FILE_PATH] = value; }
        }

        public int UserId
        {
            // The value is stored as text, so int.Parse throws if the indexer or Assign stored
            // something non-numeric under this key.
            get { return int.Parse(Placeholders[USER_ID]); }
            set { Placeholders[USER_ID] = value.ToString(); }
        }

        public string UserName
        {
            get { return Placeholders[USER_NAME]; }
            set { Placeholders[USER_NAME] = value; }
        }

        public string UserFullName
        {
            get { return Placeholders[USER_FULL_NAME]; }
            set { Placeholders[USER_FULL_NAME] = value; }
        }

        /// <summary>
        /// Accepts any key, including ones outside the constants, and ApplyAll substitutes those
        /// too.
        /// </summary>
        internal string this[string placeholder]
        {
            get { return Placeholders[placeholder]; }
            set { Placeholders[placeholder] = value; }
        }

        internal void Assign(string placeholder, string value)
        {
            Placeholders[placeholder] = value;
        }

        internal void Assign(string placeholder, int value)
        {
            this.Assign(placeholder, value.ToString());
        }

        internal void Assign(IEnumerable<VoIPCall> calls)
        {
            // A null or empty sequence sets all twelve counters to 0, so templates show 0 rather
            // than the raw token.
            if (!calls?.Any() ?? true)
            {
                this.Assign(NUMBER_OF_ALERTS_ALL, 0);
                this.Assign(NUMBER_OF_ALERTS_TO_ACK, 0);
                this.Assign(NUMBER_OF_ALERTS_TO_DEL, 0);
                this.Assign(NUMBER_OF_ALERTS_LOW, 0);
                this.Assign(NUMBER_OF_ALERTS_MAJOR, 0);
                this.Assign(NUMBER_OF_ALERTS_CRITICAL, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN_TO_ACK, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN_TO_DEL, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN_LOW, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN_MAJOR, 0);
                this.Assign(NUMBER_OF_ALERTS_OPEN_CRITICAL, 0);
                return;
            }

            // Calls without alert info are skipped, so three calls with one lacking alert info
            // give NUMBER_OF_ALERTS_ALL = 2. The query is lazy and re-enumerates calls for each
            // Count.
            var alertsInfo = calls.Where(c => c.AlertNotificationInfo != null).Select(c => c.AlertNotificationInfo);
            this.Assign(NUMBER_OF_ALERTS_ALL, alertsInfo.Count());
            this.Assign(NUMBER_OF_ALERTS_TO_ACK, alertsInfo.Count(a => a.AlertReplyActions?.Any() ?? false));
            // Null or empty reply actions count as to delete and non-empty ones as to acknowledge,
            // so TO_ACK plus TO_DEL always equals ALL.
            this.Assign(NUMBER_OF_ALERTS_TO_DEL, alertsInfo.Count(a => !a.AlertReplyActions?.Any() ?? true));
            // Severities other than these three are not counted in any severity counter.
            this.Assign(NUMBER_OF_ALERTS_LOW, alertsInfo.Count(a => a.AlertSeverity == AlertSeverities.Low));
            this.Assign(NUMBER_OF_ALERTS_MAJOR, alertsInfo.Count(a => a.AlertSeverity == AlertSeverities.Major));
            this.Assign(NUMBER_OF_ALERTS_CRITICAL, alertsInfo.Count(a => a.AlertSeverity == AlertSeverities.Critical));

            // The open counters apply the same rules, restricted to alerts whose LastStatus is
            // Open.
            var alertsOpenInfo = alertsInfo.Where(a => a.LastStatus == Constants.TicketMessageStatus.Open);
            this.Assign(NUMBER_OF_ALERTS_OPEN, alertsOpenInfo.Count());
            this.Assign(NUMBER_OF_ALERTS_OPEN_TO_ACK, alertsOpenInfo.Count(a => a.AlertReplyActions?.Any() ?? false));
            this.Assign(NUMBER_OF_ALERTS_OPEN_TO_DEL, alertsOpenInfo.Count(a => !a.AlertReplyActions?.Any() ?? true));
            this.Assign(NUMBER_OF_ALERTS_OPEN_LOW, alertsOpenInfo.Count(a => a.AlertSeverity == AlertSeverities.Low));
            this.Assign(NUMBER_OF_ALERTS_OPEN_MAJOR, alertsOpenInfo.Count(a => a.AlertSeverity == AlertSeverities.Major));
            this.Assign(NUMBER_OF_ALERTS_OPEN_CRITICAL, alertsOpenInfo.Count(a => a.AlertSeverity == AlertSeverities.Critical));
        }

        internal void Assign(VoIPCall call)
        {
            // A null call leaves every value unchanged.
            if (call == null)
            {
                return;
            }

            // message context:
            this.Assign(USER_ID, call.UserID.ToString());
            this.Assign(USER_NAME, call.UserName);
            this.Assign(USER_FULL_NAME, call.UserFullName);
            this.Assign(CALLBACK_NUMBER, call.PublicCallbackAddress);
            // Without alert info, the ticket, text and severity entries are not touched. Values
            // from an earlier call remain, or the tokens stay literal if they were never set.
            if (call.AlertNotificationInfo != null)
            {
                this.Assign(TICKET, call.AlertNotificationInfo.ShortID.ToString());
                this.Assign(ALERT_TEXT, call.MessageContext.Text);
                this.Assign(ALERT_SEVERITY, call.AlertNotificationInfo.AlertSeverity.ToString());
            }
        }

        /*
         * Consult the placeholders dictionary
         * Replace in the string text the values found int the dictionary
         */
        internal void ApplyAll(ref string text)
        {
            // Null or empty text is left as it is.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // Keys are replaced one by one, longest first, because some keys are prefixes of
            // others. For example, %NUMBER_OF_ALERTS_OPEN replaced before
            // %NUMBER_OF_ALERTS_OPEN_LOW would corrupt the longer token.
            foreach (string key in this.Placeholders.Keys.OrderByDescending(k => k.Length))
            {
                // A null value replaces its token with an empty string. Replacement is sequential,
                // so a substituted value that contains a shorter token is itself substituted on a
                // later pass.
                text = text.Replace(key, this.Placeholders[key] ?? string.Empty);
            }
        }
        /// <summary>
        /// Returns the substituted copy instead of updating a reference, using the same
        /// longest-first order as the ref overload.
        /// </summary>
        internal string ApplyAll(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            foreach (string key in this.Placeholders.Keys.OrderByDescending(k => k.Length))
            {
                text = text.Replace(key, this.Placeholders[key]);
            }

            return text;
        }
    }
}
