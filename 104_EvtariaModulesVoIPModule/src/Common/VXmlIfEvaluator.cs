/*
 * Holds yes/no checks over either a single call or a conference; each constructor sets one of the
 * two and leaves the other null. Every check returns false when the object it needs is missing,
 * instead of throwing. Text comparisons trim and ignore case, and numeric comparisons fail on
 * non-numeric input.
 */
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.Modules.VoIPModule.Conferencing;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using System.Linq;
using Evtaria.Common.Conversion;

namespace Evtaria.Modules.VoIPModule.Common
{
    class VXmlIfEvaluator
    {
        private VoIPCall VoIPCall
        {
            get;
            set;
        }
        private VoIPConference VoIPConference
        {
            get;
            set;
        }

        public VXmlIfEvaluator(VoIPCall call)
        {
            this.VoIPCall = call;
        }
        public VXmlIfEvaluator(VoIPConference conf)
        {
            this.VoIPConference = conf;
        }

        #region EvaluateMethods
        private bool IsCallUpdate()
        {
            if (this.VoIPCall == null)
                return false;

            return this.VoIPCall.IsCallUpdate;
        }
        /// <summary>
        /// Needs an exact, case-sensitive "AcknowledgeDecline" entry; a missing alert info or
        /// action list gives false.
        /// </summary>
        private bool IsAckRequired()
        {
            return VoIPCall?.AlertNotificationInfo?.AlertReplyActions?.Any(a => a == "AcknowledgeDecline") == true;
        }
        private bool IsStringEmpty(string strText)
        {
            return string.IsNullOrWhiteSpace(strText);
        }
        /// <summary>
        /// Example: ("5","3") gives true, while ("5","x") gives false because either parse failing
        /// short-circuits the result.
        /// </summary>
        private bool IsGreaterThan(string strValue1, string strValue2)
        {
            int n1, n2;
            return int.TryParse(strValue1, out n1) && int.TryParse(strValue2, out n2) && n1 > n2;
        }
        /// <summary>
        /// Both arguments must be non-null, since each is trimmed. Example: " Yes " equals "yes".
        /// </summary>
        private bool Equals(string strValue1, string strValue2)
        {
            return string.Equals(strValue1.Trim(), strValue2.Trim(), System.StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Only meaningful for the call constructor. For a conference-only evaluator this is always
        /// false.
        /// </summary>
        private bool IsConferenceInitiator()
        {
            if(this.VoIPCall == null)
                return false;

            if (this.VoIPCall.VoIPConference == null)
                return false;

            return this.VoIPCall.UserID == this.VoIPCall.VoIPConference.InitiatorID;
        }
        /// <summary>
        /// Compares text to the initiator id's decimal form, so "42" matches 42 but " 42" does not.
        /// </summary>
        private bool IsUserConferenceInitiator(string strUserID)
        {
            if (VoIPConference == null)
                return false;
            return strUserID == VoIPConference.InitiatorID.ToString();
        }
        /// <summary>
        /// True only when conferencing is licensed, the caller has a positive user id, and a voice
        /// callout with this numeric code and a voice conference policy is executable for that user.
        /// </summary>
        private bool IsConference(string strAlertCode)
        {
            if (!VoIPMainModule.Instance.VoipConferenceLicensed)
                return false;

            if (this.VoIPCall == null)
                return false;

            // The user id is nullable; a null, zero or negative id ends the check before the
            // database lookup.
            var nUserID = this.VoIPCall.UserID;
            if (nUserID == null || nUserID <= 0)
                return false;

            return CalloutDataManager.CalloutWithNumericCodeExecutableByMediaExists(
                strAlertCode, Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, Evtaria.Models.Callouts.CalloutOptions.HasVoiceConferencePolicy, nUserID);
        }
        #endregion
    }
}
