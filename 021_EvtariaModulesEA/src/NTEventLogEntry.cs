/*
 * Defines a fixed catalogue of Windows event log entries. Each entry is a lazily built, cached
 * instance that pairs an event ID and entry type with a message template. Every template contains
 * the service name and log file path tokens, and one also has composite format items. A caller
 * takes an entry from a static property, calls Format with placeholder values and optional format
 * arguments, and then reads FormattedMessage, Type and EventID to write the record. Recovery
 * entries carry a ConstraintEventID naming the error entry they follow, so a writer can emit them
 * only after that error was logged.
 */
using System;
using System.Diagnostics;
using System.Collections.Specialized;

namespace Evtaria.Modules.EA
{
    /// <summary>
    /// Instances exist only through the static properties below, because the constructor is
    /// private. Each property returns the same object on every call, so FormattedMessage is shared
    /// state and the most recent Format call on an entry wins.
    /// </summary>
    public class NTEventLogEntry
    {
        /// <summary>
        /// Token embedded in every template. Format replaces it with whatever value the caller maps
        /// to this exact string.
        /// </summary>
        public const string PLACEHOLDER_SERVICENAME = "%ServiceName%";
        /// <summary>
        /// Token for the log file path. Matching is literal, so the key passed to Format must be
        /// this constant, spelled exactly as written here.
        /// </summary>
        public const string PLACEHOLDER_LOGFILEPATH = "%LofilePath%";

        private EventLogEntryType m_Type = EventLogEntryType.Information;
        /// <summary>
        /// -1 means the entry has no constraint. Recovery entries set it to the EventID of the
        /// error entry they resolve, and SubServiceEA treats any value of zero or more as a
        /// constraint.
        /// </summary>
        private int m_nConstraintEventID = -1;
        /// <summary>
        /// Stays -1 only on an instance that was never given an ID; every catalogued entry assigns
        /// one.
        /// </summary>
        private int m_nEventID = -1;
        /// <summary>
        /// Empty until Format runs; afterwards it holds the result of the latest Format call on
        /// this shared instance.
        /// </summary>
        private string m_strFormattedMessage = string.Empty;
        private string m_strRawMessage = string.Empty;

        private NTEventLogEntry()
        {
        }

        /// <summary>
        /// The unformatted template. It can only be set inside this class, so a cached entry's
        /// template is fixed once built.
        /// </summary>
        public string RawMessage
        {
            get
            {
                return m_strRawMessage;
            }
            private set
            {
                m_strRawMessage = value;
            }
        }

        public string FormattedMessage
        {
            get
            {
                return m_strFormattedMessage;
            }
            private set
            {
                m_strFormattedMessage = value;
            }
        }

        /// <summary>
        /// Publicly settable. Because instances are cached, a change here affects every later user
        /// of the same entry; the same holds for ConstraintEventID.
        /// </summary>
        public int EventID
        {
            get
            {
                return m_nEventID;
            }
            set
            {
                m_nEventID = value;
            }
        }

        public int ConstraintEventID
        {
            get
            {
                return m_nConstraintEventID;
            }
            set
            {
                m_nConstraintEventID = value;
            }
        }

