namespace EAPortal.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// The portal's typed tables of the MMEA database. The adapters in
    /// EAPortal.Data.MMEATableAdapters fill them; a row reads its columns by name, so a table
    /// holds whatever columns its query selects.
    /// </summary>
    public partial class MMEA : DataSet
    {
        public abstract class MMEADataTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
        {
            protected MMEADataTable(string strTableName) : base(strTableName)
            {
            }

            public int Count
            {
                get { return Rows.Count; }
            }

            public TRow this[int nIndex]
            {
                get { return (TRow)Rows[nIndex]; }
            }

            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            /// <summary>
            /// The column of the name; a query that did not select it gets it added empty.
            /// </summary>
            protected DataColumn GetColumn(string strName, Type type)
            {
                return Columns[strName] ?? Columns.Add(strName, type);
            }

            public IEnumerator<TRow> GetEnumerator()
            {
                foreach (DataRow row in Rows)
                    yield return (TRow)row;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public abstract class MMEADataRow : DataRow
        {
            protected MMEADataRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The value converted to the column's type in C#; a database null throws, as a typed
            /// data set's row does (ask IsXNull first).
            /// </summary>
            protected T Get<T>(string strColumn)
            {
                // A column that the table's query does not select (one the schema lacks) reads
                // as empty.
                if (!Table.Columns.Contains(strColumn))
                    return default(T);
                object value = this[strColumn];
                if (value == DBNull.Value)
                    throw new StrongTypingException("The value for column '" + strColumn + "' in table '" + Table.TableName + "' is DBNull.", null);
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)(type == typeof(bool) && !(value is bool) ? (object)(Convert.ToInt64(value) != 0) : Convert.ChangeType(value, type));
            }

            protected void Set(string strColumn, object value)
            {
                if (!Table.Columns.Contains(strColumn))
                    Table.Columns.Add(strColumn, value == null ? typeof(string) : value.GetType());
                this[strColumn] = value ?? DBNull.Value;
            }

            protected bool IsNullColumn(string strColumn)
            {
                return !Table.Columns.Contains(strColumn) || IsNull(strColumn);
            }
        }


        public class AccountItemSelectionDataDataTable : MMEADataTable<AccountItemSelectionDataRow>
        {
            public AccountItemSelectionDataDataTable() : base("AccountItemSelectionData") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AccountItemSelectionDataRow(builder); }
        }

        public class AccountItemSelectionDataRow : MMEADataRow
        {
            internal AccountItemSelectionDataRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
            public int Type { get { return Get<int>("Type"); } set { Set("Type", value); } }
            public bool IsPublic { get { return Get<bool>("IsPublic"); } set { Set("IsPublic", value); } }
            public int ItemCount { get { return Get<int>("ItemCount"); } set { Set("ItemCount", value); } }
        }

        public class EAEventsDataTable : MMEADataTable<EAEventsRow>
        {
            public EAEventsDataTable() : base("EAEvents") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EAEventsRow(builder); }
        }

        public class EAEventsRow : MMEADataRow
        {
            internal EAEventsRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public int EventID { get { return Get<int>("EventID"); } set { Set("EventID", value); } }
            public string EventName { get { return Get<string>("EventName"); } set { Set("EventName", value); } }
            public DateTime Timestamp { get { return Get<DateTime>("Timestamp"); } set { Set("Timestamp", value); } }
            public string ServiceFrom { get { return Get<string>("ServiceFrom"); } set { Set("ServiceFrom", value); } }
            public string ServiceTo { get { return Get<string>("ServiceTo"); } set { Set("ServiceTo", value); } }
            public string MsgData { get { return Get<string>("MsgData"); } set { Set("MsgData", value); } }
            public string ServerID { get { return Get<string>("ServerID"); } set { Set("ServerID", value); } }
            public string Status { get { return Get<string>("Status"); } set { Set("Status", value); } }
            public string StatusText { get { return Get<string>("StatusText"); } set { Set("StatusText", value); } }
            public int ReferenceID { get { return Get<int>("ReferenceID"); } set { Set("ReferenceID", value); } }
            public bool IsReferenceIDNull() { return IsNullColumn("ReferenceID"); }
        }

        public class InstancesDataTable : MMEADataTable<InstancesRow>
        {
            public InstancesDataTable() : base("Instances") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InstancesRow(builder); }
        }

        public class InstancesRow : MMEADataRow
        {
            internal InstancesRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string HostName { get { return Get<string>("HostName"); } set { Set("HostName", value); } }
            public string Status { get { return Get<string>("Status"); } set { Set("Status", value); } }
            public DateTime LastAliveTimestamp { get { return Get<DateTime>("LastAliveTimestamp"); } set { Set("LastAliveTimestamp", value); } }
            public bool IsLastAliveTimestampNull() { return IsNullColumn("LastAliveTimestamp"); }
            public int Options { get { return Get<int>("Options"); } set { Set("Options", value); } }
            public bool IsOptionsNull() { return IsNullColumn("Options"); }
        }

        public class MMINBOUNDDataTable : MMEADataTable<MMINBOUNDRow>
        {
            public MMINBOUNDDataTable() : base("MMINBOUND") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMINBOUNDRow(builder); }
        }

        public class MMINBOUNDRow : MMEADataRow
        {
            internal MMINBOUNDRow(DataRowBuilder builder) : base(builder) { }
            public int MSGINDEX { get { return Get<int>("MSGINDEX"); } set { Set("MSGINDEX", value); } }
            public DateTime MSGTIMESTAMP { get { return Get<DateTime>("MSGTIMESTAMP"); } set { Set("MSGTIMESTAMP", value); } }
            public string MSGDATA { get { return Get<string>("MSGDATA"); } set { Set("MSGDATA", value); } }
            public string SERVICEFROM { get { return Get<string>("SERVICEFROM"); } set { Set("SERVICEFROM", value); } }
            public string SERVICETO { get { return Get<string>("SERVICETO"); } set { Set("SERVICETO", value); } }
            public string SERVERID { get { return Get<string>("SERVERID"); } set { Set("SERVERID", value); } }
            public int REFERENCEID { get { return Get<int>("REFERENCEID"); } set { Set("REFERENCEID", value); } }
            public bool IsREFERENCEIDNull() { return IsNullColumn("REFERENCEID"); }
        }

        public class MMOUTBOUNDDataTable : MMEADataTable<MMOUTBOUNDRow>
        {
            public MMOUTBOUNDDataTable() : base("MMOUTBOUND") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMOUTBOUNDRow(builder); }
        }

        public class MMOUTBOUNDRow : MMEADataRow
        {
            internal MMOUTBOUNDRow(DataRowBuilder builder) : base(builder) { }
            public int MSGINDEX { get { return Get<int>("MSGINDEX"); } set { Set("MSGINDEX", value); } }
            public string USERNAMETO { get { return Get<string>("USERNAMETO"); } set { Set("USERNAMETO", value); } }
            public bool IsUSERNAMETONull() { return IsNullColumn("USERNAMETO"); }
            public int USERTYPETO { get { return Get<int>("USERTYPETO"); } set { Set("USERTYPETO", value); } }
            public bool IsUSERTYPETONull() { return IsNullColumn("USERTYPETO"); }
        }

        public class MMPROFILESDataTable : MMEADataTable<MMPROFILESRow>
        {
            public MMPROFILESDataTable() : base("MMPROFILES") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMPROFILESRow(builder); }
        }

        public class MMPROFILESRow : MMEADataRow
        {
            internal MMPROFILESRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string PROFNAME { get { return Get<string>("PROFNAME"); } set { Set("PROFNAME", value); } }
            public string ADRDEPARTMENT { get { return Get<string>("ADRDEPARTMENT"); } set { Set("ADRDEPARTMENT", value); } }
            public bool IsADRDEPARTMENTNull() { return IsNullColumn("ADRDEPARTMENT"); }
            public string COSTCENTER { get { return Get<string>("COSTCENTER"); } set { Set("COSTCENTER", value); } }
            public bool IsCOSTCENTERNull() { return IsNullColumn("COSTCENTER"); }
        }

        public class MMTICKETMESSAGESDataTable : MMEADataTable<MMTICKETMESSAGESRow>
        {
            public MMTICKETMESSAGESDataTable() : base("MMTICKETMESSAGES") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMTICKETMESSAGESRow(builder); }
        }

        public class MMTICKETMESSAGESRow : MMEADataRow
        {
            internal MMTICKETMESSAGESRow(DataRowBuilder builder) : base(builder) { }
            public int TICKETID { get { return Get<int>("TICKETID"); } set { Set("TICKETID", value); } }
            public string PROFNAME { get { return Get<string>("PROFNAME"); } set { Set("PROFNAME", value); } }
            public int MSGINDEX { get { return Get<int>("MSGINDEX"); } set { Set("MSGINDEX", value); } }
            public DateTime SENDINGTIME { get { return Get<DateTime>("SENDINGTIME"); } set { Set("SENDINGTIME", value); } }
            public string SENDINGMEDIUM { get { return Get<string>("SENDINGMEDIUM"); } set { Set("SENDINGMEDIUM", value); } }
            public string STATUS { get { return Get<string>("STATUS"); } set { Set("STATUS", value); } }
            public DateTime REPLYTIME { get { return Get<DateTime>("REPLYTIME"); } set { Set("REPLYTIME", value); } }
            public bool IsREPLYTIMENull() { return IsNullColumn("REPLYTIME"); }
            public string REPLYMEDIUM { get { return Get<string>("REPLYMEDIUM"); } set { Set("REPLYMEDIUM", value); } }
            public bool IsREPLYMEDIUMNull() { return IsNullColumn("REPLYMEDIUM"); }
            public string REPLYTEXT { get { return Get<string>("REPLYTEXT"); } set { Set("REPLYTEXT", value); } }
            public bool IsREPLYTEXTNull() { return IsNullColumn("REPLYTEXT"); }
        }

        public class MMSGROUPSDataTable : MMEADataTable<MMSGROUPSRow>
        {
            public MMSGROUPSDataTable() : base("MMSGROUPS") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMSGROUPSRow(builder); }
        }

        public class MMSGROUPSRow : MMEADataRow
        {
            internal MMSGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string SGROUP { get { return Get<string>("SGROUP"); } set { Set("SGROUP", value); } }
            public string DESCRIPTION { get { return Get<string>("DESCRIPTION"); } set { Set("DESCRIPTION", value); } }
            public int SGROUPACTIVE { get { return Get<int>("SGROUPACTIVE"); } set { Set("SGROUPACTIVE", value); } }
            public bool IsDESCRIPTIONNull() { return IsNullColumn("DESCRIPTION"); }
        }

        public class MMESCSGROUPSDataTable : MMEADataTable<MMESCSGROUPSRow>
        {
            public MMESCSGROUPSDataTable() : base("MMESCSGROUPS") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MMESCSGROUPSRow(builder); }
        }

        public class MMESCSGROUPSRow : MMEADataRow
        {
            internal MMESCSGROUPSRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string ESCSGROUP { get { return Get<string>("ESCSGROUP"); } set { Set("ESCSGROUP", value); } }
            public string DESCRIPTION { get { return Get<string>("DESCRIPTION"); } set { Set("DESCRIPTION", value); } }
            public int SGROUPACTIVE { get { return Get<int>("SGROUPACTIVE"); } set { Set("SGROUPACTIVE", value); } }
            public bool IsDESCRIPTIONNull() { return IsNullColumn("DESCRIPTION"); }
        }

        public class ScheduleEscUsersDataTable : MMEADataTable<ScheduleEscUsersRow>
        {
            public ScheduleEscUsersDataTable() : base("ScheduleEscUsers") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ScheduleEscUsersRow(builder); }
        }

        public class ScheduleEscUsersRow : MMEADataRow
        {
            internal ScheduleEscUsersRow(DataRowBuilder builder) : base(builder) { }
            public int MMPROFILEID { get { return Get<int>("MMPROFILEID"); } set { Set("MMPROFILEID", value); } }
            // "add" or "delete": what the member change does with the profile.
            public string TYPE { get { return Get<string>("TYPE"); } set { Set("TYPE", value); } }
        }

        public class ScheduleGroupUsersDataTable : MMEADataTable<ScheduleGroupUsersRow>
        {
            public ScheduleGroupUsersDataTable() : base("ScheduleGroupUsers") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ScheduleGroupUsersRow(builder); }
        }

        public class ScheduleGroupUsersRow : MMEADataRow
        {
            internal ScheduleGroupUsersRow(DataRowBuilder builder) : base(builder) { }
            public int MMPROFILEID { get { return Get<int>("MMPROFILEID"); } set { Set("MMPROFILEID", value); } }
            // "add" or "delete": what the member change does with the profile.
            public string TYPE { get { return Get<string>("TYPE"); } set { Set("TYPE", value); } }
        }

        public class SchedulesDataTable : MMEADataTable<SchedulesRow>
        {
            public SchedulesDataTable() : base("Schedules") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SchedulesRow(builder); }
        }

        public class SchedulesRow : MMEADataRow
        {
            internal SchedulesRow(DataRowBuilder builder) : base(builder) { }
        }

        public class SubscriptionTagsDataTable : MMEADataTable<SubscriptionTagsRow>
        {
            public SubscriptionTagsDataTable() : base("SubscriptionTags") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SubscriptionTagsRow(builder); }
        }

        public class SubscriptionTagsRow : MMEADataRow
        {
            internal SubscriptionTagsRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public int ParentID { get { return Get<int>("ParentID"); } set { Set("ParentID", value); } }
            public bool IsParentIDNull() { return IsNullColumn("ParentID"); }
        }

        public class SubscriptionUsersDataTable : MMEADataTable<SubscriptionUsersRow>
        {
            public SubscriptionUsersDataTable() : base("SubscriptionUsers") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SubscriptionUsersRow(builder); }
        }

        public class SubscriptionUsersRow : MMEADataRow
        {
            internal SubscriptionUsersRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return Get<int>("ID"); } set { Set("ID", value); } }
            public string UserName { get { return Get<string>("UserName"); } set { Set("UserName", value); } }
            public string Password { get { return Get<string>("Password"); } set { Set("Password", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string Address { get { return Get<string>("Address"); } set { Set("Address", value); } }
            public string PhoneNumber { get { return Get<string>("PhoneNumber"); } set { Set("PhoneNumber", value); } }
            public string MobileNumber { get { return Get<string>("MobileNumber"); } set { Set("MobileNumber", value); } }
            public string EmailAddress { get { return Get<string>("EmailAddress"); } set { Set("EmailAddress", value); } }
            public bool IsEmailAddressNull() { return IsNullColumn("EmailAddress"); }
            public string PagerNumber { get { return Get<string>("PagerNumber"); } set { Set("PagerNumber", value); } }
            public string FaxNumber { get { return Get<string>("FaxNumber"); } set { Set("FaxNumber", value); } }
            public string MediaChain { get { return Get<string>("MediaChain"); } set { Set("MediaChain", value); } }
            public int Options { get { return Get<int>("Options"); } set { Set("Options", value); } }
            public int Status { get { return Get<int>("Status"); } set { Set("Status", value); } }
            public bool IsStatusNull() { return IsNullColumn("Status"); }
            public bool IsInternal() { return !IsStatusNull() && (Status & (int)Evtaria.Models.Feeds.SubscriptionUserStatus.Internal) != 0; }
            public string Description { get { return Get<string>("Description"); } set { Set("Description", value); } }
            public string ADInfoGUID { get { return Get<string>("ADInfoGUID"); } set { Set("ADInfoGUID", value); } }
        }

        public class TicketsDataTable : MMEADataTable<TicketsRow>
        {
            public TicketsDataTable() : base("Tickets") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TicketsRow(builder); }
            public DataColumn DESTINATIONColumn { get { return GetColumn("DESTINATION", typeof(string)); } }
            public DataColumn TRIGGEREDRULEColumn { get { return GetColumn("TRIGGEREDRULE", typeof(string)); } }
            public DataColumn TYPEColumn { get { return GetColumn("TYPE", typeof(string)); } }
        }

        public class TicketsRow : MMEADataRow
        {
            internal TicketsRow(DataRowBuilder builder) : base(builder) { }
        }
        public class RoleProfilesDataTable : MMEADataTable<RoleProfilesRow>
        {
            public RoleProfilesDataTable() : base("RoleProfiles") { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RoleProfilesRow(builder); }
        }

        /// <summary>
        /// A user's profile (MMPROFILES) as its role reads it.
        /// </summary>
        public class RoleProfilesRow : MMEADataRow
        {
            internal RoleProfilesRow(DataRowBuilder builder) : base(builder) { }
            public int SECURITYLEVEL { get { return Get<int>("SECURITYLEVEL"); } set { Set("SECURITYLEVEL", value); } }
            public int OPTIONS { get { return Get<int>("OPTIONS"); } set { Set("OPTIONS", value); } }
            public bool IsOPTIONSNull() { return IsNullColumn("OPTIONS"); }
        }
    }
}
