/*
 * Builds the query strings used to poll events, and converts timestamps and severities read from
 * the results. Each query starts with a table element naming a table's Parent, followed by a
 * CDATA-wrapped SQL statement. Most queries are split into three parts: a header ending in WHERE,
 * a format string whose {n} placeholders the caller fills, and a footer that closes the CDATA
 * section and the sql element. A full query is therefore header, then filled format, then footer.
 * Column names come from the SqlRequestName of the parameters of ITMConfig tables 0 to 3, and many
 * lookups use fixed keys, so a missing key throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evtaria.Modules.ITMConnector.Core.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Modules.ITMConnector.Core
{
    internal sealed class ITMHelper
    {
        /// <summary>
        /// Query builders only: they keep no state, so every call rebuilds its string from the
        /// current contents of the passed ITMConfig.
        /// </summary>
        internal class SQL
        {
            /// <summary>
            /// Builds the head of the raised-events query: every column of table 0, then a
            /// parenthesised filter on PollingParameter. statusCheck widens the filter: 2 adds the
            /// expired and reopened criteria, 3 adds expired only, 4 adds reopened only, and any
            /// other value keeps raised alone. Example: statusCheck 3 gives WHERE (P = 'R' OR P =
            /// 'E'), with P, R and E taken from the config. The string is complete up to the
            /// closing parenthesis, so the where clause and footer can be appended directly.
            /// </summary>
            public static string GetRaisedEventsQueryHeader(ITMConfig itmConfig, int statusCheck)
            {
                StringBuilder headerBuilder = new StringBuilder("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");

                // Columns follow the dictionary's enumeration order, and each one is followed by a
                // comma.
                int cnt = itmConfig.GetTable(0).DictParameters.Count;
                for (int i = 0; i < cnt; i++)
                {
                    headerBuilder.AppendFormat("{0}", itmConfig.GetTable(0).DictParameters.ElementAt(i).Value.SqlRequestName);
                    headerBuilder.Append(",");
                }
                // Drops the comma after the last column; this assumes table 0 has at least one
                // parameter.
                headerBuilder.Remove(headerBuilder.Length - 1, 1);

                headerBuilder.Append(" FROM ");
                headerBuilder.Append(itmConfig.GetTable(0).Name);
                headerBuilder.Append(" WHERE (");
                headerBuilder.Append(itmConfig.PollingParameter);
                headerBuilder.Append(" = '");
                headerBuilder.Append(itmConfig.RaisedCriterion);
                headerBuilder.Append("'");
                if (statusCheck == 2)
                {
                    headerBuilder.Append(" OR ");
                    headerBuilder.Append(itmConfig.PollingParameter);
                    headerBuilder.Append(" = '");
                    headerBuilder.Append(itmConfig.ExpiredCriterion);
                    headerBuilder.Append("'");
                    headerBuilder.Append(" OR ");
                    headerBuilder.Append(itmConfig.PollingParameter);
                    headerBuilder.Append(" = '");
                    headerBuilder.Append(itmConfig.ReopenedCriterion);
                    headerBuilder.Append("'");
                }
                else if (statusCheck == 3)
                {
                    headerBuilder.Append(" OR ");
                    headerBuilder.Append(itmConfig.PollingParameter);
                    headerBuilder.Append(" = '");
                    headerBuilder.Append(itmConfig.ExpiredCriterion);
                    headerBuilder.Append("'");
                }
                else if (statusCheck == 4)
                {
                    headerBuilder.Append(" OR ");
                    headerBuilder.Append(itmConfig.PollingParameter);
                    headerBuilder.Append(" = '");
                    headerBuilder.Append(itmConfig.ReopenedCriterion);
                    headerBuilder.Append("'");
                }
                // Closes the status group so that an appended AND applies to the whole OR list,
                // not only to its last alternative.
                headerBuilder.Append(")");

                return headerBuilder.ToString();
            }

            /// <summary>
            /// Returns an AND clause on the SituationGbltmstmp column, with {0} as the lower
            /// timestamp bound. It starts with AND so it can follow the header's closing
            /// parenthesis. The comparison is strict, so rows stamped exactly at the bound are not
            /// returned again.
            /// </summary>
            public static string GetRaisedEventsQueryWhere(ITMConfig itmConfig)
            {
                string sWhere = " AND "
                    + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName
                    + " > '{0}'";
                return sWhere;
            }
            
            /// <summary>
            /// Orders rows by name, origin node, atomize value and timestamp, then closes the CDATA
            /// section and sql element opened by the header.
            /// </summary>
            public static string GetRaisedEventsQueryFooter(ITMConfig itmConfig)
            {
                string sFooter = " ORDER BY "
                    + itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + ","
                    + itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName + ","
                    + itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName + ","
                    + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + "]]></sql>";
                return sFooter;
            }

            /// <summary>
            /// Selects the name, origin node and atomize columns plus the PollingParameter column
            /// from table 0. The string ends with a bare WHERE, so at least one filled condition
            /// must be appended before the footer.
            /// </summary>
            public static string GetRaisedCheckQueryHeader(ITMConfig itmConfig)
            {
                StringBuilder headerBuilder = new StringBuilder("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.PollingParameter);
                headerBuilder.Append(" FROM ");
                headerBuilder.Append(itmConfig.GetTable(0).Name);
                headerBuilder.Append(" WHERE ");
                return headerBuilder.ToString();
            }

            /// <summary>
            /// Does not read the config: its six placeholders take three column-and-value pairs, so
            /// the caller supplies column names as well as values ({0} is a column, {1} its value,
            /// and so on).
            /// </summary>
            public static string GetRaisedCheckQueryWhereFormat(ITMConfig itmConfig)
            {
                string sWhere = "({0} = '{1}' AND {2} = '{3}' AND {4} = '{5}')";
                return sWhere;
            }

            /// <summary>
            /// Same ordering and closing as the raised-events footer, so rows for one event
            /// instance come out grouped and in timestamp order.
            /// </summary>
            public static string GetRaisedCheckQueryFooter(ITMConfig itmConfig)
            {
                string sFooter = " ORDER BY "
                     + itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + ","
                     + itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName + ","
                     + itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName + ","
                     + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + "]]></sql>";
                return sFooter;
            }

            /// <summary>
            /// Selects table 0's SituationName column first, then every column of table 1, from
            /// table 1. Each row therefore begins with the name. The trailing comma is cut off
            /// before FROM, and the string ends with WHERE for the definition condition.
            /// </summary>
            public static string GetDefinitionHeaderQuery(ITMConfig itmConfig)
            {
                string sSqlHeader = "<table>" + itmConfig.GetTable(1).Parent + "</table><sql><![CDATA[" + "SELECT ";
                int iParamCount = itmConfig.GetTable(1).DictParameters.Count;
                sSqlHeader += itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName;
                sSqlHeader += ",";
                for (int i = 0; i < iParamCount; i++)
                {
                    sSqlHeader += itmConfig.GetTable(1).DictParameters.ElementAt(i).Value.SqlRequestName;
                    sSqlHeader += ",";
                }
                sSqlHeader = sSqlHeader.Substring(0, sSqlHeader.Length - 1) + " FROM " + itmConfig.GetTable(1).Name + " WHERE ";
                return sSqlHeader;
            }

            /// <summary>
            /// Filters on table 0's SituationName column, the same column the definition header
            /// puts first; {0} takes the situation name.
            /// </summary>
            public static string GetDefinitionQueryWhereFormat(ITMConfig itmConfig)
            {
                string sSqlQuery = itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + " = '{0}'";
                return sSqlQuery;
            }

            /// <summary>
            /// Definition queries have no ORDER BY; this only closes the CDATA section and sql
            /// element.
            /// </summary>
            public static string GetDefinitionQueryFooter(ITMConfig itmConfig)
            {
                string sFooter = "]]></sql>";
                return sFooter;
            }

            /// <summary>
            /// Selects every column of table 2 from table 2, inside a table element that names
            /// table 1's Parent. The string ends with WHERE, ready for the agent condition.
            /// </summary>
            public static string GetAgentHeaderQuery(ITMConfig itmConfig)
            {
                string sSqlHeader = "<table>" + itmConfig.GetTable(1).Parent + "</table><sql><![CDATA[" + "SELECT ";
                int iParamCount = itmConfig.GetTable(2).DictParameters.Count;
                for (int i = 0; i < iParamCount; i++)
                {
                    sSqlHeader += itmConfig.GetTable(2).DictParameters.ElementAt(i).Value.SqlRequestName;
                    sSqlHeader += ",";
                }
                sSqlHeader = sSqlHeader.Substring(0, sSqlHeader.Length - 1) + " FROM " + itmConfig.GetTable(2).Name + " WHERE ";
                return sSqlHeader;
            }

            /// <summary>
            /// {0} takes the origin node that is matched against table 2's ManagedSystemOriginnode
            /// column.
            /// </summary>
            public static string GetAgentQueryWhereFormat(ITMConfig itmConfig)
            {
                string sSqlQuery = itmConfig.GetTable(2).DictParameters["ManagedSystemOriginnode"].SqlRequestName + " = '{0}'";
                return sSqlQuery;
            }

            public static string GetAgentQueryFooter(ITMConfig itmConfig)
            {
                string sFooter = "]]></sql>";
                return sFooter;
            }

            /// <summary>
            /// Selects every column of table 3 from table 3 and ends with WHERE. Substring removes
            /// the comma left after the last column.
            /// </summary>
            public static string GetResultsHeaderQuery(ITMConfig itmConfig)
            {
                string sSqlHeader = "<table>" + itmConfig.GetTable(3).Parent + "</table><sql><![CDATA[" + "SELECT ";
                int iParamCount = itmConfig.GetTable(3).DictParameters.Count;
                for (int i = 0; i < iParamCount; i++)
                {
                    sSqlHeader += itmConfig.GetTable(3).DictParameters.ElementAt(i).Value.SqlRequestName;
                    sSqlHeader += ",";
                }
                sSqlHeader = sSqlHeader.Substring(0, sSqlHeader.Length - 1) + " FROM " + itmConfig.GetTable(3).Name + " WHERE ";
                return sSqlHeader;
            }

            /// <summary>
            /// Matches one situation occurrence in table 3 by exact name {0}, origin node {1} and
            /// timestamp {2}. It uses table 3's own column names, not table 0's.
            /// </summary>
            public static string GetResultsQueryWhereFormat(ITMConfig itmConfig)
            {
                ITMTable table = itmConfig.GetTable(3);
                string sSqlQuery = "(" + table.DictParameters["SituationName"].SqlRequestName + " = '{0}'"
                    + " AND " + table.DictParameters["SituationOriginnode"].SqlRequestName + " = '{1}'"
                    + " AND " + table.DictParameters["SituationGbltmstmp"].SqlRequestName + " = '{2}')";
                return sSqlQuery;
            }

            public static string GetResultsQueryFooter(ITMConfig itmConfig)
            {
                string sFooter = "]]></sql>";
                return sFooter;
            }

            /// <summary>
            /// Selects name, origin node, atomize value, timestamp and the PollingParameter column
            /// from table 0. The string ends with WHERE for the status-check condition.
            /// </summary>
            public static string GetEventStatusCheckHeaderQuery(ITMConfig itmConfig)
            {
                StringBuilder headerBuilder = new StringBuilder();
                headerBuilder.Append("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName);
                headerBuilder.Append(",");
                headerBuilder.Append(itmConfig.PollingParameter);
                headerBuilder.Append(" FROM ");
                headerBuilder.Append(itmConfig.GetTable(0).Name);
                headerBuilder.Append(" WHERE ");
                return headerBuilder.ToString();
            }

            /// <summary>
            /// Builds a two-part condition inside one outer pair of parentheses. The first part
            /// matches one event instance (name {0}, node {1}, atomize {2}) with a timestamp later
            /// than {3}. The second matches any row for name {4} whose PollingParameter equals the
            /// stopped, deleted or error criterion, with a timestamp later than {5}. All six
            /// placeholders must be filled in one call.
            /// </summary>
            public static string GetEventStatusCheckQueryFormat(ITMConfig itmConfig)
            {
                StringBuilder queryBuilder = new StringBuilder();
                queryBuilder.Append("((" + itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + " = " + "'{0}' AND "
                            + itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName + " = " + "'{1}' AND "
                            + itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName + " = " + "'{2}' " +
                            "AND " + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + " > " + "'{3}'");
                // Closes the first alternative; the outermost parenthesis opened above stays open
                // until the final "))".
                queryBuilder.Append(")");
                queryBuilder.Append(" OR (" + itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + " = " + "'{4}' " + "AND (" + itmConfig.PollingParameter + " = '" + itmConfig.StoppedCriterion + "'"
                + " OR " + itmConfig.PollingParameter + " = '" + itmConfig.DeletedCriterion + "'"
                + " OR " + itmConfig.PollingParameter + " = '" + itmConfig.ErrorCriterion + "')"
                + " AND " + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + " > " + "'{5}'" + "))");
                return queryBuilder.ToString();
            }

            public static string GetEventStatusCheckQueryFooter(ITMConfig itmConfig)
            {
                StringBuilder footerBuilder = new StringBuilder();
                footerBuilder.Append("]]></sql>");
                return footerBuilder.ToString();
            }

            /// <summary>
            /// Builds a complete query with no separate footer. It selects the timestamp of
            /// acknowledged rows for name {0}, node {1} and atomize {2} that are later than {3}.
            /// FIRST(1) is added to the WHERE clause and, together with the descending timestamp
            /// order, asks for a single row: the newest.
            /// </summary>
            public static string GetAckTimestampQueryFormat(ITMConfig itmConfig)
            {
                StringBuilder queryBuilder = new StringBuilder();
                queryBuilder.Append("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");
                queryBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName);
                queryBuilder.Append(" FROM ");
                queryBuilder.Append(itmConfig.GetTable(0).Name);
                queryBuilder.Append(" WHERE (");
                queryBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + " = " + "'{0}'" + " AND "
                    + itmConfig.GetTable(0).DictParameters["SituationOriginnode"].SqlRequestName + " = " + "'{1}'" + " AND "
                    + itmConfig.GetTable(0).DictParameters["SituationAtomize"].SqlRequestName + " = " + "'{2}'" + " AND "
                    + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + " > " + "'{3}'"
                    + " AND " + itmConfig.PollingParameter + " = '" + itmConfig.AcknowledgedCriterion + "')");
                queryBuilder.Append(" AND FIRST(1)");
                queryBuilder.Append(" ORDER BY " + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + " DESC");
                queryBuilder.Append("]]></sql>");
                return queryBuilder.ToString();
            }

            /// <summary>
            /// Complete query with no filter, returning the largest SituationGbltmstmp in table 0.
            /// </summary>
            public static string GetMaxTimestampQuery(ITMConfig itmConfig)
            {
                StringBuilder queryBuilder = new StringBuilder("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");
                queryBuilder.Append("MAX(" + itmConfig.GetTable(0).DictParameters["SituationGbltmstmp"].SqlRequestName + ")" + " FROM ");
                queryBuilder.Append(itmConfig.GetTable(0).Name);
                queryBuilder.Append("]]></sql>");
                return queryBuilder.ToString();
            }

            /// <summary>
            /// Complete query returning the PollingParameter value for name {0}, limited by
            /// FIRST(1) to one row. Any returned row shows that the name still occurs in table 0.
            /// </summary>
            public static string GetEventNonExistenceCheckQueryFormat(ITMConfig itmConfig)
            {
                StringBuilder queryBuilder = new StringBuilder();
                queryBuilder.Append("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[" + "SELECT ");
                queryBuilder.Append(itmConfig.PollingParameter);
                queryBuilder.Append(" FROM ");
                queryBuilder.Append(itmConfig.GetTable(0).Name);
                queryBuilder.Append(" WHERE ");
                queryBuilder.Append(itmConfig.GetTable(0).DictParameters["SituationName"].SqlRequestName + " = " + "'{0}'"
                    + " AND FIRST(1)");
                queryBuilder.Append("]]></sql>");
                return queryBuilder.ToString();
            }

            /// <summary>
            /// Lists the ManagedSystemOriginnode column for every row of table 2, inside a table
            /// element naming table 0's Parent. There is no WHERE clause.
            /// </summary>
            public static string GetNodesQuery(ITMConfig itmConfig)
            {
                StringBuilder queryBuilder = new StringBuilder("<table>" + itmConfig.GetTable(0).Parent + "</table><sql><![CDATA[");
                queryBuilder.Append("SELECT ");
                queryBuilder.Append(itmConfig.GetTable(2).DictParameters["ManagedSystemOriginnode"].SqlRequestName);
                queryBuilder.Append(" FROM ");
                queryBuilder.Append(itmConfig.GetTable(2).Name);
                queryBuilder.Append("]]></sql>");
                return queryBuilder.ToString();
            }
        }

        /// <summary>
        /// Parses a string of at least 13 characters: a century digit, then two-digit year, month,
        /// day, hour, minute and second. A leading '1' adds 2000 to the year digits and any other
        /// character adds 1900; characters after index 12 are ignored. A shorter string, a
        /// non-digit field or an out-of-range value such as month 13 throws. The requested
        /// DateTimeKind is only attached to the result, with no time zone conversion.
        /// </summary>
        public static DateTime ConvertITMTimestamp(string strITMTimestamp, DateTimeKind kindOfTimestamp)
        {
            DateTime convertTimestamp = new DateTime((strITMTimestamp.Substring(0, 1) == "1" ? 2000 : 1900) + int.Parse(strITMTimestamp.Substring(1, 2)),
                                                    int.Parse(strITMTimestamp.Substring(3, 2)),
                                                    int.Parse(strITMTimestamp.Substring(5, 2)),
                                                    int.Parse(strITMTimestamp.Substring(7, 2)),
                                                    int.Parse(strITMTimestamp.Substring(9, 2)),
                                                    int.Parse(strITMTimestamp.Substring(11, 2)), kindOfTimestamp);
            return convertTimestamp;
        }

        /// <summary>
        /// Reads SituationGbltmstmp from a row dictionary as local time. A missing key or any parse
        /// failure is caught, and the current local time is returned instead. Callers therefore
        /// never see an exception, but cannot tell the fallback from a parsed value.
        /// </summary>
        public static DateTime GetSituationLocalTimestamp(Dictionary<string, string> dictEvent)
        {
            try
            {
                return ConvertITMTimestamp(dictEvent["SituationGbltmstmp"], DateTimeKind.Local);
            }
            catch
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Critical and Fatal map to Critical, Warning to Major, and Minor, Harmless and
        /// Informational to Low. Any other severity leaves the result null, which callers must
        /// handle.
        /// </summary>
        public static AlertSeverities? SituationSeverityToEASeverity(Severity severity)
        {
            AlertSeverities? eaSeverity = null;
            switch (severity)
            {
                case Severity.Critical:
                case Severity.Fatal:
                    eaSeverity = AlertSeverities.Critical;
                    break;
                case Severity.Warning:
                    eaSeverity = AlertSeverities.Major;
                    break;
                case Severity.Minor:
                case Severity.Harmless:
                case Severity.Informational:
                    eaSeverity = AlertSeverities.Low;
                    break;
            }
            return eaSeverity;
        }
    }
}
