/*
 * Central table of string constants for menu entries and pages. The values come in three shapes:
 * bare keys such as "Main" or "Live", page file names such as "Alerts.aspx", and page names with a
 * query string such as "Tickets.aspx?type=history". Every member is a const on a static class, so
 * there is no state, no instance and no initialization order to respect.
 */
namespace Evtaria.Web.UI
{
    /// <summary>
    /// Because these are const fields, the C# compiler copies each value into every assembly that
    /// references it. A changed value here takes effect in another assembly only after that
    /// assembly is rebuilt. Const strings can also serve as switch labels and attribute arguments,
    /// which static readonly fields cannot. No two values in the class are equal, so each constant
    /// works as a distinct lookup key; adding a value that repeats an existing one would make two
    /// names indistinguishable wherever they are matched by value.
    /// </summary>
    public static class Pages
    {
        /// <summary>
        /// Declared alone, apart from the two grouped declarations below. Its value is a bare key
        /// with no file extension, like most of the menu keys that follow.
        /// </summary>
        public const string SEC_ITEM_ALERTS_ON_OFF                   = "AlertsOnOff";

        /// <summary>
        /// First grouped declaration: one const statement with many declarators. Despite the shared
        /// MENU prefix, not every value is a bare key. Some are file names ("ForgotPassword.aspx",
        /// "Start.aspx"), some carry a query string ("Config.aspx?ConfigType=4",
        /// "ConfigGeneral.aspx?task=database"), and the block ends with the PAGE-prefixed
        /// SEC_ITEM_PAGE_APPS. Names and values don't always match: SEC_ITEM_MENU_MY_SUBSCRIPTIONS
        /// holds "MyNotificationFeeds", and SEC_ITEM_MENU_ITAUTOMATION ("Config.aspx?ConfigType=4")
        /// is not SEC_ITEM_MENU_IT_AUTOMATION ("ITAutomation"). Match by value, not by prefix.
        /// </summary>
        public const string SEC_ITEM_MENU_MAIN                       = "Main",
                            SEC_ITEM_MENU_HOME                       = "Home",
                            SEC_ITEM_MENU_FORGOT_PASSWORD			 = "ForgotPassword.aspx",
                            SEC_ITEM_MENU_START						 = "Start.aspx",
                            SEC_ITEM_MENU_ITAUTOMATION			     = "Config.aspx?ConfigType=4",
                            SEC_ITEM_MENU_LIVE                       = "Live",
                            SEC_ITEM_MENU_ACTIONS                    = "Actions",
                            SEC_ITEM_MENU_ATTVALIDITY                = "ConfigGeneral.aspx?task=attvalidity",
                            SEC_ITEM_MENU_DATABASE                   = "ConfigGeneral.aspx?task=database",
                            SEC_ITEM_MENU_ONCALL                     = "OnCall",
                            SEC_ITEM_MENU_PERSONAL                   = "Personal",
                            SEC_ITEM_MENU_MYPROFILE                  = "MyProfile",
                            SEC_ITEM_MENU_OMS                        = "OMS",
                            SEC_ITEM_MENU_HELP                       = "Help",
                            SEC_ITEM_MENU_TECHBLOG                   = "Techblog",
                            SEC_ITEM_MENU_EXIT                       = "Exit",
                            SEC_ITEM_MENU_LOGOUT					 = "Logout",
                            SEC_ITEM_MENU_MY_SUBSCRIPTIONS			 = "MyNotificationFeeds",
                            SEC_ITEM_MENU_ABOUT						 = "About",
                            SEC_ITEM_MENU_NC                         = "NotificationChannels",
                            SEC_ITEM_MENU_EVENT_SOURCES              = "EventSources",
                            SEC_ITEM_MENU_IT_AUTOMATION              = "ITAutomation",
                            SEC_ITEM_MENU_UPGRADE                    = "Upgrade",
                            SEC_ITEM_MENU_ONLINEKB                   = "OnlineKB",
			                SEC_ITEM_MENU_SETUP_GENERAL              = "SetupGeneral",
                            SEC_ITEM_MENU_CONFIG_NC                  = "Config.aspx?ConfigType=1",
                            SEC_ITEM_MENU_CONFIG_ES                  = "Config.aspx?ConfigType=2",
                            SEC_ITEM_MENU_CONFIG_DATABASE            = "ConfigDatabase.aspx",
                            SEC_ITEM_MENU_CONFIG_DETAILS_NC          = "ConfigDetails.aspx?ConfigType=1",
                            SEC_ITEM_MENU_CONFIG_DETAILS_ES          = "ConfigDetails.aspx?ConfigType=2",
                            SEC_ITEM_MENU_CONFIG_EXTRA               = "ConfigExtra.aspx",
                            SEC_ITEM_MENU_ALERTS			         = "Alerts",
                            SEC_ITEM_MENU_TICKETS			         = "Tickets",
                            SEC_ITEM_MENU_MESSAGES			         = "Messages",
                            SEC_ITEM_MENU_JOURNAL			         = "Journal",
                            SEC_ITEM_MENU_SYSTEM			         = "System",
                            SEC_ITEM_MENU_ACCOUNTS			         = "Accounts",
                            SEC_ITEM_MENU_WORKFLOWS			         = "Workflows",
                            SEC_ITEM_MENU_REPORTS			         = "Reports",
                            SEC_ITEM_MENU_SETUP				         = "Setup",
                            SEC_ITEM_MENU_CALLOUTS			         = "Callouts",
                            SEC_ITEM_MENU_ANALYTICS			         = "Analytics",
                            SEC_ITEM_PAGE_APPS                       = "AppsInfo.aspx";

