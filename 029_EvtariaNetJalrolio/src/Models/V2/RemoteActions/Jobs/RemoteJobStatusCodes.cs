/*
 * Remote job states as bit flags, so Executed | Error gives 24.
 */
using System;

namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Jobs
{
    [Flags]
    public enum RemoteJobStatusCodes
    {
        None = 0,
        Pending = 1,
        Ready = 2,
        Running = 4,
        Executed = 8,
        Error = 16,
    }
}
