using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BackEnd.Tests.Portal;
using Evtaria.Common.Security;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Schedules;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.PortalPages
{
    /// <summary>
    /// The portal's user, role, team, tenant, on-call, schedule, cloud team and directory pages,
    /// used by a signed-in administrator on the site as the README hosts it (PortalSite): each
    /// change is read back from MMEA, and an invalid input the page checks is refused with its
    /// own message. Names carry a number of the test's own; its rows are removed afterwards.
    /// </summary>
    public class AccountPagesTests : IClassFixture<PortalSite>, IDisposable
    {
        private readonly PortalSite m_site;

        private readonly PortalSession m_session;

        private readonly string m_strN = new Random().Next(10000000, 99999999).ToString();

        public AccountPagesTests(PortalSite site)
        {
            m_site = site;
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
                        dc.ExecuteCommand("DELETE FROM [OnCallPlanHolidays] WHERE [OnCallPlanID] = {0}", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [TeamOnCallPlans] WHERE [OnCallPlanID] = {0}", nPlanId);
                        dc.ExecuteCommand("DELETE FROM [OnCallPlans] WHERE [ID] = {0}", nPlanId);
                    }
                    dc.ExecuteCommand("DELETE FROM [MMESCALATIONS] WHERE [TeamID] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [MMESCSCHEDULES] WHERE [ESCGROUPID] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [ScheduleTeams] WHERE [TeamId] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [TenantEntities] WHERE [EntityType] = 2 AND [EntityID] = {0}", nTeamId);
                    dc.ExecuteCommand("DELETE FROM [MMESCGROUPS] WHERE [ID] = {0}", nTeamId);
                }
                foreach (string strDelete in new[] {
                    "DELETE FROM [TenantEntities] WHERE [TenantID] IN (SELECT [ID] FROM [Tenants] WHERE [Name] LIKE {0})",
                    "DELETE FROM [Tenants] WHERE [Name] LIKE {0}",
                    "DELETE FROM [Subscriptions] WHERE [SubscriptionTagID] IN (SELECT [ID] FROM [SubscriptionTags] WHERE [Name] LIKE {0})",
                    "DELETE FROM [SubscriptionTags] WHERE [Name] LIKE {0}",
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

        /// <summary>
        /// A role of the test's own, made on the role details page (the site keeps its roles in a
        /// cache, so a role written to MMEA behind it would not be offered).
        /// </summary>
        private int WriteRole(string strName, string strPermissions = "{\"PermissionID\":81,\"ScopeType\":64}")
        {
            string strAnswer = m_session.Method("UserRolesDetails.aspx", "UpdateRoleDetails", "{\"roleDetails\":{\"ID\":0,\"Name\":\"" + strName +
                "\",\"Description\":\"test role\",\"Enabled\":true,\"Type\":0,\"Permissions\":[" + strPermissions + "]}}");
            Assert.Contains("\"Status\":\"OK\"", strAnswer);
            return Scalar<int>("SELECT [ID] FROM [Roles] WHERE [Name] = {0}", strName);
        }

        /// <summary>
        /// A user added as the Users page adds one: the details (Next), then Save; answers the
        /// page that follows. The administrator adds it, or the session given.
        /// </summary>
        private string AddUser(string strName, string strFullName, string strRole, PortalSession session = null)
        {
            const string PAGE = "Users.aspx?action=add";
            session = session ?? m_session;
            // from the users' list, as a user opens the new user's page (the list forgets the
            // tab the last user's page was left on)
            session.Get("Users.aspx");
            string strPage = session.Get(PAGE);
            var values = new Dictionary<string, string>
            {
                { "textName", strName }, { "textFullName", strFullName }, { "textDescription", "added by the test" },
                { "textPassword", "Secret#2024x" }, { "textPasswordConfirm", "Secret#2024x" }
            };
            if (strRole != null)
                values["m_pcAclRoles$" + RoleCheckBox(strPage, strRole)] = "on";
            strPage = session.PostBack(PAGE, strPage, "m_pageActions", "BUTTON_NEXT", values);
            if (session.LastPath.Contains("action=add") && PortalSession.Header(strPage).Contains("Please check"))
                return strPage;
            return session.PostBack(PAGE, strPage, "m_pageActions", "BUTTON_SAVE_NAME_USERS");
        }

        private static string RoleCheckBox(string strPage, string strRole)
        {
            Match m = Regex.Match(strPage, "<label for=\"ctl00_ContentPlaceHolder_Content_m_pcAclRoles_(chk\\d+)\">" + Regex.Escape(strRole) + "</label>");
            Assert.True(m.Success, "the role " + strRole + " is offered: " + string.Join(", ", Regex.Matches(strPage, "m_pcAclRoles_chk\\d+\">([^<]*)<").Cast<Match>().Select(x => x.Groups[1].Value)));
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

            // a contact address (its device) each: the contacts tab's new row, added by its proxy
            foreach (var device in new[] { Tuple.Create(nFirst, "Email", "first@example.com"), Tuple.Create(nSecond, "Sms", "+4915112345678") })
            {
                string strContacts = "Users.aspx?action=edit&id=" + device.Item1;
                string strTab = m_session.PostBack(strContacts, m_session.Get(strContacts), "Tab_UserDetails", "1");
                string strRow = Regex.Match(strTab, "name=\"(ctl00\\$[^\"]*\\$)m_ddAddMediaType\"").Groups[1].Value;
                Assert.NotEqual("", strRow);
                m_session.PostBack(strContacts, strTab, "m_btAddAddressProxy", "", new Dictionary<string, string>
                {
                    { strRow + "m_ddAddMediaType", device.Item2 }, { strRow + "m_txtContactAddressNameNew", "Work" }, { strRow + "m_txtContactAddressNew", device.Item3 }
                });
                Assert.Equal(device.Item3, Scalar<string>("SELECT [Address] FROM [ProfileContactAddresses] WHERE [ProfileID] = {0} AND [MediaType] = {1} AND [Site] = 'Work'", device.Item1, device.Item2));
            }

            // edited: full name and department (opened from the list, which forgets the tab left)
            string strEdit = "Users.aspx?action=edit&id=" + nFirst;
            m_session.Get("Users.aspx");
            string strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "m_pageActions", "BUTTON_SAVE_NAME_USERS", new Dictionary<string, string>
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

        [Fact]
        public void UsersPageOpensAUserWithoutAMediaChainOrNotificationProfile()
        {
            WriteRole("ops" + m_strN);
            AddUser("plain" + m_strN, "Plain User", "ops" + m_strN);
            int nId = Scalar<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", "plain" + m_strN);
            // a user as one stored without the page stands: no chain, no default notification profile
            Execute("DELETE FROM [NotificationProfiles] WHERE [ProfileID] = {0}", nId);
            Execute("UPDATE [MMPROFILES] SET [MEDIACHAIN] = NULL WHERE [ID] = {0}", nId);
            m_session.Get("Users.aspx");
            Assert.Matches("value=\"Plain User\"[^>]*name=\"[^\"]*textFullName\"", m_session.Get("Users.aspx?action=edit&id=" + nId));
        }

        [Fact]
        public void UsersPageLetsAnAdministratorSetAPasswordAndOneWhoAddsUsersEditTheUserAddedAlone()
        {
            // the administrator sets another user's password without knowing the current one
            int nUser = MakeUser("pwd" + m_strN, "Password User " + m_strN);
            string strEdit = "Users.aspx?action=edit&id=" + nUser;
            m_session.Get("Users.aspx");
            string strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "m_pageActions", "BUTTON_SAVE_NAME_USERS", new Dictionary<string, string>
            {
                { "textPassword", "Other#2024y" }, { "textPasswordConfirm", "Other#2024y" }
            });
            Assert.Contains("The data has been saved.", PortalSession.Header(strPage));
            Assert.Equal(CryptHelper.ComputeHash(nUser, "Other#2024y"), Scalar<string>("SELECT [PROFPWD] FROM [MMPROFILES] WHERE [ID] = {0}", nUser));

            // a user who may add users and edit only their own profile edits the user just added,
            // and no other user by the "added" marker
            WriteRole("clerks" + m_strN, "{\"PermissionID\":50,\"ScopeType\":64},{\"PermissionID\":52,\"ScopeType\":2}");
            AddUser("clerk" + m_strN, "Clerk " + m_strN, "clerks" + m_strN);
            using (var clerk = new PortalSession(m_site, "clerk" + m_strN, "Secret#2024x"))
            {
                string strAdded = AddUser("added" + m_strN, "Added User", null, clerk);
                Assert.Contains("subaction=added", clerk.LastPath);
                Assert.Contains("Added User", strAdded);
                Assert.DoesNotContain("Password User", clerk.Get(strEdit + "&subaction=added"));
                Assert.Contains("noperm=1", clerk.LastPath);
            }
        }

        [Fact]
        public void UsersPageSubscribesTheUserToAllFeedsAndUnsubscribesAgain()
        {
            int nUser = MakeUser("feeduser" + m_strN, "Feed User " + m_strN);
            Execute("INSERT INTO [SubscriptionTags] ([Name], [Description], [IsADSynchronized], [IsPublic], [FeedOptions], [LastNotified], [IsEnabled]) VALUES ({0}, 'a feed', 0, 1, 0, UTC_TIMESTAMP(3), 1)", "feed" + m_strN);
            int nFeed = Scalar<int>("SELECT [ID] FROM [SubscriptionTags] WHERE [Name] = {0}", "feed" + m_strN);
            Func<int> subscribed = () => Scalar<int>("SELECT COUNT(*) FROM [Subscriptions] WHERE [SubscriptionTagID] = {0} AND [MMPROFILEID] = {1}", nFeed, nUser);

            // the feeds tab offers subscribing all feeds while no tag or search filters them
            string strEdit = "Users.aspx?action=edit&id=" + nUser;
            string strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "Tab_UserDetails", "4");
            m_session.PostBack(strEdit, strPage, "m_pageActions", "BUTTON_SUBSCRIBE_ALL_FEEDS");
            Assert.Equal(1, subscribed());
            m_session.PostBack(strEdit, m_session.PostBack(strEdit, m_session.Get(strEdit), "Tab_UserDetails", "4"), "m_pageActions", "BUTTON_UNSUBSCRIBE_ALL_FEEDS");
            Assert.Equal(0, subscribed());
        }

        [Fact]
        public void RolePagesMakeARoleWithItsPermissionsAndAMemberAndRefuseAnEmptyOrTakenName()
        {
            const string PAGE = "UserRolesDetails.aspx";
            string strRole = "dispatchers" + m_strN;
            Func<string, string, string> update = (strName, strPermissions) => m_session.Method(PAGE, "UpdateRoleDetails",
                "{\"roleDetails\":{\"ID\":0,\"Name\":\"" + strName + "\",\"Description\":\"on-call dispatchers\",\"Enabled\":true,\"Type\":0,\"Permissions\":[" + strPermissions + "]}}");

            Assert.Contains("Role name cannot be empty.", update("", ""));
            string strAnswer = update(strRole, "{\"PermissionID\":81,\"ScopeType\":64},{\"PermissionID\":120,\"ScopeType\":64},{\"PermissionID\":121,\"ScopeType\":8}");
            Assert.Contains("New user role " + strRole + " has been successfully added.", strAnswer);
            int nRoleId = Scalar<int>("SELECT [ID] FROM [Roles] WHERE [Name] = {0}", strRole);
            Assert.Equal(8, Scalar<int>("SELECT [Scope] FROM [RolePermissions] WHERE [RoleID] = {0} AND [Permission] = 121", nRoleId));
            Assert.Contains("duplication role name: " + strRole, update(strRole, ""));

            int nProfileId = Scalar<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", m_site.UserName);
            Assert.Contains("\"Name\":\"" + m_site.UserName + "\"", m_session.Method(PAGE, "AddRoleMember", "{\"nRoleId\":" + nRoleId + ",\"nProfileId\":" + nProfileId + "}"));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [ProfileRoles] WHERE [RoleID] = {0} AND [ProfileID] = {1}", nRoleId, nProfileId));

            JObject details = (JObject)JObject.Parse(m_session.Method(PAGE, "GetRoleDetails", "{\"nRoleId\":" + nRoleId + "}"))["d"]["Result"];
            Assert.Equal(strRole, (string)details["Name"]);
            Assert.Contains(details["Members"], m => (string)m["Name"] == m_site.UserName);
            Assert.Equal(new[] { "120:64", "121:8", "81:64" }, details["Permissions"].Select(p => p["PermissionID"] + ":" + p["ScopeType"]).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Contains("\"Name\":\"" + strRole + "\"", m_session.Method("UserRoles.aspx", "Refresh", "{}"));
        }

        /// <summary>
        /// A team added on the team page (its general tab's Save), and the users added as its
        /// members on the members tab, each by the full name typed into the new row.
        /// </summary>
        private int MakeTeam(string strTeam, params string[] astrFullNames)
        {
            string strPage = m_session.Get("ServiceTeams.aspx?action=add");
            strPage = m_session.PostBack("ServiceTeams.aspx?action=add", strPage, "__Page", "Save", new Dictionary<string, string> { { "textName", strTeam }, { "textDescription", "on-call team" } });
            int nTeamId = Scalar<int>("SELECT [ID] FROM [MMESCGROUPS] WHERE [ESCGROUP] = {0}", strTeam);
            Assert.True(nTeamId != 0, "the team is saved: " + m_session.LastPath + " " + PortalSession.Header(strPage));

            string strEdit = "ServiceTeams.aspx?action=edit&teamid=" + nTeamId;
            strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "TabSelectorMember", "");
            foreach (string strFullName in astrFullNames)
            {
                string strBox = Regex.Match(strPage, "name=\"(ctl00\\$[^\"]*AddNameTextbox)\"").Groups[1].Value;
                strPage = m_session.PostBack(strEdit, strPage, strBox, "", new Dictionary<string, string> { { strBox, strFullName } });
                Assert.DoesNotContain("was not found", PortalSession.Header(strPage));
            }
            return nTeamId;
        }

        private int MakeUser(string strName, string strFullName)
        {
            AddUser(strName, strFullName, "Administrators");
            int nId = Scalar<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", strName);
            Assert.NotEqual(0, nId);
            return nId;
        }

        [Fact]
        public void TeamPageMakesATeamWithBothUsersAndRefusesAMemberTwice()
        {
            int nFirst = MakeUser("teamfirst" + m_strN, "Team First " + m_strN);
            int nSecond = MakeUser("teamsecond" + m_strN, "Team Second " + m_strN);
            string strTeam = "Night shift " + m_strN;
            int nTeamId = MakeTeam(strTeam, "Team First " + m_strN, "Team Second " + m_strN);
            Assert.Equal(new[] { nFirst, nSecond }, Scalar2(nTeamId));

            string strEdit = "ServiceTeams.aspx?action=edit&teamid=" + nTeamId;
            string strPage = m_session.PostBack(strEdit, m_session.Get(strEdit), "TabSelectorMember", "");
            string strBox = Regex.Match(strPage, "name=\"(ctl00\\$[^\"]*AddNameTextbox)\"").Groups[1].Value;
            strPage = m_session.PostBack(strEdit, strPage, strBox, "", new Dictionary<string, string> { { strBox, "Team Second " + m_strN } });
            Assert.Contains("The user Team Second " + m_strN + " is already a member of the team " + strTeam + ".", PortalSession.Header(strPage));
            Assert.Equal(new[] { nFirst, nSecond }, Scalar2(nTeamId));
        }

        /// <summary>The team's members besides its creator (the administrator, its manager).</summary>
        private int[] Scalar2(int nTeamId)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                return dc.ExecuteQuery<int>("SELECT e.[ProfileID] FROM [MMESCALATIONS] e JOIN [MMPROFILES] p ON p.[ID] = e.[ProfileID] WHERE e.[TeamID] = {0} AND p.[PROFNAME] <> {1} ORDER BY e.[ProfileID]", nTeamId, m_site.UserName).ToArray();
        }

        [Fact]
        public void TenantPagesMakeATenantWithItsEntitiesAndRefuseAnEmptyOrTakenName()
        {
            const string PAGE = "TenantDetails.aspx";
            string strTenant = "North " + m_strN;
            Func<string, string> insert = strName => m_session.Method(PAGE, "UpdateTenant", "{\"tenant\":{\"ID\":0,\"Name\":\"" + strName + "\",\"Description\":\"northern sites\"}}");

            Assert.Contains("Please enter a name.", insert("  "));
            Assert.Contains("The tenant " + strTenant + " has been created.", insert(strTenant));
            int nTenantId = Scalar<int>("SELECT [ID] FROM [Tenants] WHERE [Name] = {0}", strTenant);
            Assert.Contains("A tenant named " + strTenant + " already exists.", insert(strTenant));

            int nUser = MakeUser("tenantuser" + m_strN, "Tenant User " + m_strN);
            int nTeam = MakeTeam("Tenant team " + m_strN);
            foreach (var entity in new[] { new[] { nUser, 1 }, new[] { nTeam, 2 } })
                Assert.Contains("\"Status\":\"OK\"", m_session.Method(PAGE, "AssignEntity", "{\"tenantId\":" + nTenantId + ",\"entityId\":" + entity[0] + ",\"entityType\":" + entity[1] + "}"));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [TenantEntities] WHERE [TenantID] = {0} AND [EntityType] = 1 AND [EntityID] = {1}", nTenantId, nUser));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [TenantEntities] WHERE [TenantID] = {0} AND [EntityType] = 2 AND [EntityID] = {1}", nTenantId, nTeam));

            Assert.Contains("\"Name\":\"" + strTenant + "\"", m_session.Method(PAGE, "GetTenant", "{\"nTenantId\":" + nTenantId + "}"));
            Assert.Contains("\"Name\":\"" + strTenant + "\"", m_session.Method("Tenants.aspx", "LoadTenants", "{}"));
            // the pages themselves need multi-tenancy, which the licence (none here) switches on
            m_session.Get("Tenants.aspx");
            Assert.Contains("Start.aspx", m_session.LastPath);
        }

        [Fact]
        public void OnCallPagesPlanARotationAndShiftsForTheComingWeekAndRefuseAnOverlappingShift()
        {
            const string HANDLER = "OnCallHandler.aspx";
            int nFirst = MakeUser("callfirst" + m_strN, "Call First " + m_strN);
            int nSecond = MakeUser("callsecond" + m_strN, "Call Second " + m_strN);
            string strTeam = "On call " + m_strN;
            int nTeamId = MakeTeam(strTeam, "Call First " + m_strN, "Call Second " + m_strN);
            int nPlanId = Scalar<int>("SELECT [OnCallPlanID] FROM [TeamOnCallPlans] WHERE [TeamID] = {0}", nTeamId);
            Assert.NotEqual(0, nPlanId);

            // the coming week: from next Monday 09:00 (UTC) for seven days
            DateTime dtMonday = DateTime.UtcNow.Date.AddDays(7 - ((int)DateTime.UtcNow.DayOfWeek + 6) % 7).AddHours(9);
            Func<int, DateTime, DateTime, int, string> shift = (nProfile, dtFrom, dtTo, nHierarchy) => m_session.Method(HANDLER, "CreateShift",
                "{\"newShift\":{\"OnCallPlanID\":" + nPlanId + ",\"ProfileID\":" + nProfile + ",\"DateStart\":" + PortalSession.JsonDate(dtFrom) + ",\"DateEnd\":" + PortalSession.JsonDate(dtTo) +
                ",\"Hierarchy\":" + nHierarchy + "},\"bAutosnap\":false,\"bSnapBackupToPrimary\":false,\"bOverlap\":false}");
            Func<JObject> shifts = () => (JObject)JObject.Parse(m_session.Method(HANDLER, "GetShifts", "{\"nPlanID\":" + nPlanId + ",\"nTeamID\":" + nTeamId +
                ",\"dateStart\":" + PortalSession.JsonDate(dtMonday.Date) + ",\"dateEnd\":" + PortalSession.JsonDate(dtMonday.Date.AddDays(8)) + "}"))["d"]["Result"];

            // a shift without a user is a rotation; its users are set on it
            Assert.Contains("\"Status\":\"OK\"", shift(-1, dtMonday, dtMonday.AddDays(7), 0));
            int nRotationId = (int)shifts()["Rotations"].Single()["ID"];
            JObject rotation = (JObject)JObject.Parse(m_session.Method(HANDLER, "GetRotationInfo", "{\"nRotationID\":" + nRotationId + "}"))["d"]["Result"];
            rotation["Interval"] = 1;
            rotation["RotationUsers"] = JArray.Parse("[{\"ProfileID\":" + nFirst + ",\"Hierarchy\":0},{\"ProfileID\":" + nSecond + ",\"Hierarchy\":1}]");
            rotation.Remove("DateStartJavaScript");
            rotation.Remove("DateEndJavaScript");
            Assert.Contains("\"Result\":true", m_session.Method(HANDLER, "SetRotationInfo", new JObject { { "rotationInfo", rotation } }.ToString()));
            // refused under another plan of the user's
            rotation["PlanID"] = Scalar<int>("SELECT [OnCallPlanID] FROM [TeamOnCallPlans] WHERE [TeamID] = {0}", MakeTeam("On call other " + m_strN));
            Assert.Contains("\"Status\":\"ERROR\"", m_session.Method(HANDLER, "SetRotationInfo", new JObject { { "rotationInfo", rotation } }.ToString()));

            // a backup shift on Tuesday, back in the user's colour of the plan (from the palette
            // that register-portal.sql writes); one overlapping it is refused
            string strAnswer = shift(nSecond, dtMonday.AddDays(1), dtMonday.AddDays(2), 1);
            Assert.Contains("\"Status\":\"OK\"", strAnswer);
            Assert.Equal(Scalar<string>("SELECT c.[ColorCode] FROM [Colors] c JOIN [OnCallPlanUsers] u ON u.[UserColorID] = c.[ID] WHERE u.[OnCallPlanID] = {0} AND u.[ProfileID] = {1}", nPlanId, nSecond), (string)JObject.Parse(strAnswer)["d"]["Result"]["ShiftColor"]);
            Assert.Contains("The on-call plan has been changed meanwhile. Please reload the page.", shift(nFirst, dtMonday.AddDays(1).AddHours(9), dtMonday.AddDays(2).AddHours(9), 1));

            JObject plan = shifts();
            Assert.Equal(new[] { "Call First " + m_strN, "Call Second " + m_strN }, plan["Rotations"].Single()["RotationUsers"].Select(u => (string)u["ProfileName"]));
            Assert.Equal(nSecond, (int)plan["Shifts"].Single()["ProfileID"]);
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [OnCallRotations] WHERE [OnCallPlanID] = {0} AND [Interval] = 1", nPlanId));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [OnCallPlanShifts] s JOIN [OnCallPlanUsers] u ON u.[ID] = s.[OnCallPlanUserID] WHERE u.[OnCallPlanID] = {0} AND u.[ProfileID] = {1}", nPlanId, nSecond));

            // read back on the plan's page
            string strPage = m_session.Get("OnCallPlanning.aspx?teamId=" + nTeamId);
            Assert.Contains(strTeam, strPage);
            Assert.Contains("Call Second " + m_strN, strPage);
        }

        [Fact]
        public void OnCallCalendarSavesNoHolidayLeftUnsavedInAnotherPlansCalendar()
        {
            const string HANDLER = "OnCallHandler.aspx";
            int nFirstPlan = Scalar<int>("SELECT [OnCallPlanID] FROM [TeamOnCallPlans] WHERE [TeamID] = {0}", MakeTeam("Holidays first " + m_strN));
            int nSecondPlan = Scalar<int>("SELECT [OnCallPlanID] FROM [TeamOnCallPlans] WHERE [TeamID] = {0}", MakeTeam("Holidays second " + m_strN));
            int nYear = DateTime.UtcNow.Year + 1;

            // a holiday picked in the first plan's calendar, which is then left without saving
            m_session.Method(HANDLER, "CalendarGetSelectedDates", "{\"iPlanID\":" + nFirstPlan + ",\"iYear\":" + nYear + "}");
            Assert.Contains("\"Status\":\"OK\"", m_session.Method(HANDLER, "CalendarCacheSelectedDates", "{\"iYear\":" + nYear +
                ",\"selectedDates\":{\"ListHolidays\":[" + PortalSession.JsonDate(new DateTime(nYear, 12, 24, 0, 0, 0, DateTimeKind.Utc)) + "],\"ListExceptions\":[]}}"));

            // the second plan's calendar saved on the next year's page
            Assert.Contains("\"Status\":\"OK\"", m_session.Method(HANDLER, "CalendarSave", "{\"iPlanID\":" + nSecondPlan + ",\"iYear\":" + (nYear + 1) +
                ",\"selectedDates\":{\"ListHolidays\":[],\"ListExceptions\":[]},\"visibleDate\":" + PortalSession.JsonDate(new DateTime(nYear + 1, 1, 1, 0, 0, 0, DateTimeKind.Utc)) + "}"));
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM [OnCallPlanHolidays] WHERE [OnCallPlanID] IN ({0}, {1})", nFirstPlan, nSecondPlan));
        }

        [Fact]
        public void SchedulesPageListsAScheduleAndDeletesIt()
        {
            string strSchedule = "Week schedule " + m_strN;
            int nTeamId = MakeTeam("Schedule team " + m_strN);
            // no page of the portal's makes a schedule or its shifts (its details page is not in
            // the tree): the page's own manager does; the team's shift covers the coming week
            int nScheduleId = ScheduleManager.CreateNewSchedule(new ScheduleData { Name = strSchedule, Description = "the coming week" });
            Assert.Equal(strSchedule, Scalar<string>("SELECT [ESCSGROUP] FROM [MMESCSGROUPS] WHERE [ID] = {0}", nScheduleId));
            DateTime dtMonday = DateTime.UtcNow.Date.AddDays(7 - ((int)DateTime.UtcNow.DayOfWeek + 6) % 7);
            ScheduleManager.CreateNewScheduleShift(nScheduleId, nTeamId, dtMonday, dtMonday.AddDays(7), false, false);
            Assert.Equal(dtMonday.AddDays(7), Scalar<DateTime>("SELECT [RELATIONEND] FROM [MMESCSCHEDULES] WHERE [ESCSGROUPID] = {0} AND [ESCGROUPID] = {1} AND [RELATIONBEGIN] = {2}", nScheduleId, nTeamId, dtMonday));

            Assert.Contains("\"Name\":\"" + strSchedule + "\"", m_session.Method("Schedules.aspx", "Refresh", "{}"));
            string strAnswer = m_session.Method("Schedules.aspx", "Delete", "{\"scheduleIds\":[" + nScheduleId + "]}");
            Assert.Contains("\"Status\":\"OK\"", strAnswer);
            Assert.DoesNotContain(strSchedule, strAnswer);
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM [MMESCSGROUPS] WHERE [ID] = {0}", nScheduleId));
        }

        [Fact]
        public void CloudTeamPagesAskForTheCloudSignInAndListAndDeleteALinkedTeam()
        {
            Assert.Contains("\"LoginRequired\":true", m_session.Method("Signl4TeamsLink.aspx", "GetCloudTeamsLinkData", "{}"));

            // a linked team as linking leaves it (linking itself needs the server's signed
            // configuration key, which a licensed server writes); this machine as a server
            Execute("INSERT INTO [Instances] ([HostName], [Status], [LastAliveTimestamp], [StatusInt]) SELECT {0}, 'Running', UTC_TIMESTAMP(3), 0 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM [Instances] WHERE [HostName] = {0})", Environment.MachineName);
            string strTeam = "Cloud team " + m_strN;
            Execute("INSERT INTO [CloudTeams] ([ExternalID], [Name], [ExternalName], [Enabled], [Deleted], [LastUpdate], [Options]) VALUES ({0}, {1}, {1}, 1, 0, UTC_TIMESTAMP(3), 0)", "ext-" + m_strN, strTeam);
            int nCloudTeamId = Scalar<int>("SELECT [ID] FROM [CloudTeams] WHERE [ExternalName] = {0}", strTeam);

            Assert.Contains(strTeam, m_session.Method("Signl4Teams.aspx", "LoadCloudTeams", "{}"));
            Assert.Contains("\"Status\":\"OK\"", m_session.Method("Signl4Teams.aspx", "Delete", "{\"cloudTeamIds\":[" + nCloudTeamId + "]}"));
            Assert.Equal(1, Scalar<int>("SELECT [Deleted] FROM [CloudTeams] WHERE [ID] = {0}", nCloudTeamId));
            Assert.DoesNotContain(strTeam, m_session.Method("Signl4Teams.aspx", "LoadCloudTeams", "{}"));
        }

        [Fact]
        public void DirectoryPageNeedsItsLicensedComponent()
        {
            string strPage = m_session.Get("ConfigAD.aspx");
            Assert.Contains("Error.aspx", m_session.LastPath);
            Assert.Contains("This component is not licensed.", strPage);
        }
    }
}
