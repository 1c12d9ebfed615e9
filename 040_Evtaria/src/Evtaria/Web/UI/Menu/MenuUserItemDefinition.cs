using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Evtaria.Web.UI.Menu
{
    /// <summary>
    /// Menu data from menu definition XML files in the 'menu' folder that can be used for all users (no user or license specific data).
    /// Singleton that is 'reset' per application.
    /// </summary>
    public class MenuUserItemDefinition
    {
        public Evtaria.DataAccess.EA.Database.MenuItemDefinition Definition { get; set; }
        /// <summary>
        /// Text, Identifier and ID read Definition without a null check, so they throw while
        /// Definition is unset; CanGetState, PageUrls, PageDescription and TilesYOffset return
        /// defaults instead.
        /// </summary>
        public string Text { get { return this.Definition.Text; } }
        public string Identifier { get { return this.Definition.Name; } }
        public int ID { get { return this.Definition.ID; } }

        //Relates to the whole page (aspx) -> one or more user items refer to the same page definition.
        public bool CanGetState
        {
            get
            {
                if (this.Definition == null) return false;

                return MenuUserItemDefinition.GetCanGetState(this.Definition.Name);
            }
        }

        //One page may be used by more than one menu entry (for different roles).
        public string[] PageUrls
        {
            get
            {
                if (this.Definition == null) return new string[0];

                return MenuUserItemDefinition.GetPageUrls(this.Definition.Name);
            }
        }

        //A menu definition may be used one for multiple roles (different structure) -> different user tasks can refer to this (role) menu definition.
        //"ShowUserItem" is managed at user item level, that means this list may include "hidden" elements.
        List<MenuUserItem> m_listUserItems = new List<MenuUserItem>();
        public MenuUserItem DefaultItem
        {
            get
            {
                //One definition may be used in more than one user 'menu item'.
                //It is only relevant default item is not hidden for user role.
                return this.m_listUserItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// User items that refer to this page definition.
        /// </summary>
        public List<MenuUserItem> UserItems { get { return this.m_listUserItems; } }

        string[] m_dependentComponents = null;
        public string[] DependentComponents
        {
            get
            {
                // The split result is cached on first read, so changing
                // Definition.DependentComponents afterwards has no effect on this property.
                if (m_dependentComponents == null)
                {
                    //A definition may be used more than one times in user menu structure.
                    //Dependent components for the same page may be different -> use all dependent components
                    //Example: UI_MOBILEAPP_ALERTS_ON_OFF used under SECTION_MAIN and SECTION_MYMENU â€¦

                    if (this.Definition.DependentComponents != null)
                    {
                        // A value like "A;;B;" yields ["A","B"] because empty entries are dropped;
                        // a null value gives an empty array, never null.
                        m_dependentComponents = this.Definition.DependentComponents.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        m_dependentComponents = new string[0];
                    }
                }

                return m_dependentComponents;
            }
        }

        /// <summary>
        /// Starts true, so a definition counts as licensed and loaded unless something clears it.
        /// </summary>
        bool m_bLicensedAndLoaded = true;
        public bool LicensedAndLoaded
        {
            get { return this.m_bLicensedAndLoaded; }
            set { m_bLicensedAndLoaded = value; }
        }

        public string PageDescription
        {
            get
            {
                if (this.Definition == null) return null;

                return MenuUserItemDefinition.GetPageDescription(this.Definition.Name);
            }
        }

        public int TilesYOffset
        {
            get
            {
                if (this.Definition == null) return 0;

                return MenuUserItemDefinition.GetTilesYOffset(this.Definition.Name);
            }
        }

        public InfoMenuEntry ToUIMenuEntry()
        {
            // Url is set only when the name contains ".aspx" in any case, so "Alerts" gives a null
            // Url and "Users.aspx" keeps its name as the Url.
            string text = StringFormatter.ResolveName(this.Definition.Text);
            string icon = this.Definition.Icon;

            InfoMenuEntry infoEntry = new InfoMenuEntry()
            {
                ID = this.Definition.ID.ToString(),
                Header = null, //Table name etc. may be filled later
                Icon = icon,
                Name = this.Definition.Name,
                PageDescription = PageDescription,
                TilesYOffset = TilesYOffset,
                State = null, //may be filled later. counter may have the same text -> additional state info text is required
                Text = text,
                Url = this.Definition.Name.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) != -1 ? this.Definition.Name : null,
                CanGetState = CanGetState,
                Entry = this //may be for UIContext required.
            };

            //Note references to all user items that reference to this entry.
            foreach (MenuUserItem userItem in this.UserItems)
            {
                // Items gets one ID per user item that shares this definition, so it is empty when
                // UserItems is empty.
                infoEntry.Items.Add(userItem.ID.ToString());
            }

            return infoEntry;
        }

        //Array of user item definitions that can get state info
        public static string[] GetPageUrls(string strIdentifier)
        {
            List<string> listUrls = new List<string>();

            // Every case that only breaks returns an empty array; an identifier not listed here,
            // such as "Users.aspx", becomes a single lower-case url "users.aspx".
            switch (strIdentifier)
            {
                //special case with 2 urls
                case "MyNotificationFeeds":
                    // These two identifiers map to fixed urls with parameters because their pages
                    // are reached by query string rather than by page name.
                    listUrls.Add("subscriptionusers.aspx?myprofile=1&selectedtab=2"); //NotificationFeeds
                    listUrls.Add("users.aspx?action=edit&myprofile=1&selectedtab=4"); //MobileNotification

                    break;
                case "MyProfile":
                    listUrls.Add("subscriptionusers.aspx?myprofile=1");
                    listUrls.Add("users.aspx?action=edit&myprofile=1");

                    break;
                case "Main": break;
                case "Home": break;
                case "AlertsOnOff": break;
                case "Alerts": break;
                case "Callouts": break;
                case "Accounts": break;
                case "OnCall": break;
                case "Actions": break;
                case "System": break;
                case "NotificationChannels": break;
                case "EventSources": break;
                case "SetupGeneral": break;
                case "OnlineKB": break;
                case "Signl4Portal": break;
                case "Signl4OnlineKB": break;
                case "About": break;
                case "Personal": break;
                case "Logout": break;
                default:
                    //Note the page name (page identifier)
                    //all page identifiers can used to get state info. url = identifier
                    listUrls.Add(strIdentifier.ToLower());
                    break;
            }

            return listUrls.ToArray();
        }

        public static string GetPageDescription(string strIdentifier)
        {
            if (strIdentifier == "CloudTeams")
            {
                return Resources.Modules.PAGE_CLOUD_TEAMS_DESCRIPTION_LONG;
            }

            return null;
        }

        public static int GetTilesYOffset(string strIdentifier)
        {
            switch (strIdentifier)
            {
                case "CloudTeams":
                    // Only "CloudTeams" has an offset; every other identifier gives 0.
                    return 281;
            };

            return 0;
        }

        public static bool GetCanGetState(string strIdentifier)
        {
            // Matching is exact and case-sensitive, so "users.aspx" returns false while
            // "Users.aspx" returns true.
            switch (strIdentifier)
            {
                case "Insights.aspx":
                case "PolicyAlerts.aspx":
                case "JournalEvents.aspx":
                case "JournalMessages.aspx":
                case "Callouts.aspx":
                case "JournalCallouts.aspx":
                case "CalloutsRaise.aspx":
                case "Users.aspx":
                case "ServiceTeams.aspx":
                case "SubscriptionFeeds.aspx":
                case "SubscriptionUsers.aspx":
                case "ConfigAD.aspx":
                case "OnCallPlans.aspx":
                case "OnCallOverview.aspx":
                case "Schedules.aspx":
                case "RemoteActions.aspx":
                case "JournalRemoteActions.aspx":
                case "JournalSystem.aspx":
                case "License.aspx":

                // These entries are not page names but identifiers that GetPageUrls maps to fixed
                // urls.
                case "MyProfile":
                case "MyNotificationFeeds":
                case "AlertsOnOff":
                case "AppsInfo.aspx":
                case "AlertCenter.aspx":

                    return true;
            }

            return false;
        }

        public MenuUserItemDefinition()
        {

        }
    }
}
