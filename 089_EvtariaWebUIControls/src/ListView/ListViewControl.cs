/*
 * Shows a list of ListItems as a grid of clickable item tables, with at most MaxItemsPerRow per
 * row, each holding an optional image and a text label. Clicking an item's table writes its value
 * into a hidden input and posts back with the argument "Select$" plus that value. On postback,
 * LoadViewState restores the items from a Pair of base and item state and reads the posted hidden
 * value by matching form keys on this control's ID. CreateChildControls and RenderControl then
 * mark the matching item as selected. RaisePostBackEvent raises SelectedItemChanged, and
 * OnPreRender writes SelectedValue back into the hidden input so the value round-trips.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ListView
{
    [ToolboxData("<{0}:ListViewControl runat=server></{0}:ListViewControl>")]
    public class ListViewControl : Evtaria.Web.UI.Controls.ExtendedComposite.ExtendedCompositeControl, IPostBackEventHandler
    {
        /// <summary>
        /// -1 means no item is selected. The SelectedValue setter, ClearSelection and
        /// SelectListItemByValue keep this index in step with the items' Selected flags.
        /// </summary>
        private int m_nSelectedIndex = -1;
        private string m_strSelectedValue = "";

        /// <summary>
        /// A handler returns the image URL for the item it is given. When any handler is attached,
        /// RenderControl puts that image in a row above the item's text.
        /// </summary>
        public delegate string TagListItemImageEventHandler(object sender, ListItem item);
        public event TagListItemImageEventHandler TagListItemImage;

        /// <summary>
        /// Raised by RaisePostBackEvent after an item click. During a postback whose view state was
        /// loaded, SelectedValue then holds the value read from the hidden input.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        private string m_strCssClassItem = "";
        private string m_strCssClassItemSelected = "";
        private string m_strCssClassItemText = "";
        /// <summary>
        /// Items per table row. With the default of 2, five items render as rows of 2, 2 and 1.
        /// </summary>
        private int m_nMaxItemsPerRow = 2;
        public int MaxItemsPerRow
        {
            get
            {
                return m_nMaxItemsPerRow;
            }
            set
            {
                m_nMaxItemsPerRow = value;
            }
        }

        private HtmlInputHidden m_hiddenFieldValue;
        /// <summary>
        /// Created once, on first access, with the fixed ID that GetFormValue expects as the last
        /// part of a posted form key.
        /// </summary>
        private HtmlInputHidden HiddenField
        {
            get
            {
                if (m_hiddenFieldValue == null)
                {
                    m_hiddenFieldValue = new HtmlInputHidden();
                    m_hiddenFieldValue.ID = "hiddenValue";
                }
                return m_hiddenFieldValue;
            }

        }
        
        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                // The Pair built by SaveViewState: base state first, item collection state second.
                Pair statePair = (Pair)savedState;
                if (statePair.First != null)
                    base.LoadViewState(statePair.First);

                if (statePair.Second != null)
                    ((IStateManager)Items).LoadViewState(statePair.Second);

                if (Page.IsPostBack && !String.IsNullOrEmpty(m_strSelectedValue))
                {
                    SelectListItemByValue(m_strSelectedValue, false);
                }
                if (Page.IsPostBack)
                {
                    // Reads the posted hidden input, which is null when no form key matches.
                    // CreateChildControls and RenderControl later apply this value to the items.
                    m_strSelectedValue = GetFormValue(HiddenField, IdSeparator, ID);
                }
            }
        }

        private Table m_tableContainer;
        private ListItemCollection m_listItemCollection;

        [MergableProperty(false), PersistenceMode(PersistenceMode.InnerProperty), DefaultValue("")]
        [Editor("System.Web.UI.Design.WebControls.ListItemsCollectionEditor,System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public ListItemCollection Items
        {
            get
            {
        	    // Tracking starts as soon as the collection is created, so items added later are
        	    // included by SaveViewState.
        	    if (m_listItemCollection == null)
                {
        	        m_listItemCollection = new ListItemCollection();
                    ((IStateManager)m_listItemCollection).TrackViewState();
        	    }
                return m_listItemCollection;
            }
        }

        [Themeable(false), Browsable(false), DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true)]
        public int SelectedIndex
        {
            get { return m_nSelectedIndex; }
            set { m_nSelectedIndex = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public ListItem SelectedItem
        {
            get
            {
                // Reads the field rather than Items, so this getter never creates the collection.
                // It returns the first selected item, or null.
                if (m_listItemCollection != null)
                {
                    foreach (ListItem item in m_listItemCollection)
                    {
                        if (item.Selected)
                            return item;
                    }
                }
                return null;
            }
        }
        
        [Browsable(false)]
        [Bindable(true, BindingDirection.TwoWay)]
        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Themeable(false)]
        public string SelectedValue
        {
            get { return m_strSelectedValue; }
            set 
            {
                // Every item is cleared before the search. An unmatched value therefore leaves no
                // item selected and SelectedIndex at -1, while the previously stored value
                // remains.
                if (m_listItemCollection != null)
                {
                    foreach (ListItem item in m_listItemCollection)
                        item.Selected = false;
                    m_nSelectedIndex = -1;
                    foreach (ListItem item in m_listItemCollection)
                    {
                        if (item.Value.Equals(value))
                        {
                            // With items present, value is stored only when it matches an item,
                            // keeping the hidden field and selection consistent.
                            HiddenField.Value = m_strSelectedValue = value;
                            item.Selected = true;
                            m_nSelectedIndex = m_listItemCollection.IndexOf(item);
                            break;
                        }
                    }
                }
                else
                {
                    HiddenField.Value = m_strSelectedValue = value;
                }
            }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public string CssClassItem
        {
            get
            {
                return m_strCssClassItem;
            }
            set
            {
                m_strCssClassItem = value;
            }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public string CssClassItemSelected
        {
            get
            {
                return m_strCssClassItemSelected;
            }
            set
            {
                m_strCssClassItemSelected = value;
            }
        }

        [Bindable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public string CssClassItemText
        {
            get
            {
                return m_strCssClassItemText;
            }
            set
            {
                m_strCssClassItemText = value;
            }
        }

        protected override void CreateChildControls()
        {
            // The hidden input is added as a child so it renders and posts back. The table stays
            // empty here and is filled in RenderControl.
            this.Controls.Add(HiddenField);

            m_tableContainer = new Table();
            m_tableContainer.ID = ID + "containerPanel";
            m_tableContainer.CssClass = CssClass;
            m_tableContainer.CellPadding = 0;
            m_tableContainer.CellSpacing = 0;
            this.Controls.Add(m_tableContainer);

            base.CreateChildControls();
            
            OnChildControlsCreated(this, new EventArgs());

            // SelectListItemByValue, called with false, returns early when any item is already
            // selected. A selection restored with the items therefore wins over the posted value.
            if (Page.IsPostBack && !String.IsNullOrEmpty(m_strSelectedValue))
            {
                SelectListItemByValue(m_strSelectedValue, false);
            }            
        }

        protected override object SaveViewState()
        {
            object baseState = base.SaveViewState();

            // LoadViewState casts its state back to this Pair, so the two slots must keep this
            // order.
            return new Pair()
            {
                First  = baseState,
                Second = ((IStateManager)Items).SaveViewState()
            };
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs just before rendering, so the hidden input carries the current value into the
            // next request.
            HiddenField.Value = SelectedValue;
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            // An invisible control renders nothing, including its hidden input.
            if (!Visible)
                return;
            
            
            if (Page.IsPostBack && !String.IsNullOrEmpty(m_strSelectedValue))
            {
                SelectListItemByValue(m_strSelectedValue, false);
            }

            // The counter starts at 1, and a new row begins once it exceeds MaxItemsPerRow. If
            // MaxItemsPerRow is below 1, the first row stays empty and each item gets its own row.
            int nCurItemInRow = 1;

            TableRow row = new TableRow();
            m_tableContainer.Rows.Add(row);

            foreach (ListItem item in Items)
            {
                if (nCurItemInRow > MaxItemsPerRow)
                {
                    row = new TableRow();
                    m_tableContainer.Rows.Add(row);
                    nCurItemInRow = 1;
                }

                Table tableContainer = new Table();
                tableContainer.CssClass = CssClassItem;
                tableContainer.CellPadding = 0;
                tableContainer.CellSpacing = 0;
                // The selected class replaces CssClassItem rather than adding to it.
                if (item.Selected)
                    tableContainer.CssClass = CssClassItemSelected;
                // The script first stores the item value in the hidden input, encoded for a
                // JavaScript string literal. It then posts back to this control with "Select$"
                // plus the raw value as the argument.
                string JSFunction = string.Format("$get('{0}').value = '{1}';{2};",
                    HiddenField.ClientID, HttpUtility.JavaScriptStringEncode(item.Value), Page.ClientScript.GetPostBackEventReference(this, "Select$" + item.Value));
                tableContainer.Attributes.Add("onclick", JSFunction);

                if (TagListItemImage != null)
                {
                    TableRow rowContainer = new TableRow();
                    TableCell cellContainer = new TableCell();
                    rowContainer.Cells.Add(cellContainer);
                    tableContainer.Rows.Add(rowContainer);
                    Image image = new Image();
                    image.ImageUrl = TagListItemImage(this, item);
                    cellContainer.Controls.Add(image);
                }
                
                TableRow rowTitle = new TableRow();
                TableCell cellTitle = new TableCell();
                rowTitle.Cells.Add(cellTitle);
                tableContainer.Rows.Add(rowTitle);
                Label label = new Label();
                label.Text = item.Text;
                cellTitle.Controls.Add(label);
                cellTitle.CssClass = CssClassItemText;
                
                TableCell cell = new TableCell();
                cell.Style.Add(HtmlTextWriterStyle.VerticalAlign, "top");
                row.Cells.Add(cell);
                cell.Controls.Add(tableContainer);

                nCurItemInRow++;
            }
            // The item tables are built at render time, after the selection step above, so the CSS
            // classes reflect the current selection.
            base.RenderControl(writer);
        }

        /// <summary>
        /// Resets the stored value, the hidden input, every item's flag and the index together, so
        /// no trace of the old selection is rendered.
        /// </summary>
        public void ClearSelection()
        {
            m_strSelectedValue = "";
            HiddenField.Value = m_strSelectedValue;
            foreach (ListItem item in Items)
                item.Selected = false;
            m_nSelectedIndex = -1;
        }

        #region IPostBackEventHandler Members

        public void RaisePostBackEvent(string eventArgument)
        {
            // Arguments that do not start with "Select$" are ignored. The event carries no value,
            // so handlers read SelectedValue or SelectedItem.
            if (!eventArgument.StartsWith("Select$"))
                return;
            if (SelectedItemChanged != null)
                SelectedItemChanged(this, new EventArgs());
        }

        #endregion

        /// <summary>
        /// With bReset true, every item is cleared first. With false, the method returns as soon as
        /// it finds any selected item. Otherwise it selects the first item whose value matches: for
        /// values a, b, c and strValue "b", item b is selected and the index becomes 1. If nothing
        /// matches, nothing changes.
        /// </summary>
        private void SelectListItemByValue(string strValue, bool bReset)
        {
            if (bReset)
            {
                foreach (ListItem item in Items)
                    item.Selected = false;
            }
            else
            {
                foreach (ListItem item in Items)
                {
                    if (item.Selected)
                        return;
                }
            }

            int nCurIndex = 0;
            foreach (ListItem item in Items)
            {
                if (item.Value == strValue)
                {
                    item.Selected = true;
                    m_nSelectedIndex = nCurIndex;
                    break;
                }
                nCurIndex++;
            }
        }

        /// <summary>
        /// Returns the value of the first form key whose last two parts, after splitting on the
        /// separator, are the child's ID and strId. For example, with '$', "x$list1$hiddenValue"
        /// matches ID "list1". Returns null if no key matches.
        /// </summary>
        private string GetFormValue(Control childControl, char chIdSeparator, string strId)
        {
            foreach (string strKey in HttpContext.Current.Request.Form.Keys)
            {
                if (strKey != null)
                {
                    string[] tokens = strKey.Split(new char[] { chIdSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    if (tokens.Length >= 2 && tokens[tokens.Length - 1] == childControl.ID && tokens[tokens.Length - 2] == strId)
                        return HttpContext.Current.Request.Form[strKey];
                }
            }
            return null;
        }
    }
}
