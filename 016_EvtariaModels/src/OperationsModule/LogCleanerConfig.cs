/*
 * Three integer settings for a log cleanup task, all data members; the code gives no units or
 * limits for them.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OperationsModule
{
    [Serializable]
    [DataContract()]
    public class LogCleanerConfig {
        [DataMember()]
        public int TaskTimeIntervall { get; set; }

        [DataMember()]
        public int MaxFileAge { get; set; }

        [DataMember()]
        public int MaxLogFolderSize { get; set; }
    }
}
