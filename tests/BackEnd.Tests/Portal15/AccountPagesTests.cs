using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BackEnd.Tests.Portal;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Schedules;
using Xunit;

namespace BackEnd.Tests.Portal15
{
    /// <summary>
    /// The portal's user, role, team, tenant, on-call, schedule, cloud team and directory pages,
    /// used by a signed-in administrator on the site as the README hosts it (PortalSite): each
    /// change is read back from MMEA, and an invalid input the page checks is refused with its
    /// own message. Names carry a number of the test's own; its rows are removed afterwards.
    /// </summary>
    public class AccountPagesTests : IClassFixture<PortalSite>, IDisposable
    {
        private readonly PortalSession m_session;

        private readonly string m_strN = new Random().Next(10000000, 99999999).ToString();

        public AccountPagesTests(PortalSite site)
        {
            m_session = new PortalSession(site);
        }

        public void Dispose()
        {
            m_session.Dispose();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                string strLike = "%" + m_strN + "%";
                // the teams first, with their on-call plans (shifts, rotations, plan users) and members
                foreach (int nTeamId in dc.ExecuteQuery<int>("SELECT [ID] FROM [MMESCGROUPS] WHERE [ESCGROUP] LIKE {0}", strLike).ToList())
                {
                    foreach (int nPlanId in dc.ExecuteQuery<int>("SELECT [OnCallPlanID] FROM [TeamOnCallPlans] WHERE [TeamID] = {0}", nTeamId).ToList())
                    {
                        dc.ExecuteCommand("DELETE FROM [OnCallPlanShifts] WHERE [OnCallPlanUserID] IN (SELECT [ID] FROM [OnCallPlanUsers] WHERE [OnCallPlanID] = {0})", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [OnCallRotationUsers] WHERE [OnCallRotationID] IN (SELECT [ID] FROM [OnCallRotations] WHERE [OnCallPlanID] = {0})", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [OnCallRotations] WHERE [OnCallPlanID] = {0}", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [OnCallPlanUsers] WHERE [OnCallPlanID] = {0}", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [TeamOnCallPlans] WHERE [OnCallPlanID] = {0}", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [OnCallPlans] WHERE [ID] = {0}", nPlanId);
                    }
                    dc.ExecuteCommand("DELETE FROM [MMESCALATIONS] WHERE [TeamID] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [TenantEntities] WHERE [EntityType] = 2 AND [EntityID] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [MMESCGROUPS] WHERE [ID] = {0}", nTeamId);
                }
                foreach (string strDelete in new[] {
                    "DELETE FROM [TenantEntities] WHERE [TenantID] IN (SELECT [ID] FROM [Tenants] WHERE [Name] LIKE {0})",
                    "DELETE FROM [Tenants] WHERE [Name] LIKE {0}",
                    "DELETE FROM [MMESCSGROUPS] WHERE [ESCSGROUP] LIKE {0}",
                    "DELETE FROM [CloudTeams] WHERE [ExternalName] LIKE {0}",
                    "DELETE FROM [ProfileContactAddresses] WHERE [ProfileID] IN (SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] LIKE {0})",
                    "DELETE FROM [MediaTypesManifests] WHERE [ProfileID] IN (SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] LIKE {0})",
                    "DELETE FROM [ProfileRoles] WHERE [ProfileID] IN (SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] LIKE {0}) OR [RoleID] IN (SELECT [ID] FROM [Roles] WHERE [Name] LIKE {0})",
                    "DELETE FROM [RolePermissions] WHERE [RoleID] IN (SELECT [ID] FROM [Roles] WHERE [Name] LIKE {0})",
                    "DELETE FROM [Roles] WHERE [Name] LIKE {0}",
                    "DELETE FROM [MMPROFILES] WHERE [PROFNAME] LIKE {0}" })
                    dc.ExecuteCommand(strDelete, strLike);
            }
        }

        private static T Scalar<T>(string strQuery, params object[] args)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                return dc.ExecuteQuery<T>(strQuery, args).FirstOrDefault();
        }

