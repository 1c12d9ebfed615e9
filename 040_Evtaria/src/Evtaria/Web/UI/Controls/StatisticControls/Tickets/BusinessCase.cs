/*
 * Turns a ticket statistic choice into the SQL text and display names that a reporting control
 * needs. Each concrete subclass fixes three enum values: a business case, a value type and a
 * series type. The base class reads these to build ID, SeriesID, MenuName and the select info. The
 * static lookups map a business case type to its subclass, its localized menu name and the license
 * reporting group that covers it. InitDBSelectInfo first picks the table, aggregate expression,
 * time-frame column and filter from the value type, then uses the series type to build the SELECT
 * patterns, each of which keeps a literal %Where token in its text.
 */
using AlertTypes = Evtaria.Common.Definitions.EnterpriseAlert.AlertTypes;

namespace Evtaria.Web.UI.Controls.StatisticControls.Tickets
{
    /// <summary>
    /// Abstract base for ticket business cases; a subclass supplies only the three enum properties
    /// below, and all query text and names follow from them.
    /// </summary>
    public abstract class BusinessCase : BusinessCaseBase
    {
		/// <summary>
		/// Drives ID, MenuName and the license group lookup; a value not handled by the static
		/// switches gives null, an empty name or Basic there.
		/// </summary>
		public abstract BusinessCaseType BusinessCaseType
		{
			get;
		}

        /// <summary>
        /// Chooses the table, aggregate and filter in InitDBSelectInfo and the label from
        /// GetValueTypeName.
        /// </summary>
        public abstract StatisticValueType StatisticValueType
		{
			get;
		}

		/// <summary>
		/// Chooses which SELECT patterns InitDBSelectInfo builds and which column becomes the
		/// Series value; it is also the source of SeriesID.
		/// </summary>
		public abstract StatisticSeriesType StatisticSeriesType
		{
            get;
		}

		/// <summary>
		/// Created per instance in the constructor and kept protected so subclasses can use it.
		/// </summary>
		protected Evtaria.Web.UI.TicketConverter m_TicketConverter = null;

		/// <summary>
		/// Runs the base constructor first, then gives this instance its own ticket converter.
		/// </summary>
		public BusinessCase() : base()
		{
            this.m_TicketConverter = new Evtaria.Web.UI.TicketConverter();
		}

		/// <summary>
		/// Factory mapping each of the thirteen listed business case types to a new instance of its
		/// subclass, e.g. AcceptingTimePerEscalation yields a
		/// BusinessCaseAverageAcceptingTimePerEscalation.
		/// </summary>
		public static BusinessCase BusinessCaseFromType(BusinessCaseType businessCaseType)
		{
			switch(businessCaseType)
			{
				case BusinessCaseType.AllTickets:
					return new BusinessCaseAllTickets();
				case BusinessCaseType.TicketsPerDestination:
					return new BusinessCaseTicketsPerDestination();
				case BusinessCaseType.TicketsPerFinalState:
					return new BusinessCaseTicketsPerFinalState();
				case BusinessCaseType.WorkloadComparisation:
					return new BusinessCaseWorkloadComparisation();
				case BusinessCaseType.TicketProcessing:
					return new BusinessCaseTicketProcessing();
				case BusinessCaseType.UserResponsePerformance:
					return new BusinessCaseUserResponsePerformance();
				case BusinessCaseType.AcceptingTimePerEscalation:
					return new BusinessCaseAverageAcceptingTimePerEscalation();
				case BusinessCaseType.ResolutionTimePerEscalation:
					return new BusinessCaseAverageResolutionTimePerEscalation();
				case BusinessCaseType.EscalationStepsPerEscalation:
					return new BusinessCaseAverageEscalationStepsPerEscalation();
				case BusinessCaseType.GroupResponseTimePerGroup:
					return new BusinessCaseAverageGroupResponseTimePerGroup();
				case BusinessCaseType.AcceptingTimePerMedia:
					return new BusinessCaseAverageAcceptingTimePerMedia();
				case BusinessCaseType.EscalationStepsPerMedia:
					return new BusinessCaseAverageEscalationStepsPerMedia();
				case BusinessCaseType.GroupResponseTimePerMedia:
					return new BusinessCaseAverageGroupResponseTimePerMedia();
			}

			// Any type not listed falls through to null, so callers have to check the result
			// before using it.
			return null;
		}

