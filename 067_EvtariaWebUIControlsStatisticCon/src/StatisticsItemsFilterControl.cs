/*
 * Provides a filter whose content is a checkbox list. At Init it records the IDs of the checkboxes
 * that are checked at that point, and on reset it restores exactly that set of checked items. The
 * group control calls this reset whenever the filter is hidden.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.CheckBoxList;
using Evtaria.Web.UI.Controls.DropDownMenu;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    #region StatisticsItemsFilterControl
    [ToolboxData("<{0}:StatisticsItemsFilterControl runat=\"server\"> </{0}:StatisticsItemsFilterControl>")]
    public partial class StatisticsItemsFilterControl : StatisticsFilterControl
    {
        #region Instance Member Variables

        private WebControlCheckBoxList m_cbListFilterItems;
        /// <summary>
        /// Stays null until OnInit fills it, which makes ResetFilterContent do nothing before then.
        /// </summary>
        private string[] m_astrInitialCheckedFilterItemIDs;
        #endregion

        /// <summary>
        /// Forwards to the checkbox list's ID, so the group's dictionary key is the list's ID.
        /// </summary>
        public override string ID
        {
            get { return m_cbListFilterItems.ID; }
            set { m_cbListFilterItems.ID = value; }
        }
        public WebControlCheckBoxList FilterItems
        {
            get { return m_cbListFilterItems; }
        }

        public string[] InitialCheckedFilterItemIDs
        {
            get { return m_astrInitialCheckedFilterItemIDs; }
        }

        #region Constructors & Destructor
        public StatisticsItemsFilterControl()
        {
            m_cbListFilterItems = new WebControlCheckBoxList(true);
            // View state is turned off for the list, so its items and checked states must be
            // rebuilt on each request.
            m_cbListFilterItems.EnableViewState = false;  
        }
        #endregion

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            // Captured after base.OnInit has placed the list in the layout, so the snapshot
            // reflects the checked state present at Init.
            m_astrInitialCheckedFilterItemIDs = FilterItems.GetCheckedCheckBoxIDs();
        }

        public override WebControl FilterContentControl
        {
            get 
            {
                return m_cbListFilterItems;
            }
        }

        /// <summary>
        /// Unchecks every box, then re-checks each recorded ID that still resolves to a checkbox;
        /// IDs with no matching checkbox are skipped. Example: recorded {"a","b"}, now "c" checked
        /// and "b" gone: afterwards only "a" is checked.
        /// </summary>
        public override void ResetFilterContent()
        {
            if (m_astrInitialCheckedFilterItemIDs != null)
            {
                foreach (CheckBox cbItem in FilterItems.GetCheckBoxes())
                {
                    cbItem.Checked = false;
                }
                foreach (string strItemID in m_astrInitialCheckedFilterItemIDs) 
                {
                    CheckBox cbItem = FilterItems.GetCheckBox(strItemID);
                    if (cbItem != null)
                    {
                        cbItem.Checked = true;
                    }
                }
            }
        }
    }
    #endregion
}
