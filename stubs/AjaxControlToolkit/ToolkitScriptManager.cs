// Stand-in for the AjaxControlToolkit package (not served by NuGet): the toolkit's script
// manager, which adds nothing that the portal uses to ASP.NET's own ScriptManager.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ToolkitScriptManager : ScriptManager
    {
    }
}
