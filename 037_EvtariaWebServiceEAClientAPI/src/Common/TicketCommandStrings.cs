/*
 * Keeps one process-wide choice of the words a client sends to accept, decline or close a ticket,
 * in German or English. The properties read that choice by position in the list, using the
 * Commands values as indexes. SetCommandLanguage swaps the shared list, so the last call decides
 * the words for every caller.
 */
using System;
using System.Collections.Generic;


namespace Evtaria.WebService.EAClientAPI.Common
{
    public static class TicketCommandStrings
    {
        private static readonly List<string> ListCommandsDE = new List<String> { "JA", "NEIN", "FERTIG" };
        private static readonly List<string> ListCommandsEN = new List<String> { "YES", "NO", "FIN" };
        /// <summary>
        /// English is used until SetCommandLanguage is first called.
        /// </summary>
        private static List<string> m_listCommands = ListCommandsEN;
        
        public static void SetCommandLanguage(string strLanguage)
        {
            // Matching ignores case, so "DE-de" selects German, and any other tag such as "fr"
            // falls back to English; a null argument throws at ToLower.
            switch (strLanguage.ToLower())
            {
                case "de":
                case "de-de":
                    m_listCommands = ListCommandsDE;
                    break;
                case "en":
                case "en-us":
                case "en-gb":
                    m_listCommands = ListCommandsEN;
                    break;
                default:
                    m_listCommands = ListCommandsEN;
                    break;
            }
        }

        public static string Accept
        {
            get { return GetCommandString((int) Commands.Accept); }
        }

        public static string Decline
        {
            get { return GetCommandString((int) Commands.Decline); }
        }

        public static string Close
        {
            get { return GetCommandString((int)Commands.Close); }
        }

        private static string GetCommandString(int nIndex)
        {
            // Returns null rather than throwing when the index is past the end of the list, and
            // also when the entry is empty.
            if(m_listCommands == null || m_listCommands.Count <= nIndex)
                return null;
            if(!string.IsNullOrEmpty(m_listCommands[nIndex]))
                return m_listCommands[nIndex];

            return null;
        }
    }
}
