/*
 * Renders one checkbox per data row of a GridView and reads the checked states back after
 * postback. Initialize hooks the grid's DataBinding once, and each bind then starts from empty
 * lookup collections. Data cells get a PlaceHolder, and its DataBinding builds the checkbox from
 * the row's data item. A ConfigItemGlobal row takes its state from an XML attribute; any other row
 * takes it from a property. Extraction reverses this: it records each state, writes "1" or "0"
 * back into the config item's XML and stores the value under FieldName.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Evtaria.Web.UI.Controls.DataControlFields;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Xml;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns
{
    public class CheckBoxField : DataControlFieldEx
    {
        #region Events
        public event HeaderCreatingDelegate HeaderCreating;
        public event EventHandler DataBinding;
        #endregion
        #region Props
        /// <summary>
        /// Gets a reference to all checkboxes created
        /// </summary>
        public Dictionary<string, CheckBox> Checkboxes { get { return m_dictCheckboxes; } }

        /// <summary>
        /// The name of the prop of the item bound to the checkbox to determine status
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// The name of some attribute in Param of a ConfigItemGlobal to store/ determine the status of the checkbox
        /// </summary>
        public string AttributeName { get; set; }

        public string ValidationGroup { get; set; }

        /// <summary>
        /// The name of the prop of the item bound to the checkbox to store to determine the key of the checkbox switching
        /// </summary>
        public string KeyName { get; set; }
        /// <summary>
        /// The name of the prop of the item bound to the checkbox to store to determine if checkbox should be enabled/disabled
        /// </summary>
        public string EnabledPropertyName { get; set; }
        #endregion

        /// <summary>
        /// Keyed by the checkbox instance, so extraction can find the config item a checkbox was
        /// bound from and write its state back into that item's XML.
        /// </summary>
        private Dictionary<CheckBox, ConfigItemGlobal> m_dictConfigItems = new Dictionary<CheckBox, ConfigItemGlobal>();

        public List<bool> ExtractedValues { get { return m_listExtractedValues; } }

        public CheckBoxField()
        {
            FieldName = string.Empty;
            AttributeName = string.Empty;
            ValidationGroup = string.Empty;            
        }
        Dictionary<string, CheckBox> m_dictCheckboxes = new Dictionary<string, CheckBox>();

        /// <summary>
        /// Gets one entry per extracted cell, in extraction order, and is emptied on every grid
        /// bind.
        /// </summary>
        public List<bool> m_listExtractedValues = new List<bool>();
        /// <summary>
        /// Set after the first subscription, so repeated Initialize calls on the same field attach
        /// the handler only once.
        /// </summary>
        private bool m_bDataBoundEvent;

        public override bool Initialize(bool sortingEnabled, System.Web.UI.Control control)
        {
            if (!m_bDataBoundEvent)
            {
                (control as GridView).DataBinding += new EventHandler(gridView_DataBinding);
                m_bDataBoundEvent = true;
            }
            return base.Initialize(sortingEnabled, control);
        }

        void gridView_DataBinding(object sender, EventArgs e)
        {
            // Fresh collections on every bind keep keys from an earlier bind from making Add throw
            // on duplicates, and drop references to checkboxes of discarded rows.
            m_dictCheckboxes = new Dictionary<string, CheckBox>();
            m_dictConfigItems = new Dictionary<CheckBox, ConfigItemGlobal>();
            m_listExtractedValues = new List<bool>();
        }

        #region fill grid view
        public override void InitializeCell(System.Web.UI.WebControls.DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
            //ph is bound to cell, and causes a call to ph databinding, 
            //that adds the checkbox with all propertes based on ValueName and KeyName prop
            base.InitializeCell(cell, cellType, rowState, rowIndex);
            if (cellType == DataControlCellType.DataCell)
            {
                // The row's data item is only reachable while the row binds, so the checkbox is
                // built later in the placeholder's DataBinding handler instead of here.
                PlaceHolder ph = new PlaceHolder();
                ph.DataBinding += new EventHandler(ph_DataBinding);
                cell.Controls.Add(ph);
            }
            else if (cellType == DataControlCellType.Header)
            {
                Label lbl = new Label();
                lbl.Text = HeaderText;
                cell.Controls.Add(lbl);
                // Raised after the label is added, so subscribers can append further controls to
                // the header cell.
                if (HeaderCreating != null)
                {
                    HeaderCreating(this, new HeaderCreatingEventArgs(cell));
                }
            }
        }

        void ph_DataBinding(object sender, EventArgs e)
        {
            var ph = sender as PlaceHolder;
            // The placeholder's naming container is the row, and DataBinder.GetDataItem returns
            // that row's bound item.
            var naming = (sender as PlaceHolder).NamingContainer;
            CheckBox chk = new CheckBox();
            chk.Checked = false;

            var dataItem = DataBinder.GetDataItem(naming);

            if (dataItem is ConfigItemGlobal)
            {
                var configItemGlobal = dataItem as ConfigItemGlobal;
                m_dictConfigItems.Add(chk, configItemGlobal);
                if (!string.IsNullOrEmpty(AttributeName))
                {
                    // XPath "@" plus the name selects that attribute on the Param element. Only
                    // the exact value "1" checks the box; a missing attribute or a value such as
                    // "true" leaves it unchecked.
                    var attr = configItemGlobal.XmlElementParam.SelectSingleNode("@" + this.AttributeName);
                    if (attr != null)
                    {
                        if (attr.Value.Equals("1"))
                        {
                            chk.Checked = true;
                        }
                    }
                }
            }
            else
            {
                var val = DataBinder.GetPropertyValue(dataItem, FieldName);
                // A bool property gives its own value; any other type counts as checked when
                // non-null, so an empty string checks the box and null does not.
                var isChecked = (val is bool) ? (bool)DataBinder.GetPropertyValue(dataItem, FieldName) : val != null;
                chk.Checked = isChecked;
                // KeyName is not set in the constructor, so by default this is skipped. The key
                // property must return a string, and two rows with the same key in one bind make
                // Add throw.
                if (KeyName != null)
                {
                    var key = (string)DataBinder.GetPropertyValue(dataItem, KeyName);
                    m_dictCheckboxes.Add(key, chk);
                }
                if (EnabledPropertyName != null)
                {
                    // The property must return a bool, otherwise the cast throws.
                    var enabled = (bool)DataBinder.GetPropertyValue(dataItem, EnabledPropertyName);
                    chk.Enabled = enabled;
                }
            }

            ph.Controls.Add(chk);

            if (DataBinding != null)
            {
                // The new checkbox is the sender, and it is already inside the placeholder, so
                // handlers can change or inspect it in place.
                DataBinding(chk, new EventArgs());
            }
        }

        public class HeaderCreatingEventArgs : EventArgs
        {
            public HeaderCreatingEventArgs(Control parentControl)
            {
                ParentControl = parentControl;
            }
			
            public Control ParentControl { get; private set; }
        }
        public delegate void HeaderCreatingDelegate(object sender, HeaderCreatingEventArgs e);

        protected override DataControlField CreateField()
        {
            // The new instance starts with its own empty collections and no event subscribers.
            return new CheckBoxField();
        }
        #endregion

        #region Extracting values from control
        /// <summary>
        /// Requires Initialize to have run so that base.Control is the grid. Every extraction here
        /// also appends to ExtractedValues and writes the config XML, so calling this twice before
        /// the next bind doubles ExtractedValues.
        /// </summary>
        public bool[] GetValues()
        {
            var listValues = new List<bool>();
            var gr = base.Control as GridView;
            for (int i = 0; i < gr.Rows.Count; i++)
            {
                var dict = new OrderedDictionary();
                for (int j = 0; j < gr.Columns.Count; j++)
                {
                    var x = (DataControlFieldCell)gr.Rows[i].Cells[j];
                    if (gr.Columns[j] is CheckBoxField)
                    {
                        // All CheckBoxField columns of the row write into one dictionary keyed by
                        // FieldName. Columns that share a FieldName overwrite each other and add a
                        // single value for the row.
                        gr.Columns[j].ExtractValuesFromCell(dict, x, DataControlRowState.Edit, true);
                    }
                }
                if (dict.Count > 0)
                {
                    foreach (var v in dict.Values)
                    {
                        if (v is bool)
                        {
                            listValues.Add((bool)v);
                        }
                    }
                }
            }
            return listValues.ToArray();
        }

        public override void ExtractValuesFromCell(System.Collections.Specialized.IOrderedDictionary dictionary, System.Web.UI.WebControls.DataControlFieldCell cell, System.Web.UI.WebControls.DataControlRowState rowState, bool includeReadOnly)
        {
            // Controls[0] is taken to be the placeholder added in InitializeCell. A placeholder
            // that was never data-bound has no checkbox, and the method returns without adding an
            // entry.
            if (cell.Controls.Count > 0)
            {
                var ph = cell.Controls[0] as PlaceHolder;
                if (ph.Controls.Count == 0)
                {
                    return;
                }
                var chk = ph.Controls[0] as CheckBox;
                ConfigItemGlobal ci = null;
                if (m_dictConfigItems != null)
                {
                    if (m_dictConfigItems.ContainsKey(chk))
                    {
                        ci = m_dictConfigItems[chk];
                    }
                }
                if (chk != null)
                {
                    object x = null;
                    x = chk.Checked;
                    m_listExtractedValues.Add(chk.Checked);

                    //in case of configitem, set attribute
                    if (ci != null && !string.IsNullOrEmpty(AttributeName))
                    {
                        var a = ci.XmlElementParam.SelectSingleNode("@" + AttributeName);
                        // A missing attribute is created on the Param element's own document, so
                        // the state survives as "1" or "0", the same encoding read during binding.
                        if (a == null)
                        {
                            a = ci.XmlElementParam.OwnerDocument.CreateAttribute(AttributeName);
                            ci.XmlElementParam.Attributes.Append((System.Xml.XmlAttribute)a);
                        }
                        a.Value = chk.Checked ? "1" : "0";
                    }
                    // OrderedDictionary.Add throws on an existing key, so an existing entry is
                    // replaced through the indexer instead.
                    if (dictionary.Contains(FieldName))
                    {
                        dictionary[FieldName] = x;
                    }
                    else
                    {
                        dictionary.Add(FieldName, x);
                    }
                }
            }
        }
        #endregion
    }
}