        /// <summary>
        /// Second grouped declaration, mostly page file names. It opens with SEC_ITEM_MENU_DEFAULT
        /// and also holds bare keys such as "MessageCreation" and "CloudTeams". Several entries
        /// share a base page and differ only by query string: "Users.aspx" and
        /// "Users.aspx?action=edit", "Messenger.aspx" and "Messenger.aspx?selectedTab=1", and
        /// "SubscriptionFeeds.aspx" and its "?mysubscriptions=true" form. An exact string
        /// comparison treats each as a separate item. Some names differ from their page:
        /// SEC_ITEM_PAGE_SETUP_CONFIG_MAIL is "ConfigEmail.aspx", SEC_ITEM_PAGE_SYSTEM_EVENTS is
        /// "Events.aspx" and SEC_ITEM_PAGE_ONCALL_MY_DUTIES is "OnCallUser.aspx".
        /// </summary>
        public const string SEC_ITEM_MENU_DEFAULT                    = "Default.aspx",
                            SEC_ITEM_PAGE_ALERTS                     = "Alerts.aspx",
                            SEC_ITEM_PAGE_ALERT_CENTER               = "AlertCenter.aspx",
                            SEC_ITEM_PAGE_TICKET_ALERTCENTER         = "Tickets.aspx?type=alertCenter",
                            SEC_ITEM_PAGE_TICKET_HISTORY             = "Tickets.aspx?type=history",
                            SEC_ITEM_PAGE_TICKET_SETTINGS            = "ConfigTicketManager.aspx",
                            SEC_ITEM_PAGE_MESSAGES_MESSAGECENTER     = "Messages.aspx",
                            SEC_ITEM_PAGE_MESSAGES_MESSENGER		 = "Messenger.aspx",
                            SEC_ITEM_PAGE_MESSAGES_MESSENGER_MSG     = "Messenger.aspx?selectedTab=1",
                            SEC_ITEM_PAGE_MESSAGES_STATISTICS        = "MessageStatistics.aspx",
                            SEC_ITEM_PAGE_JOURNAL_MESSAGES           = "JournalMessages.aspx",
                            SEC_ITEM_PAGE_JOURNAL_EVENTS             = "JournalEvents.aspx",
                            SEC_ITEM_PAGE_JOURNAL_REMOTE_ACTIONS     = "JournalRemoteActions.aspx",
                            SEC_ITEM_PAGE_JOURNAL_SYSTEM             = "JournalSystem.aspx",
                            SEC_ITEM_PAGE_JOURNAL_SYSTEM_DETAILS     = "JournalSystemDetails.aspx",
                            SEC_ITEM_PAGE_JOURNAL_ALERTS             = "JournalAlerts.aspx",
                            SEC_ITEM_PAGE_POLICY_ALERTS              = "PolicyAlerts.aspx",
                            SEC_ITEM_PAGE_POLICY_ALERTS_EDIT         = "PolicyAlertsEdit.aspx",
                            SEC_ITEM_PAGE_MAINTENANCE_WINDOWS        = "MaintenanceWindows.aspx",
                            SEC_ITEM_PAGE_FILTER                     = "Filter.aspx",
                            SEC_ITEM_PAGE_REMOTE_ACTIONS             = "RemoteActions.aspx",
                            SEC_ITEM_PAGE_SYSTEM_EVENTS              = "Events.aspx",
                            SEC_ITEM_PAGE_SYSTEM_MAINTENANCE         = "Maintenance.aspx",
                            SEC_ITEM_PAGE_USERS                      = "Users.aspx",
                            SEC_ITEM_PAGE_SUBSCRIPTION_USERS         = "SubscriptionUsers.aspx",
                            SEC_ITEM_PAGE_SUBSCRIPTION_USERS_MY_ACCOUNT	= "SubscriptionUsers.aspx?action=edit",
                            SEC_ITEM_PAGE_GROUPS                     = "Groups.aspx",                            
                            SEC_ITEM_PAGE_SCHEDULE_TIMETABLE         = "ScheduleTimeTable.aspx",
                            SEC_ITEM_PAGE_ESCALATION                 = "Escalations.aspx",
                            SEC_ITEM_PAGE_SCHEDULES                  = "Schedules.aspx",
                            SEC_ITEM_PAGE_ACCOUNTS_MY_ACCOUNT        = "Users.aspx?action=edit",
                            SEC_ITEM_PAGE_ACCOUNTS_REGISTER_SMARTPHONE        = "RegisterSmartphone.aspx",
                            SEC_ITEM_PAGE_SERVICE_TEAMS              = "ServiceTeams.aspx",
                            SEC_ITEM_PAGE_USER_ROLES                 = "UserRoles.aspx",
                            SEC_ITEM_PAGE_TENANTS                    = "Tenants.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_MOM           = "ConfigMOM.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SCSM          = "ConfigSCSM.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_OCS			 = "ConfigOCS.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SERIAL        = "ConfigSerial.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SMTP          = "ConfigSMTP.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_HTTP          = "ConfigHTTP.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_FILE          = "ConfigFile.aspx",                            
                            SEC_ITEM_PAGE_SETUP_CONFIG_ROUTING       = "ConfigRouting.aspx",                            
                            SEC_ITEM_PAGE_SETUP_CONFIG_SPLITTING     = "ConfigSplitting.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_REDUNDANCY    = "ConfigRedundancy.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SMSMMS        = "ConfigSMSMMS.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SMSC          = "ConfigSMSC.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SMSFINDER     = "ConfigSMSFinder.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_PAGING        = "ConfigPaging.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_PUSH          = "ConfigPush.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_IM            = "ConfigIM.aspx",				
                            SEC_ITEM_PAGE_SETUP_CONFIG_FAX           = "ConfigFax.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_VOICE         = "ConfigVoice.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_MAIL          = "ConfigEmail.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SCRIPT        = "ConfigScript.aspx",
                            SEC_ITEM_PAGE_CONFIG_AD                  = "ConfigAD.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_GENERAL       = "ConfigGeneral.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_OPC           = "ConfigOpcConnector.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_HPOM          = "ConfigHP.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_HPNNM         = "ConfigHPNNM.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_HPOO          = "ConfigHPOO.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SNMP          = "ConfigSNMP.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_HPSM          = "ConfigHPSM.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_VOIP          = "ConfigVoIP.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_ITM           = "ConfigITM.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SCO           = "ConfigSCO.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_SERVICE_NOW   = "ConfigServiceNow.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_TASK_SCHEDULER= "ConfigTaskScheduler.aspx",
                            SEC_ITEM_PAGE_SETUP_CONNECTOR_TEMPLATES  = "ConnectorTemplates.aspx",
                            SEC_ITEM_PAGE_SETUP_USER_AUTHENTICATION  = "ConfigUserAuthentication.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_BMCR          = "ConfigBMCR.aspx",
                            SEC_ITEM_PAGE_SETUP_CONFIG_BMCBPPM       = "ConfigBMCBPPM.aspx",
                            SEC_ITEM_PAGE_FEEDS                      = "SubscriptionFeeds.aspx",
                            SEC_ITEM_PAGE_FEED_DETAILS               = "SubscriptionFeedDetails.aspx",
                            SEC_ITEM_PAGE_FEEDS_MY_ACCOUNT           = "SubscriptionFeeds.aspx?mysubscriptions=true",
                            SEC_ITEM_PAGE_CALLOUTS                   = "Callouts.aspx",
                            SEC_ITEM_PAGE_CALLOUTS_EDIT              = "CalloutsEdit.aspx",
                            SEC_ITEM_PAGE_CALLOUTS_DETAILS           = "CalloutDetails.aspx",
                            SEC_ITEM_PAGE_CALLOUTS_RAISE             = "CalloutsRaise.aspx",
                            SEC_ITEM_PAGE_CALLOUTS_JOURNAL           = "JournalCallouts.aspx",
                            SEC_ITEM_PAGE_ONCALL_PLANNING            = "OnCallPlanning.aspx",
                            SEC_ITEM_PAGE_ONCALL_MY_DUTIES           = "OnCallUser.aspx",
                            SEC_ITEM_PAGE_ONCALL_OVERVIEW            = "OnCallOverview.aspx",						
                            SEC_ITEM_PAGE_ONCALL_PLANS               = "OnCallPlans.aspx",
                            SEC_ITEM_PAGE_ONCALL_TEAM_MAPPINGS       = "OnCallTeamMapping.aspx",
                            SEC_ITEM_PAGE_INSIGHTS                   = "Insights.aspx",
                            SEC_ITEM_PAGE_LICENSE                    = "License.aspx",
                            SEC_ITEM_PAGE_FIRSTSTEPS                 = "FirstSteps.aspx",
                            SEC_ITEM_PAGE_POSTSHIFTREPORT            = "PostShiftReport.aspx",
                            SEC_ITEM_PAGE_TICKET_STATISTICS          = "TicketStatistics.aspx",
                            SEC_ITEM_MESSAGE_CREATION                = "MessageCreation",
                            SEC_ITEM_MENU_CLOUD_TEAMS                = "CloudTeams",
                            SEC_ITEM_PAGE_JALROLIO_TEAMS               = "Signl4Teams.aspx",
                            SEC_ITEM_MENU_JALROLIO_PORTAL              = "Signl4Portal",
                            SEC_ITEM_MENU_JALROLIO_KB                  = "Signl4OnlineKB";
    }
}
