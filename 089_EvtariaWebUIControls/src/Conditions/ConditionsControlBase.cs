/*
 * Abstract web control that renders a tree of XslConditionGroup and XslCondition items as nested
 * tables and adds client-side selection to them. GetWebControlConditions recurses through the
 * groups: a visible group gets a drop-down menu cell whose entries post back an action prefix plus
 * the group id, and each condition gets its own table with an optional image cell and a template
 * cell. Each condition table is tagged with temporary attributes when it is built; at its
 * PreRender those are turned into an onclick call to the client function
 * ConditionsControlSelectCondition, whose arguments depend on ConditionSelectionMode.
 * RenderContents then writes a hidden input that carries the selected condition ids. On a later
 * request, ExtractSelectedRowIdentifiersFromPost reads that field back as a semicolon-separated
 * list and parses it into the selected-id array. The protected build, hook and selection methods
 * are not called from inside this class; derived classes drive them.
 */
namespace Evtaria.Web.UI.Controls.Conditions
{
  using Evtaria.Web.UI.Controls.DropDownMenu;
  using Evtaria.Xml.Xsl;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;

  /// <summary>
  /// A server control that builds a html condition builder tree. This control is not intented to be used stand-alone!
  /// </summary>
  public abstract class ConditionsControlBase : WebControl
  {
    #region Definitions

    /// <summary>
    /// Identifies how conditions can be selected and how selection is handled
    /// </summary>
    public enum ConditionSelectionModes
    {
      /// <summary>
      /// No selection: RenderContents writes no hidden field and no condition table gets a click
      /// handler.
      /// </summary>
      None = 0,
      /// <summary>
      /// Single selection handled in the browser only; the click script gets no postback reference.
      /// </summary>
      ClientSingle = 1,
      /// <summary>
      /// Multiple selection in the browser, with no Ctrl key needed.
      /// </summary>
      ClientMultiple = 2,
      /// <summary>
      /// Multiple selection in the browser, using the Ctrl key.
      /// </summary>
      ClientMultipleControlKey = 3,
      /// <summary>
      /// A click posts back "Select$" plus the condition id, multiple selection with the Ctrl key
      /// is allowed in the browser, and the hidden field starts out with the current ids.
      /// </summary>
      ServerSingleClientMultipleControlKey = 4,
      /// <summary>
      /// A click posts back "Select$" plus the condition id, with single selection only; the hidden
      /// field starts out with the current ids.
      /// </summary>
      ServerSingle = 5,
    }

    #endregion
    #region Constants

    /// <summary>
    /// Attribute written on each selectable condition table, holding its condition id.
    /// </summary>
    private const string NODE_ATTRIBUTE_IDENTIFIER = "RowIdentifier";

    /// <summary>
    /// Attribute that holds the class a condition table shows when it is not selected; the selected
    /// class is swapped for the plain container class before it is stored.
    /// </summary>
    private const string NODE_ATTRIBUTE_ORIGINAL_CSS_CLASS = "OriginalCssClass";

    /// <summary>
    /// ViewState key formats that take the control ID, for example ID "Cond" gives
    /// "Cond_VIEWSTATE_KEY_XSL_CONDITIONS".
    /// </summary>
    internal const string VIEWSTATE_KEY_XSL_CONDITIONS = "{0}_VIEWSTATE_KEY_XSL_CONDITIONS";

    internal const string VIEWSTATE_KEY_TAG = "{0}_VIEWSTATE_KEY_TAG";

    /// <summary>
    /// Unlike the other two keys there is no underscore after the ID: "Cond" gives
    /// "CondVIEWSTATE_KEY_PREVIOUS_REQUEST".
    /// </summary>
    internal const string VIEWSTATE_KEY_PREVIOUS_REQUEST = "{0}VIEWSTATE_KEY_PREVIOUS_REQUEST";

    /// <summary>
    /// Postback argument prefixes; the group or condition id is appended, so inserting into group 7
    /// posts back "InsertCondition$7".
    /// </summary>
    internal const string POSTBACK_ACTION_CONDITIONGROUP_InsertCondition = "InsertCondition$";

    internal const string POSTBACK_ACTION_CONDITIONGROUP_ChangeLinkType = "ChangeLinkType$";

    internal const string POSTBACK_ACTION_CONDITIONGROUP_UngroupConditions = "UngroupConditions$";

