/*
 * Abstract base for a statistic business case: subclasses supply text patterns, filters and a
 * database select description, and this class turns them into display texts and ODBC queries.
 * Patterns carry placeholders such as %TimeFrame, %Value, %Series, %ScaleUnit and
 * %TheOneOfOneType. The PatternToText overloads fill these in layers: each overload calls a
 * smaller one and then replaces one more token. The filter list and DBSelectInfo are built on
 * first access through the abstract init hooks. For queries, CreateFilterWhere joins the filter
 * clauses, and GetQueryCommand puts them into each select pattern's %Where, joins the selects with
 * UNION and binds the date parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Web.UI;
using Evtaria.Web;
using Evtaria.Common.DateAndTime;
using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    public abstract class BusinessCaseBase
    {
        /// <summary>
        /// Query description: SelectPatterns holds SQL selects, each with a "%Where" token.
        /// TimeFrameColumn names the column compared against the from/until parameters, and Where
        /// and OrderBy are extra clauses. Table is not read in this class.
        /// </summary>
        public class StatisticDBSelectInfo
        {
            private string m_strTable;
            private string[] m_astrSelectPatterns;
            private string m_strTimeFrameColumn;
            /// <summary>
            /// Empty defaults matter because GetQueryCommand reads Where.Length and compares
            /// OrderBy with String.Empty.
            /// </summary>
            private string m_strWhere = "";
            private string m_strOrderBy = "";

            public string Table
            {
                get { return m_strTable;  }
                set { m_strTable = value;  }
            }
            public string[] SelectPatterns
            {
                get { return m_astrSelectPatterns;  }
                set { m_astrSelectPatterns = value; }
            }
            public string TimeFrameColumn
            {
                get { return m_strTimeFrameColumn;  }
                set { m_strTimeFrameColumn = value; }
            }
            public string Where
            {
                get { return m_strWhere; }
                set { m_strWhere = value; }
            }
            public string OrderBy
            {
                get { return m_strOrderBy; }
                set { m_strOrderBy = value; }
            }
        }


        /// <summary>
        /// Tokens replaced inside the pattern strings by ReplaceTimeFrame and the PatternToText
        /// overloads.
        /// </summary>
        protected const string PATTERN_PLACE_HOLDER_TIME_FRAME = "%TimeFrame";
        protected const string PATTERN_PLACE_HOLDER_VALUE = "%Value";
        protected const string PATTERN_PLACE_HOLDER_SERIES = "%Series";
        protected const string PATTERN_PLACE_HOLDER_SCALE_UNIT = "%ScaleUnit";
        protected const string PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE = "%TheOneOfOneType";


        /// <summary>
        /// The special series ids ID_SERIES_TOTAL, ID_SERIES_NULL and ID_SERIES_OTHERS make
        /// PatternToText pick a different pattern.
        /// </summary>
        public const string ID_SERIES_TOTAL = "ID_SERIES_TOTAL";
        public const string DB_VALUE_SERIES_TOTAL = "-1";

        public const string ID_SERIES_NULL = "NULL";

        public const string ID_SERIES_OTHERS = "OTHERS";

        public const string DB_COLUMN_ALIAS_SERIES = "Series";
        public const string DB_COLUMN_ALIAS_VALUE = "VALUE";
        public const string DB_COLUMN_ALIAS_DESTINATION = "Destination";


        /// <summary>
        /// Both stay null until InitStatisticFilters runs.
        /// </summary>
        protected IStatisticFilter m_SeriesSelectorFilter;
        protected List<IStatisticFilter> m_listStatisticFilters;

        protected StatisticDBSelectInfo m_DBSelectInfo;

        protected abstract void AddStatisticFilters();
        protected abstract IStatisticFilter GetSeriesSelectorFilter();
        public abstract string GetValueTypeName();
        public abstract string GetSeriesTypeName();

        public abstract ChartSeriesType ChartType { get; }
        public abstract string ID { get; }
        public abstract string MenuName { get; }
        public abstract string SeriesID { get; }

        /// <summary>
        /// Must assign m_DBSelectInfo; the DBSelectInfo getter calls this hook while that field is
        /// null.
        /// </summary>
        protected abstract void InitDBSelectInfo();

        public abstract string TitlePattern { get; }
        public abstract string DescriptionPattern { get; }
        public abstract string ReportDescriptionPattern { get; }
        public abstract string SeriesNamePattern { get; }
        public abstract string SeriesNameTotalPattern { get; }
        public abstract string SeriesItemTooltipPattern { get; }
        public abstract string SeriesItemTooltipTotalPattern { get; }

        public abstract string GetSeriesNameFromStringTable(string strSeriesID);


        public BusinessCaseBase()
        {
        }

        /// <summary>
        /// The series selector goes first in the list. It must be non-null and its FilterControl,
        /// cast to Control, must have an ID equal to SeriesID, or InvalidOperationException is
        /// thrown. AddStatisticFilters then runs for the subclass.
        /// </summary>
        protected virtual void InitStatisticFilters()
        {
            m_listStatisticFilters = new List<IStatisticFilter>();

            m_SeriesSelectorFilter = GetSeriesSelectorFilter();
            if (m_SeriesSelectorFilter == null || ((Control)m_SeriesSelectorFilter.FilterControl).ID != SeriesID)
                throw new InvalidOperationException("From StatisticFilterBase() derived classes have to return a valid series selector at GetSeriesSelectorFilter(). The ID of the filter must be equal to the series type of the business case!");
            m_listStatisticFilters.Add(m_SeriesSelectorFilter);

            AddStatisticFilters();
        }

        public virtual ValueScaleUnitType ValueScaleUnitType
        {
            get { return ValueScaleUnitType.Number; }
        }

        public IStatisticFilter SeriesSelectorFilter
        {
            get
            {
                // Either getter triggers initialization, and one run sets both fields.
                if (m_SeriesSelectorFilter == null)
                    InitStatisticFilters();

                return m_SeriesSelectorFilter;
            }
        }
        
        public List<IStatisticFilter> StatisticFilters
        {
            get
            {
                if (m_listStatisticFilters == null)
                    InitStatisticFilters();

                return m_listStatisticFilters;
            }
        }

        public StatisticDBSelectInfo DBSelectInfo
        {
            get
            {
                if (m_DBSelectInfo == null)
                {
                    InitDBSelectInfo();
                }
                return m_DBSelectInfo;
            }
        }

        /// <summary>
        /// Optional patterns default to an empty string; subclasses override the ones they use.
        /// </summary>
        public virtual string SeriesNameOneOfOneTypePattern
        {
            get { return ""; }
        }

        public virtual string SeriesNameAllOfOneTypePattern
        {
            get { return ""; }
        }

        public virtual string SeriesNameAllUnselectedPattern
        {
            get { return ""; }
        }

        public virtual string SeriesNameAllUnknownPattern
        {
            get { return ""; }
        }

        public virtual string SeriesItemTooltipOneOfOneTypePattern
        {
            get { return ""; }
        }

        public virtual string SeriesItemTooltipAllOfOneTypePattern
        {
            get { return ""; }
        }

        public virtual string SeriesItemTooltipAllUnselectedPattern
        {
            get { return ""; }
        }

        public virtual string SeriesItemTooltipAllUnknownPattern
        {
            get { return ""; }
        }

        public string GetTitleText()
        {
            return TitlePattern;
        }

        public string GetDescriptionText(TimeFrame timeFrame)
        {
            string strText = DescriptionPattern;
            return ReplaceTimeFrame(strText, timeFrame);
        }

        /// <summary>
        /// The time zone, when present, is appended after a space: a pattern "Calls %TimeFrame"
        /// with zone "UTC" gives "Calls &lt;time frame text&gt; UTC".
        /// </summary>
        public string GetReportDescriptionText(TimeFrame timeFrame, string strTimezone)
        {
            string strText = ReportDescriptionPattern;
            string strFinalText = ReplaceTimeFrame(strText, timeFrame);
            if (!string.IsNullOrEmpty(strTimezone))
            {
                strFinalText = String.Format("{0} {1}", strFinalText, strTimezone);
            }

            return strFinalText;

        }

        /// <summary>
        /// Maps the enum to the matching pattern property; any value without a case yields an empty
        /// string.
        /// </summary>
        private string GetTextPattern(BusinessCaseTextPattern pattern)
        {
            switch (pattern)
            {
                case BusinessCaseTextPattern.SeriesName:
                    return SeriesNamePattern;
                case BusinessCaseTextPattern.SeriesNameTotal:
                    return SeriesNameTotalPattern;
                case BusinessCaseTextPattern.SeriesNameOneOfOneType:
                    return SeriesNameOneOfOneTypePattern;
                case BusinessCaseTextPattern.SeriesNameAllOfOneType:
                    return SeriesNameAllOfOneTypePattern;
                case BusinessCaseTextPattern.SeriesItemTooltip:
                    return SeriesItemTooltipPattern;
                case BusinessCaseTextPattern.SeriesItemTooltipTotal:
                    return SeriesItemTooltipTotalPattern;
                case BusinessCaseTextPattern.SeriesItemTooltipOneOfOneType:
                    return SeriesItemTooltipOneOfOneTypePattern;
                case BusinessCaseTextPattern.SeriesItemTooltipAllOfOneType:
                    return SeriesItemTooltipAllOfOneTypePattern;
                default:
                    return "";
            }
        }

        public string PatternToText(BusinessCaseTextPattern pattern)
        {
            return GetTextPattern(pattern);
        }

        /// <summary>
        /// Only SeriesItemTooltip and SeriesName get special series handling. TOTAL selects the
        /// total tooltip pattern for tooltips but keeps SeriesNamePattern for names. OTHERS selects
        /// the AllUnselected pattern and NULL the AllUnknown one. %Series is then replaced by the
        /// subclass's string-table name for the id.
        /// </summary>
        public string PatternToText(BusinessCaseTextPattern pattern, string strSeriesID)
        {
            string strPattern = GetTextPattern(pattern);

            switch (pattern)
            {
                case BusinessCaseTextPattern.SeriesItemTooltip:
                    if (strSeriesID == ID_SERIES_TOTAL) strPattern = SeriesItemTooltipTotalPattern;
                    if (strSeriesID == ID_SERIES_OTHERS) strPattern = SeriesItemTooltipAllUnselectedPattern;
                    if (strSeriesID == ID_SERIES_NULL) strPattern = SeriesItemTooltipAllUnknownPattern;
                    break;
                case BusinessCaseTextPattern.SeriesName:
                    if (strSeriesID == ID_SERIES_TOTAL) strPattern = SeriesNamePattern;
                    if (strSeriesID == ID_SERIES_OTHERS) strPattern = SeriesNameAllUnselectedPattern;
                    if (strSeriesID == ID_SERIES_NULL) strPattern = SeriesNameAllUnknownPattern;
                    break;
            }

            // Overriding properties may return null; every overload passes that null on instead of
            // replacing tokens.
            if (strPattern == null) return null;

            return strPattern.Replace(PATTERN_PLACE_HOLDER_SERIES, GetSeriesNameFromStringTable(strSeriesID));
        }

        public string PatternToText(BusinessCaseTextPattern pattern, string strSeriesID, string strTheOneOfOneType)
        {
            var strPattern = PatternToText(pattern, strSeriesID);
            if (strPattern == null) return null;
            return strPattern.Replace(PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE, strTheOneOfOneType);
        }

        /// <summary>
        /// Builds on the series overload, then fills %TimeFrame and %Value, where the value uses
        /// double.ToString() with the current culture.
        /// </summary>
        public string PatternToText(BusinessCaseTextPattern pattern, string strSeriesID, double fValue, 
            TimeFrame timeFrame)
        {
            string strPattern = PatternToText(pattern, strSeriesID);

            if (strPattern == null) return null;

            strPattern = ReplaceTimeFrame(strPattern, timeFrame);
            return strPattern.Replace(PATTERN_PLACE_HOLDER_VALUE, fValue.ToString());
        }

        public string PatternToText(BusinessCaseTextPattern pattern, string strSeriesID, double fValue, 
            TimeFrame timeFrame, TimeInterval valueScaleUnit)
        {
            // Looked up before the pattern, so it is fetched even when the pattern turns out null.
            string strScaleUnit = StatisticTimeFrames.Instance.GetTimeIntervalFromStringTable(valueScaleUnit);

            string strPattern = PatternToText(pattern, strSeriesID, fValue, timeFrame);
            if (strPattern == null) return null;

            return strPattern.Replace(PATTERN_PLACE_HOLDER_SCALE_UNIT, strScaleUnit);
        }

        public string PatternToText(BusinessCaseTextPattern pattern, string strSeriesID, double fValue,
            TimeFrame timeFrame, TimeInterval valueScaleUnit, string strTheOneOfOneType)
        {
            var strPattern = PatternToText(pattern, strSeriesID, fValue, timeFrame, valueScaleUnit);
            if (strPattern == null) return null;
            return strPattern.Replace(PATTERN_PLACE_HOLDER_THEONE_OF_ONETYPE, strTheOneOfOneType);
        }

        /// <summary>
        /// Prefixes the localized "from" word and swaps " - " for the localized "to" word: "A - B"
        /// becomes "&lt;from&gt; A &lt;to&gt; B". Only the %TimeFrame token is then replaced.
        /// </summary>
        private string ReplaceTimeFrame(string strPattern, TimeFrame timeFrame)
        {
            var czDate = timeFrame.ToShortString();
            czDate = Resources.StringTable.STATISTICS_TIME_FRAME_FROM + " " +czDate.Replace(" - ", " " + Resources.StringTable.STATISTICS_TIME_FRAME_TO + " ");

            return strPattern.Replace(PATTERN_PLACE_HOLDER_TIME_FRAME, czDate);
        }

        public string GetChartTypeFromStringTable()
        {
            // Bar and Line have localized names; any other chart type falls back to its enum name.
            switch (ChartType)
            {
                case ChartSeriesType.Bar:
                    return Resources.StringTable.STATISTIC_CHART_TYPE_BAR;
                case ChartSeriesType.Line:
                    return Resources.StringTable.STATISTIC_CHART_TYPE_LINE;
                default:
                    return ChartType.ToString();
            }
        }

        /// <summary>
        /// The series selector is called with true, the other filters with false. Non-empty parts
        /// are wrapped in parentheses and joined with AND, for example "(a) AND (b)". Returns ""
        /// when no filter contributes.
        /// </summary>
        public string CreateFilterWhere()
        {
            string strWhere = "";
            foreach (IStatisticFilter filter in StatisticFilters)
            {
                string strFilterWhere = filter.CreateWhereComparePart(filter == SeriesSelectorFilter);
                if (strFilterWhere != null && strFilterWhere.Length > 0)
                {
                    if (strWhere.Length > 0)
                        strWhere += " AND ";
                    strWhere = strWhere + "(" + strFilterWhere + ")";
                }
            }

            return strWhere;
        }

        /// <summary>
        /// The WHERE fragment is "col &gt;= ? AND col &lt;= ?", followed by the optional "(Where)"
        /// and "(filter)" parts. It replaces %Where in every select pattern, and the selects are
        /// joined with UNION. ODBC markers are positional, so with three patterns the command
        /// carries six parameters in the order from, until, from, until, from, until.
        /// </summary>
        public OdbcCommand GetQueryCommand(DateTime dtFrom, DateTime dtUntil, string strFilterWhere)
        {
            OdbcCommand command = new OdbcCommand();

            // With no select patterns, the command is returned without text or parameters.
            if (DBSelectInfo.SelectPatterns == null)
                return command;

            string strSql = "";
            string strTimeFrameWhere = String.Format("{0} >= ? AND {0} <= ?", DBSelectInfo.TimeFrameColumn);
            if (DBSelectInfo.Where.Length > 0)
                strTimeFrameWhere = strTimeFrameWhere + " AND (" + DBSelectInfo.Where + ")";

            // strFilterWhere is read through Length, so callers pass "" rather than null when
            // there is no filter.
            if (strFilterWhere.Length > 0)
                strTimeFrameWhere = strTimeFrameWhere + " AND (" + strFilterWhere + ")";

            foreach (string strSelect in DBSelectInfo.SelectPatterns)
            {
                if (strSql.Length > 0)
                    strSql += " UNION ";

                strSql += strSelect.Replace("%Where", strTimeFrameWhere);

                // Zweimal anhaengen wegen %Where!
                command.Parameters.Add(new OdbcParameter("DATETIMEFROM", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
                                                         0, 0, "", System.Data.DataRowVersion.Current, false, dtFrom));
                command.Parameters.Add(new OdbcParameter("DATETIMEUNTIL", OdbcType.DateTime, 0, System.Data.ParameterDirection.Input,
                                                         0, 0, "", System.Data.DataRowVersion.Current, false, dtUntil));
            }

            // ORDER BY is appended once after the last UNION part, so it orders the whole combined
            // result.
            if (DBSelectInfo.OrderBy != String.Empty)
            {
                strSql = strSql + " ORDER BY " + DBSelectInfo.OrderBy;
            }

            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = strSql;
            return command;
        }

        /// <summary>
        /// Variant without a time range: no parameters are bound, and %Where becomes "(Where) AND
        /// (filter)", one of these parts, or an empty string. With Where "a=1" and filter "b=2" it
        /// becomes "(a=1) AND (b=2)".
        /// </summary>
        public OdbcCommand GetQueryCommand(string strFilterWhere)
        {
            OdbcCommand command = new OdbcCommand();

            if (DBSelectInfo.SelectPatterns == null)
                return command;

            string strSql = "";
            string strWhere = "";

            if (DBSelectInfo.Where.Length > 0)
                strWhere = "(" + DBSelectInfo.Where + ")";

            if (strFilterWhere.Length > 0)
            {
                if (strWhere.Length > 0)
                    strWhere += " AND ";
                strWhere = strWhere + "(" + strFilterWhere + ")";
            }

            foreach (string strSelect in DBSelectInfo.SelectPatterns)
            {
                if (strSql.Length > 0)
                    strSql += " UNION ";

                // When both clauses are empty, %Where is replaced by "", so the text around the
                // token in the pattern is used as written.
                strSql += strSelect.Replace("%Where", strWhere);
            }

            if (DBSelectInfo.OrderBy != String.Empty)
            {
                strSql = strSql + " ORDER BY " + DBSelectInfo.OrderBy;
            }

            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = strSql;
            return command;
        }
    }
}
