using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;

#pragma warning disable 1635
namespace Evtaria.Web.UI.Controls.SearchPanel {
  [DefaultProperty("Text"), ToolboxData("<{0}:WebSearchPanel runat=server></{0}:WebSearchPanel>")]
  public class WebSearchPanel : CompositeControl, IPostBackEventHandler {
    #region fields

    private bool m_bEventsFired = false;
    private HtmlTableCell m_tcAlphaListCell = null;
    private LinkButton m_alphaAllLinkButton;
    private Panel m_mainContainer;
    private TextBox m_txtSearchBox;
    private ImageButton m_btSearchButton = new ImageButton();
    private int m_iMaxTextBoxLength = 500;
    private string m_strCssClassAlphabeticalLink = "";
    private string m_strCssClassMainContainer = "";
    private string m_strCssClassAlphabeticalAllLink = "";
    private string m_strCssClassTableContainer = "";

    private string m_searchBoxWatermark;
    private Unit m_alphaListCellWidth = new Unit(250, UnitType.Pixel);    
    private bool m_bShowSearchBox = false;
    private bool m_bShowAlphabeticalList = false;
    private bool m_bShowAlphabeticalAll = false;
    private bool m_bShowFilterControl = false;
    private const string SELECTED_LETTER = "SELECTED_LETTER";
    private const string STATE_SEARCH_TEXT = "STATE_SEARCH_TEXT";
    private const string ALL_SELECTED = "ALL_SELECTED";
    private bool m_bSearchBoxNewRow;

    public class AlphabeticalListClickEventArgs : EventArgs {
      private string m_strItemClicked;

      public string ItemClicked {
        get { return m_strItemClicked; }
      }

      public AlphabeticalListClickEventArgs(string strItemClicked) {
        m_strItemClicked = strItemClicked;
      }
    }

    public class SearchEventArgs : EventArgs {
      private string m_strSearchString;

      public string SearchString {
        get { return m_strSearchString; }
      }

      public SearchEventArgs(string strSearchString) {
        m_strSearchString = strSearchString;
      }
    }

    public delegate void AlphabeticalListClickDelegate(object sender, AlphabeticalListClickEventArgs eventArgs);
    public event AlphabeticalListClickDelegate AlphabeticalListClick;

    public delegate void SearchClickDelegate(object sender, SearchEventArgs e);
    public event SearchClickDelegate SearchClick;

    #endregion

    #region properties
    [Bindable(true), DefaultValue(" "), Localizable(true)]
    public string SearchBoxWatermark {
            get {
                // A null watermark comes back as a single space, which matches the DefaultValue
                // attribute.
                return m_searchBoxWatermark ?? " ";
        }
        set { m_searchBoxWatermark = value; }
    }

    public ImageButton SearchButton {
      get { return m_btSearchButton; }
    }

    /// <summary>
    /// Gets or sets the ShowSearchBox property. If true then an search box is shown.
    /// </summary>
    [Bindable(true), Category("Appearance"), Localizable(false)]
    public bool ShowSearchBox {
      get { return m_bShowSearchBox; }
            set { m_bShowSearchBox = value; }
    }

    /// <summary>
    /// Gets or sets the maximum number of characters in a message
    /// </summary>
    [Bindable(true)]
    public int MaxTextBoxLength {
      get { return m_iMaxTextBoxLength; }
      set { m_iMaxTextBoxLength = value; }
    }

    /// <summary>
    /// <para>If this property is set to false the customer can register to the events and therefor raises the own event. In this case no events of the search panel are fired when a search click happens or a letter in the alphabetical list is clicked.</para>
    /// <para>If this property is set to true, the search panel fires its own events, SearchClick and AlphabeticalListClick. In this case the customer can not register to these events. But he can register to the OnClick-event of the search button and the alphabetical list items.</para>
    /// <para>Caution is recommended with respect to the calling order of the events of the search button and the own event of the WebSearchPanel.</para>
    /// </summary>
    public bool FireOwnEvents { get; set; }
    #endregion

    #region properties