		/// <summary>
		/// Looks up the localized menu text in the string table; the resource key can differ from
		/// the enum name, e.g. AcceptingTimePerEscalation reads the ACCEPTINGTIME_PER_TEAM entry.
		/// </summary>
		public static string BusinessCaseNameFromType(BusinessCaseType businessCaseType)
		{
			switch(businessCaseType)
			{
				case BusinessCaseType.AllTickets:
					return Resources.StringTable.TSTATISTIC_BCASE_ALL_TICKETS;
				case BusinessCaseType.TicketsPerDestination:
					return Resources.StringTable.TSTATISTIC_BCASE_TICKETS_PER_DESTINATION;
				case BusinessCaseType.TicketsPerFinalState:
					return Resources.StringTable.TSTATISTIC_BCASE_TICKETS_PER_FINAL_STATE;
				case BusinessCaseType.WorkloadComparisation:
					return Resources.StringTable.TSTATISTIC_BCASE_WORKLOAD_COMPARISATION;
				case BusinessCaseType.TicketProcessing:
					return Resources.StringTable.TSTATISTIC_BCASE_TICKET_PROCESSING;
				case BusinessCaseType.UserResponsePerformance:
					return Resources.StringTable.TSTATISTIC_BCASE_USER_RESPONSE_PERFORMANCE;
				case BusinessCaseType.AcceptingTimePerEscalation:
					return Resources.StringTable.TSTATISTIC_BCASE_ACCEPTINGTIME_PER_TEAM;
				case BusinessCaseType.ResolutionTimePerEscalation:
					return Resources.StringTable.TSTATISTIC_BCASE_RESOLUTIONTIME_PER_TEAM;
				case BusinessCaseType.EscalationStepsPerEscalation:
					return Resources.StringTable.TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_TEAM;
				case BusinessCaseType.GroupResponseTimePerGroup:
					return Resources.StringTable.TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_TEAM;
				case BusinessCaseType.AcceptingTimePerMedia:
					return Resources.StringTable.TSTATISTIC_BCASE_ACCEPTINGTIME_PER_MEDIA;
				case BusinessCaseType.EscalationStepsPerMedia:
					return Resources.StringTable.TSTATISTIC_BCASE_ESCALTIONSTEPS_PER_MEDIA;
				case BusinessCaseType.GroupResponseTimePerMedia:
					return Resources.StringTable.TSTATISTIC_BCASE_TEAM_RESPONSETIME_PER_MEDIA;
			}

			// Unlisted types get an empty string rather than null, so MenuName does not return
			// null through this path.
			return "";
		}

		/// <summary>
		/// Maps a business case type to the license reporting group it belongs to: AllTickets,
		/// TicketsPerDestination and TicketsPerFinalState are Basic, and the other ten listed types
		/// are EA_Extended.
		/// </summary>
		public static Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups ReportingGroupFromBusinessCaseType(BusinessCaseType businessCaseType)
		{
			switch(businessCaseType)
			{
				case BusinessCaseType.AllTickets:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.Basic;
                case BusinessCaseType.TicketsPerDestination:
                    return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.Basic;
				case BusinessCaseType.TicketsPerFinalState:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.Basic;
				case BusinessCaseType.WorkloadComparisation:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.TicketProcessing:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.UserResponsePerformance:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.AcceptingTimePerEscalation:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.ResolutionTimePerEscalation:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.EscalationStepsPerEscalation:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.GroupResponseTimePerGroup:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.AcceptingTimePerMedia:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.EscalationStepsPerMedia:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
				case BusinessCaseType.GroupResponseTimePerMedia:
					return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.EA_Extended;
			}

            // Types outside the switch default to Basic.
            return Evtaria.Web.UI.License.LicenseRestrictions.ReportingGroups.Basic;
		}

