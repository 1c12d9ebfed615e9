/*
 * Builds the filter panels for message statistics and turns their state into SQL WHERE fragments.
 * StatisticFilter creates a MessageConverter and a profiles table adapter for subclasses.
 * StatisticItemsFilter and StatisticFreeTextFilter each own one control, which is hidden and given
 * the SeriesType as its ID on construction. Concrete item filters fill their checkbox list in the
 * constructor through AddFilterItem. CreateWhereComparePart later reads either all item IDs or
 * only the checked ones and joins one comparison per ID with OR against DBColumn.
 */
using System;
using System.Data;
using Resources;
using System.Web.UI.WebControls;
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;
using Evtaria.Xml;
using System.Web;
using Evtaria.Web.UI;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    public abstract class StatisticFilter : IStatisticFilter
    {
        #region -- Constants --

        /// <summary>
        /// This is the length passed to MessageConverter.CutText for each checkbox label. Tooltips
        /// are not cut, so they keep the full text.
        /// </summary>
        public const int MAX_TEXT_LENGTH_FILTER_ITEM = 17;
        protected const string IMAGE_URL_FILTER_MESSAGE_STATE = "";
        protected const string IMAGE_URL_FILTER_MESSAGE_TYPE = "";

        protected const string IMAGE_URL_FILTER_USER = "../images/user.png";
        protected const string IMAGE_URL_FILTER_DEPARTMENT = "";
        protected const string IMAGE_URL_FILTER_COSTCENTER = "";
        protected const string IMAGE_URL_FILTER_ORIGINATOR = "";
        protected const string IMAGE_URL_FILTER_DESTINATION = "";
        protected const string IMAGE_URL_FILTER_SUBJECT = "";
        protected const string IMAGE_URL_FILTER_KEYWORDS = "";
        #endregion

        #region -- Variables --
        protected Evtaria.Web.UI.MessageConverter m_MessageConverter;
        /// <summary>
        /// A new adapter is created for each filter instance. The user and department filters query
        /// it once while building their checkbox lists.
        /// </summary>
        protected MMPROFILESTableAdapter m_ProfilesTableAdapter;
        #endregion

        #region -- Properties --

        public abstract StatisticSeriesType SeriesType { get; }

        /// <summary>
        /// This value is placed verbatim on the left of every comparison, so it may carry a table
        /// prefix, as in the department filter.
        /// </summary>
        public abstract string DBColumn { get; }

        /// <summary>
        /// When true, item values become single-quoted literals with embedded quotes doubled, and
        /// free text is passed to SearchBarHelper as Text. When false, item IDs are appended
        /// unchanged and free text is passed as Number.
        /// </summary>
        public abstract bool UseQuotesForDBValues { get; }

        public abstract StatisticsFilterControl FilterControl { get; }
        #endregion

        /// <summary>
        /// This runs before any subclass constructor body, so both helpers exist when subclasses
        /// add items or query profiles.
        /// </summary>
        public StatisticFilter()
        {
            m_MessageConverter = new Evtaria.Web.UI.MessageConverter();
            m_ProfilesTableAdapter = new MMPROFILESTableAdapter();
        }

        #region -- Methods/Functions --

        /// <summary>
        /// When bUseInitialValues is true, the fragment describes the filter's initial item set or
        /// value. When false, it reflects the current selection. Depending on the subclass, the
        /// result is null, an empty string or a condition.
        /// </summary>
        public abstract String CreateWhereComparePart(bool bUseInitialValues);
        #endregion

    }

    public abstract class StatisticItemsFilter : StatisticFilter
    {
        #region -- Variables --

        protected StatisticsItemsFilterControl m_ItemsFilterControl;
        #endregion

        public StatisticItemsFilter()
            : base()
        {
            // The field must be set before the next two lines, because FilterControl returns it.
            // SeriesType can be called here from the base constructor because each concrete class
            // overrides it with a constant.
            m_ItemsFilterControl = new StatisticsItemsFilterControl();
            FilterControl.ID = SeriesType.ToString();
            FilterControl.Visible = false;
        }

        #region -- Methods / Functions --

        public void AddFilterItem(string strID, string strText, string strToolTip, bool bChecked, Image img)
        {
            ItemsFilterControl.FilterItems.CssClassLabel = "styleDefaultLabel";
            // Only the first character is uppercased and the rest is kept, so "sales dept" becomes
            // "Sales dept". A text of length 0 or 1 is uppercased whole, so "" stays "". A null
            // text or tooltip throws on Length.
            if (strText.Length > 1)
            {
                strText = strText.Substring(0, 1).ToUpper() + strText.Substring(1);
            }
            else
            {
                strText = strText.ToUpper();
            }
            if (strToolTip.Length > 1)
            {
                strToolTip = strToolTip.Substring(0, 1).ToUpper() + strToolTip.Substring(1);
            }
            else
            {
                strToolTip = strToolTip.ToUpper();
            }
            // Without an image, the cut label gets one leading space. The department filter always
            // passes null images, so all its labels carry that space.
            if (img == null)
            {
                ItemsFilterControl.FilterItems.AddCheckBox(strID, " " + m_MessageConverter.CutText(strText, MAX_TEXT_LENGTH_FILTER_ITEM), strToolTip, bChecked, img);
            }
            else
            {
                ItemsFilterControl.FilterItems.AddCheckBox(strID, m_MessageConverter.CutText(strText, MAX_TEXT_LENGTH_FILTER_ITEM), strToolTip, bChecked, img);
            }
        }
        #endregion

        #region -- Properties --

        public StatisticsItemsFilterControl ItemsFilterControl
        {
            get
            {
                return m_ItemsFilterControl;
            }
        }

        public override StatisticsFilterControl FilterControl
        {
            get
            {
                return m_ItemsFilterControl;
            }
        }

        #endregion

        #region -- Methods / Functions --

        public override String CreateWhereComparePart(bool bUseInitialValues)
        {
            String[] strSeriesIDs = null;
            // Initial values take every checkbox ID, whether checked or visible. Otherwise a
            // hidden list yields null and only checked IDs count.
            if (bUseInitialValues)
            {
                strSeriesIDs = ItemsFilterControl.FilterItems.GetCheckBoxIDs();
            }
            else
            {
                if (!ItemsFilterControl.FilterItems.Visible)
                {
                    return null;
                }
                strSeriesIDs = ItemsFilterControl.FilterItems.GetCheckedCheckBoxIDs();
            }
            // A null ID array also gives null rather than a condition.
            if (strSeriesIDs == null)
            {
                return null;
            }
            String result = "";
            foreach (String strSeriesID in strSeriesIDs)
            {
                // The total pseudo-item is skipped before any " OR " is added, so it never narrows
                // the result.
                if (strSeriesID == "ID_SERIES_TOTAL")
                {
                    continue;
                }
                if (result.Length > 0)
                {
                    result += " OR ";
                }
                // For example, IDs {"ID_SERIES_TOTAL", "Sales", "NULL"} on column D give
                // "D='Sales' OR (D IS NULL OR D='')". The second part matches both database nulls
                // and empty strings.
                if (strSeriesID == "NULL")
                {
                    result += string.Format("({0} IS NULL OR {0}='')", DBColumn);
                }
                else if (UseQuotesForDBValues)
                {
                    // A value such as O'Neil is written as 'O''Neil', which SQL reads back as one
                    // quote.
                    result += DBColumn + "='" + strSeriesID.Replace("'", "''") + "'";
                }
                else
                {
                    // Unquoted IDs go in unchanged, so any filter returning false for
                    // UseQuotesForDBValues must use IDs that are valid SQL literals on their own.
                    result += DBColumn + "=" + strSeriesID;
                }
            }
            // "1=2" never holds. A list with nothing checked, or with only the total item,
            // therefore matches no rows instead of giving an empty condition.
            if (result == String.Empty)
            {
                return "1=2";
            }
            return result;
        }
        #endregion
    }

    public abstract class StatisticFreeTextFilter : StatisticFilter
    {
        #region -- Variables --

        protected StatisticsFreeTextFilterControl m_FreeTextFilterControl;
        #endregion

        public StatisticFreeTextFilter()
            : base()
        {
            m_FreeTextFilterControl = new StatisticsFreeTextFilterControl();
            FilterControl.ID = SeriesType.ToString();
            FilterControl.Visible = false;
        }

        #region -- Properties --

        public StatisticsFreeTextFilterControl FreeTextFilterControl
        {
            get
            {
                return m_FreeTextFilterControl;
            }
        }

        public override StatisticsFilterControl FilterControl
        {
            get
            {
                return m_FreeTextFilterControl;
            }
        }

        protected abstract SearchBarHelper.CompareType DBCompareType { get; }
        #endregion

        #region -- Methods / Functions --

        public override String CreateWhereComparePart(bool bUseInitialValues)
        {
            String strSearchValue = "";
            if (bUseInitialValues)
            {
                // InitialValue gives the starting text and Value the current text; the
                // initial-values mode mirrors the items filter.
                strSearchValue = FreeTextFilterControl.InitialValue;
            }
            else
            {
                strSearchValue = FreeTextFilterControl.Value;
            }
            // An empty or null search returns String.Empty, not null as the items filter does for
            // a hidden list.
            if (strSearchValue == null || strSearchValue == String.Empty)
            {
                return String.Empty;
            }
            String result = "";
            if (UseQuotesForDBValues)
            {
                // The subclass's DBCompareType picks the kind of comparison, and
                // UseQuotesForDBValues only picks the data type SearchBarHelper formats for.
                result = SearchBarHelper.CreateSingleWherePart(SearchBarHelper.DBFieldDataType.Text, DBCompareType, DBColumn, strSearchValue);
            }
            else
            {
                result = SearchBarHelper.CreateSingleWherePart(SearchBarHelper.DBFieldDataType.Number, DBCompareType, DBColumn, strSearchValue);
            }
            return result;
        }
        #endregion
    }

    /// <summary>
    /// This filter holds a single checked total item and no column. It never restricts rows,
    /// because CreateWhereComparePart returns "" in both modes.
    /// </summary>
    public class StatisticFilterTotal : StatisticItemsFilter
    {
        #region -- Constructors --
        public StatisticFilterTotal()
            : base()
        {
            // The empty text stays "" after capitalization. With a null image, the label becomes a
            // single space.
            AddFilterItem("ID_SERIES_TOTAL", "", "", true, null);
            ItemsFilterControl.MenuItemShow.Name = "";
        }

        #endregion

        #region -- Properties --
        public override StatisticSeriesType SeriesType
        {
            get
            {
                return StatisticSeriesType.Total;
            }
        }

        public override string DBColumn
        {
            get
            {
                return "";
            }
        }

        public override bool UseQuotesForDBValues
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region -- Methods / Functions --

        public override string CreateWhereComparePart(bool bUseInitialValues)
        {
            return "";
        }

        #endregion
    }

    public class StatisticFilterMessageState : StatisticItemsFilter
    {
        /// <summary>
        /// The array has seven states, but the constructor makes checkboxes for only five.
        /// "notdelivered" and "failed_final" are left out because the condition for the "failed"
        /// item also covers them.
        /// </summary>
        public static readonly String[] FINAL_MSG_STATES = { "transmitted", 
													 "delivered",
													 "delivered_read",
													 "notdelivered",
													 "failed",
													 "failed_final",
													 "rejected"
												   };

        #region -- Constructors --
        public StatisticFilterMessageState()
            : this(FilterOptions.None, null, null)
        {
        }

        public StatisticFilterMessageState(FilterOptions filterOptions)
            : this(filterOptions, null, null)
        {
        }

        /// <summary>
        /// statesToAdd limits which states get a checkbox, and statesToCheck limits which are
        /// pre-checked; null for either means all. For example, add {"delivered", "failed"} with
        /// check {"failed"} gives two boxes, and only "failed" is checked. Of filterOptions, only
        /// AddTotalCheckBox and CheckTotal are read.
        /// </summary>
        public StatisticFilterMessageState(FilterOptions filterOptions, String[] statesToAdd, String[] statesToCheck)
            : base()
        {
            ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_MSG_STATE);
            ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_MSG_STATE);
            ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_MSG_STATE);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            Image img = new Image();
            img.ImageUrl = IMAGE_URL_FILTER_MESSAGE_STATE;
            img.ToolTip = StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_MSG_STATES;
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem("ID_SERIES_TOTAL",
                              StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_MSG_STATES,
                              img.ToolTip,
                              ((filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal),
                              img);
            }

            foreach (String strMessageState in FINAL_MSG_STATES)
            {
                if (strMessageState == "notdelivered"
                    || strMessageState == "failed_final")
                {
                    continue;
                }
                // strMessageState.Equals serves as the predicate, so matching is ordinal and
                // case-sensitive; "Delivered" would not match "delivered".
                if (statesToAdd == null 
                    || Array.Exists(statesToAdd, strMessageState.Equals))
                {
                    bool bChecked = (statesToCheck == null 
                                    || Array.Exists(statesToCheck, strMessageState.Equals));
                    // Label and tooltip share the status text, but AddFilterItem shortens only the
                    // label. The status image is passed, so the label gets no leading space.
                    AddFilterItem(strMessageState,
                                  m_MessageConverter.GetMessageStatusFromStringTable(strMessageState),
                                  m_MessageConverter.GetMessageStatusFromStringTable(strMessageState),
                                  bChecked,
                                  m_MessageConverter.GetMessageStatusImage(strMessageState));
                }
            }

            ItemsFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_MSG_STATE;
            ItemsFilterControl.MenuItemShow.ImageUrl = img.ImageUrl;
        }
        #endregion

        #region -- Properties --
        public override StatisticSeriesType SeriesType
        {
            get
            {
                return StatisticSeriesType.MessageState;
            }
        }

        public override string DBColumn
        {
            get
            {
                return "LASTSTATUS";
            }
        }

        public override bool UseQuotesForDBValues
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region -- Methods/Functions --

        /// <summary>
        /// This follows the base flow but has no "NULL" case, and "failed" expands to three states.
        /// Checked {"delivered", "failed"} gives "LASTSTATUS='delivered' OR LASTSTATUS='failed' OR
        /// LASTSTATUS='failed_final' OR LASTSTATUS='notdelivered'".
        /// </summary>
        public override string CreateWhereComparePart(bool bUseInitialValues)
        {
            String[] strSeriesIDs = null;
            if (bUseInitialValues)
            {
                strSeriesIDs = ItemsFilterControl.FilterItems.GetCheckBoxIDs();
            }
            else
            {
                strSeriesIDs = ItemsFilterControl.FilterItems.GetCheckedCheckBoxIDs();
                if (!ItemsFilterControl.FilterItems.Visible)
                {
                    return null;
                }
            }
            if (strSeriesIDs == null)
            {
                return null;
            }
            String result = "";
            foreach (String strSeriesID in strSeriesIDs)
            {
                if (strSeriesID == "ID_SERIES_TOTAL")
                {
                    continue;
                }
                if (result.Length > 0)
                {
                    result += " OR ";
                }
                if (strSeriesID == "failed")
                {
                    result += String.Format("{0}='{1}' OR {0}='{2}' OR {0}='{3}'", 
                                            DBColumn, 
                                            "failed",
                                            "failed_final",
                                            "notdelivered");
                }
                else
                {
                    result += DBColumn + "='" + strSeriesID.Replace("'", "''") + "'";
                }
            }
            if (result == String.Empty)
            {
                // As in the base version, an empty selection becomes the never-true "1=2".
                return "1=2";
            }
            return result;
        }
        #endregion
    }

    public class StatisticFilterUser : StatisticItemsFilter
    {
        #region -- Constructors --
        public StatisticFilterUser()
            : this(FilterOptions.None)
        {
        }
        public StatisticFilterUser(FilterOptions filterOptions)
            : base()
        {
            // Profile names are loaded once, and rows become checkboxes in the returned order. The
            // position-based pre-check rules below follow that order.
            MMEA.MMPROFILESDataTable tblProfileNames = m_ProfilesTableAdapter.GetProfileNamesOrderedByNumOfOutboundMsgsLong();

            ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_USER);
            ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_USER);
            ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_USER);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;

            Image img = new Image();
            img.ImageUrl = IMAGE_URL_FILTER_USER;
            img.ToolTip = StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_USERS;
            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem("ID_SERIES_TOTAL",
                              StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_USERS,
                              img.ToolTip,
                              ((filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal),
                              img);
            }

            // This counts the boxes present before any row is added, which is the total box if one
            // was added. Position tests below compare the running count against this start.
            int countOfCheckedApriori = ItemsFilterControl.FilterItems.CountOfCheckboxes;
            bool bAddOtherCheckbox = ((filterOptions & FilterOptions.AddOtherCheckBox) == FilterOptions.AddOtherCheckBox); 
            foreach (DataRow row in tblProfileNames.Rows)
            {
                string strUserName = (row as MMEA.MMPROFILESRow).PROFNAME;
                // CheckAll checks every row. CheckFirstOneItem holds only while no row item has
                // been added, and CheckFirstTwoItems only when exactly one has. With a total box
                // present the start is 1: the first row item sees count 1 and the second sees
                // count 2. Rows that add no item do not advance the position.
                bool bChecked = ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                                ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem && 
                                ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori) ||
                                ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                                ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori + 1));
                Image imgUser = new Image();
                imgUser.ToolTip = strUserName;
                imgUser.ImageUrl = img.ImageUrl;
                // An empty name becomes the unknown-user item with ID "NULL", at most once, and
                // CheckOther also checks it. Later empty rows add nothing, and neither does any
                // empty row when AddOtherCheckBox is unset.
                if (strUserName == String.Empty)
                {
                    if (bAddOtherCheckbox)
                    {
                        bChecked |= ((filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther);
                        AddFilterItem("NULL",
                                    StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER,
                                    StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER,
                                    bChecked,
                                    imgUser);
                        bAddOtherCheckbox = false;
                    }
                }
                else
                {
                    AddFilterItem(strUserName,
                                  strUserName,
                                  strUserName,
                                  bChecked,
                                  imgUser);
                }
            }
            // If no empty-name row appeared, the unknown item is appended last. Here both CheckAll
            // and CheckOther check it, and the position rules treat it as the next row item. For
            // example, with no rows and CheckFirstOneItem, it is the first item and is checked.
            if (bAddOtherCheckbox)
            {
                bool bChecked = ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                                 (filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther ||
                                 ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori) ||
                                 ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori + 1));
                Image imgUser = new Image();
                imgUser.ToolTip = StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER;
                imgUser.ImageUrl = img.ImageUrl;
                AddFilterItem("NULL",
                            StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER,
                            StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_USER,
                            bChecked,
                            imgUser);
            }

            ItemsFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_USER;
            // The menu entry image is cleared, while each user item keeps the user icon set above.
            ItemsFilterControl.MenuItemShow.ImageUrl = "";
        }

        #endregion

        #region -- Properties --
        public override StatisticSeriesType SeriesType
        {
            get
            {
                return StatisticSeriesType.User;
            }
        }

        public override string DBColumn
        {
            get
            {
                return "USERNAME";
            }
        }

        public override bool UseQuotesForDBValues
        {
            get
            {
                return true;
            }
        }
        #endregion
    }

    public class StatisticFilterDepartment : StatisticItemsFilter
    {
        #region -- Constructors --
        public StatisticFilterDepartment()
            : this(FilterOptions.None)
        {
        }
        public StatisticFilterDepartment(FilterOptions filterOptions)
            : base()
        {
            MMEA.MMPROFILESDataTable tblDepartments = m_ProfilesTableAdapter.GetDepartmentsOrderedByNumOfOutboundMsgsLong();
            ItemsFilterControl.FilterTitle = string.Format(StringTable.STATISTIC_LABEL_FILTER_REPORT_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_DEPARTMENT);
            ItemsFilterControl.FilterLabel.Text = string.Format(StringTable.STATISTIC_LABEL_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_DEPARTMENT);
            ItemsFilterControl.FilterLabel.ToolTip = string.Format(StringTable.TOOLTIP_STATISTIC_FILTER_BY_PATTERN, StringTable.MSTATISTICS_SERIES_TYPE_DEPARTMENT);
            ItemsFilterControl.FilterItems.ToolTip = ItemsFilterControl.FilterLabel.ToolTip;
            // No department item gets an image, so AddFilterItem prefixes every label with a
            // space.
            Image img = null;

            if ((filterOptions & FilterOptions.AddTotalCheckBox) == FilterOptions.AddTotalCheckBox)
            {
                AddFilterItem("ID_SERIES_TOTAL",
                              StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_DEPARTMENTS,
                              StringTable.MSTATISTIC_LABEL_FILTER_ITEM_ALL_DEPARTMENTS,
                              ((filterOptions & FilterOptions.CheckTotal) == FilterOptions.CheckTotal),
                              img);
            }
            int countOfCheckedApriori = ItemsFilterControl.FilterItems.CountOfCheckboxes;
            bool bAddOtherCheckbox = ((filterOptions & FilterOptions.AddOtherCheckBox) == FilterOptions.AddOtherCheckBox);

            foreach (DataRow row in tblDepartments.Rows)
            {
                // A database null becomes "", so null and empty departments both fall under the
                // single "NULL" item. That item's clause tests both IS NULL and ='' to match.
                string strDepartment = (row as MMEA.MMPROFILESRow).IsADRDEPARTMENTNull() ? "" : (row as MMEA.MMPROFILESRow).ADRDEPARTMENT;
                bool bChecked = ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                                 ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori) ||
                                 ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori + 1));
                Image imgDepartment = null;
                // Unknown-department handling and position counting work the same way as in
                // StatisticFilterUser.
                if (strDepartment == String.Empty)
                {
                    if (bAddOtherCheckbox)
                    {
                        bChecked |= ((filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther);
                        AddFilterItem("NULL",
                                    StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT,
                                    StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT,
                                    bChecked,
                                    imgDepartment);
                        bAddOtherCheckbox = false;
                    }
                }
                else
                {
                    AddFilterItem(strDepartment,
                                  strDepartment,
                                  strDepartment,
                                  bChecked,
                                  imgDepartment);
                }
            }
            // If no empty department row appeared, the unknown item is appended last, using the
            // same check rule as the user filter.
            if (bAddOtherCheckbox)
            {
                bool bChecked = ((filterOptions & FilterOptions.CheckAll) == FilterOptions.CheckAll ||
                                 (filterOptions & FilterOptions.CheckOther) == FilterOptions.CheckOther ||
                                 ((filterOptions & FilterOptions.CheckFirstOneItem) == FilterOptions.CheckFirstOneItem &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori) ||
                                 ((filterOptions & FilterOptions.CheckFirstTwoItems) == FilterOptions.CheckFirstTwoItems &&
                                 ItemsFilterControl.FilterItems.CountOfCheckboxes == countOfCheckedApriori + 1));
                Image imgDepartment = null;
                AddFilterItem("NULL",
                            StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT,
                            StringTable.MSTATISTIC_LABEL_FILTER_ITEM_UNKNOWN_DEPARTMENT,
                            bChecked,
                            imgDepartment);
            }

            ItemsFilterControl.MenuItemShow.Name = StringTable.MSTATISTICS_SERIES_TYPE_DEPARTMENT;
            ItemsFilterControl.MenuItemShow.ImageUrl = IMAGE_URL_FILTER_DEPARTMENT;
        }

        #endregion

        #region -- Properties --
        public override StatisticSeriesType SeriesType
        {
            get
            {
                return StatisticSeriesType.Department;
            }
        }

        public override string DBColumn
        {
            get
            {
                // Because the column is table-qualified, the "NULL" item expands to
                // "(MMPROFILES.ADRDEPARTMENT IS NULL OR MMPROFILES.ADRDEPARTMENT='')".
                return "MMPROFILES.ADRDEPARTMENT";
            }
        }

        public override bool UseQuotesForDBValues
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
