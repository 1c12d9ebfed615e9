/*
 * Declares an empty wizard step type; DialogWizardControl.ClearDummySteps removes every step of
 * this type.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.Dialog
{
    [ToolboxItem(false)]
    [Bindable(false)]
    [ControlBuilder(typeof(System.Web.UI.WebControls.WizardStepControlBuilder))]
    public sealed class WizardStepDummy : WizardStepBase
    { }
}
