/*
 * Configuration check outcome. OK is 0 and Warning is 1, while 2 to 5 distinguish response,
 * timeout, general and status errors.
 */
using Evtaria.Common;

namespace Evtaria.Web.UI
{
    public enum ConfigStatus
    {
        OK = 0,
        Warning = 1,
        InvalidResponse = 2,
        ErrorTimeout = 3,
        ErrorGeneral = 4,
        ErrorStatus = 5,
    }
}
