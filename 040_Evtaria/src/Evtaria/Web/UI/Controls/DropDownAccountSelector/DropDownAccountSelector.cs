/*
 * Renders a single-value account picker as an ASP.NET server control: a one-row table shows the
 * current choice, and an AjaxControlToolkit PopupControlExtender opens a panel of TreeListItem
 * entries beneath it, all inside an UpdatePanel. The selection is kept in a State object built
 * over ViewState, so it survives postbacks while CreateChildControls rebuilds the child controls
 * from it on each request. Clicking an item posts its value back to RaisePostBackEvent. That
 * method looks the value up in the item tree, or parses a ';'-separated argument, then stores the
 * result and raises SelectionChanged or SelectionInvalid. GetPolicyAddress turns the stored
 * selection into a PolicyAddress.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using AjaxControlToolkit;
using Evtaria.Common;

namespace Evtaria.Web.UI.Controls.DropDownAccountSelector
{
    /// <summary>
    /// Server control that is also the postback target for its own client script. Item clicks and
    /// the composition link both arrive here through IPostBackEventHandler.RaisePostBackEvent.
    /// </summary>
    [ToolboxData("<{0}:DropDownAccountSelector runat=server></{0}:DropDownAccountSelector>")]
    public class DropDownAccountSelector : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Created in the constructor over this control's ViewState. Every selection and mode
        /// property below reads and writes its values through it by string key.
        /// </summary>
        private State m_state;

        // Register the name of the events the control is providing
        public event EventHandler EventParameterEdit;
        /// <summary>
        /// Raised after a selection is stored, either from an item found in the tree or from a
        /// parsed postback argument of at least three parts.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised when a non-empty argument matches no item and splits into fewer than three ';'
        /// parts. In that case the stored selection is left unchanged.
        /// </summary>
        public event EventHandler SelectionInvalid;

        /// <summary>
        /// Postback argument used by LinkValue. It is checked before any item lookup, so an item
        /// whose Value equals this string would raise EventParameterEdit instead of being selected.
        /// </summary>
        private const string EVENTPARAMETER_CLICKED = "EventParameterClicked";

        public string CssMainTable { get; set; }

        public string CssValueCell { get; set; }
        public string CssValueCellDisabled { get; set; }
        public string CssDropDownCell { get; set; }
        public string CssDropDownCellDisabled { get; set; }

        public string CssLookupPanel { get; set; }
        public string CssLookupSubPanels { get; set; }
        public string CssLookupButton { get; set; }

        public string CssItem { get; set; }
        public string CssItemSearch { get; set; }
        public string CssItemSearchWatermark { get; set; }
        public string CssItemText { get; set; }
        public string CssItemInput { get; set; }
        public string CssItemImage { get; set; }
        public string CssItemCompositionLink { get; set; }

        public string ImageUrlUser { get; set; }
        public string ImageUrlTeam { get; set; }
        public string ImageUrlSchedule { get; set; }
        public string ImageUrlFeed { get; set; }
        public string ImageUrlCloudTeam { get; set; }
        public string ImageUrlEventParameter { get; set; }
        public string ImageUrlEmptyValue { get; set; }

        protected State State { get { return m_state; } }

        #region Controls and Extenders

        // Popup panel
        private Panel m_lookupPanel;
        /// <summary>
        /// Each child control below is created once on first access and then cached, so repeated
        /// uses in CreateChildControls refer to the same instance. Their IDs come from ClientID at
        /// the moment of first access. The popup panel is two pixels narrower than the control:
        /// with the default width of 80 it is 78 pixels wide, and it scrolls vertically.
        /// </summary>
        public Panel LookupPanel
        {
            get
            {
                if (m_lookupPanel == null)
                {
                    m_lookupPanel = new Panel
                    {
                        ID = string.Format("{0}_LookupPanel", ClientID),
                        Width = new Unit(this.Width.Value - 2, UnitType.Pixel),
                        CssClass = this.CssLookupPanel,
                        ScrollBars = ScrollBars.Vertical,
                    };
                }
                return m_lookupPanel;
            }
        }

        private UpdatePanel m_mainUpdatePanel;
        /// <summary>
        /// UpdateMode Always refreshes the table and popup on every asynchronous postback, not only
        /// on postbacks raised by their own triggers.
        /// </summary>
        public UpdatePanel MainUpdatePanel
        {
            get
            {
                if (m_mainUpdatePanel == null)
                {
                    m_mainUpdatePanel = new UpdatePanel
                    {
                        ID = string.Format("{0}_LookupUpdate", ClientID),
                        UpdateMode = UpdatePanelUpdateMode.Always
                    };
                }
                return m_mainUpdatePanel;
            }
        }

        private Table m_mainTable;
        /// <summary>
        /// Width and CSS class are copied from the control when the table is first created. Later
        /// changes to Width do not resize an already created table.
        /// </summary>
        public Table MainTable
        {
            get
            {
                if (m_mainTable == null)
                {
                    m_mainTable = new Table
                    {
                        ID = string.Format("{0}_main", ClientID),
                        Width = Width,
                        CssClass = CssMainTable,
                        CellPadding = 0,
                        CellSpacing = 0
                    };
                }
                return m_mainTable;
            }
        }

        private PopupControlExtender m_lookupExtender;
        /// <summary>
        /// Reading this property also creates MainTable and LookupPanel, because their IDs are
        /// needed. The popup opens below the table, and OffsetY -1 shifts it up by one pixel.
        /// </summary>
        public PopupControlExtender LookupExtender
        {
            get
            {
                if (m_lookupExtender == null)
                {
                    m_lookupExtender = new PopupControlExtender()
                    {
                        ID = string.Format("{0}_PopupControl", ClientID),
                        TargetControlID = MainTable.ID,
                        PopupControlID = LookupPanel.ID,
                        BehaviorID = string.Format("{0}_PopupControl_LookupBehavior", ClientID),
                        Position = PopupControlPopupPosition.Bottom,
                        OffsetY = -1,
                    };
                }
                return m_lookupExtender;
            }
        }

        private TextBox m_comboTextbox;
        public TextBox ComboTextbox
        {
            get
            {
                if (m_comboTextbox == null)
                {
                    m_comboTextbox = new TextBox()
                    {
                        ID = string.Format("{0}_valueTextField", ClientID),
                        CssClass = this.CssItemInput,
                    };
                }
                return m_comboTextbox;
            }
        }

        private LinkButton m_linkValue;
        /// <summary>
        /// Falls back to the "DefaultHyperLink" class when no composition link class is set.
        /// </summary>
        public LinkButton LinkValue
        {
            get
            {
                if (m_linkValue == null)
                {
                    m_linkValue = new LinkButton()
                    {
                        ID = string.Format("{0}_valueLinkText", ClientID),
                        CssClass = string.IsNullOrEmpty(this.CssItemCompositionLink)
                            ? "DefaultHyperLink"
                            : this.CssItemCompositionLink,
                    };
                    // Clicking posts EVENTPARAMETER_CLICKED back to this control, which
                    // RaisePostBackEvent turns into EventParameterEdit. This needs Page to be set
                    // on first access.
                    m_linkValue.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(this, EVENTPARAMETER_CLICKED);
                }
                return m_linkValue;
            }
        }


        #endregion

        public string EditOverlayClientID { get; set; }
        public Evtaria.DataAccess.EA.Database.EventProvider Provider { get; set; }

        public int? EventTypeID { get; set; }
        public ExtraInfoTypes ExtraInfoType { get; set; }
        public Evtaria.Common.Definitions.EnterpriseAlert.EntityTypes EntityType { get; set; }
        public int EntityId { get; set; }

        /// <summary>
        /// An unset value counts as true, so the image is shown unless it is turned off explicitly.
        /// </summary>
        public bool ShowImageInValueField
        {
            get { return this.State["ShowImageInValueField"] == null || (bool)this.State["ShowImageInValueField"]; }
            set { this.State["ShowImageInValueField"] = value; }
        }
        /// <summary>
        /// Returns -1 while nothing has been stored.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (this.State["SelectedIndex"] != null)
                {
                    return (int)this.State["SelectedIndex"];
                }
                return (-1);
            }
            set { this.State["SelectedIndex"] = value; }
        }
        public string SelectedValue
        {
            get
            {
                if (this.State["SelectedValue"] != null)
                {
                    return (string)this.State["SelectedValue"];
                }
                return string.Empty;
            }
            set { this.State["SelectedValue"] = value; }
        }
        public string SelectedText
        {
            get
            {
                if (this.State["SelectedText"] != null)
                {
                    return (string)this.State["SelectedText"];
                }
                return string.Empty;
            }
            private set { this.State["SelectedText"] = value; }
        }
        /// <summary>
        /// Raw type string of the selection. SelectedItem maps it back to an AccountType.
        /// </summary>
        private string SelectedType
        {
            get
            {
                if (this.State["SelectedType"] != null)
                {
                    return (string)this.State["SelectedType"];
                }
                return string.Empty;
            }
            set { this.State["SelectedType"] = value; }
        }

        /// <summary>
        /// Returns 0 while unset.
        /// </summary>
        private int SelectedItemId
        {
            get { return (this.State["SelectedId"] != null) ? (int)this.State["SelectedId"] : 0; }
            set { this.State["SelectedId"] = value; }
        }

        /// <summary>
        /// Stored separately from SelectedType. CreateChildControls uses this value to decide
        /// whether to show the composition link, while SelectedItem's getter derives its type from
        /// the SelectedType string.
        /// </summary>
        public TreeListItem.AccountType SelectedItemType
        {
            get
            {
                if (this.State["SelectedItemType"] != null)
                {
                    return (TreeListItem.AccountType)this.State["SelectedItemType"];
                }
                return TreeListItem.AccountType.Unknown;
            }
            set { this.State["SelectedItemType"] = value; }
        }
        private string SelectedImageUrl
        {
            get
            {
                if (this.State["SelectedImageUrl"] != null)
                {
                    return (string)this.State["SelectedImageUrl"];
                }
                return string.Empty;
            }
            set { this.State["SelectedImageUrl"] = value; }
        }
        /// <summary>
        /// Null while unset. It is written by SetSelectedItemComposition, SetSelectedItem and the
        /// param branch of RaisePostBackEvent, but not by the SelectedItem setter.
        /// </summary>
        private TreeListItem.EventParameterComposition SelectedItemComposition
        {
            get
            {
                if (this.State["SelectedItemComposition"] != null)
                {
                    return (TreeListItem.EventParameterComposition)this.State["SelectedItemComposition"];
                }
                return null;
            }
            set { this.State["SelectedItemComposition"] = value; }
        }

        private bool SelectedItemIsComposed
        {
            get { return SelectedItemComposition != null || SelectedItem.Composition != null; }
        }

        /// <summary>
        /// SelectedItem never returns null, so an empty stored value is what yields unknown.
        /// Otherwise the item's type string is parsed, with unknown passed as the fallback.
        /// </summary>
        public PolicyAddressTypes SelectedPolicyAddressType
        {
            get
            {
                if (SelectedItem == null || string.IsNullOrEmpty(SelectedItem.Value)) return PolicyAddressTypes.unknown;
                return Evtaria.Common.Conversion.EnumHelper.ParseToEnum<PolicyAddressTypes>(SelectedItem.Type, PolicyAddressTypes.unknown);
            }
        }

        public string SelectedAddressValue
        {
            get
            {
                if (SelectedItem == null || string.IsNullOrEmpty(SelectedItem.Value)) return string.Empty;
                return SelectedItem.Value;
            }
        }

        /// <summary>
        /// Builds a new TreeListItem from State on every read, so changing the returned object does
        /// not change the stored selection. Type strings map as follows: "team" gives Team, while
        /// an empty or unrecognised string gives Param. Only Param items carry the stored
        /// composition.
        /// </summary>
        public TreeListItem SelectedItem
        {
            get
            {
                TreeListItem.AccountType type;
                switch (SelectedType)
                {
                    case "user": type = TreeListItem.AccountType.User; break;
                    case "team": type = TreeListItem.AccountType.Team; break;
                    case "schedule": type = TreeListItem.AccountType.Schedule; break;
                    case "cloudteam": type = TreeListItem.AccountType.CloudTeam; break;
                    case "feed": type = TreeListItem.AccountType.Feed; break;
                    default: type = TreeListItem.AccountType.Param; break;
                }

                TreeListItem result = new TreeListItem(SelectedText, SelectedValue, true, SelectedImageUrl, type)
                {
                    ItemId = SelectedItemId
                };
                if (type != TreeListItem.AccountType.Param)
                {
                    result.Composition = null;
                }
                else
                {
                    result.Composition = SelectedItemComposition;
                }
                return result;
            }
            // Copies six values into State, but not the composition. Null clears text, value,
            // image and type and sets the item type to Unknown.
            set
            {
                if (value != null)
                {
                    SelectedText = value.Text;
                    SelectedValue = value.Value;
                    SelectedImageUrl = value.ImageUrl;
                    SelectedType = value.Type;
                    SelectedItemType = value.ItemType;
                    SelectedItemId = value.ItemId;
                }
                else
                {
                    SelectedText = null;
                    SelectedValue = null;
                    SelectedImageUrl = null;
                    SelectedType = null;
                    SelectedItemType = TreeListItem.AccountType.Unknown;
                }
            }
        }

        public void SetSelectedItemComposition(TreeListItem.EventParameterComposition composition)
        {
            SelectedItemComposition = composition;
        }

        /// <summary>
        /// An unset width has value 0 and is reported as 80 pixels. Every child width is derived
        /// from this value.
        /// </summary>
        public override Unit Width
        {
            get { return base.Width.Value == 0 ? new Unit(80, UnitType.Pixel) : base.Width; }
            set { base.Width = value; }
        }

        public enum ControlModes { DropDown, ComboBox, };

        /// <summary>
        /// Cache of the mode stored in State as a bool. The getter refreshes it on every read.
        /// </summary>
        private bool m_bIsComboBox;
        [DefaultValue(ControlModes.DropDown)]
        public ControlModes ControlMode
        {
            get
            {
                m_bIsComboBox = (this.State["ControlMode"] != null) ? (bool)this.State["ControlMode"] : false;
                return m_bIsComboBox ? ControlModes.ComboBox : ControlModes.DropDown;
            }
            set
            {
                switch (value)
                {
                    case ControlModes.DropDown:
                        m_bIsComboBox = false;
                        break;
                    case ControlModes.ComboBox:
                        m_bIsComboBox = true;
                        break;
                }
                this.State["ControlMode"] = m_bIsComboBox;
            }
        }

        /// <summary>
        /// When true and the selection is a Param item, the drop-down mode shows the value as
        /// LinkValue, which raises EventParameterEdit, instead of a plain label.
        /// </summary>
        [DefaultValue(false)]
        public bool ComposingParameters
        {
            get { return this.State["ComposingParameters"] != null ? (bool)this.State["ComposingParameters"] : false; }
            set { this.State["ComposingParameters"] = value; }
        }

        private List<TreeListItem> m_listItems;
        /// <summary>
        /// Root items of the popup tree. They must not be null when child controls are created,
        /// because CreateItemChildControls enumerates them.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<TreeListItem> Items
        {
            get { return this.m_listItems; }
            set { this.m_listItems = value; }
        }

        public DropDownAccountSelector()
        {
            // State is created here, before any property access, so selection properties can be
            // set declaratively or in code before Init.
            this.m_state = new State(this.ViewState, this);
            Items = new List<TreeListItem>();
        }

        protected override void CreateChildControls()
        {
            // Rebuilds the whole child tree from State. It runs again from RecreateChildControls
            // after the selection changes.
            Controls.Clear();
            TableRow selTableRow = new TableRow { Height = this.Height };
            TableCell selectedValTableCell = new TableCell
            {
                VerticalAlign = VerticalAlign.Middle,
            };
            if (Enabled)
            {
                selectedValTableCell.CssClass = this.CssValueCell;
            }
            else
            {
                selectedValTableCell.CssClass = this.CssValueCellDisabled;
            }


            // SelectedItem's getter always returns an item, so this block also runs with nothing
            // selected and then renders an empty placeholder.
            if (SelectedItem != null)
            {
                if (ShowImageInValueField && !string.IsNullOrEmpty(SelectedItem.ImageUrl))
                {
                    selectedValTableCell.Controls.Add(
                        new Image
                        {
                            ID = string.Format("{0}_valueImage", this.ClientID),
                            CssClass = this.CssItemImage,
                            ImageUrl = SelectedItem.ImageUrl,
                            ImageAlign = ImageAlign.AbsMiddle
                        }
                    );
                }
                if (ControlMode == ControlModes.DropDown)
                {

                    // A plain label is used unless parameter composition is on, a Param item is
                    // selected and the control is enabled. Only in that case is the clickable
                    // composition link shown.
                    if (!ComposingParameters
                        || SelectedItemType != TreeListItem.AccountType.Param || !Enabled)
                    {
                        Label selectedLabel = new Label
                        {
                            ID = string.Format("{0}_valueText", this.ClientID),
                            CssClass = this.CssItemText,

                        };
                        if (string.IsNullOrEmpty(SelectedText))
                        {
                            // A non-breaking space gives the label content even when no text is
                            // selected.
                            selectedLabel.Text = "&nbsp;";
                        }
                        else
                        {
                            // Label text is written to the page as-is, so the selected text is
                            // HTML-encoded here.
                            selectedLabel.Text = HttpUtility.HtmlEncode(SelectedText);
                        }
                        selectedValTableCell.Controls.Add(selectedLabel);

                    }
                    else if (ComposingParameters && SelectedItemType == TreeListItem.AccountType.Param)
                    {
                        if (string.IsNullOrEmpty(SelectedText))
                        {
                            LinkValue.Text = "&nbsp;";
                        }
                        else
                        {
                            LinkValue.Text = HttpUtility.HtmlEncode(SelectedText);
                        }
                        selectedValTableCell.Controls.Add(LinkValue);
                    }
                }
                else if (ControlMode == ControlModes.ComboBox)
                {
                    // In combo mode the selected text becomes editable. The textbox is narrowed to
                    // leave room for the drop-down cell, and for the image when one is shown. With
                    // the default 80-pixel table it is 31 pixels wide with an image and 52
                    // without.
                    ComboTextbox.Text = SelectedText;
                    if (ShowImageInValueField && !string.IsNullOrEmpty(SelectedItem.ImageUrl))
                    {
                        ComboTextbox.Width = new Unit(this.MainTable.Width.Value - 49, UnitType.Pixel);
                    }
                    else
                    {
                        ComboTextbox.Width = new Unit(this.MainTable.Width.Value - 28, UnitType.Pixel);
                    }
                    selectedValTableCell.Controls.Add(ComboTextbox);
                }
            }

            selTableRow.Controls.Add(selectedValTableCell);

            // Second cell of the row. Only its CSS class, enabled or disabled, is set here.
            TableCell extenderTableCell = new TableCell();
            if (Enabled)
            {
                extenderTableCell.CssClass = this.CssDropDownCell;
            }
            else
            {
                extenderTableCell.CssClass = this.CssDropDownCellDisabled;
            }


            selTableRow.Controls.Add(extenderTableCell);

            MainTable.Controls.Add(selTableRow);

            // The table and popup panel share the update panel's content container, so both are
            // refreshed together.
            MainUpdatePanel.ContentTemplateContainer.Controls.Add(MainTable);

            MainUpdatePanel.ContentTemplateContainer.Controls.Add(LookupPanel);

            // The popup extender is attached only when the control is enabled. When it is
            // disabled, the panel is hidden with display:none, so no popup can open.
            if (Enabled)
            {
                MainUpdatePanel.ContentTemplateContainer.Controls.Add(LookupExtender);
            }
            else
            {
                LookupPanel.Style.Add(HtmlTextWriterStyle.Display, "none");
            }

            this.Controls.Add(MainUpdatePanel);

            // Combo mode wires client handlers. On keyup, the textbox passes the control's and the
            // textbox's UniqueID to ComboTextboxEnterPressed. On blur, it calls
            // DDAccountSelectorDoPostback.
            if (ControlMode == ControlModes.ComboBox)
            {
                ComboTextbox.Attributes.Add("onkeyup", string.Format("ComboTextboxEnterPressed(event, '{0}', '{1}');", this.UniqueID, ComboTextbox.UniqueID));

                ComboTextbox.Attributes.Add(
                    "onblur",
                    string.Format(
                        "DDAccountSelectorDoPostback('{0}', '{1}', \"{2}\", '{3}');",
                        UniqueID,
                        ComboTextbox.ClientID,
                        SelectedValue != null ? SelectedValue.Replace("\"", "&quot;") : string.Empty,
                        LookupExtender.BehaviorID));
            }

            // Items are added to the popup only after the panel is in the control tree, so their
            // ClientIDs reflect the final naming container.
            CreateItemChildControls();

            // Discards view state held for the child controls, since they are rebuilt from State
            // on every request.
            this.ClearChildViewState();
            base.CreateChildControls();
            this.ChildControlsCreated = true;
        }

        /// <summary>
        /// Adds each root item and its sub-item panel to the popup and wires its click behaviour.
        /// Expandable items with sub-items toggle their sub-panel. Selectable leaf items that are
        /// not already selected post their Value back to this control.
        /// </summary>
        private void CreateItemChildControls()
        {
            foreach (TreeListItem listItem in Items)
            {
                listItem.RootControl = this;
                TreeListItem item = listItem;
                item.ParentText = string.Empty;
                LookupPanel.Controls.Add(item);
                LookupPanel.Controls.Add(item.SubItemPanel);
                item.EnsureChildControls();
                if (item.Expandable && item.Enabled && item.Items.Count > 0)
                {
                    // Attributes.Add replaces an existing key, so each pass overwrites onclick.
                    // Only the last sub-item decides whether its search script is appended to the
                    // toggle call.
                    foreach (TreeListItem subItem in item.Items)
                    {
                        if (subItem.UseSearchControl)
                        {
                            subItem.EnsureChildControls();
                            item.Attributes.Add(
                                "onclick",
                                string.Format("ShowHideSubItems('{0}','{1}'); {2}", item.ClientID, item.SubItemPanel.ClientID, subItem.SearchControlScript));
                        }
                        else
                        {
                            item.Attributes.Add(
                                "onclick",
                                string.Format("ShowHideSubItems('{0}','{1}');", item.ClientID, item.SubItemPanel.ClientID));
                        }
                    }
                }
                else if (item.Selectable && item.Enabled && !item.Selected && !item.UseSearchControl)
                {
                    // The click posts the item's Value as the event argument and then closes the
                    // popup through the extender's behavior ID.
                    item.Attributes.Add("onclick", this.Page.ClientScript.GetPostBackEventReference(this, item.Value) + "; HideLookupPanel('" + this.LookupExtender.BehaviorID + "');");
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search comparing Value by string equality. A null start item
        /// searches every root in order. The first match wins, so with duplicate values the
        /// earliest item in tree order is returned, and null is returned when nothing matches.
        /// </summary>
        public TreeListItem FindListItem(TreeListItem listItem, string strValue)
        {
            if (listItem != null)
            {
                if (listItem.Value == strValue)
                {
                    return listItem;
                }
                foreach (TreeListItem item in listItem.Items)
                {
                    TreeListItem listItemFound = this.FindListItem(item, strValue);
                    if (listItemFound != null)
                    {
                        return listItemFound;
                    }
                }
            }
            else
            {
                foreach (TreeListItem rootListItem in Items)
                {
                    TreeListItem listItemFound = this.FindListItem(rootListItem, strValue);
                    if (listItemFound != null)
                    {
                        return listItemFound;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reports the base ChildControlsCreated flag, which CreateChildControls sets at its end.
        /// </summary>
        public bool ChildItemsCreated
        {
            get
            {
                return this.ChildControlsCreated;
            }
        }

        /// <summary>
        /// Clears the current children and builds them again, so the rendered value reflects the
        /// current State.
        /// </summary>
        public void RecreateChildControls()
        {
            this.Controls.Clear();
            this.CreateChildControls();
        }

        /// <summary>
        /// Handles every postback aimed at this control. The link argument raises
        /// EventParameterEdit. Otherwise a matching item value selects that item, and any other
        /// non-empty argument is parsed as ';'-separated parts.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument.Equals(EVENTPARAMETER_CLICKED))
            {
                if (EventParameterEdit != null)
                {
                    EventParameterEdit(this, new EventArgs());
                }
            }
            else
            {
                /* 
                 * Search for list item with the fitting value.
                 */
                TreeListItem listItem = FindListItem(null, eventArgument);

                if (listItem != null)
                {
                    // The setter stores the item but not its composition. The param checks below
                    // read the item rebuilt from State.
                    SelectedItem = listItem;
                    if (SelectedItem.Type.Equals("param"))
                    {

                        if (!string.IsNullOrEmpty(SelectedItem.Value))
                        {
                            // Writes the newly chosen value into the existing composition's
                            // parameter. Assigning the composition back through the setter stores
                            // the changed object in State again.
                            if (SelectedItemComposition != null)
                            {
                                SelectedItemComposition.Parameter.XPath = listItem.Value;
                                SelectedItemComposition = SelectedItemComposition;
                            }
                            // Param items get the event-parameter image, or the empty-value image
                            // when their value is empty, replacing the image copied from the item.
                            SelectedImageUrl = ImageUrlEventParameter;
                        }
                        else
                        {
                            SelectedImageUrl = ImageUrlEmptyValue;
                        }
                    }
                    // This is the index among root items only. A match found under a sub-item
                    // gives -1.
                    SelectedIndex = Items.IndexOf(listItem);
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, new EventArgs());
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(eventArgument))
                    {
                        // The argument has the form type;value;text or type;id;value;text. For
                        // example, "team;t1;Ops" gives Value "t1" and Text "Ops". "user;7;u7;Name"
                        // gives ItemId 7, Value "u7" and Text "Name".
                        string[] itemArgs = eventArgument.Split(';');
                        if (itemArgs.Length >= 3)
                        {
                            string imageUrl;
                            TreeListItem.AccountType type;
                            switch (itemArgs[0])
                            {
                                case "user":
                                    imageUrl = ImageUrlUser;
                                    type = TreeListItem.AccountType.User;
                                    break;
                                case "team":
                                    imageUrl = ImageUrlTeam;
                                    type = TreeListItem.AccountType.Team;
                                    break;
                                case "schedule":
                                    imageUrl = ImageUrlSchedule;
                                    type = TreeListItem.AccountType.Schedule;
                                    break;
                                case "feed":
                                    imageUrl = ImageUrlFeed;
                                    type = TreeListItem.AccountType.Feed;
                                    break;
                                case "cloudteam":
                                    imageUrl = ImageUrlCloudTeam;
                                    type = TreeListItem.AccountType.CloudTeam;
                                    break;
                                case "param":
                                    // The image is chosen by whether the second part is empty. In
                                    // the four-part form that part is the id.
                                    if (!string.IsNullOrEmpty(itemArgs[1]))
                                    {
                                        imageUrl = ImageUrlEventParameter;
                                    }
                                    else
                                    {
                                        imageUrl = ImageUrlEmptyValue;
                                    }
                                    type = TreeListItem.AccountType.Param;
                                    break;
                                default:
                                    imageUrl = "../images/pawn_glass_grey.png";
                                    type = TreeListItem.AccountType.Unknown;
                                    break;
                            }

                            int itemId;
                            // The four-part form is used only when the second part parses as an
                            // integer. Otherwise the three-part reading applies and any fourth
                            // part is ignored.
                            if (itemArgs.Length > 3 && int.TryParse(itemArgs[1], out itemId))
                            {
                                SelectedItem = new TreeListItem(itemArgs[3], itemArgs[2], true, imageUrl, type) { ItemId = itemId };
                            }
                            else
                            {
                                SelectedItem = new TreeListItem(itemArgs[2], itemArgs[1], true, imageUrl, type);
                            }
                            if (SelectionChanged != null)
                            {
                                SelectionChanged(this, new EventArgs());
                            }
                        }
                        else
                        {
                            if (SelectionInvalid != null)
                            {
                                SelectionInvalid(this, new EventArgs());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Address is always the stored value. With an empty value, the type and composition fields
        /// keep their defaults. Otherwise the type is parsed from the item's type string with
        /// unknown as the fallback. The prefix, parameter and suffix are filled in only for a
        /// composed param address.
        /// </summary>
        public PolicyAddress GetPolicyAddress()
        {
            PolicyAddress policyAddress = new PolicyAddress();
            policyAddress.Address = SelectedValue;
            if (!string.IsNullOrEmpty(SelectedValue))
            {
                policyAddress.AddressType =
                    Evtaria.Common.Conversion.EnumHelper.ParseToEnum<PolicyAddressTypes>(SelectedItem.Type, PolicyAddressTypes.unknown);
                if (policyAddress.AddressType == PolicyAddressTypes.param)
                {
                    policyAddress.IsComposed = SelectedItem.IsComposed;
                    if (policyAddress.IsComposed)
                    {
                        policyAddress.Prefix = SelectedItem.Composition.Prefix;
                        policyAddress.Parameter = SelectedItem.Composition.Parameter.ToString();
                        policyAddress.Suffix = SelectedItem.Composition.Suffix;
                    }
                }
            }
            return policyAddress;
        }

        /// <summary>
        /// Unlike the SelectedItem setter, this also stores the item's composition. selectedItem
        /// must not be null, because its members are read directly.
        /// </summary>
        public void SetSelectedItem(TreeListItem selectedItem)
        {
            SelectedItem = selectedItem;
            SelectedItemComposition = selectedItem.Composition;
            this.SelectedItemType = selectedItem.ItemType;
            SelectedText = selectedItem.Text;
            SelectedType = selectedItem.Type;
            SelectedValue = selectedItem.Value;
        }
    }
}
