/*
 * Constant keys for three callout parameters: each plain name matches a CalloutInfo property, and
 * each has a paired upper-case _DISPLAY string.
 */
namespace Evtaria.DataAccess.EA.Callouts
{
    public class CalloutParameters
    {
        public const string PARAM_CODE = "Code";
        public const string PARAM_CODE_DISPLAY = "CALLOUT_PARAM_CODE";
        public const string PARAM_NAME = "Name";
        public const string PARAM_NAME_DISPLAY = "CALLOUT_PARAM_NAME";
        public const string PARAM_MESSAGETEXT = "MessageText";
        public const string PARAM_MESSAGETEXT_DISPLAY = "CALLOUT_PARAM_MESSAGETEXT";
    }
}
