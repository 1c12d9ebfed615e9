/*
 * Contract for converting composition content between a list of parts and HTML. One direction
 * builds web controls for the parts, given an event provider, a parent composition control, and
 * new-line and read-only switches. The other parses an HTML string back into parts, given the
 * existing parameter list and the new-line switch.
 */
using System.Collections.Generic;
using System.Web.UI;
using Evtaria.DataAccess.EA.Database;

namespace Evtaria.Web.UI
{
    public interface ICompositionHTMLManager
    {
        List<Control> GetHTMLControls(List<CompositionContentPart> listContent, EventProvider eventProvider,
                                      CompositionControl parentCompositionControl, bool bIgnoreNewLines, bool bReadonly);

        List<CompositionContentPart> ParseFromHTML(string strHTML,
                                                   List<CompositionParameter> listExistingParameters,
                                                   bool bIgnoreNewLines);
    }
}
