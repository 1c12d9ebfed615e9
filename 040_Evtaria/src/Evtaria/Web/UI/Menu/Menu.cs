using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Xsl;
using System.Web.Caching;
using Evtaria.DataAccess.EA.Database;

//Namings
//Hierarchical structure, conform to layout
// - Root (header, footer etc.)
// - Main (menu bar at the left side)
// - Personal (menu bar at the right side)
// - Home (element 'Home' at the left side top)
// - Section/Area (area name portal, mobile app, workflow, notification, â€¦)
// - > Entry (one or more user task, shortcut, link, service, button, window etc.)
// - Item (elements that can be shown for end user, root defines url for link, item url = page + parameters)

//A single Menu.xml (InfoMenu.xml) contains entries of all roles.
//Menu Definition Xml Files contain entries of a single role. The XSLT file groups the single definitions.

namespace Evtaria.Web.UI.Menu
{
    [Serializable]
    public class InfoMenu
    {
        public Dictionary<string, InfoMenuEntry> Entries { get { return this.m_dictEntries; } }
        /// <summary>
        /// Built anew on every read, inverting Entries to name -&gt; key; two entries with the same
        /// Name make Add throw.
        /// </summary>
        public Dictionary<string, string> EntriesByName
        {
            get
            {
                Dictionary<string, string> data = new Dictionary<string, string>();

                foreach (KeyValuePair<string, InfoMenuEntry> entry in m_dictEntries)
                {
                    data.Add(entry.Value.Name, entry.Key);
                }

                return data;
            }
        }
        public Dictionary<string, InfoMenuSection> Sections { get { return this.m_dictSections; } }
        private Dictionary<string, InfoMenuEntry> m_dictEntries = new Dictionary<string, InfoMenuEntry>();
        private Dictionary<string, InfoMenuSection> m_dictSections = new Dictionary<string, InfoMenuSection>();

        public List<InfoPage> Pages { get { return this.m_listPages; } }
        private List<InfoPage> m_listPages = new List<InfoPage>();
        public InfoMenuArea Main { get; set; }
        public InfoMenuArea Help { get; set; }

        //Item Id of user item that reference to home menu entry
        public int HomeID { get; set; }

        //Item Id of user item that reference to personal menu entry
        public int PersonalID { get; set; }

        //Item Id of user item that reference to menu entry "MyProfile"
        public int MyProfileID { get; set; }

        //just for convenience UI
        public int MainID { get; set; }
        public string FooterTimezoneText { get { return Resources.StringTable.PAGE_FOOTER_TIMEZONE; } }

        /// <summary>
        /// ScriptIgnore keeps this out of the JSON sent to page scripts; the page reaches it
        /// through HomeID instead.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        internal InfoMenuUserItem Home { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        internal Dictionary<string, InfoMenuUserItem> Items { get { return this.m_dictItems; } }
        Dictionary<string, InfoMenuUserItem> m_dictItems = new Dictionary<string, InfoMenuUserItem>();

        public string PageParameter { get; set; }
        public string DefaultItemIdForPageParameter { get; set; }
        List<string> m_listPageParameterParentPageItemIds = new List<string>();
        public List<string> PageParameterParentPageItemIds { get { return this.m_listPageParameterParentPageItemIds; } }

        public InfoPage Page { get; set; }
    }

    [Serializable]
    public class InfoMenuArea
    {
        public Dictionary<string, InfoMenuUserItem> UserItems { get { return this.m_dictUserItems; } }
        Dictionary<string, InfoMenuUserItem> m_dictUserItems = new Dictionary<string, InfoMenuUserItem>();

        /// <summary>
        /// Exposes the root's ids for serialization since Root itself is ignored; both are null
        /// when no root is set.
        /// </summary>
        public string RootItemId
        {
            get
            {
                if (this.Root != null) return this.Root.ItemId;

                return null;
            }
        }
        public string RootEntryId
        {
            get
            {
                if (this.Root != null) return this.Root.EntryId;

                return null;
            }
        }

        [System.Web.Script.Serialization.ScriptIgnore]
        internal InfoMenuUserItem Root { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        internal bool IsSelected { get; set; }

    }

    [Serializable]
    public class InfoMenuUpdate
    {
        public string ParentItemId { get; set; }
        public List<string> ChildItemIds { get; set; }
        public List<InfoMenuUserItem> ChildItems { get; set; }
    }

