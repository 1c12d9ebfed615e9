namespace EAPortal.Data.MMEATableAdapters
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.Odbc;

    using Evtaria.Database;

    /// <summary>
    /// Reads and writes the MMEA tables over ODBC, on the portal's connection string
    /// (ConnectionStringMMXSPODBC of the web configuration). Values go in as parameters.
    /// </summary>
    public abstract class MMEATableAdapter : IDisposable
    {
        public const string CONNECTION_STRING_NAME = "ConnectionStringMMXSPODBC";

        protected static DatabaseHelper CreateDatabase()
        {
            return new DatabaseHelper(ConfigurationManager.ConnectionStrings[CONNECTION_STRING_NAME].ConnectionString);
        }

        protected static OdbcCommand CreateCommand(string strSql, params object[] arrayValues)
        {
            OdbcCommand command = new OdbcCommand(strSql);
            foreach (object value in arrayValues)
                command.Parameters.AddWithValue("?", value ?? DBNull.Value);
            return command;
        }

        protected T Fill<T>(T table, string strSql, params object[] arrayValues) where T : DataTable
        {
            OdbcCommand command = CreateCommand(strSql, arrayValues);
            try
            {
                using (OdbcDataReader reader = CreateDatabase().ExecuteSQLQuery(command, true))
                {
                    table.Load(reader);
                }
            }
            finally
            {
                if (command.Connection != null)
                    command.Connection.Close();
            }
            return table;
        }

        protected int Execute(string strSql, params object[] arrayValues)
        {
            return CreateDatabase().ExecuteNonQuery(CreateCommand(strSql, arrayValues), true);
        }

        protected object Scalar(string strSql, params object[] arrayValues)
        {
            object value = CreateDatabase().ExecuteScalarSQL(CreateCommand(strSql, arrayValues), true);
            return value == DBNull.Value ? null : value;
        }

        public void Dispose()
        {
        }
    }

    public class AccountsTableAdapter : MMEATableAdapter
    {
        /// <summary>
        /// Users, subscription users and teams (MMSGROUPS) of the name.
        /// </summary>
        public int? GetAccountCountByName(string strName)
        {
            return Convert.ToInt32(Scalar("SELECT (SELECT COUNT(*) FROM MMPROFILES WHERE PROFNAME = ?) + (SELECT COUNT(*) FROM SubscriptionUsers WHERE UserName = ?) + (SELECT COUNT(*) FROM MMSGROUPS WHERE SGROUP = ?)", strName, strName, strName));
        }
    }

    public class EAEventsTableAdapter : MMEATableAdapter
    {
        public MMEA.EAEventsDataTable GetDataByEventID(int nEventID)
        {
            return Fill(new MMEA.EAEventsDataTable(), "SELECT * FROM EAEvents WHERE EventID = ?", nEventID);
        }

        public MMEA.EAEventsDataTable GetDataByID(int nID)
        {
            return Fill(new MMEA.EAEventsDataTable(), "SELECT * FROM EAEvents WHERE ID = ?", nID);
        }
    }

    public class InstancesTableAdapter : MMEATableAdapter
    {
        public MMEA.InstancesDataTable GetData()
        {
            return Fill(new MMEA.InstancesDataTable(), "SELECT * FROM Instances ORDER BY HostName");
        }

        public MMEA.InstancesDataTable GetDataByID(int nID)
        {
            return Fill(new MMEA.InstancesDataTable(), "SELECT * FROM Instances WHERE ID = ?", nID);
        }

        public MMEA.InstancesDataTable GetDataByHostname(string strHostName)
        {
            return Fill(new MMEA.InstancesDataTable(), "SELECT * FROM Instances WHERE HostName = ?", strHostName);
        }

        public int? GetCount()
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Instances"));
        }

        public int UpdateOptions(int nOptions, int nID)
        {
            return Execute("UPDATE Instances SET Options = ? WHERE ID = ?", nOptions, nID);
        }

        public int UpdateStatus(string strStatus, int nID)
        {
            return Execute("UPDATE Instances SET Status = ? WHERE ID = ?", strStatus, nID);
        }

        public int DeleteInstances(int[] arrayIDs)
        {
            int nDeleted = 0;
            foreach (int nID in arrayIDs)
                nDeleted += Execute("DELETE FROM Instances WHERE ID = ?", nID);
            return nDeleted;
        }
    }

    public class MMINBOUNDTableAdapter : MMEATableAdapter
    {
        public MMEA.MMINBOUNDDataTable GetDataByMSGINDEX(int nMsgIndex)
        {
            return Fill(new MMEA.MMINBOUNDDataTable(), "SELECT * FROM MMINBOUND WHERE MSGINDEX = ?", nMsgIndex);
        }
    }

    public class MMOUTBOUNDTableAdapter : MMEATableAdapter
    {
        public MMEA.MMOUTBOUNDDataTable GetMessageByIndex(int nMsgIndex)
        {
            return Fill(new MMEA.MMOUTBOUNDDataTable(), "SELECT * FROM MMOUTBOUND WHERE MSGINDEX = ?", nMsgIndex);
        }
    }

    public class MMPROFILESTableAdapter : MMEATableAdapter
    {
        private const string SQL_ORDERED_BY_OUTBOUND = "SELECT p.{0}, COUNT(o.ID) AS MSGCOUNT FROM MMPROFILES p LEFT JOIN MMOUTBOUND o ON o.USERIDTO = p.ID WHERE p.{0} IS NOT NULL AND p.{0} <> '' GROUP BY p.{0} ORDER BY MSGCOUNT DESC";

        public MMEA.MMPROFILESDataTable GetProfileNamesOrderedByNumOfOutboundMsgsLong()
        {
            return Fill(new MMEA.MMPROFILESDataTable(), String.Format(SQL_ORDERED_BY_OUTBOUND, "PROFNAME"));
        }

        public MMEA.MMPROFILESDataTable GetDepartmentsOrderedByNumOfOutboundMsgsLong()
        {
            return Fill(new MMEA.MMPROFILESDataTable(), String.Format(SQL_ORDERED_BY_OUTBOUND, "ADRDEPARTMENT"));
        }

        public MMEA.MMPROFILESDataTable GetCostCentersOrderedByNumOfOutboundMsgsLong()
        {
            return Fill(new MMEA.MMPROFILESDataTable(), String.Format(SQL_ORDERED_BY_OUTBOUND, "COSTCENTER"));
        }

        public string GetProfilePasswordByID(int nID)
        {
            return Scalar("SELECT PROFPWD FROM MMPROFILES WHERE ID = ?", nID) as string;
        }

        public int UpdatePassword(string strPasswordHash, int nID)
        {
            return Execute("UPDATE MMPROFILES SET PROFPWD = ? WHERE ID = ?", strPasswordHash, nID);
        }

        public int UpdateMediaChainByProfID(string strMediaChain, int nID)
        {
            return Execute("UPDATE MMPROFILES SET MEDIACHAIN = ? WHERE ID = ?", strMediaChain, nID);
        }

        public int UpdateStatusByID(int nStatus, int nID)
        {
            return Execute("UPDATE MMPROFILES SET PROFSTATUS = ? WHERE ID = ?", nStatus, nID);
        }

        public int UpdateProfileByProfID(string strAdrMobile, string strAdrPhone, string strAdrFax, string strAdrPager, string strAdrEmail, string strAdrSIP, string strAdrWeb, int nID)
        {
            return Execute("UPDATE MMPROFILES SET ADRMOBILE = ?, ADRPHONE = ?, ADRFAX = ?, ADRPAGER = ?, ADREMAIL = ?, ADRSIP = ?, ADRWEB = ? WHERE ID = ?",
                strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrEmail, strAdrSIP, strAdrWeb, nID);
        }
    }

    public class MMTICKETMESSAGESTableAdapter : MMEATableAdapter
    {
        public MMEA.MMTICKETMESSAGESDataTable GetTicketMessageByID(int nID)
        {
            return Fill(new MMEA.MMTICKETMESSAGESDataTable(), "SELECT * FROM MMTICKETMESSAGES WHERE ID = ?", nID);
        }

        /// <summary>
        /// The ticket's message sent last.
        /// </summary>
        public MMEA.MMTICKETMESSAGESDataTable GetCurrentEscMessageByTicketID(int nTicketID)
        {
            return Fill(new MMEA.MMTICKETMESSAGESDataTable(), "SELECT * FROM MMTICKETMESSAGES WHERE TICKETID = ? ORDER BY SENDINGTIME DESC, ID DESC LIMIT 1", nTicketID);
        }

        public MMEA.MMTICKETMESSAGESDataTable GetFinalDestinations()
        {
            return Fill(new MMEA.MMTICKETMESSAGESDataTable(), "SELECT DISTINCT PROFNAME FROM MMTICKETMESSAGES ORDER BY PROFNAME");
        }

        public MMEA.MMTICKETMESSAGESDataTable GetSendingMediums()
        {
            return Fill(new MMEA.MMTICKETMESSAGESDataTable(), "SELECT DISTINCT SENDINGMEDIUM FROM MMTICKETMESSAGES ORDER BY SENDINGMEDIUM");
        }

        public MMEA.MMTICKETMESSAGESDataTable GetReplyMediums()
        {
            return Fill(new MMEA.MMTICKETMESSAGESDataTable(), "SELECT DISTINCT REPLYMEDIUM FROM MMTICKETMESSAGES WHERE REPLYMEDIUM IS NOT NULL ORDER BY REPLYMEDIUM");
        }
    }

    public class SubscriptionTagsTableAdapter : MMEATableAdapter
    {
        public MMEA.SubscriptionTagsDataTable GetDataByID(int nID)
        {
            return Fill(new MMEA.SubscriptionTagsDataTable(), "SELECT * FROM SubscriptionTags WHERE ID = ?", nID);
        }
    }

    public class SubscriptionUsersTableAdapter : MMEATableAdapter
    {
        public int? GetCount()
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM SubscriptionUsers"));
        }

        public MMEA.SubscriptionUsersDataTable GetDataByID(int nID)
        {
            return Fill(new MMEA.SubscriptionUsersDataTable(), "SELECT * FROM SubscriptionUsers WHERE ID = ?", nID);
        }

        public string GetProfilePasswordByID(int nID)
        {
            return Scalar("SELECT Password FROM SubscriptionUsers WHERE ID = ?", nID) as string;
        }
    }

    public class TicketsTableAdapter : MMEATableAdapter
    {
        public MMEA.TicketsDataTable GetTicketDestinations()
        {
            return Fill(new MMEA.TicketsDataTable(), "SELECT DISTINCT DESTINATION, TYPE FROM MMTICKETS WHERE DESTINATION IS NOT NULL");
        }

        public MMEA.TicketsDataTable GetTriggeredRules()
        {
            return Fill(new MMEA.TicketsDataTable(), "SELECT DISTINCT TriggeredRule AS TRIGGEREDRULE FROM EAEvents WHERE TriggeredRule IS NOT NULL AND TriggeredRule <> ''");
        }
    }

    public class AccountItemSelectionDataTableAdapter : MMEATableAdapter
    {
    }

    public class MMSGROUPSTableAdapter : MMEATableAdapter
    {
        /// <summary>
        /// How many of the group schedules the profile manages (ADMINLEVEL 1).
        /// </summary>
        public int? GetGroupScheduleCountForManagerByIDs(int nProfileID, int[] arrayIDs)
        {
            return GetCountForManagerByIDs("MMSGROUPUSERS", "IDSGROUP", nProfileID, arrayIDs);
        }

        internal int? GetCountForManagerByIDs(string strUsersTable, string strScheduleColumn, int nProfileID, int[] arrayIDs)
        {
            if (arrayIDs == null || arrayIDs.Length == 0)
                return 0;
            object[] arrayValues = new object[arrayIDs.Length + 1];
            arrayValues[0] = nProfileID;
            Array.Copy(Array.ConvertAll(arrayIDs, n => (object)n), 0, arrayValues, 1, arrayIDs.Length);
            object value = Scalar("SELECT COUNT(DISTINCT " + strScheduleColumn + ") FROM " + strUsersTable + " WHERE IDPROFILE = ? AND ADMINLEVEL = 1 AND " + strScheduleColumn + " IN (" + string.Join(",", Array.ConvertAll(arrayIDs, n => "?")) + ")", arrayValues);
            return value == null ? (int?)null : Convert.ToInt32(value);
        }
    }

    public class MMESCSGROUPSTableAdapter : MMEATableAdapter
    {
        /// <summary>
        /// How many of the escalation schedules the profile manages (ADMINLEVEL 1).
        /// </summary>
        public int? GetEscScheduleCountForManagerByIDs(int nProfileID, int[] arrayIDs)
        {
            return new MMSGROUPSTableAdapter().GetCountForManagerByIDs("MMESCSGROUPUSERS", "IDESCSGROUP", nProfileID, arrayIDs);
        }
    }

    public class SchedulesTableAdapter : MMEATableAdapter
    {
    }

    public class ScheduleGroupUsersTableAdapter : MMEATableAdapter
    {
    }

    public class ScheduleEscUsersTableAdapter : MMEATableAdapter
    {
    }
}
