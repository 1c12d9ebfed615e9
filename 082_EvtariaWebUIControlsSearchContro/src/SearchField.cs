using System;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.PopupSelection;

namespace Evtaria.Web.UI.Controls.SearchControl
{
    #region ClearValueOnClick
    /// <summary>
    /// When the value field of a search field is emptied on a click into it.
    /// </summary>
    public enum ClearValueOnClick
    {
        Never,
        Always,
        IfValueIsDefaultValue
    }
    #endregion

    /// <summary>
    /// One field of the search bar: a table cell holding an optional label and the value field.
    /// The value is read from and written to the value field, whatever kind of input it is.
    /// </summary>
    public class SearchField : TableCell
    {
        #region Private Members

        private WebControl m_valueField;
        private Label m_label;
        private string m_strValue;
        private string m_strDefaultValue;
        private string m_strErrorMsg = "";
        private bool m_bInvalidValue = false;
        private bool m_bShowWarningImage = true;
        private ClearValueOnClick m_clearValueOnClick = ClearValueOnClick.Never;
        private object m_metaInformation;

        #endregion

        #region Properties

        public WebControl ValueField
        {
            get { return m_valueField; }
            set { m_valueField = value; }
        }

        public Label Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        /// <summary>
        /// A checked check box gives "1", an unchecked one "0"; text boxes, lists and popup
        /// selections give their text or selected value.
        /// </summary>
        public string Value
        {
            get
            {
                if (m_valueField is CheckBox)
                    return (m_valueField as CheckBox).Checked ? "1" : "0";
                if (m_valueField is TextBox)
                    return (m_valueField as TextBox).Text;
                if (m_valueField is ListControl)
                    return (m_valueField as ListControl).SelectedValue;
                if (m_valueField is PopupSelectionControl)
                    return (m_valueField as PopupSelectionControl).Value;
                return m_strValue;
            }
            set
            {
                m_strValue = value;
                if (m_valueField is CheckBox)
                    (m_valueField as CheckBox).Checked = !String.IsNullOrEmpty(value) && value != "0";
                else if (m_valueField is TextBox)
                    (m_valueField as TextBox).Text = value ?? "";
                else if (m_valueField is ListControl)
                {
                    ListControl list = m_valueField as ListControl;
                    list.ClearSelection();
                    ListItem item = list.Items.FindByValue(value ?? "");
                    if (item != null)
                        item.Selected = true;
                }
                else if (m_valueField is PopupSelectionControl)
                    (m_valueField as PopupSelectionControl).Value = value;
            }
        }

        public string DefaultValue
        {
            get { return m_strDefaultValue; }
            set { m_strDefaultValue = value; }
        }

        public bool InvalidValue
        {
            get { return m_bInvalidValue; }
            set { m_bInvalidValue = value; }
        }

        public string ErrorMsg
        {
            get { return m_strErrorMsg; }
            set { m_strErrorMsg = value; }
        }

        public bool ShowWarningImage
        {
            get { return m_bShowWarningImage; }
            set { m_bShowWarningImage = value; }
        }

        public ClearValueOnClick ClearValueOnClick
        {
            get { return m_clearValueOnClick; }
            set { m_clearValueOnClick = value; }
        }

        /// <summary>
        /// Whatever the page keeps with the field to build its query from it.
        /// </summary>
        public object MetaInformation
        {
            get { return m_metaInformation; }
            set { m_metaInformation = value; }
        }

        #endregion
    }
}
