using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Odbc;
using System.Reflection;
using Evtaria.Web.UI.Controls.ItemSelectionControl;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The item selection offers the schedule groups and the escalation schedules of the database
    /// as two categories of the schedule account type, each listing its schedules by name.
    /// </summary>
    public class ScheduleAccountTests
    {
        const string ODBC_CONNECTION = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea";

        private static void Execute(string strSql, params object[] aValues)
        {
            using (OdbcConnection connection = new OdbcConnection(ODBC_CONNECTION))
            {
                connection.Open();
                OdbcCommand command = new OdbcCommand(strSql, connection);
                foreach (object value in aValues)
                    command.Parameters.Add(new OdbcParameter() { Value = value });
                command.ExecuteNonQuery();
            }
        }

        private static AccountTypeSchedules NewSchedules()
        {
            AccountTypeSchedules schedules = new AccountTypeSchedules(new AccountCategory(category => new List<SelectionObject>(), AccountType.AccountTypes.Schedule, "All"));
            schedules.Init();
            return schedules;
        }

        private static List<string> Names(AccountCategory category)
        {
            return category.GetAccountsBehindCategory().ConvertAll(account => account.Name);
        }

        /// <summary>
        /// Runs in the portal's application domain, whose configuration gets the portal's ODBC
        /// connection string; gives the group names, a line, and the escalation names.
        /// </summary>
        private static string LoadSchedules(string[] args)
        {
            ConnectionStringSettingsCollection connectionStrings = ConfigurationManager.ConnectionStrings;
            if (connectionStrings["ConnectionStringMMXSPODBC"] == null)
            {
                typeof(ConfigurationElement).GetField("readOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(connectionStrings, false);
                connectionStrings.Add(new ConnectionStringSettings("ConnectionStringMMXSPODBC", ODBC_CONNECTION));
            }
            BackEnd.Tests.Web.AspNetDomain.Request("schedules.aspx", "");

            AccountTypeSchedules schedules = NewSchedules();
            return string.Join("|", Names(schedules.CategoryScheduleGroups)) + "\n" + string.Join("|", Names(schedules.CategoryScheduleEscalations));
        }

        [Fact]
        public void CategoriesListTheSchedulesOfTheDatabaseByName()
        {
            string strRun = DateTime.UtcNow.Ticks.ToString();
            Execute("INSERT INTO MMSGROUPS (SGROUP) VALUES (?), (?)", "Z group " + strRun, "A group " + strRun);
            Execute("INSERT INTO MMESCSGROUPS (ESCSGROUP) VALUES (?), (?)", "Y escalation " + strRun, "B escalation " + strRun);

            string[] aLists = BackEnd.Tests.Web.AspNetDomain.Run(LoadSchedules).Split('\n');

            List<string> listGroups = new List<string>(aLists[0].Split('|'));
            Assert.True(listGroups.IndexOf("A group " + strRun) >= 0);
            Assert.True(listGroups.IndexOf("A group " + strRun) < listGroups.IndexOf("Z group " + strRun));
            Assert.DoesNotContain("B escalation " + strRun, listGroups);

            List<string> listEscalations = new List<string>(aLists[1].Split('|'));
            Assert.True(listEscalations.IndexOf("B escalation " + strRun) >= 0);
            Assert.True(listEscalations.IndexOf("B escalation " + strRun) < listEscalations.IndexOf("Y escalation " + strRun));
            Assert.DoesNotContain("A group " + strRun, listEscalations);
        }

        [Fact]
        public void CategoryOfAnotherNameListsNothing()
        {
            AccountTypeSchedules schedules = NewSchedules();

            AccountCategory other = new AccountCategory(schedules.LoadScheduleAccountsFromDB, AccountType.AccountTypes.Schedule, "Other");

            Assert.Empty(other.GetAccountsBehindCategory());
        }

        [Fact]
        public void DisplayFlagsAddAndDropTheScheduleCategories()
        {
            AccountTypeSchedules schedules = NewSchedules();
            AccountCategory groups = schedules.CategoryScheduleGroups;

            Assert.Equal(new[] { "All", groups.Name, schedules.CategoryScheduleEscalations.Name }, Array.ConvertAll(schedules.AccountCaterories, category => category.Name));
            Assert.False(string.IsNullOrEmpty(groups.Name));
            Assert.Equal(AccountCategory.CategoryTypes.ScheduleGroup, groups.CategoryType);

            schedules.DisplayGroupSchedules = false;
            Assert.Null(schedules.CategoryScheduleGroups);
            Assert.Null(schedules.GetCategory(groups.Name));

            schedules.DisplayGroupSchedules = true;
            Assert.NotSame(groups, schedules.CategoryScheduleGroups);
            Assert.Same(schedules.CategoryScheduleGroups, schedules.GetCategory(groups.Name));
        }

        [Fact]
        public void RejectedCategoryIsOfferedAgainOnTheNextChange()
        {
            AccountTypeSchedules schedules = new AccountTypeSchedules(new AccountCategory(category => new List<SelectionObject>(), AccountType.AccountTypes.Schedule, "All"));
            int nOffers = 0;
            schedules.NewAccountCategory += (category, options) =>
            {
                nOffers++;
                options.AddCategory = category.CategoryType != AccountCategory.CategoryTypes.ScheduleGroup || nOffers > 2;
            };

            schedules.Init();
            Assert.Null(schedules.CategoryScheduleGroups);
            Assert.NotNull(schedules.CategoryScheduleEscalations);

            schedules.DisplayGroupSchedules = true;
            Assert.NotNull(schedules.CategoryScheduleGroups);
            Assert.Equal(3, nOffers);
        }
    }
}
