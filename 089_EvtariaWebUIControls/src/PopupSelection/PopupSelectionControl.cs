using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.ExtendedComposite;

namespace Evtaria.Web.UI.Controls.PopupSelection
{
    /// <summary>
    /// Pick list over a tree of TreeListItems. As a drop-down list it renders a select of the
    /// items, indented by level; as a text box or combo box it renders a text input (the combo box
    /// offering the items as suggestions). The posted value comes back under the control's
    /// UniqueID.
    /// </summary>
    [ValidationProperty("SelectedValue")]
    public class PopupSelectionControl : ExtendedCompositeControl, IPostBackDataHandler
    {
        #region enums

        public enum ControlModes
        {
            DropDownList,
            TextBox,
            ComboBox
        }

        #endregion

        #region members

        private const string VIEWSTATE_KEY_VALUE = "Value";
        private const string VIEWSTATE_KEY_CONTROL_MODE = "ControlMode";

        private List<TreeListItem> m_listItems = new List<TreeListItem>();
        private string m_strValueBeforePost;

        #endregion

        /// <summary>
        /// Raised after a post changed the chosen value.
        /// </summary>
        public event EventHandler PostBackRaised;

        /// <summary>
        /// Raised after a post brought text typed into the combo box that names no item.
        /// </summary>
        public event EventHandler EnterPressed;

        #region properties

        public List<TreeListItem> Items
        {
            get { return m_listItems; }
        }

        /// <summary>
        /// The text field's settings; its CssClass is rendered on the input (or the select).
        /// </summary>
        public TextBox TextField { get; } = new TextBox();

        public ControlModes ControlMode
        {
            get { return ViewState[VIEWSTATE_KEY_CONTROL_MODE] == null ? ControlModes.DropDownList : (ControlModes)ViewState[VIEWSTATE_KEY_CONTROL_MODE]; }
            set { ViewState[VIEWSTATE_KEY_CONTROL_MODE] = value; }
        }

        /// <summary>
        /// The typed text or the value of the chosen item.
        /// </summary>
        public string Value
        {
            get { return ViewState[VIEWSTATE_KEY_VALUE] as string ?? ""; }
            set { ViewState[VIEWSTATE_KEY_VALUE] = value; }
        }

        /// <summary>
        /// The value of the chosen item; for a choice of several items (check boxes), the first
        /// chosen one. The value the validators check.
        /// </summary>
        public string SelectedValue
        {
            get { return SelectedItem != null ? SelectedItem.Value : SelectedValues.FirstOrDefault() ?? ""; }
            set { Value = value; }
        }

        /// <summary>
        /// The first item, in tree order, whose value is the current value; null if none.
        /// </summary>
        public TreeListItem SelectedItem
        {
            get
            {
                foreach (TreeListItem item in GetAllItems())
                {
                    if (item.Value == Value)
                        return item;
                }
                return null;
            }
        }

        /// <summary>
        /// Index in the flattened item list; -1 when no item holds the value.
        /// </summary>
        public int SelectedIndex
        {
            get { return GetAllItems().FindIndex(item => item.Value == Value); }
            set
            {
                List<TreeListItem> listItems = GetAllItems();
                Value = (value >= 0 && value < listItems.Count) ? listItems[value].Value : "";
            }
        }

        public bool ClientSideItemsAvailable { get; set; }

        /// <summary>
        /// Script run in the browser when an item is chosen; the chosen value is in strValue.
        /// </summary>
        public string ClientOnSelectDelegate { get; set; }

        /// <summary>
        /// Longest text shown for the chosen item; 0 shows the whole text.
        /// </summary>
        public int MaxTextSelectedLength { get; set; }

        public string JavascriptId
        {
            get { return "psc_" + this.ClientID; }
        }

        /// <summary>
        /// Set by the grid while its page is loaded the first time.
        /// </summary>
        public bool InitialLoad { get; set; }

        /// <summary>
        /// Width of the select or text input; empty leaves it to the style sheet.
        /// </summary>
        public Unit ControlWidth { get; set; } = Unit.Empty;

        /// <summary>
        /// Several items can be chosen: the items render as a multiple select and the chosen ones
        /// are marked Selected; see SelectedValues.
        /// </summary>
        public bool CheckboxesEnabled { get; set; }

        /// <summary>
        /// Set while the control's items are being filled anew.
        /// </summary>
        public bool FirstInitialization
        {
            get { return ViewState["FirstInitialization"] as bool? ?? false; }
            set { ViewState["FirstInitialization"] = value; }
        }

