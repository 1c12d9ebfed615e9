-- The portal's setup data, as setup registers it: the permissions, the administrator role, the
-- menu and the colour palette. Run after create.sh:
--   mariadb -ummea -pmmea -h127.0.0.1 dbo < 011_EvtariaDatabase/sql/register-portal.sql
-- A first administrator is then a profile in ProfileRoles with the administrator role (README).

-- Every permission of PermissionTypes. An administrator holds each at
-- RoleDataManager.GetHighestScope(AllowedScopes): System (64), the scope the code gives a global
-- administrator, but Yes (128) and Self (2) for the post-shift report, whose page asks for them.
INSERT INTO [Permissions] ([ID], [AllowedScopes])
SELECT p.[ID], p.[AllowedScopes] FROM (
          SELECT 1 AS [ID], 64 AS [AllowedScopes] UNION ALL SELECT 2, 64 UNION ALL SELECT 3, 64
UNION ALL SELECT 10, 64 UNION ALL SELECT 11, 64 UNION ALL SELECT 12, 64 UNION ALL SELECT 13, 64
UNION ALL SELECT 14, 64 UNION ALL SELECT 15, 64 UNION ALL SELECT 16, 64 UNION ALL SELECT 17, 64
UNION ALL SELECT 18, 64 UNION ALL SELECT 19, 64 UNION ALL SELECT 20, 64 UNION ALL SELECT 21, 64
UNION ALL SELECT 22, 64 UNION ALL SELECT 23, 64 UNION ALL SELECT 24, 64
UNION ALL SELECT 30, 64 UNION ALL SELECT 31, 64 UNION ALL SELECT 32, 64
UNION ALL SELECT 40, 64 UNION ALL SELECT 41, 64 UNION ALL SELECT 42, 64 UNION ALL SELECT 43, 64
UNION ALL SELECT 44, 64 UNION ALL SELECT 45, 64 UNION ALL SELECT 46, 64
UNION ALL SELECT 50, 64 UNION ALL SELECT 52, 64
UNION ALL SELECT 60, 64 UNION ALL SELECT 61, 64 UNION ALL SELECT 62, 64
UNION ALL SELECT 70, 64 UNION ALL SELECT 71, 64 UNION ALL SELECT 72, 64 UNION ALL SELECT 73, 64
UNION ALL SELECT 80, 64 UNION ALL SELECT 81, 64 UNION ALL SELECT 82, 64 UNION ALL SELECT 83, 64
UNION ALL SELECT 90, 64 UNION ALL SELECT 91, 64 UNION ALL SELECT 92, 64 UNION ALL SELECT 93, 64
UNION ALL SELECT 94, 64
UNION ALL SELECT 100, 64 UNION ALL SELECT 101, 64
UNION ALL SELECT 110, 64 UNION ALL SELECT 120, 64 UNION ALL SELECT 121, 64 UNION ALL SELECT 122, 64
UNION ALL SELECT 123, 64
UNION ALL SELECT 130, 64 UNION ALL SELECT 131, 64 UNION ALL SELECT 132, 64
UNION ALL SELECT 140, 64 UNION ALL SELECT 141, 64 UNION ALL SELECT 142, 64 UNION ALL SELECT 143, 64
UNION ALL SELECT 144, 64
UNION ALL SELECT 150, 64 UNION ALL SELECT 151, 64 UNION ALL SELECT 152, 64 UNION ALL SELECT 153, 64
UNION ALL SELECT 160, 64 UNION ALL SELECT 161, 64 UNION ALL SELECT 162, 64 UNION ALL SELECT 163, 64
UNION ALL SELECT 170, 64 UNION ALL SELECT 171, 64 UNION ALL SELECT 172, 64 UNION ALL SELECT 173, 64
UNION ALL SELECT 180, 64 UNION ALL SELECT 181, 64 UNION ALL SELECT 182, 64 UNION ALL SELECT 183, 64
UNION ALL SELECT 184, 64 UNION ALL SELECT 185, 64 UNION ALL SELECT 186, 64 UNION ALL SELECT 187, 64
UNION ALL SELECT 188, 64
UNION ALL SELECT 200, 64 UNION ALL SELECT 201, 64 UNION ALL SELECT 202, 64
UNION ALL SELECT 220, 64
UNION ALL SELECT 230, 128 UNION ALL SELECT 231, 2
UNION ALL SELECT 250, 64
UNION ALL SELECT 260, 64
UNION ALL SELECT 1000, 64
) p WHERE NOT EXISTS (SELECT 1 FROM [Permissions] x WHERE x.[ID] = p.[ID]);