		/// <summary>
		/// Uses the enum member name as the identifier, so renaming a BusinessCaseType member
		/// changes this ID.
		/// </summary>
		public override string ID
		{
			get { return this.BusinessCaseType.ToString(); }
		}

		/// <summary>
		/// Same approach for the series: the StatisticSeriesType member name, e.g. "Priority".
		/// </summary>
		public override string SeriesID
		{
			get { return this.StatisticSeriesType.ToString(); }
		}

		/// <summary>
		/// Resolved through the static lookup on every read, so an unmapped type yields an empty
		/// string.
		/// </summary>
		public override string MenuName
		{
			get { return BusinessCaseNameFromType(this.BusinessCaseType); }
		}

		/// <summary>
		/// Builds the query description in two phases. The value type decides what is aggregated
		/// and from which table. The series type then decides how rows are grouped into series,
		/// plus one or more total rows. Every pattern repeats the table text and keeps the %Where
		/// token at the point where the filter belongs.
		/// </summary>
		protected override void InitDBSelectInfo()
		{
			// Replaced on every call before any of the fields below are written.
			m_DBSelectInfo = new StatisticDBSelectInfo();

			// Aggregate SQL expression reused in every pattern; it stays empty if the value type
			// matches no case.
			string selectVal = "";
			switch(this.StatisticValueType)
			{
				case StatisticValueType.AverageTicketOpenTime:
					DBSelectInfo.Table = "MMTICKETS";
					// datediff with s counts seconds, so a ticket created at 10:00:00 and closed
					// at 10:05:00 contributes 300 to the average.
					selectVal = "avg(datediff(s, CREATIONTIME, CLOSINGTIME))";
					DBSelectInfo.TimeFrameColumn = "CREATIONTIME";
					// Open time is measured only on tickets with a closing time, and the TYPE
					// tests compare against the integer values of the AlertTypes members, not
					// their names.
					DBSelectInfo.Where = "CLOSINGTIME IS NOT NULL AND (TYPE = " + 
						((int)AlertTypes.Group).ToString() + ") OR (TYPE = " + 
						((int)AlertTypes.SGroup).ToString() + ")";
					break;
				// Accepting time runs from creation to acceptance, so tickets that were never
				// accepted are filtered out.
				case StatisticValueType.AverageAcceptingTime:
					DBSelectInfo.Table = "MMTICKETS";
					selectVal = "avg(datediff(s, CREATIONTIME, ACCEPTEDTIME))";
					DBSelectInfo.TimeFrameColumn = "CREATIONTIME";
					DBSelectInfo.Where = "ACCEPTEDTIME IS NOT NULL";
					break;
				// Resolution time starts at acceptance rather than at creation, so both timestamps
				// must be present; the time frame is still placed by CREATIONTIME.
				case StatisticValueType.AverageResolutionTime:
					DBSelectInfo.Table = "MMTICKETS";
					selectVal = "avg(datediff(s, ACCEPTEDTIME, CLOSINGTIME))";
					DBSelectInfo.TimeFrameColumn = "CREATIONTIME";
					DBSelectInfo.Where = "ACCEPTEDTIME IS NOT NULL AND CLOSINGTIME IS NOT NULL";
					break;
				case StatisticValueType.AverageEscalationSteps:
					// Joins messages to their tickets so that each row is one message; COUNT(*)
					// then counts messages of the Team and STeam types, which the grouping below
					// turns into steps per ticket.
					DBSelectInfo.Table = "MMTICKETMESSAGES INNER JOIN MMTICKETS ON MMTICKETMESSAGES.TICKETID = MMTICKETS.ID";
					selectVal = "COUNT(*)";
					DBSelectInfo.TimeFrameColumn = "CREATIONTIME";
					DBSelectInfo.Where = "(TYPE = " + ((int)AlertTypes.Team).ToString() + ") OR (TYPE = " + 
						((int)AlertTypes.STeam).ToString() + ")";
					break;
				// Counts ticket rows; no Where is assigned in this case.
				case StatisticValueType.NumberOfTickets:
					DBSelectInfo.Table = "MMTICKETS";
					selectVal = "COUNT(*)";
					DBSelectInfo.TimeFrameColumn = "CREATIONTIME";
					break;
				// Same join as the escalation steps, but the time frame follows each message's
				// SENDINGTIME instead of the ticket creation time.
				case StatisticValueType.NumberOfAlertMessages:
					DBSelectInfo.Table = "MMTICKETMESSAGES INNER JOIN MMTICKETS ON MMTICKETMESSAGES.TICKETID = MMTICKETS.ID";
					selectVal = "COUNT(*)";
					DBSelectInfo.TimeFrameColumn = "SENDINGTIME";
					break;
				// Average number of seconds from sending a message to its reply, taken only over
				// messages that have a REPLYTIME.
				case StatisticValueType.AverageResponseTime:
					DBSelectInfo.Table = "MMTICKETMESSAGES INNER JOIN MMTICKETS ON MMTICKETMESSAGES.TICKETID = MMTICKETS.ID";
					selectVal = "avg(datediff(s, SENDINGTIME, REPLYTIME))";
					DBSelectInfo.TimeFrameColumn = "SENDINGTIME";
					DBSelectInfo.Where = "MMTICKETMESSAGES.REPLYTIME IS NOT NULL";
					break;
			}

			// Escalation steps need a two-level query. An inner query counts messages per ticket
			// and series key, and an outer query averages those counts. Example: two tickets in
			// series X with 3 and 1 messages give inner rows of 3 and 1, and an outer value of 2.
			if(this.StatisticValueType == StatisticValueType.AverageEscalationSteps)
			{
				string innerSelectPattern = "";

				// Label used for the overall average row; Escalation, TriggeredRule and Medium
				// wrap it in quotes, while Priority keeps it unquoted.
				string replacement = DB_VALUE_SERIES_TOTAL;
				switch(this.StatisticSeriesType)
				{
					case StatisticSeriesType.Escalation:
						replacement = "'" + DB_VALUE_SERIES_TOTAL + "'";
						// Grouping by TICKETID and the series column yields one count per ticket
						// within each series, which is what the outer avg works on.
						innerSelectPattern = "SELECT " + selectVal + " AS VALUE, DESTINATION AS Series FROM " + DBSelectInfo.Table + 
							" WHERE %Where GROUP BY TICKETID, DESTINATION";
						break;
					case StatisticSeriesType.Priority:
						innerSelectPattern = "SELECT " + selectVal + " AS VALUE, PRIORITY AS Series FROM " + DBSelectInfo.Table +
							" WHERE %Where GROUP BY TICKETID, PRIORITY";
						break;
					case StatisticSeriesType.TriggeredRule:
						replacement = "'" + DB_VALUE_SERIES_TOTAL + "'";
						innerSelectPattern = "SELECT " + selectVal + " AS VALUE, TRIGGEREDRULE AS Series FROM " + DBSelectInfo.Table +
							" WHERE %Where GROUP BY TICKETID, TRIGGEREDRULE";
						break;
					case StatisticSeriesType.Medium:
						replacement = "'" + DB_VALUE_SERIES_TOTAL + "'";
						innerSelectPattern = "SELECT " + selectVal + " AS VALUE, MEDIUM AS Series FROM " + DBSelectInfo.Table + 
							" WHERE %Where GROUP BY TICKETID, MEDIUM";
						break;
					default:
						break;
				}

				// Pattern 0 averages per series, and pattern 1 averages all per-ticket counts into
				// one row labelled by replacement; both wrap the same inner query as the derived
				// table z.
				string selectPattern = "SELECT Series AS Series, avg(Value) AS Value FROM ({0}) z GROUP BY Series";
				string totalSelectPattern = "SELECT {0} AS Series, avg(Value) AS Value FROM ({1}) z";
						
				// Exactly two patterns here: per-series first, total second.
				DBSelectInfo.SelectPatterns = new string[2];
				DBSelectInfo.SelectPatterns[0] = string.Format(selectPattern, innerSelectPattern);
				DBSelectInfo.SelectPatterns[1] = string.Format(totalSelectPattern, replacement, innerSelectPattern);
			}
			else
			{
				// Every other value type uses flat patterns. Index 0 groups by the series column,
				// and the following pattern aggregates under the same filter into a single total
				// row.
				switch(this.StatisticSeriesType)
				{
					case StatisticSeriesType.Destination:
						// Destination builds seven patterns, in pairs per alert category: series 1
						// for User, 2 for Group and SGroup, 4 for Team and STeam. Within each
						// pair, the first pattern groups by DESTINATION and the second labels the
						// category total with the total marker.
						DBSelectInfo.SelectPatterns = new string[7];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"1 AS Series, " + 
							"DESTINATION AS Destination " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE TYPE=" + ((int)AlertTypes.User).ToString() + " AND %Where GROUP BY DESTINATION";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"1 AS Series, " + 
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Destination " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE TYPE=" + ((int)AlertTypes.User).ToString() + " AND %Where";
						DBSelectInfo.SelectPatterns[2] = "SELECT " + selectVal + " AS VALUE, " +
							"2 AS Series, " + 
							"DESTINATION AS Destination " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE (TYPE=" + ((int)AlertTypes.Group).ToString() +
							" OR TYPE=" + ((int)AlertTypes.SGroup).ToString() + ")" + 
							" AND %Where GROUP BY DESTINATION";
						DBSelectInfo.SelectPatterns[3] = "SELECT " + selectVal + " AS VALUE, " + 
							"2 AS Series, " + 
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Destination " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE (TYPE=" + ((int)AlertTypes.Group).ToString() +
							" OR TYPE=" + ((int)AlertTypes.SGroup).ToString() + ")" + 
							" AND %Where";
						DBSelectInfo.SelectPatterns[4] = "SELECT " + selectVal + " AS VALUE, " +
							"4 AS Series, " + 
							"DESTINATION AS Destination " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE (TYPE=" + ((int)AlertTypes.Team).ToString() +
							" OR TYPE=" + ((int)AlertTypes.STeam).ToString() + ")" + 
							" AND %Where GROUP BY DESTINATION";
						DBSelectInfo.SelectPatterns[5] = "SELECT " + selectVal + " AS VALUE, " + 
							"4 AS Series, " + 
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Destination " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE (TYPE=" + ((int)AlertTypes.Team).ToString() +
							" OR TYPE=" + ((int)AlertTypes.STeam).ToString() + ")" + 
							" AND %Where";
						// The last pattern has no TYPE filter, so it aggregates over all
						// categories and uses the total marker for both Series and Destination.
						DBSelectInfo.SelectPatterns[6] = "SELECT " + selectVal + " AS VALUE, " + 
							DB_VALUE_SERIES_TOTAL + " AS Series, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Destination " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					// Escalation and Group build identical patterns, both grouping by DESTINATION.
					case StatisticSeriesType.Escalation:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"DESTINATION AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY DESTINATION";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.Group:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"DESTINATION AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY DESTINATION";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";						
						break;
					// The table prefix tells this column apart from MMTICKETMESSAGES.STATUS, which
					// FinalMsgState groups by.
					case StatisticSeriesType.FinalState:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"MMTICKETS.STATUS AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY MMTICKETS.STATUS";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.Priority:
						DBSelectInfo.SelectPatterns = new string[2];
                        DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"PRIORITY AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY PRIORITY";
						// Unlike the other flat series, the total marker is inserted here without
						// quotes.
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							DB_VALUE_SERIES_TOTAL + " AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						
                        // Ausnahme von der alphatischen Sortierung - Reihenfolge muss anhand der Prioritäten erfolgen 
						DBSelectInfo.OrderBy = "PRIORITY DESC";
						break;
					// Groups by TRIGGEREDRULE; GetSeriesTypeName labels this series with the
					// filter rule string.
					case StatisticSeriesType.TriggeredRule:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"TRIGGEREDRULE AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY TRIGGEREDRULE";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.Medium:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"MEDIUM AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY MEDIUM";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.FinalMsgDestination:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"PROFNAME AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY PROFNAME";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.FinalMsgState:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"MMTICKETMESSAGES.STATUS AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY MMTICKETMESSAGES.STATUS";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					// SendingMedium and ReplyMedium differ only in the column they group by.
					case StatisticSeriesType.SendingMedium:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"SENDINGMEDIUM AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY SENDINGMEDIUM";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					case StatisticSeriesType.ReplyMedium:
						DBSelectInfo.SelectPatterns = new string[2];
						DBSelectInfo.SelectPatterns[0] = "SELECT " + selectVal + " AS VALUE, " +
							"REPLYMEDIUM AS Series " +
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where GROUP BY REPLYMEDIUM";
						DBSelectInfo.SelectPatterns[1] = "SELECT " + selectVal + " AS VALUE, " +
							"'" + DB_VALUE_SERIES_TOTAL + "' AS Series " + 
							"FROM " + DBSelectInfo.Table + " " + 
							"WHERE %Where";
						break;
					// Series types not listed, such as SourceService and SourceUser, leave
					// SelectPatterns unset by this method.
					default:
						break;
				}
			}
		}
		
		/// <summary>
		/// Returns the localized label for the value type, falling back to the enum member name for
		/// any value without a string table entry.
		/// </summary>
		public override string GetValueTypeName()
		{
			switch(this.StatisticValueType)
			{
				case StatisticValueType.NumberOfTickets:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_NUMBER_OF_TICKETS;
				case StatisticValueType.NumberOfAlertMessages:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_NUMBER_OF_ALERT_MESSAGES;
				case StatisticValueType.AverageTicketOpenTime:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_AVERAGE_TICKET_OPEN_TIME;
				case StatisticValueType.AverageAcceptingTime:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_AVERAGE_ACCEPTING_TIME;
				case StatisticValueType.AverageResponseTime:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_AVERAGE_RESPONSE_TIME;
				case StatisticValueType.AverageEscalationSteps:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_AVERAGE_ESCALATION_STEPS;
				case StatisticValueType.AverageResolutionTime:
					return Resources.StringTable.STATISTICS_VALUE_TYPE_AVERAGE_RESOLVE_TIME;
			}

			return this.StatisticValueType.ToString();
		}

		/// <summary>
		/// Localized label for the series type; Group has no case here, so it falls back to
		/// "Group".
		/// </summary>
		public override string GetSeriesTypeName()
		{
			switch(this.StatisticSeriesType)
			{
				case StatisticSeriesType.Priority:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_PRIORITY;
				case StatisticSeriesType.FinalState:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_STATE;
				case StatisticSeriesType.Destination:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_DESTINATION;
				case StatisticSeriesType.TriggeredRule:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_FILTER_RULE;
				case StatisticSeriesType.Medium:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_MEDIA;
				case StatisticSeriesType.FinalMsgDestination:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_DESTINATION;
				case StatisticSeriesType.FinalMsgState:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_FINAL_MSG_STATE;
				case StatisticSeriesType.SendingMedium:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_SENDING_MEDIA;
				case StatisticSeriesType.ReplyMedium:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_REPLY_MEDIA;
				case StatisticSeriesType.SourceService:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_SOURCE_SERVICE;
				case StatisticSeriesType.SourceUser:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_SOURCE_USER;
				case StatisticSeriesType.Escalation:
					return Resources.StringTable.STATISTICS_SERIES_TYPE_ESCALATION;
			}

			// The fallback keeps the label non-empty even for series types that have no resource
			// string.
			return this.StatisticSeriesType.ToString();
		}
    }
}