        private static void Execute(string strCommand, params object[] args)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                dc.ExecuteCommand(strCommand, args);
        }

        /// <summary>A role of the test's own (a custom role with one permission).</summary>
        private int WriteRole(string strName)
        {
            Execute("INSERT INTO [Roles] ([Name], [Enabled], [Type], [Options], [Description]) VALUES ({0}, 1, 0, 0, 'test role')", strName);
            int nRoleId = Scalar<int>("SELECT [ID] FROM [Roles] WHERE [Name] = {0}", strName);
            Execute("INSERT INTO [RolePermissions] ([RoleID], [Scope], [Permission], [Options]) VALUES ({0}, 64, 81, 0)", nRoleId);
            return nRoleId;
        }

        /// <summary>
        /// A user added as the Users page adds one: the details (Next), then Save; answers the
        /// page that follows.
        /// </summary>
        private string AddUser(string strName, string strFullName, string strRole)
        {
            const string PAGE = "Users.aspx?action=add";
            string strPage = m_session.Get(PAGE);
            var values = new Dictionary<string, string>
            {
                { "textName", strName }, { "textFullName", strFullName }, { "textDescription", "added by the test" },
                { "textPassword", "Secret#2024x" }, { "textPasswordConfirm", "Secret#2024x" }
            };
            if (strRole != null)
                values["m_pcAclRoles$" + RoleCheckBox(strPage, strRole)] = "on";
            strPage = m_session.PostBack(PAGE, strPage, "m_pageActions", "BUTTON_NEXT", values);
            if (m_session.LastPath.Contains("action=add") && PortalSession.Header(strPage).Contains("Please check"))
                return strPage;
            return m_session.PostBack(PAGE, strPage, "m_pageActions", "BUTTON_SAVE_NAME_USERS");
        }

        private static string RoleCheckBox(string strPage, string strRole)
        {
            Match m = Regex.Match(strPage, "<label for=\"ctl00_ContentPlaceHolder_Content_m_pcAclRoles_(chk\\d+)\">" + Regex.Escape(strRole) + "</label>");
            Assert.True(m.Success, "the role " + strRole + " is offered");
            return m.Groups[1].Value;
        }

        [Fact]
        public void UsersPageAddsUsersWithTheirContactsEditsAndDeletesThemAndRefusesATakenOrEmptyName()
        {
            string strRole = "ops" + m_strN;
            int nRoleId = WriteRole(strRole);
            string strFirst = "first" + m_strN, strSecond = "second" + m_strN;

            AddUser(strFirst, "First User", strRole);
            Assert.Contains("action=edit&id=", m_session.LastPath);
            int nFirst = Scalar<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", strFirst);
            Assert.Equal(nRoleId, Scalar<int>("SELECT [RoleID] FROM [ProfileRoles] WHERE [ProfileID] = {0}", nFirst));
            AddUser(strSecond, "Second User", strRole);
            int nSecond = Scalar<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", strSecond);
            Assert.NotEqual(0, nSecond);

            // a contact address (its device): the contacts tab's new row, added by its proxy
            string strEdit = "Users.aspx?action=edit&id=" + nFirst;
            string strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "Tab_UserDetails", "1");
            string strRow = Regex.Match(strPage, "name=\"(ctl00\\$[^\"]*\\$)m_ddAddMediaType\"").Groups[1].Value;
            Assert.NotEqual("", strRow);
            m_session.PostBack(strEdit, strPage, "m_btAddAddressProxy", "", new Dictionary<string, string>
            {
                { strRow + "m_ddAddMediaType", "Email" }, { strRow + "m_txtContactAddressNameNew", "Work mail" }, { strRow + "m_txtContactAddressNew", "first@example.com" }
            });
            Assert.Equal("first@example.com", Scalar<string>("SELECT [Address] FROM [ProfileContactAddresses] WHERE [ProfileID] = {0} AND [MediaType] = 'Email' AND [Site] = 'Work mail'", nFirst));

            // edited: full name and department
            strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "m_pageActions", "BUTTON_SAVE_NAME_USERS", new Dictionary<string, string>
            {
                { "textFullName", "First A. User" }, { "textDepartment", "Operations" }
            });
            Assert.Contains("The data has been saved.", PortalSession.Header(strPage));
            Assert.Equal("First A. User", Scalar<string>("SELECT [ADRNAME] FROM [MMPROFILES] WHERE [ID] = {0}", nFirst));

            // a second role given to the second user
            string strEditSecond = "Users.aspx?action=edit&id=" + nSecond;
            strPage = m_session.Get(strEditSecond);
            strPage = m_session.PostBack(strEditSecond, strPage, "m_pageActions", "BUTTON_SAVE_NAME_USERS", new Dictionary<string, string>
            {
                { "m_pcAclRoles$" + RoleCheckBox(strPage, "Administrators"), "on" }
            });
            Assert.Contains("The data has been saved.", PortalSession.Header(strPage));
            Assert.Equal(2, Scalar<int>("SELECT COUNT(*) FROM [ProfileRoles] WHERE [ProfileID] = {0}", nSecond));

            // refused: a taken name, an empty name
            Assert.Contains("This name already exists.", PortalSession.Header(AddUser(strFirst, "Someone Else", strRole)));
            Assert.Contains("Please check the field Name.", PortalSession.Header(AddUser("", "No Name", strRole)));

            // deleted from its page
            m_session.PostBack(strEditSecond, m_session.Get(strEditSecond), "m_pageActions", "BUTTON_DELETE_USER");
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM [MMPROFILES] WHERE [ID] = {0}", nSecond));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [MMPROFILES] WHERE [ID] = {0}", nFirst));
        }
    }
}