-- The administrator role (RoleTypes.Administrator), whose permissions are the rows above.
INSERT INTO [Roles] ([Name], [Enabled], [Type], [Options])
SELECT 'Administrators', 1, 1, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM [Roles] WHERE [Type] = 1);

-- The menu entries the menu code names (MenuManager, MenuInfo, MenuUserItemDefinition), their
-- texts as StringTable keys. Entries whose page no folder holds are left out.
INSERT INTO [MenuItemDefinitions] ([Name], [Text])
SELECT d.[Name], d.[Text] FROM (
          SELECT 'Main' AS [Name], NULL AS [Text]
UNION ALL SELECT 'Start.aspx', 'MENU_HOME'
UNION ALL SELECT 'AlertsOnOff', 'DASHBOARD_ALERTS_ON'
UNION ALL SELECT 'Alerts', 'MENU_TICKETS'
UNION ALL SELECT 'AlertCenter.aspx', 'MENU_TICKETS_ALERT_CENTER'
UNION ALL SELECT 'Insights.aspx', 'MENU_INSIGHTS'
UNION ALL SELECT 'PolicyAlerts.aspx', 'MENU_MANAGE_ALERT_POLICIES'
UNION ALL SELECT 'JournalEvents.aspx', 'MENU_JOURNAL_EVENTS'
UNION ALL SELECT 'Messenger.aspx', 'MENU_MESSAGES_MESSENGER'
UNION ALL SELECT 'Messenger.aspx?selectedTab=1', 'MENU_MESSAGES_CREATE'
UNION ALL SELECT 'SubscriptionFeeds.aspx', 'DASHBOARD_SUBSCRIPTION_FEEDS'
UNION ALL SELECT 'ConfigTicketManager.aspx', 'LABEL_TICKET_SETTINGS_COMMON'
UNION ALL SELECT 'Analytics', 'MENU_ANALYTICS'
UNION ALL SELECT 'TicketStatistics.aspx', 'MENU_ALERT_REPORTS'
UNION ALL SELECT 'MessageStatistics.aspx', 'MENU_MESSAGE_REPORTS'
UNION ALL SELECT 'PostShiftReport.aspx', 'MENU_POSTSHIFT_REPORT'
UNION ALL SELECT 'Callouts', 'MENU_CALLOUTS'
UNION ALL SELECT 'Callouts.aspx', 'MENU_CALLOUTS_EDIT'
UNION ALL SELECT 'CalloutsRaise.aspx', 'MENU_CALLOUTS_RAISE'
UNION ALL SELECT 'JournalCallouts.aspx', 'MENU_CALLOUTS_JOURNAL'
UNION ALL SELECT 'Accounts', 'MENU_ACCOUNTS'
UNION ALL SELECT 'Users.aspx', 'MENU_ACCOUNTS_USERS'
UNION ALL SELECT 'ServiceTeams.aspx', 'MENU_ACCOUNTS_SERVICETEAMS'
UNION ALL SELECT 'SubscriptionUsers.aspx', 'MENU_ACCOUNTS_SUBSCRIPTION_USERS'
UNION ALL SELECT 'UserRoles.aspx', 'MENU_USER_ROLES'
UNION ALL SELECT 'Tenants.aspx', 'MENU_TENANTS'
UNION ALL SELECT 'ConfigAD.aspx', 'PAGE_DEFAULT_SHORTCUT_CONFIGAD_NAME'
UNION ALL SELECT 'OnCall', 'MENU_ON_CALL'
UNION ALL SELECT 'OnCallPlans.aspx', 'MENU_ON_CALL_PLANS'
UNION ALL SELECT 'Schedules.aspx', 'MENU_ACCOUNTS_SCHEDULES'
UNION ALL SELECT 'CloudTeams', 'MENU_CLOUD_TEAMS'
UNION ALL SELECT 'Signl4Teams.aspx', 'MENU_JALROLIO_TEAMS'
UNION ALL SELECT 'Signl4Portal', 'MENU_JALROLIO_PORTAL'
UNION ALL SELECT 'Signl4OnlineKB', 'MENU_JALROLIO_KB'
UNION ALL SELECT 'Actions', 'MENU_ACTIONS'
UNION ALL SELECT 'RemoteActions.aspx', 'MENU_REMOTE_ACTIONS'
UNION ALL SELECT 'JournalRemoteActions.aspx', 'MENU_JOURNAL_REMOTE_ACTIONS'
UNION ALL SELECT 'NotificationChannels', 'ENTITY_TYPE_CHANNELS'
UNION ALL SELECT 'Config.aspx?ConfigType=1', 'ENTITY_TYPE_CHANNELS'
UNION ALL SELECT 'ConfigRouting.aspx', 'MENU_SETUP_MOBILE_ROUTING'
UNION ALL SELECT 'EventSources', 'ENTITY_TYPE_EVENT_SOURCES'
UNION ALL SELECT 'Config.aspx?ConfigType=2', 'ENTITY_TYPE_EVENT_SOURCES'
UNION ALL SELECT 'ITAutomation', 'MENU_IT_AUTOMATION'
UNION ALL SELECT 'Config.aspx?ConfigType=4', 'MENU_IT_AUTOMATION'
UNION ALL SELECT 'ConfigScript.aspx', 'ENTITY_TYPE_SCRIPTS'
UNION ALL SELECT 'System', 'MENU_SYSTEM'
UNION ALL SELECT 'ConfigRedundancy.aspx', 'MENU_SETUP_REDUNDANCY'
UNION ALL SELECT 'ConfigExtra.aspx', 'MENU_SETUP_GENERAL'
UNION ALL SELECT 'License.aspx', 'MENU_LICENSE'
UNION ALL SELECT 'Help', 'MENU_HELP'
UNION ALL SELECT 'FirstSteps.aspx', 'MENU_HELP_FIRSTSTEPS'
UNION ALL SELECT 'OnlineKB', 'MENU_HELP_KB'
UNION ALL SELECT 'Techblog', 'MENU_HELP_TECHBLOG'
UNION ALL SELECT 'About', 'MENU_HELP_ABOUT'
UNION ALL SELECT 'Personal', 'MENU_SECTION_HOME_PERSONAL'
UNION ALL SELECT 'MyProfile', 'MENU_ACCOUNTS_MY_ACCOUNT'
UNION ALL SELECT 'MyNotificationFeeds', 'MENU_ACCOUNTS_MY_SUBSCRIPTIONS'
UNION ALL SELECT 'AppsInfo.aspx', 'MENU_GET_THE_APP'
UNION ALL SELECT 'ForgotPassword.aspx', 'MENU_FORGOT_PASSWORD'
UNION ALL SELECT 'Logout', 'MENU_LOGOUT'
) d WHERE NOT EXISTS (SELECT 1 FROM [MenuItemDefinitions] x WHERE x.[Name] = d.[Name]);

