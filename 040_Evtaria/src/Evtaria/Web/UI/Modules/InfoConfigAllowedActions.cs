/*
 * Allowed info-config actions. CopyConnection's 3 equals Activate (1) plus Delete (2).
 */
namespace Evtaria.Web.UI.Modules
{
    public enum InfoConfigAllowedActions
    {
        None = 0,

        Activate        = 1,        			
        Delete          = 1 << 1,
        CopyConnection  = 3
    }    
}
