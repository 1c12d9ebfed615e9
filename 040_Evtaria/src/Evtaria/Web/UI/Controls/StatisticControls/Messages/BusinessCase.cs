/*
 * Describes message statistics as business cases. The static helpers map each BusinessCaseType to
 * its concrete subclass, its report menu name and the license reporting group it needs. Each
 * subclass supplies its value type, series type and chart type. ID, SeriesID and MenuName are
 * derived from those types. InitDBSelectInfo turns the value type and series type into a table
 * expression with profile joins, an optional where condition and one or more SQL select patterns.
 * Each pattern keeps the literal token %Where at the place where the filter condition belongs.
 */
using System.Web.UI;
using Evtaria.Web.UI.Controls.StatisticControls;
using Telerik.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls.Messages
{
    /// <summary>
    /// abstract base class for all business cases
    /// </summary>
    public abstract class BusinessCase : BusinessCaseBase
    {
        /// <summary>
        /// Created once per instance in the constructor. Subclasses use it to translate series IDs,
        /// such as outbound message states, into display names.
        /// </summary>
        protected Web.UI.MessageConverter m_MessageConverter;

        public BusinessCase()
            : base()
        {
            m_MessageConverter = new Web.UI.MessageConverter();
        }

        ///<summary>
        ///initialize business case with given type
        ///</summary>
        ///<param name="businessCaseType">business case type</param>
        public static BusinessCase BusinessCaseFromType(BusinessCaseType businessCaseType)
        {
            // Types without a case here get null rather than an exception, so callers must check
            // the result before using it.
            switch (businessCaseType)
            {
                case BusinessCaseType.AllInboundMessages:
                    return (new BusinessCaseAllInboundMessages());
                case BusinessCaseType.AllOutboundMessages:
                    return (new BusinessCaseAllOutboundMessages());
                case BusinessCaseType.MessagesPerCostCenter:
                    return (new BusinessCaseMessagesPerCostCenter());
                case BusinessCaseType.MessagesPerDepartment:
                    return (new BusinessCaseMessagesPerDepartment());
                case BusinessCaseType.MessagesPerUser:
                    return (new BusinessCaseMessagesPerUser());
                default:
                    return null;

            }
        }

        /// <summary>
        /// Get the name of the business case as used in the report menu
        /// </summary>
        /// <param name="businessCaseType">the business case to get the name from</param>
        public static string BusinessCaseNameFromType(BusinessCaseType businessCaseType)
        {
            // Unmapped types yield an empty string, so a menu built from this method would show a
            // blank label for them.
            switch (businessCaseType)
            {
                case BusinessCaseType.AllInboundMessages: return Resources.StringTable.MSTATISTIC_BCASE_ALL_INBOUND_MESSAGES;
                case BusinessCaseType.AllOutboundMessages: return Resources.StringTable.MSTATISTIC_BCASE_ALL_OUTBOUND_MESSAGES;
                case BusinessCaseType.MessagesPerCostCenter: return Resources.StringTable.MSTATISTIC_BCASE_MESSAGES_PER_COSTCENTER;
                case BusinessCaseType.MessagesPerDepartment: return Resources.StringTable.MSTATISTIC_BCASE_MESSAGES_PER_DEPARTMENT;
                case BusinessCaseType.MessagesPerUser: return Resources.StringTable.MSTATISTIC_BCASE_MESSAGES_PER_USER;
                default: return "";
            }
        }


        /// <summary>
        /// Get the corresponding reporting group for a specific business case.
        /// </summary>
        /// <param name="businessCaseType">the business case</param>
        public static License.LicenseRestrictions.ReportingGroups ReportingGroupFromBusinessCaseType(BusinessCaseType businessCaseType)
        {
            // Inbound and outbound totals need only the Basic group. The per cost center, per
            // department and per user breakdowns need EA_Extended. Unmapped types fall back to
            // Basic.
            switch (businessCaseType)
            {
                case BusinessCaseType.AllInboundMessages: return License.LicenseRestrictions.ReportingGroups.Basic;
                case BusinessCaseType.AllOutboundMessages: return License.LicenseRestrictions.ReportingGroups.Basic;
                case BusinessCaseType.MessagesPerCostCenter: return License.LicenseRestrictions.ReportingGroups.EA_Extended;
                case BusinessCaseType.MessagesPerDepartment: return License.LicenseRestrictions.ReportingGroups.EA_Extended;
                case BusinessCaseType.MessagesPerUser: return License.LicenseRestrictions.ReportingGroups.EA_Extended;
                default: return License.LicenseRestrictions.ReportingGroups.Basic;
            }
        }

        /// <summary>
        /// type of the business case
        /// </summary>
        public abstract BusinessCaseType BusinessCaseType { get; }

        /// <summary>
        /// type of the value to select from database
        /// </summary>
        public abstract StatisticValueType StatisticValueType { get; }

        /// <summary>
        /// type of the series to select from database
        /// </summary>
        public abstract StatisticSeriesType StatisticSeriesType { get; }

        /// <summary>
        /// name of the series
        /// </summary>
        public override string SeriesID
        {
            // The series ID is the enum member name, for example "MessageState" for the outbound
            // statistic.
            get { return StatisticSeriesType.ToString(); }
        }

        /// <summary>
        /// ID of the business case
        /// </summary>
        public override string ID
        {
            // The ID is the enum member name, for example "MessagesPerUser", so two cases share an
            // ID only if they return the same type.
            get { return BusinessCaseType.ToString(); }
        }

        /// <summary>
        /// Name of the business as used in the report menu
        /// </summary>
        public override string MenuName
        {
            get { return BusinessCaseNameFromType(BusinessCaseType); }
        }

        /// <summary>
        /// initialize select information for database
        /// </summary>
        protected override void InitDBSelectInfo()
        {
            // A fresh select info replaces any earlier one, so calling this again starts from a
            // clean table, where condition and pattern set.
            m_DBSelectInfo = new StatisticDBSelectInfo();
            string strValue = "";

            // This switch must run before the series switch, because the series patterns
            // concatenate the Table value and strValue that are set here.
            switch (this.StatisticValueType)
            {
                case StatisticValueType.InboundMessages:
                    DBSelectInfo.Table = "MMINBOUND";
                    strValue = "COUNT(*)";
                    DBSelectInfo.TimeFrameColumn = "MSGTIMESTAMP";
                    break;
                case StatisticValueType.OutboundMessages:
                    DBSelectInfo.Table = "MMOUTBOUND";
                    strValue = "COUNT(*)";
                    DBSelectInfo.TimeFrameColumn = "MSGTIMESTAMP";
                    // Only outbound messages whose last status is a final state are counted. If
                    // the final states were {"a","b"}, the condition would read
                    // "(MMOUTBOUND.LASTSTATUS='a' OR LASTSTATUS='b')".
                    DBSelectInfo.Where = "(MMOUTBOUND.LASTSTATUS='" + string.Join("' OR LASTSTATUS='", StatisticFilterMessageState.FINAL_MSG_STATES) + "')";
                    break;
            }

            switch (this.StatisticSeriesType)
            {
                case StatisticSeriesType.Total:
                    // The right-hand Table is read before the assignment. For inbound messages the
                    // result is "MMINBOUND LEFT OUTER JOIN MMPROFILES ON MMINBOUND.USERNAME =
                    // MMPROFILES.PROFNAME". The outer join keeps messages whose user has no
                    // profile.
                    DBSelectInfo.Table += " LEFT OUTER JOIN MMPROFILES ON " + DBSelectInfo.Table + ".USERNAME = MMPROFILES.PROFNAME";
                    DBSelectInfo.SelectPatterns = new string[1];
                    // A single row carries the overall count, labelled with DB_VALUE_SERIES_TOTAL
                    // as its series.
                    DBSelectInfo.SelectPatterns[0] = "SELECT " + strValue + " AS VALUE, '" + DB_VALUE_SERIES_TOTAL
                        + "' AS Series FROM " + DBSelectInfo.Table + " WHERE %Where";
                    break;
                case StatisticSeriesType.MessageState:
                    DBSelectInfo.Table += " LEFT OUTER JOIN MMPROFILES ON " + DBSelectInfo.Table + ".USERNAME = MMPROFILES.PROFNAME";
                    DBSelectInfo.SelectPatterns = new string[3];
                    // The first of three patterns produces one row per non-failed last status,
                    // with the status itself as the series name.
                    DBSelectInfo.SelectPatterns[0] = "SELECT " + strValue + " AS VALUE, LASTSTATUS AS Series FROM " + DBSelectInfo.Table + " "
                        + "WHERE LASTSTATUS <> 'failed' AND LASTSTATUS <> 'failed_final' AND LASTSTATUS <> 'notdelivered'"
                        + " AND (%Where) GROUP BY LASTSTATUS";
                    // The three failure states failed, failed_final and notdelivered are merged
                    // into a single "failed" series row, so they appear as one bar.
                    DBSelectInfo.SelectPatterns[1] = "SELECT " + strValue + " AS VALUE, 'failed' AS Series FROM " + DBSelectInfo.Table + " "
                       + "WHERE (LASTSTATUS = 'failed' OR LASTSTATUS = 'failed_final' OR LASTSTATUS = 'notdelivered') AND (%Where)";
                    // The total row counts every message matching %Where, including failed ones,
                    // so it equals the sum of the first two patterns.
                    DBSelectInfo.SelectPatterns[2] = "SELECT " + strValue + " AS VALUE, '" + DB_VALUE_SERIES_TOTAL + "' AS Series FROM " + DBSelectInfo.Table + " WHERE %Where";
                    break;
                case StatisticSeriesType.User:
                    DBSelectInfo.Table += " LEFT OUTER JOIN MMPROFILES ON " + DBSelectInfo.Table + ".USERNAME = MMPROFILES.PROFNAME";
                    DBSelectInfo.SelectPatterns = new string[2];
                    // This produces one row per user name plus a total row. Because of the outer
                    // join, messages without a matching profile are still counted under their
                    // USERNAME.
                    DBSelectInfo.SelectPatterns[0] = "SELECT " + strValue + " AS VALUE, USERNAME AS Series FROM " + DBSelectInfo.Table + " WHERE %Where GROUP BY USERNAME";
                    DBSelectInfo.SelectPatterns[1] = "SELECT " + strValue + " AS VALUE, '" + DB_VALUE_SERIES_TOTAL + "' AS Series FROM " + DBSelectInfo.Table + " WHERE %Where";
                    break;
                case StatisticSeriesType.CostCenter:
                    // The inner join drops messages whose user has no profile, so they are missing
                    // from both the per cost center rows and the total row.
                    DBSelectInfo.Table += " INNER JOIN MMPROFILES ON " + DBSelectInfo.Table + ".USERNAME = MMPROFILES.PROFNAME";
                    // This is appended to the existing where condition. Profiles without a cost
                    // center are excluded, so no row has a null cost center as its series.
                    DBSelectInfo.Where += " AND MMPROFILES.COSTCENTER IS NOT NULL";
                    DBSelectInfo.SelectPatterns = new string[2];
                    // The series name is the raw cost center value. Subclasses reformat it for
                    // display through GetSeriesNameFromStringTable.
                    DBSelectInfo.SelectPatterns[0] = "SELECT " + strValue + " AS VALUE, MMPROFILES.COSTCENTER AS Series FROM " + DBSelectInfo.Table + " WHERE %Where GROUP BY MMPROFILES.COSTCENTER";
                    DBSelectInfo.SelectPatterns[1] = "SELECT " + strValue + " AS VALUE, '" + DB_VALUE_SERIES_TOTAL + "' AS Series FROM " + DBSelectInfo.Table + " WHERE %Where";
                    break;
                case StatisticSeriesType.Department:
                    DBSelectInfo.Table += " INNER JOIN MMPROFILES ON " + DBSelectInfo.Table + ".USERNAME = MMPROFILES.PROFNAME";
                    // This mirrors the cost center case. Profiles without a department are
                    // excluded from both the grouped rows and the total.
                    DBSelectInfo.Where += " AND MMPROFILES.ADRDEPARTMENT IS NOT NULL";
                    DBSelectInfo.SelectPatterns = new string[2];
                    // This produces one row per department plus a total row. Both use the inner
                    // join and the added not-null condition.
                    DBSelectInfo.SelectPatterns[0] = "SELECT " + strValue + " AS VALUE, MMPROFILES.ADRDEPARTMENT AS Series FROM " + DBSelectInfo.Table + " WHERE %Where GROUP BY MMPROFILES.ADRDEPARTMENT";
                    DBSelectInfo.SelectPatterns[1] = "SELECT " + strValue + " AS VALUE, '" + DB_VALUE_SERIES_TOTAL + "' AS Series FROM " + DBSelectInfo.Table + " WHERE %Where";
                    break;

            }

            // if its a tabular report sort by value
            if (this.ChartType == ChartSeriesType.Table)
            {
                // Only table charts get an ordering, with the largest counts first, for example 40
                // before 12 before 3. Other chart types leave OrderBy unset here.
                DBSelectInfo.OrderBy = "VALUE DESC";
            }
        }

        /// <summary>
        /// Get the name of the value type out of the resource file
        /// </summary>
        public override string GetValueTypeName()
        {
            // Value types without a resource entry fall back to their enum member name, so a label
            // is always returned.
            switch (this.StatisticValueType)
            {
                case StatisticValueType.InboundMessages:
                    return Resources.StringTable.MSTATISTICS_VALUE_TYPE_INBOUND_MESSAGES;
                case StatisticValueType.OutboundMessages:
                    return Resources.StringTable.MSTATISTICS_VALUE_TYPE_OUTBOUND_MESSAGES;
                default:
                    return this.StatisticValueType.ToString();
            }

        }

        /// <summary>
        /// Get the name of the series type out of the resource file
        /// </summary>
        public override string GetSeriesTypeName()
        {
            // Series types without a resource entry fall back to their enum member name. The
            // Keywords series uses the resource entry for message text.
            switch (this.StatisticSeriesType)
            {
                case StatisticSeriesType.CostCenter:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_COSTCENTER;
                case StatisticSeriesType.Department:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_DEPARTMENT;
                case StatisticSeriesType.Destination:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_DESTINATION;
                case StatisticSeriesType.Keywords:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSGTEXT;
                case StatisticSeriesType.MessageState:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_STATE;
                case StatisticSeriesType.MessageType:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_MSG_TYPE;
                case StatisticSeriesType.Originator:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_ORIGINATOR;
                case StatisticSeriesType.Subject:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_SUBJECT;
                case StatisticSeriesType.Total:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_TOTAL;
                case StatisticSeriesType.User:
                    return Resources.StringTable.MSTATISTICS_SERIES_TYPE_USER;

                default:
                    return this.StatisticSeriesType.ToString();
            }

        }
    }
}