    internal const string POSTBACK_ACTION_CONDITION_RemoveCondition = "RemoveCondition$";

    /// <summary>
    /// Row id format for a condition, for example condition 5 gives "ConditionRow_5".
    /// </summary>
    private const string ID_CONDITION_ROW = "ConditionRow_{0}";

    private const string ID_CONDITION_TABLE = "ConditionTable_{0}";
    #endregion
    #region Data members

    // Layout
    private string m_strIdMenuConditionGroup = "";
    private string m_strIdMenuCondition = "";
    private string m_strCssClassConditionGroupContainer = "";
    private string m_strCssClassConditionRow = "";
    private string m_strCssClassConditionContainer = "";
    private string m_strCssClassConditionContainerReadOnly = "";
    private string m_strCssClassConditionContainerSelected = "";
    private string m_strCssClassConditionMenuContainer = "";
    private string m_strCssClassConditionContentContainer = "";

    // Appearance
    private string m_strImageUrlMenuConditionGroupRoot = "";
    /// <summary>
    /// When an image URL is left empty, the menus use the embedded arrow images instead.
    /// </summary>
    private string m_strImageUrlMenuCondition = "";


    // Selections
    protected Condition m_SelectedCondition = null; // handled in multiple selection mode as refereence for the last clicked condition

    /// <summary>
    /// Not assigned anywhere in this class; it is exposed through SelectedConditionPreviousRequest.
    /// </summary>
    protected Condition m_SelectedConditionPreviousRequest = null; // references the saved condition from a previous request

    /// <summary>
    /// Raw semicolon-separated id list such as "3;7", read from the hidden field and written back
    /// into it in the server modes.
    /// </summary>
    protected string m_strSelectedConditionIdentifiers = "";

    /// <summary>
    /// The default of None means tables get no click behaviour and no hidden field until a mode is
    /// set.
    /// </summary>
    private ConditionSelectionModes m_ConditionSelectionMode = ConditionSelectionModes.None;
    /// <summary>
    /// Stays null until a parse succeeds; ResetSelectedCondition sets it to an empty array, and
    /// SelectedConditionIdentifier gives -1 in either case.
    /// </summary>
    private int[] m_arraySelectedConditionIdentifiers = null;
    protected int[] m_arraySelectedConditionIdentifiersPreviousRequest = null;

    /// <summary>
    /// When false, read-only conditions get no click handler, so they cannot be selected.
    /// </summary>
    private bool m_bReadOnlyConditionsSelectable = true;


    // Behaviour
    private string m_strClientCallbackOnMultipleSelections = "";
    private string m_strClientCallbackOnEmptySelection = "";
    /// <summary>
    /// Passed unquoted to the client script as a number; the default -1 is sent as is.
    /// </summary>
    private int m_nClientSingleSelectionAutoPostbackDelay = -1;
    #endregion
    #region Common Properties

    // Layout
    [Category("Layout")]
    [Description("The Id that the menu for condition groups will get.")]
    public string IdMenuConditionGroup
    {
      set
      {
        m_strIdMenuConditionGroup = value;
      }
      get
      {
        return m_strIdMenuConditionGroup;
      }
    }

