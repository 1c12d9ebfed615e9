/*
 * A second entry point that runs the SNMP connector main module inside the Windows Forms Tester
 * rather than the service host, blocking in Application.Run until the tester closes.
 */
using System.Windows.Forms;
using Evtaria.Modules;
using Evtaria.Modules.Testing;
using Evtaria.Modules.EA;


namespace Evtaria.Modules.SnmpConnector
{
	//---------------------------------------------------------------------------
	// Form class tester
	//---------------------------------------------------------------------------
	static class Test
	{
		private static void Main()
		{
			Tester tester = Tester.GetInstance();
			tester.MainModule = SnmpConnectorMainModule.Instance;
			Application.Run(tester);
		}

	}
}
