using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Database;
using Evtaria.Web.UI.Controls.ItemSelectionControl;

namespace Evtaria.Web.UI.BasePages
{
    /// <summary>
    /// Base of the controls that select accounts out of the account categories.
    /// </summary>
    public class AccountSelector : CompositeControl
    {
        /// <summary>
        /// Whether more than one account may be selected 
        /// </summary>
        public enum SelectionModes
        {
            MultipleSelection,
            OnlyOneSelectionAllowed
        }

        /// <summary>
        /// Receives the selected accounts when the user saves; true when they were taken 
        /// </summary>
        public delegate bool ReceiveSelectionsHandler(SelectionObject[] arraySelectedObjects);

        public event ReceiveSelectionsHandler ReceiveSelections;

        private const string SESSION_KEY_SELECTED_OBJECTS = "AccountSelector.SelectedObjects.";

        private readonly string m_strControlName;
        private readonly bool m_bRefreshSourceWindowOnExit;
        private readonly bool m_bResetSourceWindowFormOnExit;

        private DropDownList m_ddlCategories;
        private ListBox m_lbAvailable;
        private ListBox m_lbSelected;

        protected DatabaseHelper Database { get; private set; }

        public AccountTypeUsers AccountTypeUsers { get; private set; }
        public AccountTypeSchedules AccountTypeSchedules { get; private set; }
        public AccountType AccountTypeGroups { get; private set; }
        public AccountType AccountTypeEscalation { get; private set; }
        public AccountType AccountTypeTeam { get; private set; }

        /// <summary>
        /// The types whose categories are offered; the built-in ones come first 
        /// </summary>
        public List<AccountType> AccountTypes { get; private set; }

        /// <summary>
        /// The category whose accounts are offered for selection 
        /// </summary>
        public virtual AccountCategory SelectedCategory { get; set; }

        /// <summary>
        /// The accounts selected so far; kept in the session under the control's name, so they
        /// live across the postbacks of the selection until ClearSession 
        /// </summary>
        public List<SelectionObject> SelectedObjects
        {
            get
            {
                List<SelectionObject> list = HttpContext.Current == null ? null : HttpContext.Current.Session[SESSION_KEY_SELECTED_OBJECTS + m_strControlName] as List<SelectionObject>;
                if (list == null)
                {
                    list = new List<SelectionObject>();
                    if (HttpContext.Current != null)
                        HttpContext.Current.Session[SESSION_KEY_SELECTED_OBJECTS + m_strControlName] = list;
                }
                return list;
            }
        }

        public SelectionModes SelectionMode { get; set; }
        public bool CloseWindowOnExit { get; set; }
        public bool IsTypeSelectable { get; set; }
        public bool EnableSelectedItemsSorting { get; set; }
        public string SelectableItemsPanelName { get; set; }
        public string SelectedItemsPanelName { get; set; }
        public string ItemsTypePanelName { get; set; }
        public string LabelSaveAndClose { get; set; }

        public AccountSelector(DatabaseHelper db, string strControlName, bool bRefreshSourceWindowOnExit, bool bResetSourceWindowFormOnExit)
        {
            Database = db;
            m_strControlName = strControlName;
            m_bRefreshSourceWindowOnExit = bRefreshSourceWindowOnExit;
            m_bResetSourceWindowFormOnExit = bResetSourceWindowFormOnExit;

            AccountTypeUsers = new AccountTypeUsers(CreateCategoryAll(AccountType.AccountTypes.User));
            AccountTypeSchedules = new AccountTypeSchedules(CreateCategoryAll(AccountType.AccountTypes.Schedule));
            AccountTypeGroups = new AccountType(CreateCategoryAll(AccountType.AccountTypes.Group));
            AccountTypeEscalation = new AccountType(CreateCategoryAll(AccountType.AccountTypes.Escalation));
            AccountTypeTeam = new AccountType(CreateCategoryAll(AccountType.AccountTypes.Team));
            AccountTypes = new List<AccountType>() { AccountTypeUsers, AccountTypeSchedules, AccountTypeGroups, AccountTypeEscalation, AccountTypeTeam };
        }

        /// <summary>
        /// Forgets the accounts selected so far 
        /// </summary>
        public void ClearSession()
        {
            if (HttpContext.Current != null)
                HttpContext.Current.Session.Remove(SESSION_KEY_SELECTED_OBJECTS + m_strControlName);
        }

