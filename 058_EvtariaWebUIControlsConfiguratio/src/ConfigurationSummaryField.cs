/*
 * Defines a grid column that shows one configuration item's value per row. For data cells,
 * InitializeCell adds a placeholder whose DataBinding handler looks up the row's
 * ConfigurationListMember by DataFieldName and adds the control built by ConfigItemValueForShow.
 * Header cells get the item's formatted description as their tooltip and Display as their lang
 * attribute. Flag values become a lightbulb image. Other values become a label with HTML-encoded,
 * optionally masked text, where a coded value is replaced by its text from the item's value list.
 */
using System;
using System.ComponentModel;
using System.Web;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Evtaria.Common.Text;
    using Evtaria.Configuration.Items;
    using Evtaria.Web.UI.Controls.DataControlFields;
    using Evtaria.Web.UI.Controls.DataGrid;
    using Evtaria.Web.UI.Controls.ImageButtonEx;

    public class ConfigurationSummaryField : DataControlFields.DataControlFieldEx
    {
        private string m_strDescriptionWithMarkup = string.Empty;
        private string m_strDisplay = string.Empty; 
        private string m_strDataFieldName; 

        public string DataFieldName
        {
            get { return m_strDataFieldName; }
            set { m_strDataFieldName = value; }
        }

        public string DescriptionWithMarkup
        {
            get { return m_strDescriptionWithMarkup; }
            set { m_strDescriptionWithMarkup = value; }
        }

        public string Display
        {
            get { return m_strDisplay; }
            set { m_strDisplay = value; }
        }

        public override void InitializeCell(System.Web.UI.WebControls.DataControlFieldCell cell, System.Web.UI.WebControls.DataControlCellType cellType, System.Web.UI.WebControls.DataControlRowState rowState, int rowIndex)
        {
            base.InitializeCell(cell, cellType, rowState, rowIndex);

            if (cellType == DataControlCellType.DataCell)
            {
                PlaceHolder ph = new PlaceHolder();
                // The value is filled in during data binding, when the row's data item is known;
                // rows without a member, or without this field's key, stay empty.
                ph.DataBinding += new EventHandler(OnDataBindingDataCell);
                cell.Controls.Add(ph);
            }
            else if (cellType == DataControlCellType.Header)
            {
                cell.ToolTip = ConfigItemBase.GetWebFormattedDescription(DescriptionWithMarkup);
                cell.Attributes.Add("lang", Display);
            }
        }

        private void OnDataBindingDataCell(object sender, EventArgs e)
        {
            PlaceHolder ph = (PlaceHolder)sender;
            object objDataItem = DataBinder.GetDataItem(ph.NamingContainer);
            if (objDataItem is ConfigurationList.ConfigurationListMember)
            {
                ConfigurationList.ConfigurationListMember configMember = (objDataItem) as ConfigurationList.ConfigurationListMember;
                if (configMember.ContainsKey(this.DataFieldName))
                {
                    ConfigItemGlobal configItem = configMember[this.DataFieldName];
                    // Passing 0 as the line length turns wrapping off, so the bCutLength flag has
                    // no effect here.
                    Control valueControl = ConfigItemValueForShow(configItem, 0, false);
                    ph.Controls.Add(valueControl);
                }
            }
        }

        #region Protected methods

        /// <summary>
        /// An nLengthPerLine above 0 wraps the encoded text through StringHelper.FormatText, which
        /// also receives bCutLength.
        /// </summary>
        protected Control ConfigItemValueForShow(ConfigItemGlobal configItem, int nLengthPerLine, bool bCutLength)
        {
            string strValue = configItem.Value;
            if (strValue == null)
            {
                strValue = "";
            }
            string strValueForShow;
            // Flags show a lightbulb image: on for "1", with the enabled label as alternate text,
            // and off for any other value. The description becomes the tooltip, and no text is
            // shown.
            if (configItem.ValueType == ConfigItemBase.ValueTypes.Flags)
            {
                System.Web.UI.Page page = this.Control.Page;

                Image img = new Image();
                if (strValue == "1")
                {
                    
                    if (page != null)
                    {
                        img.ImageUrl = page.ClientScript.GetWebResourceUrl(this.GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_on.gif");
                    }
                    img.AlternateText = StringTable.LABEL_ENABLED;
                }
                else
                {
                    img.ImageUrl = page.ClientScript.GetWebResourceUrl(this.GetType(), "Evtaria.Web.UI.Controls.ConfigurationControl.images.lightbulb_off.gif");
                    img.AlternateText = StringTable.LABEL_DISABLED;
                }
                img.ToolTip = configItem.Description;
                return img;
            }

            // Encoding happens before wrapping, masking and the value-list lookup, so all three
            // work on the encoded text.
            strValue = HttpContext.Current.Server.HtmlEncode(strValue);
            strValueForShow = strValue;

            if (nLengthPerLine > 0)
            {
                strValueForShow = StringHelper.FormatText(strValue, nLengthPerLine, 1, bCutLength);
            }
            if ((configItem.ShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password)
            {
                for (int i = 0; i < strValueForShow.Length; i++)
                {
                    // Each pass replaces every copy of one character with '*', so the text ends up
                    // all stars and keeps the encoded length: "a&b" becomes "a&amp;b", which shows
                    // as 7 stars.
                    strValueForShow = strValueForShow.Replace(strValueForShow[i], '*');
                }
            }
            // Value-list entries have the form "code - text", and the first entry that starts with
            // the shown value plus " - " replaces it with its text. For example, value "2" with
            // entry "2 - Medium" shows "Medium", while a value with no entry is shown as is.
            foreach (string itemValue in configItem.Values)
            {
                if (itemValue.StartsWith(string.Format("{0} - ", strValueForShow)))
                {
                    strValueForShow = itemValue.Replace(string.Format("{0} - ", strValueForShow), "");
                    break;
                }
            }
            Label label = new Label();
            label.Text = strValueForShow;
            return label;
        }

        #endregion
        #region Overriden Methods

        /// <summary>
        /// DataControlField.CloneField starts its copy from the instance returned here.
        /// </summary>
        protected override DataControlField CreateField()
        {
            return new ConfigurationSummaryField();
        }
        #endregion
    }
}
