/*
 * Result kind and follow-up action of an AJAX reply, both defaulting to zero.
 */
using Evtaria.Common;

namespace Evtaria.Web.UI
{
    public enum AjaxResultActionTypes
    {
        None = 0,
        Redirect = 1,
    }

    public enum AjaxResultTypes
    {
        OK = 0,
        Error = 1,
    }

}