        /// <summary>
        /// The "all" category of a type offers the accounts of every other category of the type. 
        /// </summary>
        private AccountCategory CreateCategoryAll(AccountType.AccountTypes accountType)
        {
            return new AccountCategory(LoadAccountsOfAllCategories, accountType, accountType.ToString());
        }

        private List<SelectionObject> LoadAccountsOfAllCategories(AccountCategory categoryAll)
        {
            List<SelectionObject> listAccounts = new List<SelectionObject>();
            foreach (AccountType accountType in AccountTypes)
            {
                if (accountType.CategoryAll != categoryAll)
                    continue;
                foreach (AccountCategory category in accountType.AccountCaterories)
                {
                    if (category != categoryAll)
                        listAccounts.AddRange(category.GetAccountsBehindCategory());
                }
            }
            listAccounts.Sort(SelectionObject.CompareByName);
            return listAccounts;
        }

        private List<AccountCategory> GetVisibleCategories()
        {
            List<AccountCategory> listCategories = new List<AccountCategory>();
            foreach (AccountType accountType in AccountTypes)
            {
                if (!accountType.IsVisible)
                    continue;
                accountType.Init();
                foreach (AccountCategory category in accountType.AccountCaterories)
                {
                    if (category.IsVisible)
                        listCategories.Add(category);
                }
            }
            return listCategories;
        }

        private static bool IsSameAccount(SelectionObject x, SelectionObject y)
        {
            return x.Name == y.Name && (x.Category == null ? null : x.Category.Name) == (y.Category == null ? null : y.Category.Name);
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();

            m_ddlCategories = new DropDownList() { ID = "ddlCategories", AutoPostBack = true };
            m_ddlCategories.SelectedIndexChanged += delegate { SelectedCategory = GetVisibleCategories().Find(c => c.Name == m_ddlCategories.SelectedValue) ?? SelectedCategory; };
            m_lbAvailable = new ListBox() { ID = "lbAvailable", Rows = 12 };
            m_lbSelected = new ListBox() { ID = "lbSelected", Rows = 12 };

            Table table = new Table();
            TableRow rowHeader = new TableRow();
            TableRow rowLists = new TableRow();
            table.Rows.Add(rowHeader);
            table.Rows.Add(rowLists);

            TableCell cellAvailableHeader = new TableCell();
            if (IsTypeSelectable)
            {
                cellAvailableHeader.Controls.Add(new Label() { Text = ItemsTypePanelName });
                cellAvailableHeader.Controls.Add(m_ddlCategories);
                cellAvailableHeader.Controls.Add(new LiteralControl("<br />"));
            }
            cellAvailableHeader.Controls.Add(new Label() { Text = SelectableItemsPanelName });
            rowHeader.Cells.Add(cellAvailableHeader);
            rowHeader.Cells.Add(new TableCell());
            TableCell cellSelectedHeader = new TableCell();
            cellSelectedHeader.Controls.Add(new Label() { Text = SelectedItemsPanelName });
            rowHeader.Cells.Add(cellSelectedHeader);

            TableCell cellAvailable = new TableCell();
            cellAvailable.Controls.Add(m_lbAvailable);
            rowLists.Cells.Add(cellAvailable);

            TableCell cellButtons = new TableCell();
            cellButtons.Controls.Add(CreateButton("btnAdd", ">", delegate { MoveToSelected(); }));
            cellButtons.Controls.Add(CreateButton("btnRemove", "<", delegate { RemoveFromSelected(); }));
            if (EnableSelectedItemsSorting)
            {
                cellButtons.Controls.Add(CreateButton("btnUp", "^", delegate { MoveSelected(-1); }));
                cellButtons.Controls.Add(CreateButton("btnDown", "v", delegate { MoveSelected(1); }));
            }
            rowLists.Cells.Add(cellButtons);

            TableCell cellSelected = new TableCell();
            cellSelected.Controls.Add(m_lbSelected);
            rowLists.Cells.Add(cellSelected);

            Controls.Add(table);
            Controls.Add(CreateButton("btnSave", string.IsNullOrEmpty(LabelSaveAndClose) ? "OK" : LabelSaveAndClose, delegate { Save(); }));
        }

