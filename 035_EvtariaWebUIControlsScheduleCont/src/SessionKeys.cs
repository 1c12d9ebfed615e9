namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    /// <summary>
    /// Contains the view state keys for the creator
    /// </summary>
    internal class SessionKeys
    {
        /// <summary>
        /// The string value is the stored key, so changing it loses values saved under the old key.
        /// </summary>
        public const string SESSION_KEY_LAST_DATE = "VIEWSTATE_KEY_LAST_DATE";
    }
}