-- The shared menu (EntityID NULL): Main is the root, under it the home (Start.aspx, whose children
-- are the default shortcuts) and the groups, under each group its entries. A parent is found by
-- its entry's name, so each level is one statement.
INSERT INTO [MenuItems] ([MenuDefinitionID], [MenuOrder], [Enabled], [Options])
SELECT d.[ID], 1, 1, 0 FROM [MenuItemDefinitions] d
WHERE d.[Name] = 'Main' AND NOT EXISTS (SELECT 1 FROM [MenuItems] x WHERE x.[MenuDefinitionID] = d.[ID] AND x.[EntityID] IS NULL);

INSERT INTO [MenuItems] ([ParentID], [MenuDefinitionID], [MenuOrder], [Enabled], [Options])
SELECT p.[ID], d.[ID], i.[MenuOrder], 1, 0 FROM (
          SELECT 'Main' AS [Parent], 'Start.aspx' AS [Name], 1 AS [MenuOrder]
UNION ALL SELECT 'Main', 'Alerts', 2
UNION ALL SELECT 'Main', 'Analytics', 3
UNION ALL SELECT 'Main', 'Callouts', 4
UNION ALL SELECT 'Main', 'Accounts', 5
UNION ALL SELECT 'Main', 'OnCall', 6
UNION ALL SELECT 'Main', 'CloudTeams', 7
UNION ALL SELECT 'Main', 'Actions', 8
UNION ALL SELECT 'Main', 'NotificationChannels', 9
UNION ALL SELECT 'Main', 'EventSources', 10
UNION ALL SELECT 'Main', 'ITAutomation', 11
UNION ALL SELECT 'Main', 'System', 12
UNION ALL SELECT 'Main', 'Help', 13
UNION ALL SELECT 'Main', 'Personal', 14
) i
JOIN [MenuItemDefinitions] d ON d.[Name] = i.[Name]
JOIN [MenuItemDefinitions] pd ON pd.[Name] = i.[Parent]
JOIN [MenuItems] p ON p.[MenuDefinitionID] = pd.[ID] AND p.[EntityID] IS NULL
WHERE NOT EXISTS (SELECT 1 FROM [MenuItems] x WHERE x.[ParentID] = p.[ID] AND x.[MenuDefinitionID] = d.[ID]);

