/*
 * Abstract user-management page for subscription users. It inherits UsersPage and declares a
 * type-name constant plus enums naming its actions and tabs.
 */
using System.Web.UI;

using Evtaria.Web.Helper;

using Evtaria.Database;

using Evtaria.AppLogic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.Odbc;

using Evtaria.Web.UI.Controls.TabControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.Security;

namespace Evtaria.Web.UI
{
    public abstract class SubscriptionUsersPage : UsersPage
    {
        public const string TYPE_SUBSCRIPTION_USERS = "SubscriptionUsers";

        public enum Actions
        {
            MediaChainSelection
        }
        /// <summary>
        /// Hides the inherited six-member UsersPage.Tabs inside this class and its subclasses.
        /// Details (0) and Addresses (1) match, but Subscriptions is 2 here and 4 there.
        /// </summary>
        public enum Tabs
        {
            Details,
            Addresses,
            Subscriptions
        }
    }
}
