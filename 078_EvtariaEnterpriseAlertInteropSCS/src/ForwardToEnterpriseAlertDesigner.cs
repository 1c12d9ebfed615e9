/*
 * Shapes the activity on the workflow design surface with the colour theme named in its attribute,
 * an icon from the embedded alarm.png resource, and a fixed size.
 */
using System.Drawing;
using System.Workflow.ComponentModel.Design;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities
{
    [ActivityDesignerTheme(typeof(ForwardToEnterpriseAlertDesignerTheme))]
    internal sealed class ForwardToEnterpriseAlertDesigner : Microsoft.EnterpriseManagement.Workflow.Common.WorkflowActivityBaseDesigner
    {
        public override Image Image
        {
            get
            {
                return new Bitmap(typeof(ForwardToEnterpriseAlert), "alarm.png");
            }
            protected set
            {
                base.Image = value;
            }
        }

        public override Size Size
        {
            get
            {
                // The setters pass values to the base, but these getters ignore them, so the shape
                // always reports 125 by 41.
                return new Size(125, 41);
            }
            set
            {
                base.Size = value;
            }
        }
    }
}