INSERT INTO [MenuItems] ([ParentID], [MenuDefinitionID], [MenuOrder], [Enabled], [Options])
SELECT p.[ID], d.[ID], i.[MenuOrder], 1, 0 FROM (
          SELECT 'Start.aspx' AS [Parent], 'AlertCenter.aspx' AS [Name], 1 AS [MenuOrder]
UNION ALL SELECT 'Start.aspx', 'AlertsOnOff', 2
UNION ALL SELECT 'Start.aspx', 'MyProfile', 3
UNION ALL SELECT 'Start.aspx', 'MyNotificationFeeds', 4
UNION ALL SELECT 'Start.aspx', 'AppsInfo.aspx', 5
UNION ALL SELECT 'Start.aspx', 'FirstSteps.aspx', 6
UNION ALL SELECT 'Alerts', 'AlertCenter.aspx', 1
UNION ALL SELECT 'Alerts', 'Insights.aspx', 2
UNION ALL SELECT 'Alerts', 'PolicyAlerts.aspx', 3
UNION ALL SELECT 'Alerts', 'JournalEvents.aspx', 4
UNION ALL SELECT 'Alerts', 'Messenger.aspx', 5
UNION ALL SELECT 'Alerts', 'Messenger.aspx?selectedTab=1', 6
UNION ALL SELECT 'Alerts', 'SubscriptionFeeds.aspx', 7
UNION ALL SELECT 'Alerts', 'ConfigTicketManager.aspx', 8
UNION ALL SELECT 'Analytics', 'TicketStatistics.aspx', 1
UNION ALL SELECT 'Analytics', 'MessageStatistics.aspx', 2
UNION ALL SELECT 'Analytics', 'PostShiftReport.aspx', 3
UNION ALL SELECT 'Callouts', 'Callouts.aspx', 1
UNION ALL SELECT 'Callouts', 'CalloutsRaise.aspx', 2
UNION ALL SELECT 'Callouts', 'JournalCallouts.aspx', 3
UNION ALL SELECT 'Accounts', 'Users.aspx', 1
UNION ALL SELECT 'Accounts', 'ServiceTeams.aspx', 2
UNION ALL SELECT 'Accounts', 'SubscriptionUsers.aspx', 3
UNION ALL SELECT 'Accounts', 'UserRoles.aspx', 4
UNION ALL SELECT 'Accounts', 'Tenants.aspx', 5
UNION ALL SELECT 'Accounts', 'ConfigAD.aspx', 6
UNION ALL SELECT 'OnCall', 'OnCallPlans.aspx', 1
UNION ALL SELECT 'OnCall', 'Schedules.aspx', 2
UNION ALL SELECT 'CloudTeams', 'Signl4Teams.aspx', 1
UNION ALL SELECT 'CloudTeams', 'Signl4Portal', 2
UNION ALL SELECT 'CloudTeams', 'Signl4OnlineKB', 3
UNION ALL SELECT 'Actions', 'RemoteActions.aspx', 1
UNION ALL SELECT 'Actions', 'JournalRemoteActions.aspx', 2
UNION ALL SELECT 'NotificationChannels', 'Config.aspx?ConfigType=1', 1
UNION ALL SELECT 'NotificationChannels', 'ConfigRouting.aspx', 2
UNION ALL SELECT 'EventSources', 'Config.aspx?ConfigType=2', 1
UNION ALL SELECT 'ITAutomation', 'Config.aspx?ConfigType=4', 1
UNION ALL SELECT 'ITAutomation', 'ConfigScript.aspx', 2
UNION ALL SELECT 'System', 'ConfigRedundancy.aspx', 1
UNION ALL SELECT 'System', 'ConfigExtra.aspx', 2
UNION ALL SELECT 'System', 'License.aspx', 3
UNION ALL SELECT 'Help', 'FirstSteps.aspx', 1
UNION ALL SELECT 'Help', 'OnlineKB', 2
UNION ALL SELECT 'Help', 'Techblog', 3
UNION ALL SELECT 'Help', 'About', 4
UNION ALL SELECT 'Personal', 'MyProfile', 1
UNION ALL SELECT 'Personal', 'MyNotificationFeeds', 2
UNION ALL SELECT 'Personal', 'AppsInfo.aspx', 3
UNION ALL SELECT 'Personal', 'ForgotPassword.aspx', 4
UNION ALL SELECT 'Personal', 'Logout', 5
) i
JOIN [MenuItemDefinitions] d ON d.[Name] = i.[Name]
JOIN [MenuItemDefinitions] pd ON pd.[Name] = i.[Parent]
JOIN [MenuItems] p ON p.[MenuDefinitionID] = pd.[ID] AND p.[EntityID] IS NULL
WHERE NOT EXISTS (SELECT 1 FROM [MenuItems] x WHERE x.[ParentID] = p.[ID] AND x.[MenuDefinitionID] = d.[ID]);

-- The colour palette of the on-call plans and schedules: each user of a plan, and each team of a
-- schedule, takes the colour the fewest of them have (OnCallDataManager, ScheduleDataManager).
INSERT INTO [Colors] ([Name], [ColorCode], [Options])
SELECT c.[Name], c.[ColorCode], 0 FROM (
          SELECT 'Blue' AS [Name], '#0000FF' AS [ColorCode]
UNION ALL SELECT 'Green', '#008000'
UNION ALL SELECT 'Red', '#FF0000'
UNION ALL SELECT 'Orange', '#FFA500'
) c WHERE NOT EXISTS (SELECT 1 FROM [Colors] x WHERE x.[Name] = c.[Name]);