        private Button CreateButton(string strID, string strText, EventHandler click)
        {
            Button button = new Button() { ID = strID, Text = strText, CausesValidation = false };
            button.Click += click;
            return button;
        }

        private void MoveToSelected()
        {
            if (SelectedCategory == null)
                return;
            List<SelectionObject> listSelected = SelectedObjects;
            foreach (SelectionObject account in SelectedCategory.GetAccountsBehindCategory())
            {
                ListItem item = m_lbAvailable.Items.FindByValue(account.Name);
                if (item == null || !item.Selected || listSelected.Exists(s => IsSameAccount(s, account)))
                    continue;
                if (SelectionMode == SelectionModes.OnlyOneSelectionAllowed)
                    listSelected.Clear();
                listSelected.Add(account);
            }
        }

        private void RemoveFromSelected()
        {
            List<SelectionObject> listSelected = SelectedObjects;
            for (int i = m_lbSelected.Items.Count - 1; i >= 0; i--)
            {
                if (m_lbSelected.Items[i].Selected && i < listSelected.Count)
                    listSelected.RemoveAt(i);
            }
        }

        private void MoveSelected(int nOffset)
        {
            List<SelectionObject> listSelected = SelectedObjects;
            int nIndex = m_lbSelected.SelectedIndex;
            if (nIndex < 0 || nIndex >= listSelected.Count || nIndex + nOffset < 0 || nIndex + nOffset >= listSelected.Count)
                return;
            SelectionObject account = listSelected[nIndex];
            listSelected.RemoveAt(nIndex);
            listSelected.Insert(nIndex + nOffset, account);
        }

        /// <summary>
        /// Hands the selection to the receivers; when they take it the selection is forgotten and
        /// the window closed, or its opener refreshed or reset, as the constructor asked. 
        /// </summary>
        private void Save()
        {
            bool bTaken = true;
            if (ReceiveSelections != null)
                bTaken = ReceiveSelections(SelectedObjects.ToArray());
            if (!bTaken)
                return;
            ClearSession();

            string strScript = "";
            if (m_bRefreshSourceWindowOnExit)
                strScript += "if (window.opener) window.opener.location.reload();";
            if (m_bResetSourceWindowFormOnExit)
                strScript += "if (window.opener && window.opener.document.forms.length > 0) window.opener.document.forms[0].reset();";
            if (CloseWindowOnExit)
                strScript += "window.close();";
            if (strScript.Length > 0 && Page != null)
                ScriptManager.RegisterStartupScript(this, GetType(), UniqueID + "_exit", strScript, true);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            EnsureChildControls();

            List<AccountCategory> listCategories = GetVisibleCategories();
            if (SelectedCategory == null && listCategories.Count > 0)
                SelectedCategory = listCategories[0];
            m_ddlCategories.Items.Clear();
            foreach (AccountCategory category in listCategories)
                m_ddlCategories.Items.Add(new ListItem(category.DisplayName, category.Name) { Selected = category == SelectedCategory });

            ListSelectionMode listSelectionMode = SelectionMode == SelectionModes.MultipleSelection ? ListSelectionMode.Multiple : ListSelectionMode.Single;
            m_lbAvailable.SelectionMode = listSelectionMode;
            m_lbSelected.SelectionMode = listSelectionMode;

            List<SelectionObject> listSelected = SelectedObjects;
            m_lbAvailable.Items.Clear();
            if (SelectedCategory != null)
            {
                foreach (SelectionObject account in SelectedCategory.GetAccountsBehindCategory())
                {
                    if (!listSelected.Exists(s => IsSameAccount(s, account)))
                        m_lbAvailable.Items.Add(new ListItem(account.DisplayNameNotSelected, account.Name));
                }
            }
            m_lbSelected.Items.Clear();
            foreach (SelectionObject account in listSelected)
                m_lbSelected.Items.Add(new ListItem(account.DisplayNameSelected, account.Name));
        }

        /// <summary>
        /// True while the page of the current request is loaded the first time, not posted back.
        /// </summary>
        public static bool IsControlInitiallyLoaded()
        {
            Page page = HttpContext.Current == null ? null : HttpContext.Current.Handler as Page;

            return page != null && !page.IsPostBack;
        }
    }
}
