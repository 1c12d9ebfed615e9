/*
 * Colours the activity shape with a diagonal gradient from pale peach to tan, an orange border and
 * black text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Workflow.ComponentModel.Design;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities
{
    internal sealed class ForwardToEnterpriseAlertDesignerTheme : ActivityDesignerTheme
    {
        public ForwardToEnterpriseAlertDesignerTheme(WorkflowTheme theme)
            : base(theme)
        {
            // Base initialization runs first, so the colour and style assignments that follow
            // override its defaults.
            base.Initialize();
            this.BackColorStart = Color.FromArgb(255, 254, 228, 198);
            this.BackColorEnd = Color.FromArgb(255, 237, 198, 152);
            this.BorderColor = Color.FromArgb(255, 234, 143, 39);
            this.BackgroundStyle = LinearGradientMode.ForwardDiagonal;
            this.ForeColor = Color.Black;
        }
    }
}
