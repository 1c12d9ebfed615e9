/*
 * Gives sub-services a way to write event log entries with throttling per event ID. Before each
 * write it fills in the entry's service name and log path tokens. It then checks two dictionaries
 * keyed by event ID: how many times that ID has been written, and when it was last written. A
 * repeated entry is written again only after a window that grows with each write. A recovery entry
 * is written only when its constraint ID is in the history, and writing it clears that ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evtaria.Common;
using Evtaria.Modules.EA;
namespace Evtaria.Modules.EA
{
    public abstract class SubServiceEA : SubService
    {
        /// <summary>
        /// Count of writes for each event ID since it was last cleared; it also serves as the
        /// multiplier for the throttle window.
        /// </summary>
        private readonly Dictionary<int, int> m_dictEventLogHistory = new Dictionary<int, int>();
        /// <summary>
        /// UTC time of the last write for each event ID.
        /// </summary>
        private readonly Dictionary<int, DateTime> m_dictEventLogTimeStack = new Dictionary<int, DateTime>();
        public ConnectorServiceProcessManager Processing { get; set; }
        public SubServiceEA()
        {
            Processing = new ConnectorServiceProcessManager(this);
        }

        /// <summary>
        /// Trace for an entry without a constraint: the first call writes it and sets the count to
        /// 1. A repeat within 2 minutes is dropped. A call after 3 minutes writes it again and sets
        /// the count to 2, so the next window is 4 minutes, then 6, and so on.
        /// </summary>
        protected void WriteEventLogEntryThrottled(NTEventLogEntry entry, params object[] formatParameters)
        {
            
            // Every exception, such as a FormatException from too few format arguments, is
            // swallowed. A logging failure therefore never reaches the caller, and the bookkeeping
            // that follows the failing step is skipped.
            try
            {
                NameValueCollection placeholderValues = new NameValueCollection();
                placeholderValues.Add(NTEventLogEntry.PLACEHOLDER_SERVICENAME, Name);
                placeholderValues.Add(NTEventLogEntry.PLACEHOLDER_LOGFILEPATH, base.Logger.LogFilePath);
                // The shared cached entry is formatted even when the write that follows is
                // suppressed.
                entry.Format(placeholderValues, formatParameters);
                // A recovery entry is dropped when its error was never written or has already been
                // cleared, so no recovery is logged without a preceding failure.
                if (entry.ConstraintEventID >= 0)
                {
                    if (!m_dictEventLogHistory.ContainsKey(entry.ConstraintEventID))
                    {
                        // allows to remove only previously written type
                        return;
                    }

                    // Clearing both dictionaries resets the error's multiplier, so the next
                    // failure is written at once and its window starts again at 2 minutes.
                    m_dictEventLogHistory.Remove(entry.ConstraintEventID);
                    m_dictEventLogTimeStack.Remove(entry.ConstraintEventID);
                }
                else
                {

                    if (m_dictEventLogTimeStack.ContainsKey(entry.EventID))
                    {
                        int nMultiplier = 1;
                        if (m_dictEventLogHistory.ContainsKey(entry.EventID))
                            nMultiplier = m_dictEventLogHistory[entry.EventID];

                        DateTime dateLastOccurence = m_dictEventLogTimeStack[entry.EventID];
                        if (DateTime.UtcNow.Subtract(dateLastOccurence).TotalMinutes <= (nMultiplier * 2))
                        {
                            return;
                        }
                        else
                        {
                            m_dictEventLogTimeStack.Remove(entry.EventID);
                        }
                    }
                }
                base.MainModule.WriteEventLogEntry(entry.FormattedMessage, entry.Type, entry.EventID);

                if (m_dictEventLogHistory.ContainsKey(entry.EventID))
                    m_dictEventLogHistory[entry.EventID]++;
                else
                    m_dictEventLogHistory.Add(entry.EventID, 1);

                m_dictEventLogTimeStack.Add(entry.EventID, DateTime.UtcNow);
            }
            catch(Exception)
            { }
        }


    }
}