    /// <summary>
    /// Gets or sets the ShowAlphabeticalList property. If true then an alphabetical list is shown.
    /// </summary>
    [Bindable(true), Category("Appearance"), Localizable(false)]
    public bool ShowAlphabeticalList {
      get { return m_bShowAlphabeticalList; }
            set { m_bShowAlphabeticalList = value; }
    }

    /// <summary>
    /// Gets or sets the ShowAlphabeticalAll property. If true then an empty link will be shown at the alphabetical list.
    /// </summary>
    [Bindable(true), Category("Appearance"), Localizable(false)]
    public bool ShowAlphabeticalAll {
      get { return m_bShowAlphabeticalAll; }
            set { m_bShowAlphabeticalAll = value; }
    }

    /// <summary>
    /// Gets or sets the ShowFilterControl property. If true then an filter control is shown.
    /// </summary>
    [Bindable(true), Category("Appearance"), Localizable(false)]
    public bool ShowFilterControl {
      get { return m_bShowFilterControl; }
            set { m_bShowFilterControl = value; }
    }

    /// <summary>
    /// Gets or sets the css class to be used for rendering each of the alphabetical links.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string CssClassAlphabeticalLink {
      get { return m_strCssClassAlphabeticalLink; }
      set { m_strCssClassAlphabeticalLink = value; }
    }

