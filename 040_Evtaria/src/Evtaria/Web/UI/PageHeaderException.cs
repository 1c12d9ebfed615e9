/*
 * Web exception flags combine as bits (WriteToLog 1, DisplayError 2, LogEvent 4), so 3 means log
 * and display. Levels rise from Warning 0 to Fatal 2.
 */
using System;
using System.Resources;
using Evtaria.Common;

namespace Evtaria.Web.UI
{
    [Flags]
    public enum WebExceptionFlags
    {
        None = 0,
        WriteToLog = 1,
        DisplayError = 2,
        LogEvent = 4,
    }

    public enum WebExceptionLevel
    {
        Warning = 0,
        Error = 1,
        Fatal = 2,
    }
}