    [Serializable]
    public class InfoPage
    {
        public string Page { get; set; }

        Dictionary<string, string> m_dictParameters = new Dictionary<string, string>();
        public Dictionary<string, string> Parameters { get { return this.m_dictParameters; } }

        List<string> m_listUserItems = new List<string>();
        public List<string> UserItems { get { return this.m_listUserItems; } }

        List<string> m_listEntries = new List<string>();
        public List<string> Entries { get { return this.m_listEntries; } }

    }


    [Serializable]
    public class InfoMenuSection
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Path: MenuAreaDisplayName/MenuEntryDisplayName/[MenuEntryChildren].
    /// Eg. Home: Main > Home
    /// Eg. first level: Main > Workflow (Menu > First Level) 
    /// Eg. second level: Main > Workflow > My Tasks > Escalation_SL3 (Menu > First Level > Second Level)
    /// </summary>
    [Serializable]
    public class InfoMenuUserItem
    {
        public int Level { get; set; }

        public string ParentItemId { get; set; }

        public string ItemId { get; set; }

        public string EntryId { get; set; }

        public string Text { get; set; }

        public string SectionId { get; set; }
        public DateTime? LastRefreshed { get; set; }

        //For sorting
        public int Order { get; set; }

        //information returned to user interface
        List<string> m_listItems = new List<string>();
        public List<string> Items { get { return m_listItems; } }
        public bool IsPinnedToHome { get; set; }
    }

    [Serializable]
    public class InfoMenuEntry
    {
        public string Name { get; set; }
        public string Header { get; set; }
        public string Icon { get; set; }
        public string CustomIcon { get; set; }
        public bool UseCustomIcon { get; set; }
        public string Text { get; set; }
        public string MenuText { get; set; }
        public Evtaria.Web.UI.Dashboard.DashboardTileInfo State { get; set; }        //{State:{text:"2 xx", action:"myalerts", entries:3}}
        public string Url { get; set; }
        public string Page
        {
            get
            {
                //After login Site.master.cs is based on a deep cloned web site map that includes the selected menu structure.
                //Root node equals InfoMenu selected menu area. Child nodes include selected menu items.

                if (string.IsNullOrEmpty(this.Url)) return null;

                // Only urls containing ".aspx" yield a page, returned lower-case so it matches
                // lower-case page keys; any other url gives null.
                if (this.Url.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return UrlManager.GetPageFromUrl(this.Url).ToLower();
                }

                return null;
            }
        }

        public Dictionary<string, string> Params
        {
            get
            {
                // Returns an empty dictionary rather than null for a missing Url, so callers can
                // enumerate without a check.
                if (string.IsNullOrEmpty(this.Url)) return new Dictionary<string, string>();

                return UrlManager.GetPageQueryParameters(this.Url);
            }
        }

        public string PageDescription { get; set; }
        public int TilesYOffset { get; set; }
        public string Action { get; set; }
        public string ID { get; set; }

        public bool CanGetState { get; set; }

        /// <summary>
        /// Delegates are excluded from serialization; the scripts only see the State value filled
        /// from it.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        internal GetStateDelegate GetState { get; set; }
        internal delegate Evtaria.Web.UI.Dashboard.DashboardTileInfo GetStateDelegate();

        //Element Ids that relate to this data object
        List<string> m_listItems = new List<string>();
        public List<string> Items { get { return m_listItems; } }

        [System.Web.Script.Serialization.ScriptIgnore]
        internal bool IsVisible { get { return m_bIsVisible; } set { m_bIsVisible = value; } }
        /// <summary>
        /// Entries are visible by default until hidden.
        /// </summary>
        bool m_bIsVisible = true;

        [System.Web.Script.Serialization.ScriptIgnore]
        internal MenuUserItemDefinition Entry { get; set; }
    }

    [Serializable]
    public class InfoShortcutItem
    {
        public string ParentId { get; set; }
        public string ItemId { get; set; }
        public string EntryId { get; set; }
        public string Url { get; set; }
        public string JSAction { get; set; }
        public Evtaria.Web.UI.Dashboard.DashboardTileInfo State { get; set; }        //{State:{text:"2 xx", action:"myalerts", entries:3}}
        public string Text { get; set; }
        public bool UseCustomIcon { get; set; }
        public string Icon { get; set; }
    }
}
