using System;
using System.Collections.Generic;
using System.Linq;

using Evtaria.Web.UI;
using Evtaria.Web.UI.Modules;

using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI.Menu
{
	/// <summary>A MenuInfo knows the menu sections, entries and items, all</summary>
	public class MenuInfo
	{
		/// <summary>PROPERTY: A List&lt;MenuItemDefinition&gt; providing all information to display the complete hierachie with all items!</summary>
		/// <value>A List&lt;MenuItemDefinition&gt;</value>
		public List<Evtaria.DataAccess.EA.Database.MenuItemDefinition> Definitions {
			get; internal set; }

		/// <summary>PROPERTY: A Dictionary&lt;int, MenuUserItemDefinition&gt; containing all definitions by their ID!</summary>
		/// <value>A Dictionary&lt;int, MenuUserItemDefinition&gt;</value>
		public Dictionary<int, Evtaria.Web.UI.Menu.MenuUserItemDefinition> DefinitionsById {
			get; internal set; }

		/// <summary>Gets or sets the DefinitionsByName.</summary>
		/// <value>The DefinitionsByName.</value>
		public Dictionary<string, MenuUserItemDefinition> DefinitionsByName {
			get; internal set; }

		/// <summary>PROPERTY: A List&lt;MenuItem&gt; providing all menu items!</summary>
		/// <value>A List&lt;MenuItem&gt;</value>
		public List<Evtaria.DataAccess.EA.Database.MenuItem> Items {
			get; internal set; }

		/// <summary>PROPERTY: A Dictionary&lt;int, MenuUserItem&gt; providing all menu items by their ID!</summary>
		/// <value>A Dictionary&lt;int, MenuUserItem&gt;</value>
		public Dictionary<int, Evtaria.Web.UI.Menu.MenuUserItem> ItemsById {
			get; internal set; }

		/// <summary>PROPERTY: A List&lt;MenuSection&gt; containing all menu sections!</summary>
		/// <value>A List&lt;MenuSection&gt;</value>
		public List<Evtaria.DataAccess.EA.Database.MenuSection> Sections {
			get; internal set; }

		/// <summary>PROPERTY: A Dictionary&lt;string, MenuPage&gt; containing all pages!</summary>
		/// <value>A Dictionary&lt;string, MenuPage&gt;</value>
		public Dictionary<string, Evtaria.Web.UI.Menu.MenuPage> Pages {
			get; internal set; }

		/// <summary>METHOD: Init the MenuInfo class</summary>
		/// <param name="menuItemDefinitions">[in] the menu entries as returned by MenuDataAccess.GetMenuItemDefinition()</param>
		/// <param name="menuItems">[in] the menu items as returned by MenuDataAccess.GetMenuItem()</param>
		/// <param name="menuSections">[in] the menu sections</param>
		/// <returns>void</returns>
		public void Init(List<Evtaria.DataAccess.EA.Database.MenuItemDefinition> menuItemDefinitions, List<Evtaria.DataAccess.EA.Database.MenuItem> menuItems, List<Evtaria.DataAccess.EA.Database.MenuSection> menuSections) {
			// get all entries from database!
			InitDefinitions(menuItemDefinitions);
			// get all items from DB!
			InitItems(menuItems);
			// get all sections from DB!
			InitSections(menuSections);
			// init our static page dictionary!
			InitPages();
			// ...and init all sub pages!
			InitSubPages();
		}

		/// <summary>METHOD: Initialize all entries from DB and solve all dependencies!</summary>
		/// <param name="menuItemDefinitions">[in] list with all entries from database</param>
		/// <returns>void</returns>
		private void InitDefinitions(List<Evtaria.DataAccess.EA.Database.MenuItemDefinition> menuItemDefinitions) {
			this.Definitions = new List<Evtaria.DataAccess.EA.Database.MenuItemDefinition>();
			this.DefinitionsById = new Dictionary< int, MenuUserItemDefinition >();
			this.DefinitionsByName = new Dictionary< string, MenuUserItemDefinition >();
			if( menuItemDefinitions is null ) {
				return;
			}
			foreach(Evtaria.DataAccess.EA.Database.MenuItemDefinition d in menuItemDefinitions) {
				MenuUserItemDefinition definition = new MenuUserItemDefinition { Definition = d };
				if( definition.DependentComponents.Length > 0 ) {
					definition.LicensedAndLoaded = false;
					foreach(string strDependentComponent in definition.DependentComponents) {
						// OR across the components: a definition counts as licensed and loaded
						// when at least one dependent component is. With no dependent components
						// the flag keeps whatever MenuUserItemDefinition sets by default.
						definition.LicensedAndLoaded = definition.LicensedAndLoaded || ComponentManagerProxy.Instance.IsComponentLicensedAndLoaded(strDependentComponent);
					}
				}
				// Duplicate IDs or duplicate names throw ArgumentException here, so each
				// definition must be unique by both ID and Name.
				DefinitionsById.Add(d.ID, definition );
				DefinitionsByName.Add(d.Name, definition );
				Definitions.Add(d);
			}
		}

		/// <summary>METHOD: Initialize all items from DB and solve all dependencies!</summary>
		/// <param name="menuItems">[in] list with all items from database</param>
		/// <returns>void</returns>
		private void InitItems(List<Evtaria.DataAccess.EA.Database.MenuItem> menuItems) {
			this.Items = new List<Evtaria.DataAccess.EA.Database.MenuItem>();
			this.ItemsById = new Dictionary<int, MenuUserItem>();
			if (menuItems == null) {
				return;
			}
			// Parents sort ahead of children only when parent IDs are lower than child IDs: roots
			// (no ParentID) sort as 0, then items group by parent ID, then by MenuOrder. An item
			// whose parent has not been added yet is skipped by the check below, so it and its
			// whole subtree are dropped.
			menuItems = menuItems.OrderBy(m => m.ParentID.HasValue ? m.ParentID.Value : 0).ThenBy(m => m.MenuOrder).ToList();
			foreach (Evtaria.DataAccess.EA.Database.MenuItem i in menuItems) {
				if( i is null ) {
					continue;
				}
				// A child is kept only if its parent was already accepted. Orphans, and items
				// whose parent was rejected for an unknown definition, are silently skipped.
				if (i.ParentID != null && !ItemsById.ContainsKey(i.ParentID.Value)) {
					continue;
				}
				// Items pointing to an unknown definition are dropped, and because of the parent
				// check above, so are all their descendants.
				if (DefinitionsById.ContainsKey(i.MenuDefinitionID)) {
					MenuUserItem parentUserItem = null;
					if (i.ParentID != null) {
						parentUserItem = ItemsById[i.ParentID.Value];
					}
					MenuUserItem newUserItem = new MenuUserItem {
						UserItem = i,
						ParentUserItem = parentUserItem,
						Level = (parentUserItem == null) ? 0 : parentUserItem.Level + 1,
						Entry = DefinitionsById[i.MenuDefinitionID]
					};
					// Links both ways: the definition knows every item using it, and the parent
					// knows its children. MenuPage.Items depends on Entry.UserItems being filled
					// here.
					newUserItem.Entry.UserItems.Add(newUserItem);
					if (parentUserItem != null) {
						parentUserItem.ChildItems.Add(newUserItem);
					}
					ItemsById.Add(i.ID, newUserItem);
					Items.Add(i);
				}
			}
		}

		/// <summary>METHOD: Initialize all menu sections from DB and solve all dependencies!</summary>
		/// <param name="menuSections">[in] list with all menu sections from database</param>
		/// <returns>void</returns>
		private void InitSections(List<Evtaria.DataAccess.EA.Database.MenuSection> menuSections) {
			this.Sections = new List<Evtaria.DataAccess.EA.Database.MenuSection>();
			// Throws when menuSections is null, unlike the other Init methods, which return empty
			// collections.
			Sections.AddRange(menuSections);
		}

		/// <summary>Initializes pages.</summary>
		private void InitPages() {
			Pages = new Dictionary<string, MenuPage>();
			foreach (MenuUserItemDefinition entry in DefinitionsByName.Values) {
				foreach (string url in entry.PageUrls) {
					// The first definition listing a URL creates the page, and later definitions with
					// the same URL are added to its entries. Keys are used exactly as stored,
					// while DefineSubPage lowercases its keys.
					if (Pages.ContainsKey(url)) {
						Pages[url].Entries.Add(entry);
						continue;
					}
					string strPage = UrlManager.GetPageFromUrl( url );
					Dictionary<string, string> query = UrlManager.GetPageQueryParameters(url);
					MenuPage page = new MenuPage { Url = url, Page = strPage, QueryParameters = query };
					page.Entries.Add(entry);
					Pages.Add(url, page);
				}
			}
		}

		/// <summary>Initializes the sub pages.</summary>
		private void InitSubPages() {
			// Sub pages run after InitPages, so a URL that is already a real menu page keeps its
			// own mapping and is not turned into a sub page.
			DefineSubPage("CalloutDetails.aspx", "JournalCallouts.aspx" );
			DefineSubPage("CalloutsEdit.aspx", "Callouts.aspx" );
			DefineSubPage("JournalSystemDetails.aspx", "JournalSystem.aspx" );
			// A sub page may have several parents. The first listed parent becomes
			// MenuPage.DefaultEntry.
			DefineSubPage("OnCallPlanning.aspx", "OnCallPlans.aspx", "ServiceTeams.aspx" );
			DefineSubPage("PolicyAlertsEdit.aspx", "PolicyAlerts.aspx" );
			DefineSubPage("SubscriptionFeedDetails.aspx", "SubscriptionFeeds.aspx" );
			DefineSubPage("ConfigDetails.aspx?ConfigType=1", "Config.aspx?ConfigType=1"); // receiver
			DefineSubPage("ConfigRouting.aspx", "Config.aspx?ConfigType=1"); // receiver
			DefineSubPage("ConfigDetails.aspx?ConfigType=2", "Config.aspx?ConfigType=2"); // sender
		}

		/// <summary>Defines the sub page.</summary>
		/// <param name="strPageUrlSecurityConstant">The string page URL security constant.</param>
		/// <param name="parentPageSecurityConstants">The parent page security constants.</param>
		private void DefineSubPage(string strPageUrlSecurityConstant, params string[] parentPageSecurityConstants) {
			// Only the sub page URL is lowercased. Parent names are looked up in DefinitionsByName
			// with their exact case.
			string strUrlLower = strPageUrlSecurityConstant.ToLower();
			if (Pages.ContainsKey(strUrlLower) || Pages.ContainsKey(strPageUrlSecurityConstant)) {
				return;
			}

			var page = UrlManager.GetPageFromUrl(strUrlLower);
			var query = UrlManager.GetPageQueryParameters(strUrlLower);

			MenuPage menuPage = new MenuPage { Url = strUrlLower, Page = page, QueryParameters = query };

			if (parentPageSecurityConstants == null) {
				return;
			}
			int iParentPages = parentPageSecurityConstants.Length;
			if (iParentPages == 0) {
				return;
			}
			foreach (string parentPageSecurityConstant in parentPageSecurityConstants) {
				if (!DefinitionsByName.ContainsKey(parentPageSecurityConstant)) {
					// If any parent name is unknown, the whole sub page is discarded, even when
					// other parents exist, so the page never maps to a partial set of entries.
					return;
				}
				MenuUserItemDefinition parentEntry = DefinitionsByName[parentPageSecurityConstant];
				menuPage.Entries.Add(parentEntry);
			}
			// Added only after every parent resolved, so Entries and ParentPageSecurityConstants
			// always line up one to one.
			menuPage.ParentPageSecurityConstants.AddRange(parentPageSecurityConstants);
			Pages.Add(strUrlLower, menuPage);
		}

		/// <summary>METHOD: Generate a HTML/AJAX menu</summary>
		/// <returns>MenuUserRole</returns>
		public MenuUserRole GenerateMenu() {
			MenuItemDefinition mainEntry = Definitions.FirstOrDefault( e => e.Name == "Main" );
			MenuItemDefinition helpEntry = Definitions.FirstOrDefault( e => e.Name == "Help" );
			MenuItemDefinition personalEntry = Definitions.FirstOrDefault( e => e.Name == "Personal" );
			MenuUserRole userRoleInfo = new MenuUserRole();
			// Only sections that at least one item references are shown. A section with no items
			// is left out.
			List<int> listSectionIds = Items.Where(u => u.MenuSectionID.HasValue).Select(u => u.MenuSectionID.Value).Distinct().ToList();
			List<MenuSection> listSections = Sections.Where(s => listSectionIds.Contains(s.ID)).ToList();
			userRoleInfo.MenuSections.AddRange(listSections);

			List<int> listDefinitionIds = Items.Select(u => u.MenuDefinitionID).ToList();
			IEnumerable< MenuItemDefinition > listEntriesForRole = Definitions.Where( e => listDefinitionIds.Contains(e.ID));
			foreach(MenuItemDefinition e in listEntriesForRole ) {
				// Entries is keyed by definition ID. Every item's definition is present here,
				// because InitItems kept only items with known definitions; the lookup below
				// depends on that.
				userRoleInfo.Entries.Add(e.ID, e);
			}

			foreach (MenuItemDefinition menuEntry in userRoleInfo.Entries.Values) {
				List<MenuItem> userItemsForEntry = Items.Where(m => m.MenuDefinitionID == menuEntry.ID).ToList();
				userRoleInfo.UserItemsForEntries.Add(menuEntry, userItemsForEntry );
			}

			foreach (MenuItem menuItem in Items ) {
				// Throws KeyNotFoundException if Items holds an item whose definition is not in
				// Definitions. InitItems prevents this.
				MenuItemDefinition menuEntry = userRoleInfo.Entries[menuItem.MenuDefinitionID];
				if(!userRoleInfo.UsedDefinitions.ContainsKey( menuEntry.Name ))
					userRoleInfo.UsedDefinitions.Add(menuEntry.Name, menuEntry );
				userRoleInfo.EntriesForUserItems.Add(menuItem, menuEntry);
			}

			// Only the Main area is built. If no "Main" definition exists, mainEntry is null and
			// CreateMenuDataSection throws on rootEntry.ID.
			userRoleInfo.Sections.Add(MenuAreas.Main, CreateMenuDataSection(userRoleInfo, MenuAreas.Main, mainEntry, Items));
			// A level-1 group with no children, whose name does not contain ".aspx", is an empty
			// group and is removed. "Home" is exempt below. Only items under the Main root are in
			// UserItems at this point.
			List<MenuUserItem> listInvalidUserItems = (
				from i in userRoleInfo.UserItems.Values
				where i.Level == 1 && i.ChildItems.Count == 0 && i.Definition.Name.IndexOf(".aspx", StringComparison.InvariantCultureIgnoreCase) == -1
				select i
			).ToList();
			foreach (MenuUserItem item in listInvalidUserItems) {
				if (item.Definition.Name == "Home") {
					continue;
				}
				userRoleInfo.Entries.Remove( item.Definition.ID );
				userRoleInfo.EntriesForUserItems.Remove( item.UserItem );
				userRoleInfo.UsedDefinitions.Remove( item.Definition.Name );
				userRoleInfo.UserItems.Remove( item.ID );
				userRoleInfo.UserItemsById.Remove( item.UserItem.ID );
				// Removes the whole definition from the per-entry map, even if other items still
				// use the same definition.
				userRoleInfo.UserItemsForEntries.Remove( item.Definition );
				foreach(var ui in userRoleInfo.UserItems.Values ) {
					// Detaches the removed item from every parent's children. Its own descendants
					// are not walked, because it has none.
					ui.ChildItems.RemoveAll( i=>i.ID == item.ID);
				}
			}

			return userRoleInfo;
		}

		/// <summary>METHOD: Create a section for the menu!</summary>
		/// <param name="userMenuData">[in/out] a MenuUserRole to store the menu</param>
		/// <param name="menuSection">[in] the menu section to generate the menu code for</param>
		/// <param name="rootEntry">[in] the root entry for the menu section</param>
		/// <param name="listUserItemsForRole">[in] all menu entries for the user role</param>
		/// <returns>MenuArea containing everything you need to generate the HTML/AJAX menu code for the section</returns>
		private MenuArea CreateMenuDataSection(MenuUserRole userMenuData, MenuAreas menuSection, MenuItemDefinition rootEntry, List<MenuItem> listUserItemsForRole) {
			MenuArea menuSectionInfo = new MenuArea(menuSection);
			// Uses the first item bound to the root definition. Without one the area stays empty.
			MenuItem userItemDataRoot = listUserItemsForRole.FirstOrDefault(u => u.MenuDefinitionID == rootEntry.ID);
			if (userItemDataRoot != null) {
				this.AddMenuDataItemsForSection(userMenuData, menuSectionInfo, userItemDataRoot, null, userMenuData.Entries, listUserItemsForRole, 0);
				foreach (MenuItemDefinition menuEntry in menuSectionInfo.Entries.Values) {
					// Every entry in the area comes from userMenuData.Entries, so
					// UserItemsForEntries always has a matching key.
					menuSectionInfo.UserItemsForEntries.Add(menuEntry, userMenuData.UserItemsForEntries[menuEntry]);
				}
			}
			return menuSectionInfo;
		}

		/// <summary>METHOD: Recursively add user items for a menu section!</summary>
		/// <param name="userRoleInfo">[in/out] a MenuUserRole to store the menu</param>
		/// <param name="menuSection">[in/out] the menu section to generate the menu code for</param>
		/// <param name="userItemData">[in] the menu item to generate the HTML/AJAX code for</param>
		/// <param name="parentUserItem">[in] the parent menu item to generate sub entries</param>
		/// <param name="dictEntries">[in] Dictionary with entries to generate the code for the menu item</param>
		/// <param name="listItems">[in] list with all menu items from database</param>
		/// <param name="nLevel">[in] this is the menu item level in the menu hierarchie i.e. root has level 0</param>
		/// <returns>MenuUserItem</returns>
		private MenuUserItem AddMenuDataItemsForSection(MenuUserRole userRoleInfo, MenuArea menuSection, MenuItem userItemData, MenuUserItem parentUserItem, Dictionary<int, MenuItemDefinition> dictEntries, List<MenuItem> listItems, int nLevel) {
			MenuItemDefinition menuEntry = dictEntries[userItemData.MenuDefinitionID];
			MenuUserItem menuItemInfo = new MenuUserItem {
				Level = nLevel,
				UserItem = userItemData,
				Definition = menuEntry,
				Area = menuSection.Section,
				ParentUserItem = parentUserItem,
				Entry = DefinitionsById[userItemData.MenuDefinitionID]
			};
			menuSection.UserItems.Add(userItemData.ID, menuItemInfo);
			// UserItems.Add throws if the same item is reached twice. The tree built from ParentID
			// cannot reach an item twice unless ParentID links form a cycle, and a cycle would
			// also recurse forever.
			userRoleInfo.UserItems.Add(userItemData.ID, menuItemInfo);
			// Each node is a fresh MenuUserItem with Area and Definition set, while UserItemsById
			// holds the instance built in InitItems, which has neither. The two maps hold
			// different objects for the same ID.
			var userItem = ItemsById[userItemData.ID];
			userRoleInfo.UserItemsById.Add(userItemData.ID, userItem);
			if (!menuSection.Entries.ContainsKey(menuEntry.ID)) {
				menuSection.Entries.Add(menuEntry.ID, menuEntry);
			}
			menuSection.EntriesForUserItems.Add(userItemData, menuEntry);
			// Children are taken in listItems order. GenerateMenu passes Items, which InitItems
			// sorted by MenuOrder within each parent.
			IEnumerable<MenuItem> listUserItemDataChildren = listItems.Where( u=> u.ParentID.HasValue && u.ParentID.Value == userItemData.ID);
			foreach (MenuItem userItemDataChild in listUserItemDataChildren.ToList()) {
				// nLevel is recomputed from the root passed in, so a root at level 0 gives its
				// children level 1, matching InitItems.
				MenuUserItem subMenuItem = AddMenuDataItemsForSection(userRoleInfo, menuSection, userItemDataChild, menuItemInfo, dictEntries, listItems, nLevel + 1);
				menuItemInfo.ChildItems.Add(subMenuItem);
			}
			return menuItemInfo;
		}
	}

	/// <summary>
	/// Represents a page in the application; may have more than one MenuUserItem respectively MenuItemDefinition!
	/// </summary>
	public class MenuPage
	{
		/// <summary>Gets or sets the URL.</summary>
		/// <value>The URL.</value>
		public string Url { get; set; }
		/// <summary>Gets or sets the page.</summary>
		/// <value>The page.</value>
		public string Page { get; set; }
		/// <summary>
		/// Gets or sets the query parameters.
		/// </summary>
		/// <value>
		/// The query parameters.
		/// </value>
		public Dictionary<string, string> QueryParameters { get; set; }

		private List<MenuUserItemDefinition> m_listEntries = new List<MenuUserItemDefinition>();

		/// <summary>	Gets the entries.</summary>
		/// <value>	The entries associated with the page.</value>
		public List<MenuUserItemDefinition> Entries
		{
			get { return m_listEntries; }
		}

		/// <summary>Gets the default entry.</summary>
		/// <value>The default entry.</value>
		public MenuUserItemDefinition DefaultEntry
		{
			get
			{
				if (m_listEntries.Count == 0)
				{
					return null;
				}
				// The first entry added wins: for a sub page, the first parent listed in
				// DefineSubPage.
				return m_listEntries[0];
			}
		}

		private List<MenuUserItem> m_listItems = null;
		/// <summary>	Gets the items.</summary>
		/// <value>	The items.</value>
		public List<MenuUserItem> Items
		{
			get
			{
				if (m_listItems == null)
				{
					List<MenuUserItem> listItems = new List<MenuUserItem>();
					foreach (MenuUserItemDefinition entry in m_listEntries)
					{
						listItems.AddRange(entry.UserItems);
					}
					// Built once and cached. Entries or UserItems added after the first read are
					// not reflected.
					m_listItems = listItems.Distinct().ToList();
				}
				return m_listItems;
			}
		}

		/// <summary>
		/// Gets or sets the definition.
		/// </summary>
		/// <value>
		/// The definition.
		/// </value>
		public Evtaria.DataAccess.EA.Database.MenuItemDefinition Definition { get; set; }

		private List<string> m_listParentPageSecurityConstants = new List<string>();
		/// <summary>Gets the parent page security constants.</summary>
		/// <value>The parent page security constants.</value>
		public List<string> ParentPageSecurityConstants
		{
			get { return m_listParentPageSecurityConstants; }
		}

		/// <summary>
		/// Converts to infopage.
		/// </summary>
		/// <returns></returns>
		public InfoPage ToInfoPage()
		{
			InfoPage uiPage = new InfoPage();
			uiPage.Page = Page;
			// Throws if QueryParameters was never set. Pages built in this file always set it from
			// UrlManager.
			foreach(KeyValuePair<string,string> keyvalue in QueryParameters)
			{
				uiPage.Parameters.Add(keyvalue.Key, keyvalue.Value);
			}
			foreach (MenuUserItem item in Items)
			{
				uiPage.UserItems.Add(item.ID.ToString());
			}
			foreach (MenuUserItemDefinition entry in Entries)
			{
				uiPage.Entries.Add(entry.ID.ToString());
			}
			return uiPage;
		}
	}

	/// <summary>A MenuUserItem knows a user item and it´s entry as well as all (possible) sub items!</summary>
	public class MenuUserItem
	{

		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>
		/// The ID.
		/// </value>
		public int ID
		{
			get
			{
				return this.UserItem.ID;
			}
		}

		/// <summary>
		/// Get an enumerated list of all our parent user items.
		/// </summary>
		/// <value>
		/// The parent user items.
		/// </value>
		public List< MenuUserItem > ParentUserItems
		{
			get
			{
				List< MenuUserItem > userItems = new List<MenuUserItem>( );
				MenuUserItem userItem = this.ParentUserItem;
				// Ordered from the direct parent up to the root. It loops forever if
				// ParentUserItem links form a cycle.
				while( userItem != null )
				{
					userItems.Add(userItem);
					userItem = userItem.ParentUserItem;
				}
				return userItems;
			}
		}

		/// <summary>
		/// Gets/Sets the flag whether this page is pinned to the home page or not.
		/// </summary>
		public bool IsPinnedToHome{ get; set; }

		/// <summary>PROPERTY: attribute providing the parent (user) item!</summary>
		/// <value>MenuUserItem</value>
		public MenuUserItem ParentUserItem { get; set; }
		/// <summary>
		/// Gets or sets the user item.
		/// </summary>
		/// <value>
		/// The user item.
		/// </value>
		public Evtaria.DataAccess.EA.Database.MenuItem UserItem { get; set; }

		/// <summary>
		/// Gets or sets the definition.
		/// </summary>
		/// <value>
		/// The definition.
		/// </value>
		public Evtaria.DataAccess.EA.Database.MenuItemDefinition Definition { get; set; }

		/// <summary>Gets or sets the entry.</summary>
		/// <value>The entry.</value>
		public MenuUserItemDefinition Entry { get; set; }
		/// <summary>
		/// Gets or sets the level.
		/// </summary>
		/// <value>
		/// The level.
		/// </value>
		public int Level { get; set; }
		/// <summary>Gets or sets the area.</summary>
		/// <value>The area.</value>
		public MenuAreas Area { get; set; }

		private List<MenuUserItem> m_listChildItems = new List<MenuUserItem>();
		/// <summary>	Gets the children items.</summary>
		/// <value>	The children items.</value>
		public List<MenuUserItem> ChildItems
		{
			get { return m_listChildItems; }
		}

		/// <summary>Initializes a new instance of the MenuUserItem class.</summary>
		public MenuUserItem()
		{
		}

		/// <summary>Initializes a new instance of the MenuUserItem class (with parameters)!</summary>
		/// <param name="menuItem">[in] user item data to initialize the menu item info!</param>
		/// <param name="iLevel">[in] menu entry level to start with!</param>
		public MenuUserItem(Evtaria.DataAccess.EA.Database.MenuItem menuItem, int iLevel)
		{
			this.UserItem = menuItem;
			this.Level = iLevel;
		}

		/// <summary>
		/// METHOD: Convert to a user interface object (InfoMenuUserItem).
		/// </summary>
		public InfoMenuUserItem ToUIMenuUserItem()
		{
			var item = new InfoMenuUserItem();
			item.EntryId = UserItem.MenuDefinitionID.ToString();
			item.ItemId = UserItem.ID.ToString();
			item.Level = Level;
			// A root item gets an empty ParentItemId, while a missing section gives SectionId
			// null.
			item.ParentItemId = UserItem.ParentID.HasValue ? UserItem.ParentID.Value.ToString() : "";
			item.Text = global::StringFormatter.ResolveName(this.UserItem.Text);
			item.SectionId = UserItem.MenuSectionID.HasValue ? UserItem.MenuSectionID.Value.ToString() : null;
			item.Order = UserItem.MenuOrder;
			item.IsPinnedToHome = IsPinnedToHome;
			return item;
		}

	}
}
