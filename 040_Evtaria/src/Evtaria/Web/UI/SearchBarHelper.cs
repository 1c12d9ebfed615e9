/*
 * Builds SQL WHERE clause text from the fields of a search bar. Callers first attach a
 * SearchFieldMeta to each SearchField through AddMetaInformation, giving a column name, a
 * comparison, a data type, optional fixed values or a custom SQL delegate. CreateWhere then runs
 * IsValueInvalid on each field, which rewrites date values in place into "yyyy-MM-dd HH:mm:ss"
 * form, and it toggles an invalidValue CSS class on the field's control. It then collects
 * comparison fragments per column in ColumnCompareInfo objects. Fragments for one column are
 * joined with OR, or with AND for dates, and different columns are joined with AND. Message-type
 * fields are merged into one flag set, which CreateMsgTypeWherePart turns into LIKE conditions on
 * component and routing-service addresses. The remaining static helpers append LIKE or formatted
 * conditions to a StringBuilder, and every user value passes through DatabaseHelper.ValidateInput
 * before it is embedded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Components;
using Evtaria.Database;
using Evtaria.Web.UI.Controls.SearchControl;
using Resources;

namespace Evtaria.Web.UI
{
    public class SearchBarHelper
    {
        /// <summary>
        /// Controls quoting and grouping. Text and Date values are always quoted, other types only
        /// when the value is not a numeric literal. Date parts of one column are ANDed. MsgType
        /// values go into a flag set, and Custom is the type the delegate constructor assigns.
        /// </summary>
        public enum DBFieldDataType
        {
            Text,
            Date,
            Number,
            MsgType,
            Custom
        }

        // Search Field MetaInformation

        public delegate string GetCustomSQLDelete(string strValue);

        /// <summary>
        /// Stored in SearchField.MetaInformation. CreateWhere builds SQL only for fields whose
        /// MetaInformation is of this type.
        /// </summary>
        private class SearchFieldMeta
        {
            private CompareType m_CompareType;
            private DBFieldDataType m_DBFieldDataType;
            private string m_strColumnName;
            /// <summary>
            /// When non-empty, CreateWhere emits one comparison per listed value instead of
            /// comparing the typed text, so the typed text only decides whether the field takes
            /// part.
            /// </summary>
            private string[] m_astrValues;

            /// <summary>
            /// When set, the string it returns for the trimmed value replaces all ordinary
            /// comparisons for this column; a null return falls back to the normal path.
            /// </summary>
            public GetCustomSQLDelete SQLDelegate { get; private set; }

            public CompareType CompareType
            {
                get
                { return m_CompareType; }
            }

            public DBFieldDataType DBFieldDataType
            {
                get
                { return m_DBFieldDataType; }
            }

            public string ColumnName
            {
                get
                { return m_strColumnName; }
            }

            public string[] Values
            {
                get
                { return m_astrValues; }
            }

            /// <summary>
            /// The delegate form fixes the comparison to Equals and the type to Custom and leaves
            /// Values null.
            /// </summary>
            public SearchFieldMeta(string strColumnName, GetCustomSQLDelete getSQLDelegate)
            {
                SQLDelegate = getSQLDelegate;
                m_strColumnName = strColumnName;
                m_CompareType = CompareType.Equals;
                m_DBFieldDataType = DBFieldDataType.Custom;
            }

            public SearchFieldMeta(string strColumnName, CompareType compareType, DBFieldDataType dataType, string[] astrValues)
            {
                m_strColumnName = strColumnName;
                m_CompareType = compareType;
                m_DBFieldDataType = dataType;
                m_astrValues = astrValues;
            }

            /// <summary>
            /// Without Values, the typed text itself is compared.
            /// </summary>
            public SearchFieldMeta(string strColumnName, CompareType compareType, DBFieldDataType dataType)
            {
                m_strColumnName = strColumnName;
                m_CompareType = compareType;
                m_DBFieldDataType = dataType;
            }
        }

        // Search Bar Criterias

        public enum CompareType
        {
            Equals,
            EqualsOrLowerThan,
            EqualsOrHigherThan,
            LowerThan,
            HigherThan,
            /// <summary>
            /// The value must have the form "low - high", split on the first " - "; a value with a
            /// single part produces no condition.
            /// </summary>
            Between,
            TextStartsWith,
            TextEndsWith,
            TextContains
        }

        // Search Bar Value Details

        private class ColumnCompareInfo
        {
            #region Properties

            /// <summary>
            /// When non-null, the column's output is exactly this text and CompareParts is ignored.
            /// A later field on the same column whose delegate returns SQL overwrites an earlier
            /// one.
            /// </summary>
            public string CustomSQL { get; set; }

            public DBFieldDataType DBFieldDataType
            {
                get
                { return m_DBFieldDataType; }
            }

            public StringCollection CompareParts
            {
                get { return m_colCompareParts; }
            }

            #endregion Properties

            #region Fields

            private DBFieldDataType m_DBFieldDataType;
            /// <summary>
            /// Filled in field order and joined in CreateWhere; with more than one part the joined
            /// text is wrapped in parentheses.
            /// </summary>
            private StringCollection m_colCompareParts = new StringCollection();

            #endregion Fields

            #region Constructor

            public ColumnCompareInfo(DBFieldDataType dbFieldDataType)
            {
                this.m_DBFieldDataType = dbFieldDataType;
            }

            public ColumnCompareInfo(DBFieldDataType dbFieldDataType, string strCustomSQL)
            {
                this.m_DBFieldDataType = dbFieldDataType;
                this.CustomSQL = strCustomSQL;
            }

            #endregion Constructor

            #region Methods
            #endregion Methods
        }

        #region Methods

        #region Meta Information

        /// <summary>
        /// Each overload replaces any meta information the field already had.
        /// </summary>
        public static void AddMetaInformation(SearchField searchField, string strColumnName, CompareType compareType, DBFieldDataType dataType, string[] astrValues)
        {
            searchField.MetaInformation = new SearchFieldMeta(strColumnName, compareType, dataType, astrValues);
        }

        public static void AddMetaInformation(SearchField searchField, string strColumnName, GetCustomSQLDelete getSQLDelegate)
        {
            searchField.MetaInformation = new SearchFieldMeta(strColumnName, getSQLDelegate);
        }

        public static void AddMetaInformation(SearchField searchField, string strColumnName, CompareType compareType, DBFieldDataType dataType)
        {
            searchField.MetaInformation = new SearchFieldMeta(strColumnName, compareType, dataType);
        }

        #endregion Meta information

        /// <summary>
        /// Returns an empty string when no field contributes a condition. bInvalidSearchValues is
        /// ORed over all fields, so it is true if any date field failed to parse; other fields are
        /// still processed.
        /// </summary>
        public static string CreateWhere(ICollection<SearchField> colSearchFields, out bool bInvalidSearchValues)
        {
            bInvalidSearchValues = false;
            // Keyed by column name, so several fields that target the same column merge into one
            // grouped condition.
            Dictionary<string, ColumnCompareInfo> dictColumnCompareInfos = new Dictionary<string, ColumnCompareInfo>();

            // Accumulates flags from every MsgType field, but only the last such field's column
            // name is kept, so all message-type fields are meant to share one column.
            MediaType.MediaTypes msgTypes = 0;
            string strMsgTypeColumnName = null;

            string strWhere = "";
            foreach (SearchField searchField in colSearchFields)
            {
                // meta is null when MetaInformation is missing or of another type; IsValueInvalid
                // accepts null and reports such fields as valid.
                SearchFieldMeta meta = searchField.MetaInformation as SearchFieldMeta;

                // Before changing any values it has to be determined if the value is invalid

                bool bValueCouldNotBeCompared = IsValueInvalid(searchField, meta);
                bInvalidSearchValues = bInvalidSearchValues | bValueCouldNotBeCompared;

                if (bValueCouldNotBeCompared)
                {
                    AddCssClassInvalidValue(searchField);
                }
                else
                {
                    RemoveCssClassInvalidValue(searchField);
                }

                // Read after IsValueInvalid, so for date fields this is already the normalized
                // SQL-format text.
                string strValue = searchField.Value;
                // For a checkbox, a checked value "1" is replaced by the control's ID, which
                // becomes the compared value; an unchecked box yields an empty string, and the
                // field is skipped.
                if (searchField.ValueField is CheckBox)
                {
                    if (strValue == "1")
                    {
                        strValue = searchField.ValueField.ID;
                    }
                    else
                    {
                        strValue = "";
                    }
                }

                if (strValue != null)
                {
                    strValue = strValue.Trim();

                    // Skips blank values and values equal to DefaultValue. The type test also
                    // guards against meta being null below.
                    if (strValue.Length != 0
                        && strValue != searchField.DefaultValue
                            && searchField.MetaInformation != null
                                && searchField.MetaInformation is SearchFieldMeta)
                    {
                        string strCustomSQL = null;

                        // The delegate receives the trimmed value, not the raw input.
                        if (meta.SQLDelegate != null)
                        {
                            strCustomSQL = meta.SQLDelegate(strValue);
                        }

                        ColumnCompareInfo compareInfo = null;
                        if (dictColumnCompareInfos.ContainsKey(meta.ColumnName))
                        {
                            compareInfo = dictColumnCompareInfos[meta.ColumnName];
                            if (strCustomSQL != null)
                            {
                                compareInfo.CustomSQL = strCustomSQL;
                            }
                        }
                        else
                        {
                            if (strCustomSQL != null)
                            {
                                compareInfo = new ColumnCompareInfo(meta.DBFieldDataType, strCustomSQL);
                            }
                            else
                            {
                                compareInfo = new ColumnCompareInfo(meta.DBFieldDataType);
                            }
                            dictColumnCompareInfos.Add(meta.ColumnName, compareInfo);
                        }

                        // MsgType fields still get a dictionary entry, but it has no parts and
                        // produces empty text, which the join loop skips. Their condition comes
                        // only from the flags.
                        if (meta.DBFieldDataType == DBFieldDataType.MsgType)
                        {
                            msgTypes |= MediaType.MediaTypesFromString(strValue);
                            strMsgTypeColumnName = meta.ColumnName;
                        }
                        else
                        {
                            if (strCustomSQL == null)
                            {
                                // Each fixed value becomes its own comparison, and the resulting
                                // parts are later ORed.
                                if (meta.Values != null && meta.Values.Length > 0)
                                {
                                    foreach (string strSingleValue in meta.Values)
                                    {
                                        compareInfo.CompareParts.Add(CreateSingleWherePart(meta, strSingleValue));
                                    }
                                }
                                else
                                {
                                    compareInfo.CompareParts.Add(CreateSingleWherePart(meta, strValue));
                                }
                            }
                        }
                    }
                }
            }

            // Second phase: one condition per column, joined with AND and skipping columns whose
            // text came out empty.
            foreach (string strColumnName in dictColumnCompareInfos.Keys)
            {
                ColumnCompareInfo compareInfo = dictColumnCompareInfos[strColumnName];

                string strTemp = "";
                if (compareInfo.CustomSQL != null)
                {
                    strTemp = compareInfo.CustomSQL;
                }
                else
                {
                    foreach (string strComparePart in compareInfo.CompareParts)
                    {
                        if (strTemp.Length > 0)
                        {
                            // Dates are ANDed because two date fields on one column act as range
                            // bounds. Example: ">= '2008-01-01 00:00:00'" and "<= '2008-01-31
                            // 23:59:59'" become "(col>='…' AND col<='…')". Other types are ORed,
                            // for example "(col='a' OR col='b')".
                            if (compareInfo.DBFieldDataType == DBFieldDataType.Date)
                            {
                                strTemp += " AND ";
                            }
                            else
                            {
                                strTemp += " OR ";
                            }
                        }

                        strTemp += strComparePart;
                    }

                    if (compareInfo.CompareParts.Count > 1 && strTemp.Length > 0)
                    {
                        strTemp = "(" + strTemp + ")";
                    }
                }

                if (strWhere.Length > 0 && strTemp.Length > 0)
                {
                    strWhere += " AND ";
                }
                strWhere += strTemp;
            }

            string msgTypeWhere = "";
            // Empty flags add nothing. Otherwise the message-type condition is appended last,
            // after all column conditions.
            if (msgTypes != 0)
            {
                msgTypeWhere = CreateMsgTypeWherePart(strMsgTypeColumnName, msgTypes);
            }

            if (strWhere.Length > 0 && msgTypeWhere.Length > 0)
            {
                strWhere += " AND ";
            }
            strWhere += msgTypeWhere;

            return strWhere;
        }

        /// <summary>
        /// Add CSS Class InvalidVale for highlight invalid fielda
        /// </summary>
        /// <param name="searchField"></param>
        private static void AddCssClassInvalidValue(SearchField searchField)
        {
            string invalidValueClass = string.Empty;

            // A PopupSelectionControl is highlighted through its inner TextField; all other
            // controls get the class directly. The Contains check prevents adding the class twice.
            if (searchField.ValueField is Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl)
            {
                invalidValueClass = (searchField.ValueField as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).TextField.CssClass;
                if (!invalidValueClass.Contains("invalidValue"))
                {
                    invalidValueClass += " invalidValue";
                    (searchField.ValueField as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).TextField.CssClass = invalidValueClass;
                }
            }
            else
            {
                invalidValueClass = searchField.ValueField.CssClass;
                if (!invalidValueClass.Contains("invalidValue"))
                {
                    invalidValueClass += " invalidValue";
                    searchField.ValueField.CssClass = invalidValueClass;
                }
            }
        }

        /// <summary>
        /// Remove CSS Class InvalidValue
        /// </summary>
        /// <param name="searchField"></param>
        private static void RemoveCssClassInvalidValue(SearchField searchField)
        {
            string invalidValueClass = string.Empty;

            if (searchField.ValueField is Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl)
            {
                invalidValueClass = (searchField.ValueField as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).TextField.CssClass;

                if (invalidValueClass.Contains("invalidValue"))
                {
                    // Replace removes every occurrence of the text and leaves the surrounding
                    // spaces in place.
                    invalidValueClass = invalidValueClass.Replace("invalidValue", "");

                    (searchField.ValueField as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl).TextField.CssClass = invalidValueClass;
                }
            }
            else
            {
                invalidValueClass = searchField.ValueField.CssClass;
                if (invalidValueClass.Contains("invalidValue"))
                {
                    invalidValueClass = invalidValueClass.Replace("invalidValue", "");

                    searchField.ValueField.CssClass = invalidValueClass;
                }
            }
        }

        private static string CreateSingleWherePart(SearchFieldMeta searchFieldMeta, string strValue)
        {
            return CreateSingleWherePart(searchFieldMeta.DBFieldDataType, searchFieldMeta.CompareType, searchFieldMeta.ColumnName, strValue);
        }

        /// <summary>
        /// A column name containing " OR " or " AND " is split and each piece is compared to the
        /// same value. Example: "A OR B", Text, Equals, "x" gives "(A='x' OR B='x')". " OR " is
        /// tested first, so "A OR B AND C" gives "(A='x' OR (B='x' AND C='x'))".
        /// </summary>
        public static string CreateSingleWherePart(DBFieldDataType dataType, CompareType compareType, string strColumnName, string strValue)
        {
            if (strColumnName.Contains(" OR "))
            {
                string[] strColumnList = strColumnName.Split(new[] { " OR " }, StringSplitOptions.RemoveEmptyEntries);
                string strWhereString = string.Empty;

                foreach (string strColumn in strColumnList)
                {
                    if (strWhereString != string.Empty)
                    {
                        strWhereString += " OR ";
                    }

                    strWhereString += CreateSingleWherePart(dataType, compareType, strColumn, strValue);
                }

                return "(" + strWhereString + ")";
            }

            if (strColumnName.Contains(" AND "))
            {
                string[] strColumnList = strColumnName.Split(new[] { " AND " }, StringSplitOptions.RemoveEmptyEntries);
                string strWhereString = string.Empty;

                foreach (string strColumn in strColumnList)
                {
                    if (strWhereString != string.Empty)
                    {
                        strWhereString += " AND ";
                    }

                    strWhereString += CreateSingleWherePart(dataType, compareType, strColumn, strValue);
                }

                return "(" + strWhereString + ")";
            }

            string dateDelimiter = "";
            // Despite its name, the variable is the quote for every type. Example: for a Number
            // field, "12" stays unquoted and "12a" gets quotes. For Between, quotes are dropped
            // only when both bounds are numeric.
            if (dataType == DBFieldDataType.Text || dataType == DBFieldDataType.Date)
            {
                dateDelimiter = "'";
            }
            else if (compareType == CompareType.Between)
            {
                string[] astrNumberValues = strValue.Split(new string[] { " - " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (!astrNumberValues.All(IsNumericLiteral))
                {
                    dateDelimiter = "'";
                }
            }
            else if (!IsNumericLiteral(strValue))
            {
                dateDelimiter = "'";
            }
            // The LIKE cases always add their own quotes whatever the delimiter. Any unlisted
            // comparison returns an empty string.
            switch (compareType)
            {
                case CompareType.Equals:
                    return strColumnName + "=" + dateDelimiter + DatabaseHelper.ValidateInput(strValue) + dateDelimiter + "";
                case CompareType.EqualsOrHigherThan:
                    return strColumnName + ">=" + dateDelimiter + DatabaseHelper.ValidateInput(strValue) + dateDelimiter + "";
                case CompareType.EqualsOrLowerThan:
                    return strColumnName + "<=" + dateDelimiter + DatabaseHelper.ValidateInput(strValue) + dateDelimiter + "";
                case CompareType.HigherThan:
                    return strColumnName + ">" + dateDelimiter + DatabaseHelper.ValidateInput(strValue) + dateDelimiter + "";
                case CompareType.LowerThan:
                    return strColumnName + "<" + dateDelimiter + DatabaseHelper.ValidateInput(strValue) + dateDelimiter + "";
                case CompareType.TextContains:
                    return strColumnName + " LIKE '%" + DatabaseHelper.ValidateInput(strValue) + "%'";
                case CompareType.TextStartsWith:
                    return strColumnName + " LIKE '" + DatabaseHelper.ValidateInput(strValue) + "%'";
                case CompareType.TextEndsWith:
                    return strColumnName + " LIKE '%" + DatabaseHelper.ValidateInput(strValue) + "'";
                case CompareType.Between:
                    // Example: Number "5 - 10" gives " ( col BETWEEN 5 AND 10 ) ". Normalized
                    // dates such as "2008-01-31 00:00:00 - 2008-02-01 00:00:00" still split in
                    // two, because the dates themselves contain no spaced dash.
                    string[] astrBetweenValues = strValue.Split(new string[] { " - " }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (astrBetweenValues.Length > 1)
                    {
                        return string.Format(" ( {0} BETWEEN {1}{2}{1} AND {1}{3}{1} ) ", strColumnName, dateDelimiter, DatabaseHelper.ValidateInput(astrBetweenValues[0]), DatabaseHelper.ValidateInput(astrBetweenValues[1]));
                    }
                    return string.Empty;
                default:
                    return "";
            }
        }

        /// <summary>
        /// When Other is requested, the method calls itself twice. The first call matches
        /// everything in All, and that result is negated; the second covers the remaining flags.
        /// Example: Email|Other gives "(&lt;Email part&gt; OR NOT (&lt;All part&gt;))". If either
        /// part is empty, the other is returned alone.
        /// </summary>
        public static string CreateMsgTypeWherePart(string strColumnNameForMediaTypes, MediaType.MediaTypes mediaTypes)
        {
            if ((mediaTypes & MediaType.MediaTypes.Other) == MediaType.MediaTypes.Other)
            {
                string strPart1 = CreateMsgTypeWherePart(strColumnNameForMediaTypes, MediaType.MediaTypes.All);
                if (strPart1 != String.Empty)
                {
                    strPart1 = "NOT (" + strPart1 + ")";
                }
                string strPart2 = CreateMsgTypeWherePart(strColumnNameForMediaTypes, mediaTypes & ~MediaType.MediaTypes.Other);
                if (strPart1 == String.Empty)
                {
                    return strPart2;
                }
                if (strPart2 == String.Empty)
                {
                    return strPart1;
                }
                return "(" + strPart2 + " OR " + strPart1 + ")";
            }
            string strReturn = "";
            bool bHasBraces = false;

            // Throws NoComponentInformationException when no licensed components are reported, so
            // every call that reaches this point depends on the component manager answering.
            var colMediaTypes = Web.UI.Modules.ComponentManagerProxy.Instance.GetLicensedComponents();

            if (colMediaTypes == null || colMediaTypes.Count == 0)
            {
                throw new NoComponentInformationException("Component Manager has not responsed licensed components for matching media types");
            }

            foreach (ComponentInformation component in colMediaTypes.Values)
            {
                // Every licensed component whose MediaType overlaps the requested flags adds a
                // prefix match on its ModuleAddress.
                if ((component.MediaType & mediaTypes) > 0)
                {
                    string strPart = strColumnNameForMediaTypes + " LIKE '" + component.ModuleAddress + "%'";

                    // A component that serves both Email and Pager, when only one of the two is
                    // requested, is narrowed further. Email keeps rows with attachments or an
                    // address ending in /MMS. Pager keeps rows with neither.
                    if ((component.MediaType & (MediaType.MediaTypes.Email | MediaType.MediaTypes.Pager)) == (MediaType.MediaTypes.Email | MediaType.MediaTypes.Pager)
                        && (mediaTypes & (MediaType.MediaTypes.Email | MediaType.MediaTypes.Pager)) != (MediaType.MediaTypes.Email | MediaType.MediaTypes.Pager))
                    {
                        if ((mediaTypes & MediaType.MediaTypes.Email) == MediaType.MediaTypes.Email)
                        {
                            strPart = "(" + strPart + " AND (datalength(ATTACHMENTS) > 0 OR " + strColumnNameForMediaTypes + " LIKE '%/MMS'))";
                        }
                        else
                        {
                            strPart = "(" + strPart + " AND (datalength(ATTACHMENTS) = 0 AND " + strColumnNameForMediaTypes + " NOT LIKE '%/MMS'))";
                        }
                    }

                    if (strReturn.Length > 0)
                    {
                        bHasBraces = true;
                        strReturn += " OR ";
                    }
                    strReturn += strPart;
                }
            }

            // Also matches the routing service of every enum value that overlaps both the
            // requested flags and All.
            foreach (MediaType.MediaTypes mediaType in Enum.GetValues(typeof(MediaType.MediaTypes)))
            {
                if ((mediaType & mediaTypes & MediaType.MediaTypes.All) > 0)
                {
                    string strMTRService = MediaType.GetRoutingService(mediaType, null);

                    string strPart = strColumnNameForMediaTypes + " LIKE '" + strMTRService + "%'";
                    if (strReturn.Length > 0)
                    {
                        bHasBraces = true;
                        strReturn += " OR ";
                    }
                    strReturn += strPart;
                }
            }

            // Parentheses are added only when more than one part was joined with OR, so the result
            // can be ANDed safely.
            if (bHasBraces)
            {
                strReturn = "(" + strReturn + ")";
            }

            // "1=2" is always false. When types were requested but nothing matched, the query
            // returns no rows instead of losing the filter.
            if (strReturn.Length == 0 && mediaTypes != MediaType.MediaTypes.Unknown)
            {
                strReturn = "1=2";
            }

            return strReturn;
        }

        /// <summary>
        /// Parses with Float style in the invariant culture. Example: "1.5", "-3" and "1e3" count
        /// as numeric, while "1,5" does not.
        /// </summary>
        private static bool IsNumericLiteral(string strValue)
        {
            decimal decValue;
            return decimal.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out decValue);
        }

        private static string GetDateTimeStringFormated(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Checks only Date fields; all other fields return false unchanged. On success it rewrites
        /// searchField.Value into SQL-format text. On failure it sets InvalidValue and ErrorMsg and
        /// returns true.
        /// </summary>
        private static bool IsValueInvalid(SearchField searchField, SearchFieldMeta searchFieldMeta)
        {
            if (searchFieldMeta != null && searchFieldMeta.DBFieldDataType == DBFieldDataType.Date) // Check date fields
            {
                if (searchField.Value == null || searchField.Value.Length == 0 || searchField.Value == searchField.DefaultValue)
                {
                    return false;
                }

                if (searchFieldMeta.CompareType == CompareType.Between)
                {
                    string[] astrBetweenValues = searchField.Value.Split(new string[] { " - " }, 2, StringSplitOptions.RemoveEmptyEntries);
                    DateTime dateLow;
                    if (astrBetweenValues.Length > 1)
                    {
                        DateTime dateHigh;
                        // Both bounds must parse in the same culture, first the current one and
                        // then the invariant one. The range is accepted only when low < high, so
                        // equal or reversed bounds fall through to the error.
                        if ((DateTime.TryParse(astrBetweenValues[0], CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateLow) && DateTime.TryParse(astrBetweenValues[1], CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateHigh))
                           || (DateTime.TryParse(astrBetweenValues[0], CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateLow) && DateTime.TryParse(astrBetweenValues[1], CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateHigh)))
                        {
                            if (dateLow < dateHigh) // User may get messed up with high and low date from/to.
                            {
                                searchField.Value = string.Format("{0} - {1}", GetDateTimeStringFormated(dateLow), GetDateTimeStringFormated(dateHigh));
                                return false;
                            }
                        }
                    }
                    else if (DateTime.TryParse(astrBetweenValues[0], CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dateLow)
                        || DateTime.TryParse(astrBetweenValues[0], CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateLow))
                    {
                        // A single value with a time expands to that whole minute. Example:
                        // "2008-01-31 14:05" becomes "2008-01-31 14:05:00 - 2008-01-31 14:05:59",
                        // and any seconds typed are dropped.
                        if (dateLow.TimeOfDay > TimeSpan.Zero)
                        {
                            DateTime dateLowTemp = new DateTime(dateLow.Year, dateLow.Month, dateLow.Day, dateLow.Hour, dateLow.Minute, 0);
                            DateTime dateHighTemp = new DateTime(dateLow.Year, dateLow.Month, dateLow.Day, dateLow.Hour, dateLow.Minute, 59);

                            searchField.Value = string.Format("{0} - {1}", GetDateTimeStringFormated(dateLowTemp), GetDateTimeStringFormated(dateHighTemp));
                            return false;
                        }

                        // A date without a time expands to a full day. Example: "2008-01-31"
                        // becomes "2008-01-31 00:00:00 - 2008-02-01 00:00:00".
                        searchField.Value = string.Format("{0} - {1}", GetDateTimeStringFormated(dateLow), GetDateTimeStringFormated(dateLow.AddDays(1)));
                        return false;
                    }

                    searchField.InvalidValue = true;
                    searchField.ErrorMsg = string.Format(StringTable.ERROR_INCORRECT_DATETIME_FORMAT, searchField.Value);
                    return true;
                }
                else
                {
                    try
                    {
                        // Uses the current culture; any parse exception is caught below and marks
                        // the field invalid.
                        DateTime date = DateTime.Parse(searchField.Value);

                        if (searchFieldMeta.CompareType == CompareType.LowerThan || searchFieldMeta.CompareType == CompareType.EqualsOrLowerThan)
                        {
                            searchField.Value = searchField.Value.Trim();

                            // when user selects a date, the time of day is 00:00:00.
                            // in this case we want to change the highest time of the selected date to the end of the day
                            // example: user selects "create date <= 31.01.2008", 
                            // before we used "create date <= 31/1/2008 12:00:00 AM" (wrong), if you pass a value which is not 00:00:00,
                            // we will change it to "create date <= 31/1/2008 11:59:59 PM"
                            // But if user has selected 31/1/2008 with true value 00:00:00, do not add time

                            if (date.Hour == 0 && date.Minute == 0 && date.Second == 0)
                            {
                                if (!searchField.Value.EndsWith("00:00"))
                                {
                                    date = date.Add(new TimeSpan(23, 59, 59)); // add 23:59:59
                                }
                            }
                            else if (date.Second == 0 && searchField.Value.IndexOf(":") > 0 && searchField.Value.IndexOf(":") == searchField.Value.LastIndexOf(":"))
                            {
                                // Example: "31.01.2008 14:05" has one colon and becomes 14:05:59.
                                // "14:05:00" has two colons and stays as typed.
                                date = date.Add(new TimeSpan(0, 0, 59)); // add 59 seconds
                            }
                        }

                        searchField.Value = date.ToString("yyyy-MM-dd HH:mm:ss"); // override search box value with SQL-formatted value (there is a client-side script and functions to accept that string as valid date)
                    }
                    catch (Exception)
                    {
                        searchField.InvalidValue = true;
                        searchField.ErrorMsg = string.Format(StringTable.ERROR_INCORRECT_DATETIME_FORMAT, searchField.Value);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Skips null or blank values. " AND " is placed only between the parts added in this call,
        /// never before the first one, even when sbWhere already holds text. Each part ends with a
        /// trailing space.
        /// </summary>
        public static void CreateContainsAndClause(StringBuilder sbWhere, Dictionary<string, string> dictContains)
        {
            int i = 0;
            foreach (string strColumn in dictContains.Keys)
            {
                string strValue = dictContains[strColumn];
                if (strValue == null)
                {
                    strValue = string.Empty;
                }
                strValue = strValue.Trim();
                if (!string.IsNullOrEmpty(strValue))
                {
                    if (i > 0) sbWhere.Append(" AND ");
                    sbWhere.Append(strColumn);
                    sbWhere.Append(" LIKE '%");
                    sbWhere.Append(DatabaseHelper.ValidateInput(strValue));
                    sbWhere.Append("%' ");
                    i++;
                }
            }
        }

        /// <summary>
        /// strSQLFormat must hold a {0} placeholder. Example: with an empty sb, "Name LIKE '{0}%'"
        /// and " ab " give "Name LIKE 'ab%'". A later call adds " AND " first, and blank values add
        /// nothing.
        /// </summary>
        public static void AndField(StringBuilder sb, string strSQLFormat, string strFieldValue)
        {
            if (string.IsNullOrEmpty(strFieldValue))
            {
                return;
            }
            strFieldValue = strFieldValue.Trim();
            if (string.IsNullOrEmpty(strFieldValue))
            {
                return;
            }
            strFieldValue = DatabaseHelper.ValidateInput(strFieldValue);

            if (sb.Length > 0)
                sb.Append(" AND ");
            sb.AppendFormat(strSQLFormat, strFieldValue);
        }

        #endregion Methods
    }
}
