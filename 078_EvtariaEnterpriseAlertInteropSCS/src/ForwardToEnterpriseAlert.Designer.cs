using System.Diagnostics;

namespace Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities
{
	public partial class ForwardToEnterpriseAlert
	{
		[DebuggerNonUserCode]
		private void InitializeComponent()
		{
			this.Name = "forwardToEnterpriseAlert1";
		}
	}
}
