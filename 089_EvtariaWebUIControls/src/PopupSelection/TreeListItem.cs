/*
 * Holds the data for one entry in a tree of selectable items: text, value, images, CSS and tooltip
 * text, flags, and a child Items list. Its selection can be tied to a check box: when one is
 * attached, the Selected getter reads it and the setter writes it. IgnoreSelection makes the item
 * always read as unselected. GetListItem copies the basic fields into a standard ListItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.PopupSelection
{
    public class TreeListItem
    {
        /// <summary>
        /// Backs Selected only while no check box is attached, but the setter always updates it.
        /// </summary>
        bool m_bSelected = false;

        /// <summary>
        /// Every shorter constructor chains to the full one. Omitted values default to enabled, no
        /// image and a value equal to the text, and every item starts as selectable.
        /// </summary>
        public TreeListItem() : this(string.Empty, string.Empty, true)
        {
        }

        public TreeListItem(string text) : this(text, text, true)
        {
        }

        public TreeListItem(string text, string value) : this(text, value, true)
        {
        }

        public TreeListItem(string text, string value, bool enabled) : this(text, value, enabled, string.Empty)
        {
        }

        public TreeListItem(string text, string value, bool enabled, string strImageUrl)
        {
            this.Text = text;
            this.Value = value;
            this.Enabled = enabled;
            this.Selectable = true;
            this.ImageUrl = strImageUrl;
        }
        
        /// <summary>
        /// Copies only Text, Value, Enabled and Selected. Children, images and the other flags are
        /// not carried over.
        /// </summary>
        public ListItem GetListItem()
        {
            ListItem listItem = new ListItem(Text, Value, Enabled);
            listItem.Selected = Selected;
            return listItem;
        }

        public object Tag { get; set;  }
        public bool Expandable { get; set; }
        public bool Selectable { get; set; }
        public bool IgnoreSelection { get; set; }

        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Localizable(false)]
        [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [UrlProperty()]
        public string ImageUrl { get; set; } = string.Empty;


        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string ImageToolTip { get; set; } = string.Empty;

        public bool Visible { get; set; } = true;

        [DefaultValue(true)]
        public bool Enabled { get; set; }

        /// <summary>
        /// IgnoreSelection takes priority over both the check box and the stored flag.
        /// </summary>
        [DefaultValue(false)]
        public bool Selected {
            get
            {
                if (IgnoreSelection)
                    return false;
                // A checkable item shown with its check box is chosen by that box.
                else if (AssociatedCheckbox != null)
                    return AssociatedCheckbox.Checked;
                else
                    return m_bSelected;
            }

            set
            {
                m_bSelected = value;
                if (AssociatedCheckbox != null)
                    AssociatedCheckbox.Checked = value;
            }
        }

        public string CssClass { get; set; }

        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [Localizable(true)]
        public string Text { get; set; }

        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [Localizable(true)]
        public string SelectedText { get; set; }

        [DefaultValue("")]
        [PersistenceMode(PersistenceMode.EncodedInnerDefaultProperty)]
        [Localizable(true)]
        public string Text2 { get; set; }

        [Localizable(true)]
        [DefaultValue("")]
        public string Value { get; set; }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<TreeListItem> Items { get; set;} = new List<TreeListItem>();
        public bool Expanded { get; set;} = true;

        public string SelectedImageUrl { get; set; }

        public string ToolTip { get; set; }

        [Bindable(false)]
        public HtmlTableRow Row { get; set; }

        public CheckBox AssociatedCheckbox { get; set; }

        public bool CanCheck { get; set; }

        public bool IsAllSelector { get; set; }

        /// <summary>
        /// A null Value or Text is shown as empty. Value "a" with Text "A" gives "a (A): Selected -
        /// False, Visible - True, Enabled - True" for a new enabled, unselected item.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} ({1}): Selected - {2}, Visible - {3}, Enabled - {4}",
                    Value == null ? "" : Value, Text == null ? "" : Text, Selected.ToString(), Visible.ToString(), Enabled.ToString());
        }
    }
}
