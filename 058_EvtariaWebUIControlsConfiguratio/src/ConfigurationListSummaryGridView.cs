/*
 * Shows the members of a configuration list as grid rows, one column per configuration item.
 * ConstructGrid has to run before binding, since columns are not generated from the data. It
 * rebuilds them as a leading checkbox column followed by one ConfigurationSummaryField per item,
 * each keyed by the item's Name. The image-button handlers carry a row's ConfigurationListMember
 * from data binding to the click, where it is handed to RowSelectForEdit subscribers.
 * ConfigurationMessage is only stored here.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.DataGrid;
using Evtaria.Web.UI.Controls.ImageButtonEx;
using Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Summary description for ConfigurationListSummary.
    /// </summary>
    [ToolboxData("<{0}:ConfigurationListSummary runat=server></{0}:ConfigurationListSummary>")]
    [DefaultProperty("Text")]
    public class ConfigurationListSummaryGridView : DataGrid.DataGrid
    {
        public delegate void RowSelectForEditDelegate(object sender, RowSelectForEditEventArgs e);
        public class RowSelectForEditEventArgs : EventArgs
        {
            private ConfigurationList.ConfigurationListMember m_rowToEdit;
            public ConfigurationList.ConfigurationListMember RowToEdit
            {
                get { return m_rowToEdit; }
                set { m_rowToEdit = value; }
            }
        }

        public event RowSelectForEditDelegate RowSelectForEdit;

        private ConfigurationMessage m_configMessage;

        public ConfigurationMessage ConfigurationMessage
        {
            get
            {
                return m_configMessage;
            }
            set
            {
                m_configMessage = value;
            }
        }

        /// <summary>
        /// Paging is on, and SkinID selects the "GridView" skin from the page theme.
        /// </summary>
        public ConfigurationListSummaryGridView()
            : base()
        {
            AllowPaging = true;
            AutoGenerateColumns = false;

            EnableClientRowSelectAll = true;

            SkinID = "GridView";
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        public void ConstructGrid(ConfigItemGlobal[] columns)
        {
            // Clearing first lets ConstructGrid run again with a different set of items without
            // stacking columns.
            Columns.Clear();

            // on all configurations add first column for selecting rows (for deletion)          
            GridViewColumns.CheckBoxField checkBoxField = new GridViewColumns.CheckBoxField();
            checkBoxField.HeaderText = "";
            Columns.Add(checkBoxField);

            foreach (ConfigItemGlobal itemCol in columns)
            {
                ConfigurationSummaryField configurationColumn = new ConfigurationSummaryField();
                configurationColumn.HeaderText = itemCol.Display;

                // The item's Name is the key that each summary cell later looks up in the row's
                // ConfigurationListMember.
                configurationColumn.DataFieldName = itemCol.Name;
                configurationColumn.DescriptionWithMarkup = itemCol.DescriptionWithMarkup;
                configurationColumn.Display = itemCol.Display;
                Columns.Add(configurationColumn);
            }
        }

        // used for imagelinkfield
        private void imageLinkField_DataBinding(object sender, EventArgs e)
        {
            ImageButtonEx.ImageButtonEx imgButton = (ImageButtonEx.ImageButtonEx)sender;
            object objDataItem = DataBinder.GetDataItem(imgButton.NamingContainer);
            // The member and the click handler are attached only for rows bound to a
            // ConfigurationListMember; Tag keeps the member until the click.
            if (objDataItem is ConfigurationList.ConfigurationListMember)
            {
                imgButton.Tag = objDataItem;
                imgButton.Click += new ImageClickEventHandler(this.imageButton_Click);
            }
        }

        // used for imagelinkfield
        private void imageButton_Click(object sender, ImageClickEventArgs e)
        {
            ImageButtonEx.ImageButtonEx imgButton = (ImageButtonEx.ImageButtonEx)sender;

            // Nothing is raised without subscribers or when Tag holds no member; the button itself
            // is passed as sender.
            if (RowSelectForEdit != null && (imgButton.Tag) is ConfigurationList.ConfigurationListMember)
            {
                RowSelectForEditEventArgs rowSelectForEditEventArgs = new RowSelectForEditEventArgs();
                rowSelectForEditEventArgs.RowToEdit = (ConfigurationList.ConfigurationListMember)(imgButton.Tag);
                RowSelectForEdit(imgButton, rowSelectForEditEventArgs);
            }
        }
    }
}
