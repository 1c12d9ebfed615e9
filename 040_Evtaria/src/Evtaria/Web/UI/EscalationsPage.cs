/*
 * Declares an abstract tabbed base page for escalation detail pages, with nested enums naming one
 * action and two tasks; no logic here uses them.
 */
namespace Evtaria.Web.UI {
    using Evtaria.Models;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Evtaria.Net;

    /// <summary>
    /// Tabbed Base Page for details page for escalations
    /// </summary>
    public abstract class EscalationsPage : TabbedBasePage {

        #region /**** SubClasses ****/
        public enum Actions {
            AccountSelection
        }
        /// <summary>
        /// Tasks distinguishes adding an escalation member from adding an escalation manager.
        /// </summary>
        public enum Tasks {
            AddEscMember,
            AddEscManager
        }
        #endregion
    }
}
