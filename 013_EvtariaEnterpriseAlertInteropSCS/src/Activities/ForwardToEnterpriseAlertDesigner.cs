/*
 * Defines how the activity looks on the designer surface. The designer returns the embedded
 * alarm.png as its image and reports a fixed 125×41 size. The theme, attached through
 * ActivityDesignerThemeAttribute, paints an orange diagonal gradient with black text.
 */
using System.Workflow.ComponentModel.Design;
using System.Workflow.ComponentModel;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Workflow.Common;
using System.Xml.XPath;
using System.ComponentModel.Design;
using System.Drawing;
using Microsoft.Win32;
using System.Drawing.Drawing2D;


namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Activities
{
	/// <summary>
	/// Wrapper designer class for the activity
	/// </summary>
	[ActivityDesignerThemeAttribute(typeof(ForwardToEnterpriseAlertDesignerTheme))]
	internal sealed class ForwardToEnterpriseAlertDesigner : WorkflowActivityBaseDesigner
	{

        public override System.Drawing.Image Image
        {
            get
            {
                // Each read builds a new Bitmap from the resource stored alongside
                // ForwardToEnterpriseAlert.
                return new Bitmap(typeof(ForwardToEnterpriseAlert), "alarm.png");
            }
            protected set
            {
                base.Image = value;
            }
        }
		public override System.Drawing.Size Size
		{
			get
			{
				// The getter always reports 125×41. A value assigned through the setter reaches
				// the base class but does not change what this property returns.
				return new System.Drawing.Size(125, 41);
			}
			set
			{
				base.Size = value;
			}
		}

	}

	/// <summary>
	/// Theme class for the activity
	/// </summary>
	internal sealed class ForwardToEnterpriseAlertDesignerTheme : ActivityDesignerTheme
	{
		public ForwardToEnterpriseAlertDesignerTheme(WorkflowTheme theme)
			: base(theme)
		{
			base.Initialize();

			// All three colors are fully opaque (alpha 255). The fill runs from BackColorStart to
			// BackColorEnd along the ForwardDiagonal direction.
			this.BackColorStart = Color.FromArgb(255, 254, 228, 198);
			this.BackColorEnd = Color.FromArgb(255, 237, 198, 152);
			this.BorderColor = Color.FromArgb(255, 234, 143, 39);

			this.BackgroundStyle = LinearGradientMode.ForwardDiagonal;
			this.ForeColor = Color.Black;
		}
	}
}