        /// <summary>
        /// The text that the last post held for the control, as typed: in the text box and combo
        /// box modes it need not be the value of an item.
        /// </summary>
        public string PostedText { get; private set; }

        /// <summary>
        /// Values of the items marked Selected, in tree order.
        /// </summary>
        public string[] SelectedValues
        {
            get { return GetAllItems().FindAll(item => item.Selected).ConvertAll(item => item.Value).ToArray(); }
        }

        /// <summary>
        /// The panel that holds a check box for each checkable item (CanCheck); the control
        /// renders it instead of the list when it has such items and CheckboxesEnabled is off. Its
        /// style (max-height...) is the caller's.
        /// </summary>
        public Panel PanelPopup { get; } = new Panel();

        /// <summary>
        /// The chosen items, in tree order: a checkable item when its check box is checked, any
        /// other item when it is marked Selected.
        /// </summary>
        public List<TreeListItem> SelectedItems
        {
            get
            {
                return GetAllItems().FindAll(item => item.AssociatedCheckbox != null
                    ? item.AssociatedCheckbox.Checked
                    : item.Selected);
            }
        }

        #endregion

        #region methods

        public void ClearTextBoxAndSelectedValue(bool bClearValue)
        {
            if (bClearValue)
                Value = "";
        }

        /// <summary>
        /// Adds an item below parentItem, or at the top level when it is null, and returns it.
        /// </summary>
        public TreeListItem AddItem(string strText, string strValue, string strImageUrl, bool bSelectable, TreeListItem parentItem)
        {
            TreeListItem item = new TreeListItem(strText, strValue, true, strImageUrl);
            item.Selectable = bSelectable;
            if (parentItem == null)
                m_listItems.Add(item);
            else
                parentItem.Items.Add(item);
            return item;
        }

        /// <summary>
        /// The first item, in tree order, with the value; null if none.
        /// </summary>
        public TreeListItem FindItem(string strValue)
        {
            return GetAllItems().Find(item => item.Value == strValue);
        }

        public void DefaultSelectedItemIfUnselectedOrInvisible()
        {
            DefaultSelectedItemIfUnselectedOrInvisible(null);
        }

        /// <summary>
        /// Leaves a visible chosen item as it is; otherwise chooses the visible item with the
        /// given value, else the first visible, selectable item, else none.
        /// </summary>
        public void DefaultSelectedItemIfUnselectedOrInvisible(string strDefaultValue)
        {
            TreeListItem selected = SelectedItem;
            if (selected != null && selected.Visible)
                return;
            TreeListItem item = strDefaultValue == null ? null : FindItem(strDefaultValue);
            if (item == null || !item.Visible)
                item = GetAllItems().Find(i => i.Visible && i.Selectable);
            Value = item == null ? "" : item.Value;
        }

        public void RecreateItemChildControls()
        {
            RecreateChildControls();
            OnChildItemControlsCreated(this, EventArgs.Empty);
        }

        protected List<TreeListItem> GetAllItems()
        {
            List<TreeListItem> listItems = new List<TreeListItem>();
            AddItems(listItems, m_listItems);
            return listItems;
        }

