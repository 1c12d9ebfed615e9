/*
 * Alert policy destination kinds. Unknown is 0, so an unset value never matches a real kind.
 */
using Evtaria.Common;

namespace Evtaria.Web.UI
{
    public enum AlertPolicyDestinationTypes
    {
        Unknown = 0,
        SingleDestinationAlert = 1,
        MultiDestinationEscaltionAlert = 2,
        OneWay = 3,
        Script = 4,
    }
}
