namespace EAPortal.Data.MMEATableAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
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

        /// <summary>
        /// Writes the profile's details and addresses. An empty password keeps the stored one; the
        /// cost-center mask, its type and the configuration scope have no column in MMEA.
        /// </summary>
        public int UpdateProfileByProfID(string strDistinguishedName, string strOldName, string strName, string strPasswordHash, string strDescription, string strFullName,
            string strDepartment, string strCostCenter, string strCCMask, int nMaskType, string strConfigurationScope, bool bActive,
            string strAdrMobile, string strAdrPhone, string strAdrFax, string strAdrPager, string strAdrEmail, string strAdrSIP, string strAdrWeb, int nID)
        {
            return Execute("UPDATE MMPROFILES SET DISTNAME = ?, PROFNAME = ?, PROFPWD = CASE WHEN ? = '' THEN PROFPWD ELSE ? END, DESCRIPTION = ?, ADRNAME = ?, ADRDEPARTMENT = ?, COSTCENTER = ?, PROFACTIVE = ?, " +
                "ADRMOBILE = ?, ADRPHONE = ?, ADRFAX = ?, ADRPAGER = ?, ADREMAIL = ?, ADRSIP = ?, ADRWEB = ? WHERE ID = ?",
                strDistinguishedName, strName, strPasswordHash ?? "", strPasswordHash ?? "", strDescription, strFullName, strDepartment, strCostCenter, bActive ? 1 : 0,
                strAdrMobile, strAdrPhone, strAdrFax, strAdrPager, strAdrEmail, strAdrSIP, strAdrWeb, nID);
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

        /// <summary>
        /// A renamed subscription user must not take the name of another account (user, subscription
        /// user or team); keeping the name, in any case, is always allowed.
        /// </summary>
        public void CheckNameForUpdate(string strOldName, string strNewName)
        {
            if (string.Equals(strOldName, strNewName, StringComparison.InvariantCultureIgnoreCase))
                return;
            if (new AccountsTableAdapter().GetAccountCountByName(strNewName) > 0)
                throw new Evtaria.Web.UI.WebUIException(Evtaria.Web.UI.WebUIException.MMErrors.NameNotUnique);
        }

        /// <summary>
        /// Stores the subscription user and gives back its new ID; the password is set afterwards,
        /// as its hash needs the ID. Whether an e-mail address is required the page has checked.
        /// </summary>
        public int InsertUser(string strUserName, string strPassword, string strName, string strAddress, string strPhoneNumber, string strMobileNumber,
            string strEmailAddress, string strPagerNumber, string strFaxNumber, string strMediaChain, int? nOptions, int? nStatus, string strDescription, bool bEmailRequired)
        {
            Execute("INSERT INTO SubscriptionUsers (UserName, Password, Name, Address, PhoneNumber, MobileNumber, EmailAddress, PagerNumber, FaxNumber, MediaChain, Options, Status, Description) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                strUserName, strPassword, strName, strAddress, strPhoneNumber, strMobileNumber, strEmailAddress, strPagerNumber, strFaxNumber, strMediaChain, nOptions, nStatus, strDescription);
            // Each call runs on its own connection, so the new row is found by its (unique) name.
            return Convert.ToInt32(Scalar("SELECT MAX(ID) FROM SubscriptionUsers WHERE UserName = ?", strUserName));
        }

        /// <summary>
        /// Writes the row's editable columns back; the number of rows changed comes back.
        /// </summary>
        public int Update(MMEA.SubscriptionUsersRow row)
        {
            return Execute("UPDATE SubscriptionUsers SET UserName = ?, Name = ?, Address = ?, PhoneNumber = ?, MobileNumber = ?, EmailAddress = ?, PagerNumber = ?, FaxNumber = ?, MediaChain = ?, Description = ? WHERE ID = ?",
                row.UserName, row.Name, row.Address, row.PhoneNumber, row.MobileNumber, row.EmailAddress, row.PagerNumber, row.FaxNumber, row.MediaChain, row.Description, row.ID);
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

    /// <summary>
    /// Group schedules (MMSGROUPS) and escalation schedules (MMESCSGROUPS) as one list. The
    /// where clauses come from the caller's own SQL; a manager sees the schedules he manages
    /// (ADMINLEVEL 1), a search matches the name.
    /// </summary>
    public class SchedulesTableAdapter : MMEATableAdapter
    {
        private static string Query(string strGroupWhere, string strEscalationWhere, bool bManager, bool bSearch, List<object> listValues, int nProfileID, string strSearch)
        {
            string strGroups = "SELECT ID, SGROUP AS NAME, DESCRIPTION, SGROUPACTIVE, 'GroupSchedule' AS TYPE FROM MMSGROUPS WHERE (" + (string.IsNullOrEmpty(strGroupWhere) ? "1=1" : strGroupWhere) + ")";
            string strEscalations = "SELECT ID, ESCSGROUP AS NAME, DESCRIPTION, SGROUPACTIVE, 'EscSchedule' AS TYPE FROM MMESCSGROUPS WHERE (" + (string.IsNullOrEmpty(strEscalationWhere) ? "1=1" : strEscalationWhere) + ")";
            if (bManager)
            {
                strGroups += " AND ID IN (SELECT IDSGROUP FROM MMSGROUPUSERS WHERE IDPROFILE = ? AND ADMINLEVEL = 1)";
                listValues.Add(nProfileID);
            }
            if (bSearch)
            {
                strGroups += " AND SGROUP LIKE ?";
                listValues.Add("%" + strSearch + "%");
            }
            if (bManager)
            {
                strEscalations += " AND ID IN (SELECT IDESCSGROUP FROM MMESCSGROUPUSERS WHERE IDPROFILE = ? AND ADMINLEVEL = 1)";
                listValues.Add(nProfileID);
            }
            if (bSearch)
            {
                strEscalations += " AND ESCSGROUP LIKE ?";
                listValues.Add("%" + strSearch + "%");
            }
            return "SELECT * FROM (" + strGroups + " UNION ALL " + strEscalations + ") s";
        }

        private long Count(string strGroupWhere, string strEscalationWhere, bool bManager, bool bSearch, int nProfileID, string strSearch)
        {
            var listValues = new List<object>();
            string strSql = "SELECT COUNT(*) FROM (" + Query(strGroupWhere, strEscalationWhere, bManager, bSearch, listValues, nProfileID, strSearch) + ") c";
            return Convert.ToInt64(Scalar(strSql, listValues.ToArray()));
        }

        private MMEA.SchedulesDataTable Page(long lStart, long lMax, string strGroupWhere, string strEscalationWhere, bool bManager, bool bSearch, int nProfileID, string strSearch)
        {
            var listValues = new List<object>();
            string strSql = Query(strGroupWhere, strEscalationWhere, bManager, bSearch, listValues, nProfileID, strSearch) + " ORDER BY NAME LIMIT ? OFFSET ?";
            listValues.Add(lMax);
            listValues.Add(lStart);
            return Fill(new MMEA.SchedulesDataTable(), strSql, listValues.ToArray());
        }

        public long GetScheduleCount(string strGroupWhere, string strEscalationWhere) { return Count(strGroupWhere, strEscalationWhere, false, false, 0, null); }
        public long GetScheduleForManagerByProfID(string strGroupWhere, string strEscalationWhere, int nProfileID) { return Count(strGroupWhere, strEscalationWhere, true, false, nProfileID, null); }
        public long GetScheduleCountSearch(string strGroupWhere, string strEscalationWhere, string strSearch) { return Count(strGroupWhere, strEscalationWhere, false, true, 0, strSearch); }
        public long GetScheduleCountForManagerSearch(string strGroupWhere, string strEscalationWhere, string strSearch, int nProfileID) { return Count(strGroupWhere, strEscalationWhere, true, true, nProfileID, strSearch); }
        public MMEA.SchedulesDataTable GetSchedulesPaged(long lStart, long lMax, string strGroupWhere, string strEscalationWhere) { return Page(lStart, lMax, strGroupWhere, strEscalationWhere, false, false, 0, null); }
        public MMEA.SchedulesDataTable GetSchedulesForManagerPaged(long lStart, long lMax, int nProfileID, string strGroupWhere, string strEscalationWhere) { return Page(lStart, lMax, strGroupWhere, strEscalationWhere, true, false, nProfileID, null); }
        public MMEA.SchedulesDataTable GetSchedulesPagedSearch(long lStart, long lMax, string strSearch, string strGroupWhere, string strEscalationWhere) { return Page(lStart, lMax, strGroupWhere, strEscalationWhere, false, true, 0, strSearch); }
        public MMEA.SchedulesDataTable GetSchedulesForManagerPagedSearch(long lStart, long lMax, int nProfileID, string strSearch, string strGroupWhere, string strEscalationWhere) { return Page(lStart, lMax, strGroupWhere, strEscalationWhere, true, true, nProfileID, strSearch); }
    }

    /// <summary>
    /// The member changes of a schedule at an admin level: each profile to add or delete, as
    /// MMPROFILEID and TYPE ("add"/"delete"). A profile is named by its ID or its name.
    /// </summary>
    public abstract class ScheduleUsersTableAdapter<TTable, TRow> : MMEATableAdapter where TTable : MMEA.MMEADataTable<TRow>, new() where TRow : DataRow
    {
        protected abstract string UsersTable { get; }
        protected abstract string ScheduleColumn { get; }

        private List<int> GetMemberIDs(int nScheduleID, int nAdminLevel)
        {
            var table = Fill(new DataTable(), "SELECT IDPROFILE FROM " + UsersTable + " WHERE " + ScheduleColumn + " = ? AND ADMINLEVEL = ?", nScheduleID, nAdminLevel);
            var listIDs = new List<int>();
            foreach (DataRow row in table.Rows)
                listIDs.Add(Convert.ToInt32(row[0]));
            return listIDs;
        }

        protected TTable Changes(IEnumerable<int> listAdd, IEnumerable<int> listDelete)
        {
            var table = new TTable();
            table.Columns.Add("MMPROFILEID", typeof(int));
            table.Columns.Add("TYPE", typeof(string));
            foreach (int nID in listAdd)
                table.Rows.Add(nID, "add");
            foreach (int nID in listDelete)
                table.Rows.Add(nID, "delete");
            return table;
        }

        protected TTable AllMembers(int nScheduleID, int nAdminLevel)
        {
            return Changes(new int[0], GetMemberIDs(nScheduleID, nAdminLevel));
        }

        protected TTable ToAddAndRemove(int nScheduleID, int nAdminLevel, string[] arrayUsers)
        {
            var listWanted = new List<int>();
            foreach (string strUser in arrayUsers)
            {
                int nID;
                object value = int.TryParse(strUser, out nID) ? Scalar("SELECT ID FROM MMPROFILES WHERE ID = ?", nID) : Scalar("SELECT ID FROM MMPROFILES WHERE PROFNAME = ?", strUser);
                if (value != null && !listWanted.Contains(Convert.ToInt32(value)))
                    listWanted.Add(Convert.ToInt32(value));
            }
            var listMembers = GetMemberIDs(nScheduleID, nAdminLevel);
            return Changes(listWanted.Where(id => !listMembers.Contains(id)), listMembers.Where(id => !listWanted.Contains(id)));
        }
    }

    public class ScheduleGroupUsersTableAdapter : ScheduleUsersTableAdapter<MMEA.ScheduleGroupUsersDataTable, MMEA.ScheduleGroupUsersRow>
    {
        protected override string UsersTable { get { return "MMSGROUPUSERS"; } }
        protected override string ScheduleColumn { get { return "IDSGROUP"; } }

        public MMEA.ScheduleGroupUsersDataTable GetScheduleGroupProfilesByScheduleID(int nScheduleID, int nAdminLevel) { return AllMembers(nScheduleID, nAdminLevel); }
        public MMEA.ScheduleGroupUsersDataTable GetScheduleGroupProfilesToAddAndRemove(int nScheduleID, int nAdminLevel, string[] arrayUsers) { return ToAddAndRemove(nScheduleID, nAdminLevel, arrayUsers); }
    }

    public class ScheduleEscUsersTableAdapter : ScheduleUsersTableAdapter<MMEA.ScheduleEscUsersDataTable, MMEA.ScheduleEscUsersRow>
    {
        protected override string UsersTable { get { return "MMESCSGROUPUSERS"; } }
        protected override string ScheduleColumn { get { return "IDESCSGROUP"; } }

        public MMEA.ScheduleEscUsersDataTable GetScheduleEscProfilesByScheduleID(int nScheduleID, int nAdminLevel) { return AllMembers(nScheduleID, nAdminLevel); }
        public MMEA.ScheduleEscUsersDataTable GetScheduleEscProfilesToAddAndRemove(int nScheduleID, int nAdminLevel, string[] arrayUsers) { return ToAddAndRemove(nScheduleID, nAdminLevel, arrayUsers); }
    }
}