        public EventLogEntryType Type
        {
            get
            {
                return m_Type;
            }
            private set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// Rebuilds FormattedMessage from RawMessage on every call, so results of earlier calls
        /// never accumulate. Composite formatting runs before token replacement, which means braces
        /// inside substituted values such as a path are never read as format items.
        /// </summary>
        public void Format(NameValueCollection placeholderValues, params object[] formatParameters)
        {
            FormattedMessage = RawMessage;
            // When no format arguments are given, string.Format is skipped entirely. Otherwise it
            // throws FormatException if the template uses an index beyond the supplied arguments,
            // for example EntrySourceUnknownError given only two arguments for {0}, {1} and {2}.
            if (formatParameters != null && formatParameters.Length > 0)
                FormattedMessage = string.Format(FormattedMessage, formatParameters);
            // Each key is replaced literally wherever it occurs. For example, mapping
            // %ServiceName% to Svc1 turns "The source '%ServiceName%' has been uninitialized."
            // into "The source 'Svc1' has been uninitialized." A null placeholderValues throws at
            // this line.
            foreach (string placeholderKey in placeholderValues.AllKeys)
                FormattedMessage = FormattedMessage.Replace(placeholderKey, placeholderValues[placeholderKey]);
        }

        private static NTEventLogEntry m_sEntrySourceInitialized;
        public static NTEventLogEntry EntrySourceInitialized
        {
            get
            {
                // Builds the entry on first access and stores it, so every later call returns this
                // same object; each property below follows the same pattern.
                NTEventLogEntry entry = m_sEntrySourceInitialized;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20120;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' has been initialized successfully.";
                    entry.Type = EventLogEntryType.Information;
                    m_sEntrySourceInitialized = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceInitializeError;
        /// <summary>
        /// No recovery entry in this catalogue has a ConstraintEventID of 20121, so this error has
        /// no paired recovery message.
        /// </summary>
        public static NTEventLogEntry EntrySourceInitializeError
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceInitializeError;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20121;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' could not be initialized successfully.\r\nThis may indicate a connectivity problem to the 3rd party system.\r\nIn case Enterprise Alert emits new tasks to be executed by this source in the 3rd party system (e.g. updating or inserting alerts, incidents, etc.), they will be buffered and executed only after the source has been initialized successfully.\r\nThe connector will now continuously try to initialize the source and once successful, the source will try to execute the buffered tasks if applicable.\r\nThe log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Error;
                    m_sEntrySourceInitializeError = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceUnInitialized;
        public static NTEventLogEntry EntrySourceUnInitialized
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceUnInitialized;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20130;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' has been uninitialized.";
                    entry.Type = EventLogEntryType.Information;
                    m_sEntrySourceUnInitialized = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceUnInitializeWarning;
        public static NTEventLogEntry EntrySourceUnInitializeWarning
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceUnInitializeWarning;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20131;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' could probably not be uninitialized.";
                    // The template is built in three steps, with a CRLF placed before the log path
                    // line.
                    entry.RawMessage += "\r\n";
                    entry.RawMessage += "The log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Warning;
                    m_sEntrySourceUnInitializeWarning = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourcePollingOkAgain;
        /// <summary>
        /// Recovery entry: its ConstraintEventID 20141 equals the EventID of
        /// EntrySourcePollingError, so a writer that honours the constraint emits it only after
        /// that error was logged.
        /// </summary>
        public static NTEventLogEntry EntrySourcePollingOkAgain
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourcePollingOkAgain;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20140;
                    entry.ConstraintEventID = 20141;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' successfully queried the 3rd party system for new events (e.g. alerts, incidents, etc.) after it previously failed to do so.";
                    entry.Type = EventLogEntryType.Information;
                    m_sEntrySourcePollingOkAgain = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry s_EntrySourcePollingError;
        public static NTEventLogEntry EntrySourcePollingError
        {
            get
            {
                NTEventLogEntry entry = s_EntrySourcePollingError;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20141;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' failed to query new events (e.g. alerts, incidents, etc.) from the 3rd party system.\r\nThis may indicate a connectivity problem to the 3rd party system.\r\nIn case Enterprise Alert emits new tasks to be executed by this source in the 3rd party system (e.g. updating or inserting alerts, incidents, etc.), they will be buffered and executed only after the connectivity has been recovered again.\r\nRecovery action will now be taken continuously and once successful, the source will try to execute the buffered tasks if applicable.\r\nThe log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Error;
                    s_EntrySourcePollingError = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceHandleMessageOkAgain;
        /// <summary>
        /// Paired through ConstraintEventID 20151 with EntrySourceHandleMessageError, which is
        /// logged as a Warning rather than an Error.
        /// </summary>
        public static NTEventLogEntry EntrySourceHandleMessageOkAgain
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceHandleMessageOkAgain;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20150;
                    entry.ConstraintEventID = 20151;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' successfully executed tasks (e.g. updating or inserting alerts, incidents, etc.) in the 3rd party system after it previously failed to do so.";
                    entry.Type = EventLogEntryType.Information;
                    m_sEntrySourceHandleMessageOkAgain = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceHandleMessageError;
        public static NTEventLogEntry EntrySourceHandleMessageError
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceHandleMessageError;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20151;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' failed to execute tasks (e.g. updating or inserting alerts, incidents, etc.) in the 3rd party system it is connected to.\r\nThis may indicate a connectivity problem to the 3rd party system.\r\nThe tasks have been raised by Enterprise Alert and will now be buffered by the source for a later execution.\r\nIn case Enterprise Alert emits other tasks to be executed by this source in the 3rd party system, they will be buffered as well and executed only after the connectivity has been recovered.\r\nRecovery action will now be taken continuously and once successful, the source will try to execute the pending tasks again.\r\nThe log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Warning;
                    m_sEntrySourceHandleMessageError = entry;
                }

                return entry;
            }
        }


        private static NTEventLogEntry m_sEntrySourceConnectionMonitoringOkAgain;
        /// <summary>
        /// Paired through ConstraintEventID 20161 with EntrySourceConnectionMonitoringError.
        /// </summary>
        public static NTEventLogEntry EntrySourceConnectionMonitoringOkAgain
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceConnectionMonitoringOkAgain;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20160;
                    entry.ConstraintEventID = 20161;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' successfully accessed the 3rd party system after it were previously unabale to do so.";
                    entry.Type = EventLogEntryType.Information;
                    m_sEntrySourceConnectionMonitoringOkAgain = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceConnectionMonitoringError;
        public static NTEventLogEntry EntrySourceConnectionMonitoringError
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceConnectionMonitoringError;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20161;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' encountered a problem with the connection to the 3rd party system.\r\nThe source will now continuously try to recover the connectivity to the 3rd party system.\r\nIn case Enterprise Alert emits new tasks to be executed by this source in the 3rd party system (e.g. updating or inserting alerts, incidents, etc.), they will be buffered and executed only after the connectivity has been recovered.\r\nThe log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Error;
                    m_sEntrySourceConnectionMonitoringError = entry;
                }

                return entry;
            }
        }

        private static NTEventLogEntry m_sEntrySourceUnknownError;
        /// <summary>
        /// The only template with composite format items, so Format must receive at least three
        /// arguments for it. string.Format ignores any extra arguments passed for the other
        /// templates, which contain no braces.
        /// </summary>
        public static NTEventLogEntry EntrySourceUnknownError
        {
            get
            {
                NTEventLogEntry entry = m_sEntrySourceUnknownError;

                if (entry == null)
                {
                    entry = new NTEventLogEntry();
                    entry.EventID = 20171;
                    entry.RawMessage = "The source '" + PLACEHOLDER_SERVICENAME + "' encountered the following unexpected error: {0}.\\r\\n{1}.\\r\\nStrackStrace: {2}.\r\nThe log file may contain technical details: '" + PLACEHOLDER_LOGFILEPATH + "'";
                    entry.Type = EventLogEntryType.Error;
                    m_sEntrySourceUnknownError = entry;
                }

                return entry;
            }
        }
    }
}
