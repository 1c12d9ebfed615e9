/*
 * Groups statistics filters by ID and hands out simple visibility commands over them. Filters join
 * through AddFilter, which both indexes them and makes them child controls, so they render inside
 * the group. Hiding a filter also resets its content through ResetFilterContent, whereas showing
 * one leaves its content unchanged. Visibility queries read each filter's Visible property, which
 * in ASP.NET also reports false when any parent, this group included, is hidden.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.CheckBoxList;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    #region StatisticsFiltersControl
    [ToolboxData("<{0}:StatisticsFilterGroupControl runat=\"server\"> </{0}:StatisticsFilterGroupControl>")]
    public class StatisticsFilterGroupControl : WebControl
    {
        #region Instance Member Variables

        /// <summary>
        /// Keyed by filter ID; subclasses override ID to return their inner control's ID, so the
        /// key is that inner control's ID.
        /// </summary>
        private Dictionary<string, StatisticsFilterControl> m_dictFilters;

        #endregion

        #region ViewState Keys
        
        private const string VIEWSTATE_KEY_BASE = "base";
        private const string VIEWSTATE_KEY_ACTIVE_FILTERS = "ActiveFilters";

        #endregion

        #region Public Properties
        public Dictionary<string, StatisticsFilterControl> Filters
        {
            get { return m_dictFilters; }
        }
        #endregion

        #region Constructors & Destructor
        public StatisticsFilterGroupControl()
        {
            m_dictFilters = new Dictionary<string, StatisticsFilterControl>();
        }


        #endregion

        #region Public Methods
        /// <summary>
        /// Dictionary.Add throws on a null or duplicate ID before Controls.Add runs, so a rejected
        /// filter is never added as a child.
        /// </summary>
        public void AddFilter(StatisticsFilterControl filter)
        {
            m_dictFilters.Add(filter.ID, filter);
            Controls.Add(filter);
        }


        /// <summary>
        /// Unknown IDs are ignored without raising an error, and the same holds in HideFilter.
        /// </summary>
        public void ShowFilter(string strFilterID)
        {
            if (m_dictFilters.ContainsKey(strFilterID))
            {
                m_dictFilters[strFilterID].Visible = true;
            }
        }

        public void HideFilter(string strFilterID)
        {
            if (m_dictFilters.ContainsKey(strFilterID))
            {
                m_dictFilters[strFilterID].Visible = false;
                m_dictFilters[strFilterID].ResetFilterContent();
            }
        }        

        public void HideAllFilters()
        {
            foreach (StatisticsFilterControl filter in m_dictFilters.Values)
            {
                filter.Visible = false;
                filter.ResetFilterContent();
            }
        }

        /// <summary>
        /// Resets content but leaves the visibility of every filter unchanged.
        /// </summary>
        public void ResetAllFilters()
        {
            foreach (StatisticsFilterControl filter in m_dictFilters.Values)
            {
                filter.ResetFilterContent();
            }
        }

        /// <summary>
        /// Returns false both for an unknown ID and for a filter that exists but is hidden.
        /// </summary>
        public bool IsFilterVisible(string strFilterID)
        {
            if (!m_dictFilters.ContainsKey(strFilterID))
            {
                return false;
            }

            return m_dictFilters[strFilterID].Visible;
        }

        /// <summary>
        /// Builds a new list on each call, ordered by dictionary enumeration, which is not
        /// guaranteed to follow the order in which filters were added.
        /// </summary>
        public List<StatisticsFilterControl> GetVisibleFilters()
        {
            List<StatisticsFilterControl> listVisibleFilters = new List<StatisticsFilterControl>();

            foreach (StatisticsFilterControl filter in m_dictFilters.Values)
            {
                if (filter.Visible)
                {
                    listVisibleFilters.Add(filter);
                }
            }

            return listVisibleFilters;
        }

        #endregion
    }
    #endregion
}
