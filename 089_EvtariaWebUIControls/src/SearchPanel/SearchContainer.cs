/*
 * Builds a web search bar: a title row holds a WebSearchPanel and, when Expandable is set, a
 * toggle button that shows or hides a second row. That row holds a form table of fields added by
 * callers and a menu with clear and search items. State is kept in the session rather than view
 * state: the search text, whether the bar is shown, whether a filter search ran, and the values of
 * created text boxes and check boxes, keyed by creation index. OnInit restores the search text and
 * builds the children; OnLoad reads the posted form to run a filter search or a clear, which save
 * or wipe the session values and raise FilterSearchClick or FilterClearClick.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Evtaria.Database;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI.Controls.SearchPanel
{
	[DefaultProperty("Text"), ToolboxData("<{0}:SearchContainer runat=server></{0}:SearchContainer>")]
    public class SearchContainer : Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl
    {
        #region Public Members and Properties

        /// <summary>
        /// Static, so the value set through DefaultAdditionalMenuID is shared by every
        /// SearchContainer in the application domain, not kept per instance.
        /// </summary>
        private static string g_strAdditionalMenuID = "";

        /// <summary>
        /// Used both as the ID of the hidden submit button and as the ID of the search menu item;
        /// OnLoad looks for it in the posted form.
        /// </summary>
        public const string SEARCH_BUTTON_ID = "buttonSearch";
        public const string CLEAR_BUTTON_ID = "buttonClear";

        /// <summary>
        /// Session key for the flag that a filter search sets and a clear resets.
        /// </summary>
        public const string FILTER_SEARCHED = "FILTER_SEARCHED";

        /// <summary>
        /// Session keys for the panel's search text, the dictionary of field values by creation
        /// index, and whether the search bar row is shown.
        /// </summary>
        const string SEARCH_TEXT = "SEARCH_TEXT";
        const string SEARCH_FIELDS = "SEARCH_FIELDS";
        const string FILTER_SHOWING = "FILTER_SHOWING";

        const string CSS_CLASS = "SearchControl";
        const string CSS_CLASS_SEARCH_BAR_TABLE = "SearchControlSearchBar";
        const string CSS_CLASS_INVALID_FIELD_VALUE = "InvalidFieldValue";
        const string CSS_CLASS_TITLE_TABLE_FRAME = "SearchBarTitleCell";

        /// <summary>
        /// Resource name handed to the web resource helper whenever ImgUrlInvalidFieldValue is set.
        /// </summary>
        const string RESSOURCE_IMAGE_INVALID_FIELD_VALUE = "Evtaria.Web.UI.Controls.SearchControl.images.warning.gif";


        /// <summary>
        /// Created once per instance and reused each time CreateChildControls runs; it is placed on
        /// the page only when Expandable is true.
        /// </summary>
        private ImageButton m_linkSearchActivator = new ImageButton();
        public ImageButton LinkSearchActivator
        {
            get { return m_linkSearchActivator; }
        }

        private TableRow m_trSearchBar;
        public TableRow TrSearchBar
        {
            get { return m_trSearchBar; }
        }

        private Table m_tableContainer;
        public Table TableContainer
        {
            get { return m_tableContainer; }
        }

        public event WebSearchPanel.AlphabeticalListClickDelegate AlphabeticalListClick;
        public event WebSearchPanel.SearchClickDelegate SearchClick;
        public event EventHandler FilterSearchClick;
        public event EventHandler FilterClearClick;

        string m_strSearchBarTitle = StringTable.SEARCH_BAR_TITLE;

        /// <summary>
        /// TextBoxes and CheckBoxes made by the Create methods, in creation order. The list index
        /// is the key under which each value is saved to and restored from the session, so the same
        /// controls must be created in the same order on every request.
        /// </summary>
        private List<Control> m_listControls = new List<Control>();

	    private Table m_tableSearchForm;

	    public Table TableSearchForm
	    {
		    get { return m_tableSearchForm; }
            set { m_tableSearchForm = value; }
	    }

        private string m_strMenuSkinID = "";

        [Bindable(true)]
        public string MenuSkinID
        {
            get { return m_strMenuSkinID; }
            set { m_strMenuSkinID = value; }
        }

        /// <summary>
        /// Read from the session on each access, so the value carries over between requests without
        /// view state.
        /// </summary>
        public bool FilterShowing
        {
            get { return GetSessionValueBool(FILTER_SHOWING); }
        }

        public bool FilterSearched
        {
            get { return GetSessionValueBool(FILTER_SEARCHED); }
        }

        public bool Expandable { get; set; }

        [Bindable(true)]
        public string DefaultAdditionalMenuID
        {
            get { return g_strAdditionalMenuID; }
            set { g_strAdditionalMenuID = value; }
        }

        string m_strImgUrlInvalidFieldValue = RESSOURCE_IMAGE_INVALID_FIELD_VALUE;

        [Bindable(true), Category("Appearance"), DefaultValue(null), Description("Image which is displayed if a field value contains an invalid value.")]
        public string ImgUrlInvalidFieldValue
        {
            get { return m_strImgUrlInvalidFieldValue; }
            set
            {
                m_strImgUrlInvalidFieldValue = value;

                // The new value is passed by reference together with the resource name, so the
                // helper may replace what was just stored.
                WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlInvalidFieldValue, this.GetType(), RESSOURCE_IMAGE_INVALID_FIELD_VALUE);
            }
        }

        public string ImgUrlSearch
        {
            get { return m_strImgUrlSearch; }
            // Also pushes the URL into the panel's search button; the menu reads the stored value
            // later, when CreateMenuControl runs.
            set { this.SearchPanel.SearchButton.ImageUrl = value; m_strImgUrlSearch = value; }
        }

        public string ImgUrlUndo
        {
            get { return m_strImgUrlUndo; }
            set { m_strImgUrlUndo = value; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both defaults are in place before
        /// the menu is built.
        /// </summary>
        string m_strImgUrlSearch = WebResourceHelper.GetInstance().GetWebResourceUrl("images.view.gif");
        string m_strImgUrlUndo = WebResourceHelper.GetInstance().GetWebResourceUrl("images.undo.gif");

        string m_strImgUrlShowSearchBar = "Evtaria.Web.UI.Controls.SearchPanel.images.showSearchBar.gif";
        string m_strImgUrlHideSearchBar = "Evtaria.Web.UI.Controls.SearchPanel.images.hideSearchBar.gif";

        [Bindable(true), Category("Appearance"), DefaultValue(null), Description("Image of the button to show the show bar.")]
        public string ImgUrlShowSearchBar
        {
            get { return m_strImgUrlShowSearchBar; }
            set
            {
                m_strImgUrlShowSearchBar = value;
                WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlShowSearchBar, this.GetType(), "Evtaria.Web.UI.Controls.SearchPanel.images.showSearchBar.gif");
            }
        }

        [Bindable(true), Category("Appearance"), DefaultValue(null), Description("Image of the button to hide the search bar.")]
        public string ImgUrlHideSearchBar
        {
            get { return m_strImgUrlHideSearchBar; }
            set
            {
                m_strImgUrlHideSearchBar = value;
                WebResourceHelper.GetInstance().UpdateFileUrlForInclude(ref m_strImgUrlHideSearchBar, this.GetType(), "Evtaria.Web.UI.Controls.SearchPanel.images.hideSearchBar.gif");
            }
        }

        [Bindable(true), Category("Appearance"), DefaultValue(null), Description("Title of the search bar.")]
        public string SearchBarTitle 
        {
            get { return m_strSearchBarTitle; } 
            set { m_strSearchBarTitle = value; } 
        }


        WebSearchPanel m_searchPanel = new WebSearchPanel();
        public WebSearchPanel SearchPanel
        {
            get { return m_searchPanel; }
            set { m_searchPanel = value; }
        }

        [Bindable(true), DefaultValue(" "), Localizable(true)]
        public string SearchBoxWatermark
        {
            // A null watermark is turned into a single space in both directions, so callers never
            // read null.
            get { return m_searchPanel.SearchBoxWatermark ?? " "; }
            set { m_searchPanel.SearchBoxWatermark = value ?? " "; }
        }

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public bool ShowSearchBox
        {
            get { return m_searchPanel.ShowSearchBox; }
            set { m_searchPanel.ShowSearchBox = value; }
        }

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public bool ShowAlphabeticalList
        {
            get { return m_searchPanel.ShowAlphabeticalList; }
            set { m_searchPanel.ShowAlphabeticalList = value; }
        }

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public bool ShowAlphabeticalAll
        {
            get { return m_searchPanel.ShowAlphabeticalAll; }
            set { m_searchPanel.ShowAlphabeticalAll = value; }
        }

        [Bindable(true), Category("Appearance"), Localizable(false)]
        public bool ShowFilterControl
        {
            get { return m_searchPanel.ShowFilterControl; }
            set { m_searchPanel.ShowFilterControl = value; }
        }

        #endregion

        #region Constructors and Initialization

        public SearchContainer()
        {
            // Forward the panel's events so that subscribers see this container as the sender.
            m_searchPanel.AlphabeticalListClick += new WebSearchPanel.AlphabeticalListClickDelegate(m_searchPanel_AlphabeticalListClick);
            m_searchPanel.SearchClick += new WebSearchPanel.SearchClickDelegate(m_searchPanel_SearchClick);

            // These tables keep the properties non-null before CreateChildControls runs, which
            // replaces both of them.
            m_tableSearchForm = new Table();
            m_tableSearchForm.CssClass = CSS_CLASS_SEARCH_BAR_TABLE;
            m_tableSearchForm.EnableViewState = false;

            CssClass = CSS_CLASS;

            m_tableContainer = new Table();
            m_tableContainer.CssClass = CssClass;
        }

        /// <summary>
        /// Inserts before the last row, which keeps the menu row created in CreateChildControls at
        /// the bottom; the form must therefore already hold that row. Example: a form with only the
        /// menu row has Count 1, so the new row goes in at index 0.
        /// </summary>
        public TableRow AddSearchRow()
        {
            TableRow newRow = new TableRow();

            m_tableSearchForm.Rows.AddAt(m_tableSearchForm.Rows.Count - 1, newRow);

            return newRow;
        }

        public TableCell AddSearchControl(Control control)
        {
            return AddSearchControl(control, 1, Unit.Empty);
        }

        public TableCell AddSearchControl(Control control, Unit columnWidth)
        {
            return AddSearchControl(control, 1, columnWidth);
        }

        /// <summary>
        /// Appends to the second-to-last row, which is the row most recently inserted by
        /// AddSearchRow just above the menu row. Example: after one AddSearchRow the form has 2
        /// rows, so the cell goes into Rows[0]. An empty columnWidth leaves the cell width unset.
        /// </summary>
        public TableCell AddSearchControl(Control control, int iColSpan, Unit columnWidth)
        {
            TableRow row = m_tableSearchForm.Rows[m_tableSearchForm.Rows.Count - 2];

            TableCell cell = new TableCell();
            cell.ColumnSpan = iColSpan;
            cell.Controls.Add(control);
            if (!columnWidth.IsEmpty)
            {
                cell.Width = columnWidth;
            }

            row.Cells.Add(cell);

            return cell;
        }

        public TableCell AddSearchControl(string strTitle, Control control)
        {
            return AddSearchControl(strTitle, control, new Unit(142, UnitType.Pixel));
        }

        /// <summary>
        /// Stacks a label, a line break and the control in one placeholder so the title sits above
        /// the field, then places it in a cell spanning one column.
        /// </summary>
        public TableCell AddSearchControl(string strTitle, Control control, Unit width)
        {
            PlaceHolder ph = new PlaceHolder();

            Label lbl = new Label();
            lbl.Text = strTitle;
            ph.Controls.Add(lbl);

            Literal lit = new Literal();
            lit.Text = "<br/>";
            ph.Controls.Add(lit);

            ph.Controls.Add(control);

            return AddSearchControl(ph, 1, width);
        }

        public TextBox CreateTextBox(int iMaxLength)
        {
            return CreateTextBox(iMaxLength, new Unit(136, UnitType.Pixel));
        }

        /// <summary>
        /// Registers the box in m_listControls so its text is saved on search and restored on the
        /// next build; view state is off because the session supplies the value.
        /// </summary>
        public TextBox CreateTextBox(int iMaxLength, Unit width)
        {
            TextBox textbox = new TextBox();
            textbox.MaxLength = iMaxLength;
            textbox.Width = width;
            textbox.EnableViewState = false;

            m_listControls.Add(textbox);

            return textbox;
        }

        /// <summary>
        /// The check box starts checked and is registered for session save and restore in the same
        /// way as a text box. It is handed back through the out parameter because the return value
        /// is the placeholder.
        /// </summary>
        public PlaceHolder CreateCheckBoxWithImage(string strImageUrl, string strTooltip, out CheckBox checkBox)
        {
            PlaceHolder ph = new PlaceHolder();

            checkBox = new CheckBox();
            checkBox.EnableViewState = false;
            checkBox.Checked = true;

            m_listControls.Add(checkBox);

            ph.Controls.Add(checkBox);

            System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
            image.ImageUrl = strImageUrl;
            image.ToolTip = strTooltip;
            ph.Controls.Add(image);

            return ph;
        }

        private CheckBox CreateCheckBox()
        {
            CheckBox chk = new CheckBox();

            return chk;
        }

        void m_searchPanel_SearchClick(object sender, WebSearchPanel.SearchEventArgs e)
        {
            // Raised only if there are subscribers; the panel's event arguments are passed through
            // unchanged.
            if (SearchClick != null)
            {
                SearchClick(this, e);
            }
        }

        void m_searchPanel_AlphabeticalListClick(object sender, WebSearchPanel.AlphabeticalListClickEventArgs eventArgs)
        {
            if (AlphabeticalListClick != null)
            {
                AlphabeticalListClick(this, eventArgs);
            }
        }

        /// <summary>
        /// Rebuilds everything from scratch, so it can run again through RecreateChildControls
        /// after a clear.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();

            m_tableSearchForm = new Table();
            m_tableSearchForm.CssClass = CSS_CLASS_SEARCH_BAR_TABLE;
            m_tableSearchForm.EnableViewState = false;

            CssClass = CSS_CLASS;

            m_tableContainer = new Table();
            m_tableContainer.CssClass = CssClass;
            m_tableContainer.Width = new Unit("100%");
            m_tableContainer.CellPadding = 0;
            m_tableContainer.CellSpacing = 0;

            TableRow row = new TableRow();
            row.CssClass = m_tableContainer.CssClass;
            m_tableContainer.Rows.Add(row);

            TableCell cellTitle = new TableCell();
            cellTitle.CssClass = m_tableContainer.CssClass;
            cellTitle.Width = new Unit("100%");
            // The second assignment wins, so the title cell carries only the title-frame class.
            cellTitle.CssClass = CSS_CLASS_TITLE_TABLE_FRAME;

            Table tableTitle = new Table();
            tableTitle.Width = new Unit("100%");

            TableRow rowTitle = new TableRow();
            tableTitle.Rows.Add(rowTitle);

            TableCell cellTitleText = new TableCell();
            cellTitleText.Text = m_strSearchBarTitle;
            rowTitle.Cells.Add(cellTitleText);

            cellTitleText = new TableCell();
            cellTitleText.HorizontalAlign = HorizontalAlign.Right;
            cellTitleText.Controls.Add(m_searchPanel);
            rowTitle.Cells.Add(cellTitleText);

            // The spacer cell and the activator button are added only for an expandable bar;
            // otherwise the toggle never appears and its click handler is not attached.
            if (Expandable)
            {
                m_linkSearchActivator.Click += new ImageClickEventHandler(m_linkSearchActivator_Click);
                m_linkSearchActivator.EnableViewState = false;

                cellTitleText = new TableCell();
                cellTitleText.HorizontalAlign = HorizontalAlign.Right;
                cellTitleText.Text = "&nbsp;";
                rowTitle.Cells.Add(cellTitleText);

                cellTitleText = new TableCell();
                cellTitleText.HorizontalAlign = HorizontalAlign.Right;
                cellTitleText.Controls.Add(m_linkSearchActivator);
                rowTitle.Cells.Add(cellTitleText);
            }

            cellTitle.Controls.Add(tableTitle);
            row.Cells.Add(cellTitle);

            // Without Expandable, the search form, its menu and the search bar row are never
            // added, and m_trSearchBar stays unset.
            if (Expandable)  
            {
                m_trSearchBar = new TableRow();
                m_trSearchBar.CssClass = m_tableContainer.CssClass;

                TableCell cell = new TableCell();
                cell.ColumnSpan = 10;
                cell.CssClass = m_tableContainer.CssClass;

                cell.Width = new Unit("100%");

                cell.Controls.Add(m_tableSearchForm);

                m_trSearchBar.Cells.Add(cell);

                m_tableSearchForm.Width = new Unit("100%");
                m_tableSearchForm.CellPadding = 0;
                m_tableSearchForm.CellSpacing = 0;

                m_tableContainer.Rows.Add(m_trSearchBar);

                // Must come after m_trSearchBar is created, because it sets that row's visibility
                // from the FILTER_SHOWING session flag.
                SetDynamicFilterSettings();

                row = new TableRow();
                row.CssClass = m_tableContainer.CssClass;
                TableCell cell2 = new TableCell();
                cell2.CssClass = m_tableContainer.CssClass;
                cell2.Width = new Unit(100, UnitType.Percentage);
                cell2.ColumnSpan = 10;
                row.Cells.Add(cell2);
                // The menu row is added last, which is what AddSearchRow and AddSearchControl rely
                // on when they index from the end of the rows.
                m_tableSearchForm.Rows.Add(row);

                CreateMenuControl(cell2);
            }

            Controls.Add(m_tableContainer);

            // Called once the form and its menu row exist, so handlers can add rows and fields at
            // this point; LoadFieldValues then fills in any fields they created.
            OnChildControlsCreated(this, new EventArgs());

            LoadFieldValues();

            this.ClearChildViewState();

            base.CreateChildControls();
        }

        private void CreateMenuControl(Control parentControl)
        {
            DDMenuControl addMenu = new DDMenuControl(this.Page, false);
            addMenu.Align = DDMenuControl.MenuAlign.Right;

            string strImgUrl = "";

            strImgUrl = ImgUrlUndo;
            // The clear item uses CLEAR_BUTTON_ID, which OnLoad checks for in the posted form to
            // run OnFilterClear.
            addMenu.MenuItems.Add(new DDMenuItem(StringTable.CLEAR_BUTTON_TEXT, strImgUrl, CLEAR_BUTTON_ID, true));

            //hidden button that can be used for clicking <enter> when in any textbox
            Button search = new Button();
            search.ID = SEARCH_BUTTON_ID;
            // Hidden with display:none but still rendered, so it remains part of the form.
            search.Style.Add(HtmlTextWriterStyle.Display, "none");

            parentControl.Controls.Add(search);

            strImgUrl = ImgUrlSearch;

            addMenu.MenuItems.Add(new DDMenuItem(StringTable.SEARCH_BUTTON_TEXT, strImgUrl, SEARCH_BUTTON_ID, true));

            parentControl.Controls.Add(addMenu);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Restored before the children are built; OnPreRender writes it back after postback
            // events have had a chance to change it.
            m_searchPanel.SearchText = GetSessionValue(SEARCH_TEXT);

            EnsureChildControls();
        }

        private void LoadFieldValues()
        {
            // A missing session entry, or one of another type, gives an empty dictionary, so no
            // field is changed and each keeps its initial value.
            Dictionary<int, object> fieldValues = GetSessionValueObject(SEARCH_FIELDS) as Dictionary<int, object>;

            if (fieldValues == null)
            {
                fieldValues = new Dictionary<int, object>();
            }

            for (int i = 0; i < m_listControls.Count; ++i)
            {
                Control control = m_listControls[i];

                // Only indexes with a stored entry are applied, and only TextBox and CheckBox
                // controls are touched; the cast expects the stored type to match the control at
                // that index. Example: list [TextBox, CheckBox] with {0: "abc", 1: false} sets the
                // text to abc and unchecks the box.
                if (fieldValues.ContainsKey(i))
                {
                    if (control is TextBox)
                    {
                        (control as TextBox).Text = (string)fieldValues[i];
                    }
                    else if (control is CheckBox)
                    {
                        (control as CheckBox).Checked = (bool)fieldValues[i];
                    }
                }
            }
        }

        private void StoreFieldValues()
        {
            // Starts from the dictionary already in the session, so entries at indexes beyond the
            // current list are kept.
            Dictionary<int, object> fieldValues = GetSessionValueObject(SEARCH_FIELDS) as Dictionary<int, object>;

            if (fieldValues == null)
            {
                fieldValues = new Dictionary<int, object>();
            }

            for (int i = 0; i < m_listControls.Count; ++i)
            {
                Control control = m_listControls[i];

                // Any other control type stores null at its index.
                object objectValue = null;
                if (control is TextBox)
                {
                    objectValue = (control as TextBox).Text;
                }
                else if (control is CheckBox)
                {
                    objectValue = (control as CheckBox).Checked;
                }

                fieldValues[i] = objectValue;
            }

            // The dictionary is written back to the session even when it was read from there.
            SetSessionValue(SEARCH_FIELDS, fieldValues);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Search takes precedence if both markers are posted. The first test asks the IO
            // helper for the button ID as a form value; the second looks for a posted field named
            // by the parent's unique ID, the separator and the button ID.
            if (WebIOHelper.GetInstance().SearchValueInForm(SEARCH_BUTTON_ID) == SEARCH_BUTTON_ID ||
                this.Page.Request.Form[this.Parent.UniqueID + this.IdSeparator + SEARCH_BUTTON_ID] != null)
            {
                OnFilterSearch();
            }
            else if (WebIOHelper.GetInstance().SearchValueInForm(CLEAR_BUTTON_ID) == CLEAR_BUTTON_ID)
            {
                OnFilterClear();
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Saved here, after postback events, so that OnInit on the next request restores the
            // latest text.
            SetSessionValue(SEARCH_TEXT, m_searchPanel.SearchText);

            base.OnPreRender(e);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Flips the FILTER_SHOWING flag and updates the button image, tooltip and row visibility
        /// to match. When the bar is hidden it also clears the filter, which raises
        /// FilterClearClick.
        /// </summary>
        void m_linkSearchActivator_Click(object sender, ImageClickEventArgs e)
        {
            bool bShowing = GetSessionValueBool(FILTER_SHOWING);

            bShowing = !bShowing;

            SetSessionValue(FILTER_SHOWING, bShowing);

            SetDynamicFilterSettings();

            if (!bShowing)
            {
                OnFilterClear();
            }
        }

        private void SetDynamicFilterSettings()
        {
            if (GetSessionValueBool(FILTER_SHOWING))
            {
                m_linkSearchActivator.ImageUrl = m_strImgUrlHideSearchBar;
                m_linkSearchActivator.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_HIDE;
                m_trSearchBar.Visible = true;
            }
            else
            {
                m_linkSearchActivator.ImageUrl = m_strImgUrlShowSearchBar;
                m_linkSearchActivator.ToolTip = StringTable.SEARCH_BAR_ACTIVATOR_TOOLTIP_SHOW;
                m_trSearchBar.Visible = false;
            }
        }

        private void OnFilterSearch()
        {
            // The flag and the field values are stored before FilterSearchClick fires, so handlers
            // that read FilterSearched or the session see the current search.
            SetSessionValue(FILTER_SEARCHED, true);

            StoreFieldValues();

            if (FilterSearchClick != null)
            {
                FilterSearchClick(this, new EventArgs());
            }
        }

        private void ClearFilter()
        {
            SetSessionValue(FILTER_SEARCHED, false);
            // Writing null for the field values means the next LoadFieldValues finds no
            // dictionary; RecreateChildControls then rebuilds the form, so fields come back as
            // newly created.
            SetSessionValue(SEARCH_FIELDS, (string)null);

            RecreateChildControls();
        }

        private void OnFilterClear()
        {
            // The filter is cleared and the controls are rebuilt before FilterClearClick is
            // raised.
            ClearFilter();

            if (FilterClearClick != null)
            {
                FilterClearClick(this, new EventArgs());
            }
        } 

        #endregion
    }
}
