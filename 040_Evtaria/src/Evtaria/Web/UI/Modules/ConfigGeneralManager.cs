/*
 * Backs the general configuration pages with three groups of helpers. The first reads database and
 * attachment settings from the "Internal Log Manager" module configuration, masking the
 * connection-string credentials on the way out and restoring them on the way back in. The second
 * reports the row count and oldest record for seven maintenance tables and purges them, either
 * directly or on a single background thread. The third builds per-module logging levels and writes
 * changes back. Two static fields are shared across calls: m_threadDeleting allows one purge job
 * at a time, and m_clientApiSettings holds the client API logging level. UpdateLogItems rebuilds
 * the GetLogItems result and matches requested changes to it by ModuleId, where -4 and -5 are
 * pseudo ids for the web portal and the client API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Alerts;
using Evtaria.DataAccess.EA.Callouts;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Events;
using Evtaria.DataAccess.EA.Kernel;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.DataAccess.EA.SystemLog;
using Evtaria.Models;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Xml;
using Resources;
using Evtaria.Configuration.Items;
using Evtaria.Models.AccessControl;
using System.Threading;

namespace Evtaria.Web.UI.Modules
{
    public static class ConfigGeneralManager
    {
        #region Settings (DB, Attachments)

        /// <summary>
        /// Builds field descriptors for the DSN and date format. The DSN is masked before
        /// returning, so the UI shows asterisks instead of the first user and password values.
        /// UpdateAndUnmaskConnectionString later puts the real values back when the edited string
        /// is saved.
        /// </summary>
        public static List<FieldConfig> GetSettingsDb()
        {
            var mod = ModuleManager.GetModule("Internal Log Manager");
            var config = new Config(mod, true);

            var fields = (new List<ConfigField>()
                {
                    config.Fields["DBLoggingDSN"],
                    config.Fields["DateTimeFormat"]
                }).Select(c => FieldConfig.NewField(c)).ToList();

            //MaskConnectionString (DBLoggingDSN)
            MaskConnectionString(fields.FirstOrDefault(f => f.Name == "DBLoggingDSN"));
            return fields;
        }

        /// <summary>
        /// Does nothing when the DSN field was not found, because FirstOrDefault returned null for
        /// it.
        /// </summary>
        private static void MaskConnectionString(FieldConfig connString)
        {
            if (connString == null)
                return;

            // Replaces the field value in place; callers see the masked text on the same
            // FieldConfig object.
            connString.Value = MaskConnectionString(connString.Value);
        }

        /// <summary>
        /// Masks the value after the first "uid", "pwd", "user id" and "password" key, matched case-insensitively. For
        /// example "Server=a;UID=sa;PWD=x;" becomes "Server=a;UID=*****;PWD=*****;". Null or empty
        /// input is returned as is.
        /// </summary>
        private static string MaskConnectionString(string connString)
        {
            // Null and empty strings are returned before any IndexOf call is made.
            if (string.IsNullOrEmpty(connString))
                return connString;
            string res = connString;
            // Each key is handled once, and only its first occurrence is masked. For example,
            // "UID=a;X=1;UID=b" becomes "UID=*****;X=1;UID=b".
            string[] CriticalParts = { "uid", "pwd", "user id", "password" };
            foreach (var CriticalPart in CriticalParts)
            {
                // The lowered copy is rebuilt from res on every pass, because the previous
                // replacement changed lengths and positions.
                var tempPart = res.ToLower();
                // Matching happens on the lowered copy, so "PWD", "Pwd" and "pwd" are all found.
                // The real casing is kept, because the substrings are cut from res and connString.
                var pos = tempPart.IndexOf(CriticalPart);
                if (pos >= 0)
                    pos = tempPart.IndexOf("=", pos + 1);
                if (pos >= 0)
                {
                    // pos now points to the first character of the value, so Substring(0, pos)
                    // keeps the key and its '='.
                    pos++;

                    res = res.Substring(0, pos);
                    res += "*****";
                    var endOfPart = tempPart.IndexOf(";", pos);
                    // When no ';' follows the value, endOfPart is -1 and the rest is dropped. For
                    // example, "Server=a;Password=x" becomes "Server=a;Password=*****".
                    if (endOfPart > pos)
                        res += connString.Substring(endOfPart);
                    // Keeps connString equal to res, so the tail copied on the next pass comes
                    // from text that matches the indices of the next lowered copy.
                    connString = res;
                }
            }
            return res;
        }

        /// <summary>
        /// A mutable pair, so the unmask step can overwrite Value inside the newParts list before
        /// the list is joined back into a string.
        /// </summary>
        class ConnectionStringPart
        {
            public string Key { get; set; }
            public string Value { get; set; }

            public ConnectionStringPart(string key, string val)
            {
                Key = key;
                Value = val;
            }
        }
        /// <summary>
        /// Restores the original values of the masked critical parts (UID, PWD, User ID, Password) of a connection string.
        /// </summary>
        /// <param name="oldConnString">The current (old) connection string</param>
        /// <param name="newConnStringMasked">The new connection string with critical parts masked</param>
        /// <returns>The new connection string with masked parts replaced by the values of the old connection string</returns>
        public static string UpdateAndUnmaskConnectionString(string oldConnString, string newConnStringMasked)
        {
            // When either side is empty, the old string is returned unchanged, so clearing the
            // field in the UI keeps the stored string.
            if (string.IsNullOrEmpty(oldConnString) || string.IsNullOrEmpty(newConnStringMasked))
                return oldConnString;

            // Split connection strings into key-value pairs
            var oldParts = oldConnString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split("=".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries)).Select(p => new ConnectionStringPart(
                p[0],
                p.Length > 1 ? p[1] : String.Empty)).ToList();
            // Splits on ';' and drops empty segments. Each segment is then split on its first '='
            // only, so values containing '=' stay whole, and a segment without '=' gets an empty
            // value. Keys keep their surrounding spaces; they are trimmed only when compared.
            var newParts = newConnStringMasked.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split("=".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries)).Select(p => new ConnectionStringPart(
                p[0],
                p.Length > 1 ? p[1] : String.Empty)).ToList();

            var changed = false;
            string[] list = { "uid", "pwd", "user id", "password" };
            foreach (var criticalKey in list)
            {
                // A new part counts as masked only when every character of its value is '*'. All
                // returns true for an empty string, so "PWD=" also gets the old password restored.
                // Only the first part per key is considered.
                var criticalNewPart = newParts.Where(p => p.Key.Trim().Equals(criticalKey, StringComparison.CurrentCultureIgnoreCase) && p.Value.All(c => c == '*')).FirstOrDefault();
                if (criticalNewPart != null)
                {
                    var correspondingOldPart = oldParts.Where(p => p.Key.Trim().Equals(criticalKey, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                    if (correspondingOldPart != null)
                    {
                        // For example, old "Server=a;UID=sa;PWD=x" and new
                        // "Server=b;UID=*****;PWD=*****" give "Server=b;UID=sa;PWD=x". If the old
                        // string has no matching key, the asterisks are left in place.
                        criticalNewPart.Value = correspondingOldPart.Value;
                        changed = true;
                    }
                }
            }

            // When nothing was restored, the caller's string is returned exactly as typed,
            // trailing semicolons included.
            if (!changed)
                return newConnStringMasked;

            // The rebuilt string contains no empty segments and no trailing ';'. A part with an
            // empty value is written as "key=".
            return String.Join(";", newParts.Select(p => String.Join("=", p.Key, p.Value)));
        }

        /// <summary>
        /// Each Table value is the key that DeleteFromTable and DeleteFromTableAsyncStart switch
        /// on, so adding a table means adding it to all three places. Every count and oldest
        /// timestamp comes from that table's own data manager and is converted to display time.
        /// </summary>
        public static List<InfoTable> GetTableInfos(DateTimeManager dtManager)
        {
            List<InfoTable> tableList = new List<InfoTable>();

            //
            //  Group EA General
            //
            tableList.Add(new InfoTable
            {
                Table = "MMEVENTS",
                Display = StringTable.MAINTENANCE_LABEL_SYSTEM_EVENTS,
                Count = SystemLogDataManager.GetCount(null, true),
                OldestRecord = dtManager.ToDisplayTime(SystemLogDataManager.GetOldestTimeStamp())
            });
            // Inbound and outbound messages share one count method, separated by the Direction
            // criterion and queried at system scope.
            tableList.Add(new InfoTable
            {
                Table = "MMINBOUND",
                Display = StringTable.MAINTENANCE_LABEL_INBOUND_MESSAGES,
                Count = MessageDataManager.GetMessageCount(ScopeTypes.System, null, true, new MessageSearchCriteria() { Direction = MessageDirection.Inbound }),
                OldestRecord = dtManager.ToDisplayTime(MessageDataManager.GetOldestInboundTimeStamp())

            });
            tableList.Add(new InfoTable
            {
                Table = "MMOUTBOUND",
                Display = StringTable.MAINTENANCE_LABEL_OUTBOUND_MESSAGES,
                Count =  MessageDataManager.GetMessageCount(ScopeTypes.System, null, true, new MessageSearchCriteria() { Direction = MessageDirection.Outbound }),
                OldestRecord = dtManager.ToDisplayTime(MessageDataManager.GetOldestOutboundTimeStamp())

            });
            tableList.Add(new InfoTable
            {
                Table = "EAEvents",
                Display = StringTable.MAINTENANCE_LABEL_EVENT_MESSAGES,
                Count = EventsDataManager.GetEventsCount(null),
                OldestRecord = dtManager.ToDisplayTime(EventsDataManager.GetOldestTimeStamp())
            });
            // Only closed tickets are counted, matching what the maintenance delete removes.
            tableList.Add(new InfoTable
            {
                Table = "MMTICKETS",
                Display = StringTable.MAINTENANCE_LABEL_CLOSED_TICKETS,
                Count = TicketDataManager.GetClosedAlertsCount(),
                OldestRecord = dtManager.ToDisplayTime(TicketDataManager.GetOldestClosedTimeStamp())
            });

            //
            // Callouts
            //
            var calloutsQueryParams = CalloutDataManager.QueryInstancesParameters.System;
            // Only closed callout instances are counted. Sorting is switched off because only the
            // count is read.
            calloutsQueryParams.States = CalloutDataManager.InstanceStates.Closed;
            calloutsQueryParams.Sort = false;
            tableList.Add(new InfoTable
            {
                Table = "EmergencyCalloutInstances",
                Display = StringTable.MAINTENANCE_LABEL_CALLOUTS,
                Count = CalloutDataManager.GetCalloutInstanceCount(calloutsQueryParams),
                OldestRecord = dtManager.ToDisplayTime(CalloutDataManager.GetCalloutInstanceOldestTimeStamp())
            });

            //
            // Historical Jobs
            //
            tableList.Add(new InfoTable
            {
                Table = "RemoteJobsHistory",
                Display = StringTable.MAINTENANCE_LABEL_REMOTEACTIONS,
                Count = ActionDataManager.GetClosedJobHistoryCount(),
                OldestRecord = dtManager.ToDisplayTime(ActionDataManager.GetOldestJobClosedTimeStamp())
            });

            //Set OldestRecord display in correct format
            foreach (var item in tableList)
            {
                // Formatting runs after all seven entries exist, so every row uses the same
                // display rules from dtManager.
                item.OldestRecordDisplay = dtManager.GetDateTimeDisplayString(item.OldestRecord, false);
            }

            return tableList;
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and deletes in stages. A null cutoff is passed
        /// straight to the data managers. Table names not listed in the switch are ignored without
        /// error.
        /// </summary>
        public static void DeleteFromTable(string strTableName, DateTime? dtOlderThan)
        {
            switch (strTableName)
            {
                case "MMEVENTS":
                    SystemLogDataManager.DeleteInStages(dtOlderThan);
                    break;
                case "MMINBOUND":
                    MessageDataManager.DeleteInboundInStages(dtOlderThan);
                    break;
                case "MMOUTBOUND":
                    MessageDataManager.DeleteOutboundInStages(dtOlderThan);
                    break;
                case "EAEvents":
                    EventsDataManager.DeleteInStages(dtOlderThan);
                    break;
                case "MMTICKETS":
                    TicketDataManager.DeleteInStages(dtOlderThan);
                    break;
                case "EmergencyCalloutInstances":
                    CalloutDataManager.DeleteInstancesInStages(dtOlderThan);
                    break;
                case "RemoteJobsHistory":
                    ActionDataManager.DeleteJobsHistoriesInStages(dtOlderThan);
                    break;
            }
        }

        /// <summary>
        /// The only guard against concurrent purge jobs. It is public and static, so it is shared
        /// by all requests. The worker sets it back to null when it finishes.
        /// </summary>
        public static Thread m_threadDeleting = null;

        /// <summary>
        /// Read by GetLogItems and written by UpdateLogItems for the client API pseudo item (id
        /// -5). It stores the level as the integer value of a CTraceLogger level.
        /// </summary>
        private static KeyValueCollectionManager m_clientApiSettings = new KeyValueCollectionManager("EAClientAPI", TimeSpan.FromMinutes(1));

        /// <summary>
        /// Deletes all records from specific table. Execution is asynchronous.
        /// </summary>
        /// <param name="strTableName">Name of the table</param>
        /// <param name="dtOlderThan">Defines date and time, which will be deleted. Null, when all records should be deleted.</param>
        /// <returns>True on success.</returns>
        public static bool DeleteFromTableAsyncStart(string strTableName, DateTime? dtOlderThan)
        {
            // A live thread from an earlier call blocks a new job; false tells the caller that
            // nothing was started.
            if (m_threadDeleting != null && m_threadDeleting.IsAlive)
            {
                WebDiagnostics.Current.Logger.LogWarn("Cannot start database maintenance job, because another job is already running.");
                return false;
            }

            // The lambda captures strTableName and dtOlderThan, so the thread works on the values
            // passed to this call.
            m_threadDeleting = new Thread(() =>
            {
                try
                {
                    if (dtOlderThan != null)
                        WebDiagnostics.Current.Logger.LogInfoFormat("Starting database maintenance job for deleting records from table {0}, older than {1}...", strTableName, dtOlderThan.Value.ToShortDateString());
                    else
                        WebDiagnostics.Current.Logger.LogInfoFormat("Starting database maintenance job for deleting records from table {0}...", strTableName);
                    // The application setting chooses between staged deletion through
                    // DeleteFromTable and a single DeleteAll call per table. Both switches must
                    // list the same table names.
                    if (ApplicationSettings.DBMaintenanceDeleteInStages)
                    {
                        WebDiagnostics.Current.Logger.LogInfoFormat("Starting delete in stages...");
                        ConfigGeneralManager.DeleteFromTable(strTableName, dtOlderThan);
                    }
                    else
                    {
                        switch (strTableName)
                        {
                            case "EAEvents":
                                EventsDataManager.DeleteAll(dtOlderThan);
                                break;
                            case "MMEVENTS":
                                SystemLogDataManager.DeleteAll(dtOlderThan);
                                break;
                            case "MMINBOUND":
                                MessageDataManager.DeleteInboundAll(dtOlderThan);
                                break;
                            case "MMOUTBOUND":
                                MessageDataManager.DeleteOutboundAll(dtOlderThan);
                                break;
                            case "MMTICKETS":
                                TicketDataManager.DeleteAll(dtOlderThan);
                                break;
                            case "EmergencyCalloutInstances":
                                CalloutDataManager.DeleteInstancesAll(dtOlderThan);
                                break;
                            case "RemoteJobsHistory":
                                ActionDataManager.DeleteAllJobsHistories(dtOlderThan);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so the finish message and the reset
                    // below still run and the next job can start.
                    WebDiagnostics.Current.Logger.LogErrorFormat("Error deleting records from table {0}: {1}", strTableName, WebDiagnostics.Current.Logger.FormatExceptionLogString(ex));
                }
                WebDiagnostics.Current.Logger.LogInfoFormat("Database maintenance job for deleting records from table {0} finished.", strTableName);
                // Clearing the field lets the next call start a job. Between this point and thread
                // exit, the IsAlive check would also pass.
                m_threadDeleting = null;
            });

            m_threadDeleting.Start();
            // True only means the thread was started; the deletion outcome is reported only
            // through the log.
            return true;
        }

        /// <summary>
        /// These three fields come from the same module configuration as the DB settings but hold
        /// no credentials, so no masking is applied.
        /// </summary>
        public static List<FieldConfig> GetSettingsAttachments()
        {
            var mod = ModuleManager.GetModule("Internal Log Manager");
            var config = new Config(mod, true);

            return (new List<ConfigField>()
                {
                    config.Fields["EmailAttachmentsValidityTime"],
                    config.Fields["AttachmentsValidityTime"],
                    config.Fields["AttachmentsStoreInDatabase"]
                }).Select(c => FieldConfig.NewField(c)).ToList();
        }

        #endregion


        #region N-Log

        /// <summary>
        /// Gets root N-Log log file path.
        /// </summary>
        /// <returns>Log file root path.</returns>
        public static string GetRootLogsPath()
        {
            // Both lookups throw a ModuleConfigurationException with a distinct type instead of
            // returning null, so callers always get a path or an exception.
            ComponentManager compMgr = ComponentManager.GetInstance();
            if (compMgr == null)
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ComponentManagerNull);
            ModuleSettings modSettings = compMgr.GetModuleSettings(false);
            if (modSettings == null)
                throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleSettingsNotAvailable);
            return modSettings.LoggingDirectory;
        }

        #endregion

        #region Log management

        /// <summary>
        /// Updates log valuated within the UI. Only executed if log item exists and its logging level has changed and is not unavailable.
        /// </summary>
        /// <param name="logItemsToUpdate">Log items to update within the collection.</param>
        public static void UpdateLogItems(InfoLogItemUpdate[] logItemsToUpdate)
        {
            // Rebuilds the full log item list from licensed modules and stored configurations on
            // every call, then flattens all groups. The first item with a matching ModuleId is
            // used; updates with unknown ids are ignored.
            List<InfoLogItem> existingLogItems = GetLogItems().SelectMany(l => l.Value).ToList();
            foreach (InfoLogItemUpdate logItemToUpdate in logItemsToUpdate)
            {
                InfoLogItem logItem = existingLogItems.FirstOrDefault(l => l.ModuleId == logItemToUpdate.ModuleId);
                if (logItem != null)
                {
                    // Skips unchanged levels and items reported as Unavailable, which are on/off
                    // modules whose list has no members.
                    if (logItem.LoggingLevel != logItemToUpdate.LoggingLevel && logItem.LoggingLevel != InfoLogItemLoggingLevels.Unavailable)
                    {
                        // -4 is the pseudo id that GetLogItems assigns to the web portal item.
                        if (logItem.ModuleId == -4)
                        {
                            // WebPortal Trace Logger. This value is cached with the ApplicationSettings class, so it must be set directly.
                            ApplicationSettings.LoggingLevel = ConvertToCTraceLoggerLoggingLevel(logItemToUpdate.LoggingLevel);
                        }
                        else if (logItem.ModuleId == -5)
                        {
                            try
                            {
                                // Stores the level as an integer string; for example, Verbose maps
                                // to DEBUG and its integer value is saved. GetLogItems reads it
                                // back with int.Parse.
                                m_clientApiSettings.SetValue("LoggingLevel", null, Convert.ToInt32(ConvertToCTraceLoggerLoggingLevel(logItemToUpdate.LoggingLevel)).ToString());
                            }
                            catch
                            {
                                // no cache, can be ignored
                            }
                            // A non-OK result throws out of the loop. Items earlier in
                            // logItemsToUpdate stay applied, and later ones are not processed.
                            CallResult result = OperationsModuleManager.SetMobileAPILoggingLevel(ConvertToCTraceLoggerLoggingLevel(logItemToUpdate.LoggingLevel));
                            if (result.Status != CallStatuses.OK)
                            {
                                var res = result.ToPageMethodResult();
                                throw new WebPortalException(res.StatusDescription, res.StatusTitle);
                            }
                        }
                        else
                        {
                            ModuleConfigurationBase config = logItem.Module.Configuration;
                            // On/off modules get FileLogging set on every member of every list:
                            // "0" for Inactive, "1" otherwise. Saving Normal therefore stores "1",
                            // which GetLoggingLevelFromConfig reads back as Verbose.
                            if (logItem.OnOffOnly)
                            {
                                foreach (ConfigItemList lists in config.ConfigurationItemsLists.Values)
                                {
                                    foreach (ConfigItemListMember member in lists.Members.Values)
                                    {
                                        member.SetValue("FileLogging", logItemToUpdate.LoggingLevel == InfoLogItemLoggingLevels.Inactive ? "0" : "1");
                                    }
                                }
                            }
                            else
                            {
                                CTraceLogger.ELoggingLevel newLoggingLevel = ConvertToCTraceLoggerLoggingLevel(logItemToUpdate.LoggingLevel);
                                // The level is saved as the integer of the CTraceLogger enum,
                                // which is the form GetLoggingLevelFromConfig reads with
                                // GetNodeIntValue.
                                config.ConfigurationItemsGlobal["LoggingLevel"].Value = ((int)newLoggingLevel).ToString();
                            }
                            // Persists the module configuration once, after either branch has
                            // changed it.
                            config.Update();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the stored configuration of this module on the current server instance. Returns
        /// null when there is no such row, the text is empty, or the XML fails to load.
        /// </summary>
        private static CXMLMessage LoadConfig(List<ModuleConfiguration> listConfigurations, ModuleUIInfo configModule)
        {
            ModuleConfiguration serverModuleConfig = listConfigurations.FirstOrDefault(c => c.ModuleID == configModule.Id && c.ServerID == KernelInstanceDataManager.GetCurrentServerInstance().ID);
            if (serverModuleConfig != null)
            {
                if (!string.IsNullOrEmpty(serverModuleConfig.Configuration))
                {
                    CXMLMessage message = new CXMLMessage();
                    if (message.LoadFromString(serverModuleConfig.Configuration))
                    {
                        return message;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has four outcomes. It returns null when the config has neither a LoggingLevel parameter
        /// nor a FileLogging list column, and then the module is left out of the log items. It
        /// returns Unavailable when the column exists but no list member carries it, and Verbose or
        /// Inactive for other on/off configs. Otherwise it maps the integer LoggingLevel.
        /// </summary>
        private static InfoLogItemLoggingLevels? GetLoggingLevelFromConfig(CXMLMessage configXml, out bool bOnOffOnly)
        {
            bOnOffOnly = false;
            var logLevel = InfoLogItemLoggingLevels.Inactive;
            var xpath0 = string.Format("mm_message/mm_config/param[@name='{0}']/value", "LoggingLevel");
            if (!configXml.HasNode(xpath0))
            {
                // The list_descriptor declares that the list has a FileLogging column, while the
                // list_member nodes read below hold the value of each entry.
                var xpath1 = string.Format("mm_message/mm_config/param[@type='LIST']/value/list_descriptor/param[@name='{0}']", "FileLogging");
                if (!configXml.HasNode(xpath1))
                {
                    //Config does not support any LoggingLevels -> Can be ignored
                    return null;
                }
                else
                {
                    bOnOffOnly = true;
                    List<String> values = new List<string>();
                    XmlNodeList nodeList = configXml.XmlDocument.SelectNodes(string.Format("mm_message/mm_config/param[@type='LIST']/value/list_member/param[@name='{0}']/value", "FileLogging"));
                    if (nodeList.Count == 0)
                    {
                        return InfoLogItemLoggingLevels.Unavailable;
                    }
                    foreach (XmlNode node in nodeList)
                    {
                        values.Add(node.InnerText);
                    }
                    // Any enabled member marks the whole module as enabled. For example,
                    // "0","1","0" gives Verbose and "0","0" gives Inactive.
                    logLevel = (values.Contains("1")) ? InfoLogItemLoggingLevels.Verbose : InfoLogItemLoggingLevels.Inactive;
                }
            }
            else
            {
                // Values outside the enum become OFF, which is shown as Inactive.
                logLevel = ConvertToLogItemLoggingLevel(EnumHelper.ConvertEnum(configXml.GetNodeIntValue(string.Format("mm_message/mm_config/param[@name='{0}']/value", "LoggingLevel")), CTraceLogger.ELoggingLevel.OFF));
            }

            return logLevel;
        }

        /// <summary>
        /// Unavailable and any other unmapped value become OFF, so they switch logging off.
        /// </summary>
        private static CTraceLogger.ELoggingLevel ConvertToCTraceLoggerLoggingLevel(InfoLogItemLoggingLevels loggingLevel)
        {
            switch (loggingLevel)
            {
                case InfoLogItemLoggingLevels.Inactive:
                    return CTraceLogger.ELoggingLevel.OFF;
                case InfoLogItemLoggingLevels.Normal:
                    return CTraceLogger.ELoggingLevel.INFO;
                case InfoLogItemLoggingLevels.Verbose:
                    return CTraceLogger.ELoggingLevel.DEBUG;
                default:
                    return CTraceLogger.ELoggingLevel.OFF;
            }
        }

        /// <summary>
        /// Warnings and Errors are shown as Normal and DEBUG as Verbose, because the UI has only three levels.
        /// Writing such a value back stores Normal.
        /// </summary>
        private static InfoLogItemLoggingLevels ConvertToLogItemLoggingLevel(CTraceLogger.ELoggingLevel loggingLevel)
        {
            switch (loggingLevel)
            {
                case CTraceLogger.ELoggingLevel.INFO:
                case CTraceLogger.ELoggingLevel.WARN:
                case CTraceLogger.ELoggingLevel.ERROR:
                    return InfoLogItemLoggingLevels.Normal;
                case CTraceLogger.ELoggingLevel.DEBUG:
                    return InfoLogItemLoggingLevels.Verbose;
                default:
                    return InfoLogItemLoggingLevels.Inactive;
            }
        }

        /// <summary>
        /// CoreServices is always present with the web portal (-4) and client API (-5) pseudo
        /// entries. Other groups are created only when a module of that kind yields a level. Module
        /// configurations and services are limited to the current server instance.
        /// </summary>
        public static Dictionary<InfoLogItemTypes, List<InfoLogItem>> GetLogItems()
        {
            Dictionary<InfoLogItemTypes, List<InfoLogItem>> logItems = new Dictionary<InfoLogItemTypes, List<InfoLogItem>>();

            List<ModuleUIInfo> activeModules = ModuleManager.GetLicensedModules(false);
            List<ModuleServiceUIInfo> moduleServices = ModuleManager.GetModuleServices(true);
            List<ModuleConfiguration> listConfigurations = ModuleDataManager.GetModuleConfigurations();

            //WebPortal
            {
                logItems.Add(InfoLogItemTypes.CoreServices, new List<InfoLogItem>());
                InfoLogItem logItem = new InfoLogItem()
                {
                    Display = StringTable.COMPONENT_DISPLAYNAME_WEBPORTAL,
                    LoggingLevel = ConvertToLogItemLoggingLevel(ApplicationSettings.LoggingLevel),
                    ModuleId = -4,
                    OnOffOnly = false,
                    Module = null
                };
                logItems[InfoLogItemTypes.CoreServices].Add(logItem);
            }
            //Client API
            {
                // INFO is used when the stored value is missing or not a number, because the parse
                // exception is swallowed.
                CTraceLogger.ELoggingLevel cloggingLevel = CTraceLogger.ELoggingLevel.INFO;
                try
                {
                    cloggingLevel = EnumHelper.ConvertEnum(int.Parse(m_clientApiSettings.GetValueString("LoggingLevel", null)), CTraceLogger.ELoggingLevel.INFO);
                }
                catch { }
                logItems[InfoLogItemTypes.CoreServices].Add(new InfoLogItem()
                {
                    Display = StringTable.COMPONENT_DISPLAYNAME_CLIENTAPI,
                    LoggingLevel = ConvertToLogItemLoggingLevel(cloggingLevel),
                    ModuleId = -5,
                    OnOffOnly = false,
                    Module = null
                });
            }
            foreach (ModuleUIInfo configModule in activeModules)
            {
                //Skip all sub-modules and Web Portal - event though some of those modules support ITA and could contain a list Item.
                if (configModule.ModuleName == "EventConnectorServer" || configModule.ModuleName == "EventProviderAPI" || configModule.ModuleName == "WebConnector" || configModule.ModuleName == "WebService")
                    continue;

                // EventSource and NotificationChannel are chosen by configuration type first.
                // Three named modules are then forced into CoreServices, ITAutomation modules form
                // their own group, and every other module is skipped.
                InfoLogItemTypes type = InfoLogItemTypes.Undefined;
                if (configModule.ConfigurationType == Evtaria.Models.Modules.ConfigurationTypes.EventSource)
                {
                    type = InfoLogItemTypes.EventSource;
                }
                else if (configModule.ConfigurationType == Evtaria.Models.Modules.ConfigurationTypes.NotificationChannel)
                {
                    type = InfoLogItemTypes.NotificationChannel;
                }
                else
                {
                    if (configModule.ModuleName == "ScriptingHost")
                    {
                        type = InfoLogItemTypes.CoreServices;
                    }
                    else if (configModule.ModuleName == "Internal Log Manager")
                    {
                        type = InfoLogItemTypes.CoreServices;
                    }
                    else if (configModule.ModuleName == "ADSynchronizer")
                    {
                        type = InfoLogItemTypes.CoreServices;
                    }
                    else if (configModule.ConfigurationType == Evtaria.Models.Modules.ConfigurationTypes.ITAutomation)
                    {
                        type = InfoLogItemTypes.ITAutomation;
                    }
                    else
                    {
                        continue;
                    }
                }

                CXMLMessage configXml = LoadConfig(listConfigurations, configModule);
                bool bOnOffOnly = false;
                InfoLogItemLoggingLevels? logItemLoggingLevel = null;

                //Special Case: Scripting Host has and incorrect configuration VST, therefore, no configXml is found. But it has a globalconfiguration.
                if (configXml == null && configModule.ModuleName == "ScriptingHost")
                {
                    // Reads the global items of the ScriptingHost component directly and waits up
                    // to five seconds. A null result leaves the module out.
                    ConfigManager cm = new ConfigManager();
                    cm.Init("mmscriptinghost-cfg", true);
                    Dictionary<string, ConfigItemGlobal> globalVars = cm.GetConfigGlobalItems("ScriptingHost", false, new TimeSpan(0, 0, 5));
                    if (globalVars == null)
                        continue;
                    // The global value is parsed as a level name with OFF as the fallback, unlike
                    // the integer read from module XML.
                    CTraceLogger.ELoggingLevel logLevel = EnumHelper.ParseToEnum(globalVars["LoggingLevel"].Value, CTraceLogger.ELoggingLevel.OFF);
                    logItemLoggingLevel = ConvertToLogItemLoggingLevel(logLevel);
                }
                else if (configXml != null)
                {
                    logItemLoggingLevel = GetLoggingLevelFromConfig(configXml, out bOnOffOnly);
                }

                // Modules without any logging setting in their configuration produce no item.
                if (logItemLoggingLevel != null)
                {
                    //Display Module name
                    var display = configModule.DisplayName;
                    if (configModule.ModuleName == "Internal Log Manager")
                    {
                        display = StringTable.COMPONENT_DISPLAYNAME_KERNEL;
                    }

                    InfoLogItem logItem = new InfoLogItem()
                    {
                        Display = display,
                        LoggingLevel = logItemLoggingLevel.Value,
                        ModuleId = configModule.Id,
                        OnOffOnly = bOnOffOnly,
                        Module = configModule
                    };
                    // Only services on the current server instance are attached. Every service
                    // goes into ConfigItems, but its name is added to Connections only when the
                    // module supports sub-services.
                    List<ModuleServiceUIInfo> moduleList = moduleServices.Where(m => m.Module.Id == configModule.Id && m.ServerID == KernelInstanceDataManager.GetCurrentServerInstance().ID).ToList();
                    foreach (ModuleServiceUIInfo moduleService in moduleList)
                    {
                        if (moduleService.Module.SupportsSubServices)
                        {
                            logItem.Connections.Add(moduleService.Name);
                        }
                        logItem.ConfigItems.Add(moduleService);
                    }
                    // Groups are created on first use, so callers cannot assume that the
                    // EventSource, NotificationChannel or ITAutomation keys exist.
                    if (!logItems.ContainsKey(type))
                    {
                        logItems.Add(type, new List<InfoLogItem>());
                    }
                    logItems[type].Add(logItem);
                }
            }
            // Only CoreServices is sorted by display name; other groups keep the order of the
            // licensed module list.
            logItems[InfoLogItemTypes.CoreServices] = logItems[InfoLogItemTypes.CoreServices].OrderBy(c => c.Display).ToList();
            return logItems;
        }



        #endregion

    }
}
