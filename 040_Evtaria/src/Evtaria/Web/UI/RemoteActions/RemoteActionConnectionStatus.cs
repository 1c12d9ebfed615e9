using Evtaria.Common;

namespace Evtaria.Web.UI.RemoteActions
{
    /// <summary>
    /// OK is 0, so an unassigned connection status reads as OK, not Failed or Refreshing.
    /// </summary>
    public enum RemoteActionConnectionStatus
    {
        OK = 0,

        /// <summary>
        /// English: There was problem with execution of the script.
        /// </summary>
        Failed = 1, 

        /// <summary>
        /// English: During the execution of the script certain steps need to know what had happened earlier (status of the script).
        /// </summary>                                                                            
        Refreshing = 2     
    }
}
