/*
 * Renders one node of an account drop-down tree as a web control. A node shows an optional image
 * and then either a label with Text or, when UseSearchControl is set, a watermarked search text
 * box wired to the client-side OnSearch script. Child nodes in Items go into a lazily created
 * SubItemPanel; each child receives RootControl and ParentText from its parent and gets an onclick
 * that either toggles its own sub panel or posts its Value back to the root control. Flags are
 * kept in State under string keys, and a missing key means that flag's default. RootControl must
 * be assigned before CreateChildControls runs or SubItemPanel is first read, because both take CSS
 * classes from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Security.Cryptography;
using Evtaria.Common.Conversion;
using Evtaria.Xml.Xsl;
using Resources;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

namespace Evtaria.Web.UI.Controls.DropDownAccountSelector
{
    [ToolboxData("<{0}:TreeListItem runat=server></{0}:TreeListItem>")]
    public class TreeListItem : WebControl
    {
        /// <summary>
        /// Wrapper around this control's ViewState; every flag property and Composition read and
        /// write through it by key.
        /// </summary>
        private State m_state;

        /// <summary>
        /// In-request cache for Composition, which is also written to the "Composition" state
        /// entry.
        /// </summary>
        private EventParameterComposition m_composition;

        /// <summary>
        /// Child nodes; this list itself is not put into State.
        /// </summary>
        private List<TreeListItem> m_items = new List<TreeListItem>();

        /// <summary>
        /// Created on first read of SubItemPanel.
        /// </summary>
        private Panel m_subItemPanel;

        protected State State
        {
            get
            {
                return m_state;
            }
        }

        public TreeListItem()
        {
            // Only creates the state wrapper; Text, Value and Type stay unset until assigned.
            m_state = new State(ViewState, this);
        }

        /// <summary>
        /// The text doubles as the value, the item is enabled and has no image.
        /// </summary>
        public TreeListItem(string strText) : this(strText, strText, true, String.Empty)
        {
        }

        public TreeListItem(string strText, string strValue) : this(strText, strValue, true, String.Empty)
        {
        }

        public TreeListItem(string strText, string strValue, bool bEnabled) : this(strText, strValue, bEnabled, String.Empty)
        {
        }

        /// <summary>
        /// Items built without an account type become AccountType.Param.
        /// </summary>
        public TreeListItem(string strText, string strValue, bool bEnabled, string strImageUrl) : this(strText, strValue, bEnabled, strImageUrl, 
            AccountType.Param)
        {
            
        }

        public TreeListItem(string strText, string strValue, bool bEnabled, string strImageUrl, AccountType accType)
        {
            m_state = new State(ViewState, this);
            Text = strText;
            ImageUrl = strImageUrl;
            Enabled = bEnabled;
            Value = strValue;
            // Type stores the lowercased enum name, so AccountType.CloudTeam becomes "cloudteam";
            // ItemType parses it back.
            Type = Enum.GetName(typeof(AccountType), accType).ToLower();
        }

        // Es kann nicht auf ein beliebiges Parent Element zugegriffen werden..(wer könnte das voher wissen? ;) => aus diesem Grunde wird ein simples recrusives
        // schleife genutzt, welche nach dem passenden Element sucht.
        private DropDownAccountSelector GetParent()
        {
            // Climbs at most 10 ancestors; when no DropDownAccountSelector is reached, the `as`
            // cast yields null.
            var cnt = 0;
            Control parent = Parent;
            while (!(parent is DropDownAccountSelector) && cnt < 10)
            {
                parent = parent.Parent;
                cnt++;
            }
            return parent as DropDownAccountSelector; 
        }

        /// <summary>
        /// Makes the protected base method callable from outside, so other code can force child
        /// creation before reading children or SubItemPanel.
        /// </summary>
        public void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps repeated calls from adding the image, text box or label twice.
            Controls.Clear();
            
            // Reads RootControl, which CreateSubItemChildControls of the parent assigns before
            // adding this item.
            CssClass = RootControl.CssItem;

            // Set the image
            if (!String.IsNullOrEmpty(ImageUrl))
            {
                Controls.Add(new System.Web.UI.WebControls.Image() {ImageUrl = ImageUrl, CssClass = RootControl.CssItemImage, ImageAlign = ImageAlign.AbsMiddle});
            }

            // Current Item is a Lookup field
            if (UseSearchControl)
            {
                // Disable template selecting and expanding feature
                Selectable = false;
                Expandable = false;

                // Create Text Field
                var txtBox = new TextBox() {CssClass = RootControl.CssItemSearch, ID = String.Format("{0}_item_{1}", ClientID, Value)};
                
                // Create Watermarks
                var watermark = new TextBoxWatermarkExtender() { ID = String.Format("{0}_watermark", txtBox.ID), TargetControlID = txtBox.ID, WatermarkText = String.Format(StringTable.ALERT_POLICY_DESTINATION_SEARCH_WATERMARK, ParentText), WatermarkCssClass = RootControl.CssItemSearchWatermark };

                // Add view Controls, if not added they are not present on every post back
                Controls.Add(txtBox);


                // Passes the text box client id, a "rootUniqueID;subPanelClientID" pair, Value,
                // the ExtraInfoType of the nearest DropDownAccountSelector ancestor, and the
                // root's entity id and type as ints. The script is kept in SearchControlScript and
                // bound to both keyup and click.
                SearchControlScript = String.Format("OnSearch('{0}','{1}','{2}', {3}, {4}, {5});", txtBox.ClientID, String.Format("{0};{1}",RootControl.UniqueID ,SubItemPanel.ClientID), Value, (int) (GetParent().ExtraInfoType), RootControl.EntityId, (int) (RootControl.EntityType));
                txtBox.Attributes.Add("onkeyup", SearchControlScript);
                txtBox.Attributes.Add("onclick", SearchControlScript);
                
                Controls.Add(watermark);
            }
            else
            {
                // Non-search items show Text in a label styled with CssItemText.
                Controls.Add(new Label() { CssClass = RootControl.CssItemText, Text = Text});
            }

            // Create Subitems Points of sub items are stored in the viewstate!
            if (Items.Count > 0)
            {
                // Children are attached to the sub panel on each build.
                CreateSubItemChildControls();
            }

            // Discards view state stored for the child controls just created.
            ClearChildViewState();

            base.CreateChildControls();

            ChildControlsCreated = true;
        }

        /// <summary>
        /// Each child gets RootControl and this item's Text as ParentText, and is added to this
        /// item's SubItemPanel followed by its own sub panel, so a nested list renders right after
        /// its item. Click handling is chosen in order: an expandable, enabled child with children
        /// toggles its panel; otherwise a selectable, enabled, unselected, non-search child posts
        /// back. Selected or search children get no onclick.
        /// </summary>
        private void CreateSubItemChildControls()
        {
            foreach (var item in Items)
            {
                item.RootControl = RootControl;
                item.ParentText = Text;
                SubItemPanel.Controls.Add(item);
                SubItemPanel.Controls.Add(item.SubItemPanel);

                // Wenn das Item Selektierbar ist, ist ein Click durch ein SCript eine gültige Aktion, bei dem alle Items eine Gesamtliste wiederspiegeln.
                if (item.Expandable && item.Enabled && item.Items.Count > 0)
                {
                    item.Attributes.Add("onclick", String.Format("ShowHideSubItems('{0}','{1}');", item.ClientID, item.SubItemPanel.ClientID));
                }
                else if (item.Selectable && item.Enabled && !item.Selected && !item.UseSearchControl)
                {
                    // Posts back to RootControl with the item's Value as the event argument, then
                    // hides the lookup panel by its behavior id.
                    item.Attributes.Add("onclick", Page.ClientScript.GetPostBackEventReference(RootControl, item.Value) + "; " + "HideLookupPanel('" + RootControl.LookupExtender.BehaviorID + "');");
                }
            }
        }

        /// <summary>
        /// Supplies CSS classes, UniqueID, EntityId, EntityType and LookupExtender to this node and
        /// is handed down to every child.
        /// </summary>
        public DropDownAccountSelector RootControl { get; set; }

        public bool IsComposed
        {
            get { return Composition != null; }
        }
        /// <summary>
        /// Getter prefers the cached field and falls back to the state entry; setter updates both.
        /// </summary>
        public EventParameterComposition Composition
        {
            get 
            { 
                if (m_composition != null)
                {
                    return m_composition;
                }
                else if (State["Composition"] != null)
                {
                    return (EventParameterComposition)State["Composition"];
                }
                return null;
            }
            set 
            { 
                m_composition = value;
                State["Composition"] = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<TreeListItem> Items
        {
            set { m_items = value; }
            get { return m_items; }
        }

        /// <summary>
        /// The first read builds the panel with RootControl.CssLookupSubPanels, so RootControl must
        /// already be set.
        /// </summary>
        public Panel SubItemPanel
        {
            get
            {
                if (m_subItemPanel == null)
                {
                    m_subItemPanel = new Panel() {CssClass = RootControl.CssLookupSubPanels};
                }
                return m_subItemPanel;
            }
        }

        public string SearchControlScript { get; private set; }

        public string ParentText { get; set; }

        /// <summary>
        /// Setting the value also writes the panel's display style: true gives "block", false gives
        /// "none". Defaults to false when unset.
        /// </summary>
        public bool Expanded
        {
            get { return State["Expanded"] != null && (bool)State["Expanded"]; }
            set
            {
                State["Expanded"] = value;
                if (Expanded)
                {
                    SubItemPanel.Style.Add(HtmlTextWriterStyle.Display, "block");
                }
                else
                {
                    SubItemPanel.Style.Add(HtmlTextWriterStyle.Display, "none");
                }
            }
        }

        /// <summary>
        /// An unset state key reads as true here, as for Selectable and Enabled; Selected,
        /// UseSearchControl and Expanded read as false when unset.
        /// </summary>
        public bool Expandable
        {
            get { return  State["Expandable"] == null || (bool)State["Expandable"]; }
            set { State["Expandable"] = value; }
        }

        public bool Selectable
        {
            get { return State["Selectable"] == null || (bool)State["Selectable"]; }
            set { State["Selectable"] = value; }
        }

        public bool Selected
        {
            get { return State["Selected"] != null && (bool)State["Selected"]; }
            set { State["Selected"] = value; }
        }

        public bool UseSearchControl
        {
            get { return State["UseSearchControl"] != null && (bool)State["UseSearchControl"]; }
            set { State["UseSearchControl"] = value; }
        }

        public bool Enabled
        {
            get { return State["Enabled"] == null || (bool)State["Enabled"]; }
            set { State["Enabled"] = value; }
        }

        [DefaultValue("")]
        [Localizable(true)]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        public string Text { get; set; }

        [Localizable(true)]
        [DefaultValue("")]
        public string Value { get; set; }

        [DefaultValue("user")]
        public string Type { get; set; }

        /// <summary>
        /// Parses the lowercase Type string, with AccountType.Unknown passed as the fallback value.
        /// </summary>
        public AccountType ItemType 
        {
            get { return EnumHelper.ParseToEnum(Type, true, AccountType.Unknown); }
        }

        public int ItemId { get; set; }

        #region Render Image options
        
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(false)]
        [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, " + "PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [UrlProperty]
        public string ImageUrl { get; set; } 

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string ImageToolTip { get; set; }
        #endregion

        /// <summary>
        /// Marked Serializable so the Composition setter can store it in view state.
        /// </summary>
        [Serializable]
        public class EventParameterComposition
        {
            public string Prefix { get; set; }

            public string Suffix { get; set; }

            public XslSelection Parameter { get; set; }

            public EventParameterComposition()
            {
            }
        }

        /// <summary>
        /// Type holds the lowercased name of a member, not its number.
        /// </summary>
        public enum AccountType
        {
            User = 0,
            Team = 1,
            Schedule = 2,
            Feed = 3,
            CloudTeam = 4,
            Param = 5,
            Unknown = 6,
            ScheduleIndirect = 7,
            TeamIndirect = 8,
        }
    }
}
