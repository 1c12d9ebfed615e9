/*
 * Reads and changes schedule data for the schedules page, with each query narrowed by the
 * signed-in user's permissions on "Schedules.aspx". GetPagedData counts and then fetches one page
 * of schedules, choosing a search or non-search query and an all-schedules (Read) or own-schedules
 * (EditOwn) variant. DatabaseUpdateSchedulesProfiles asks a table adapter which profile IDs to add
 * and delete for one schedule. It then passes them to the two private helpers, which build one
 * parameterised ODBC command per profile and run each batch in a single transaction through
 * BasePage.Database. IsUserObjectOwner checks that a profile manages every schedule in a list.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Data.Odbc;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.Security;
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Every member shown is static, so nothing here keeps state between calls.
    /// </summary>
    public class SchedulesDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns one page of schedules and, through lRecordCount, the total number matching the
        /// filters, so a pager can size itself. strGroupWhere and strEscalationWhere go to every
        /// adapter query unchanged, and an empty or null strSearchText selects the non-search
        /// queries. Read permission is tested first and wins. EditOwn is consulted only when Read
        /// is absent, and it restricts both the count and the page to schedules tied to the current
        /// user's ID. With neither permission, lRecordCount stays 0 and null is returned.
        /// </summary>
        public static MMEA.SchedulesDataTable GetPagedData(string strGroupWhere
                                                   , string strEscalationWhere
                                                   , string strSearchText
                                                   , int iStartIndex
                                                   , int iMaxRecordsPerPage
                                                   , out long lRecordCount
                                                   )
        {
            using (SchedulesTableAdapter tableAdapter = new SchedulesTableAdapter())
            {
                bool bSearch = !string.IsNullOrEmpty(strSearchText);

                MMEA.SchedulesDataTable dataTable = null;
                // Preset so the out parameter has a value on the path where neither permission is
                // set.
                lRecordCount = 0;

                if (!bSearch)
                {
                    // The count is converted through its string form into a long, so whatever
                    // scalar the adapter returns must print as a whole number.
                    if(User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(Common.Definitions.Permissions.Read))
                        lRecordCount = Int64.Parse(tableAdapter.GetScheduleCount(strGroupWhere, strEscalationWhere).ToString());
                    else if(User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(Common.Definitions.Permissions.EditOwn))
                        lRecordCount = Int64.Parse(tableAdapter.GetScheduleForManagerByProfID(strGroupWhere, strEscalationWhere, 
                            User.MMIdentity.ID).ToString());
                }
                else
                {
                    if(User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(Common.Definitions.Permissions.Read))
                        lRecordCount = Int64.Parse(tableAdapter.GetScheduleCountSearch(strGroupWhere, strEscalationWhere, strSearchText).ToString());
                    else if(User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(Common.Definitions.Permissions.EditOwn))
                        lRecordCount = Int64.Parse(tableAdapter.GetScheduleCountForManagerSearch(strGroupWhere, strEscalationWhere,
                            strSearchText, User.MMIdentity.ID).ToString());
                }

                // The page fetch repeats the same search and permission choices as the count, so
                // the count and the rows come from matching queries. iStartIndex and
                // iMaxRecordsPerPage are widened to long for the adapter without any range check.
                if (!bSearch)
                {
                    if (User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(
                        Common.Definitions.Permissions.Read
                    ))
                        dataTable = tableAdapter.GetSchedulesPaged((long)iStartIndex, (long)iMaxRecordsPerPage,
                            strGroupWhere, strEscalationWhere);
                    else if (User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(
                        Common.Definitions.Permissions.EditOwn))
                        dataTable = tableAdapter.GetSchedulesForManagerPaged((long)iStartIndex, (long)iMaxRecordsPerPage,
                            User.MMIdentity.ID, strGroupWhere, strEscalationWhere);
                }
                else
                {
                    if (User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(
                        Common.Definitions.Permissions.Read
                    ))
                        dataTable = tableAdapter.GetSchedulesPagedSearch((long)iStartIndex, (long)iMaxRecordsPerPage, 
                            strSearchText, strGroupWhere, strEscalationWhere);
                    else if (User.MMIdentity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(
                        Common.Definitions.Permissions.EditOwn))
                        dataTable = tableAdapter.GetSchedulesForManagerPagedSearch((long)iStartIndex, (long)iMaxRecordsPerPage, 
                            User.MMIdentity.ID, strSearchText, strGroupWhere, strEscalationWhere);
                }

                return dataTable;
            }
        }

        /// <summary>
        /// Adds each given profile to one schedule at the given admin level and reports whether the
        /// transaction run by BasePage.Database succeeded. The table and key column default to the
        /// group-schedule pair and switch to the escalation pair only for EscSchedule, so any other
        /// schedule type writes to the group table.
        /// </summary>
        static private bool DatabseInsertGroupProfiles(int nScheduleID
                                                    , int[] arrayUsersToInsert
                                                    , Schedule.ScheduleType scheduleType
                                                    , int nAdminLevel)
        {
            
            string strScheduleGroupProfileTableName = "MMSGROUPUSERS";
            string strScheduleTableIDName = "IDSGROUP";
            if (scheduleType == Schedule.ScheduleType.EscSchedule)
            {
                strScheduleGroupProfileTableName = "MMESCSGROUPUSERS";
                strScheduleTableIDName = "IDESCSGROUP";
            }

            // One command per profile, so all inserts are committed or rejected together by
            // ExecuteTransaction; an empty array yields an empty batch.
            List<OdbcCommand> listCommands = new List<OdbcCommand>();

            foreach (int nInsertUserProfileID in arrayUsersToInsert)
            {
                OdbcCommand command = new OdbcCommand();
                command.CommandType = CommandType.Text;
                // Only the table and column names are formatted into the text, and they come from
                // the fixed strings above; the values travel as ? parameters.
                command.CommandText = string.Format("INSERT INTO {0} ({1}, IDPROFILE, ADMINLEVEL) VALUES (?, ?, ?)", 
                    strScheduleGroupProfileTableName, strScheduleTableIDName);

                // ODBC binds ? placeholders by position, not by name, so parameters must be added
                // in the same order as the column list: schedule key, profile, admin level.
                command.Parameters.Add(new OdbcParameter(strScheduleTableIDName, OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, strScheduleTableIDName, DataRowVersion.Current,
                          false, nScheduleID));

                command.Parameters.Add(new OdbcParameter("IDPROFILE", OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, "IDPROFILE", DataRowVersion.Current,
                          false, nInsertUserProfileID));

                command.Parameters.Add(new OdbcParameter("ADMINLEVEL", OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, "ADMINLEVEL", DataRowVersion.Current,
                           false, nAdminLevel));

                listCommands.Add(command);
            }
            
            return BasePage.Database.ExecuteTransaction(listCommands.ToArray());
                
        }

        /// <summary>
        /// Removes each given profile from one schedule, matching on profile, schedule and admin
        /// level together, so a link stored at another admin level is left in place. Table
        /// selection and transaction handling mirror the insert helper.
        /// </summary>
        static private bool DatabaseDeleteScheduleProfiles(int nScheduleID
                                                    , int[] arrayUsersToDelete
                                                    , Schedule.ScheduleType scheduleType
                                                    , int nAdminLevel)
        {
            
            string strScheduleGroupProfileTableName = "MMSGROUPUSERS";
            string strScheduleTableIDName = "IDSGROUP";
            if (scheduleType == Schedule.ScheduleType.EscSchedule)
            {
                strScheduleGroupProfileTableName = "MMESCSGROUPUSERS";
                strScheduleTableIDName = "IDESCSGROUP";
            }
            

            List<OdbcCommand> listCommands = new List<OdbcCommand>();
            foreach (int nDeleteProfileID in arrayUsersToDelete)
            {

                OdbcCommand command = new OdbcCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format("DELETE FROM {0} WHERE (IDPROFILE = ?) AND ({1} = ?) AND (ADMINLEVEL = ?)",
                    strScheduleGroupProfileTableName, strScheduleTableIDName);

                // Added in WHERE-clause order (profile, then schedule key, then admin level)
                // because the placeholders are positional; this differs from the insert helper's
                // order.
                command.Parameters.Add(new OdbcParameter("IDPROFILE", OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, "IDPROFILE", DataRowVersion.Current,
                          false, nDeleteProfileID));

                command.Parameters.Add(new OdbcParameter(strScheduleTableIDName, OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, strScheduleTableIDName, DataRowVersion.Current,
                          false, nScheduleID));
                command.Parameters.Add(new OdbcParameter("ADMINLEVEL", OdbcType.Int,
                           0, ParameterDirection.Input, 0, 0, "ADMINLEVEL", DataRowVersion.Current,
                           false, nAdminLevel));

                listCommands.Add(command);
            }
            
            return BasePage.Database.ExecuteTransaction(listCommands.ToArray());
                
        }


        /// <summary>
        /// Makes the stored profile list of one schedule match arrayUsersToSet at admin level 1.
        /// strScheduleType must be the exact name of a Schedule.ScheduleType member, because
        /// Enum.Parse throws otherwise. Inserts run before deletes, and any failure throws
        /// DatabaseGeneric. A user with Edit permission who appears among the deletions keeps their
        /// own profile and is told through ManagerDeleteOwnException after the other changes are
        /// written.
        /// </summary>
        static public void DatabaseUpdateSchedulesProfiles(int nScheduleID
                                                    , string[] arrayUsersToSet
                                                    , string strScheduleType
                                                    , SchedulesPage.Tasks task)
        {

            // Every row read and written by this method uses this admin level.
            int nAdminLevel = 1;
            bool bSuccess = true;
            // The nullable cast never yields null here, because Enum.Parse either returns a value
            // or throws; that is why .Value is used below without a check.
            Schedule.ScheduleType? scheduleType = (Schedule.ScheduleType?)Enum.Parse(typeof(Schedule.ScheduleType), strScheduleType);


            List<int> listInsertProfileIDs = new List<int>();
            List<int> listDeleteProfileIDs = new List<int>();
            bool bDeleteHimself = false;

            if (scheduleType == Schedule.ScheduleType.GroupSchedule)
            {
                ScheduleGroupUsersTableAdapter tableAdapter =
                    new ScheduleGroupUsersTableAdapter();

                MMEA.ScheduleGroupUsersDataTable dataTable = null;

                // With an empty target list, a by-schedule query that takes no list is used;
                // otherwise the adapter compares the stored profiles with arrayUsersToSet.
                if (arrayUsersToSet.Length == 0)
                {
                    dataTable = tableAdapter.GetScheduleGroupProfilesByScheduleID(nScheduleID, nAdminLevel);
                }
                else
                {
                    dataTable = tableAdapter.GetScheduleGroupProfilesToAddAndRemove(nScheduleID, nAdminLevel, arrayUsersToSet);
                }

                // Each returned row is tagged: "delete" rows go to the delete list, "add" rows go
                // to the insert list, and rows with any other TYPE are ignored.
                foreach (MMEA.ScheduleGroupUsersRow row in dataTable)
                {
                    if (row.TYPE == "delete")
                        listDeleteProfileIDs.Add(row.MMPROFILEID);
                    else if (row.TYPE == "add")
                        listInsertProfileIDs.Add(row.MMPROFILEID);
                }
            }
            else if (scheduleType == Schedule.ScheduleType.EscSchedule)
            {
                ScheduleEscUsersTableAdapter tableAdapter =
                    new ScheduleEscUsersTableAdapter();

                MMEA.ScheduleEscUsersDataTable dataTable = null;

                if (arrayUsersToSet.Length == 0)
                {
                    dataTable = tableAdapter.GetScheduleEscProfilesByScheduleID(nScheduleID, nAdminLevel);
                }
                else
                {
                    dataTable = tableAdapter.GetScheduleEscProfilesToAddAndRemove(nScheduleID, nAdminLevel, arrayUsersToSet);
                }

                foreach (MMEA.ScheduleEscUsersRow row in dataTable)
                {
                    if (row.TYPE == "delete")
                        listDeleteProfileIDs.Add(row.MMPROFILEID);
                    else if (row.TYPE == "add")
                        listInsertProfileIDs.Add(row.MMPROFILEID);
                }
            }


            // Cast rather than checked, so a request whose identity is not an MMIdentity throws
            // InvalidCastException here.
            MMIdentity identity = (MMIdentity)System.Web.HttpContext.Current.User.Identity;


            // A user with Edit permission cannot remove their own profile: their ID is dropped
            // from the deletions, the rest proceeds, and the exception is raised only at the end.
            // For example, with deletions {5, 9} and the user's ID 9, only 5 is deleted.
            if (identity.GetPermissionsForWebItem("Schedules.aspx").IsPermissionSet(Evtaria.Common.Definitions.Permissions.Edit) && 
                listDeleteProfileIDs.Contains(identity.ID))
            {
                if (listDeleteProfileIDs.Remove(identity.ID))
                    bDeleteHimself = true;
                else
                    throw new WebUIException(WebUIException.MMErrors.InternalError);
            }

            // Inserts go first, and deletes are attempted only if the inserts succeeded. Each
            // batch is its own transaction, so a failed delete leaves the inserts in place.
            if (listInsertProfileIDs.Count > 0)
            {
                bSuccess = DatabseInsertGroupProfiles(nScheduleID, listInsertProfileIDs.ToArray(), 
                    scheduleType.Value, nAdminLevel);
            }

            if (bSuccess && listDeleteProfileIDs.Count > 0)
            {
                bSuccess = DatabaseDeleteScheduleProfiles(nScheduleID, listDeleteProfileIDs.ToArray(), 
                    scheduleType.Value, nAdminLevel);
            }

            if (!bSuccess)
                throw new WebUIException(WebUIException.MMErrors.DatabaseGeneric);

            // Thrown after a successful write, so callers must treat it as notice that the user's
            // own profile was kept, not as a failed update.
            if (bDeleteHimself)
                throw new ManagerDeleteOwnException();
        }



        /// <summary>
        /// Returns true only when the number of listed schedules the adapter counts for nProfileID
        /// equals the array length; for example, IDs {3, 7, 9} with a count of 2 gives false. Only
        /// group and escalation schedules are checked, and any other type returns false. ODBC
        /// errors are rethrown as SecurityException, while other exceptions pass through.
        /// </summary>
        public static bool IsUserObjectOwner(int nProfileID, int[] arrayObjectIDs, Schedule.ScheduleType type)
        {
            try
            {
                if (type == Schedule.ScheduleType.GroupSchedule)
                {
                    MMSGROUPSTableAdapter tableAdapterSchedule =
                    new MMSGROUPSTableAdapter();

                    // The nullable count's Value is read directly, so a null count throws
                    // InvalidOperationException instead of returning false.
                    if (tableAdapterSchedule.GetGroupScheduleCountForManagerByIDs(nProfileID, arrayObjectIDs)
                            .Value != arrayObjectIDs.Length)
                        return false;
                    else
                        return true;
                }
                else if (type == Schedule.ScheduleType.EscSchedule)
                {
                    MMESCSGROUPSTableAdapter tableAdapterSchedule =
                    new MMESCSGROUPSTableAdapter();

                    if (tableAdapterSchedule.GetEscScheduleCountForManagerByIDs(nProfileID, arrayObjectIDs)
                            .Value != arrayObjectIDs.Length)
                        return false;
                    else
                        return true;
                }
                else
                {
                    return false;
                }
                
            }
            catch (OdbcException exc)
            {
                throw new SecurityException(exc);
            }

        }



    }
}
