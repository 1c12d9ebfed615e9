/*
 * Abstract BasePage subclass for subscription pages. It only declares enums that name one
 * selectable action and one task, for derived pages to use.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Data.Odbc;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Evtaria.Web.UI.Controls.DropDownMenu;

using Evtaria.Database;

using Evtaria.AppLogic;

using Evtaria.Web.Helper;
using Evtaria.Web.Security;
using ScheduleControl = Evtaria.Web.UI.Controls.ScheduleControl.ScheduleControl;
namespace Evtaria.Web.UI
{
    public abstract class SubscriptionsPage : BasePage
    {
        public enum Actions
        {
            AccountSelection
        }

        public enum Tasks
        {
            SelectSingleSubscription
        }
    }
}
