using Microsoft.EnterpriseManagement.Common;
using System.Diagnostics;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal
{
    /// <summary>
    /// Debug is the more verbose level and is selected when the debug folder exists.
    /// </summary>
    public enum LoggingLevels
    {
        Debug,
        Error
    }
}