        private static void AddItems(List<TreeListItem> listTarget, List<TreeListItem> listSource)
        {
            foreach (TreeListItem item in listSource)
            {
                listTarget.Add(item);
                AddItems(listTarget, item.Items);
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            CreateCheckBoxes();
            // The base sets the ChildControlsCreated that callers check before they recreate.
            base.CreateChildControls();
            OnChildControlsCreated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gives each checkable item (CanCheck) a check box in PanelPopup, labelled with the
        /// item's text; a check box made again keeps the checked state of the one it replaces. With
        /// CheckboxesEnabled the items are chosen in the multiple select instead.
        /// </summary>
        private void CreateCheckBoxes()
        {
            PanelPopup.Controls.Clear();
            List<TreeListItem> listItems = GetAllItems();
            for (int i = 0; i < listItems.Count; i++)
            {
                TreeListItem item = listItems[i];
                if (!item.CanCheck || CheckboxesEnabled)
                    continue;
                CheckBox checkBox = new CheckBox
                {
                    ID = "chk" + i,
                    Text = item.Text,
                    Enabled = Enabled && item.Enabled,
                    Visible = item.Visible,
                    Checked = item.AssociatedCheckbox != null ? item.AssociatedCheckbox.Checked : item.Selected
                };
                item.AssociatedCheckbox = checkBox;
                Panel line = new Panel();
                line.Controls.Add(checkBox);
                PanelPopup.Controls.Add(line);
            }
            if (PanelPopup.Controls.Count > 0)
            {
                PanelPopup.ID = "popup";
                Controls.Add(PanelPopup);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Span; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (PanelPopup.Controls.Count > 0 && Controls.Contains(PanelPopup))
            {
                // Checkable items are chosen with their check boxes.
                PanelPopup.RenderControl(writer);
                return;
            }

            string strOnChange = String.IsNullOrEmpty(ClientOnSelectDelegate) ? null : "var strValue = this.value; " + ClientOnSelectDelegate;
            if (!ControlWidth.IsEmpty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, ControlWidth.ToString());
            if (ControlMode == ControlModes.DropDownList || CheckboxesEnabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_list");
                if (!String.IsNullOrEmpty(TextField.CssClass))
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, TextField.CssClass);
                if (CheckboxesEnabled)
                    writer.AddAttribute(HtmlTextWriterAttribute.Multiple, "multiple");
                if (!Enabled)
                    writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                if (strOnChange != null)
                    writer.AddAttribute("onchange", strOnChange);
                writer.RenderBeginTag(HtmlTextWriterTag.Select);
                RenderOptions(writer, m_listItems, 0, true);
                writer.RenderEndTag();
                return;
            }

            string strText = Value;
            TreeListItem selectedItem = SelectedItem;
            if (selectedItem != null)
                strText = selectedItem.Text;
            if (MaxTextSelectedLength > 0 && strText.Length > MaxTextSelectedLength)
                strText = strText.Substring(0, MaxTextSelectedLength);

            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_text");
            if (!String.IsNullOrEmpty(TextField.CssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, TextField.CssClass);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, strText);
            if (!Enabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (strOnChange != null)
                writer.AddAttribute("onchange", strOnChange);
            if (ControlMode == ControlModes.ComboBox)
                writer.AddAttribute("list", ClientID + "_items");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();

            if (ControlMode == ControlModes.ComboBox)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_items");
                writer.RenderBeginTag("datalist");
                RenderOptions(writer, m_listItems, 0, false);
                writer.RenderEndTag();
            }
        }

        private void RenderOptions(HtmlTextWriter writer, List<TreeListItem> listItems, int nLevel, bool bMarkSelected)
        {
            foreach (TreeListItem item in listItems)
            {
                if (!item.Visible)
                    continue;
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value);
                if (bMarkSelected && (CheckboxesEnabled ? item.Selected : item.Value == Value))
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                if (!item.Enabled || !item.Selectable)
                    writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(new string('\u00A0', nLevel * 2) + item.Text);
                writer.RenderEndTag();
                RenderOptions(writer, item.Items, nLevel + 1, bMarkSelected);
            }
        }

        #endregion

        #region view state

        /// <summary>
        /// The chosen items are kept with the view state, so that a choice survives the posts in
        /// which the control is not shown; the page adds the items again before it is loaded.
        /// </summary>
        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), SelectedValues);
        }

        protected override void LoadViewState(object savedState)
        {
            Pair pair = savedState as Pair;
            base.LoadViewState(pair == null ? savedState : pair.First);
            string[] values = pair == null ? null : pair.Second as string[];
            if (values != null)
            {
                foreach (TreeListItem item in GetAllItems())
                    item.Selected = Array.IndexOf(values, item.Value) >= 0;
            }
        }

        #endregion

        #region IPostBackDataHandler

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string strPosted = postCollection[postDataKey];
            PostedText = strPosted;
            m_strValueBeforePost = Value;
            if (CheckboxesEnabled)
            {
                // A multiple select posts every chosen value under the same key.
                List<string> listPosted = new List<string>(postCollection.GetValues(postDataKey) ?? new string[0]);
                bool bChanged = false;
                foreach (TreeListItem item in GetAllItems())
                {
                    bChanged |= item.Selected != listPosted.Contains(item.Value);
                    item.Selected = listPosted.Contains(item.Value);
                }
                return bChanged;
            }
            if (strPosted == null || strPosted == Value)
                return false;
            Value = strPosted;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            OnValueChanged(m_strValueBeforePost);
            // Text typed into a combo box that names no item was entered, not chosen.
            EventHandler handler = ControlMode == ControlModes.ComboBox && SelectedItem == null ? EnterPressed : PostBackRaised;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when a post changed the value (or, with checkboxes, the chosen items).
        /// </summary>
        protected virtual void OnValueChanged(string strOldValue)
        {
        }

        #endregion
    }
}