    /// <summary>
    /// Gets or sets the css class to be used for rendering the main container of the search panel.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string CssClassMainContainer {
      get { return m_strCssClassMainContainer; }
      set { m_strCssClassMainContainer = value; }
    }

    /// <summary>
    /// Gets or sets the css class to be used for rendering the "All" (AlphaAll) link.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string CssClassAlphabeticalAllLink {
      get { return m_strCssClassAlphabeticalAllLink; }
      set { m_strCssClassAlphabeticalAllLink = value; }
    }

    /// <summary>
    /// Gets or sets the css class to be used for rendering the table container of the search panel. This class overrides definitions for border, cellpadding and cellspacing of the html table which is wrapping the search panel.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string CssClassTableContainer {
      get { return m_strCssClassTableContainer; }
      set { m_strCssClassTableContainer = value; }
    }

    /// <summary>
    /// Gets or sets the css class to be used for rendering the table cell which is containing the alphabetical list.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string CssClassAlphaListCell {
      get; set;
    }
    #endregion 
    #region Public Methods

    /// <summary>
    /// Gets or sets the object containing the string for the selected letter in the alphabetical list.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string SelectedLetter {
      get { return ViewState[SELECTED_LETTER] as string; }
      set { ViewState[SELECTED_LETTER] = value; }
    }

    /// <summary>
    /// Gets or sets the object containing the string for the search text.
    /// </summary>
    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public string SearchText {
      get { return ViewState[STATE_SEARCH_TEXT] as string; }
      set { ViewState[STATE_SEARCH_TEXT] = value; }
    }

    [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(false)]
    public bool AllSelected {
      // A missing key reads as false, which covers the first request before any value has been
      // stored.
      get { return ViewState[ALL_SELECTED] == null ? false : (bool)ViewState[ALL_SELECTED]; }
      set { ViewState[ALL_SELECTED] = value; }
    }

    public Unit WidthAlphaListCell {
      get { return m_alphaListCellWidth; }
      set { m_alphaListCellWidth = value; }
    }

    public bool SearchBoxNewRow {
      get {
        return m_bSearchBoxNewRow;
      }

      set {
        m_bSearchBoxNewRow = value;
      }
    }

    /// <summary>
    /// Resets the kept state and then rebuilds the children, so the bold marks and the box text
    /// show the empty state in this same request.
    /// </summary>
    public void Clear() {
      SelectedLetter = string.Empty;
      SearchText = string.Empty; 
      AllSelected = false;
      
      // RecreateChildControls calls CreateChildControls again, which reads the values reset above.
      RecreateChildControls();
    }

    #endregion

    protected override void CreateChildControls() {
      Controls.Clear();

      m_mainContainer = new Panel();
      // The class is only set when one is given, so an empty value leaves no class attribute in
      // the markup.
      if (!string.IsNullOrEmpty(m_strCssClassMainContainer)) {
        m_mainContainer.CssClass = m_strCssClassMainContainer;
      }
      m_mainContainer.ID = "MainContainer";
      Controls.Add(m_mainContainer);

      // create container table
      HtmlTable containerTable = new HtmlTable();
      containerTable.CellPadding = 0;
      containerTable.CellSpacing = 0;
      containerTable.Border = 0;
      if (!string.IsNullOrEmpty(m_strCssClassTableContainer)) {
        containerTable.Attributes.Add("class", m_strCssClassTableContainer);
      }
      containerTable.ID = "ContainerTable";
      m_mainContainer.Controls.Add(containerTable);

      // create container table row
      HtmlTableRow containerTableRow = new HtmlTableRow();
      containerTable.Rows.Add(containerTableRow);


      if (m_bShowAlphabeticalList) {
        // create alphabetical list cell and add it to container table row
        HtmlTableCell tcAlphaListCell = new HtmlTableCell();
        tcAlphaListCell.ID = "ListCell";
        tcAlphaListCell.Width = m_alphaListCellWidth.ToString();
        m_tcAlphaListCell = tcAlphaListCell;
        if (!string.IsNullOrEmpty(CssClassAlphaListCell)) {
          tcAlphaListCell.Attributes.Add("class", CssClassAlphaListCell);
        }

        containerTableRow.Cells.Add(tcAlphaListCell);

        // create Labels for each charakter from 'A' to 'Z' and add it to HtmlTableCell tcAlphaListCell
        string strLetter = SelectedLetter;
        // The codes 65 to 90 give the letters 'A' to 'Z', so there are 26 links. Each link's ID is
        // the letter itself, so IDs stay stable across postbacks and the Click events reach the
        // right link.
        for (int iIndex = 65; iIndex < 91; iIndex++) {
          string strChar = Char.ConvertFromUtf32(iIndex);
          LinkButton clickLink = new LinkButton();
          clickLink.CssClass = m_strCssClassAlphabeticalLink;
          clickLink.ID = strChar;
          clickLink.Text = strChar;

          // mark last search alphabetical letter
          if ((!string.IsNullOrEmpty(strLetter)) &&
             strLetter.Equals(strChar)) {
            clickLink.Font.Bold = true;
          } else {
            clickLink.Font.Bold = false;
          }

          Literal spacer = new Literal();
          spacer.Text = " ";
          tcAlphaListCell.Controls.Add(clickLink);
          tcAlphaListCell.Controls.Add(spacer);

          clickLink.Click += new EventHandler(link_Click);
        }


        if (m_bShowAlphabeticalAll) {

          HtmlTableCell tcAlphaAllCell = new HtmlTableCell();
          tcAlphaAllCell.ID = "AllCell";
          tcAlphaAllCell.Width = "30px";
          tcAlphaAllCell.Align = "right";
          containerTableRow.Cells.Add(tcAlphaAllCell);

          LinkButton lbAllClickLink = new LinkButton();
          lbAllClickLink.ID = "AllLink";
          lbAllClickLink.Text = StringTable.ALL;
          tcAlphaAllCell.Controls.Add(lbAllClickLink);
          lbAllClickLink.Click += new EventHandler(allLink_Click);
          if (AllSelected) {
            lbAllClickLink.Font.Bold = true;
          } else {
            lbAllClickLink.Font.Bold = false;
          }
          m_alphaAllLinkButton = lbAllClickLink;

        }
      }

      if (m_bShowSearchBox) {

        // create search bar
        HtmlTableCell tcSearch = new HtmlTableCell();
        if (SearchBoxNewRow) {
          // With SearchBoxNewRow the search cell goes on a second row. A ColSpan of 30 is wide
          // enough to span the letter cell and the "All" cell of the first row.
          tcSearch.ColSpan = 30;
          containerTableRow = new HtmlTableRow();
          containerTable.Rows.Add(containerTableRow);
        }
        tcSearch.Align = "right";
        containerTableRow.Cells.Add(tcSearch);

        m_txtSearchBox = new TextBox();
        m_txtSearchBox.Style.Add(HtmlTextWriterStyle.Width, "250px");
        m_txtSearchBox.MaxLength = MaxTextBoxLength;
        m_txtSearchBox.ID = ("m_txtSearchBox");
        m_txtSearchBox.Text = SearchText;
        // The BehaviorID includes ClientID, so two panels on one page get separate client
        // behaviours.
        TextBoxWatermarkExtender m_textSearchBoxWatermark = new TextBoxWatermarkExtender() {
          BehaviorID = String.Format("{0}_searchWatermark", ClientID),
          TargetControlID = m_txtSearchBox.ID,
          WatermarkCssClass = "TextboxWatermark",
          WatermarkText = SearchBoxWatermark
        };

        if (ShowSearchBox && FireOwnEvents) {
          // The posted value is copied into the box while the tree is being built, so that
          // OnPreRender and the event handlers already see the typed text instead of the ViewState
          // copy of SearchText.
          string uniqueIDTextBox = Page.Request.Form[m_txtSearchBox.UniqueID];
          if (uniqueIDTextBox != null) {
            m_txtSearchBox.Text = uniqueIDTextBox;
          }
        }

        // Without a ScriptManager the script is linked as a web resource. With one, the script
        // text is read from the embedded resource and registered through the ScriptManager, so
        // that it also reaches the page during partial updates. Both branches use the same
        // resource name as their key, so the script is added once.
        if (ScriptManager.GetCurrent(Page) == null) {
          Page.ClientScript.RegisterClientScriptInclude("Evtaria.Web.UI.Controls.SearchPanel.scripts.SearchScript.js", Page.ClientScript.GetWebResourceUrl(typeof(WebSearchPanel), "Evtaria.Web.UI.Controls.SearchPanel.scripts.SearchScript.js"));
        } else {
          System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
          System.Resources.ResourceManager res = new System.Resources.ResourceManager(typeof(WebSearchPanel));
          string jsContent = "";
          using (System.IO.StreamReader sr = new System.IO.StreamReader(asm.GetManifestResourceStream("Evtaria.Web.UI.Controls.SearchPanel.scripts.SearchScript.js"))) {
            jsContent = sr.ReadToEnd();
          }
          ScriptManager.RegisterClientScriptBlock(this, typeof(WebSearchPanel), "Evtaria.Web.UI.Controls.SearchPanel.scripts.SearchScript.js", jsContent, true);
        }
        tcSearch.Controls.Add(m_txtSearchBox);
        // Enter in the box calls the script's m_txtSearchBox_CheckEnter and posts back with this
        // control as target. It returns false so the browser does not also submit the form in its
        // own way, and the postback ends up in RaisePostBackEvent.
        m_txtSearchBox.Attributes.Add("onKeyPress", string.Format("if (m_txtSearchBox_CheckEnter(event) == true) {{{0}; return false; }}; return true;", Page.ClientScript.GetPostBackEventReference(this, "")));
        tcSearch.Controls.Add(m_textSearchBoxWatermark);
        Literal spacer2 = new Literal();
        spacer2.Text = " ";
        tcSearch.Controls.Add(spacer2);      

        m_btSearchButton.ID = "SearchButton";
        m_btSearchButton.ImageAlign = ImageAlign.AbsMiddle;
        m_btSearchButton.ImageUrl = Page.ClientScript.GetWebResourceUrl(GetType(), "Evtaria.Web.UI.Controls.SearchPanel.images.view.png");
        m_btSearchButton.Click += new ImageClickEventHandler(m_btSearchButton_Click);
        tcSearch.Controls.Add(m_btSearchButton);
      }

      // Drops any view state saved for children, because the whole tree is built new on every call
      // and the stored state would not match it. The lasting values live in this control's own
      // ViewState keys.
      ClearChildViewState();

      base.CreateChildControls();
    }

    /// <summary>
    /// SearchText is only updated when a handler is attached. With no subscribers the typed text is
    /// not stored.
    /// </summary>
    private void m_btSearchButton_Click(object sender, ImageClickEventArgs e) {
      if (SearchClick != null) {
        SearchText = m_txtSearchBox.Text;
        SearchClick(this, new SearchEventArgs(SearchText));
        m_bEventsFired = true;
      }
    }

    protected override void OnPreRender(EventArgs e) {
      // if the event target is set the customer raises the own events otherwise the control
      // is unable to identify if the customer raised a event
      string strEventTarget = Page.Request.Form["__EVENTTARGET"];

      // Runs only when no search handler ran earlier in this request (m_bEventsFired), so
      // SearchClick is raised at most once per postback. It catches postbacks made by the
      // Enter-key script, whose target is this control's UniqueID, and image-button clicks, which
      // post the ".x"/".y" coordinate fields.
      if (FireOwnEvents && !m_bEventsFired && ShowSearchBox &&
          SearchClick != null && Page != null) {
        // An image button posts its click as "name.x" and "name.y". If the ".x" field is present,
        // the button was the one clicked.
        string uniqueIDButton = m_btSearchButton.UniqueID + ".x";
        if ((strEventTarget == this.UniqueID) ||
            (Page.Request.Form[uniqueIDButton] != null)) {
          string strText = Page.Request.Form[m_txtSearchBox.UniqueID];
          m_txtSearchBox.Text = strText;
          SearchText = strText;
          SearchClick(this, new SearchEventArgs(SearchText));
          m_bEventsFired = true;
        }
      }

      base.OnPreRender(e);
    }

    protected override void Render(HtmlTextWriter writer) {
      base.Render(writer);
    }

    private void allLink_Click(object sender, EventArgs e) {

      // This assumes the alphabetical list was built. FindLinkForLetter reads m_tcAlphaListCell
      // and returns null when no link matches, so SelectedLetter has to be one of 'A' to 'Z'.
      if (!string.IsNullOrEmpty(SelectedLetter)) {
        LinkButton lb = FindLinkForLetter(SelectedLetter);
        lb.Font.Bold = false;
      }

      // Choosing "All" clears the letter, the search text and the box, so only one kind of filter
      // is active at a time.
      AllSelected = true;
      m_alphaAllLinkButton.Font.Bold = true;

      if(m_txtSearchBox != null)
        m_txtSearchBox.Text = string.Empty;
      SearchText = string.Empty;
      SelectedLetter = string.Empty;

      if (AlphabeticalListClick != null) {
        // At this point SelectedLetter is empty, so handlers receive an empty string to mean
        // "All".
        AlphabeticalListClick(this, new AlphabeticalListClickEventArgs(SelectedLetter));
      }
    }


    public void EnsureChildrenControls() {
      EnsureChildControls();
    }


    /// <summary>
    /// Compares each link's Text with strLetter using case-sensitive ordinal equality. Returns null
    /// if nothing matches.
    /// </summary>
    public LinkButton FindLinkForLetter(string strLetter) {
      foreach (Control ctrl in m_tcAlphaListCell.Controls) {
        if (ctrl is LinkButton) {
          LinkButton lb = ctrl as LinkButton;
          if (lb.Text.Equals(strLetter)) {
            return lb;
          }
        }
      }

      return null;
    }

    private void link_Click(object sender, EventArgs e) {

      // The previous letter has its bold cleared before the clicked one is set, so only one letter
      // is ever shown in bold.
      if (!string.IsNullOrEmpty(SelectedLetter)) {
        LinkButton last = FindLinkForLetter(SelectedLetter);
        last.Font.Bold = false;
      }
        
      AllSelected = false;
      if (m_alphaAllLinkButton != null)
        m_alphaAllLinkButton.Font.Bold = false;

      LinkButton lbClicked = (sender as LinkButton);
      lbClicked.Font.Bold = true;

      // The letter comes from the clicked link's Text, which is always one of 'A' to 'Z'.
      SelectedLetter = lbClicked.Text;

      if (AlphabeticalListClick != null) {
        AlphabeticalListClick(this, new AlphabeticalListClickEventArgs(SelectedLetter));
      }
    }

    #region IPostBackEventHandler Members
    /// <summary>
    /// Reached through the Enter-key postback. m_txtSearchBox is only created when ShowSearchBox is
    /// true, and this sets m_bEventsFired so OnPreRender does not raise SearchClick a second time.
    /// </summary>
    public void RaisePostBackEvent(string eventArgument) {
      if (SearchClick != null) {
        SearchText = m_txtSearchBox.Text;

        SearchClick(this, new SearchEventArgs(SearchText));
        m_bEventsFired = true;
      }
    }
    #endregion
  }
}