    [Category("Layout")]
    [Description("The Id that the menu for single conditions will get.")]
    public string IdMenuCondition
    {
      set
      {
        m_strIdMenuCondition = value;
      }
      get
      {
        return m_strIdMenuCondition;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container control that hosts a condition group.")]
    public string CssClassConditionGroupContainer
    {
      set
      {
        m_strCssClassConditionGroupContainer = value;
      }
      get
      {
        return m_strCssClassConditionGroupContainer;
      }
    }

    [Category("Layout")]
    [Description("The css class of the main condition row.")]
    public string CssClassConditionRow
    {
      set
      {
        m_strCssClassConditionRow = value;
      }
      get
      {
        return m_strCssClassConditionRow;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container control that hosts single condition.")]
    public string CssClassConditionContainer
    {
      set
      {
        m_strCssClassConditionContainer = value;
      }
      get
      {
        return m_strCssClassConditionContainer;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container control that hosts single read-only condition.")]
    public string CssClassConditionContainerReadOnly
    {
      set
      {
        m_strCssClassConditionContainerReadOnly = value;
      }
      get
      {
        return m_strCssClassConditionContainerReadOnly;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container control that hosts single selected condition.")]
    public string CssClassConditionContainerSelected
    {
      set
      {
        m_strCssClassConditionContainerSelected = value;
      }
      get
      {
        return m_strCssClassConditionContainerSelected;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container control that hosts the menu of a single condition.")]
    public string CssClassConditionMenuContainer
    {
      set
      {
        m_strCssClassConditionMenuContainer = value;
      }
      get
      {
        return m_strCssClassConditionMenuContainer;
      }
    }

    [Category("Layout")]
    [Description("The css class of the container that holds the evaluation expression.")]
    public string CssClassConditionContentContainer
    {
      set
      {
        m_strCssClassConditionContentContainer = value;
      }
      get
      {
        return m_strCssClassConditionContentContainer;
      }
    }


    // Appearance
    [Category("Appearance")]
    [Description("A Url of an image to be displayed in the root menu of a condition group.")]
    public string ImageUrlMenuConditionGroupRoot
    {
      set
      {
        m_strImageUrlMenuConditionGroupRoot = value;
      }
      get
      {
        return m_strImageUrlMenuConditionGroupRoot;
      }
    }

    [Category("Appearance")]
    [Description("A Url of an image to be displayed in the root menu of a condition.")]
    public string ImageUrlMenuCondition
    {
      set
      {
        m_strImageUrlMenuCondition = value;
      }
      get
      {
        return m_strImageUrlMenuCondition;
      }
    }


    // Selection

    /// <summary>
    /// The last clicked condition will be referenced here.
    /// </summary>
    public Condition SelectedCondition { get { return m_SelectedCondition; } }

    /// <summary>
    /// The last clicked condition in the previous request will be referenced here.
    /// </summary>
    public Condition SelectedConditionPreviousRequest { get { return m_SelectedConditionPreviousRequest; } }

    /// <summary>
    /// Read both while condition tables are built and at their PreRender, so the mode in force at
    /// PreRender decides the click script.
    /// </summary>
    public ConditionSelectionModes ConditionSelectionMode
    {
      set { m_ConditionSelectionMode = value; }
      get { return m_ConditionSelectionMode; }
    }

    // Behaviour
    [Category("Behaviour")]
    public string ClientCallbackOnMultipleSelections
    {
      set { m_strClientCallbackOnMultipleSelections = value; }
      get { return m_strClientCallbackOnMultipleSelections; }
    }

    [Category("Behaviour")]
    public string ClientCallbackOnEmptySelection
    {
      set { m_strClientCallbackOnEmptySelection = value; }
      get { return m_strClientCallbackOnEmptySelection; }
    }

    [Category("Behaviour")]
    public int ClientSingleSelectionAutoPostbackDelay
    {
      set { m_nClientSingleSelectionAutoPostbackDelay = value; }
      get { return m_nClientSingleSelectionAutoPostbackDelay; }
    }

    public int[] SelectedConditionIdentifiers
    {
      get { return m_arraySelectedConditionIdentifiers; }
    }

    /// <summary>
    /// Returns the first selected id, or -1 when there is none; for example [4, 9] gives 4, and
    /// null or an empty array gives -1.
    /// </summary>
    public int SelectedConditionIdentifier
    {
      get
      {
        if (m_arraySelectedConditionIdentifiers != null && m_arraySelectedConditionIdentifiers.Length > 0)
        {
          return m_arraySelectedConditionIdentifiers[0];
        }

        return -1;
      }
    }

    public int[] SelectedConditionIdentifiersPreviousRequest
    {
      get { return m_arraySelectedConditionIdentifiersPreviousRequest; }
    }

    /// <summary>
    /// Same rule as SelectedConditionIdentifier, applied to the array from the previous request.
    /// </summary>
    public int SelectedConditionIdentifierPreviousRequest
    {
      get
      {
        if (m_arraySelectedConditionIdentifiersPreviousRequest != null && m_arraySelectedConditionIdentifiersPreviousRequest.Length > 0)
        {
          return m_arraySelectedConditionIdentifiersPreviousRequest[0];
        }

        return -1;
      }
    }

    /// <summary>
    /// You can set this value to false if you don't want the user to be able to select conditions that don't have 
    /// a selctable tag attached.
    /// </summary>
    public bool ReadOnlyConditionsSelectable
    {
      set { m_bReadOnlyConditionsSelectable = value; }
      get { return m_bReadOnlyConditionsSelectable; }
    }
    #endregion
    #region Properties

    /// <summary>
    /// hidden form field Id
    /// </summary>
    protected string IdControlHiddenFieldSelectedRows
    {
      // Serves as the hidden input's name and id, as the form key when the post is read back, and
      // as an argument to the click script; for example ID "Cond" gives
      // "Cond_ID_HIDDENFIELD_ROWSELECT".
      get { return this.ID + "_ID_HIDDENFIELD_ROWSELECT"; }
    }

    protected string ViewStateKeyXslConditions
    {
      // The ViewState keys include the control ID, so instances with different IDs use different
      // keys.
      get { return String.Format(VIEWSTATE_KEY_XSL_CONDITIONS, this.ID); }
    }

    protected string ViewStateKeyTag
    {
      get { return String.Format(VIEWSTATE_KEY_TAG, this.ID); }
    }

    protected string ViewStateKeySelectedConditionsPreviousRequest
    {
      get { return String.Format(VIEWSTATE_KEY_PREVIOUS_REQUEST, this.ID); }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Hook called for each condition before its row is built; an override can change Visible,
    /// ReadOnly, ImageUrl or ConditionTemplate, and a condition left invisible is skipped.
    /// </summary>
    protected virtual void OnConditionPreCreation(Condition condition) { }

    /// <summary>
    /// Overridden base implementation to write additional html to output.
    /// </summary>
    /// <param name="writer"></param>
    protected override void RenderContents(HtmlTextWriter writer)
    {
      // The base content is rendered first, so the hidden input comes after the condition markup.
      base.RenderContents(writer);

      if (this.ConditionSelectionMode == ConditionSelectionModes.None)
      {
        return;
      }

      // In the client-only modes the field starts blank, so no earlier selection is carried in it.
      string sConditionIdentifiers = " "; // space char is needed!

      if (this.ConditionSelectionMode == ConditionSelectionModes.ServerSingle ||
        this.ConditionSelectionMode == ConditionSelectionModes.ServerSingleClientMultipleControlKey)
      {
        // In the server modes the posted ids are echoed back, so the selection survives the round
        // trip.
        sConditionIdentifiers = m_strSelectedConditionIdentifiers;
      }

      LiteralControl lit = new LiteralControl();
      lit.Text =
        @"<input type=""hidden"" name=""{0}"" id=""{0}"" value=""{1}"" />";
      // Both values are attribute-encoded, so a quote in the ID or in the id list cannot break out
      // of the attribute.
      lit.Text = String.Format(lit.Text, HttpUtility.HtmlAttributeEncode(this.IdControlHiddenFieldSelectedRows), HttpUtility.HtmlAttributeEncode(sConditionIdentifiers));

      // The literal is rendered straight to the writer and never joins the Controls collection.
      lit.RenderControl(writer);

    }

    /// <summary>
    /// Generates the html structure to display all conditions from an XML-conditions-source
    /// </summary>
    /// <param name="conditions"></param>
    /// <returns></returns>
    protected virtual Table GetWebControlConditions(XslConditionGroup conditions)
    {
      // Builds one table for a group and calls itself for each nested group. When the group is
      // visible, the first row starts with the group menu cell spanning conditions.Count rows, and
      // the first rendered item shares that row.
      Table tableConditions = new Table();
      tableConditions.CssClass = this.CssClass;
      tableConditions.CellPadding = 0;
      tableConditions.CellSpacing = 0;
      // The table's own state is kept out of ViewState.
      tableConditions.EnableViewState = false;

      TableRow row = null;
      bool bIsFirstRow = true;
      int i = 0;

      // render every condition group
      row = new TableRow();

      if (conditions.IsVisible)
      {
        // rowspan is number of rows in condition group ( = the number of items in "conditions" )
        if ((i = row.Cells.Add(new TableCell())) >= 0)
        {
          row.Cells[i].RowSpan = conditions.Count;
          row.Cells[i].Controls.Add(GetWebControlConditionGroup(conditions));
          row.Cells[i].CssClass = this.CssClassConditionGroupContainer;
        }
      }


      // Items are split by type, so all conditions of a group are listed above its nested groups;
      // for example items [group A, condition 1, condition 2] give rows condition 1, condition 2,
      // group A.
      List<XslConditionGroup> sortedConditionGroups = new List<XslConditionGroup>();
      List<XslCondition> sortedConditions = new List<XslCondition>();
      foreach (object conditionItem in conditions)
      {
        if (conditionItem is XslCondition)
        {
          sortedConditions.Add(conditionItem as XslCondition);
        }
        else if (conditionItem is XslConditionGroup)
        {
          sortedConditionGroups.Add(conditionItem as XslConditionGroup);
        }
      }

      foreach (XslCondition condition in sortedConditions)
      {
        Condition c = new Condition(condition);
        // The hook runs before the visibility check, so it can hide the condition it receives.
        OnConditionPreCreation(c);

        if (!c.Visible)
        {
          continue;
        }

        // Only the first rendered item reuses the row that may already hold the menu cell; every
        // later item gets a new row.
        if (!bIsFirstRow)
        {
          row = new TableRow();
        }

        if ((i = row.Cells.Add(new TableCell())) >= 0)
        {
          row.Cells[i].Controls.Add(GetWebControlSingleCondition(condition, c));

          // make pretty: assign row style class if condition group is visible
          if (conditions.IsVisible)
          {
            // The row class is set only inside a visible group, so a hidden group's items get no
            // row class.
            row.Cells[i].CssClass = this.CssClassConditionRow;
          }
        }

        tableConditions.Rows.Add(row);
        bIsFirstRow = false;
      }

      foreach (XslConditionGroup conditionGroup in sortedConditionGroups)
      {
        if (!bIsFirstRow)
        {
          row = new TableRow();
        }

        if ((i = row.Cells.Add(new TableCell())) >= 0)
        {
          // The nested group builds its own complete table, with its own menu if it is visible.
          row.Cells[i].Controls.Add(GetWebControlConditions(conditionGroup));

          // make pretty: assign row style class if condition group is visible
          if (conditions.IsVisible)
          {
            row.Cells[i].CssClass = this.CssClassConditionRow;
          }
        }

        tableConditions.Rows.Add(row);
        bIsFirstRow = false;
      }

      // A visible group without rendered items still needs its menu row.
      if (bIsFirstRow && conditions.IsVisible)
      {
        // This row holds only the menu cell. When the group is invisible and nothing rendered, the
        // row is dropped and the table stays empty.
        tableConditions.Rows.Add(row);
      }

      return tableConditions;
    }

    /// <summary>
    /// Generates the html structure to display all conditions of a condition group without special group selection components (like menu)
    /// </summary>
    protected virtual Table GetWebControlConditionGroup(XslConditionGroup conditions)
    {
      // Wraps the group's drop-down menu in a single-cell, borderless table that the group's menu
      // cell holds.
      Table group = new Table();
      group.CellPadding = 0;
      group.CellSpacing = 0;

      TableRow row = new TableRow();
      int i = 0;

      i = row.Cells.Add(new TableCell());
      row.Cells[i].Controls.Add(GetWebControlMenuConditionGroup(conditions));
      row.Cells[i].RowSpan = 3;

      group.Rows.Add(row);

      return group;
    }

    /// <summary>
    /// Generate the html code that displays a single condition header
    /// </summary>
    /// <returns></returns>
    protected virtual Table GetWebControlSingleCondition(XslCondition condition, Condition conditionDisplay)
    {
      // The class is chosen by precedence: selected beats read-only, which beats the plain
      // container class.
      Table table = new Table();
      table.CellPadding = 0;
      table.CellSpacing = 0;
      table.CssClass = this.CssClassConditionContainer;

      // Read-only flag and id travel as temporary attributes to SingleConditionTable_PreRender,
      // which reads the selection settings at that point rather than now, then removes the
      // attributes.
      table.Attributes.Add("_temp_readonly", conditionDisplay.ReadOnly.ToString());
      table.Attributes.Add("_temp_conditionid", condition.ID.ToString());
      table.PreRender += new EventHandler(SingleConditionTable_PreRender);

      if (conditionDisplay.ReadOnly)
      {
        table.CssClass = this.CssClassConditionContainerReadOnly;
      }

      // Only the first selected id gets the selected class; the -1 check keeps a condition whose
      // ID is -1 from matching the no-selection value.
      if (condition.ID == this.SelectedConditionIdentifier && this.SelectedConditionIdentifier != -1)
      {
        table.CssClass = this.CssClassConditionContainerSelected;
      }

      TableRow row = new TableRow();
      row.ID = String.Format(ID_CONDITION_ROW, condition.ID);
      int i = 0;

      // build image cell only if an image is set
      if (!String.IsNullOrEmpty(conditionDisplay.ImageUrl))
      {
        i = row.Cells.Add(new TableCell());

        // create the image
        Image pic = new Image();
        pic.ImageUrl = conditionDisplay.ImageUrl;
        row.Cells[i].Controls.Add(pic);

        row.Cells[i].CssClass = this.CssClassConditionMenuContainer;
      }

      // The instance might not have a specific template assigned
      // If so, instantiate the default template
      if (conditionDisplay.ConditionTemplate == null)
      {
        // The default template is stored on the condition, so later calls for the same Condition
        // object reuse it.
        conditionDisplay.ConditionTemplate = new ConditionTemplateThreeElements(conditionDisplay, this);
      }


      //placing the template
      i = row.Cells.Add(new TableCell());
      // The template adds its controls into the content cell, and that cell then gets the content
      // class.
      conditionDisplay.ConditionTemplate.InstantiateIn(row.Cells[i]);
      row.Cells[i].CssClass = this.CssClassConditionContentContainer;

      table.Rows.Add(row);

      return table;
    }

    /// <summary>
    /// Generates the menu control that is used in a condition group
    /// </summary>
    /// <returns></returns>
    protected virtual DropDownMenuControl GetWebControlMenuConditionGroup(XslConditionGroup conditions)
    {
      // The root item shows the group's current link type, and each of the three sub-items posts
      // back its action prefix plus this group's id.
      DropDownMenuControl menu = new DropDownMenuControl();
      menu.CssID = this.IdMenuConditionGroup;

      DropDownMenuItem rootItem = new DropDownMenuItem();
      rootItem.SubItems.ShowBackgroundImage = false;
      rootItem.NavigateURL = @"#"; // the rounded boarder will be lost, not recommended
      // OR gives the OR label; any other link type gives the AND label.
      rootItem.Name = (conditions.ConditionsLinkType == XslConditionGroup.LinkType.OR) ? StringTable.CONDITION_TYPE_OR : StringTable.CONDITION_TYPE_AND;
      // An embedded arrow image is the default, and ImageUrlMenuConditionGroupRoot replaces it
      // when set.
      rootItem.ImageUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), WebResources.RESOURCE_arrow_down_centered_gif);
      if (!String.IsNullOrEmpty(this.ImageUrlMenuConditionGroupRoot))
      {
        rootItem.ImageUrl = this.ImageUrlMenuConditionGroupRoot;
      }

      DropDownMenuItem subItem = null;
      string strHref = "";

      // add the "add condition"-menu-entry
      strHref = this.Page.ClientScript.GetPostBackClientHyperlink(this,
        POSTBACK_ACTION_CONDITIONGROUP_InsertCondition + conditions.ID.ToString());
      subItem = new DropDownMenuItem(StringTable.ACTION_CONDITIONGROUP_InsertCondition, strHref);
      rootItem.SubItems.Add(subItem);


      // add the "group by"-menu-entry
      strHref = this.Page.ClientScript.GetPostBackClientHyperlink(this,
        POSTBACK_ACTION_CONDITIONGROUP_ChangeLinkType + conditions.ID.ToString());
      subItem = new DropDownMenuItem();
      subItem.NavigateURL = strHref;
      // The entry offers the opposite link type: AND shows ChangeToOr, and any other type shows
      // ChangeToAnd.
      subItem.Name = (conditions.ConditionsLinkType == XslConditionGroup.LinkType.AND) ? StringTable.ACTION_CONDITIONGROUP_ChangeToOr : StringTable.ACTION_CONDITIONGROUP_ChangeToAnd;
      rootItem.SubItems.Add(subItem);

      // add the "ungroup"-menu-item
      strHref = this.Page.ClientScript.GetPostBackClientHyperlink(this,
        POSTBACK_ACTION_CONDITIONGROUP_UngroupConditions + conditions.ID.ToString());
      subItem = new DropDownMenuItem(StringTable.ACTION_CONDITIONGROUP_UngroupConditions,
        strHref);
      rootItem.SubItems.Add(subItem);

      menu.MenuItems.Add(rootItem);

      return menu;
    }

    /// <summary>
    /// Builds the per-condition menu with a single remove entry that posts back "RemoveCondition$"
    /// plus the condition id; the row builder in this class does not add it.
    /// </summary>
    protected virtual DropDownMenuControl GetWebControlMenuSingleCondition(XslCondition condition)
    {
      DropDownMenuControl menu = new DropDownMenuControl();
      menu.CssID = this.IdMenuCondition;

      DropDownMenuItem rootItem = new DropDownMenuItem();
      rootItem.SubItems.ShowBackgroundImage = false;
      rootItem.NavigateURL = @"#"; // the rounded boarder will be lost, not recommended
      // Uses the plain arrow, not the centered one used by group menus, unless
      // ImageUrlMenuCondition is set.
      rootItem.ImageUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), WebResources.RESOURCE_arrow_down_gif);
      if (!String.IsNullOrEmpty(this.ImageUrlMenuCondition))
      {
        rootItem.ImageUrl = this.ImageUrlMenuCondition;
      }

      DropDownMenuItem subItem = null;
      string strHref = "";

      //add "remove condition"-menu-entry
      strHref = this.Page.ClientScript.GetPostBackClientHyperlink(this,
        POSTBACK_ACTION_CONDITION_RemoveCondition + condition.ID.ToString());
      subItem = new DropDownMenuItem(StringTable.ACTION_CONDITION_RemoveCondition, strHref);
      rootItem.SubItems.Add(subItem);

      menu.MenuItems.Add(rootItem);

      return menu;
    }

    /// <summary>
    /// Provide tagging code for single mouse click behaviour on condition table components
    /// </summary>
    void SingleConditionTable_PreRender(object sender, EventArgs e)
    {
      if (!(sender is Table))
      {
        return;
      }

      Table table = sender as Table;

      // The parses rely on both attributes set in GetWebControlSingleCondition; a table without
      // them would throw here.
      bool bConditionIsReadOnly = Boolean.Parse(table.Attributes["_temp_readonly"]);
      int nConditionId = int.Parse(table.Attributes["_temp_conditionid"]);


      // A click handler is added to writable conditions, and to read-only ones only while
      // ReadOnlyConditionsSelectable is true.
      if (this.ReadOnlyConditionsSelectable || !bConditionIsReadOnly)
      {
        this.TagConditionSelectionBehaviourToRow(ref table, nConditionId);
      }

      // Removing the temporary attributes keeps them out of the rendered HTML.
      table.Attributes.Remove("_temp_readonly");
      table.Attributes.Remove("_temp_conditionid");
    }

    /// <summary>
    /// Adds the onclick call, the id attribute, the original-class attribute and text-selection
    /// blocking to one condition table.
    /// </summary>
    private void TagConditionSelectionBehaviourToRow(ref Table tableConditionContainer, int nConditionId)
    {
      if (this.ConditionSelectionMode == ConditionSelectionModes.None)
      {
        return;
      }

      string strCallUserCallbackJs =
        "ConditionsControlSelectCondition('{0}', '{1}', '{2}', '{3}', '{4}', {5}, {6}, '{7}', '{8}', {9}, '{10}', '{11}', event)";

      string strPostbackUniqueId = "";
      string sAllowMultipleSelection = "false";
      string sMultipleSelectionWithCtrlKey = "false";

      // Flags by mode: ClientMultiple gives multiple true and Ctrl false, ClientMultipleControlKey
      // and ServerSingleClientMultipleControlKey give both true, and every other mode leaves both
      // false.
      if (this.ConditionSelectionMode == ConditionSelectionModes.ClientMultipleControlKey ||
          this.ConditionSelectionMode == ConditionSelectionModes.ServerSingleClientMultipleControlKey ||
          this.ConditionSelectionMode == ConditionSelectionModes.ClientMultiple)
      {
        sAllowMultipleSelection = "true";

        if (this.ConditionSelectionMode == ConditionSelectionModes.ClientMultipleControlKey ||
          this.ConditionSelectionMode == ConditionSelectionModes.ServerSingleClientMultipleControlKey)
        {
          sMultipleSelectionWithCtrlKey = "true";
        }

      }

      if (this.ConditionSelectionMode == ConditionSelectionModes.ServerSingleClientMultipleControlKey ||
          this.ConditionSelectionMode == ConditionSelectionModes.ServerSingle)
      {
        // Only the server modes get a postback reference, carrying "Select$" plus the condition
        // id; in the client modes the argument stays an empty string.
        strPostbackUniqueId = this.Page.ClientScript.GetPostBackEventReference(this, "Select$" + nConditionId.ToString(), false);

        // Single quotes are escaped because the reference is placed inside a single-quoted
        // argument of the click call.
        strPostbackUniqueId = strPostbackUniqueId.Replace(@"'", @"\'");
      }

      // Arguments 5, 6 and 9 are left unquoted, so they reach the script as the literals true or
      // false and a number such as -1.
      string strFinalCode = String.Format(strCallUserCallbackJs, this.CssClassConditionContainer, this.CssClassConditionContainerReadOnly, this.CssClassConditionContainerSelected,
        this.IdControlHiddenFieldSelectedRows, strPostbackUniqueId, sAllowMultipleSelection, sMultipleSelectionWithCtrlKey,
        this.ClientCallbackOnMultipleSelections, this.ClientCallbackOnEmptySelection, this.ClientSingleSelectionAutoPostbackDelay.ToString(),
        tableConditionContainer.ClientID, this.ClientID);

      tableConditionContainer.Attributes.Add("onclick", strFinalCode);

      // For singleclient-case initial selection is handled by form post processing and javascript saves track of upgraded identifier
      // When clientside switching to multiple selection it is important to know which ids are initially selected because single client selection mode
      // associates every selection change with highlight-change of single row. Control does no longer know previously or current selected rows (only in multiple selection mode)
      tableConditionContainer.Attributes.Add(NODE_ATTRIBUTE_IDENTIFIER, nConditionId.ToString());

      string strOriginalClass = tableConditionContainer.CssClass;
      // A table built as selected stores the plain container class instead, giving the client a
      // class to restore when it deselects the table.
      if (strOriginalClass == this.CssClassConditionContainerSelected)
      {
        strOriginalClass = this.CssClassConditionContainer;
      }

      tableConditionContainer.Attributes.Add(NODE_ATTRIBUTE_ORIGINAL_CSS_CLASS, strOriginalClass);

      // text selecion prevention
      tableConditionContainer.Attributes.Add("onselectstart", "return false;");
      tableConditionContainer.Style.Add("-moz-user-select", "none");
    }

    /// <summary>
    /// Tranforms string list into integer array
    /// </summary>
    protected void ParseSelectedRowIdentifiers()
    {
      // Splits on ';' and drops empty entries, so "3;;7;" gives [3, 7]. Null or an empty string
      // leaves the array untouched.
      try
      {
        if (!String.IsNullOrEmpty(m_strSelectedConditionIdentifiers))
        {
          List<int> lsSelectedIdentifiers = new List<int>();

          string[] arrayConditionIds = m_strSelectedConditionIdentifiers.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
          foreach (string strConditionId in arrayConditionIds)
          {
            // If any entry is not an integer, the exception is swallowed and the array keeps its
            // previous value; the single space written in the client modes ends up the same way.
            lsSelectedIdentifiers.Add(int.Parse(strConditionId));
          }

          m_arraySelectedConditionIdentifiers = lsSelectedIdentifiers.ToArray();
        }
      }
      catch (Exception) { }
    }

    /// <summary>
    /// Gets current selected ids from post and stores the data in internal associated data-structure. 
    /// Also calls method to parse condition id's to integer array representation.
    /// </summary>
    protected void ExtractSelectedRowIdentifiersFromPost()
    {
      // The form value is null when the field was not posted; parsing then leaves the array as it
      // was.
      m_strSelectedConditionIdentifiers = this.Page.Request.Form[this.IdControlHiddenFieldSelectedRows];
      this.ParseSelectedRowIdentifiers();
    }

    /// <summary>
    /// Clear selection
    /// </summary>
    protected void ResetSelectedCondition()
    {
      m_SelectedCondition = null;
      m_strSelectedConditionIdentifiers = "";
      // An empty array rather than null, which SelectedConditionIdentifier also reports as -1.
      m_arraySelectedConditionIdentifiers = new int[0];
    }
    #endregion
  }
}
