/*
 * Declares a wizard step carrying a Hidden flag and an arbitrary Tag object, neither of which the
 * step reads itself.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Dialog
{
    [ToolboxItem(false)]
    [Bindable(false)]
    [ControlBuilder(typeof(System.Web.UI.WebControls.WizardStepControlBuilder))]
    public sealed class ExtendedWizardStep : WizardStepBase
    {
        public bool Hidden { get; set; }
        public object Tag { get; set; }
    }
}
